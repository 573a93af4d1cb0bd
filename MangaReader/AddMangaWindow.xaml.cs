/*
 * Dialog that gathers a new manga entry: a folder chosen through a folder picker, a cover image
 * chosen through a file picker and previewed, plus title and author text boxes. The owner reads
 * pathBox, titleBox, authorBox and coverPath after ShowDialog returns, so these controls and the
 * field are the dialog's whole output, and the window sets no DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace MangaReader
{
    /// <summary>
    /// Interaction logic for AddMangaWindow.xaml
    /// </summary>
    public partial class AddMangaWindow : Window
    {
        /// <summary>
        /// Stays empty until a cover file is picked; addButton_Click compares it with string.Empty,
        /// so it should not become null.
        /// </summary>
        public string coverPath;    // cover image path

        public AddMangaWindow()
        {
            coverPath = string.Empty;
            InitializeComponent();
        }


        private void addButton_Click(object sender, RoutedEventArgs e)
        {
            // The add button closes the window only after a cover has been both picked and loaded
            // into the preview.
            if (coverImage.Source == null || coverPath == string.Empty)
            {
                System.Windows.Forms.MessageBox.Show("Please, select manga cover image!", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }            
            Close();
        }

        private void openMangaFolderButton_Click(object sender, RoutedEventArgs e)
        {
            var folderdialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderdialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pathBox.Text = folderdialog.SelectedPath;
            }
        }

        private void browserCoverButton_Click(object sender, RoutedEventArgs e)
        {
            var filedialog = new System.Windows.Forms.OpenFileDialog();
            filedialog.Filter = "Image Files (*.jpeg,*.jpg,*.png,*.bmp)|*.jpg;*.png;*.jpeg;*.bmp";
            if (filedialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                coverPath = filedialog.FileName;
                coverImage.Source = new BitmapImage(new Uri(coverPath));
            }
        }
    }
}

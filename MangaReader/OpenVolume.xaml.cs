/*
 * Dialog for picking a volume, then a chapter within it, from a manga's folder tree. The caller
 * reads the SelectedIndex of both combo boxes after a true DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MangaUtils;

namespace MangaReader
{
    /// <summary>
    /// Interaction logic for OpenVolume.xaml
    /// </summary>
    public partial class OpenVolume : Window
    {
        Manga manga;
        public OpenVolume(Manga manga)
        {
            InitializeComponent();
            this.manga = manga;
            foreach (var item in manga.ProjectFolder.Subfolders)
            {
                volComboBox.Items.Add(item.ToString());
            }
        }

        /// <summary>
        /// The chapter list is rebuilt for each volume. "All chapters" comes last, so its index
        /// equals the chapter count, which Reader treats as the whole volume.
        /// </summary>
        private void volComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int volIndex = volComboBox.SelectedIndex;
            chapComboBox.Items.Clear();
            foreach (var item in manga.ProjectFolder.Subfolders[volIndex].Subfolders)
            {
                chapComboBox.Items.Add(item.ToString());
            }
            chapComboBox.Items.Add("All chapters");
        }

        private void openBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}

/*
 * Main window that keeps the list of manga projects, loading them from projects.xml when it is
 * built and writing them back when it closes. LoadChanges fills the shared state, rebuilding each
 * project's folder tree from disk and dropping entries whose rebuild throws. FillListViewWithManga
 * then draws state.Projects as rows whose Tag holds the list index. The read buttons open a Reader
 * for a saved or freshly picked folder, hiding this window while the reader runs modally. Adding a
 * project goes through AddMangaWindow and redraws the list. LoadChanges must run before
 * FillListViewWithManga, since the list is drawn from state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows;
using MangaUtils;

namespace MangaReader
{
    /// <summary>
    /// Interaction logic for MangaManager.xaml
    /// </summary>
    public partial class MangaManager : Window
    {
        /// <summary>
        /// The most recent reader window; each read replaces it.
        /// </summary>
        Reader reader;
        /// <summary>
        /// Saved projects; not null once LoadChanges returns, which falls back to an empty
        /// MangaReaderState.
        /// </summary>
        MangaReaderState state;
        public MangaManager()
        {
            InitializeComponent();
            LoadChanges();
            FillListViewWithManga();

        }

        /// <summary>
        /// Rebuilds every row from scratch. Each row's Tag is its index in state.Projects, which
        /// readButton_Click uses to find the project, so the rows must stay in list order.
        /// </summary>
        private void FillListViewWithManga()
        {
            projectsListView.Items.Clear();
            int i = 0;
            int h = 60;

            foreach (var item in state.Projects)
            {
                StackPanel panel = new StackPanel();
                panel.Orientation = Orientation.Horizontal;
                // Any exception while loading the cover, for example from a missing file or an
                // empty path, leaves an empty Image so the row still appears.
                try
                {
                    panel.Children.Add(new Image() { Source = new BitmapImage(new Uri(item.CoverPath)) });
                }
                catch
                {
                    panel.Children.Add(new Image());
                }
                // A title X with no author and 3 subfolders reads "X [3 volumes]"; with exactly 1
                // subfolder it reads "X [1 volume]".
                panel.Children.Add(new TextBlock()
                {
                    Text = item.Title + (item.AuthorStudio == String.Empty ? "" : " by " + item.AuthorStudio) +
                    " [" + item.ProjectFolder.Subfolders.Count + (item.ProjectFolder.Subfolders.Count == 1 ? " volume]" : " volumes]"),
                                         Foreground = Brushes.Black
                });
                panel.Tag = i;
                panel.Height = h;
                projectsListView.Items.Add(panel);
                i++;
            }
        }

        private void readButton_Click(object sender, RoutedEventArgs e)
        {
            if (projectsListView.SelectedItem == null)
            {
                MessageBox.Show("Please, select at least one manga!", "Empty selection", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // The Tag is read back as a nullable int; a Tag that is not an int gives null and
            // falls to the "add" message.
            int? index = ((StackPanel)projectsListView.SelectedItem).Tag as int?;
            if (index.HasValue && index.Value >= 0)
            {
                reader = new Reader(state.Projects[index.Value]);
                // The reader leaves IsReady false when its volume choice is cancelled, so nothing
                // is shown.
                if (!reader.IsReady) return;
                // The manager stays hidden while the reader is open modally, then returns and
                // takes focus.
                Hide();
                reader.ShowDialog();
                Show();
                this.Focus();
                
            }
            else
                MessageBox.Show("Please, add at least one manga!", "Empty list", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        private void addFolderButton_Click(object sender, RoutedEventArgs e)
        {
            var addwnd = new AddMangaWindow() { Owner = this };
            addwnd.ShowDialog();

            // Only a non-empty folder path creates a project; the title, author and cover are
            // taken exactly as they were entered.
            if (addwnd.pathBox.Text != "")
            {
                Manga manga = new Manga(addwnd.pathBox.Text, addwnd.titleBox.Text, addwnd.authorBox.Text, addwnd.coverPath);
                state.Projects.Add(manga);
                FillListViewWithManga();
            }
        }

        /// <summary>
        /// Writes the whole state to projects.xml in the working directory. An error is only
        /// reported in a message box, and the window still closes.
        /// </summary>
        private void SaveChanges()
        {
            try
            {
                XmlWriter writer = XmlWriter.Create("projects.xml");
                XmlSerializer xml = new XmlSerializer(typeof(MangaReaderState));
                xml.Serialize(writer, state);
                writer.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
           
        }

        /// <summary>
        /// Reads projects.xml into state, then rebuilds each project's Folder from its saved path
        /// so that subfolders match the disk now. A project whose folder cannot be rebuilt is
        /// reported and left out of the list.
        /// </summary>
        private void LoadChanges()
        {
            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create("projects.xml");
                XmlSerializer xml = new XmlSerializer(typeof(MangaReaderState));
                state = xml.Deserialize(reader) as MangaReaderState;
                var newEntries = new List<Manga>();

                if (state != null) // check changes in folders
                {
                    foreach (var entry in state.Projects)
                    {
                        try
                        {
                            entry.ProjectFolder = new Folder(entry.ProjectFolder.Path);
                            newEntries.Add(entry);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("An error occured during checking projects for existence. Please, check the following location and add project again:\r\n" +
                            	string.Format("Title: {0}\r\nAuthor: {1}\r\nPath: {2}", entry.Title, entry.AuthorStudio, entry.ProjectFolder.Path), 
                                "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                    // The list is replaced after the loop because the foreach cannot remove
                    // entries from state.Projects while it enumerates them.
                    state.Projects = newEntries;
                }
            }
            catch(FileNotFoundException)
            {
                // A missing file starts an empty list.
                state = null;
            }
            catch (Exception e)
            {
                // An unreadable file also starts an empty list, which replaces the file on closing.
                MessageBox.Show("The saved projects could not be read, so the list starts empty:\r\n" + e.Message,
                    "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            finally
            {
                if (reader != null) reader.Close();
                // Ensures state is not null for FillListViewWithManga and SaveChanges, whichever
                // path the load took.
                if (state == null) state = new MangaReaderState();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saving happens only here, so projects added in a session reach disk when this window
            // closes.
            SaveChanges();
        }

        private void readCustomButton_Click(object sender, RoutedEventArgs e)
        {
            var folderdialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderdialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The first file in the chosen folder or anywhere below it becomes the cover. A
                // folder with no files at all has no cover and opens an empty book.
                var coverPath = Directory.EnumerateFiles(folderdialog.SelectedPath, "*", SearchOption.AllDirectories).FirstOrDefault();
                // This temporary "Temp" project is never added to state, so it is not saved.
                reader = new Reader(new Manga(folderdialog.SelectedPath, "Temp", "", coverPath));
                if (!reader.IsReady) return;
                Hide();
                reader.ShowDialog();
                Show();
                this.Focus();
            }
        }
    }
}

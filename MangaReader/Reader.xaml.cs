/*
 * Window that turns a manga's images into pages of a book control and sizes the book to its
 * largest image. The constructor first decides what to read. With more than one volume subfolder
 * it asks through OpenVolume for a volume and chapter; otherwise it reads the volume files with no
 * index. IsReady tells the caller whether to show the window. Page-turn buttons and arrow keys
 * animate the book and, on Windows 7 or later, report progress on the taskbar.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using MangaUtils;
using System.Windows.Controls;
using WPFMitsuControls;

namespace MangaReader
{
    /// <summary>
    /// Interaction logic for Reader.xaml
    /// </summary>
    public partial class Reader : Window
    {
        Manga manga;
        /// <summary>
        /// Set true once a selection exists, or when none is needed; callers skip ShowDialog while
        /// it is false.
        /// </summary>
        public bool IsReady;
        public Reader(Manga manga)
        {
            InitializeComponent();
            this.manga = manga;
            
                int index = 0;
                // A value of -1 means no page has been measured yet, which is tested after the
                // loop.
                int height = -1;
                int width = -1;
                List<Image> mangaFiles = new List<Image>();
                // With zero or exactly one subfolder there is nothing to choose, so the else
                // branch reads GetVolumeFiles() with no index.
                if (manga.ProjectFolder.Subfolders.Count != 1 && manga.ProjectFolder.Subfolders.Count != 0)
                {
                    /* select chapter */
                    OpenVolume volumeChapter = new OpenVolume(manga);
                    var dialogResult = volumeChapter.ShowDialog();
                    // A null or false result leaves IsReady false and the book empty, and the
                    // caller then never shows this window.
                    if (dialogResult == null) return;
                    IsReady = (bool)dialogResult;
                    if (IsReady == false) return;
                    index = volumeChapter.volComboBox.SelectedIndex;
                    // A chosen chapter is read alone; "All chapters", or no chapter, reads the
                    // whole volume.
                    int chapter = volumeChapter.chapComboBox.SelectedIndex;
                    // With 3 chapters, indices 0 to 2 read one chapter, while index 3 ("All
                    // chapters") or -1 (nothing chosen) reads the whole volume.
                    if (chapter >= 0 && chapter < manga.ProjectFolder.Subfolders[index].Subfolders.Count)
                        mangaFiles = manga.GetChapterFiles(index, chapter);
                    else mangaFiles = manga.GetVolumeFiles(index);
                }
                else
                {
                    IsReady = true;
                    mangaFiles = manga.GetVolumeFiles();
                }
                int pageCount = 0;
                foreach (var img in mangaFiles)
                {
                    BookPage page = new BookPage();
                    page.Content = img;
                    if (pageCount % 2 == 0) // first page always left
                    {
                        page.HorizontalAlignment = HorizontalAlignment.Left;
                    }
                    else page.HorizontalAlignment = HorizontalAlignment.Right;
                    readerBook.Items.Add(page); // add page to book
                    pageCount++;

                    // A page without a source still takes a slot, so the left/right alternation
                    // holds, but it does not count toward the book size.
                    if (img.Source == null) continue; // skip this page

                    // Size comes from the pixel dimensions of either a whole BitmapImage or a
                    // CroppedBitmap; other source types are not measured.
                    if (img.Source is System.Windows.Media.Imaging.BitmapImage bi) // if this page isnt cropped
                    {
                        if (width < bi.PixelWidth) width = bi.PixelWidth; // if size of book less than source size increase book size
                        if (height < bi.PixelHeight) height = bi.PixelHeight;
                    }
                    else // if image was cropped
                    {

                        System.Windows.Media.Imaging.CroppedBitmap cb = img.Source as System.Windows.Media.Imaging.CroppedBitmap;
                        if (cb != null)
                        {
                            if (width < cb.PixelWidth) width = cb.PixelWidth;
                            if (height < cb.PixelHeight) height = cb.PixelHeight;
                        }
                    }
                }

                // apply size
                if (height < 0) return; // no page was measured: the book keeps its default size
                // The height is that of the tallest measured page.
                readerBook.Height = height;
                // For portrait pages the book is two pages wide. For example, 800x1200 pages give
                // a 1600x1200 book, while 1600x1000 pages keep a width of 1600.
                if (width <= height) readerBook.Width = width * 2; else readerBook.Width = width;
        }
        private void prevPageButton_Click(object sender, RoutedEventArgs e)
        {
            readerBook.AnimateToPreviousPage(false, 250);
            // Taskbar progress needs Windows 7, which is version 6.1. Progress is the current
            // sheet, counted from 1, out of half the page count, since each sheet holds two pages;
            // for example, 10 pages give a maximum of 5.
            if (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 1))
                Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressValue(readerBook.CurrentSheetIndex + 1, readerBook.Items.Count / 2);
        }

        private void nextPageButton_Click(object sender, RoutedEventArgs e)
        {
            readerBook.AnimateToNextPage(false, 250);
            if (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 1))
                Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressValue(readerBook.CurrentSheetIndex + 1, readerBook.Items.Count / 2);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Right:
                        // The arrow keys turn pages like the buttons, but with a shorter duration
                        // (200 rather than 250).
                        readerBook.AnimateToNextPage(false,200);
                        if (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 1))
                            Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressValue(readerBook.CurrentSheetIndex + 1, readerBook.Items.Count / 2);
                        break;
                case Key.Left:
                        readerBook.AnimateToPreviousPage(false,200);
                        if (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 1))
                            Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressValue(readerBook.CurrentSheetIndex + 1, readerBook.Items.Count / 2);
                        break;
                case Key.Home:
                        break;

                case Key.End:             
                        break;

                case Key.Space:
                        break;
            }
        }
    }
}

/*
 * Builds page lists for a manga reader from a folder tree on disk. Creating a Manga from a path
 * snapshots its directory tree into nested Folder objects, where first-level subfolders act as
 * volumes and second-level ones as chapters. The volume and chapter methods pick folders from that
 * snapshot by index and pass each one to FillImageList, which loads jpg, png and gif files as WPF
 * Image controls. That method splits landscape images into two half pages and inserts blank or
 * cover pages so the pages pair up, returning an even count. MangaReaderState only holds the list
 * of loaded projects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;

namespace MangaUtils
{
    public class Manga
    {
        public string Title;
        public string AuthorStudio;
        public string CoverPath;
        /// <summary>
        /// Directory tree built once by the Folder constructor, so later changes on disk are not
        /// seen.
        /// </summary>
        public Folder ProjectFolder;

        public Manga()
        {
            Title = string.Empty;
            AuthorStudio = string.Empty;
            CoverPath = string.Empty;
            ProjectFolder = new Folder();
        }
        /// <summary>
        /// Scans path recursively right away through Folder(path), so the folder must already
        /// exist. The cover path is read only when a folder's first image is a spread.
        /// </summary>
        public Manga(string path, string title, string author, string coverPath)
        {
            Title = title;
            AuthorStudio = author;
            ProjectFolder = new Folder(path);
            CoverPath = coverPath;
        }
        /// <summary>
        /// volumeNumber is a zero-based index into the top-level subfolders. Each chapter goes
        /// through FillImageList on its own, so each chapter gets its own blank padding and, if it
        /// opens with a spread, its own cover page.
        /// </summary>
        public List<Image> GetVolumeFiles(int volumeNumber)
        {
            List<Image> list = new List<Image>();

            int SubfolderCount = ProjectFolder.Subfolders[volumeNumber].Subfolders.Count;
            if (SubfolderCount != 0)
            {
                for (int i = 0; i < SubfolderCount; i++)
                {
                    string chapterPath = ProjectFolder.Subfolders[volumeNumber].Subfolders[i].Path + "\\";
                    list.AddRange(FillImageList(chapterPath));

                }
            }
            //if folder doesn't have a subfolder
            else
            {
                string volumePath = ProjectFolder.Subfolders[volumeNumber].Path;
                list.AddRange(FillImageList(volumePath));
            }
            return list;
        }
        public List<Image> GetChapterFiles(int volumeNumber, int chapterNumber)
        {
            string chapterPath = ProjectFolder.Subfolders[volumeNumber].Subfolders[chapterNumber].Path + "\\";
            return FillImageList(chapterPath);
        }
        /// <summary>
        /// Joins the pages of every volume folder, or reads the project root itself when there are
        /// no volumes. Chapter folders inside volumes are not read here.
        /// </summary>
        public List<Image> GetVolumeFiles()
        {
            List<Image> list = new List<Image>();

            int SubfolderCount = ProjectFolder.Subfolders.Count;
            if (SubfolderCount != 0)
            {
                for (int i = 0; i < SubfolderCount; i++)
                {
                    string volumePath = ProjectFolder.Subfolders[i].Path + "\\";
                    list.AddRange(FillImageList(volumePath));

                }
            }
            //if folder doesn't have a subfolder
            else
            {
                string volumePath = ProjectFolder.Path;
                list.AddRange(FillImageList(volumePath));
            }
            return list;
        }
        //this method fills image list
        private List<Image> FillImageList(string path)
        {
            List<Image> list = new List<Image>();
            // Files are sorted by name, so mixed formats in one folder are read in page order.
            List<string> Files = new List<string>(Directory.GetFiles(path, "*.jpg"));
            Files.AddRange(Directory.GetFiles(path, "*.png"));
            Files.AddRange(Directory.GetFiles(path, "*.gif"));
            Files.Sort();
            foreach (string file in Files)
            {
                Image img = new Image();
                img.Source = new BitmapImage(new Uri(file));
                // After the first page, a blank slot is inserted so the first page stands alone.
                // For example, pages A, B, C give [A, blank, B, C].
                if (list.Count == 1) list.Add(new Image());

                //checks if current image is two page spread so it would be divided into two
                if (img.Source.Width > img.Source.Height)
                {
                    // Count is 2 here only after the blank from the step above, so that blank is
                    // removed and the spread follows the first page directly.
                    if (list.Count == 2) list.RemoveAt(1);
                    else if (list.Count != 0)
                    {
                        // With an even count, a blank is added so the left half lands on an odd
                        // index. For example, a count of 4 becomes 5, and the halves go to indices
                        // 5 and 6.
                        if (list.Count % 2 == 0) list.Add(new Image());
                    }
                    else
                    {
                        // When a spread is the very first image, the cover is put before it, so
                        // its halves sit at indices 1 and 2.
                        list.Add(new Image() { Source = new BitmapImage(new Uri(CoverPath)) });
                    }
                    Image oddPage = new Image();
                    Image evenPage = new Image();
                    BitmapSource convertedBitmap = img.Source as BitmapSource;
                    // The halves use pixel sizes, while the spread test above uses Width and
                    // Height in device-independent units. With an odd width such as 1001, each
                    // half is 500 pixels and the last column is dropped.
                    int width = convertedBitmap.PixelWidth / 2;
                    int height = convertedBitmap.PixelHeight;
                    CroppedBitmap halfLeft = new CroppedBitmap(convertedBitmap, new Int32Rect(0, 0, width, height));
                    CroppedBitmap halfRight = new CroppedBitmap(convertedBitmap, new Int32Rect(width, 0, width, height));
                    oddPage.Source = halfLeft;
                    evenPage.Source = halfRight;
                    //left half goes first (odd), right half second (even)
                    list.Add(oddPage);
                    list.Add(evenPage);
                }
                else list.Add(img);

            }
            //pad to an even page count
            if (list.Count % 2 == 1) list.Add(new Image());

            return list;

        }
    }
    /// <summary>
    /// Holds the loaded projects and starts with an empty list.
    /// </summary>
    public class MangaReaderState
    {
        public List<Manga> Projects;

        public MangaReaderState()
        {
            Projects = new List<Manga>();
        }
    }
    public class Folder
    {
        public string Path;
        public List<Folder> Subfolders;

        public Folder()
        {
            Path = string.Empty;
            Subfolders = new List<Folder>();
        }
        public Folder(string path)
        {
            Path = path;
            Subfolders = new List<Folder>();
            // Recurses into every subdirectory, so the whole tree is read up front. The order is
            // whatever Directory.GetDirectories returns and is not sorted here.
            foreach (string folder in Directory.GetDirectories(path))
            {
                Subfolders.Add(new Folder(folder));
            }

        }
        public override string ToString()
        {
            // Returns the last path segment. If there is no backslash, LastIndexOf gives -1 and
            // the whole path is returned.
            return Path.Substring(Path.LastIndexOf('\\') + 1);
        }
    }
}

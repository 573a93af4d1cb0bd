/*
 * Checks that Manga scans a project folder into volumes and chapters, that a MangaReaderState
 * holding it survives an XML save and load, and how Folder behaves on a deleted path and names
 * itself. Each test builds a Manga over the temp tree and reads back the Folder hierarchy.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using MangaUtils;
using Xunit;

namespace MangaUtils.Tests
{
    /// <summary>
    /// Runs on a folder tree made in a temp folder: two volumes, the first with two chapters.
    /// </summary>
    public class MangaTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own random folder,
        /// created in the constructor and removed in Dispose.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public MangaTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "Vol1", "Ch1"));
            Directory.CreateDirectory(Path.Combine(root, "Vol1", "Ch2"));
            Directory.CreateDirectory(Path.Combine(root, "Vol2"));
        }

        public void Dispose()
        {
            // The Exists check is needed because DeletedFolderCannotBeRescanned has already
            // removed the folder.
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        [Fact]
        public void ScanFindsVolumesAndTheirChapters()
        {
            var manga = new Manga(root, "Title", "Author", "cover.jpg");

            // Maps each volume's folder name to its chapter count, so Vol1 gives 2 and Vol2 gives
            // 0.
            var chapters = manga.ProjectFolder.Subfolders.ToDictionary(f => Path.GetFileName(f.Path), f => f.Subfolders.Count);
            Assert.Equal(2, chapters.Count);
            Assert.Equal(2, chapters["Vol1"]);
            Assert.Equal(0, chapters["Vol2"]);
        }

        [Fact]
        public void SavedListReadsBack()
        {
            var state = new MangaReaderState();
            state.Projects.Add(new Manga(root, "Title", "Author", "cover.jpg"));
            string file = Path.Combine(root, "projects.xml");
            var xml = new XmlSerializer(typeof(MangaReaderState));
            using (XmlWriter writer = XmlWriter.Create(file))
                xml.Serialize(writer, state);

            MangaReaderState loaded;
            using (XmlReader reader = XmlReader.Create(file))
                loaded = xml.Deserialize(reader) as MangaReaderState;

            var manga = Assert.Single(loaded.Projects);
            Assert.Equal(("Title", "Author", "cover.jpg", root), (manga.Title, manga.AuthorStudio, manga.CoverPath, manga.ProjectFolder.Path));
            // Sorting the counts keeps the check from depending on the order the volumes come back
            // in.
            Assert.Equal(new[] { 0, 2 }, manga.ProjectFolder.Subfolders.Select(f => f.Subfolders.Count).OrderBy(n => n));
        }

        [Fact]
        public void DeletedFolderCannotBeRescanned()
        {
            var manga = new Manga(root, "Title", "Author", "cover.jpg");
            Directory.Delete(root, true);

            // The path is still held after deletion, and building a Folder on it throws.
            Assert.Throws<DirectoryNotFoundException>(() => new Folder(manga.ProjectFolder.Path));
        }

        [Fact]
        public void FolderNameIsLastBackslashSegment()
        {
            Assert.Equal("Vol 1", new Folder { Path = "C:\\Manga\\Vol 1" }.ToString());
            Assert.Equal("Vol 1", new Folder { Path = "Vol 1" }.ToString());
        }
    }
}

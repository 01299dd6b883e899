/*
 * Runs the scan pipeline end to end on a temporary folder tree. FileScanner finds files by the
 * joined extensions, FileClassifier splits them into music, video and photo, and VideoSeparator
 * sorts the videos into series and movies by the episode rule. Extensions match in any case, and a
 * root that does not exist must give an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using file_finder__test;
using Xunit;

namespace ShadowStream.Tests
{
    public class ScanTests
    {
        // MainWindow's lists, joined video, music, photo as Createscan joins them.
        private static readonly List<string> Video = new List<string> { ".mp4", ".mkv" };
        private static readonly List<string> Music = new List<string> { ".wav", ".mp3" };
        private static readonly List<string> Photo = new List<string> { ".jpg" };

        [Fact]
        public async Task ScanFindsSortsAndSplitsTheMediaUnderTheRoot()
        {
            // One word, so the episode rule can't match the temporary folder's own name.
            string root = Path.Combine(Path.GetTempPath(), "ShadowStreamScan" + Guid.NewGuid().ToString("N"));
            // Three episode forms (E01, EP02, S01E03) go to series and Movie.mp4 goes to movies;
            // notes.txt has no listed extension, so 7 of the 8 files are found.
            string[] files = { "Show/Season 1/Show E01.mp4", "Show/Season 1/Show.EP02.MKV", "Show/Season 1/Show.S01E03.mp4",
                               "Films/Movie.mp4",
                               "Music/song.mp3", "Music/Deep/tune.WAV", "Pics/photo.jpg", "notes.txt" };
            foreach (var file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
                File.WriteAllText(Path.Combine(root, file), "");
            }
            try
            {
                var scanner = new FileScanner(Video.Concat(Music).Concat(Photo).ToArray());
                var found = await scanner.ScanDriveParallel(root);
                // The argument order is music, video, photo, and the deconstruction must follow
                // it.
                var (musicFiles, videoFiles, photoFiles) = await new FileClassifier().ClassifyFilesAsync(found, Music, Video, Photo);
                var (series, movies) = await new VideoSeparator().SeparateVideosAsync(videoFiles);

                Assert.Equal(7, found.Count);
                Assert.Equal(new[] { "song.mp3", "tune.WAV" }, Names(musicFiles));
                Assert.Equal(new[] { "photo.jpg" }, Names(photoFiles));
                Assert.Equal(new[] { "Show E01.mp4", "Show.EP02.MKV", "Show.S01E03.mp4" }, Names(series));
                Assert.Equal(new[] { "Movie.mp4" }, Names(movies));
                Assert.Empty(await scanner.ScanDriveParallel(Path.Combine(root, "missing")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Compares sorted file names, because the full paths depend on the temporary root.
        /// </summary>
        private static IEnumerable<string> Names(List<string> paths) => paths.Select(Path.GetFileName).OrderBy(name => name);
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace file_finder__test
{
    public class FileScanner
    {
        private readonly HashSet<string> extensions;

        public FileScanner(string[] extensions)
        {
            this.extensions = new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Root folders of the drives that are ready; runs off the calling thread, because
        /// MainWindow waits on it from the UI thread.
        /// </summary>
        public Task<List<string>> ScanAllDrivesAsync()
        {
            return Task.Run(() => DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.RootDirectory.FullName).ToList());
        }

        /// <summary>
        /// Every file under root with one of the extensions, in any case. Paths keep the form that
        /// enumeration from root gives them ("G:/Folder\file.mp4" for "G:/"), which Catagory.contains
        /// relies on; a root that does not exist gives an empty list.
        /// </summary>
        public async Task<List<string>> ScanDriveParallel(string root)
        {
            var found = new ConcurrentBag<string>();
            if (Directory.Exists(root))
                await Task.Run(() => ScanFolder(root, found));
            return found.OrderBy(path => path, StringComparer.OrdinalIgnoreCase).ToList();
        }

        private void ScanFolder(string folder, ConcurrentBag<string> found)
        {
            string[] files, subfolders;
            try
            {
                files = Directory.GetFiles(folder);
                subfolders = Directory.GetDirectories(folder);
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is IOException)
            {
                // A folder that can't be read is skipped.
                return;
            }

            foreach (var file in files)
                if (extensions.Contains(Path.GetExtension(file)))
                    found.Add(file);
            Parallel.ForEach(subfolders, subfolder => ScanFolder(subfolder, found));
        }
    }
}

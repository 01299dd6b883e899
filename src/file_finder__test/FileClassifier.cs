using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace file_finder__test
{
    public class FileClassifier
    {
        /// <summary>
        /// Sorts the files by extension, in any case; a file whose extension is in none of the
        /// lists is left out.
        /// </summary>
        public Task<(List<string> musicFiles, List<string> videoFiles, List<string> photoFiles)> ClassifyFilesAsync(
            List<string> files, List<string> musicExtensions, List<string> videoExtensions, List<string> photoExtensions)
        {
            return Task.Run(() => (WithExtension(files, musicExtensions), WithExtension(files, videoExtensions), WithExtension(files, photoExtensions)));
        }

        private static List<string> WithExtension(List<string> files, List<string> extensions)
        {
            return files.Where(file => extensions.Contains(Path.GetExtension(file), StringComparer.OrdinalIgnoreCase)).ToList();
        }
    }
}

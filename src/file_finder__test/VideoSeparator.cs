using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace file_finder__test
{
    public class VideoSeparator
    {
        // The episode rule that MainWindow.setStrings uses, so next and previous look in the
        // category the scan put the item in.
        public static readonly Regex Episode = new Regex(@"\b(S\d+)?(E|EP|Ep|e|ep)\d+\b", RegexOptions.IgnoreCase);

        public Task<(List<string> series, List<string> movies)> SeparateVideosAsync(List<string> videoFiles)
        {
            return Task.Run(() =>
            {
                var series = new List<string>();
                var movies = new List<string>();
                foreach (var file in videoFiles)
                    (Episode.IsMatch(file) ? series : movies).Add(file);
                return (series, movies);
            });
        }
    }
}

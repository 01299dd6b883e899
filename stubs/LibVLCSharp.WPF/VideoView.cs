// Stand-in for the LibVLCSharp.WPF package's VideoView, which the registry reached here does not
// serve: it holds the MediaPlayer that MainWindow hands it and draws no video.
using System.Windows.Controls;
using LibVLCSharp.Shared;

namespace LibVLCSharp.WPF
{
    public class VideoView : ContentControl
    {
        public MediaPlayer MediaPlayer { get; set; }
    }
}

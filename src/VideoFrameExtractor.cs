/*
 * Grabs one frame from a video as a small frozen thumbnail: LibVLC plays the file, seeks in,
 * writes a PNG snapshot to a temp file, and the file is decoded on the WPF dispatcher. The call
 * blocks its thread for at least 1.5 seconds of fixed sleeps plus the wait for playback. Errors
 * are written to the console and rethrown.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Windows;
using LibVLCSharp.Shared;
using ModuleManager;

public static class VideoFrameExtractor
{
    public static BitmapImage GetFrame(string videoPath)
    {
        try
        {

            Core.Initialize();

            // A new name in the temp folder; only the snapshot itself creates the file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");

            using (var libVLC = new LibVLC("--no-xlib"))
            using (var media = new Media(libVLC, videoPath))
            using (var player = new MediaPlayer(media))
            {
                player.Play();

                // Seeking is only honoured once playback has started, so wait for IsPlaying first,
                // or for the end or an error when the video never plays.
                while (!player.IsPlaying && player.State != VLCState.Ended && player.State != VLCState.Error)
                    Thread.Sleep(10);

                // Time is in milliseconds, so this seeks about 6.7 seconds into the video.
                player.Time = 6666;

                Thread.Sleep(500);

                if (!player.IsPlaying)
                    player.Play();

                Thread.Sleep(1000);

                // Width and height of 0 ask for the video's own size; a false return aborts with
                // an exception.
                if (!player.TakeSnapshot(0, path, 0, 0))
                    throw new Exception("Snapshot failed.");

                // Polls up to ten times, 100 ms apart, about one second, for the file to exist
                // with nonzero length; if it never does, the checks below throw.
                int retries = 10;
                while (retries-- > 0)
                {
                    if (File.Exists(path) && new FileInfo(path).Length > 0)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }

                player.Stop();
            }
        

            // Not awaited; the temp file is removed about 60 seconds later, even when loading fails.
            DeleteFileLaterAsync(path);

            // A missing file throws FileNotFoundException and an empty one a general Exception;
            // the deletion is already scheduled either way.
            if (!File.Exists(path))
                throw new FileNotFoundException("Snapshot file not found", path);

            var fileInfo = new FileInfo(path);
            if (fileInfo.Length == 0)
                throw new Exception("Snapshot file is empty or corrupted.");

            // Needs Application.Current; OnLoad reads the whole stream during EndInit so the
            // FileStream can close, and Freeze lets other threads use the image.
            var bitmapImage = Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var bmp = new BitmapImage();
                        bmp.BeginInit();
                        bmp.CacheOption = BitmapCacheOption.OnLoad;
                        // Setting both sizes scales the picture to exactly 150 by 100 pixels,
                        // ignoring its aspect ratio.
                        bmp.DecodePixelWidth = 150;
                        bmp.DecodePixelHeight = 100;
                        bmp.StreamSource = stream;
                        stream.Position = 0;
                        bmp.EndInit();
                        bmp.Freeze();
                        return bmp;
                    }
                }
                catch (Exception ex)
                {
                    // Only the first active MainWindow gets the error; with none active it is not
                    // logged there, but the wrapped exception is still thrown.
                    foreach (Window w in Application.Current.Windows)
                    {
                        if (w.IsActive && w is ModuleManager.MainWindow window)
                        {
                            window.ReciveErrorLog($"Error loading snapshot image from {path}: {ex}");
                            break;
                        }
                    }
                    throw new Exception("Failed to load snapshot image.", ex);
                }
            });

            return bitmapImage;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            throw;
        }
    }

    /// <summary>
    /// Being async void, it cannot be awaited; a failed delete is caught and written to the
    /// console.
    /// </summary>
    private static async void DeleteFileLaterAsync(string path, int delayMs = 60000)
    {
        try
        {
            await Task.Delay(delayMs);
            File.Delete(path);
        }
        catch (Exception ex)
        {
            Console.WriteLine("[WARNING] Failed to delete temp snapshot file " + path + ": " + ex.Message);
        }
    }
}

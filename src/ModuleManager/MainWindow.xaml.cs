/*
 * Runs a media library window. On construction it hooks the shared log to a log window, opens a
 * login window, sets up one LibVLC player and a one-second progress timer, builds the file scanner
 * from the extension lists, and blocks until a drive scan fills dirs. It then starts loading the
 * saved JSON lists into four Catagory objects. The scan button rescans, sorts files into movies,
 * series, photos and music, builds thumbnail Items, saves them as JSON under "Temp Data" and
 * refreshes the panels. Next and prior read the playing media's path through setStrings and step
 * through the matching Catagory, while the timer and _timerUpdate keep the seek slider in step
 * with playback.
 */
using ShadowStream;
using ShadowStream.LogHelper;
using ShadowStream.Obejeckte;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using LibVLCSharp.Shared;
using ModuleManager.Modules;
using TagLib;
using TagLib.Aac;
using file_finder__test;
using ShadowStream.Modules;
using ShadowStream.ObjecktForJson;
using ShadowStream.Views;
using File = System.IO.File;
using Path = System.IO.Path;
using Media = LibVLCSharp.Shared.Media;

namespace ModuleManager
{
    public partial class MainWindow : Window
    {
        
        /// <summary>
        /// Static so every window shares one log; logWin is built from the entries present now, and
        /// the constructor subscribes it to EntryAdded for every later entry.
        /// </summary>
        private static LogHelper log = new LogHelper();
        
        LogWindow logWin = new LogWindow(log.GetEntries());
        
        /// <summary>
        /// Holds the most recent PlaylistEditor so RecivePlaylist can close it; it stays null until
        /// PlayListButton_Click has run once.
        /// </summary>
        private PlaylistEditor popupWindow;
        /// <summary>
        /// Filled only by addFavorit and RecivePlaylist respectively; nothing in this window reads
        /// them back.
        /// </summary>
        private ObjListBP _favorites = new ObjListBP();
        private ObjListBP _playlists = new ObjListBP();

        /// <summary>
        /// These four containers are passed by ref throughout. Their names matter: "Serie" picks
        /// the second title in PopulatePanelWithItemsCatagorised, and "Photos" matches the "photos"
        /// case in the arrow handlers.
        /// </summary>
        private Catagory Muvie = new Catagory("Muvie");
        private Catagory Serie = new Catagory("Serie");
        private Catagory Music = new Catagory("Music");
        private Catagory Photo = new Catagory("Photos");
        
        /// <summary>
        /// Created by Createscan, which must run before any scan call because it fixes the
        /// extensions the scanner looks for.
        /// </summary>
        private FileScanner fileScanner;
        
        /// <summary>
        /// Set by setStrings from the media currently loaded; _category takes one of "music",
        /// "photos", "serie" or "muvie", the exact lower-case values the next/prior switches test.
        /// </summary>
        public string _path;
        public string _category;
        
        /// <summary>
        /// Ticks once a second while playback runs; _timerUpdate is true only while the timer
        /// itself writes the slider value, so that write is not taken as a user seek.
        /// </summary>
        private DispatcherTimer _progressTimer;
        private bool _timerUpdate;

        /// <summary>
        /// Extensions keep their leading dot because PlayVideo compares them with Path.GetExtension
        /// and setStrings searches the path for them.
        /// </summary>
        private List<string> suportedVidioFiles = new List<string>();
        private List<string> suportedMusicFiles = new List<string>();
        private List<string> suportedPhotoFiles = new List<string>();

        /// <summary>
        /// option chooses the scan scope in scanButton_Click: 0 scans every entry of dirs, 1 scans
        /// dirs[specificOption], and 2 (the default) scans rootPath only.
        /// </summary>
        private List<string> dirs = new List<string>();
        private int option = 2;
        private int specificOption = 0;
        private string rootPath = "G:/";

        /// <summary>
        /// One LibVLC instance and one player are reused for every item; PlayVideo swaps the media
        /// on this same player.
        /// </summary>
        private LibVLC _libVLC;
        private MediaPlayer _mediaPlayer;
        private StringConversions stringConversions = new StringConversions();
        /// <summary>
        /// Replaced on each scan or load; ItemCreater and CreateItemsFromJson advance it, so it
        /// must be assigned before either runs.
        /// </summary>
        private ProgressBar progressScann;
        public MainWindow()
        {
            
            
            // Must run first, because vol and VideoView below are created from the XAML here.
            InitializeComponent();
            
            // Subscribing before Show means entries logged from here on also reach the log window.
            log.EntryAdded += logWin.AddLogEntry;
            logWin.Show();
            
            LogIn loginWindow = new LogIn();
            loginWindow.Show();
            // Initialize LibVLC

            LibVLCSharp.Shared.Core.Initialize();
            // Core.Initialize above loads the native VLC libraries and must run before this LibVLC
            // instance is created.
            _libVLC = new LibVLC(); 
            _mediaPlayer = new MediaPlayer(_libVLC);
            VideoView.MediaPlayer = _mediaPlayer;
            // The player starts at the volume slider's current value; later changes go through
            // RangeBase_OnValueChanged.
            _mediaPlayer.Volume = Convert.ToInt32(vol.Value);
            // The timer is created but not started; videoSliderInit starts it once a media's
            // duration is known.
            _progressTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            _progressTimer.Tick += ProgressTimer_Tick;

            // These lists must be filled before Createscan, which copies them in video, music,
            // photo order.
            suportedVidioFiles.Add(".mp4");
            suportedVidioFiles.Add(".mkv");
            suportedMusicFiles.Add(".wav");
            suportedMusicFiles.Add(".mp3");
            suportedPhotoFiles.Add(".jpg");



            
            // Wait holds the constructor until the drive scan has finished, so dirs is complete
            // before scan options 0 or 1 can index it.
            Createscan();
            var dirsTask = fileScanner.ScanAllDrivesAsync();
            dirsTask.Wait();
            foreach (var d in dirsTask.Result)
            {
                dirs.Add(d);
                
            }
            // LoadSavedData is async void, so it returns at its first await and the constructor
            // finishes while saved data still loads; its errors are caught inside it.
            LoadSavedData();


        }

        /// <summary>
        /// Flattens the three extension lists into one array sized to their total count; i keeps
        /// running across all three loops, so each list lands after the previous one. With the
        /// lists as filled in the constructor this gives five slots: ".mp4", ".mkv", ".wav",
        /// ".mp3", ".jpg".
        /// </summary>
        private void Createscan()
        {
            int i = 0;
            string[] extensions =
                new string[suportedMusicFiles.Count + suportedVidioFiles.Count + suportedPhotoFiles.Count];
            foreach (var extension in suportedVidioFiles)
            {
                extensions[i] = extension;
                i++;
            }

            foreach (var extension in suportedMusicFiles)
            {
                extensions[i] = extension;
                i++;
            }

            foreach (var extension in suportedPhotoFiles)
            {
                extensions[i] = extension;
                i++;
            }

            fileScanner = new FileScanner(extensions);
        }

        /// <summary>
        /// The Tag may carry extra text after "||"; only the part before the first separator is
        /// played, and a tag without one is played whole.
        /// </summary>
        private void OnItemPlayButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.Tag is string path)
            {
                PlayVideo(path.Split("||")[0]);
            }

        
        }

        /// <summary>
        /// setStrings stops playback and sets _path and _category first; a null or unknown category
        /// matches no case and nothing happens.
        /// </summary>
        private void OnItemNextButtonClick(object sender, RoutedEventArgs e)
        {
            setStrings();
            switch (_category?.ToLower())
            {
                case "muvie":
                    videoArrows(ref Muvie, true);
                    break;
                case "serie":
                    videoArrows(ref Serie, true);
                    break;
                case "music":
                    videoArrows(ref Music, true);
                    break;
                case "photos":
                    videoArrows(ref Photo, true);
                    break;
            }
            
        }

        /// <summary>
        /// Same routing as the next button but with next false, which wraps from the first item to
        /// the last.
        /// </summary>
        private void OnItemPriorButtonClick(object sender, RoutedEventArgs e)
        {
            setStrings();
            switch (_category?.ToLower())
            {
                case "muvie":
                    videoArrows(ref Muvie, false);
                    break;
                case "serie":
                    videoArrows(ref Serie, false);
                    break;
                case "music":
                    videoArrows(ref Music, false);
                    break;
                case "photos":
                    videoArrows(ref Photo, false);
                    break;
            }
            
        }

        /// <summary>
        /// When the player is not playing, SetPause(false) resumes it, so one button toggles pause
        /// and play.
        /// </summary>
        private void OnItemPauseBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_mediaPlayer.IsPlaying)
            {
                _mediaPlayer.Pause();
            }
            else {
                _mediaPlayer.SetPause(false);
            }
            
        }

        /// <summary>
        /// Click handler twin of the parameterless Close_Player; both stop playback and hide the
        /// video surface.
        /// </summary>
        private void Close_Player(object sender, RoutedEventArgs e)
        {
            _mediaPlayer.Stop();
            VideoView.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// All four categories are cleared before scanning, so an exception part-way leaves them
        /// holding only what was added before the failure; the exception is shown and logged.
        /// </summary>
        private async void scanButton_Click(object sender, RoutedEventArgs e)
        {
            
            try
            {
                Muvie.clear();
                Serie.clear();
                Music.clear();
                Photo.clear();
                log.Log("Scanning files...");

                List<string> tmp = new List<string>();

                // Any option other than 0, 1 or 2 leaves tmp empty, so the rest runs with no
                // files.
                switch (option)
                {
                    case 0:
                        foreach (var drive in dirs)
                        {
                            tmp.AddRange(await fileScanner.ScanDriveParallel(drive));
                        }
                        break;
                    case 1:
                        // specificOption indexes dirs directly; an index outside dirs throws and
                        // ends in the catch below.
                        tmp.AddRange(await fileScanner.ScanDriveParallel(dirs[specificOption]));
                            break;
                    case 2:
                        tmp.AddRange(await fileScanner.ScanDriveParallel(rootPath));
                        break;
                    
                }

                log.Log($"Total scanned files: {tmp.Count}");
             
                
                // The extension lists go in music, video, photo order, and the result tuple comes
                // back in that same order.
                var classifier = new file_finder__test.FileClassifier();

                var (musicFiles, videoFiles, photoFiles) =
                    await classifier.ClassifyFilesAsync(tmp, suportedMusicFiles, suportedVidioFiles, suportedPhotoFiles);

                var separator = new VideoSeparator();
                var (series, movies) = await separator.SeparateVideosAsync(videoFiles);

                log.Log($"musicFiles count: {musicFiles.Count}");
                log.Log($"videoFiles count: {videoFiles.Count}");
                log.Log($"photoFiles count: {photoFiles.Count}");
                log.Log($"series count: {series.Count}");
                log.Log($"movies count: {movies.Count}");
                
                // The progress total is the sum of the three classified counts, and each Item
                // created below advances it by one.
                progressScann = new ProgressBar("ImageGen", musicFiles.Count+videoFiles.Count+photoFiles.Count);
                progressScann.Show();
                
                // Only the local reference is dropped; series and movies keep their own lists for
                // the item creation below.
                videoFiles = null;
                
                log.Log("files sorted");
                
                var muviesJS = new List<locJson>();
                var seriesJS = new List<locJson>();
                var photosJS = new List<locJson>();
                var mucicJS = new List<locJson>();
                
                var jsonToString = new JsonToString();

                // With three arguments the call binds to the private overload, because an overload
                // that needs no default argument wins, so videos get a frame from
                // VideoFrameExtractor under the semaphore limit.
                var movieItems = await ItemCreater(movies, "Muvie", false);
                foreach (var item in movieItems)
                {
                    Muvie.addItem(item);
                    // Each Item goes into its category and into a locJson whose thumbnail is
                    // stored as a base64 string, which lets LoadSavedData rebuild it without
                    // decoding the video again.
                    muviesJS.Add(new locJson(){path = item.getLink(), imageData = jsonToString.BitmapToBase64String(BitmapConversions.BitmapImageToBitmap(item.getImage())), type = item.getType()});
                }

                var seriesItems = await ItemCreater(series, "Serie", false);
                foreach (var item in seriesItems)
                {
                    Serie.addItem(item);
                    seriesJS.Add(new locJson(){path = item.getLink(), imageData = jsonToString.BitmapToBase64String(BitmapConversions.BitmapImageToBitmap(item.getImage())), type = item.getType()});
                }

                // Photos take the same three-argument overload with isFoto true, so the file
                // itself is decoded as its thumbnail.
                var photoItems = await ItemCreater(photoFiles, "Photo", true);
                foreach (var item in photoItems)
                {
                    Photo.addItem(item);
                    photosJS.Add(new locJson(){path = item.getLink(), imageData = jsonToString.BitmapToBase64String(BitmapConversions.BitmapImageToBitmap(item.getImage())), type = item.getType()});
                }

                // The fourth argument selects the queue-and-worker overload, which takes embedded
                // cover art or the default music image instead of a video frame.
                var musicItems = await ItemCreater(musicFiles, "Music", false, true);
                foreach (var item in musicItems)
                {
                    Music.addItem(item);
                    mucicJS.Add(new locJson(){path = item.getLink(), imageData = jsonToString.BitmapToBase64String(BitmapConversions.BitmapImageToBitmap(item.getImage())), type = item.getType()});
                }
                
                log.Log($"scan finished");
                // The four list names must match the ones LoadSavedData reads; the saves run
                // concurrently and WhenAll waits for all of them.
                var json_Writer = new Json_Writer("Temp Data");
                var tasks = new List<Task>()
                {
                    json_Writer.SaveList("Muvies", muviesJS),
                    json_Writer.SaveList("Series", seriesJS),
                    json_Writer.SaveList("Photos", photosJS),
                    json_Writer.SaveList("Music", mucicJS),
                };

                await Task.WhenAll(tasks);
                
                mucicJS = null;
                seriesJS = null;
                photosJS = null;
                

                
                // Refreshes the home panels; PopulatePanelWithItems caps them at nine items only
                // while the home view is visible.
                MenueItems();
                
                progressScann.Hide();
                
                MessageBox.Show("Scan finished");
                
                
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, goes both to the dialog and to the log.
                MessageBox.Show($"An error occurred during scanning:\n\n{ex}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                log.Error($"An error occurred during scanning:\n\n{ex}");
            }
        }

        /// <summary>
        /// Builds a fresh collection of the four current categories on every click, so the editor
        /// sees the latest scan; Owner keeps the popup above this window.
        /// </summary>
        private void PlayListButton_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<Catagory> catagories = new ObservableCollection<Catagory>();

            catagories.Add(Muvie);
            catagories.Add(Serie);
            catagories.Add(Photo);
            catagories.Add(Music);

            popupWindow = new PlaylistEditor(catagories);
            popupWindow.Owner = this;
            popupWindow.ShowInTaskbar = false;
            popupWindow.Show();
        }

        /// <summary>
        /// Playback stops before the view changes, so audio does not continue behind the home
        /// panels.
        /// </summary>
        private void Home_OnClick(object sender, RoutedEventArgs e)
        {
            Close_Player();
            ScrollContentCat.Visibility = Visibility.Hidden;
            ScrollContentHome.Visibility = Visibility.Visible;
            MenueItems();
        }

        /// <summary>
        /// A single category is shown, so the second title and panel row are hidden.
        /// </summary>
        private void Musik_OnClick(object sender, RoutedEventArgs e)
        {
            Close_Player();
            Name_of_Catagory_Text1.Visibility = Visibility.Hidden;
            ScrollContentHome.Visibility = Visibility.Hidden;
            ScrollContentCat.Visibility = Visibility.Visible;
            Name_of_Catagory1.Visibility = Visibility.Hidden;
            MenueItems(ref Music);
        }

        private void Photo_OnClick(object sender, RoutedEventArgs e)
        {
            Close_Player();
            Name_of_Catagory_Text1.Visibility = Visibility.Hidden;
            ScrollContentHome.Visibility = Visibility.Hidden;
            ScrollContentCat.Visibility = Visibility.Visible;
            Name_of_Catagory1.Visibility = Visibility.Hidden;
            MenueItems(ref Photo);
            
        }

        /// <summary>
        /// Movies fill the first panel and series the second, so both rows and both titles are made
        /// visible.
        /// </summary>
        private void Video_OnClick(object sender, RoutedEventArgs e)
        {
            Close_Player();
            Name_of_Catagory_Text1.Visibility = Visibility.Visible;
            ScrollContentHome.Visibility = Visibility.Hidden;
            ScrollContentCat.Visibility = Visibility.Visible;
            Name_of_Catagory1.Visibility = Visibility.Visible;
            MenueItems(ref Muvie, ref Serie);
            
        }
        
        /// <summary>
        /// At most half the processor count, but at least one, of the items are built at once: on 8
        /// cores, 4. Every path gets its task at once and waits on the semaphore; WhenAll keeps
        /// input order in the result, and an exception from frame extraction or image loading
        /// surfaces in the caller's catch.
        /// </summary>
        private async Task<List<Item>> ItemCreater(List<string> paths,string type, bool isFoto)
        {
            var semaphore = new SemaphoreSlim(Math.Max(1, Environment.ProcessorCount / 2));

            var tasks = paths.Select(async path =>
            {
                await semaphore.WaitAsync();
                try
                {
                    BitmapImage frame = null;

                    if (!isFoto)
                    {
                        // Run in background thread
                        frame = await Task.Run(() => VideoFrameExtractor.GetFrame(path));
                    }
                    else
                    {
                        // Load on UI thread directly (BitmapImage must be on UI thread)
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            frame = new BitmapImage(new Uri(path, UriKind.Absolute));
                            frame.DecodePixelWidth = 150;
                            frame.DecodePixelHeight = 100;
                        });
                    }

                    // Invoke waits until the progress bar, which lives on the UI thread, has
                    // updated.
                    Application.Current.Dispatcher.Invoke(() =>progressScann.UpdateProgress(1));

                    return new Item(path, type, frame, isFoto, OnItemPlayButtonClick);
                }
                finally
                {
                    semaphore.Release();
                }
            }).ToList();

            return (await Task.WhenAll(tasks)).ToList();
        }
        
        /// <summary>
        /// Splits the paths across workers that share one queue and dequeue until it is empty;
        /// results go into a ConcurrentBag, so the returned order is not the input order. For
        /// non-music calls bitmapImage stays null, and PopulatePanelWithItems skips items without a
        /// thumbnail.
        /// </summary>
        public async Task<List<Item>> ItemCreater(List<string> paths, string type, bool isFoto, bool isMusic = false)
        {
            var itemsBag = new ConcurrentBag<Item>();
            var workQueue = new ConcurrentQueue<string>(paths);

            // Same limit as the semaphore overload: half the processors, at least one worker.
            int maxWorkers = Math.Max(1, Environment.ProcessorCount / 2);
            var workers = new List<Task>();

            BitmapImage defaultImage = null;
            
            if (isMusic)
            {
                // Load default music image on UI thread synchronously
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string imagePath = Path.Combine(baseDir, "Resources", "Pics", "MusicD.jpeg");
                // When the default image file is missing, a message is shown once and music items
                // without embedded art get a null image, so they are not shown in the panels.
                if (File.Exists(imagePath))
                {
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        defaultImage = new BitmapImage(new Uri(imagePath));

                        defaultImage.DecodePixelWidth = 150;
                        defaultImage.DecodePixelHeight = 100;
                        // Frozen so worker threads can hand this single instance to every music
                        // item without touching the UI thread.
                        defaultImage.Freeze(); // Make it cross-thread usable
                    });
                }
                else
                {
                    MessageBox.Show("Default image not found at: " + imagePath);
                }
            }

            for (int i = 0; i < maxWorkers; i++)
            {
                workers.Add(Task.Run(async () =>
                {
                    while (workQueue.TryDequeue(out var filePath))
                    {
                        BitmapImage bitmapImage = null;

                        try
                        {
                            if (isMusic)
                            {
                                bitmapImage = defaultImage; // reuse default image
                                
                                try
                                {
                                    // TagLib reads the file's tags; only the first embedded
                                    // picture is used, and any failure in this block leaves the
                                    // default image in place.
                                    var file = TagLib.File.Create(filePath);
                                    if (file.Tag.Pictures.Length > 0)
                                    {
                                        var pic = file.Tag.Pictures[0];
                                        var ms = new MemoryStream(pic.Data.Data);
                                        
                                        await Application.Current.Dispatcher.InvokeAsync(() =>
                                        {
                                            var tmp = new BitmapImage();
                                            tmp.BeginInit();
                                            // OnLoad makes the decoder read the whole stream
                                            // during EndInit, which is why the stream can be
                                            // disposed right after the dispatcher call.
                                            tmp.CacheOption = BitmapCacheOption.OnLoad;
                                            ms.Position = 0; // reset before reading
                                            tmp.StreamSource = ms;
                                            tmp.DecodePixelWidth = 150;
                                            tmp.DecodePixelHeight = 100;

                                            tmp.EndInit();
                                            tmp.Freeze();
                                            bitmapImage = tmp;
                                        });

                                        // Runs only after the awaited dispatcher call has finished
                                        // decoding, so the image no longer needs the stream.
                                        ms.Dispose(); // synchronous dispose
                                            
                                    }
                                }
                                catch 
                                {
                                }


                            }
                        }
                        catch 
                        {
                        }


                        Item newItem = null;

                        // The Item is built on the UI thread through the dispatcher, and the
                        // worker waits for it before adding it to the bag.
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            newItem = new Item(filePath, type, bitmapImage, isFoto, OnItemPlayButtonClick);
                        });

                        itemsBag.Add(newItem);

                        // Count progress on UI thread once
                        Application.Current.Dispatcher.Invoke(() => progressScann.UpdateProgress(1));
                    }
                }));
            }

            await Task.WhenAll(workers);

            return itemsBag.ToList();
        }
        
        /// <summary>
        /// Adds the item to the favourites' SharedRefs; ref passes the caller's variable, but only
        /// the reference is stored.
        /// </summary>
        public void addFavorit(ref Item item)
        {
            _favorites.SharedRefs.Add(item);
        }

        /// <summary>
        /// Lets other windows write errors into this window's shared log.
        /// </summary>
        public void ReciveErrorLog(string logMessage)
        {
            log.Error(logMessage);
        }

        /// <summary>
        /// The video surface is shown only for video and photo extensions, matched exactly, so
        /// music plays with VideoView left as it was. Playback starts straight away while parsing
        /// runs, and parsing supplies the duration for the seek slider.
        /// </summary>
        public void PlayVideo(string filePath)
        {
            if (suportedVidioFiles.Contains(Path.GetExtension(filePath))||suportedPhotoFiles.Contains(Path.GetExtension(filePath)))
                VideoView.Visibility = Visibility.Visible;
            var media = new Media(_libVLC, filePath);
            // ParsedChanged is raised by LibVLC off the UI thread, hence Dispatcher.Invoke.
            // Duration is in milliseconds and the slider works in seconds: 5 400 000 ms gives a
            // maximum of 5400.
            media.ParsedChanged += (sender, args) =>
            {
                if (args.ParsedStatus == MediaParsedStatus.Done)
                {
                    // UI-Thread-sicher Duration auslesen
                    Dispatcher.Invoke(() =>
                    {
                        var duration = media.Duration;
                        videoSliderInit(duration/1000);
                    });
                }
            };

            // Parsing starten
            media.Parse(MediaParseOptions.ParseLocal);
            _mediaPlayer.Play(media);
        }

        /// <summary>
        /// Derives the current path and category from the player so the arrow buttons know where
        /// they are. Mrl is a URI, and Uri.LocalPath turns it back into a file path with escapes
        /// decoded.
        /// </summary>
        public void setStrings()
        {
            // Get the full path and decode it
            string mrl = _mediaPlayer?.Media?.Mrl;
            if (mrl != null)
            {
                _path = new Uri(mrl).LocalPath;
                _path = stringConversions.ReplaceFirst(_path,'/','\\');
                Console.WriteLine("Now Playing Path: " + _path);
            }
            // If nothing has ever played, it returns without stopping playback or changing
            // _category.
            if (_path == null) return;
        
            // Stops the current media before next or prior loads another.
            if (_mediaPlayer.IsPlaying)
            {
                _mediaPlayer.Stop();
            }

            // Case-insensitively check if any keyword is in _path
            if (suportedMusicFiles.Any(keyword => _path.Contains(keyword, StringComparison.OrdinalIgnoreCase)))
            {
                // Matching is a case-insensitive substring test on the whole path, checked music
                // first, then photos, then the episode pattern; a video whose path contains ".mp3"
                // anywhere, for example in a folder name, counts as music.
                _category = "music";
            }
            else if (suportedPhotoFiles.Any(keyword => _path.Contains(keyword, StringComparison.OrdinalIgnoreCase)))
            {
                _category = "photos";
            }else
            {
                // Case-insensitive check for common episode indicators, such as E01, EP01 or S01E01
                if (VideoSeparator.Episode.IsMatch(_path))
                {
                    _category = "serie";
                }
                else
                {
                    _category = "muvie";
                }
            
            }
            
            log.Log("replacing: "+ _path + " from " + _category);
        }

        /// <summary>
        /// Finds the current item by _path in the category and plays its neighbour. With 5 items:
        /// next from index 4 finds no link and shows a message, while prior from index 0 wraps to
        /// index 4.
        /// </summary>
        public void videoArrows(ref Catagory catagory, bool next)
        {
            var items = catagory?.getAllItems();
            if (catagory == null || items == null)
            {
                MessageBox.Show("Category or items are null");
                return;
            }

            // contains returns -1 when _path is not in the category, for example after a rescan
            // replaced the items.
            int index = catagory.contains(_path);
            if (index == -1 || index >= items.Count)
            {
                MessageBox.Show("Current item not found in category");
                return;
            }

            string link = null;

            if (next)
            {
                // Next stops at the last item (link stays null and a message is shown), while
                // previous wraps around.
                if (index + 1 < items.Count)
                {
                    var nextLink = items[index + 1]?.getLink();
                    if (!string.IsNullOrEmpty(nextLink))
                        link = nextLink;
                }
            }
            else
            {
                // Wraps to the last index when the current item is the first.
                int prevIndex = (index - 1 >= 0) ? index - 1 : items.Count - 1;
                //switched to loop mode for back button
                var nextLink = items[prevIndex]?.getLink();
                Console.WriteLine(nextLink);
                if (!string.IsNullOrEmpty(nextLink))
                    link = nextLink;
                
            }

            if (link != null)
                PlayVideo(link);
            else
                MessageBox.Show("Could not load media. Media or link is null.");
        }
        /// <summary>
        /// Same effect as the Close_Player click handler; the view handlers call this one directly.
        /// </summary>
        private void Close_Player()
        {
            _mediaPlayer.Stop();
            VideoView.Visibility = Visibility.Hidden;
        }
        
        /// <summary>
        /// Stores the received playlist and then closes the editor; popupWindow must already exist,
        /// so this relies on PlayListButton_Click having opened it.
        /// </summary>
        public void RecivePlaylist(ObjListBP items)
        {
            _playlists.SharedRefs.Add(items);
            RecivePlaylist();
        }
        public void RecivePlaylist()
        {
            popupWindow.Close();
        }
        

        /// <summary>
        /// The one-category overload fills Name_of_Catagory, the two-category overload also fills
        /// Name_of_Catagory1, and the parameterless one fills the four home panels.
        /// </summary>
        private void MenueItems(ref Catagory catagory)
        {
            PopulatePanelWithItemsCatagorised(Name_of_Catagory, ref catagory);
        }
        private void MenueItems(ref Catagory catagory, ref Catagory catagory1)
        {
            PopulatePanelWithItemsCatagorised(Name_of_Catagory, ref catagory);
            PopulatePanelWithItemsCatagorised(Name_of_Catagory1, ref catagory1);
        }
        private void MenueItems()
        {
            PopulatePanelWithItems(Muvie.getAllItems(), Muvies_Home );
            PopulatePanelWithItems(Serie.getAllItems(), Series_Home );
            PopulatePanelWithItems(Photo.getAllItems(), Photos_Home );
            PopulatePanelWithItems(Music.getAllItems(), Music_Home );
        }

        private void PopulatePanelWithItemsCatagorised( Panel targetPanel, ref Catagory catagory )
        {
            // A category named "Serie" takes the second title text, and any other name takes the
            // first, matching the row layout set in Video_OnClick.
            if (catagory.name == "Serie")
            {
                Name_of_Catagory_Text1.Text = catagory.name;
            }
            else
            {
                Name_of_Catagory_Text.Text = catagory.name;
            }
            PopulatePanelWithItems(catagory.getAllItems(),targetPanel);
        }
        
        /// <summary>
        /// The panel is cleared first, so each call replaces its contents. The counter i rises only
        /// while the home view is visible: it reaches 10 on the tenth item, which is skipped, and
        /// the next item ends the loop, so home panels show at most 9 items, fewer when items
        /// without a thumbnail are counted and skipped. In the category view i stays 0 and every
        /// item is shown.
        /// </summary>
        private void PopulatePanelWithItems(List<Item> items, Panel targetPanel)
        {
            targetPanel.Children.Clear();
            byte i = 0;
            foreach (var item in items)
            {
                if (i >= 10)
                {
                    break;
                }
                
                if(ScrollContentHome.Visibility==Visibility.Visible)i++;
                if (i < 10)
                {
                    // Use the item's name as provided by the Item class.
                    var name = item.getName();
                    var thumbnail = item.getImage();
                    var isphoto = item.getType() == "Photo";
                    string path = item.getLink();
                    string buttonName = isphoto ? "Show" : "Play";

                    // Skip this item if thumbnail is null (i.e. loading failed).
                    if (thumbnail == null)
                    {
                        continue;
                    }

                    // A 150x120 grid holds a star-sized image row and a 30-pixel button row; the
                    // name label sits over the image in row 0.
                    var border = new Grid
                    {
                        Width = 150,
                        Height = 120,
                        Margin = new Thickness(5),
                    };
                    
                    // Define Grid rows: one for image, one for button
                    border.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });      // Image
                    border.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });                           // Button

                    // Image
                    var image = new Image
                    {
                        Source = thumbnail,
                        Width = 150,
                        Height = 90,
                        Stretch = System.Windows.Media.Stretch.UniformToFill
                    };
                    Grid.SetRow(image, 0);
                    border.Children.Add(image);

                    // Label with name
                    var label = new Label
                    {
                        Content = name,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(180, 0, 0, 0)), // Translucent black
                        Foreground = System.Windows.Media.Brushes.White,
                        Padding = new Thickness(4),
                        FontSize = 12
                    };
                    Grid.SetRow(label, 0);
                    border.Children.Add(label);

                    // Button at the bottom
                    var playButton = new Button
                    {
                        Content = buttonName,
                        Height = 25,
                        Width = 140,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        Margin = new Thickness(0, 0, 0, 5)
                    };
                    // The lambda captures this iteration's path, so each button plays its own
                    // item.
                    playButton.Click += (s, e) => PlayVideo(path);
                    Grid.SetRow(playButton, 1);
                    border.Children.Add(playButton);
                    targetPanel.Children.Add(border);
                }
            }
        }
        
        /// <summary>
        /// Loads the four lists in turn, using the same names the scan saves. Items are added to
        /// the categories without clearing them first. Any failure shows ex.Message in a dialog and
        /// logs the full exception.
        /// </summary>
        private async void LoadSavedData()
        {
            try
            {
                var json_Writer = new Json_Writer("Temp Data");
                var jsonToString = new JsonToString();
                
                // Load saved lists from JSON
                var muvies = await json_Writer.LoadListAsync("Muvies");
                var series = await json_Writer.LoadListAsync("Series");
                var photos = await json_Writer.LoadListAsync("Photos");
                var music = await json_Writer.LoadListAsync("Music");
                
                // The progress total is the sum of all four list counts, since CreateItemsFromJson
                // advances it by one per entry.
                progressScann = new ProgressBar("Reading saved data", muvies.Count+series.Count+photos.Count+music.Count);
                progressScann.Show();
                
                
                List<Item> MuvieItems = CreateItemsFromJson(muvies);
                List<Item> SerieItems = CreateItemsFromJson(series);
                List<Item> PhotoItems = CreateItemsFromJson(photos,true);
                List<Item> MusicItems = CreateItemsFromJson(music, false, true);
                
                Muvie.addItems(MuvieItems);
                Serie.addItems(SerieItems);
                Photo.addItems(PhotoItems);
                Music.addItems(MusicItems);
                
                // Update UI
                MenueItems();
                
                progressScann.Hide();
                
                log.Log("Loaded saved data from JSON.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to load saved data:\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                log.Error($"LoadSavedData error: {ex}");
            }
        }
        private List<Item> CreateItemsFromJson(List<locJson> jsonItems)
        {
            return CreateItemsFromJson(jsonItems,false,false);
        }
        private List<Item> CreateItemsFromJson(List<locJson> jsonItems, bool isPhoto)
        {
            return CreateItemsFromJson(jsonItems,isPhoto,false);
        }
        /// <summary>
        /// Chooses a thumbnail in a fixed order: the stored base64 image first, then for music the
        /// default image, then for photos the file at json.path. If none applies or loading throws,
        /// the item keeps a null image and is skipped by PopulatePanelWithItems.
        /// </summary>
        private List<Item> CreateItemsFromJson(List<locJson> jsonItems, bool isPhoto, bool isMusic)
        {
            var list = new List<Item>();
            var jsonToString = new JsonToString();
            foreach (var json in jsonItems)
            {
                BitmapImage bitmap = null;

                try
                {
                    // Try to load image data first (for all types)
                    if (!string.IsNullOrEmpty(json.imageData))
                        bitmap = BitmapConversions.BitmapToBitmapImage(jsonToString.Base64StringToBitmap(json.imageData));

                    // If imageData is missing and it's music, use default
                    else if (isMusic)
                    {
                        string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                        string imagePath = Path.Combine(baseDir, "Resources", "Pics", "MusicD.jpeg");
                        if (File.Exists(imagePath))
                        {
                            bitmap = new BitmapImage(new Uri(imagePath));
                            bitmap.Freeze();
                        }
                    }
                    // If photo and no imageData, try loading path as image
                    else if (isPhoto && File.Exists(json.path))
                    {
                        bitmap = new BitmapImage(new Uri(json.path));
                        bitmap.Freeze();
                    }
                }
                catch
                {
                    // Could not load image, bitmap remains null
                }

                // The type comes from the saved json.type rather than the list's name, and every
                // entry becomes an Item even without an image.
                list.Add(new Item(json.path, json.type, bitmap, isPhoto, OnItemPlayButtonClick));
                Application.Current.Dispatcher.Invoke(() => progressScann.UpdateProgress(1));
            }
            return list;
        }

        #region slider controlls

        /// <summary>
        /// The null check covers ValueChanged calls before the constructor has created the player.
        /// Convert.ToInt32 rounds the slider value, so 57.6 sets volume 58.
        /// </summary>
        private void RangeBase_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if ( sender is Slider slider && _mediaPlayer != null)
            {
                _mediaPlayer.Volume = Convert.ToInt32(slider.Value);
                log.Log("VolumeChanged");
            }
            
        }
        
        private void ItemProgress_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes made by the timer do not trigger a seek.
            if (itemProgress.IsMouseOver && !_timerUpdate)
            {
                ProgressBarValueChange();
            }
        }
        
        /// <summary>
        /// Timer path: milliseconds become whole seconds by integer division, so 83 500 ms gives
        /// 83. _timerUpdate is raised around the assignment so ItemProgress_OnValueChanged ignores
        /// it, and the visual bar mirrors the result.
        /// </summary>
        private void ItemProgress_OnValueChangedMil(long timestap)
        {
            _timerUpdate = true;
            itemProgress.Value = timestap/1000;
            _timerUpdate = false;
            itemProgressVisual.Value = itemProgress.Value;
        }
        
        /// <summary>
        /// The slider holds seconds and the player wants milliseconds: a value of 83.4 becomes 83
        /// and seeks to 83 000 ms.
        /// </summary>
        private void ProgressBarValueChange()
        {
            itemProgressVisual.Value = itemProgress.Value;
            // Seeking happens only while the pointer is over the slider. Timer-driven value
            // updates never get here, because ItemProgress_OnValueChanged skips them.
            if(itemProgress.IsMouseOver)_mediaPlayer.Time = Convert.ToInt64(itemProgress.Value)*1000;
        }
        
        /// <summary>
        /// The limits are in seconds, matching the division in PlayVideo; StartProgressTimer does
        /// nothing if the timer is already running.
        /// </summary>
        private void videoSliderInit(long timestap)
        {
            itemProgress.Maximum = timestap;
            itemProgressVisual.Maximum = timestap;
            itemProgress.Minimum = 0;
            itemProgressVisual.Minimum = 0;
            StartProgressTimer();
            Console.WriteLine(timestap);
        }

        /// <summary>
        /// Maps the click's x position to a value, so the thumb jumps to where the user clicked: on
        /// a 400-wide slider, x = 100 gives 0.25, and with a maximum of 5400 the value becomes
        /// 1350.
        /// </summary>
        private void ItemProgress_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var slider = sender as Slider;
            if (slider == null) return;

            // Get click position relative to slider
            Point point = e.GetPosition(slider);
            double sliderPosition = point.X / slider.ActualWidth;

            // Clamp just in case
            sliderPosition = Math.Max(0, Math.Min(1, sliderPosition));

            // Calculate value
            double newValue = slider.Minimum + sliderPosition * (slider.Maximum - slider.Minimum);
            // Setting Value raises ValueChanged, which seeks while the pointer is over the slider;
            // the call below then seeks to the same time.
            slider.Value = newValue;
            
            // Optionally: update video position
            ProgressBarValueChange();
        }
        
        
        /// <summary>
        /// Once playback stops or pauses, the timer stops, yet this tick still reads Time and
        /// updates the slider one last time. It starts again only through videoSliderInit when a
        /// newly played media finishes parsing.
        /// </summary>
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            if (!_mediaPlayer.IsPlaying)
            {
                StopProgressTimer();
            }
            var time = _mediaPlayer.Time;
            ItemProgress_OnValueChangedMil(time);
        }

        /// <summary>
        /// The IsEnabled checks make start and stop safe to call repeatedly.
        /// </summary>
        private void StartProgressTimer()
        {
            if (!_progressTimer.IsEnabled)
                _progressTimer.Start();
        }

        private void StopProgressTimer()
        {
            if (_progressTimer.IsEnabled)
                _progressTimer.Stop();
        }

        #endregion
        
        
    }
}

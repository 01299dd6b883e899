/*
 * Holds the in-memory media model: a Catagory keeps a named, ordered list of Item objects, and
 * each Item carries a file path, a type string, a thumbnail, a label with the file name and a Show
 * or Play button. Item notifies bound views when IsAdded changes, and ObjListBP collects object
 * references under a name.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ModuleManager.Modules;
using ShadowStream.Modules;

namespace ShadowStream.Obejeckte
{
    public class Catagory
    {
        public readonly string name;
        private List<Item> items = new List<Item>();
        private StringConversions conv = new StringConversions();
        public Catagory(string name)
        {
            this.name = name;
        }
        public void addItem(Item item)
        {
            items.Add(item);
        }
        public void removeAllItems()
        {
            items.Clear();
        }
        public List<Item> getAllItems()
        {
            return items;
        }
        public void clear()
        {
            items.Clear();
        }
        public void addItems(List<Item> items)
        {
            this.items.AddRange(items);
        }
        /// <summary>
        /// Returns the index of the first item whose link contains the given path, ignoring case,
        /// or -1 when none matches or the list is empty. The path must be absolute, since new Uri
        /// throws UriFormatException on a relative string; that only happens once there is at least
        /// one item, because the conversion runs inside the loop.
        /// </summary>
        public int contains(string path)
        {
            int index = 0;
            foreach (var item in items)
            {
                string storedPath = item?.getLink();
                var localPath = new Uri(path).LocalPath;
                localPath = conv.ReplaceFirst(localPath, '\\', '/');
                System.Console.WriteLine($"Comparing link: '{storedPath}' with path: '{localPath}'");



                // Matching is by substring, so if the converted local path is C:/media, a stored
                // link C:/media/clip.mp4 counts as a match and its index is returned.
                if (!string.IsNullOrEmpty(storedPath) && storedPath.Contains(localPath, StringComparison.OrdinalIgnoreCase))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }



    }

    public class Item : INotifyPropertyChanged
    {

        private bool _isAdded;
        public bool IsAdded
        {
            get => _isAdded;
            set
            {
                // Notifies only on a real change, so setting the same value twice raises the event
                // once.
                if (_isAdded != value)
                {
                    _isAdded = value;
                    OnPropertyChanged(nameof(IsAdded));
                }
            }
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }



        private Label name;
        private string path;
        private string type;
        private BitmapImage image;
        private Button playButton;
        private bool isFoto;

        public Item(string path, string type, BitmapImage image,bool isFoto, RoutedEventHandler clickHandler = null)
        {
            this.path = path;
            this.type = type;
            this.name = new Label
            {
                Name = "name",
                Content = System.IO.Path.GetFileName(path),
                HorizontalAlignment = HorizontalAlignment.Center,
                Foreground = Brushes.White,
            };
            this.image = image;
            // The Tag joins path and type with two pipe characters, e.g. clip.mp4 and mp4 give
            // clip.mp4||mp4, which a click handler can split to get both back.
            this.playButton = new Button
            {
                Content = isFoto ? "Show" : "Play",
                HorizontalAlignment = HorizontalAlignment.Center,
                Tag = path + "||" + type
            };
            if (clickHandler != null)
                playButton.Click += clickHandler;

            this.isFoto = isFoto;
            Console.WriteLine(path);
        }

        public string getLink() => path;
        public string getFormat() => type;
        /// <summary>
        /// Name and getName read the label's content, which is the file name taken from the path
        /// when the item was built.
        /// </summary>
        public string getName() => name.Content.ToString();
        public BitmapImage getImage() => image;
        public string getType() => type;
        public Button getPlayButton() => playButton;
        public string Path => path;
        public string Type => type;
        public string Name => name.Content.ToString();
        public BitmapImage Image => image;
        public bool IsFoto => isFoto;
    }

    public class ObjListBP
    {
        public List<object> SharedRefs;
        string _name;

        public ObjListBP(string name)
        {
            _name = name;
            SharedRefs = new List<object>();
        }
        /// <summary>
        /// This constructor leaves the name null.
        /// </summary>
        public ObjListBP()
        {
            SharedRefs = new List<object>();
        }
    }
}

/*
 * Lets the user pick a category from the shared collection, shows its items in a grid, and builds
 * a playlist from the items marked IsAdded, which it hands to the owning MainWindow.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ShadowStream.Obejeckte;

namespace ShadowStream.Views
{
    public partial class PlaylistEditor : Window
    {
        private ObservableCollection<Catagory> _sharedList;
        private Catagory _selectedCatagory;

        public PlaylistEditor(ObservableCollection<Catagory> sharedList)
        {
            InitializeComponent();
            _sharedList = sharedList;
        }

        private void ShowSublist(string categoryName)
        {
            // Takes the first category whose name matches exactly, case included; the result, even
            // null, is remembered for Add_Click.
            var category = _sharedList.FirstOrDefault(c => c.name == categoryName);
            _selectedCatagory = category;
            if (category != null)
            {
                PlaylistNameBox.Visibility = Visibility.Visible;
                btn.Visibility = Visibility.Hidden;
                ItemDataGrid.Visibility = Visibility.Visible;
                add_btn.Visibility = Visibility.Visible;

                // The grid is bound to the category's own list, so it shows the stored Item
                // objects themselves.
                ItemDataGrid.ItemsSource = category.getAllItems();
            }
            else
            {
                ItemDataGrid.ItemsSource = null;
            }

        }

        private void Muvie_Click(object sender, RoutedEventArgs e) => ShowSublist("Muvie");
        private void Serie_Click(object sender, RoutedEventArgs e) => ShowSublist("Serie");
        private void Photo_Click(object sender, RoutedEventArgs e) => ShowSublist("Photos");
        private void Music_Click(object sender, RoutedEventArgs e) => ShowSublist("Music");
        private void Return_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the owner is a MainWindow, calling RecivePlaylist with no argument;
            // otherwise the button does nothing.
            if (Owner is ModuleManager.MainWindow m)
            {
                m.RecivePlaylist();
            }
        }
        private void Add_Click(object sender, RoutedEventArgs e)
        {
        ObjListBP playlist = new ObjListBP(PlaylistNameBox.Text);

            // Requires a category chosen first: before any ShowSublist call, or after one with an
            // unknown name, _selectedCatagory is null and this loop throws NullReferenceException.
            foreach (var item in _selectedCatagory.getAllItems())
            {
                if (item.IsAdded)
                {
                    playlist.SharedRefs.Add(item);
                    System.Console.WriteLine(item.Name); // printing the name only
                }
            }

            if (Owner is ModuleManager.MainWindow h)
            {
                h.RecivePlaylist(playlist);
            }



        }
    }

}

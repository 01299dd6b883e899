/*
 * Login window that reads the username and password fields and shows a warning box and stops when
 * either is empty or only whitespace; its DataBase instance is created along with the window.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using file_finder__test.DataBaseModules;

namespace ShadowStream
{
    public partial class LogIn : Window
    {
        private DataBase dataBase = new DataBase();

        public LogIn()
        {
            InitializeComponent();
        }

        private void LogIn_Click(object sender, RoutedEventArgs e)
        {
            string username = UsernameBox.Text;
            string password = PasswordBox.Password;

            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password  ))
            {
                MessageBox.Show("Please enter username and password.", "Login Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
        }
    }
}

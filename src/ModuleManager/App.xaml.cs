using System.Windows;
using ModuleManager;

namespace ModuleManager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

    }

}

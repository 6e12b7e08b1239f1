using System.Windows;

namespace AlrarixCacheCleaner
{
    /// <summary>
    /// The program's start: StartupUri opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}

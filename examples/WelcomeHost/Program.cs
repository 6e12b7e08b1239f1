using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using GarriTor.XTensions.WelcomeScreen.Controllers;
using GarriTor.XTensions.WelcomeScreen.Interface;

namespace WelcomeHost
{
    /// <summary>
    /// A host's part and no more: a window, a facade over a few projects, the welcome screen's
    /// UIController, and ShowWindowHandler(true).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // UIController sets Application.ResourceAssembly, which WPF accepts only where there is
            // no managed entry assembly, as under the native host: a second AppDomain has none.
            AppDomain.CreateDomain("Welcome screen host").DoCallBack(Run);
        }

        static void Run()
        {
            Application application = new Application();
            Window host = new Window { Title = "Welcome screen host", Width = 480, Height = 320 };
            host.Show();

            UIController controller = new UIController(new ExampleFacade(), new WindowInteropHelper(host).Handle);
            controller.ShowWindowHandler(true);
            application.Run(host);
        }
    }

    /// <summary>
    /// The host's side of the welcome screen, over a fixed set of projects.
    /// </summary>
    class ExampleFacade : QXPFacadeInterface
    {
        private UIPreferences mPreferences = new UIPreferences { mShowWindow = true };
        private List<Project> mRecent = new List<Project>
        {
            new Project { mName = "Brochure", mPath = @"C:\Projects\Brochure.qxp" },
            new Project { mName = "Annual Report", mPath = @"C:\Projects\Annual Report.qxp" }
        };

        public event Action<bool> OnShowWindow;
        public event Action<int> OnLanguageChange;
        public event Action OnRecentProjectsChange;

        public UIPreferences GetUIPreferences() { return mPreferences; }
        public void SetUIPreferences(UIPreferences preferences) { mPreferences = preferences; }
        public uint GetXPressVersion() { return 0x0A000000; }
        public Project[] GetRecentProjects() { return mRecent.ToArray(); }

        public Project[] GetOtherProjects()
        {
            return new[] { new Project { mName = "Sample Newsletter", mPath = @"C:\Samples\Newsletter.qxp" } };
        }

        public void OpenProject(string path)
        {
            MessageBox.Show("Open " + path);
            if (!mRecent.Exists(project => project.mPath == path))
            {
                mRecent.Insert(0, new Project { mName = System.IO.Path.GetFileNameWithoutExtension(path), mPath = path });
                if (OnRecentProjectsChange != null)
                    OnRecentProjectsChange();
            }
        }

        public void CreateNewProject() { MessageBox.Show("New project"); }
        public void CreateNewLibrary() { MessageBox.Show("New library"); }
    }
}

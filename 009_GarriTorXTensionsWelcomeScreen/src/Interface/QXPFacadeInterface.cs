namespace GarriTor.XTensions.WelcomeScreen.Interface
{
    using System;

    /// <summary>
    /// What the welcome screen asks of the host application. The host implements it and hands it to
    /// UIController, then raises its events.
    /// </summary>
    public interface QXPFacadeInterface
    {
        /// <summary>Raised with true to show the landing page and false to fade it out.</summary>
        event Action<bool> OnShowWindow;

        /// <summary>Raised with the host's new XPressLang language.</summary>
        event Action<int> OnLanguageChange;

        /// <summary>Raised when the host's list of recent projects changes.</summary>
        event Action OnRecentProjectsChange;

        UIPreferences GetUIPreferences();
        void SetUIPreferences(UIPreferences preferences);

        /// <summary>The host's build version; its upper 16 bits name the versioned feeds.</summary>
        uint GetXPressVersion();

        Project[] GetRecentProjects();
        Project[] GetOtherProjects();
        void OpenProject(string path);
        void CreateNewProject();
        void CreateNewLibrary();
    }
}

namespace GarriTor.XTensions.WelcomeScreen.Interface
{
    /// <summary>
    /// The welcome screen's preferences, kept by the host.
    /// </summary>
    public struct UIPreferences
    {
        /// <summary>Whether the landing page shows when the host starts.</summary>
        public bool mShowWindow;
    }
}

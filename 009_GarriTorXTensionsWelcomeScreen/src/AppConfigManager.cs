namespace GarriTor.XTensions.WelcomeScreen
{
    using GarriTor.XTensions.WelcomeScreen.Properties;

    /// <summary>
    /// The welcome screen's configuration, read from the assembly's settings.
    /// </summary>
    internal class AppConfigManager
    {
        private static AppConfigManager sInstance;

        public static AppConfigManager Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new AppConfigManager();
                }
                return sInstance;
            }
        }

        /// <summary>
        /// The configured feed's address; null when none is set.
        /// </summary>
        public string RSSFeed
        {
            get
            {
                string feed = Settings.Default.RSSFeed;
                return string.IsNullOrEmpty(feed) ? null : feed;
            }
        }
    }
}

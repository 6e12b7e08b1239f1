namespace GarriTor.XTensions.WelcomeScreen.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// The address of a feed to try before the built-in ones; empty when none is configured.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RSSFeed
        {
            get
            {
                return ((string)(this["RSSFeed"]));
            }
        }
    }
}

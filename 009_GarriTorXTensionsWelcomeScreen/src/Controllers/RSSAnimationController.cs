/*
 * Fills the announcements list from the first feed channel that matches the RSS-feed category,
 * this controller's section and the current language converted to the feed's language codes.
 */
namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen;
    using GarriTor.XTensions.WelcomeScreen.RSS;
    using System.Windows.Controls;

    internal class RSSAnimationController : ListController
    {
        private Section mSection;

        public RSSAnimationController(ListBox listBox, Section section, int language) : base(listBox, language)
        {
            this.mSection = section;
            base.PopulateListBox();
        }

        protected override ActionItem[] GetActionItems()
        {
            RSSChannel[] channels = RSSManager.Instance.GetRSSChannel(Category.RSSFeed, this.mSection, Utils.ConvertXPressLangToRSSLang(base.Language));
            if (channels.Length == 0)
            {
                // With no matching channel, null is returned and the list is left with nothing
                // bound.
                return null;
            }
            return Utils.ConvertToActionItem(channels[0]);
        }
    }
}

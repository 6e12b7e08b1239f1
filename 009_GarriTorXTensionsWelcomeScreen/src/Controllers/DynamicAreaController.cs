namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen;
    using GarriTor.XTensions.WelcomeScreen.RSS;
    using System.Windows.Controls;

    /// <summary>
    /// One feed area: its label is the title of the first feed channel for its section and the
    /// current language, and its list that channel's items.
    /// </summary>
    internal class DynamicAreaController : ListController
    {
        private Label mLabel;
        private Section mSection;

        public DynamicAreaController(ListBox listBox, int language, Label label, Section section) : base(listBox, language)
        {
            // Must be set before PopulateListBox, which reads them through GetActionItems.
            this.mLabel = label;
            this.mSection = section;
            base.PopulateListBox();
        }

        protected override ActionItem[] GetActionItems()
        {
            RSSChannel[] channels = RSSManager.Instance.GetRSSChannel(Category.AppFeed, this.mSection, Utils.ConvertXPressLangToRSSLang(base.Language));
            // With no matching channel the area shows neither label nor items.
            if (channels.Length == 0)
            {
                this.mLabel.Content = null;
                return null;
            }
            this.mLabel.Content = channels[0].Title;
            return Utils.ConvertToActionItem(channels[0]);
        }
    }
}

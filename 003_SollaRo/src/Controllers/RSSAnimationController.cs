/*
 * Lists the RSS-feed channel for one section: Language is mapped to a feed language and the first
 * matching channel's items become action items.
 */
using System.Windows.Controls;
using System.Windows;
using SollaRo.ActionItems;
using SollaRo.RSS;

namespace SollaRo.Controllers
{
    class RSSAnimationController : ListController
    {
        public RSSAnimationController(ListBox listBox, Section section, int language)
            : base(listBox, language)
        {
            mSection = section;
            // Populated here, not by the base constructor, since GetActionItems needs mSection.
            PopulateListBox();
        }

        Section mSection;

        protected override ActionItem[] GetActionItems()
        {
            RSSChannel[] channel = RSSManager.Instance.GetRSSChannel(Category.RSSFeed, mSection, Utils.ConvertXPressLangToRSSLang(Language));
            if(channel.Length > 0)
                return Utils.ConvertToActionItem(channel[0]);
            
            return null;
        }
    }
}

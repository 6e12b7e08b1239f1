/*
 * Fills a welcome-screen ListBox with one action item per project that the facade's
 * GetOtherProjects returns, converted by Utils.ConvertToActionItem.
 */
namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen;
    using GarriTor.XTensions.WelcomeScreen.Interface;
    using System.Windows.Controls;

    /// <summary>
    /// Lists the other projects that the host offers.
    /// </summary>
    internal class OtherProjectController : ListController
    {
        private QXPFacadeInterface mFacade;

        public OtherProjectController(QXPFacadeInterface facade, ListBox listBox, int language) : base(listBox, language)
        {
            this.mFacade = facade;
            base.PopulateListBox();
        }

        protected override ActionItem[] GetActionItems()
        {
            // The facade is asked again on every call, so the list shows the projects offered at
            // that time.
            return Utils.ConvertToActionItem(this.mFacade.GetOtherProjects(), this.mFacade);
        }
    }
}

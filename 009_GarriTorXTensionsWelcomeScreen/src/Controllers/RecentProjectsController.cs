namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen;
    using GarriTor.XTensions.WelcomeScreen.Interface;
    using System.Windows.Controls;

    /// <summary>
    /// Lists the host's recent projects, and lists them again whenever the host's list changes.
    /// </summary>
    internal class RecentProjectsController : ListController
    {
        private QXPFacadeInterface mFacade;

        public RecentProjectsController(ListBox listBox, int language, QXPFacadeInterface facade) : base(listBox, language)
        {
            this.mFacade = facade;
            this.mFacade.OnRecentProjectsChange += this.RecentProjectsChanged;
            base.PopulateListBox();
        }

        /// <summary>
        /// Removes the listener that the constructor added.
        /// </summary>
        public void DeInitialize()
        {
            this.mFacade.OnRecentProjectsChange -= this.RecentProjectsChanged;
        }

        private void RecentProjectsChanged()
        {
            base.PopulateListBox();
        }

        protected override ActionItem[] GetActionItems()
        {
            return Utils.ConvertToActionItem(this.mFacade.GetRecentProjects(), this.mFacade);
        }
    }
}

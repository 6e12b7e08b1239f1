/*
 * Fills a welcome-screen ListBox with two fixed entries whose actions call the facade's
 * CreateNewProject and CreateNewLibrary.
 */
namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen;
    using GarriTor.XTensions.WelcomeScreen.ActionItems;
    using GarriTor.XTensions.WelcomeScreen.Interface;
    using GarriTor.XTensions.WelcomeScreen.Resources;
    using System.Windows.Controls;

    /// <summary>
    /// Offers a new project and a new library, in the current language.
    /// </summary>
    internal class CreateNewController : ListController
    {
        private QXPFacadeInterface mFacade;

        public CreateNewController(QXPFacadeInterface facade, ListBox listBox, int language) : base(listBox, language)
        {
            this.mFacade = facade;
            base.PopulateListBox();
        }

        /// <summary>
        /// Each call builds fresh items whose actions are bound to the facade held at that moment,
        /// so mFacade must already be set when anything calls this.
        /// </summary>
        protected override ActionItem[] GetActionItems()
        {
            return new ActionItem[]
            {
                new CreateNewActionItem(StringResources.ActionItemNewProject, Icon.kProject, this.mFacade.CreateNewProject),
                new CreateNewActionItem(StringResources.ActionItemNewLibrary, Icon.kLibrary, this.mFacade.CreateNewLibrary)
            };
        }
    }
}

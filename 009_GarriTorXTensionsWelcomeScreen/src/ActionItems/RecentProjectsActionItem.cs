using GarriTor.XTensions.WelcomeScreen.Interface;

namespace GarriTor.XTensions.WelcomeScreen.ActionItems
{
    /// <summary>
    /// A project the host lists; selecting it asks the host to open the project's path.
    /// </summary>
    class RecentProjectsActionItem : ActionItem
    {
        private string mPath;
        private QXPFacadeInterface mFacade;

        public RecentProjectsActionItem(string name, string path, QXPFacadeInterface facade) : base(name) {
            mPath = path;
            mFacade = facade;
            this.Icon = Icon.kProject;
        }

        public override void Execute() {
            mFacade.OpenProject(mPath);
        }
    }
}

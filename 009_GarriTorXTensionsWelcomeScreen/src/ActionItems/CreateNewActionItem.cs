using System;

namespace GarriTor.XTensions.WelcomeScreen.ActionItems
{
    /// <summary>
    /// Asks the host to create something new, a project or a library.
    /// </summary>
    class CreateNewActionItem : ActionItem
    {
        private Action mCreate;

        public CreateNewActionItem(string title, Icon icon, Action create) : base(title) {
            mCreate = create;
            this.Icon = icon;
        }

        public override void Execute() {
            mCreate();
        }
    }
}

/*
 * Action items that carry a link string; OpenURLActionItem hands its link to Process.Start, which
 * opens a web address in the default browser or a folder path in the shell.
 */
using System;
using System.Diagnostics;
using GarriTor.XTensions.WelcomeScreen.Resources;

namespace GarriTor.XTensions.WelcomeScreen.ActionItems
{
    class OpenMediaActionItem : ActionItem
    {
        private string mLink;

        public OpenMediaActionItem(string title, string link) : base(title) {
            mLink = link;
        }

        public override void Execute() {
        }
    }

    class OpenURLActionItem : ActionItem
    {
        private string mLink;

        public OpenURLActionItem(string title, string link, Icon iconRef = Icon.kCircleArrow) : base(title) {
            mLink = link;
            this.Icon = iconRef;
        }

        public override void Execute() {
            try
            {
                // Utils passes null for links that are not http or https; whatever Process.Start
                // throws for that or any other link is caught and ignored.
                Process.Start(mLink);
            }
            catch (Exception)
            {
                // URL was not valid, do nothing
            }
        }
    }
}

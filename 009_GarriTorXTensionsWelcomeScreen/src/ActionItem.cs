/*
 * Base for clickable list entries: each pairs a display title with an icon, and a subclass
 * supplies Execute, which ListController calls as soon as the entry is selected in its list.
 */
namespace GarriTor.XTensions.WelcomeScreen 
{
    public abstract class ActionItem
    {
        public abstract void Execute();

        private string mTitle;
        private Icon mIcon;

        public ActionItem(string title) {
            mTitle = title;
        }

        public string Title
        {
            get { 
                return mTitle;
            }
            set { 
                mTitle = value;
            }
        }

        public Icon Icon
        {
            get
            {
                return this.mIcon;
            }
            set
            {
                this.mIcon = value;
            }

        }

    }
}

/*
 * Base for list entries holding a display title and an icon, which stays kNone until set;
 * subclasses supply the action Execute runs.
 */
namespace SollaRo
{
    public abstract class ActionItem
    {
        public ActionItem(string title)
        {
            mTitle = title;
        }

        string mTitle;
        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }
        
        private Icon mIcon;
        public Icon Icon
        {
            get { return mIcon; }
            set { mIcon = value; }
        }

        public abstract void Execute();
    }
}

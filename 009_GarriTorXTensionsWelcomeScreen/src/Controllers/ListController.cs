/*
 * Base for the welcome page's list boxes: it binds a ListBox to an array of action items built by
 * a subclass, runs an item's Execute as soon as it is selected, then clears the selection so the
 * same item can be chosen again. Update stores a new language and rebuilds the array.
 */
namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen;
    using GarriTor.XTensions.WelcomeScreen.ActionItems;
    using GarriTor.XTensions.WelcomeScreen.RSS;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public abstract class ListController
    {
        private ListBox mListBox;

        public ListController(ListBox listBox, int language)
        {
            this.mListBox = listBox;
            this.Language = language;
            listBox.SelectionChanged += new SelectionChangedEventHandler(this.SelectionChanged);
            KeyboardNavigation.SetTabNavigation(listBox, KeyboardNavigationMode.None);
        }

        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a single newly added item acts; setting SelectedItem to null below raises this
            // event again with no added items, and this check ignores that second call.
            if (e.AddedItems.Count == 1)
            {
                ActionItem item = e.AddedItems[0] as ActionItem;
                item.Execute();
                (sender as ListBox).SelectedItem = null;
            }
        }

        public void Update(int language)
        {
            this.Language = language;
            this.PopulateListBox();
        }

        protected abstract ActionItem[] GetActionItems();
        protected void PopulateListBox()
        {
            // Items reach the list through DataContext, so a subclass that returns null leaves
            // nothing bound.
            this.ListBox.DataContext = this.GetActionItems();
        }

        public int Language { get; set; }
        public ListBox ListBox
        {
            get
            {
                return this.mListBox;
            }
        }
    }
}

/*
 * Drives a WPF ListBox of action items: a subclass supplies them, PopulateListBox places them in
 * the list's DataContext, and picking an entry runs it and clears the selection. The base
 * constructor does not populate, so subclasses call PopulateListBox once their own fields are set.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace SollaRo.Controllers
{
    public abstract class ListController
    {
        public int Language
        {
            get { return mLanguage; }
            set { mLanguage = value; }
        }

        private int mLanguage = -1;
        private ListBox mListBox;
        public ListBox ListBox
        {
            get { return mListBox; }
        }

        public ListController(ListBox listBox, int language)
        {
            mListBox = listBox;
            Language = language;
            listBox.SelectionChanged += new SelectionChangedEventHandler(SelectionChanged);            
            KeyboardNavigation.SetTabNavigation(listBox, KeyboardNavigationMode.None);
        }

        /// <summary>
        /// Clearing the selection re-raises this handler with no added item, which is skipped, and
        /// lets the same entry be picked again.
        /// </summary>
        private void SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems.Count == 1)
            {
                ActionItem item = e.AddedItems[0] as ActionItem;
                item.Execute();
                (sender as ListBox).SelectedItem = null;
            }
        }

        public void Update(int language)
        {
            Language = language;
            PopulateListBox();
        }

        protected void PopulateListBox()
        {
            ListBox.DataContext = GetActionItems();
        }

        protected abstract ActionItem[] GetActionItems();
    }
}

/*
 * Modal about box that closes on its OK button or on any left mouse press over the window.
 * ShowDialog(owner) sets the owner first, so the box is tied to the calling window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Window = System.Windows.Window;

namespace SollaRo
{
    public partial class AboutWindow : Window
    {
        #region Methods
        public AboutWindow()
        {
            try
            {
                InitializeComponent();
                MouseLeftButtonDown+=new MouseButtonEventHandler(AboutWindow_MouseLeftButtonDown);
            }
            catch (Exception) { }
        }
        #endregion
        public void ShowDialog(Window owner)
        {
            // Owner has to be set before the window is shown, which is why it comes before
            // ShowDialog.
            this.Owner = owner;
            this.ShowDialog();
        }

        #region Events
        private void AboutWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}

namespace GarriTor.XTensions.WelcomeScreen.UI
{
    using GarriTor.XTensions.WelcomeScreen.Resources;
    using System;
    using System.Windows;
    using System.Windows.Media.Animation;

    /// <summary>
    /// The landing page: recent projects, create new, other projects, documentation, the feed
    /// announcements and two feed areas, filled by UIController's list controllers.
    /// </summary>
    public partial class LandingPage : Window
    {
        private const double kFadeTime = 0.5;

        public LandingPage()
        {
            InitializeComponent();
            UpdateLocalizedContent();
        }

        /// <summary>
        /// Shows the page and fades its content in.
        /// </summary>
        public void FadeIn()
        {
            if (!IsVisible)
            {
                Show();
            }
            Activate();
            mRootGrid.BeginAnimation(OpacityProperty, new DoubleAnimation(1.0, TimeSpan.FromSeconds(kFadeTime)));
        }

        /// <summary>
        /// Fades the content out, then hides the page.
        /// </summary>
        public void FadeOut()
        {
            DoubleAnimation fade = new DoubleAnimation(0.0, TimeSpan.FromSeconds(kFadeTime));
            fade.Completed += (sender, e) => Hide();
            mRootGrid.BeginAnimation(OpacityProperty, fade);
        }

        /// <summary>
        /// Sets the page's own texts in the current StringResources culture; the lists are filled by
        /// their controllers.
        /// </summary>
        public void UpdateLocalizedContent()
        {
            Title = StringResources.LandingPageTitle;
            mLabelRecentProjects.Content = StringResources.LabelRecentProjects;
            mLabelCreateNew.Content = StringResources.LabelCreateNew;
            mLabelOtherProjects.Content = StringResources.LabelOtherProjects;
            mCheckBoxDontShow.Content = StringResources.CheckBoxDontShowLabel;
        }
    }
}

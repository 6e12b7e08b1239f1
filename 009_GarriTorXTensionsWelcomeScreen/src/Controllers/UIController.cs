/*
 * Builds and drives the welcome window for the host application. The facade's show and language
 * events arrive here: showing lazily creates the window and its seven list controllers, closing
 * the window discards them, and the next show builds a fresh set. Preferences are reread from the
 * facade before each show, and the don't-show checkbox writes them back. A language change sets
 * the resource culture and refreshes the window and controllers before recording the new language,
 * since both refresh steps compare against the old one.
 */
namespace GarriTor.XTensions.WelcomeScreen.Controllers
{
    using GarriTor.XTensions.WelcomeScreen;
    using GarriTor.XTensions.WelcomeScreen.Interface;
    using GarriTor.XTensions.WelcomeScreen.RSS;
    using GarriTor.XTensions.WelcomeScreen.Resources;
    using GarriTor.XTensions.WelcomeScreen.UI;
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Threading;

    public class UIController
    {
        #region Member Variables

        // WPF Window
        private LandingPage mLandingPage;
        /// <summary>
        /// Starts true so the first read of the window loads preferences; ResetPreferences sets it
        /// again before each show.
        /// </summary>
        private bool mPreferencesOutdated = true;

        // QXP Objects
        private QXPFacadeInterface mFacade;
        /// <summary>
        /// Native handle of the host window; Initialize makes it the owner of each new landing
        /// page.
        /// </summary>
        private IntPtr mXPressHWND;

        // UI handler variables
        private WindowInteropHelper mInteropHelper;
        private RSSAnimationController mRSSAncCntlr;
        private RecentProjectsController mRecentProjCntlr;
        private OtherProjectController mOtherProjectCntlr;
        private OpenDocsController mOpenDocsCntlr;
        private CreateNewController mCreateNewCntlr;
        private DynamicAreaController mDynAreaSection1;
        private DynamicAreaController mDynAreaSection2;

        // Local variables
        private UIPreferences mUIPreferences;
        /// <summary>
        /// Language last applied; every controller Initialize creates starts with it. It begins at
        /// zero, so a first change event carrying zero does nothing.
        /// </summary>
        private int mCurrentUILanguage;

        #endregion

        #region Properties

        /// <summary>
        /// Each read builds the window and controllers if any is missing and refreshes the checkbox
        /// from the facade when flagged; the setter only stores the field, so assigning null
        /// triggers neither.
        /// </summary>
        protected LandingPage LandingPageInstance
        {
            get
            {
                if (!Initialized)
                {
                    this.Initialize();
                }

                if (mPreferencesOutdated)
                {
                    // Update user preferences
                    mUIPreferences = mFacade.GetUIPreferences();
                    // The checkbox means "don't show", hence the inversion of mShowWindow.
                    mLandingPage.mCheckBoxDontShow.IsChecked = !mUIPreferences.mShowWindow;

                    // Reset flag
                    mPreferencesOutdated = false;
                }

                return mLandingPage;
            }
            set
            {
                 mLandingPage = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Passes the host version to RSSManager, which must happen before RSSManager.Instance is
        /// first read, because only its constructor uses the version to build feed addresses.
        /// </summary>
        public UIController(QXPFacadeInterface facade, IntPtr xpressHWND)
        {
            try
            {
                // Hack to fix WPF bug: to access embedded resources from libraries
                Application.ResourceAssembly = Assembly.GetExecutingAssembly();

                // Initialize member variables
                mFacade = facade;
                mXPressHWND = xpressHWND;

                // Add observers
                this.mFacade.OnShowWindow += this.ShowWindowHandler;
                this.mFacade.OnLanguageChange += this.LanguageChangeHandler;

                // Update RSS manager so that it has latest QXP build Version 
                RSSManager.BuildVersion = mFacade.GetXPressVersion();
            }
            catch (Exception ex)
            {
                Utils.LogException(ex);
                throw;
            }
        }

        #endregion

        #region Helper methods

        private void LandingPageClosed(object sender, EventArgs eventArgs)
        {
            DeInitialize();
        }

        private void ResetPreferences()
        {
            mPreferencesOutdated = true;
        }

        /// <summary>
        /// Only the recent-projects controller is told to release its listeners before the
        /// references are dropped; the rest are simply dereferenced.
        /// </summary>
        private void ResetControllers()
        {
            // Release controller objects
            mRecentProjCntlr.DeInitialize(); // Removes feed listeners
            mRSSAncCntlr        = null; 
            mOtherProjectCntlr  = null; 
            mOpenDocsCntlr      = null; 
            mRecentProjCntlr    = null;
            mCreateNewCntlr     = null; 
            mDynAreaSection1    = null; 
            mDynAreaSection2    = null;
        }

        private void CheckBoxClicked(object sender, RoutedEventArgs eventArgs)
        {
            // IsChecked is a nullable bool: unchecked gives mShowWindow true, while checked or
            // indeterminate both give false. Each click saves the preferences at once.
            mUIPreferences.mShowWindow = (sender as CheckBox).IsChecked == false;
            mFacade.SetUIPreferences(mUIPreferences);
        }

        #endregion

        #region
        /// <summary>
        /// True only when the window and all seven controllers exist; any null makes the next read
        /// of LandingPageInstance rebuild all of them.
        /// </summary>
        public bool Initialized
        {
            get
            {
                // NOTE: By default LandingPage will be the first one to be initialized
                return (mLandingPage != null) &&
                        (mRSSAncCntlr != null) &&
                        (mOtherProjectCntlr != null) &&
                        (mRecentProjCntlr != null) &&
                        (mCreateNewCntlr != null) &&
                        (mDynAreaSection1 != null) &&
                        (mDynAreaSection2 != null) &&
                        (mOpenDocsCntlr != null);
            }
        }

        /// <summary>
        /// Creates a new window on every call. Setting Owner through WindowInteropHelper ties the
        /// WPF window to the native host window, and each controller takes its ListBox from this
        /// new window along with the current language.
        /// </summary>
        private void Initialize()
        {
            // Setup basic placement variables
            mLandingPage = new LandingPage();
            mInteropHelper = new WindowInteropHelper(mLandingPage);
            mInteropHelper.Owner = mXPressHWND;

            // Register LandingPage close event handler
            mLandingPage.mCheckBoxDontShow.Click += CheckBoxClicked;
            mLandingPage.Closed += LandingPageClosed;

            // Setup Dynamic areas
            mRSSAncCntlr = new RSSAnimationController(mLandingPage.mRSSAnnouncements, Section.SectionA, mCurrentUILanguage);
            mOtherProjectCntlr = new OtherProjectController(mFacade, mLandingPage.mListBoxOtherProjects, mCurrentUILanguage);
            mOpenDocsCntlr = new OpenDocsController(mLandingPage.mDocumentation, mCurrentUILanguage);
            mRecentProjCntlr = new RecentProjectsController(mLandingPage.mListBoxRecentProjects, mCurrentUILanguage, mFacade);
            mCreateNewCntlr = new CreateNewController(mFacade, mLandingPage.mListBoxCreateNew, mCurrentUILanguage);
            mDynAreaSection1 = new DynamicAreaController(mLandingPage.mListBoxZoneA, mCurrentUILanguage, mLandingPage.mLabelZoneA, Section.SectionA);
            mDynAreaSection2 = new DynamicAreaController(mLandingPage.mListBoxZoneB, mCurrentUILanguage, mLandingPage.mLabelZoneB, Section.SectionB);
        }

        /// <summary>
        /// Clearing the window and controllers makes Initialized false, and the preference flag
        /// forces a reload, so the next show starts over.
        /// </summary>
        private void DeInitialize()
        {
            LandingPageInstance = null;
            mInteropHelper = null;

            // Reset UI preferences and controllers
            this.ResetControllers();
            this.ResetPreferences();
        }
        #endregion

        #region UI Event handlers

        /// <summary>
        /// Flags preferences as outdated first, so the LandingPageInstance read below fetches them
        /// fresh; that read also builds the window when needed, even when hiding it.
        /// </summary>
        public void ShowWindowHandler(bool showWindow)
        {
            try
            {
                this.ResetPreferences();

                // This will initialize the landing page object
                if (showWindow)
                {
                    LandingPageInstance.FadeIn();
                }
                else
                {
                    LandingPageInstance.FadeOut();
                }
            }
            catch (Exception ex)
            {
                Utils.LogException(ex);
                throw;
            }
        }

        private void LanguageChangeHandler(int language)
        {
            try
            {
                // Repeated notices of the same language are ignored.
                if (mCurrentUILanguage != language)
                {
                    // Set global culture info(Affects WPF resources/bindings)
                    StringResources.Culture = Utils.ConvertXpressLangToUILang(language);

                    // Update all Local Text where ever dynamic resource bindings cannot reach
                    this.UpdateLandingPage(language);
                    // Both update methods skip their work when the language equals
                    // mCurrentUILanguage, so the field is assigned only after them; assigning it
                    // first would leave the window and lists in the old language.
                    this.UpdateControllers(language);

                    // Set global UI Language
                    mCurrentUILanguage = language;
                }
            }
            catch (Exception ex)
            {
                Utils.LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Does nothing while the window is not built; Initialize later gives fresh controllers
        /// mCurrentUILanguage, which by then holds the new value.
        /// </summary>
        private void UpdateControllers(int language)
        {
            // Update controller if language has been changed
            if ((language != mCurrentUILanguage) && Initialized){
                mRSSAncCntlr.Update(language);
                mOtherProjectCntlr.Update(language);
                mOpenDocsCntlr.Update(language);
                mRecentProjCntlr.Update(language);
                mCreateNewCntlr.Update(language);
                mDynAreaSection1.Update(language);
                mDynAreaSection2.Update(language);
            }
        }

        private void UpdateLandingPage(int language)
        {
            // Update controller if language has been changed
            if ((language != mCurrentUILanguage) && (mLandingPage != null))
            {
                // Update all localized text
                mLandingPage.UpdateLocalizedContent();
            }
        }
        #endregion
    }
}

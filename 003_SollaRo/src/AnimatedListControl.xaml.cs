/*
 * Shows the Title of one item at a time from an internal, data-bound ListBox in the mMasterText
 * label. ChangeRSSText moves the shared mCurrentIndex on and starts a fade-out. When the fade-out
 * completes, its handler puts in the new title and fades it in. When the fade-in completes, the
 * hold timer starts, and its tick calls ChangeRSSText again. The cycle starts when the control
 * loads, when new bound data arrives after loading, and when the control becomes visible; hiding
 * the control stops it.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace SollaRo
{
    /// <summary>
    /// Interaction logic for AnimatedListControl.xaml
    /// </summary>
    public partial class AnimatedListControl : System.Windows.Controls.UserControl
    {
        #region Members
        private const int kInvalidIndex = -1;
        /// <summary>
        /// Seconds per fade and seconds per hold: each item after the first takes 2 + 2 + 5 = 9
        /// seconds (fade out, fade in, hold).
        /// </summary>
        private const double kFadeTime = 2.0;
        private const double kTextHoldTime = 5.0;

        private int mCurrentIndex = kInvalidIndex;
        private DispatcherTimer mTimer = new DispatcherTimer();
        private Storyboard mFadeInStoryBoard = new Storyboard();
        private Storyboard mFadeOutStoryBoard = new Storyboard();
        ListBox mInternalListBox;
        Random mIndexGenerator;
        #endregion

        #region Constructor and Operator Overload
        public AnimatedListControl()
        {
            InitializeComponent();
            mIndexGenerator = new Random();

            mInternalListBox = new ListBox();
            mInternalListBox.SelectionMode = SelectionMode.Single;

            // A Binding with no Path or Source gives the ListBox's DataContext itself to
            // ItemsSource. NotifyOnTargetUpdated makes TargetUpdated fire on each transfer, and
            // that handler restarts the cycle.
            Binding binding = new Binding();
            binding.NotifyOnTargetUpdated = true;
            mInternalListBox.SetBinding(ListBox.ItemsSourceProperty, binding);
            mInternalListBox.TargetUpdated += new EventHandler<DataTransferEventArgs>(ListBoxContentUpdatedHandler);

            DoubleAnimation fadeInAnimation =
              new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromSeconds(kFadeTime)));
            // HoldEnd keeps the opacity at the end value after the storyboard finishes; without it
            // the text would snap back to its base opacity.
            fadeInAnimation.FillBehavior = FillBehavior.HoldEnd;

            DoubleAnimation fadeOutAnimation =
              new DoubleAnimation(1.0, 0.0, new Duration(TimeSpan.FromSeconds(kFadeTime)));
            fadeOutAnimation.FillBehavior = FillBehavior.HoldEnd;

            Storyboard.SetTargetName(fadeInAnimation, "mMasterText");
            Storyboard.SetTargetName(fadeOutAnimation, "mMasterText");
            Storyboard.SetTargetProperty(fadeInAnimation, new PropertyPath(Label.OpacityProperty));
            Storyboard.SetTargetProperty(fadeOutAnimation, new PropertyPath(Label.OpacityProperty));

            this.mFadeInStoryBoard.Children.Add(fadeInAnimation);
            this.mFadeOutStoryBoard.Children.Add(fadeOutAnimation);
            this.mFadeOutStoryBoard.Completed += new EventHandler(FadeOutCompleted);
            mFadeInStoryBoard.Completed += new EventHandler(FadeInCompleted);

            mTimer.Interval = TimeSpan.FromSeconds(kTextHoldTime);
            mTimer.Tick += new EventHandler(TimerElapsedHandler);
        }
        /// <summary>
        /// Lets the control be used where a ListBox is expected by returning the internal list; a
        /// null control throws.
        /// </summary>
        public static implicit operator ListBox(AnimatedListControl control)
        {
            return control.mInternalListBox;
        }

        #endregion

        #region Callback methods
        private void TimerElapsedHandler(object sender, EventArgs eventArgs)
        {
            // Stopping here makes each tick a single hold; the timer starts again only after the
            // next fade-in finishes.
            mTimer.Stop();
            ChangeRSSText();
        }

        private void FadeInCompleted(object sender, EventArgs eventArgs)
        {
            mTimer.Start();
        }

        private void FadeOutCompleted(object sender, EventArgs eventArgs)
        {
            ActionItem s = mInternalListBox.Items.GetItemAt(mCurrentIndex) as ActionItem;
            mMasterText.Text = s.Title;
            // Started, like the fade-out, with isControllable set to true, so that
            // ControlVisibilityChanged can stop it.
            mFadeInStoryBoard.Begin(this, true);
        }
        private void ListBoxContentUpdatedHandler(object sender, DataTransferEventArgs eventArgs)
        {
            if (IsLoaded)
            {
                ChangeRSSText();
            }
        }

        private void MouseUpHandler(object sender, MouseButtonEventArgs eventArg)
        {
            if (mCurrentIndex != kInvalidIndex)
            {
                mInternalListBox.SelectedItem = null;
                // Clearing the selection first means it really changes even when the same index
                // was already selected, so selection listeners react to every click.
                mInternalListBox.SelectedIndex = mCurrentIndex;
            }

        }
        private void ControlLoadedHandler(object sender, RoutedEventArgs eventArg)
        {
            ChangeRSSText();
        }
        #endregion

        #region Helper methods
        private void ChangeRSSText()
        {
            // With no items nothing happens and the index stays as it was. Example with 3 items:
            // -1 becomes 0 on the first call, and 2 becomes 3, which wraps to 0.
            if (mInternalListBox.HasItems)
            {
                mCurrentIndex++;
                if (mCurrentIndex >= mInternalListBox.Items.Count)
                {

                    mCurrentIndex = 0;

                }
                BeginTransition();
            }
        }

        private void BeginTransition()
        {
            // Empty text means no title is shown yet, so the fade-out is skipped and the new title
            // is set and faded in straight away.
            if (mMasterText.Text != "")
            {
                mFadeOutStoryBoard.Begin(this, true);
            }
            else
            {
                FadeOutCompleted(null, null);
            }
        }

        private void ControlVisibilityChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            if ((bool)eventArgs.NewValue == true)
            {
                mCurrentIndex = kInvalidIndex;
                mMasterText.Text = "";
                ChangeRSSText();
            }
            else
            {
                mFadeInStoryBoard.Stop(this);
                mFadeOutStoryBoard.Stop(this);
                mTimer.Stop();
            }
        }
        #endregion
    }
}

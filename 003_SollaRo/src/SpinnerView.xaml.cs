/*
 * User control that turns its own Visibility changes into two bubbling routed events, ShowSpinner
 * when it becomes Visible and HideSpinner otherwise, so ancestors can react without watching the
 * property. It also exposes SpinnerSize, a double dependency property defaulting to 120.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace SollaRo
{
    /// <summary> 
    /// This view is responsible for managing the display of the SpinnerView.
    /// </summary>
    public partial class SpinnerView : UserControl
    {
        //Routed Events
        public static RoutedEvent ShowSpinnerEvent = EventManager.RegisterRoutedEvent(
          "ShowSpinner", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SpinnerView));

        /// <summary>
        /// CLR wrapper so handlers can be attached in XAML or code; the event bubbles from this
        /// control up the element tree.
        /// </summary>
        public event RoutedEventHandler ShowSpinner
        {
            add { AddHandler(ShowSpinnerEvent, value); }
            remove { RemoveHandler(ShowSpinnerEvent, value); }
        }

        public static RoutedEvent HideSpinnerEvent = EventManager.RegisterRoutedEvent(
          "HideSpinner", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SpinnerView));

        public event RoutedEventHandler HideSpinner
        {
            add { AddHandler(HideSpinnerEvent, value); }
            remove { RemoveHandler(HideSpinnerEvent, value); }
        }

        /// <summary>
        /// The default of 120 applies until a binding or setter supplies a value.
        /// </summary>
        public static DependencyProperty SpinnerSizeProperty = DependencyProperty.Register("SpinnerSize",
            typeof(double), typeof(SpinnerView), new PropertyMetadata(Double.Parse("120")));

        public SpinnerView()
        {
            InitializeComponent();
        }
        
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // This override sees every dependency property change, so only Visibility is handled;
            // a change between Hidden and Collapsed also raises HideSpinner again.
            if (e.Property == UIElement.VisibilityProperty)
            {
                if (Visibility == Visibility.Visible)
                {
                    RoutedEventArgs args = new RoutedEventArgs(SpinnerView.ShowSpinnerEvent);
                    RaiseEvent(args);
                }
                else
                {
                    RoutedEventArgs args = new RoutedEventArgs(SpinnerView.HideSpinnerEvent);
                    RaiseEvent(args);
                }
            }
        }

        // Utility Properties
        public double SpinnerSize
        {
            get { return (double)GetValue(SpinnerSizeProperty); }
            set { SetValue(SpinnerSizeProperty, value); }
        }
    }
}

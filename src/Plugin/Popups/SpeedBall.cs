/*
 * Templated control that shows a speed ball from five dependency properties and animates parts of
 * its template. Changing Value animates the height of the template's rootCurrentValue grid to
 * Value times 1.58, and changing Status cross-fades the completedStatusContent and
 * progressStatusContent panels. Both callbacks find these parts by name with GetTemplateChild, so
 * a change made before the template is applied, or under a template without those parts, produces
 * no animation. The two converters use the same 1.58 factor to turn values into heights and back
 * for bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GarriTra.Plugin.Popups
{
    public class SpeedBall : Control
    {
        /// <summary>
        /// Registered in the static constructor; only Value and Status have change callbacks.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty DelayProperty;
        public static readonly DependencyProperty PacketLossRateProperty;
        public static readonly DependencyProperty StatusProperty;

        /// <summary>
        /// Height per unit of Value, on the same scale as the 1.58 factor in the converters below.
        /// </summary>
        private double baseValue = 1.58;

        static SpeedBall()
        {
            // The 0.0 default means the first animation starts from height 0.
            ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(SpeedBall), new FrameworkPropertyMetadata((object)0.0, new PropertyChangedCallback(OnValueChanged)));
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SpeedBall));
            DelayProperty = DependencyProperty.Register("Delay", typeof(string), typeof(SpeedBall));
            PacketLossRateProperty = DependencyProperty.Register("PacketLossRate", typeof(string), typeof(SpeedBall));
            // Status defaults to Unknow, so a first change to Progress or Completed already
            // triggers OnStatusChanged.
            StatusProperty = DependencyProperty.Register("Status", typeof(SpeedBallStatue), typeof(SpeedBall), new FrameworkPropertyMetadata((object)SpeedBallStatue.Unknow, new PropertyChangedCallback(OnStatusChanged)));
            // Overriding the default style key makes WPF look up this control's template by the
            // SpeedBall type, usually in the theme's Generic.xaml.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SpeedBall), new FrameworkPropertyMetadata((object)typeof(SpeedBall)));
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, (object)value); }
        }

        /// <summary>
        /// Animates from the old to the new height over 0.5 s, so Value 0 to 50 gives 0 to 79.
        /// BeginAnimation keeps the final height after it ends, overriding any locally set Height,
        /// and a change arriving mid-animation restarts from the old value's height rather than the
        /// height currently shown.
        /// </summary>
        private static void OnValueChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            SpeedBall speedBall = element as SpeedBall;
            Grid presetOtherContent = speedBall.GetTemplateChild("rootCurrentValue") as Grid;
            if (presetOtherContent != null)
            {
                double fromHeight = ((double)e.OldValue * speedBall.baseValue);
                double toHeight = ((double)e.NewValue * speedBall.baseValue);
                DoubleAnimation animation = new DoubleAnimation(fromHeight, toHeight, new Duration(System.TimeSpan.FromSeconds(0.5)));
                presetOtherContent.BeginAnimation(FrameworkElement.HeightProperty, animation);
            }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, (object)value); }
        }

        public string Delay
        {
            get { return (string)GetValue(DelayProperty); }
            set { SetValue(DelayProperty, (object)value); }
        }

        public string PacketLossRate
        {
            get { return (string)GetValue(PacketLossRateProperty); }
            set { SetValue(PacketLossRateProperty, (object)value); }
        }

        public SpeedBallStatue Status
        {
            get { return (SpeedBallStatue)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, (object)value); }
        }

        /// <summary>
        /// Both named parts must exist, or the status change is ignored. A panel is faded only when
        /// its Opacity is exactly 0 or 1, so a panel still in the middle of a fade reads an
        /// in-between value and is left to finish that fade.
        /// </summary>
        private static void OnStatusChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            SpeedBall speedBall = element as SpeedBall;
            Grid completedStatusContent = speedBall.GetTemplateChild("completedStatusContent") as Grid;
            if (completedStatusContent != null)
            {
                StackPanel progressStatusContent = speedBall.GetTemplateChild("progressStatusContent") as StackPanel;
                if (progressStatusContent != null)
                {
                    SpeedBallStatue status = (SpeedBallStatue)e.NewValue;
                    // Progress shows the progress panel and hides the completed one, Completed
                    // does the reverse, and Unknow hides both.
                    if (status == SpeedBallStatue.Progress)
                    {
                        //execute progress
                        if (progressStatusContent.Opacity == 0)
                        {
                            DoubleAnimation animation = new DoubleAnimation(0.0, 1.0, new Duration(System.TimeSpan.FromSeconds(0.3)));
                            // FillBehavior.Stop drops the animated value at the end, and the
                            // Completed handler then stores the final opacity as the local value,
                            // so later checks of Opacity == 0 or 1 see the resting state.
                            animation.FillBehavior = FillBehavior.Stop;
                            animation.Completed += (object s, System.EventArgs ee) => { progressStatusContent.Opacity = 1; };
                            progressStatusContent.BeginAnimation(UIElement.OpacityProperty, animation);
                        }

                        //end completed
                        if (completedStatusContent.Opacity == 1)
                        {
                            DoubleAnimation animation = new DoubleAnimation(1.0, 0.0, new Duration(System.TimeSpan.FromSeconds(0.3)));
                            animation.FillBehavior = FillBehavior.Stop;
                            animation.Completed += (object s, System.EventArgs ee) => { completedStatusContent.Opacity = 0; };
                            completedStatusContent.BeginAnimation(UIElement.OpacityProperty, animation);
                        }
                    }
                    else if (status == SpeedBallStatue.Completed)
                    {
                        //execute completed
                        if (completedStatusContent.Opacity == 0)
                        {
                            DoubleAnimation animation = new DoubleAnimation(0.0, 1.0, new Duration(System.TimeSpan.FromSeconds(0.3)));
                            animation.FillBehavior = FillBehavior.Stop;
                            animation.Completed += (object s, System.EventArgs ee) => { completedStatusContent.Opacity = 1; };
                            completedStatusContent.BeginAnimation(UIElement.OpacityProperty, animation);
                        }

                        //end progress
                        if (progressStatusContent.Opacity == 1)
                        {
                            DoubleAnimation animation = new DoubleAnimation(1.0, 0.0, new Duration(System.TimeSpan.FromSeconds(0.3)));
                            animation.FillBehavior = FillBehavior.Stop;
                            animation.Completed += (object s, System.EventArgs ee) => { progressStatusContent.Opacity = 0; };
                            progressStatusContent.BeginAnimation(UIElement.OpacityProperty, animation);
                        }
                    }
                    else if(status == SpeedBallStatue.Unknow)
                    {
                        //close all
                        if (completedStatusContent.Opacity == 1)
                        {
                            DoubleAnimation animation = new DoubleAnimation(1.0, 0.0, new Duration(System.TimeSpan.FromSeconds(0.3)));
                            animation.FillBehavior = FillBehavior.Stop;
                            animation.Completed += (object s, System.EventArgs ee) => { completedStatusContent.Opacity = 0; };
                            completedStatusContent.BeginAnimation(UIElement.OpacityProperty, animation);
                        }

                        if (progressStatusContent.Opacity == 1)
                        {
                            DoubleAnimation animation = new DoubleAnimation(1.0, 0.0, new Duration(System.TimeSpan.FromSeconds(0.3)));
                            animation.FillBehavior = FillBehavior.Stop;
                            animation.Completed += (object s, System.EventArgs ee) => { progressStatusContent.Opacity = 0; };
                            progressStatusContent.BeginAnimation(UIElement.OpacityProperty, animation);
                        }
                    }
                }
            }
        }
    }

    public class SpeedBallValueToHeightConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Multiplies by 1.58 and truncates to int: 50 gives 79, and 10 gives 15 because 15.8
            // is cut. The value must be a boxed double, or the cast throws InvalidCastException.
            return (int)((double)value * 1.58);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning null means the converter only fits one-way bindings.
            return null;
        }
    }

    public class SpeedBallHeightToValueConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Divides by the same 1.58 and truncates: 79 gives 50, and 100 gives 63.
            return (int)((double)value / 1.58);
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}

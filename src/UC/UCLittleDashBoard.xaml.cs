/*
 * A small dashboard tile that shows a value to one decimal place and a 0–1 progress bar scaled
 * against the largest magnitude seen so far. Clicks are reported by sending its LocalPostion with
 * the "UserMouseDown" token. Setting CurrentValue is the one path that updates ShowValue and
 * ProgressBarValue together.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// UCLittleDashBoard.xaml 的交互逻辑
    /// </summary>
    public partial class UCLittleDashBoard : UserControl
    {

        public static readonly DependencyProperty ShowValueProperty =
    DependencyProperty.Register("ShowValue", typeof(string), typeof(UCLittleDashBoard), new UIPropertyMetadata("0.0"));


        public string ShowValue
        {
            get { return (string)this.GetValue(ShowValueProperty); }
            set { this.SetValue(ShowValueProperty, value); }
        }

        public static readonly DependencyProperty UCTitleProperty =
                    DependencyProperty.Register("UCTitle", typeof(string), typeof(UCLittleDashBoard), new UIPropertyMetadata("速度"));


        public string UCTitle
        {
            get { return (string)this.GetValue(UCTitleProperty); }
            set { this.SetValue(UCTitleProperty, value); }
        }

        public static readonly DependencyProperty LocalPostionProperty =
                  DependencyProperty.Register("LocalPostion", typeof(int), typeof(UCLittleDashBoard), new UIPropertyMetadata(0));


        public int LocalPostion
        {
            get { return (int)this.GetValue(LocalPostionProperty); }
            set { this.SetValue(LocalPostionProperty, value); }
        }

        public static readonly DependencyProperty ProgressBarValueProperty =
          DependencyProperty.Register("ProgressBarValue", typeof(double), typeof(UCLittleDashBoard), new UIPropertyMetadata(0d));

        public double ProgressBarValue
        {
            get { return (double)this.GetValue(ProgressBarValueProperty); }
            set { this.SetValue(ProgressBarValueProperty, value); }
        }


        /// <summary>
        /// Running maximum of the magnitudes set so far; it starts at 0.1 so the first division is
        /// not by zero, and it only grows.
        /// </summary>
        double maxValue = 0.1;
        double currentValue = 0;
        public double CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                // Example: with maxValue 0.1, setting 5 shows "5.0", the rate of 50 clamps the bar
                // to 1, and maxValue becomes 5. Setting -2.5 next shows "2.5" and a bar of 0.5.
                // The rate uses the old maximum, so a new peak always fills the bar.
                currentValue = Math.Abs(value);
                ShowValue = currentValue.ToString("F1");
                double rate = (double)currentValue / maxValue;
                if (rate < 1) ProgressBarValue = Math.Round(rate, 2);
                else ProgressBarValue = 1;
                if (maxValue < currentValue) maxValue = currentValue;
            }
        }
        public UCLittleDashBoard()
        {
            InitializeComponent();
            // Captures, for MvvmLight's DispatcherHelper, the dispatcher of the thread that
            // creates this control.
            DispatcherHelper.Initialize();

        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Receivers registered for "UserMouseDown" can tell tiles apart only by this
            // LocalPostion value, which defaults to 0.
            Messenger.Default.Send(LocalPostion, "UserMouseDown");
        }
    }
}

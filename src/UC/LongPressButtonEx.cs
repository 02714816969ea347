/*
 * Turns a held press into a LongPress routed event and keeps that press from also counting as a
 * click. Pressing clears the longPressed flag and starts a one-second timer. If the timer ticks
 * before release, it stops, sets the flag and raises LongPress, and the Click that follows the
 * release is then dropped. Releasing sooner stops the timer, so the flag stays false and the click
 * goes through.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// A button that raises LongPress when held down for a second, and Click on a shorter press.
    /// </summary>
    public class LongPressButtonEx : Button
    {
        public static readonly RoutedEvent LongPressEvent =
            EventManager.RegisterRoutedEvent("LongPress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LongPressButtonEx));
        public event RoutedEventHandler LongPress
        {
            add { AddHandler(LongPressEvent, value); }
            remove { RemoveHandler(LongPressEvent, value); }
        }

        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private bool longPressed;

        public LongPressButtonEx()
        {
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                longPressed = true;
                RaiseEvent(new RoutedEventArgs(LongPressEvent, this));
            };
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            longPressed = false;
            timer.Start();
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            timer.Stop();
            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Each press clears the flag, so one long press suppresses only its own click.
        /// </summary>
        protected override void OnClick()
        {
            if (!longPressed)
                base.OnClick();
        }
    }
}

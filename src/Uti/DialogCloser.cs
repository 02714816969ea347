using System;
using System.Linq;
using System.Windows;

namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// Closes a dialog from its view model: a window binds DialogCloser.DialogResult TwoWay to the
    /// view model's DialogResult, and a true or false set there becomes the window's DialogResult.
    /// Of several open windows sharing one view model, only the newest one closes. The value is
    /// then set back to null through the Dispatcher, once the binding has finished passing it on
    /// (a write made during that transfer does not reach the view model), so the view model and
    /// every window bound to it return to null and the next dialog can close the same way.
    /// </summary>
    public static class DialogCloser
    {
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(DialogCloser),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, DialogResultChanged));

        public static bool? GetDialogResult(DependencyObject obj)
        {
            return (bool?)obj.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(DependencyObject obj, bool? value)
        {
            obj.SetValue(DialogResultProperty, value);
        }

        private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;
            if (window == null || e.NewValue == null || !window.IsVisible)
                return;
            Window newest = Application.Current.Windows.OfType<Window>()
                .LastOrDefault(w => w.IsVisible && w.DataContext == window.DataContext);
            if (newest != window)
                return;
            window.DialogResult = (bool?)e.NewValue;
            window.Dispatcher.BeginInvoke(new Action(() => SetDialogResult(window, null)));
        }
    }
}

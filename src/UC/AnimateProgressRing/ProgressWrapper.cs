/*
 * A dependency object with one double Progress property, default 0, so a progress value can take
 * part in bindings and animations as a dependency property.
 */
using System.Windows;
namespace WinPadTrainingApp.UC.AnimateProgressRing
{
    public class ProgressWrapper : DependencyObject
    {
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register(
            "Progress", typeof(double), typeof(ProgressWrapper), new PropertyMetadata(0.0));

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }
    }
}

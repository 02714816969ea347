using GalaSoft.MvvmLight.Messaging;
using LiveChartsCore.SkiaSharpView.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinPadTrainingApp.ViewModel;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// PrintConfigPanel.xaml 的交互逻辑
    /// </summary>
    public partial class PrintConfigPanel : UserControl
    {
        /// <summary>
        /// Drag state, as on the training page: pressed is true only between MouseDown and
        /// MouseUp on the chart, and startX is the X where the press began.
        /// </summary>
        private bool pressed = false;
        private int startX = 0;

        /// <summary>
        /// A change of bar type ("MessengerReflushBarChart") replaces the view model's series and
        /// axes, so the chart reads them again.
        /// </summary>
        public PrintConfigPanel()
        {
            this.InitializeComponent();
            Messenger.Default.Register<bool>(this, "MessengerReflushBarChart", ReInitBarChartView);
        }

        private void ReInitBarChartView(bool value)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                barChart.GetBindingExpression(CartesianChart.SeriesProperty)?.UpdateTarget();
                barChart.GetBindingExpression(CartesianChart.XAxesProperty)?.UpdateTarget();
                barChart.GetBindingExpression(CartesianChart.YAxesProperty)?.UpdateTarget();
            }));
        }

        // DataContext must be a PrintConfigViewModel.
        private void CartesianChart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            pressed = true;
            // Captured, so the release reaches this chart even when it happens outside it.
            ((UIElement)sender).CaptureMouse();
            startX = (int)e.GetPosition(this).X;
            ((PrintConfigViewModel)DataContext).ButtonEvent(pressed);
        }

        private void CartesianChart_MouseUp(object sender, MouseButtonEventArgs e)
        {
            pressed = false;
            ((UIElement)sender).ReleaseMouseCapture();
            ((PrintConfigViewModel)DataContext).ButtonEvent(pressed);
            startX = 0;
        }

        private void CartesianChart_MouseMove(object sender, MouseEventArgs e)
        {
            if (pressed)
                ((PrintConfigViewModel)DataContext).UserMoveBar((int)(e.GetPosition(this).X - startX));
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using LiveChartsCore.SkiaSharpView.WPF;
using WinPadTrainingApp.ViewModel;

namespace WinPadTrainingApp.View
{
    /// <summary>
    /// The per-repetition bar chart of the training page; its DataContext is TrainingModeViewModel2.
    /// Dragging scrolls the bars; "MessengerReflushBarChart" rereads Series and the axes, which
    /// BarChartInit replaces without a change notification.
    /// </summary>
    public partial class UCBarChartShowView2 : UserControl
    {
        private bool pressed = false;
        private int startX = 0;

        public UCBarChartShowView2()
        {
            InitializeComponent();
            Messenger.Default.Register<bool>(this, "MessengerReflushBarChart", ReInitBarChartView);
        }

        private void CartesianChart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            pressed = true;
            // Captured, so the release reaches this chart even when it happens outside it.
            ((UIElement)sender).CaptureMouse();
            startX = (int)e.GetPosition(this).X;
            ((TrainingModeViewModel2)DataContext).ButtonEvent(pressed);
        }

        private void CartesianChart_MouseUp(object sender, MouseButtonEventArgs e)
        {
            pressed = false;
            ((UIElement)sender).ReleaseMouseCapture();
            ((TrainingModeViewModel2)DataContext).ButtonEvent(pressed);
            startX = 0;
        }

        private void CartesianChart_MouseMove(object sender, MouseEventArgs e)
        {
            // The offset is measured from the press point, as UserMoveBar expects.
            if (pressed)
                ((TrainingModeViewModel2)DataContext).UserMoveBar((int)(e.GetPosition(this).X - startX));
        }

        private void ReInitBarChartView(bool value)
        {
            // Queued, so it runs after ChangeBarChartType has built the new series and axes.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                barChart.GetBindingExpression(CartesianChart.SeriesProperty).UpdateTarget();
                barChart.GetBindingExpression(CartesianChart.XAxesProperty).UpdateTarget();
                barChart.GetBindingExpression(CartesianChart.YAxesProperty).UpdateTarget();
            }));
        }
    }
}

/*
 * Hosts a draggable bar chart and turns mouse drags on it into calls on the
 * TrainingModeViewModel_re held in DataContext. Pressing records the start X and reports the
 * press, and moving while pressed sends the offset from that start. Releasing reports the release
 * and resets the state. A "MessengerReflushBarChart" message replaces the chart inside the hs
 * panel with a new one that has the same handlers, size and bindings.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using LiveChartsCore;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinPadTrainingApp.ViewModel;

namespace WinPadTrainingApp.View
{
    /// <summary>
    /// Interaction logic for UCTrainingModeView_re2.xaml
    /// </summary>
    public partial class UCTrainingModeView_re2 : UserControl
    {
        /// <summary>
        /// Set on press and cleared on release; the move handler acts only while it is true.
        /// </summary>
        private bool pressed = false;
        /// <summary>
        /// X of the press point relative to this control, truncated to int; set back to 0 on
        /// release.
        /// </summary>
        private int startX = 0;
        public UCTrainingModeView_re2()
        {
            InitializeComponent();
            // The bool carried by the message is ignored; receiving it is what triggers the
            // rebuild.
            Messenger.Default.Register<bool>(this, "MessengerReflushBarChart", ReInitBarChartView);
            DispatcherHelper.Initialize();
        }//end method


        private void CartesianChart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            pressed = true;
            // Captured, so the release reaches this chart even when it happens outside it.
            ((UIElement)sender).CaptureMouse();
            //获取开始位置
            startX = (int)e.GetPosition(this).X;
            // The cast throws if DataContext is not a TrainingModeViewModel_re; the other two
            // handlers cast the same way.
            TrainingModeViewModel_re vmodel = (TrainingModeViewModel_re)this.DataContext;
            vmodel.ButtonEvent(pressed);
        }
        private void CartesianChart_MouseUp(object sender, MouseButtonEventArgs e)
        {
            pressed = false;
            ((UIElement)sender).ReleaseMouseCapture();
            TrainingModeViewModel_re vmodel = (TrainingModeViewModel_re)this.DataContext;
            vmodel.ButtonEvent(pressed);
            startX = 0;
        }
        //获取鼠标移动偏移量
        private void CartesianChart_MouseMove(object sender, MouseEventArgs e)
        {
            if (pressed == true)
            {
                TrainingModeViewModel_re vmodel = (TrainingModeViewModel_re)this.DataContext;
                // Always relative to the press point: a press at X=300 with the pointer now at 340
                // gives 40, and at 280 gives -20.
                int offset = (int)(e.GetPosition(this).X - startX);
                vmodel.UserMoveBar(offset);
            }

        }

        private void ReInitBarChartView(bool value)
        {
            // Queued on the dispatcher because the message may arrive on a non-UI thread, and the
            // panel may only be changed on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.hs.Children.Clear();
                CartesianChart cartesianChart = new CartesianChart();
                cartesianChart.MouseDown += CartesianChart_MouseDown;
                cartesianChart.MouseMove += CartesianChart_MouseMove;
                cartesianChart.MouseUp += CartesianChart_MouseUp;
                cartesianChart.Width = 1000;
                cartesianChart.Height = 370;
                cartesianChart.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                cartesianChart.TooltipPosition = TooltipPosition.Hidden;
                // Sourceless bindings, resolved against the DataContext that the new chart
                // inherits from this control.
                cartesianChart.SetBinding(CartesianChart.SeriesProperty, "Series");
                cartesianChart.SetBinding(CartesianChart.XAxesProperty, "XAxes");
                cartesianChart.SetBinding(CartesianChart.YAxesProperty, "YAxes");
                this.hs.Children.Add(cartesianChart);

            }));
        }//end method
    }//end class
}//end namespace

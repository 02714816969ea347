// Stand-in for the CartesianChart control of the LiveChartsCore.SkiaSharpView.WPF package, which is
// not served here. It holds the properties the app's XAML and code bind and set, and hands the
// drawing to the served LiveChartsCore.SkiaSharpView package: its SKCartesianChart draws the bound
// Series, XAxes and YAxes at this control's size into an image that OnRender shows. A short timer
// draws again while the control is loaded, so points added to the series appear.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using LiveChartsCore;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView.SKCharts;
using SkiaSharp;

namespace LiveChartsCore.SkiaSharpView.WPF
{
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(IEnumerable<ISeries>), typeof(CartesianChart),
            new PropertyMetadata(null, OnChartChanged));

        public static readonly DependencyProperty XAxesProperty = DependencyProperty.Register(
            nameof(XAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChart),
            new PropertyMetadata(null, OnChartChanged));

        public static readonly DependencyProperty YAxesProperty = DependencyProperty.Register(
            nameof(YAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChart),
            new PropertyMetadata(null, OnChartChanged));

        public static readonly DependencyProperty TooltipPositionProperty = DependencyProperty.Register(
            nameof(TooltipPosition), typeof(TooltipPosition), typeof(CartesianChart),
            new PropertyMetadata(TooltipPosition.Top));

        private readonly SKCartesianChart chart = new SKCartesianChart();
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };

        public CartesianChart()
        {
            timer.Tick += (s, e) => InvalidateVisual();
            Loaded += (s, e) => timer.Start();
            Unloaded += (s, e) => timer.Stop();
        }

        public IEnumerable<ISeries> Series
        {
            get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public IEnumerable<ICartesianAxis> XAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(XAxesProperty);
            set => SetValue(XAxesProperty, value);
        }

        public IEnumerable<ICartesianAxis> YAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(YAxesProperty);
            set => SetValue(YAxesProperty, value);
        }

        public TooltipPosition TooltipPosition
        {
            get => (TooltipPosition)GetValue(TooltipPositionProperty);
            set => SetValue(TooltipPositionProperty, value);
        }

        private static void OnChartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CartesianChart control = (CartesianChart)d;
            // A value not yet bound (null) leaves the chart's own default in place.
            if (e.NewValue == null)
                return;
            if (e.Property == SeriesProperty)
                control.chart.Series = (IEnumerable<ISeries>)e.NewValue;
            else if (e.Property == XAxesProperty)
                control.chart.XAxes = (IEnumerable<ICartesianAxis>)e.NewValue;
            else
                control.chart.YAxes = (IEnumerable<ICartesianAxis>)e.NewValue;
            control.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            int width = (int)ActualWidth, height = (int)ActualHeight;
            if (width <= 0 || height <= 0 || Series == null)
                return;
            chart.Width = width;
            chart.Height = height;
            using (SKImage image = chart.GetImage())
            using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                BitmapFrame frame = BitmapFrame.Create(data.AsStream(), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                drawingContext.DrawImage(frame, new Rect(0, 0, width, height));
            }
        }
    }
}

// Stand-in for the CartesianChart control of the LiveChartsCore.SkiaSharpView.WPF package, which is
// not served here. It holds the properties the app's XAML and code bind and set, and draws nothing:
// on the machine the real package replaces this project.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using LiveChartsCore;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;

namespace LiveChartsCore.SkiaSharpView.WPF
{
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(IEnumerable<ISeries>), typeof(CartesianChart));

        public static readonly DependencyProperty XAxesProperty = DependencyProperty.Register(
            nameof(XAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChart));

        public static readonly DependencyProperty YAxesProperty = DependencyProperty.Register(
            nameof(YAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChart));

        public static readonly DependencyProperty TooltipPositionProperty = DependencyProperty.Register(
            nameof(TooltipPosition), typeof(TooltipPosition), typeof(CartesianChart),
            new PropertyMetadata(TooltipPosition.Top));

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
    }
}

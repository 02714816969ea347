using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.View
{
    public partial class UCBarChartShowView2 : UserControl
    {
        public UCBarChartShowView2()
        {
            InitializeComponent();
        }
    }
}

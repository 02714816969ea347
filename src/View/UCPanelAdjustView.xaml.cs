using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.View
{
    public partial class UCPanelAdjustView : UserControl
    {
        public UCPanelAdjustView()
        {
            InitializeComponent();
        }
    }
}

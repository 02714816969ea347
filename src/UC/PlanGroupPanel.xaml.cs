/*
 * Code-behind for a panel that builds its XAML-defined content in the constructor and handles a
 * mouse press on its grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// PlanGroupPanel.xaml 的交互逻辑
    /// </summary>
    public partial class PlanGroupPanel : UserControl
    {
        public PlanGroupPanel()
        {
            this.InitializeComponent();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}

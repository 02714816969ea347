/*
 * Code-behind for a panel that only builds its XAML-defined content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// HistoryPanel.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryPanel : UserControl
    {
        public HistoryPanel()
        {
            this.InitializeComponent();
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// PrintConfigPanel.xaml 的交互逻辑
    /// </summary>
    public partial class PrintConfigPanel : UserControl
    {
        /// <summary>
        /// Only loads the XAML content, with no logic or message registration.
        /// </summary>
        public PrintConfigPanel()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind for a control that only builds its XAML-defined content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// LangChange.xaml 的交互逻辑
    /// </summary>
    public partial class LangChange : UserControl
    {
        public LangChange()
        {
            this.InitializeComponent();
        }
    }
}

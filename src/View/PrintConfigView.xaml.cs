using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.View
{
    public partial class PrintConfigView : Window
    {
        public PrintConfigView()
        {
            InitializeComponent();
        }
    }
}

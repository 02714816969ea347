/*
 * Code-behind of a window that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.View
{
    public partial class StartStopView : Window
    {
        public StartStopView()
        {
            InitializeComponent();
        }
    }
}

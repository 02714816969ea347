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

        // Prints the panel as shown: the chosen bar type and its bars.
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
                printDialog.PrintVisual(printPanel, Title);
        }
    }
}

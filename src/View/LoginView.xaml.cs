/*
 * Code-behind for the login window: it only builds the XAML-defined UI, and its behavior comes
 * from the DataContext its opener assigns.
 */
using System.Windows;
using System.Windows.Controls;
using WinPadTrainingApp.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace WinPadTrainingApp.View
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : Window
    {
        public LoginView()
        {
            InitializeComponent();          
        }
     
    }
}

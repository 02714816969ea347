/*
 * Main application window: when loaded it shows the login dialog and makes itself visible once
 * login succeeds. When closed it deletes aged temp and log files using the day counts from
 * settings, disposes AsynchUtils and broadcasts an app-close message to any listeners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;
using WinPadTrainingApp.Uti;
using WinPadTrainingApp.UC;
using WinPadTrainingApp.ViewModel;
using System.Windows.Threading;
using System.Resources;

namespace WinPadTrainingApp.View
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : Window
    {
        public MainView()
        {
            InitializeComponent();
            // WPF throws if AllowsTransparency is changed after the window has been shown, so it
            // is set here in the constructor.
            AllowsTransparency = true;
        }

        private void MainForm_Closed(object sender, EventArgs e)
        {
            int tempFileSaveDays, logFileSaveDays;
            tempFileSaveDays = WinPadTrainingApp.Properties.Settings.Default.tempFileSaveDays;
            logFileSaveDays = WinPadTrainingApp.Properties.Settings.Default.logFileSaveDays;
            // The configured day counts are negated before they are passed to
            // ToolClass.DeleteFile; for example, a setting of 7 becomes -7.
            ToolClass.DeleteFile(-1 * tempFileSaveDays, Environment.CurrentDirectory + @"\static\temp\");
            ToolClass.DeleteFile(-1 * logFileSaveDays, Environment.CurrentDirectory + @"\log\"); //删除过期的LOG文件
            AsynchUtils.Dispose();
            // Only recipients registered for string messages under the "Messenge_AppClose" token
            // receive this message, so the token must match theirs exactly.
            Messenger.Default.Send<string>("AppClose", "Messenge_AppClose");
      

        }

     
        //不在Action中 因为当前页面切换了也可以运行
        private void MainForm_Loaded(object sender, RoutedEventArgs e)
        {
            LoginView login = new LoginView();
            login.DataContext = new LoginViewModel();
            login.ShowInTaskbar = true;
            login.Topmost = true;
            // ShowDialog blocks until the login window closes.
            bool? ret = login.ShowDialog();
            // ShowDialog returns a nullable bool, so both false and null (the dialog closed
            // without setting DialogResult) leave this window as it is.
            if (ret == true)
            {
                this.Topmost = false;
                this.ShowInTaskbar = true;
                this.Visibility = Visibility.Visible;
            }

        }
    }
}

/*
 * Allows only one running copy by holding a named mutex. The first copy applies the saved language
 * and shows the hidden main window modally with its view model, then shuts down when that dialog
 * closes. Any later copy shows a notice and exits.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Threading;
using System.Windows;
using WinPadTrainingApp.View;
using WinPadTrainingApp.Uti;
using WinPadTrainingApp.ViewModel;
using System.IO.Ports;

namespace WinPadTrainingApp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>   

    public partial class App : Application
    {
        //两个实例控制用于关闭第二个实例
        private static Mutex mutex;//互斥锁
        protected override void OnStartup(StartupEventArgs e)
        {
            mutex = new Mutex(true, "WinPadTrainingApp");
            // WaitOne(0) returns at once, so a second process never blocks here and goes straight
            // to the notice.
            if (mutex.WaitOne(0, false))
            {
                base.OnStartup(e);

                ChangeLang.UseSavedLang();

                MainView mainView = new MainView();
                MainViewModel context = new MainViewModel();

                mainView.ShowInTaskbar = false;

                mainView.DataContext = context;

                mainView.Topmost = false;
                mainView.Visibility = Visibility.Hidden;

                // ShowDialog blocks startup until the main window closes, so the app runs only
                // inside this call.
                bool? result = mainView.ShowDialog();
                if (result == true)
                {

                }

                Current.Shutdown();
            }
            else
            {
                MessageBox.Show("程序已经在运行!", "提示");
                Shutdown();
            }
        }
    }
}

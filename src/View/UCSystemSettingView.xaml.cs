/*
 * Settings control with a door button that toggles MainViewModel.BtnAdminLogin: a short click sets
 * it false and a long press sets it true.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using WinPadTrainingApp.ViewModel;

namespace WinPadTrainingApp.View
{
	/// <summary>
	/// Interaction logic for UCSystemSettingView.xaml
	/// </summary>
	public partial class UCSystemSettingView : UserControl
	{
		public UCSystemSettingView()
		{
			InitializeComponent();
		}

		//关门键
		private void LongPressButtonEx_Click(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is not a MainViewModel, and a null DataContext fails
            // on the next line.
            MainViewModel model = (MainViewModel)DataContext;
			model.BtnAdminLogin = false;

        }

        //开门键
        private void LongPressButtonEx_LongPress(object sender, RoutedEventArgs e)
        {
            MainViewModel model = (MainViewModel)DataContext;
            model.BtnAdminLogin = true;
        }

    }
}

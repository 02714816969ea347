/*
 * User control whose code-behind only loads its XAML layout, so what it shows and how it behaves
 * are defined entirely by the markup.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using WinPadTrainingApp.UC;
using WinPadTrainingApp.Model;

namespace WinPadTrainingApp.View
{
	/// <summary>
	/// Interaction logic for UCChartDataShowView2.xaml
	/// </summary>
	public partial class UCChartDataShowView2 : UserControl
	{
		public UCChartDataShowView2()
		{
			InitializeComponent();
		}


		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
		}
	}
}

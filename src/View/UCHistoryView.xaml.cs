/*
 * User control code-behind that only loads its XAML layout, so its behavior comes from the markup
 * and the DataContext it is given.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace WinPadTrainingApp.View
{
	/// <summary>
	/// Interaction logic for UCHistoryView.xaml
	/// </summary>
	public partial class UCHistoryView : UserControl
	{
        public UCHistoryView()
		{
			InitializeComponent();
		}
	}
}

using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.View
{
    /// <summary>
    /// Interaction logic for UCTrainingPlanView.xaml
    /// </summary>
    public partial class UCTrainingPlanView : UserControl
    {
        /// <summary>
        /// Empty grid; the constructor only loads the XAML.
        /// </summary>
        public UCTrainingPlanView()
        {
            InitializeComponent();
        }//end method
    }//end class
}//end namespace

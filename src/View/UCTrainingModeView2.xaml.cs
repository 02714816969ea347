using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.View
{
    /// <summary>
    /// Interaction logic for UCTrainingModeView2.xaml
    /// </summary>
    public partial class UCTrainingModeView2 : UserControl
    {
        /// <summary>
        /// Holds only the four corner adjust panels, with no chart or drag handling.
        /// </summary>
        public UCTrainingModeView2()
        {
            InitializeComponent();
        }//end method
    }//end class
}//end namespace

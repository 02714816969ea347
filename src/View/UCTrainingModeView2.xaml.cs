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
        /// The live page: corner panels, real-time or curve view, bar chart and training buttons.
        /// Its DataContext is a TrainingModeViewModel2 set by MainViewModel.SetTrainingParams.
        /// </summary>
        public UCTrainingModeView2()
        {
            InitializeComponent();
        }//end method
    }//end class
}//end namespace

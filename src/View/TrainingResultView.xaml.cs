/*
 * Result window that shows one of three panels (stop, pause or history). Setting PageType writes
 * the three Visibility dependency properties that the XAML panels bind to. Callers set PageType
 * and HistoryId after construction.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace WinPadTrainingApp.View
{
    /// <summary>
    /// TrainingResultView.xaml 的交互逻辑
    /// </summary>
    public partial class TrainingResultView : Window
    {
        /// <summary>
        /// Starts as an empty string, so HistoryId never reads null unless a caller assigns null.
        /// </summary>
        private string historyId ="";
        public TrainingResultView()
        {
            InitializeComponent();

            // Items.Clear works only while ItemsSource is unset: its binding has no value until the creator sets DataContext.
            grid.Items.Clear();
       
        }

        //停止界面 属性
        public static readonly DependencyProperty StopPageVisibilityProperty =
            DependencyProperty.Register("StopPageVisibility", typeof(Visibility), typeof(TrainingResultView), new UIPropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Defaults to Collapsed through its metadata, as the other two panel properties do, so no
        /// panel shows until PageType is assigned.
        /// </summary>
        public Visibility StopPageVisibility
        {
            get { return (Visibility)GetValue(StopPageVisibilityProperty); }
            set { SetValue(StopPageVisibilityProperty, value); }
        }

        //暂停界面 属性
        public static readonly DependencyProperty PausePageVisibilityProperty =
            DependencyProperty.Register("PausePageVisibility", typeof(Visibility), typeof(TrainingResultView), new UIPropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Bound visibility of the pause panel. It is written only through the PageType setter.
        /// </summary>
        public Visibility PausePageVisibility
        {
            get { return (Visibility)GetValue(PausePageVisibilityProperty); }
            set { SetValue(PausePageVisibilityProperty, value); }
        }

        //历史记录详情 属性
        public static readonly DependencyProperty HistoryPageVisibilityProperty =
            DependencyProperty.Register("HistoryPageVisibility", typeof(Visibility), typeof(TrainingResultView), new UIPropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Bound visibility of the history-detail panel. It is written only through the PageType
        /// setter.
        /// </summary>
        public Visibility HistoryPageVisibility
        {
            get { return (Visibility)GetValue(HistoryPageVisibilityProperty); }
            set { SetValue(HistoryPageVisibilityProperty, value); }
        }

        /// <summary>
        /// Starts at the enum's zero value without running the setter, so reading PageType before
        /// any assignment does not mean that any panel is visible.
        /// </summary>
        private ResultPageType pageType;
        public ResultPageType PageType
        {
            get
            {
                return pageType;
            }
            set
            {
                pageType = value;
                // Each case makes exactly one panel Visible and the other two Hidden, not
                // Collapsed, so hidden panels keep their layout space. For example, PausePage
                // gives Stop=Hidden, Pause=Visible and History=Hidden.
                switch (pageType)
                {
                    case ResultPageType.StopPage:
                        StopPageVisibility = Visibility.Visible;
                        PausePageVisibility = Visibility.Hidden;
                        HistoryPageVisibility = Visibility.Hidden;
                        break;
                    case ResultPageType.PausePage:
                        StopPageVisibility = Visibility.Hidden;
                        PausePageVisibility = Visibility.Visible;
                        HistoryPageVisibility = Visibility.Hidden;
                        break;
                    case ResultPageType.HistoryPage:
                        StopPageVisibility = Visibility.Hidden;
                        PausePageVisibility = Visibility.Hidden;
                        HistoryPageVisibility = Visibility.Visible;
                        break;
                    // Any other value stores the field but leaves all three visibilities as they
                    // were.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// A plain CLR property without change notification, so a binding that reads it will not
        /// see later assignments.
        /// </summary>
        public string HistoryId
        {
            get
            {
                return historyId;
            }
            set
            {
                historyId = value;
            }
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
           

        }
    }
}

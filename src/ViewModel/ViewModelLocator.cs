/*
 * Wires the app's view models into MVVM Light's SimpleIoc container and exposes each one as a
 * property that views can bind to. The constructor points the common ServiceLocator at
 * SimpleIoc.Default and registers six view model types; each property then resolves its type
 * through ServiceLocator.Current, so the constructor must run before any property is read.
 */
namespace WinPadTrainingApp.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);
            {
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TrainingModeViewModel>();
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TrainingModeViewModel2>();
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<RealtimemePanelViewModel>();
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<HistoryViewModel>();
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TrainingPlanViewModel>();
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<LangChangeViewModel>();
            }
        }

        /// <summary>
        /// Without a key, SimpleIoc hands back one shared instance per type, so every read of a
        /// property returns the same view model.
        /// </summary>
        public TrainingModeViewModel TrainingMode
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<TrainingModeViewModel>();
            }
        }
        public TrainingModeViewModel2 TrainingMode2
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<TrainingModeViewModel2>();
            }
        }
        public RealtimemePanelViewModel RealTimePanel
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<RealtimemePanelViewModel>();
            }
        }
        public HistoryViewModel History
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<HistoryViewModel>();
            }
        }
        public TrainingPlanViewModel TrainingPlans
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<TrainingPlanViewModel>();
            }
        }

        public LangChangeViewModel LangChange
        {
            get
            {
                return CommonServiceLocator.ServiceLocator.Current.GetInstance<LangChangeViewModel>();
            }
        }

        public static void Cleanup()
        {
        }
    }
}

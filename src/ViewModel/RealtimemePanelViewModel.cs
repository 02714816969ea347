/*
 * Hands a view the user settings object read from UserSettingsDataModel.Instance and raises a
 * change notification whenever UserData is replaced.
 */
using WinPadTrainingApp.Model;
using GalaSoft.MvvmLight;

namespace WinPadTrainingApp.ViewModel
{
    public class RealtimemePanelViewModel:ViewModelBase
    {
        private UserSettingsDataModel userData;

        public RealtimemePanelViewModel()
        {
            // Starts from the static instance, so bindings work before any setter call.
            userData = UserSettingsDataModel.Instance;
        }

        public UserSettingsDataModel UserData
        {
            get { return userData; }
            set
            {
                userData = value;
                RaisePropertyChanged(() => UserData);
            }
        }


    }
}

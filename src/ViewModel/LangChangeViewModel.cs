/*
 * Lets the user switch the UI language. LangName starts from the language reported by ChangeLang,
 * and ChangeLangCmd applies a new language and then broadcasts the login user name.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;

namespace WinPadTrainingApp.ViewModel
{
    public class LangChangeViewModel : ViewModelBase
    {
        private UserSettingsDataModel UserData;

        private string langName;

        public string LangName { get => langName; set { langName = value; RaisePropertyChanged(() => LangName); } }

        public LangChangeViewModel()
        {
            // Shared settings singleton; here it is read only for the login user name sent after a
            // change.
            UserData = UserSettingsDataModel.Instance;
            LangName = ChangeLang.GetLang();
        }//end
        #region change lang cmd
        private RelayCommand<string> changeLangCmd;
        public RelayCommand<string> ChangeLangCmd
        {
            get
            {
                // Created on first read and reused afterwards; the setter can replace it.
                if (changeLangCmd == null)
                    changeLangCmd = new RelayCommand<string>((string p) => DoChangeLang(p));
                return changeLangCmd;
            }//end get
            set
            {
                changeLangCmd = value;
            }//end set
        }//end property

        private void DoChangeLang(string arg)
        {
            // The bound name is set first, then the language is applied, and the user name is sent
            // under "LangChangeUpdateUserName" once the new language is in place.
            LangName = arg;
            ChangeLang.DoChangeLang(arg);//变更语言
                                         //再次发送变更语言的消息
            Messenger.Default.Send(UserData.DeviceInfo.LoginUserName, "LangChangeUpdateUserName");
        }//end method
        #endregion
    }//end class
}//end namespace

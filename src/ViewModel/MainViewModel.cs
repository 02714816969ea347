/*
 * Drives the main window of a training-device app. It holds the page shown in UserContent, which
 * header buttons are visible, the alarm banner, and the path from choosing a mode to running and
 * stopping a training session. Other views reach it through MvvmLight Messenger tokens registered
 * in the constructor and through the ICommand properties bound in XAML. Entering a mode loads that
 * mode's defaults from a JSON file into the shared UserSettingsDataModel singleton, sends the used
 * parameters to the device through P035Protocol, and starts the TrainingController. Pages that
 * must be returned to are pushed on a stack and popped later, and a one-second timer refreshes the
 * alarm state on the UI thread.
 */
using AutoUpdaterDotNET;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Model.httpDataModel;
using WinPadTrainingApp.Properties;
using WinPadTrainingApp.Uti;
using WinPadTrainingApp.View;

namespace WinPadTrainingApp.ViewModel
{
    /// <summary>
    /// Besides the main window, this instance is also the DataContext of the start/stop dialog and
    /// of the system settings view, so those views bind straight to its properties and commands.
    /// </summary>
    public class MainViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Created and started in the constructor and told to exit by AppClose; SetTrainingParams
        /// tells it when training starts and in which mode, and StopTraining has it record the stop
        /// time.
        /// </summary>
        private TrainingController commucationControl;
        private UserSettingsDataModel userData;
        private System.Nullable<System.Boolean> dialogResult;
        private P035Protocol protocol;
        private System.Windows.Controls.UserControl _content;
        /// <summary>
        /// A System.Timers timer raises Elapsed on a thread-pool thread, which is why Timer_Elapsed
        /// hands its work to the UI dispatcher.
        /// </summary>
        System.Timers.Timer timer = new System.Timers.Timer();
        private FormPageActive currPage;
        private string currentError;
        private bool haveError;
        private bool btnUpdateShow;
        private bool btnSettingShow;
        private bool btnExitShow;
        private bool btnTargetShow;
        private bool btnTimeShow;
        private bool btnOptionShow;
        private string timeShow;
        /// <summary>
        /// One instance lives as long as the view model and is shown again whenever the mode-select
        /// page returns, so it is never rebuilt.
        /// </summary>
        private UC.F80ModeSelect TrainingModeSelectPage = new UC.F80ModeSelect();

        private bool btnUserIconShow;
        private bool btnChangeLangShow;
        private string currentUser;
        private string currIconImage;

        private string currTitleKey;

        private TrainingMode trainingModeSelected;
        private MainViewTitleType selectedPageType;

        /// <summary>
        /// Holds pages to return to. SystemSetting pushes and ExitSystemSetting pops; a
        /// plan-started session pushes and StopTraining pops. Pop on an empty Stack throws
        /// InvalidOperationException, so each pop relies on its matching push having run.
        /// </summary>
        private Stack<UserControl> SavedLastUsedPages = new Stack<UserControl>();

        /// <summary>
        /// lastType and lastPage are restored by ExitSystemSetting; lastUnit records
        /// Settings.PowerUnit in the constructor, in SystemSetting and after defaults are loaded.
        /// </summary>
        bool lastUnit;
        MainViewTitleType lastType;
        FormPageActive lastPage;

        private bool btnAdminLogin=false;
        private string bindingTopTitle="TrainingMode";

        SystemSettingsHttpApiData sysSettingHttpInfo = new SystemSettingsHttpApiData();
        /// <summary>
        /// DispatcherHelper.Initialize must run first: it captures the UI dispatcher that
        /// Timer_Elapsed and ShowHistoryPage post to, and the timer is only started further down.
        /// </summary>
        public MainViewModel()
        {
            DispatcherHelper.Initialize();


            // Each registration pairs a token with a payload type; only a message sent with the
            // same token and type reaches the handler. A mode chosen by name arrives here.
            Messenger.Default.Register<string>(this, "Messenge_EnterTraining", param =>
            EnterTrainingMode(param)
            );

            // Sent at login with the user model, which then replaces UserData.
            Messenger.Default.Register<UserSettingsDataModel>(this, "Messenge_EnterMain", param =>
            LoginSuccess(param)
            );


            Messenger.Default.Register<TrainingMessageType>(this, "Messenge_TrainingMessage", param =>
            HandleTrainingMessage(param)
            );


            // The panel plus/minus buttons send the parameter name, button type and step unit.
            Messenger.Default.Register<PanelAdjParamObj>(this, "Messenge_ButtonParamsClick", param =>
            ButtonParamsClick(param)
            );


            // Plans arrive with their full settings, unlike plain mode entry, which sends only the
            // mode name.
            Messenger.Default.Register<TrainingParamSettings>(this, "DoTrainingPlan", param =>
            ExcuteTringingPlan(param)
            );
            // A new name here re-runs the CurrentUser setter.
            Messenger.Default.Register<string>(this, "LangChangeUpdateUserName", param =>
            DoLangChange(param)
            );
            // The title's text comes from the language resources, on either window.
            Messenger.Default.Register<string>(this, "DoLangChange", param =>
            RaisePropertyChanged(() => SelectedPageType)
            );
            // Shutdown path: stops the timer and the controller.
            Messenger.Default.Register<string>(this, "Messenge_AppClose", param =>
            AppClose(param)
            );


            // The singleton is handed to the controller below, so both read and write the same
            // settings and results.
            userData = WinPadTrainingApp.Model.UserSettingsDataModel.Instance;

            lastUnit = UserData.Settings.PowerUnit;
            protocol = P035Protocol.Instance;

            // Starts on M100, which is also the title type a stopped non-plan session returns to.
            SelectedPageType = MainViewTitleType.M100;

            commucationControl = new TrainingController();
            commucationControl.Protocol = protocol;
            commucationControl.UserData = userData;
            // Started only after Protocol and UserData are assigned to it.
            commucationControl.Start();

            TrainingModeSelectPage.HorizontalAlignment = HorizontalAlignment.Center;

            InitAlarmTimer();

            // Both branches set the same header flags. Only the runtime branch also sets CurrPage,
            // whose setter then overrides several of them. For example, TrainingModeSelect hides
            // the target and time buttons again.
            if (IsInDesignMode)
            {

                BtnExitShow = true;
                BtnSettingShow = true;
                BtnOptionShow = true;
                BtnUpdateShow = true;
                BtnTimeShow = true;
                BtnTargetShow = true;
                BtnChangeLangShow = true;

                CurrTitleKey = "Home";
                UserContent = TrainingModeSelectPage;
                BindingTopTitle = "TrainingMode";
            }
            else
            {
                BtnExitShow = true;
                BtnSettingShow = true;
                BtnOptionShow = true;
                BtnUpdateShow = true;
                BtnTimeShow = true;
                BtnTargetShow = true;
                BtnChangeLangShow = true;


                CurrTitleKey = "Home";
                BindingTopTitle = "TrainingMode";

                UserContent = TrainingModeSelectPage;
                CurrPage = FormPageActive.TrainingModeSelect;
            }
        }

        /// <summary>
        /// Does not stop the alarm timer or the controller; AppClose does that.
        /// </summary>
        public void Dispose()
        {
            this.Cleanup();
            GC.SuppressFinalize(this);
        }

        public TrainingController CommucationControl
        {
            get
            {
                return commucationControl;
            }

            set
            {
                commucationControl = value;
            }
        }



        public UserSettingsDataModel UserData
        {
            get { return userData; }
            set { userData = value; RaisePropertyChanged(() => UserData); }
        }

        public System.Nullable<System.Boolean> DialogResult
        {
            get { return dialogResult; }
            set { dialogResult = value; RaisePropertyChanged("DialogResult"); }
        }


        /// <summary>
        /// Unlike most properties here, setting Protocol raises no change notification, and the
        /// controller keeps the instance it was given in the constructor.
        /// </summary>
        public P035Protocol Protocol
        {
            get => protocol;
            set { protocol = value; }
        }

        /// <summary>
        /// The window's content area binds here, so assigning a new control swaps the whole page.
        /// </summary>
        public UserControl UserContent
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                RaisePropertyChanged("UserContent");
            }
        }

        /// <summary>
        /// Storing a page also switches header buttons and icon. Values not listed only store the
        /// page. SystemSetting, TrainingHistory and TrainingPlan leave the exit, target, update and
        /// setting buttons as the previous page set them.
        /// </summary>
        public FormPageActive CurrPage
        {
            get { return currPage; }
            set
            {
                currPage = value;

                switch (value)
                {
                    case FormPageActive.TrainingModeSelect:

                        BtnUserIconShow = true;
                        BtnOptionShow = true;
                        BtnExitShow = true;

                        BtnTargetShow = false;
                        BtnUpdateShow = true;
                        BtnSettingShow = true;
                        BtnTimeShow = false;
                        BtnChangeLangShow = true;

                        CurrIconImage = "/static/img/icon/icon-power.png";
                        break;

                    case FormPageActive.TrainingMode:

                        BtnUserIconShow = true;
                        BtnOptionShow = false;
                        BtnTimeShow = true;
                        BtnExitShow = false;

                        BtnTargetShow = true;
                        BtnUpdateShow = false;
                        BtnSettingShow = true;
                        BtnChangeLangShow = false;

                        CurrIconImage = "/static/img/icon/power-eval.png";
                        break;


                    case FormPageActive.SystemSetting:

                        // The admin button shows only when the logged-in name equals this fixed
                        // string.
                        BtnAdminLogin = (UserData.DeviceInfo.LoginUserName == "调试");

                        BtnUserIconShow = false;
                        BtnOptionShow = false;
                        BtnTimeShow = false;
                        BtnChangeLangShow = false;

                        CurrIconImage = "/static/img/icon/setup.png";
                        break;

                    case FormPageActive.TrainingHistory:


                        BtnUserIconShow = false;
                        BtnOptionShow = true;
                        BtnTimeShow = false;
                        BtnChangeLangShow = false;

                        CurrIconImage = "/static/img/icon/setup.png";
                        break;

                    case FormPageActive.TrainingPlan:

                        BtnUserIconShow = false;
                        BtnOptionShow = true;
                        BtnTimeShow = false;
                        BtnChangeLangShow = false;

                        CurrIconImage = "/static/img/icon/setup.png";
                        break;
                }
            }
        }

        /// <summary>
        /// CurrentError and HaveError are rewritten by the alarm tick every second.
        /// </summary>
        public string CurrentError
        {
            get { return currentError; }
            set { currentError = value; RaisePropertyChanged(() => CurrentError); }
        }

        public bool HaveError
        {
            get { return haveError; }
            set { haveError = value; RaisePropertyChanged(() => HaveError); }
        }

        public bool BtnAdminLogin
        {
            get
            {
                return btnAdminLogin;
            }

            set
            {
                btnAdminLogin = value;
                RaisePropertyChanged(() => BtnAdminLogin);
            }
        }

        public bool BtnUpdateShow
        {
            get
            {
                return btnUpdateShow;
            }

            set
            {
                btnUpdateShow = value;
                RaisePropertyChanged(() => BtnUpdateShow);
            }
        }

        public bool BtnSettingShow
        {
            get
            {
                return btnSettingShow;
            }

            set
            {
                btnSettingShow = value;
                RaisePropertyChanged(() => BtnSettingShow);
            }
        }

        public bool BtnExitShow
        {
            get
            {
                return btnExitShow;
            }

            set
            {
                btnExitShow = value;
                RaisePropertyChanged(() => BtnExitShow);
            }
        }

        public bool BtnTargetShow
        {
            get
            {
                return btnTargetShow;
            }

            set
            {
                btnTargetShow = value;
                RaisePropertyChanged(() => BtnTargetShow);
            }
        }

        public bool BtnTimeShow
        {
            get
            {
                return btnTimeShow;
            }

            set
            {
                btnTimeShow = value;
                RaisePropertyChanged(() => BtnTimeShow);
            }
        }

        public bool BtnOptionShow
        {
            get
            {
                return btnOptionShow;
            }

            set
            {
                btnOptionShow = value;
                RaisePropertyChanged(() => BtnOptionShow);
            }
        }

        /// <summary>
        /// The getter ignores the stored field and always returns today's date as year-month-day.
        /// Setting any value only raises the change, so bindings read the date afresh.
        /// </summary>
        public string TimeShow
        {
            get { return DateTime.Now.ToString("yyyy-MM-dd"); }
            set { timeShow = value; RaisePropertyChanged(() => TimeShow); }
        }

        public bool BtnUserIconShow
        {
            get
            {
                return btnUserIconShow;
            }

            set
            {
                btnUserIconShow = value;
                RaisePropertyChanged(() => BtnUserIconShow);
            }
        }

        public bool BtnChangeLangShow
        {
            get
            {
                return btnChangeLangShow;
            }

            set
            {
                btnChangeLangShow = value;
                RaisePropertyChanged(() => BtnChangeLangShow);
            }
        }

        public string BindingTopTitle
        {
            get
            {
                return bindingTopTitle;
            }

            set
            {
                bindingTopTitle = value;
                RaisePropertyChanged(() => BindingTopTitle);
            }
        }

        /// <summary>
        /// The passed value only picks the branch. Null or empty shows the "Vistor" resource text;
        /// any other value is replaced by DeviceInfo.LoginUserName.
        /// </summary>
        public string CurrentUser
        {
            get { return currentUser; }
            set
            {
                currentUser = value;
                string ChangedLang = ChangeLang.GetLang();

                if (currentUser == "" || currentUser == null)
                {
                    currentUser = (string)Application.Current.Resources["Vistor"];
                }
                else
                {
                    currentUser = UserData.DeviceInfo.LoginUserName;
                }


                RaisePropertyChanged(() => CurrentUser);

            }
        }

        public string CurrIconImage
        {

            get { return currIconImage; }

            set { currIconImage = value; RaisePropertyChanged(() => CurrIconImage); }
        }

        public string CurrTitleKey
        {

            get { return currTitleKey; }

            set
            {
                currTitleKey = value;
                RaisePropertyChanged(() => CurrTitleKey);
            }
        }

        public TrainingMode TrainingModeSelected
        {
            get
            {
                return trainingModeSelected;
            }

            set
            {
                trainingModeSelected = value;
                RaisePropertyChanged(() => TrainingModeSelected);
            }
        }

        public MainViewTitleType SelectedPageType
        {
            get
            {
                return selectedPageType;
            }

            set
            {
                selectedPageType = value;
                RaisePropertyChanged(() => SelectedPageType);
            }
        }

        /// <summary>
        /// Re-running the CurrentUser setter re-reads the "Vistor" resource, so the label follows
        /// whichever resources are now loaded.
        /// </summary>
        private void DoLangChange(string newName)
        {
            CurrentUser = newName;
        }

        /// <summary>
        /// CurrPage is set first so the header buttons reset before the user changes. Any exception
        /// is swallowed, and assignments that already ran stay in place.
        /// </summary>
        private void LoginSuccess(UserSettingsDataModel userData)
        {
            try
            {
                CurrPage = FormPageActive.TrainingModeSelect;
                UserData = userData;
                CurrentUser = UserData.DeviceInfo.LoginUserName;
                UserContent = TrainingModeSelectPage;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stop returns the device to M100, shows the exit dialog and then a summary, and navigates
        /// back. Pause only shows the summary and leaves the training page as it is.
        /// </summary>
        private void HandleTrainingMessage(TrainingMessageType message)
        {
            switch (message)
            {
                case TrainingMessageType.StopTraining:

                    TrainingMode modeTmp = TrainingMode.M100;
                    Protocol.SetTrainingMode(modeTmp);
                    // A short blocking wait between the mode command and opening the dialog.
                    Thread.Sleep(100);
                    StartStopView modeStopPage = new StartStopView();
                    // The dialog binds to this view model and reads EnterOrExit to know it is
                    // closing a session.
                    UserData.EnterOrExit = EnterOrExit.ExitTraining;
                    modeStopPage.DataContext = this;
                    modeStopPage.ShowInTaskbar = false;
                    modeStopPage.Topmost = true;
                    modeStopPage.ShowDialog();


                    WinPadTrainingApp.View.TrainingResultView rsVStop = new WinPadTrainingApp.View.TrainingResultView();
                    rsVStop.PageType = ResultPageType.StopPage;

                    ResultPageViewModel pageModelStop = new ResultPageViewModel();

                    // The stop time is recorded before any summary is built.
                    CommucationControl.SetStopTime();

                    // With no real-time samples, no summary window opens.
                    if (userData.TrainingResult.RealTimeDatas.Count > 0)
                    {
                        pageModelStop.ShowSummaryItems = DAL.DAL_TrainingHistoryData.GenSummaryResultData(userData.TrainingResult, out TrainingResultSummaryData trainingResultSummaryData);

                        rsVStop.DataContext = pageModelStop;
                        rsVStop.ShowInTaskbar = false;
                        rsVStop.Topmost = true;
                        rsVStop.ShowDialog();

                    }

                    // CurrMode returns to M100 only after both dialogs have closed.
                    UserData.CurrMode = modeTmp;

                    MainViewTitleType pageTypeBackStop;
                    // A non-zero PlanID means the session came from a plan: SetTrainingParams
                    // pushed the plan page then, and it is popped here. The plan list is told to
                    // refresh only when samples were recorded.
                    if (UserData.DeviceInfo.PlanID > 0)
                    {
                        pageTypeBackStop = MainViewTitleType.Plan;
                        UserContent = SavedLastUsedPages.Pop();
                        CurrPage = FormPageActive.TrainingPlan;
                        if (userData.TrainingResult.RealTimeDatas.Count > 0)
                            Messenger.Default.Send<bool>(true, "RefrushTrainingPlan");
                    }
                    else
                    {
                        pageTypeBackStop = MainViewTitleType.M100;

                        UserContent = TrainingModeSelectPage;
                        CurrPage = FormPageActive.TrainingModeSelect;
                    }

                    SelectedPageType = pageTypeBackStop;
                    // Cleared last, after the summary window and the plan refresh have used the
                    // data.
                    userData.TrainingResult.ClearData();
                    break;
                // The pause summary also sets ResultData on its page model before the window
                // opens.
                case TrainingMessageType.PauseTraining:
                    WinPadTrainingApp.View.TrainingResultView trainingResultV = new WinPadTrainingApp.View.TrainingResultView();
                    trainingResultV.PageType = ResultPageType.PausePage;

                    ResultPageViewModel pageModel = new ResultPageViewModel();

                    pageModel.ResultData = UserData.TrainingResult;
                    if (userData.TrainingResult.RealTimeDatas.Count > 0)
                    {
                        pageModel.ShowSummaryItems = DAL.DAL_TrainingHistoryData.GenSummaryResultData(userData.TrainingResult, out TrainingResultSummaryData trainingResultSummaryData);

                        trainingResultV.DataContext = pageModel;
                        trainingResultV.ShowInTaskbar = false;
                        trainingResultV.Topmost = true;
                        trainingResultV.ShowDialog();

                    }
                    break;
            }
        }

        /// <summary>
        /// Stops and releases the alarm timer, then tells the controller to exit.
        /// </summary>
        private void AppClose(string data)
        {
            this.DeInitAlarmTimer();
            CommucationControl.Exit();
        }

        /// <summary>
        /// Steps the named parameter by 0.1 when Unit100g is set and by 1 otherwise, then resends
        /// all used parameters to the device. Example: powerIn at 5.0 with Unit100g and BtnValueAdd
        /// reads 5.0 and writes 5.1. At most one of the four branches matches.
        /// </summary>
        private void ButtonParamsClick(PanelAdjParamObj data)
        {
            double dValue = 0;
            if (data.Unit100g && data.BtnType == ButtonType.BtnValueAdd)
            {
                dValue = (double)GetValueUsingPropertyName(data.ParamName) + 0.1;
            }
            if (!data.Unit100g && data.BtnType == ButtonType.BtnValueAdd)
            {
                dValue = (double)GetValueUsingPropertyName(data.ParamName) + 1;
            }
            if (data.Unit100g && data.BtnType == ButtonType.BtnValueMinus)
            {
                dValue = (double)GetValueUsingPropertyName(data.ParamName) - 0.1;
            }
            if (!data.Unit100g && data.BtnType == ButtonType.BtnValueMinus)
            {
                dValue = (double)GetValueUsingPropertyName(data.ParamName) - 1;
            }
            // Also reached for a name the model lacks; SetValueUsingPropertyName then skips the
            // write.
            SetValueUsingPropertyName(data.ParamName, dValue);

            UpdateTrainingParamsToDevice();
        }

        /// <summary>
        /// Setting Enabled to true already starts the timer; Start sets the same flag. AutoReset
        /// keeps it firing every 1000 ms until DeInitAlarmTimer.
        /// </summary>
        private void InitAlarmTimer()
        {
            timer.Elapsed += new System.Timers.ElapsedEventHandler(new System.Timers.ElapsedEventHandler(Timer_Elapsed));
            timer.Interval = 1000;
            timer.AutoReset = true;
            timer.Enabled = true;
            timer.Start();
        }

        private void DeInitAlarmTimer()
        {
            timer.Stop();
            timer.Close();
        }

        /// <summary>
        /// The body is posted to the dispatcher because it sets bound properties and reads
        /// application resources. While an alarm is active, the first alarm name is used as a
        /// resource key and the beep plays on every tick, once a second.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(new Action(
                () =>
                {
                    if (UserData.AlarmInfo.IsAlarm == false)
                    {
                        HaveError = false;
                        CurrentError = "";
                    }
                    else
                    {
                        HaveError = true;
                        CurrentError = (string)Application.Current.Resources[userData.AlarmInfo.AlarmNames[0]];

                        SoundMediaPlayer.PlayBeepSound();
                    }
                }
          ));
        }

        /// <summary>
        /// Reflection write on the user model. A name PropertyFunc does not find is skipped with no
        /// error. The value passed in is a boxed double, so the property must accept a double.
        /// </summary>
        private void SetValueUsingPropertyName(string propName, object data)
        {
            if (PropertyFunc.ContainProperty(userData, propName))
            {
                userData.GetType().GetProperty(propName).SetValue(userData, data);
            }
        }

        /// <summary>
        /// A missing property reads as 0. The cast unboxes, so the property's runtime value must be
        /// a double; a float or int property throws InvalidCastException.
        /// </summary>
        private object GetValueUsingPropertyName(string propName)
        {
            object value = (double)0;
            if (PropertyFunc.ContainProperty(userData, propName))
                value = (double)userData.GetType().GetProperty(propName).GetValue(userData, null);
            return value;
        }

        /// <summary>
        /// Each read of the property builds a new DelegateCommand. The lambda keeps no state, so
        /// every instance behaves the same.
        /// </summary>
        public ICommand SetOrig
        {
            get
            {
                return new DelegateCommand(obj =>
                {

                    Protocol.SetOrig(true);
                }
                );
            }
        }

        public ICommand SetMotorOrig
        {
            get
            {
                return new DelegateCommand(obj =>
                {

                    Protocol.SetMotorOrig(true);
                }
                );
            }
        }

        /// <summary>
        /// Sets DialogResult, which raises its change notification for any binding on it.
        /// </summary>
        public ICommand FormExit
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    DialogResult = true;
                }
                );
            }
        }

        /// <summary>
        /// The dialog edits a copy. The eight targets are copied into TempTarget and copied back
        /// only when SaveData is true, so cancelling leaves userData.Target unchanged.
        /// </summary>
        public ICommand TargetSetCmd
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    TargetSetView targetSetView = new TargetSetView();
                    TargetSetViewModel modelTmp = new TargetSetViewModel();

                    modelTmp.TempTarget.PowerTarget = userData.Target.PowerTarget;
                    modelTmp.TempTarget.CountTarget = userData.Target.CountTarget;
                    modelTmp.TempTarget.SpeedTarget = userData.Target.SpeedTarget;
                    modelTmp.TempTarget.MovementTarget = userData.Target.MovementTarget;
                    modelTmp.TempTarget.EnergyTarget = userData.Target.EnergyTarget;
                    modelTmp.TempTarget.StrengthTarget = userData.Target.StrengthTarget;
                    modelTmp.TempTarget.TimeTarget = userData.Target.TimeTarget;
                    modelTmp.TempTarget.RfdTarget = userData.Target.RfdTarget;

                    targetSetView.DataContext = modelTmp;
                    targetSetView.ShowInTaskbar = false;
                    targetSetView.Topmost = true;
                    targetSetView.ShowDialog();
                    if (modelTmp.TempTarget.SaveData)
                    {
                        UserData.Target.PowerTarget = modelTmp.TempTarget.PowerTarget;
                        userData.Target.CountTarget = modelTmp.TempTarget.CountTarget;
                        userData.Target.SpeedTarget = modelTmp.TempTarget.SpeedTarget;
                        userData.Target.MovementTarget = modelTmp.TempTarget.MovementTarget;
                        userData.Target.EnergyTarget = modelTmp.TempTarget.EnergyTarget;
                        userData.Target.StrengthTarget = modelTmp.TempTarget.StrengthTarget;
                        userData.Target.TimeTarget = modelTmp.TempTarget.TimeTarget;
                        userData.Target.RfdTarget = modelTmp.TempTarget.RfdTarget;
                    }
                }
                );
            }
        }

        /// <summary>
        /// The parameter is matched as a string; any value other than the three page names does
        /// nothing.
        /// </summary>
        public ICommand ChangePage
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    switch (obj)
                    {
                        case "TrainingMode":
                            ShowModeSelectPage();
                            break;

                        case "TrainingHistory":
                            ShowHistoryPage();
                            break;

                        case "TrainingPlan":
                            ShowPlanPage();
                            break;

                    }
                }
                );
            }
        }

        /// <summary>
        /// Posted to the UI thread as an async lambda. The title and header switch at once, while
        /// the page appears only after the history load finishes. Logged-in users (LoginUserID &gt;
        /// 0) load from the API at Settings.Default.ApiUrl; others read locally saved summaries for
        /// their ID.
        /// </summary>
        private void ShowHistoryPage()
        {
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(
             new Action(async () =>
             {
                 SelectedPageType = MainViewTitleType.History;
                 CurrPage = FormPageActive.TrainingHistory;
                 UCHistoryView historyPage = new UCHistoryView();
                 HistoryViewModel dataContent = new HistoryViewModel();
                 GetHistoryModelDataType historyModelData = new GetHistoryModelDataType();
                 if (UserData.DeviceInfo.LoginUserID > 0)
                 {
                     historyModelData = await HttpAction.HttpGetHistoryOnLine(UserData.DeviceInfo, Settings.Default.ApiUrl);
                 }
                 else
                 {
                     historyModelData.HistoryModel = WinPadTrainingApp.DAL.DAL_TrainingHistoryData.GetHistorySummaryResultDataFromLocal(UserData.DeviceInfo.LoginUserID);
                 }

                 dataContent.ListDatas = historyModelData.HistoryModel;
                 historyPage.DataContext = dataContent;
                 UserContent = historyPage;
             }
             ));
        }

        /// <summary>
        /// async void, so callers resume at the first await. Logged-in users get plan groups from
        /// the API, numbered from 1 in list order with only the first selected. For example, three
        /// groups get GroupIndex 1, 2, 3, and the first group's items are fetched at once. With no
        /// groups, the page is shown without either list being set; others get both lists empty.
        /// </summary>
        private async void ShowPlanPage()
        {
            SelectedPageType = MainViewTitleType.Plan;
            CurrPage = FormPageActive.TrainingPlan;

            UCTrainingPlanView planPage = new UCTrainingPlanView();
            TrainingPlanViewModel dataContent = new TrainingPlanViewModel();

            if (UserData.DeviceInfo.LoginUserID > 0)
            {
                GetTrainPlanGroupDataType getPlanGroupData = await HttpAction.HttpGetTrainPlanGroupOnLine(UserData.DeviceInfo, Settings.Default.ApiUrl);
                int index = 0;
                if (getPlanGroupData.PlanGroups.Count > 0)
                {
                    foreach (var item in getPlanGroupData.PlanGroups) { if (index == 0) item.Selected = true; index++; item.GroupIndex = index; }
                    dataContent.PlanSummaryDatas = getPlanGroupData.PlanGroups;
                    GetTrainPlanItemsDataType getPlanItemsData = await HttpAction.HttpGetTrainPlanItemsOnLine(UserData.DeviceInfo, getPlanGroupData.PlanGroups[0], Settings.Default.ApiUrl);
                    dataContent.PlanItemsDatas = getPlanItemsData.PlanItems;
                }
                planPage.DataContext = dataContent;
                UserContent = planPage;
            }
            else
            {
                dataContent.PlanSummaryDatas = new System.Collections.ObjectModel.ObservableCollection<PlanGroupListModel>();
                dataContent.PlanItemsDatas = new System.Collections.ObjectModel.ObservableCollection<PlanItemListModel>();
                planPage.DataContext = dataContent;
                UserContent = planPage;
                return;
            }
        }

        /// <summary>
        /// Reuses the single mode-select instance.
        /// </summary>
        private void ShowModeSelectPage()
        {
            CurrPage = FormPageActive.TrainingModeSelect;
            SelectedPageType = MainViewTitleType.M100;
            UserContent = TrainingModeSelectPage;

        }
        /// <summary>
        /// The plan's mode value is turned into its name so it follows the same path as a mode
        /// chosen by name.
        /// </summary>
        private void ExcuteTringingPlan(TrainingParamSettings data)
        {
            SetTrainingParams(data.PlanTrainingMode.ToString(), data);
        }

        private void EnterTrainingMode(string modeNo)
        {
            SetTrainingParams(modeNo);
        }

        /// <summary>
        /// Shared by plain and plan entry. modeNo must name a member of both TrainingMode and
        /// MainViewTitleType; Enum.Parse throws ArgumentNullException on null and ArgumentException
        /// on any other name. Parameters go to the device three times: before the mode is set,
        /// after the defaults load, and after the controller starts, so the last send carries the
        /// plan values set in between.
        /// </summary>
        private void SetTrainingParams(string modeNo = null, TrainingParamSettings planSettings = null)
        {
            UpdateTrainingParamsToDevice();
            TrainingMode modeTmp = (TrainingMode)Enum.Parse(typeof(TrainingMode), modeNo);

            {
                MainViewTitleType pageTypeTmp = (MainViewTitleType)Enum.Parse(typeof(MainViewTitleType), modeNo);
                UserData.CurrMode = modeTmp;

                Protocol.SetTrainingMode(modeTmp);
                // A short blocking wait between the mode command and the start dialog.
                Thread.Sleep(20);
                WinPadTrainingApp.View.StartStopView modeStartPage = new WinPadTrainingApp.View.StartStopView();
                // The dialog binds to this view model and reads EnterOrExit; only a true result
                // enters the mode.
                UserData.EnterOrExit = EnterOrExit.EnterTraining;
                modeStartPage.DataContext = this;
                modeStartPage.ShowInTaskbar = false;
                modeStartPage.Topmost = true;
                Boolean? modalMode = modeStartPage.ShowDialog();

                if (modalMode == true)
                {

                    CurrPage = FormPageActive.TrainingMode;
                    SelectedPageType = pageTypeTmp;

                    // Loads this mode's defaults and enables only its panel slots before anything
                    // is sent.
                    GetDefaultParams(modeTmp.ToString());

                    UpdateTrainingParamsToDevice();

                    // Reset to 0 for plain entry so StopTraining returns to mode select. A plan
                    // sets its own ID and pushes the current page for StopTraining to pop.
                    UserData.DeviceInfo.PlanID = 0;
                    if (planSettings != null)
                    {
                        UserData.DeviceInfo.PlanID = planSettings.PlanId;
                        // Plan values overwrite the defaults just loaded; a null plan value
                        // becomes 0.
                        UserData.powerIn = planSettings.PlanConStrength == null ? 0 : (double)planSettings.PlanConStrength;
                        UserData.powerOut = planSettings.PlanEccStrength == null ? 0 : (double)planSettings.PlanEccStrength;
                        UserData.speedIn = planSettings.PlanConSpeed == null ? 0 : (double)planSettings.PlanConSpeed;
                        UserData.speedOut = planSettings.PlanEccSpeed == null ? 0 : (double)planSettings.PlanEccSpeed;
                        UserData.elasticRatio = planSettings.PlanElasticity == null ? 0 : (double)planSettings.PlanElasticity;
                        UserData.resistanceRatio = planSettings.PlanResistance == null ? 0 : (double)planSettings.PlanResistance;
                        SavedLastUsedPages.Push(UserContent);
                        UserData.Target.CountTarget = planSettings.TarCount;
                    }

                    UserData.PowerUnitChange(userData.Settings.PowerUnit, true);

                    // The device is told to start and the received data is reset before the
                    // training view replaces the page and the controller is started in the chosen
                    // mode.
                    Protocol.SetStartTraining(true);
                    CommucationControl.ResetRecvData();
                    WinPadTrainingApp.View.UCTrainingModeView2 uCTrainingModeView = new WinPadTrainingApp.View.UCTrainingModeView2();
                    TrainingModeViewModel2 dataContentTmp = new TrainingModeViewModel2();

                    uCTrainingModeView.DataContext = dataContentTmp;
                    UserContent = uCTrainingModeView;

                    CommucationControl.SetStartTraining();
                    CommucationControl.SetTrainingMode(modeTmp);

                    UpdateTrainingParamsToDevice();
                }
                else
                {
                    // On cancel, both the model and the device go back to M100 and the page stays
                    // as it was.
                    UserData.CurrMode = TrainingMode.M100;
                    Protocol.SetTrainingMode(TrainingMode.M100);
                }
            }
        }

        /// <summary>
        /// Logged-in users also trigger a settings fetch that is not awaited, so the sends below
        /// use the settings already held. Only parameters flagged as used by the current mode are
        /// sent. Both force values pass through LbToKg when Settings.PowerUnit is false; speed,
        /// elastic and resistance values are sent unchanged.
        /// </summary>
        private void UpdateTrainingParamsToDevice()
        {

            if (UserData.DeviceInfo.LoginUserID > 0)
            {
                UpdateSystemSettingFromHttp();
            }
            UserData.Settings.UpdateSettingsToDevice();
            //enabled
            if (UserData.PowerInUsed)
            {
                double dValue = UserData.powerIn;
                if (!UserData.Settings.PowerUnit)
                    dValue = ToolClass.LbToKg(dValue);
                Protocol.SetPOWERIN(dValue);
            }
            if (UserData.PowerOutUsed)
            {
                double dValue = UserData.powerOut;
                if (!UserData.Settings.PowerUnit)
                    dValue = ToolClass.LbToKg(dValue);
                Protocol.SetPOWEROUT(dValue);
            }
            if (UserData.SpeedInUsed)
                Protocol.SetSPEEDIN(UserData.speedIn);
            if (UserData.SpeedOutUsed)
                Protocol.SetSPEEDOUT(UserData.speedOut);
            if (UserData.ElasticUsed)
                Protocol.SetELASTICRATIO(UserData.elasticRatio);
            if (UserData.ResistanceUsed)
                Protocol.SetRESISTANCERATIO(UserData.resistanceRatio);

        }

        /// <summary>
        /// Reads the defaults JSON from the working directory plus the configured path and rebuilds
        /// Relationships from every mode listed. It then configures the panel slots for the mode
        /// whose uniqueCode equals ModeName; if no mode matches, only Relationships changes. Each
        /// panel title must name a ParamsType member, or Enum.Parse throws.
        /// </summary>
        private void GetDefaultParams(string ModeName)
        {
            string sDatPath = Settings.Default.DefaultParamsJson
;
            string FileContent = ToolClass.ReadStringFromFile(Environment.CurrentDirectory + sDatPath);

            DeviceDefaultParams deviceModeParams = JsonConvert.DeserializeObject<DeviceDefaultParams>(FileContent);
            userData.Relationships.Clear();
            foreach (var rlTmp in deviceModeParams.modeList)
            {
                userData.Relationships.Add(rlTmp.uniqueCode, rlTmp.relation);
            }
          
                ModeList list = deviceModeParams.modeList.Find((ModeList a) => a.uniqueCode == ModeName);

                if (list != null)
                {
                    // First pass writes each default into the underscore-prefixed member and sets
                    // the slot's range. resistanceRatio, elasticRatio and powerOut share the
                    // top-right slot, so when several appear, the last in panel order sets that
                    // range.
                    foreach (var item in list.panel)
                    {
                        ParamsType type = (ParamsType)Enum.Parse(typeof(ParamsType), item.title);
                        switch (type)
                        {
                            case ParamsType.resistanceRatio:
                                userData._resistanceRatio = item.defaultVal;
                                userData.TopRightMinValue = item.minVal;
                                userData.TopRightMaxValue = item.maxVal;
                                break;
                            case ParamsType.elasticRatio:
                                userData._elasticRatio = item.defaultVal;
                                userData.TopRightMinValue = item.minVal;
                                userData.TopRightMaxValue = item.maxVal;
                                break;
                            case ParamsType.powerOut:
                                userData._powerOut = item.defaultVal;
                                userData.TopRightMaxValue = item.maxVal;
                                userData.TopRightMinValue = item.minVal;
                                break;
                            case ParamsType.powerIn:
                                userData._powerIn = item.defaultVal;
                                userData.TopLeftMinValue = item.minVal;
                                userData.TopLeftMaxValue = item.maxVal;
                                break;
                            case ParamsType.speedIn:
                                userData._speedIn = item.defaultVal;
                                userData.BottomLeftMaxValue = item.maxVal;
                                userData.BottomLeftMinValue = item.minVal;
                                break;
                            case ParamsType.speedOut:
                                userData._speedOut = item.defaultVal;
                                userData.BottomRightMinValue = item.minVal;
                                userData.BottomRightMaxValue = item.maxVal;
                                break;

                        }
                    }

                    // Records the unit in force when these defaults were loaded.
                    lastUnit = UserData.Settings.PowerUnit;

                    // Second pass: all used flags are cleared first, so
                    // UpdateTrainingParamsToDevice sends only this mode's parameters.
                    UserData.PowerInUsed = false;
                    UserData.PowerOutUsed = false;
                    UserData.SpeedInUsed = false;
                    UserData.SpeedOutUsed = false;
                    UserData.ElasticUsed = false;
                    UserData.ResistanceUsed = false;

                    foreach (var item in list.panel)
                    {
                        ParamsType type = (ParamsType)Enum.Parse(typeof(ParamsType), item.title);
                        // True when step lies within 0.1 of 0.1. Example: step 0.1 gives 0, so
                        // true and the buttons step by 0.1; step 1 gives 0.9, over 0.1, so false
                        // and the buttons step by 1.
                        bool unitEQ = (Math.Abs(item.step - 0.1) > 0.1) ? false : true;
                        switch (type)
                        {
                            case ParamsType.resistanceRatio:
                                UserData.ResistanceUsed = true;
                                userData.TopRightEnable = true;
                                userData.TopRightUnitButtonEnable = false;
                                userData.TopRightValueButtonEnable = true;
                                userData.TopRightParamName = ParamsType.resistanceRatio.ToString();
                                // Resistance, elastic and both speed defaults are narrowed to
                                // float before being stored; the two force values are stored as
                                // read.
                                userData.resistanceRatio = (float)item.defaultVal;
                                userData.TopRightUnit100g = unitEQ;
                                break;
                            case ParamsType.elasticRatio:
                                UserData.ElasticUsed = true;
                                userData.TopRightEnable = true;
                                userData.TopRightUnitButtonEnable = false;
                                userData.TopRightValueButtonEnable = true;
                                userData.TopRightParamName = ParamsType.elasticRatio.ToString();
                                userData.elasticRatio = (float)item.defaultVal;
                                userData.TopRightUnit100g = unitEQ;
                                break;
                            case ParamsType.powerOut:
                                UserData.PowerOutUsed = true;
                                userData.TopRightEnable = true;
                                userData.TopRightUnitButtonEnable = true;
                                userData.TopRightValueButtonEnable = true;
                                userData.TopRightParamName = ParamsType.powerOut.ToString();
                                userData.powerOut = item.defaultVal;
                                userData.TopRightUnit100g = unitEQ;
                                break;
                            case ParamsType.powerIn:
                                UserData.PowerInUsed = true;
                                userData.TopLeftEnable = true;
                                userData.TopLeftUnitButtonEnable = true;
                                userData.TopLeftValueButtonEnable = true;
                                userData.TopLeftParamName = ParamsType.powerIn.ToString();
                                userData.powerIn = item.defaultVal;
                                userData.TopLeftUnit100g = unitEQ;
                                break;
                            case ParamsType.speedIn:
                                UserData.SpeedInUsed = true;
                                userData.BottomLeftEnable = true;
                                userData.BottomLeftUnitButtonEnable = false;
                                userData.BottomLeftValueButtonEnable = true;
                                userData.BottomLeftParamName = ParamsType.speedIn.ToString();
                                userData.speedIn = (float)item.defaultVal;
                                userData.BottomLeftUnit100g = unitEQ;
                                break;
                            case ParamsType.speedOut:
                                UserData.SpeedOutUsed = true;
                                userData.BottomRightEnable = true;
                                userData.BottomRightUnitButtonEnable = false;
                                userData.BottomRightValueButtonEnable = true;
                                userData.BottomRightParamName = ParamsType.speedOut.ToString();
                                userData.speedOut = (float)item.defaultVal;
                                userData.BottomRightUnit100g = unitEQ;
                                break;

                        }
                    }
                    //default value
                    if (list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.resistanceRatio.ToString()) == -1
                && list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.elasticRatio.ToString()) == -1
                    && list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.powerOut.ToString()) == -1
                    )
                    {
                        // No top-right parameter at all: the slot is disabled and shows "--".
                        userData.TopRightEnable = false;
                        userData.TopRightUnitButtonEnable = false;
                        userData.TopRightValueButtonEnable = false;
                        userData.TopRightValue = "--";
                    }

                    // && binds tighter than ||, so this runs when resistanceRatio is present, or
                    // when elasticRatio is present without powerOut. The value buttons are enabled
                    // and the unit button stays off.
                    if (list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.resistanceRatio.ToString()) > -1
                        || list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.elasticRatio.ToString()) > -1
                            && list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.powerOut.ToString()) == -1
                        )
                    {
                        userData.TopRightEnable = true;
                        userData.TopRightUnitButtonEnable = false;
                        userData.TopRightValueButtonEnable = true;

                    }
                    // With powerOut as the only top-right parameter, the unit button is enabled as
                    // well.
                    if (list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.resistanceRatio.ToString()) == -1
                        && list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.elasticRatio.ToString()) == -1
                            && list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.powerOut.ToString()) > -1
                        )
                    {
                        userData.TopRightEnable = true;
                        userData.TopRightUnitButtonEnable = true;
                        userData.TopRightValueButtonEnable = true;

                    }
                    // Each bottom or left slot with no parameter in this mode is disabled and
                    // shows "--".
                    if (list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.powerIn.ToString()) == -1)
                    {
                        userData.TopLeftEnable = false;
                        userData.TopLeftUnitButtonEnable = false;
                        userData.TopLeftValueButtonEnable = false;
                        userData.TopLeftValue = "--";
                    }

                    if (list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.speedIn.ToString()) == -1)
                    {
                        userData.BottomLeftEnable = false;
                        userData.BottomLeftUnitButtonEnable = false;
                        userData.BottomLeftValueButtonEnable = false;
                        userData.BottomLeftValue = "--";
                    }

                    if (list.panel.FindIndex((Uti.Panel a) => a.title == ParamsType.speedOut.ToString()) == -1)
                    {
                        userData.BottomRightEnable = false;
                        userData.BottomRightUnitButtonEnable = false;
                        userData.BottomRightValueButtonEnable = false;
                        userData.BottomRightValue = "--";
                    }
                }
          

        }

        /// <summary>
        /// The handler is removed before it is added, so repeated clicks still leave exactly one
        /// subscription.
        /// </summary>
        public ICommand SystemUpdateCmd
        {
            get
            {
                return new DelegateCommand(o =>
                {
                    AutoUpdater.Start(Properties.Settings.Default.UpdateUrl);

                    AutoUpdater.CheckForUpdateEvent -= AutoUpdater_CheckForUpdateEvent;
                    AutoUpdater.CheckForUpdateEvent += AutoUpdater_CheckForUpdateEvent;
                }
                  );
            }
        }

        /// <summary>
        /// The update form opens only when the check finished without error and reports an update;
        /// otherwise nothing is shown.
        /// </summary>
        private void AutoUpdater_CheckForUpdateEvent(UpdateInfoEventArgs args)
        {
            if (args.Error == null)
            {
                if (args.IsUpdateAvailable)
                {
                    AutoUpdater.ShowUpdateForm(args);
                }
            }
        }

        /// <summary>
        /// Saves the current page, title type, page state and unit so ExitSystemSetting can restore
        /// them after the settings view closes.
        /// </summary>
        public ICommand SystemSetting
        {
            get
            {
                return new DelegateCommand((obj) =>
                {
                    SavedLastUsedPages.Push(UserContent);
                    lastType = SelectedPageType;
                    lastPage = CurrPage;
                    lastUnit = UserData.Settings.PowerUnit;
                    SelectedPageType = MainViewTitleType.Setting;
                    CurrPage = FormPageActive.SystemSetting;
                    //获取设置参数
                    UpdateSystemSettingFromHttp();
                    // The fetch is not awaited, so the settings view opens at once.
                    // UserData.Settings is replaced when a successful response arrives, after the
                    // view is shown.
                    UCSystemSettingView uCSystemSettingView = new UCSystemSettingView();
                    // The settings view binds straight to this view model's properties and
                    // commands.
                    uCSystemSettingView.DataContext = this;

                    UserContent = uCSystemSettingView;
                }
                  );
            }
        }

        private async void UpdateSystemSettingFromHttp()
        {
            SystemSettingDataType settingData = new SystemSettingDataType();
            // Only runs for logged-in users. A successful reply replaces DeviceInfo, Settings and
            // HttpApiSettings with the objects from the response, so anything holding the old
            // objects keeps their old values; a failed one leaves them as they are.
            if (UserData.DeviceInfo.LoginUserID > 0)
            {
                settingData.DeviceInfo = UserData.DeviceInfo;
                SystemSettingDataType retSettingData = await HttpAction.HttpGetSystemDetail(settingData, Settings.Default.ApiUrl);
                ToolClass.printDebugMessage(string.Format("UpdateSystemSettigFromHttp {0}:{1}", retSettingData.Result, retSettingData.SystemSettingsModel.ToString()));
                if (!retSettingData.Result) return;
                UserData.DeviceInfo = retSettingData.DeviceInfo;
                UserData.Settings = retSettingData.SystemSettingsModel;
                UserData.HttpApiSettings = retSettingData.SettingApiData;
            }
        }

        /// <summary>
        /// Posts HttpApiSettings, DeviceInfo and Settings to the API and waits for the reply, which
        /// is not inspected. The saved page, page state and title are then restored, whatever the
        /// result.
        /// </summary>
        public ICommand ExitSystemSetting
        {
            get
            {
                return new DelegateCommand(async obj =>
                {
                    SystemSettingDataType setData = new SystemSettingDataType();
                    setData.SettingApiData = UserData.HttpApiSettings; //包含 deviceinfo 和systemsetting
                    setData.DeviceInfo = UserData.DeviceInfo;
                    setData.SystemSettingsModel = UserData.Settings;

                    SystemSettingDataType SystemSettingDataType = await HttpAction.HttpSetSystemDetail(setData, Settings.Default.ApiUrl);
                    UserContent = SavedLastUsedPages.Pop();
                    CurrPage = lastPage;
                    SelectedPageType = lastType;
                }
                );
            }
        }
    }
}

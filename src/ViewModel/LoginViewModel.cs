/*
 * Drives the login screen. It shows a QR code carrying a scan id from the server, polls the server
 * every second for the login result, and leaves the screen on success or through guest login. The
 * constructor draws a placeholder code and starts a repeating one-second timer. Each tick shows
 * the notice when there is no scan id or the expiry check fails, and otherwise asks HttpAction for
 * the result; the first tick also requests a real scan id. EnterTraining stops the timer, sends
 * the settings onward and sets DialogResult.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;
using ZXing;
using ZXing.Common;

namespace WinPadTrainingApp.ViewModel
{
    public class LoginViewModel : ViewModelBase
    {
        #region parems define
        private const string No_Wifi = "NO_WIFI";
        /// <summary>
        /// JSON text encoded in the QR image; UpdateScanID rebuilds it from the server's scan id
        /// and status, and keeps it unchanged when a request fails.
        /// </summary>
        private string Qr_Info = "{\"status\":\"NO_WIFI\"}";
        private UserSettingsDataModel UserData;
        /// <summary>
        /// Stays -1 until a scan id above 0 is received; while it is 0 or below, ticks only show
        /// the notice.
        /// </summary>
        private int ScanId = -1;
        private bool loginResult = false;
        /// <summary>
        /// 授权状态
        /// </summary>
        private string Status = "";
        private bool firstAutoUpdate = true;
        /// <summary>
        /// Set to a day in the past in the constructor, and replaced by the server's expiry time
        /// when a scan id arrives.
        /// </summary>
        private DateTime expiresTime = DateTime.MinValue;
        /// <summary>
        /// A System.Timers.Timer, so Elapsed runs on a thread-pool thread rather than the UI
        /// thread.
        /// </summary>
        Timer timer = new Timer();

        #region Notice Define
        private bool qrcodeNoticeVisibility;

        public bool QrcodeNoticeVisibility
        {
            get
            {
                return qrcodeNoticeVisibility;
            }

            set
            {
                qrcodeNoticeVisibility = value;
                RaisePropertyChanged(() => QrcodeNoticeVisibility);
            }
        }
        #endregion

        private string qrCodePath;

        public string QrCodePath
        {
            get
            {
                return qrCodePath;
            }

            set
            {
                qrCodePath = value;
                RaisePropertyChanged(() => QrCodePath);
            }
        }
        #endregion

        #region fill property

        private string langName;
        public string LangName { get => langName; set { langName = value; RaisePropertyChanged(() => LangName); } }


        private bool formShow;

        public bool FormShow
        {
            get
            {
                return formShow;
            }
            set
            {
                formShow = value;
                RaisePropertyChanged(() => FormShow);
            }
        }
        #endregion
        #region update qrcode

        private RelayCommand updateQrCode;
        public RelayCommand UpdateQrCode
        {
            get
            {
                if (updateQrCode == null)
                    updateQrCode = new RelayCommand(() => ExcuteUpdateQrCode());
                return updateQrCode;
            }//end get
            set
            {
                updateQrCode = value;
            }//end set
        }//end property

        private void ExcuteUpdateQrCode()
        {
            // Only a missing or expired scan id leads to a new request; invoking the command while
            // a valid code is shown does nothing.
            if (QrcodeNoticeVisibility == true)
            {
                // Started on the UI thread, so the await resumes there and QrCodePath is set on
                // it.
                DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                {
                    QrCodePath = await UpdateScanID(false);
                });
            }//end if
        }//end method
        #endregion

        #region login commands
        private bool? dialogResult;
        public bool? DialogResult
        {
            get
            {
                return dialogResult;
            }
            set
            {
                dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }//end property

        public ICommand GuestLogin
        {
            get
            {
                return new DelegateCommand((object obj) =>
                {
                    EnterTraining();
                });
            }//end get
        }//end
        private void EnterTraining()
        {
            timer.Stop();
            // Other code receives the shared UserSettingsDataModel under "Messenge_EnterMain"
            // before DialogResult is raised.
            Messenger.Default.Send(UserData, "Messenge_EnterMain");
            DialogResult = true;
        }
        private RelayCommand<string> changeLangCmd;
        public RelayCommand<string> ChangeLangCmd
        {
            get
            {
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
            ChangeLang.DoChangeLang(arg);//变更语言
        }//end method
        #endregion login commands

        public LoginViewModel()
        {
            DispatcherHelper.Initialize();
            // UpdateScanID(true) makes no request and encodes the default NO_WIFI status. The task
            // is not awaited, so QrCodePath is set from a pool thread, possibly after the
            // constructor returns.
            Task.Run(async () =>
            {
                var _path = QrCodePath = await UpdateScanID(true);
                return _path;
            });

            #region 处理登录返回的相应
            UserData = UserSettingsDataModel.Instance;
            expiresTime = DateTime.Now.AddDays(-1);
            timer.Elapsed += Timer_Elapsed;
            // With AutoReset, ticks repeat until EnterTraining stops the timer; a tick still
            // waiting on the HTTP call does not delay the next one.
            timer.Interval = 1000;
            timer.AutoReset = true;
            timer.Enabled = true;
            timer.Start();
            #endregion end change
        }//end ctor

        private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //更新用户扫描二维码登录状态*****/
            if (ScanId <= 0 || ToolClass.TimeDiff(expiresTime) > 1000)
            {
                // Shown when there is no scan id yet or the helper's time difference from
                // expiresTime exceeds 1000; in that case no login result is requested.
                QrcodeNoticeVisibility = true;
            }
            else
            {
                GetLoginResultDataType getScanIdDataType = new GetLoginResultDataType();
                this.QrcodeNoticeVisibility = false;
                getScanIdDataType.DeviceInfo = UserData.DeviceInfo;
                getScanIdDataType.SystemSettings = UserData.Settings;
                if (ScanId > 0)
                {
                    getScanIdDataType.ScanId = this.ScanId;
                    // The reply replaces DeviceInfo and SystemSettings in the shared UserData on
                    // every poll, whether or not login succeeded.
                    GetLoginResultDataType retData = await HttpAction.HttpGetLoginResult(getScanIdDataType, Properties.Settings.Default.ApiUrl);
                    loginResult = retData.Result;
                    UserData.DeviceInfo = retData.DeviceInfo;
                    UserData.Settings = retData.SystemSettings;
                    if (loginResult == true)
                    {
                        // EnterTraining changes a bound property, so it runs on the UI thread. It
                        // stops the timer, so a later overlapping tick that also sees true does not
                        // enter again.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            if (timer.Enabled)
                                EnterTraining();
                        });
                    }//end if
                }
            }//end 

            //开机后，首次自动更新ScanID
            if (firstAutoUpdate == true)
            {
                ToolClass.printDebugMessage("开机首次自动更新ScanID");
                // On the first tick ScanId is still -1, so the notice has just been set and this
                // call requests the first real scan id.
                ExcuteUpdateQrCode();
                // Cleared after the call, so later ticks never call ExcuteUpdateQrCode; after this
                // only the UpdateQrCode command requests new ids.
                firstAutoUpdate = false;
                ToolClass.printDebugMessage("开机首次自动更新ScanID,结束。expiresTime:" + expiresTime.ToString());
            }
            //end if
        }//end method
        #region 从HTTP请求获取ScanID后生成二维码

        /// <summary>
        /// 创建二维码
        /// </summary>
        private async Task<string> UpdateScanID(bool isFisrtOpen)
        {
            if (isFisrtOpen == true) { return CreateQrCode(Qr_Info); }//如果是第一次初始化，则直接使用默认的状态码

            GetScanIdDataType data = new GetScanIdDataType();
            GetScanIdDataType ret = await HttpAction.HttpGetScanId(data, Properties.Settings.Default.ApiUrl);
            // A failed request or a scan id of 0 or less leaves ScanId, Status, expiresTime and
            // Qr_Info unchanged, so the previous text is encoded again.
            if (ret.Result == true && ret.ScanId > 0)
            {
                this.ScanId = ret.ScanId;
                this.Status = ret.Status;
                expiresTime = ret.ExpiresTime;
                // For example, scan id 42 with status text s gives {"scanId":42,"status":"s"}.
                this.Qr_Info = "{\"scanId\":" + ScanId + ",\"status\":\"" + this.Status + "\"}";
            }
            return CreateQrCode(Qr_Info);
        }//end method

        /// <summary>
        /// 写链接字符串生成二维码,生成二维码路径
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private string CreateQrCode(string message)
        {
            BarcodeWriter writer = new BarcodeWriter();
            EncodingOptions options = new EncodingOptions()
            {
                Width = 380,
                Height = 380,
                Margin = 0
            };
            writer.Options = options;
            writer.Format = BarcodeFormat.QR_CODE;
            var bmp = writer.Write(message);
            string tempQrCodePath = Environment.CurrentDirectory + @"\Static\temp\";
            WinPadTrainingApp.Uti.ToolClass.CheckFolderExist(tempQrCodePath);
            // Each call writes a new PNG with a GUID name under Static\temp in the current
            // directory; the bitmap is disposed once it is saved.
            string QrPath = tempQrCodePath + Guid.NewGuid().ToString() + ".png";
            bmp.Save(QrPath);
            bmp.Dispose();
            return QrPath;
        }//end method
        #endregion end 生成二维码
    }//end class
}//end namespace

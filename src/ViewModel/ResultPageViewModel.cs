/*
 * Backs the training result page: resultData and UserData are read from the static Instance
 * properties of their models in the constructor, and ResultCmd sends each string command parameter
 * to DoResultCmd. SaveData and DeleteData build a summary from ResultData and either close the
 * device's training plan over HTTP and broadcast a refresh message, or, for SaveData alone, store
 * the data locally. Those two cases and Close end by setting DialogResult to true. The two print
 * cases instead open a modal print window and leave DialogResult untouched.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Windows;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.DAL;
using WinPadTrainingApp.Uti;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls;
using System.Windows.Threading;
using WinPadTrainingApp.View;
using GalaSoft.MvvmLight.Messaging;

namespace WinPadTrainingApp.ViewModel
{
    public class ResultPageViewModel : ObservableObject
    {

        private UserSettingsDataModel UserData;

        private UserTrainingResultModel resultData;
        private List<ShowSummaryItem> showSummaryItems = new List<ShowSummaryItem>();

        public UserTrainingResultModel ResultData
        {
            get { return resultData; }
            set
            {
                resultData = value;
                RaisePropertyChanged(() => ResultData);
            }
        }

        public List<ShowSummaryItem> ShowSummaryItems
        {
            get { return showSummaryItems; }
            set
            {
                showSummaryItems = value;
                RaisePropertyChanged(() => ShowSummaryItems);
            }
        }

        /// <summary>
        /// Nullable so it starts as null; it is raised by its string name, so renaming the property
        /// also means changing that string.
        /// </summary>
        private Boolean? dialogResult;

        public Boolean? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        private RelayCommand<string> resultCmd;

        public RelayCommand<string> ResultCmd
        {
            // Created on first read and reused; the lambda passes the command parameter through
            // unchanged as the case key.
            get { return resultCmd ?? (resultCmd = new RelayCommand<string>(o => DoResultCmd(o))); }
            set { resultCmd = value; }
        }




        public ResultPageViewModel()
        {
            resultData = UserTrainingResultModel.Instance;
            UserData = UserSettingsDataModel.Instance;
        }

        private void DoResultCmd(string param)
        {
            // Made only by the two print cases, which show it.
            PrintConfigView printConfigView;
            // Built before the switch so both print cases can use it; only PauseClosePrint fills
            // RealTimeData.
            PrintConfigViewModel printConfigViewModel = new PrintConfigViewModel();
            TrainingResultSummaryData summaryData;
            switch (param)
            {
                case "SaveData":

                    // The out summary is needed on both branches below, either as the plan-close
                    // payload or for the local save.
                    DAL_TrainingHistoryData.GenSummaryResultData(ResultData, out summaryData);

                    // With a PlanID above zero, for example 3, the summary goes to the server at
                    // the configured ApiUrl. Recipients registered for a Boolean with the
                    // "RefrushTrainingPlan" token then get true, and no local save happens.
                    if (UserData.DeviceInfo.PlanID > 0)
                    {
                        HttpAction.HttpTrainingPlanClose(UserData.DeviceInfo, summaryData, Properties.Settings.Default.ApiUrl);
                        Messenger.Default.Send<Boolean>(true, "RefrushTrainingPlan");
                    }
                    else
                    {
                        DAL_TrainingHistoryData.SaveTrainingData(ResultData, summaryData);
                    }

                    DialogResult = true;
                    
                    break;
                // Same as SaveData except nothing is stored locally when there is no plan.
                case "DeleteData":

                    DAL_TrainingHistoryData.GenSummaryResultData(ResultData, out summaryData);

                    if (UserData.DeviceInfo.PlanID > 0)
                    {
                        HttpAction.HttpTrainingPlanClose(UserData.DeviceInfo, summaryData, Properties.Settings.Default.ApiUrl);
                        Messenger.Default.Send<Boolean>(true, "RefrushTrainingPlan");
                    }

                    DialogResult = true;

                    break;
                case "Close":
                    DialogResult = true;
                    break;

                case "PauseClosePrint":

                    // The data comes from UserData.TrainingResult, not from ResultData.
                    printConfigViewModel.RealTimeData = UserData.TrainingResult.RealTimeDatas;
                    printConfigView = new PrintConfigView();
                    printConfigView.DataContext = printConfigViewModel;

                    printConfigView.Topmost = true;
                    printConfigView.ShowInTaskbar = false;
                    // Blocks until the print window closes, and the result page stays open
                    // afterwards.
                    printConfigView.ShowDialog();
                   
                    break;
                case "HistoryPrint":

                    printConfigView = new PrintConfigView();
                    printConfigView.DataContext = printConfigViewModel;

                    printConfigView.Topmost = true;
                    printConfigView.ShowInTaskbar = false;
                    printConfigView.ShowDialog();
                    
                    break;

                // Any other value, including null, does nothing.
                default:
                    break;
            }
        }

        public void DoPrint()
        {
        }



    }
}

/*
 * Holds the training history list and opens a modal detail window for one record. InitShowData
 * fills ListDatas from DAL_TrainingHistoryData. DetailCmd converts a TrainingResultSummaryData
 * into display items and shows them in a TrainingResultView.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WinPadTrainingApp.DAL;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.View;

namespace WinPadTrainingApp.ViewModel
{
    public class HistoryViewModel : ViewModelBase
    {
        private ObservableCollection<TrainingHistoryModel> listDatas;

        public HistoryViewModel()
        {
            // Local history is read here only when IsInDesignMode is true; otherwise ListDatas
            // stays unset until it is assigned from outside.
            if (IsInDesignMode)
            {
                InitShowData();
            }
        }//end constructo

        /// <summary>
        /// Replacing the collection raises a change notification; additions and removals inside it
        /// are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<TrainingHistoryModel> ListDatas { get => listDatas; set { listDatas = value; RaisePropertyChanged(() => ListDatas); } }

        private void InitShowData()
        {
            ObservableCollection<TrainingHistoryModel> listData = DAL_TrainingHistoryData.GetHistorySummaryResultDataFromLocal(0);//读取本地历史记录数据
            ListDatas = listData;
        }//end method

        private RelayCommand<TrainingResultSummaryData> detailCmd;
        public RelayCommand<TrainingResultSummaryData> DetailCmd
        {
            get
            {
                // Created on first read and reused afterwards; the setter can replace it.
                if (detailCmd == null)
                    detailCmd = new RelayCommand<TrainingResultSummaryData>((TrainingResultSummaryData obj) => ExcuteShowDetailCommand(obj));
                return detailCmd;
            }//end get
            set
            {
                detailCmd = value;
            }//end set
        }//end property

        private void ExcuteShowDetailCommand(TrainingResultSummaryData data)
        {
            List<ShowSummaryItem> displayList = SummaryTypeConvert.DbDataToShow(data);
            TrainingResultView resultView = new TrainingResultView();
            resultView.PageType = ResultPageType.PausePage;
            ResultPageViewModel viewModel = new ResultPageViewModel();
            viewModel.ShowSummaryItems = displayList;
            resultView.DataContext = viewModel;
            resultView.ShowInTaskbar = false;
            resultView.Topmost = true;
            // Blocks until the window closes; the window is topmost and has no taskbar entry, and
            // a fresh ResultPageViewModel holds the converted items.
            resultView.ShowDialog();
        }//end method
    }//end class
}//end namesapce

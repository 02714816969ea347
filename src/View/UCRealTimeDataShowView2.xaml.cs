/*
 * Live readings panel: once InitView is called, it listens on MvvmLight messenger channels and
 * draws dictionaries of eight readings onto a left dashboard, a right dashboard and six slots
 * (Pos1 to Pos6). Two parallel lists map positions 0–7 to a title resource key and a data key, and
 * tapping a slot swaps that slot's entries with position 1 in both lists. Per-key maxima are kept
 * by absolute value, cleared on a rising signal and drawn when a pull ends. Strength is converted
 * with KgToLb when PowerUnit is false. All UI work is marshalled onto the dispatcher because the
 * messages can arrive on other threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Messaging;
using WinPadTrainingApp.Uti;


namespace WinPadTrainingApp.View
{
    /// <summary>
    /// UCRealTimeDataShowView2.xaml 的交互逻辑
    /// </summary>
    public partial class UCRealTimeDataShowView2 : UserControl
    {
        List<string> ResourceTitleKeyList = new List<string>(); //每盘对应的Key 0=power 1=strength 2-7
        List<string> ValueKeyList = new List<string>(); //每盘数据对应的Key 0-7
        /// <summary>
        /// Latest packet as received. After a live refresh its strength entry holds pounds, because
        /// UpdateData converts in place.
        /// </summary>
        Dictionary<string, double> lastData = new Dictionary<string, double>();
        /// <summary>
        /// Running maxima per key. Each entry keeps the signed value with the largest magnitude, so
        /// a previous 3 is replaced by -5.
        /// </summary>
        Dictionary<string, double> lastMaxData = new Dictionary<string, double>();
        /// <summary>
        /// Tracks which list position currently holds the strength title key, so that a unit change
        /// rewrites the right title.
        /// </summary>
        int StrengthUsingIndex = 1;
        /// <summary>
        /// Time of the last screen refresh. It starts at construction time, so the first live
        /// refresh waits until the 500 threshold passes after creation.
        /// </summary>
        private DateTime RtDataUpdate = DateTime.Now;


        public UCRealTimeDataShowView2()
        {
            InitializeComponent();


        }

        /// <summary>
        /// Must run on the UI thread, because DispatcherHelper.Initialize captures the current
        /// dispatcher for CheckBeginInvokeOnUI. Each further call registers the handlers again and
        /// appends eight more keys to each list.
        /// </summary>
        public void InitView(bool unit)
        {
            PowerUnit = unit;
            DispatcherHelper.Initialize();
            Messenger.Default.Register<bool>(this, "Messenge_PowerUnitChange", PowerUnitChange); //单位改变
            Messenger.Default.Register<bool>(this, "OnePullEnd", DoShowMaxVaule);
            Messenger.Default.Register<bool>(this, "Messenge_RisingSigle", DoRisingSigle);      
            Messenger.Default.Register<Dictionary<string, double>>(this, "Messenge_RealTimeData", RealTimeDataChange);
           // Title keys are ordered so that index 0 is the left dashboard, 1 is the right
           // dashboard and 2–7 are Pos1 to Pos6. ValueKeyList below uses the same order.
           ResourceTitleKeyList.Add("param_power");
                if(PowerUnit) ResourceTitleKeyList.Add("param_strength"); else ResourceTitleKeyList.Add("param_strength_lb");
                ResourceTitleKeyList.Add("param_movement");
                ResourceTitleKeyList.Add("param_speed");
                ResourceTitleKeyList.Add("param_rfd");
                ResourceTitleKeyList.Add("param_energy");
                ResourceTitleKeyList.Add("param_count");
                ResourceTitleKeyList.Add("param_time");

            RightDashBoardTitle = "功率(W)";
            Messenger.Default.Register<int>(this, "UserMouseDown", ChangeView);
            ValueKeyList.Add(paramValueKey.power.ToString());
            ValueKeyList.Add(paramValueKey.strength.ToString());
            ValueKeyList.Add(paramValueKey.movement.ToString());
            ValueKeyList.Add(paramValueKey.speed.ToString());
            ValueKeyList.Add(paramValueKey.rfd.ToString());
            ValueKeyList.Add(paramValueKey.energy.ToString());
            ValueKeyList.Add(paramValueKey.count.ToString());
            ValueKeyList.Add(paramValueKey.time.ToString());

            InitViewShow();
        }


        void PowerUnitChange(bool b)　//单位改变
        {          
            // Invoke is synchronous, so the sending thread waits until the title and value redraw
            // has finished.
            this.Dispatcher.Invoke((Action)(()=>  //必须用Dispatcher.Invoke 否则是用GalaSoft.MvvmLight.Threading 会阻塞UI
            {
                PowerUnit = b ;
                ChangeStrengthUnitTitle(b);
            }));

        }


 

        //单位(true=N,false=lb)
        public bool PowerUnit
        {
            get { return (bool)GetValue(PowerUnitProperty); }
            set { SetValue(PowerUnitProperty, value); }
        }

  

        /// <summary>
        /// Defaults to true until InitView assigns the value passed by the caller.
        /// </summary>
        public static readonly DependencyProperty PowerUnitProperty =
            DependencyProperty.Register("PowerUnit", typeof(bool), typeof(UCRealTimeDataShowView2), new UIPropertyMetadata(true));
          

        public string RightDashBoardTitle
        {
            get { return (string)GetValue(RightDashBoardTitleValueProperty); }
            set { SetValue(RightDashBoardTitleValueProperty, value); }
        }


        public static readonly DependencyProperty RightDashBoardTitleValueProperty =
            DependencyProperty.Register("RightDashBoardTitle", typeof(string), typeof(UCRealTimeDataShowView2), new UIPropertyMetadata("功率(W)"));

 


        public static readonly DependencyProperty RTDatasProperty =
            DependencyProperty.Register("RTDatas", typeof(Dictionary<string, double>), typeof(UCRealTimeDataShowView2));

        public Dictionary<string,double> RTDatas
        {
            get { return (Dictionary<string,double>)GetValue(RTDatasProperty); }
            set { SetValue(RTDatasProperty , value ); }
        }



        void RealTimeDataChange(Dictionary<string, double > datas)
        {
            // Runs on the UI thread, so lastData and lastMaxData are only touched there, as they
            // are in the other handlers.
            DispatcherHelper.CheckBeginInvokeOnUI(()=>
            {
                lastData = datas; //存下来另外线程取数据时候可以取
                 // The first packet after a clear becomes the maxima dictionary itself rather than
                 // a copy, and that packet is not drawn.
                 if (lastMaxData.Count <= 0)
                    {
                        lastMaxData = datas;

                    }
                    else
                    {
                        foreach (var item in lastData)
                        {
                            // Indexing lastMaxData throws KeyNotFoundException if a packet carries
                            // a key that the first packet lacked.
                            if (Math.Abs(item.Value) > Math.Abs(lastMaxData[item.Key])) lastMaxData[item.Key] = item.Value;
                        }
                       
                        // Redraws only when ToolClass.TimeDiff since the last refresh exceeds 500,
                        // while the maxima are still updated for every packet.
                        if (ToolClass.TimeDiff(RtDataUpdate) > 500)
                        {
                            RtDataUpdate = DateTime.Now;
                            UpdateData(datas);      //刷新界面实时数据
                        }
                    }
            }
          
            ); 
        }


        ////初始化界面上显示的数据
        void InitViewShow()
        {
                // Index 0 is skipped, so the left dashboard's title is never set here. Titles are
                // looked up as application resources by key.
                RightDashBoardTitle = (string)Application.Current.Resources[ResourceTitleKeyList[1]];                
                Pos1.UCTitle = (string)Application.Current.Resources[ResourceTitleKeyList[2]];
                Pos2.UCTitle = (string)Application.Current.Resources[ResourceTitleKeyList[3]];
                Pos3.UCTitle = (string)Application.Current.Resources[ResourceTitleKeyList[4]];
                Pos4.UCTitle = (string)Application.Current.Resources[ResourceTitleKeyList[5]];
                Pos5.UCTitle = (string)Application.Current.Resources[ResourceTitleKeyList[6]];
                Pos6.UCTitle = (string)Application.Current.Resources[ResourceTitleKeyList[7]];
          
        }

        //改变界面
        void ChangeView(int posLocation)
        {
            // Example: with strength at position 1, tapping 3 moves strength to 3 and shows speed
            // on the right. Tapping 3 again swaps them back and resets the index to 1. Tapping
            // another slot meanwhile swaps that slot with position 1 and leaves strength at 3.
            if(StrengthUsingIndex == 1 && posLocation > 1)
            {
                StrengthUsingIndex = posLocation; 
            }else if( StrengthUsingIndex > 1 && posLocation == StrengthUsingIndex)
            {
                StrengthUsingIndex = 1;
            }

            // posLocation indexes both lists. Values 2–7 are Pos1 to Pos6, and a value outside 0–7
            // throws.
            var tempStr1 = ResourceTitleKeyList[posLocation];
            var iniStr = ResourceTitleKeyList[1];
            ResourceTitleKeyList[1] = tempStr1;
            ResourceTitleKeyList[posLocation] = iniStr;

            var tempStr2= ValueKeyList[1];
            var iniStr2= ValueKeyList[posLocation];
            ValueKeyList[1] = iniStr2;
            ValueKeyList[posLocation] = tempStr2;

            InitViewShow();
            // Redraws from a copy of the maxima, which are kept as received, so strength is
            // converted like live data and the stored maxima stay unconverted.
            UpdateData(new Dictionary<string, double>(lastMaxData));
           
        }

        void ChangeStrengthUnitTitle(bool powerUnit) //应用权限单位后要更改标题显示
        {
            // Rewrites only the position that holds strength, then redraws the titles.
            if (powerUnit)
                ResourceTitleKeyList[StrengthUsingIndex] = "param_strength";
            else
                ResourceTitleKeyList[StrengthUsingIndex] = "param_strength_lb";
            InitViewShow();
            // lastData is replayed with fromDeviceUpdate false so that the strength conversion is
            // not applied a second time.
            UpdateData(lastData, false);
        }

        //刷新界面数据
        void UpdateData(Dictionary<string, double> dictValue,bool fromDeviceUpdate = true)
        {
            // Any dictionary that is null or does not have exactly eight entries is ignored, and a
            // missing data key throws KeyNotFoundException.
            if (dictValue != null && dictValue.Count == 8)
            {
                string strengthKey = paramValueKey.strength.ToString();
                // Converts in place, so the caller's dictionary, lastData included, holds pounds
                // afterwards. Replays of lastData pass false to skip this; the maxima are passed
                // as a copy.
                if (PowerUnit == false && fromDeviceUpdate) dictValue[strengthKey] = ToolClass.KgToLb(dictValue[strengthKey]);        
                // Each display reads the data key at its position, so after a swap in ChangeView
                // the same dictionary lands on different controls.
                RightDashBoard.CurrentValue  = dictValue[ValueKeyList[1]];
                LeftDashBoard.CurrentValue = dictValue[ValueKeyList[0]];
                Pos1.CurrentValue = dictValue[ValueKeyList[2]];
                Pos2.CurrentValue = dictValue[ValueKeyList[3]];
                Pos3.CurrentValue = dictValue[ValueKeyList[4]];
                Pos4.CurrentValue = dictValue[ValueKeyList[5]];
                Pos5.CurrentValue = dictValue[ValueKeyList[6]];
                Pos6.CurrentValue = dictValue[ValueKeyList[7]];
            } 
        }

        private void DoShowMaxVaule(bool IsShow)
        {
            // Ignores IsShow: every pull-end message redraws a copy of the maxima, asynchronously
            // on the UI thread.
            this.Dispatcher.BeginInvoke((Action)(()=>
            {
            UpdateData(new Dictionary<string, double>(lastMaxData));
            }));
        }

        private void DoRisingSigle(bool IsShow)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                // After the clear, the next packet becomes the new maxima baseline.
                lastMaxData.Clear();
            }));
        }

    }
}

/*
 * Shows six training modes on Icon0–Icon5 and lets the user pick one by swapping it into slot 1.
 * ListTrainingModeNames holds, for each slot, a mode key and the resource key of its name.
 * ReShowModeName copies that list onto the icons, with text widths and font sizes chosen by
 * language. A click message carries an icon's slot index: a click on slot 1 enters that mode's
 * training, and a click on any other slot swaps it with slot 1. Language messages redraw the
 * icons, and a stop-training message restores the starting order through Init.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Messaging;
using WinPadTrainingApp.Uti;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// F80ModeSelect.xaml 的交互逻辑
    /// </summary>
    public partial class F80ModeSelect : UserControl
    {
        /// <summary>
        /// Position i is shown on Icon{i}, and position 1 is the slot that starts training. Init
        /// replaces the whole list.
        /// </summary>
        private List<KeyValuePair<int, string>> ListTrainingModeNames;

        public F80ModeSelect()
        {
            this.InitializeComponent();
            Messenger.Default.Register<string>(this, "DoLangChange", ChangeLang);
            Messenger.Default.Register<int>(this, "MessengerModeClick", ChangeIcon);
            Messenger.Default.Register<TrainingMessageType>(this, "Messenge_TrainingMessage", HandleTrainingMessage);
            // Runs after InitializeComponent because ReShowModeName writes to the Icon fields that
            // it creates.
            Init();
        }

        void HandleTrainingMessage(TrainingMessageType obj)
        {
            switch (obj)
            {
                case TrainingMessageType.DoStartOrPause:
                    break;
                case TrainingMessageType.DoPlay:
                    break;
                case TrainingMessageType.DoReStart:
                    break;
                case TrainingMessageType.StopTraining:
                    // Only a stop message changes anything here: the list is rebuilt, which undoes
                    // every swap made by clicks.
                    Init();
                    break;
                case TrainingMessageType.DoUnpause:
                    break;
                default:
                    break;
            }

        }
        private void Init()
        {
            // Entries are listed by slot, not by key; each name key is "M0" plus key+1, e.g. key 6
            // with "M07_Name".
            ListTrainingModeNames =new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0,"M01_Name"),
                new KeyValuePair<int, string>(1, "M02_Name"),
                new KeyValuePair<int, string>(6, "M07_Name"),
                new KeyValuePair<int, string>(4, "M05_Name"),
                new KeyValuePair<int, string>(3, "M04_Name"),
                new KeyValuePair<int, string>(7, "M08_Name"),
            };
            ReShowModeName();
        }
        private void ChangeIcon(int index)
        {
            // index must be 0–5, the list's positions; other values throw. Example: with the
            // starting list, slot 1 holds key 1, so "M02" is sent.
            if (index == 1)
            {
                var modeResName = string.Format("M0{0}", ListTrainingModeNames[1].Key + 1);
                Messenger.Default.Send<string>(modeResName, "Messenge_EnterTraining");
            }
            else
            {
                // KeyValuePair is a struct, so the three assignments swap slot index with slot 1.
                // Example: a click on slot 2 from the start moves key 6 into slot 1 and key 1 into
                // slot 2.
                var tmp = ListTrainingModeNames[index]; //克隆对象
                ListTrainingModeNames[index] = ListTrainingModeNames[1];
                ListTrainingModeNames[1] = tmp;
                ReShowModeName();
            }
        }

        /// <summary>
        /// targetLang is not read; the redraw re-reads names and sizes from the application
        /// resources and shows their current values.
        /// </summary>
        void ChangeLang(string targetLang)
        {
            ReShowModeName();
        }
        private void ReShowModeName()
        {
            // The indexer returns null for a missing resource key, so the icon would get a null
            // name.
            Icon0.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[0].Value];

            Icon1.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[1].Value];

            Icon2.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[2].Value];

            Icon3.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[3].Value];

            Icon4.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[4].Value];

            Icon5.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[5].Value];

            // Slots 0 and 1 use the Big* values and slots 2–5 the Little* values; each cast needs
            // its resource to hold a boxed int.
            var bigzhSize=(int)Application.Current.Resources["BigCircleFontSize_zh"];
            var bigzhSize2 = (int)Application.Current.Resources["BigCircleFontSize_us"];
            var bigzhW = (int)Application.Current.Resources["BigCircleTBWidth3"];
            var bigzhW2 = (int)Application.Current.Resources["BigCircleTBWidth2"];
            var bigzhW3 = (int)Application.Current.Resources["BigCircleTBWidth_us"];

            var littlezhSize = (int)Application.Current.Resources["LittleCircleFontSize_zh"];
            var littlezhSize2 = (int)Application.Current.Resources["LittleCircleFontSize_us"];
            var littlezhW = (int)Application.Current.Resources["LittleCircleTBWidth3"];
            var littlezhW2 = (int)Application.Current.Resources["LittleCircleTBWidth2"];
            var littlezhW3 = (int)Application.Current.Resources["LittleCircleTBWidth_us"];

            string langname = WinPadTrainingApp.Properties.Settings.Default.UsedLang;
            // Swaps only move entries, so exactly one slot holds key 0 and exactly one icon is
            // marked.
            Icon0.IsTestModeIcon = ListTrainingModeNames[0].Key == 0;
            Icon1.IsTestModeIcon = ListTrainingModeNames[1].Key == 0;
            Icon2.IsTestModeIcon = ListTrainingModeNames[2].Key == 0;
            Icon3.IsTestModeIcon = ListTrainingModeNames[3].Key == 0;
            Icon4.IsTestModeIcon = ListTrainingModeNames[4].Key == 0;
            Icon5.IsTestModeIcon = ListTrainingModeNames[5].Key == 0;
            // Any UsedLang that contains "zh-cn" in any case takes this branch, where the slot
            // holding key 6 gets the *TBWidth3 width and the others get *TBWidth2. Other languages
            // use the *_us widths and sizes for every slot.
            if (langname.ToLower().Contains("zh-cn"))
            {
                
                Icon0.TBWidth = ListTrainingModeNames[0].Key == 6 ? bigzhW : bigzhW2;
                Icon1.TBWidth = ListTrainingModeNames[1].Key == 6 ? bigzhW : bigzhW2;
                Icon2.TBWidth = ListTrainingModeNames[2].Key == 6 ? littlezhW : littlezhW2;
                Icon3.TBWidth = ListTrainingModeNames[3].Key == 6 ? littlezhW : littlezhW2;
                Icon4.TBWidth = ListTrainingModeNames[4].Key == 6 ? littlezhW : littlezhW2;
                Icon5.TBWidth = ListTrainingModeNames[5].Key == 6 ? littlezhW : littlezhW2;

                Icon0.TextFontSize = bigzhSize;
                Icon1.TextFontSize = bigzhSize;
                Icon2.TextFontSize = littlezhSize;
                Icon3.TextFontSize = littlezhSize;
                Icon4.TextFontSize = littlezhSize;
                Icon5.TextFontSize = littlezhSize;
            }
            else
            {
                Icon0.TBWidth = bigzhW3;
                Icon1.TBWidth = bigzhW3;
                Icon2.TBWidth = littlezhW3;
                Icon3.TBWidth = littlezhW3;
                Icon4.TBWidth = littlezhW3;
                Icon5.TBWidth = littlezhW3;
                Icon0.TextFontSize = bigzhSize2;
                Icon1.TextFontSize = bigzhSize2;
                Icon2.TextFontSize = littlezhSize2;
                Icon3.TextFontSize = littlezhSize2;
                Icon4.TextFontSize = littlezhSize2;
                Icon5.TextFontSize = littlezhSize2;
            }
        }
        
        #region Props

        /// <summary>
        /// It has no initializer, so it is null when ModeDescProperty registers and the default is
        /// null; a later assignment does not change that default.
        /// </summary>
        static string defaultModeDesc;
        public static readonly DependencyProperty ModeDescProperty =
            DependencyProperty.Register("ModeDesc", typeof(string), typeof(F80ModeSelect), new UIPropertyMetadata(defaultModeDesc));
        public string ModeDesc
        {
            get { return (string)GetValue(ModeDescProperty); }
            set { SetValue(ModeDescProperty, value); }
        }
        #endregion
    }
}

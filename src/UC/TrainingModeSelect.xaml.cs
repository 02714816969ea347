/*
 * Shows eight training modes on eight named slot controls, with slot 0 (the gold control) as the
 * current choice, and reacts to three Messenger tokens. ListTrainingModeNames maps each slot to a
 * mode key and a resource name. Init rebuilds the fixed default order, and ReShowModeName copies
 * names, the description, and per-language widths and font sizes from application resources onto
 * the slots. A click on another slot swaps that entry into slot 0, a click on slot 0 announces the
 * mode to enter, and a stop-training message restores the default order.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// TrainingModeSelect.xaml 的交互逻辑
    /// </summary>
    public partial class TrainingModeSelect : UserControl
    {
        /// <summary>
        /// Slot order for the eight mode icons: position i drives one named control (0 gold, 1–3
        /// left1–left3, 4 bottom, 5–7 right1–right3). Key is a mode number from 0 to 7 and Value is
        /// the resource key of its display name. The field is null until Init runs, and
        /// ReShowModeName indexes positions 0 to 7 directly, so the list must hold at least eight
        /// entries.
        /// </summary>
        List<KeyValuePair<int, string>> ListTrainingModeNames = null;
        public string ModeDesc
        {
            get { return (string)GetValue(ModeDescProperty); }
            set { SetValue(ModeDescProperty, value); }
        }

        /// <summary>
        /// The default comes from defaultModeDesc, which is still null when this static initializer
        /// runs, so the property defaults to null; assigning that field later does not change the
        /// registered metadata.
        /// </summary>
        public static readonly DependencyProperty ModeDescProperty =
            DependencyProperty.Register("ModeDesc", typeof(string), typeof(TrainingModeSelect), new UIPropertyMetadata(defaultModeDesc));
        static string defaultModeDesc;
        public TrainingModeSelect()
        {
            InitializeComponent();
            // Each registration is keyed by a token, so only messages sent with that same token
            // reach these handlers.
            Messenger.Default.Register<string>(this, "DoLangChange", ChangeLang);
            Messenger.Default.Register<int>(this, "MessengerModeClick", ChangeIcon);
            Messenger.Default.Register<TrainingMessageType>(this, "Messenge_TrainingMessage", HandleTrainingMessage);
            // Must follow InitializeComponent, since ReShowModeName writes to the named child
            // controls created there.
            Init();
        }

        /// <summary>
        /// Only StopTraining has an effect: it rebuilds the default order, undoing any swaps made
        /// by ChangeIcon, and refreshes the slots; the other message types do nothing.
        /// </summary>
        private void HandleTrainingMessage(TrainingMessageType obj)
        {
            switch (obj)
            {
                case TrainingMessageType.ModeChanged:
                    break;
                case TrainingMessageType.BeginTraining:
                    break;
                case TrainingMessageType.StopTraining:
                    Init();
                    break;
                case TrainingMessageType.PauseTrainingForSetting:
                    break;
                default:
                    break;
            }
        }

        private void Init()
        {
            // A fresh list in the default arrangement, so slot 0 starts on key 1; replacing the
            // whole list rather than reordering the old one discards every earlier swap.
            ListTrainingModeNames = new List<KeyValuePair<int, string>>() {
                  new KeyValuePair<int, string>( 1,"M02_Name")
                , new KeyValuePair<int, string>( 3,"M04_Name")
                , new KeyValuePair<int, string>( 2,"M03_Name")
                , new KeyValuePair<int, string>( 7,"M08_Name")

                , new KeyValuePair<int, string>( 0,"M01_Name")

                , new KeyValuePair<int, string>( 5,"M06_Name")
                , new KeyValuePair<int, string>( 6,"M07_Name")
                , new KeyValuePair<int, string>( 4,"M05_Name")
            };
            ReShowModeName();
        }

        /// <summary>
        /// 点击icon切换训练模式
        /// </summary>
        private void ChangeIcon(int index)
        {
            // index is a slot position, not a mode key. A positive index swaps that slot with slot
            // 0, so the chosen mode moves to the gold control and the former current mode takes
            // its place; zero or a negative index goes to the else branch. An index of 8 or more
            // throws from the list indexer. Example with the default order: ChangeIcon(3) swaps
            // keys 1 and 7, leaving slot 0 on key 7 ("M08_Name") and slot 3 on key 1.
            if (index > 0)
            {//切换指定
                var move_ele = ListTrainingModeNames[index];
                ListTrainingModeNames[index] = ListTrainingModeNames[0];
                ListTrainingModeNames[0] = move_ele;
                ReShowModeName();
            }
            else
            {
                //给index对应的那个值自发发一次索引号过去
                string str_enter_traing = String.Format("M0{0}", ListTrainingModeNames[0].Key + 1);
                // The string is built from slot 0's key plus one, so key 7 gives "M08"; receivers
                // of Messenge_EnterTraining get this code, not the slot index.
                Messenger.Default.Send<string>(str_enter_traing, "Messenge_EnterTraining");
            }
        }

        /// <summary>
        /// 语言切换的时候刷新
        /// </summary>
        private void ChangeLang(string targetLang)
        {
            // targetLang is not used; the refresh rereads display names, the description, sizes
            // and UsedLang from application resources and settings at call time.
            ReShowModeName();
        }

        /// <summary>
        /// 调整icon上显示的训练模式
        /// </summary>
        private void ReShowModeName()
        {
            // The mode code is slot 0's key plus one, from 1 to 8, and selects the description
            // resource "M0{code}_Desc"; for example, key 7 gives "M08_Desc".
            int ModeCode = (ListTrainingModeNames[0].Key + 1);


            // Each slot shows the string resource named by its list entry; the cast throws if the
            // stored resource is not a string.
            gold.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[0].Value];
            left1.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[1].Value];
            left2.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[2].Value];
            left3.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[3].Value];
            bottom.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[4].Value];
            right1.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[5].Value];
            right2.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[6].Value];
            right3.ModeName = (string)Application.Current.Resources[ListTrainingModeNames[7].Value];

            tbModeDesc.Text = (string)Application.Current.Resources[string.Format("M0{0}_Desc", ModeCode)];




            // Every sizing value is unboxed with an int cast, so each key must hold a boxed int,
            // and a double or other type throws InvalidCastException. All thirty are read on every
            // refresh, whichever branch is then used.
            int goldfontsize_zh = (int)Application.Current.Resources["GoldFontSize_zh"];
            int goldfontsize_us = (int)Application.Current.Resources["GoldFontSize_us"];
            int goldtbwidth3 = (int)Application.Current.Resources["GoldTBWidth3"];
            int goldtbwidth2 = (int)Application.Current.Resources["GoldTBWidth2"];
            int goldtbwidth_us = (int)Application.Current.Resources["GoldTBWidth_us"];



            int bottomfontsize_zh = (int)Application.Current.Resources["BottomFontSize_zh"];
            int bottomfontsize_us = (int)Application.Current.Resources["BottomFontSize_us"];
            int bottomtbwidth3 = (int)Application.Current.Resources["BottomTBWidth3"];
            int bottomtbwidth2 = (int)Application.Current.Resources["BottomTBWidth2"];
            int bottomtbwidth_us = (int)Application.Current.Resources["BottomTBWidth_us"];

            int centerfontsize_zh = (int)Application.Current.Resources["CenterFontSize_zh"];
            int centerfontsize_us = (int)Application.Current.Resources["CenterFontSize_us"];
            int centertbwidth3 = (int)Application.Current.Resources["CenterTBWidth3"];
            int centertbwidth2 = (int)Application.Current.Resources["CenterTBWidth2"];
            int centertbwidth_us = (int)Application.Current.Resources["CenterTBWidth_us"];

            // The re_ set is used only when UsedLang contains "re"; otherwise the plain set above
            // applies.
            int re_goldfontsize_zh = (int)Application.Current.Resources["re_GoldFontSize_zh"];
            int re_goldfontsize_us = (int)Application.Current.Resources["re_GoldFontSize_us"];
            int re_goldtbwidth3 = (int)Application.Current.Resources["re_GoldTBWidth3"];
            int re_goldtbwidth2 = (int)Application.Current.Resources["re_GoldTBWidth2"];
            int re_goldtbwidth_us = (int)Application.Current.Resources["re_GoldTBWidth_us"];



            int re_bottomfontsize_zh = (int)Application.Current.Resources["re_BottomFontSize_zh"];
            int re_bottomfontsize_us = (int)Application.Current.Resources["re_BottomFontSize_us"];
            int re_bottomtbwidth3 = (int)Application.Current.Resources["re_BottomTBWidth3"];
            int re_bottomtbwidth2 = (int)Application.Current.Resources["re_BottomTBWidth2"];
            int re_bottomtbwidth_us = (int)Application.Current.Resources["re_BottomTBWidth_us"];

            int re_centerfontsize_zh = (int)Application.Current.Resources["re_CenterFontSize_zh"];
            int re_centerfontsize_us = (int)Application.Current.Resources["re_CenterFontSize_us"];
            int re_centertbwidth3 = (int)Application.Current.Resources["re_CenterTBWidth3"];
            int re_centertbwidth2 = (int)Application.Current.Resources["re_CenterTBWidth2"];
            int re_centertbwidth_us = (int)Application.Current.Resources["re_CenterTBWidth_us"];





            // Matching is by substring on the lowercased setting: "re" is tested first, then
            // "zh-cn" within each branch, and any other value falls to the _us sizes. The setting
            // must be non-null, since ToLower is called on it.
            string usedlang = Properties.Settings.Default.UsedLang;
            if (usedlang.ToLower().Contains("re"))
            {
                if (usedlang.ToLower().Contains("zh-cn"))
                {
                    // With "re" and zh-cn, keys 0, 1, 4, 5 and 6 get the ...3 width and keys 2, 3
                    // and 7 get the ...2 width. Width follows the mode held in each slot, so it
                    // changes after every swap. Gold and bottom use their own values, and the six
                    // side slots share the center values.
                    gold.TBWidth = ((ListTrainingModeNames[0].Key == 0 || ListTrainingModeNames[0].Key == 1 || ListTrainingModeNames[0].Key == 4 || ListTrainingModeNames[0].Key == 5 || ListTrainingModeNames[0].Key == 6) ? re_goldtbwidth3 : re_goldtbwidth2);
                    left1.TBWidth = ((ListTrainingModeNames[1].Key == 0 || ListTrainingModeNames[1].Key == 1 || ListTrainingModeNames[1].Key == 4 || ListTrainingModeNames[1].Key == 5 || ListTrainingModeNames[1].Key == 6) ? re_centertbwidth3 : re_centertbwidth2);
                    left2.TBWidth = ((ListTrainingModeNames[2].Key == 0 || ListTrainingModeNames[2].Key == 1 || ListTrainingModeNames[2].Key == 4 || ListTrainingModeNames[2].Key == 5 || ListTrainingModeNames[2].Key == 6) ? re_centertbwidth3 : re_centertbwidth2);
                    left3.TBWidth = ((ListTrainingModeNames[3].Key == 0 || ListTrainingModeNames[3].Key == 1 || ListTrainingModeNames[3].Key == 4 || ListTrainingModeNames[3].Key == 5 || ListTrainingModeNames[3].Key == 6) ? re_centertbwidth3 : re_centertbwidth2);
                    bottom.TBWidth = ((ListTrainingModeNames[4].Key == 0 || ListTrainingModeNames[4].Key == 1 || ListTrainingModeNames[4].Key == 4 || ListTrainingModeNames[4].Key == 5 || ListTrainingModeNames[4].Key == 6) ? re_bottomtbwidth3 : re_bottomtbwidth2);
                    right1.TBWidth = ((ListTrainingModeNames[5].Key == 0 || ListTrainingModeNames[5].Key == 1 || ListTrainingModeNames[5].Key == 4 || ListTrainingModeNames[5].Key == 5 || ListTrainingModeNames[5].Key == 6) ? re_centertbwidth3 : re_centertbwidth2);
                    right2.TBWidth = ((ListTrainingModeNames[6].Key == 0 || ListTrainingModeNames[6].Key == 1 || ListTrainingModeNames[6].Key == 4 || ListTrainingModeNames[6].Key == 5 || ListTrainingModeNames[6].Key == 6) ? re_centertbwidth3 : re_centertbwidth2);
                    right3.TBWidth = ((ListTrainingModeNames[7].Key == 0 || ListTrainingModeNames[7].Key == 1 || ListTrainingModeNames[7].Key == 4 || ListTrainingModeNames[7].Key == 5 || ListTrainingModeNames[7].Key == 6) ? re_centertbwidth3 : re_centertbwidth2);

                    gold.TextFontSize = re_goldfontsize_zh;
                    left1.TextFontSize = re_centerfontsize_zh;
                    left2.TextFontSize = re_centerfontsize_zh;
                    left3.TextFontSize = re_centerfontsize_zh;
                    bottom.TextFontSize = re_bottomfontsize_zh;
                    right1.TextFontSize = re_centerfontsize_zh;
                    right2.TextFontSize = re_centerfontsize_zh;
                    right3.TextFontSize = re_centerfontsize_zh;
                }
                else
                {
                    // Other languages under "re" use fixed _us widths that do not depend on which
                    // mode sits in a slot.
                    gold.TBWidth = re_goldtbwidth_us;
                    left1.TBWidth = re_centertbwidth_us;
                    left2.TBWidth = re_centertbwidth_us;
                    left3.TBWidth = re_centertbwidth_us;
                    bottom.TBWidth = re_bottomtbwidth_us;
                    right1.TBWidth = re_centertbwidth_us;
                    right2.TBWidth = re_centertbwidth_us;
                    right3.TBWidth = re_centertbwidth_us;

                    gold.TextFontSize = re_goldfontsize_us;
                    left1.TextFontSize = re_centerfontsize_us;
                    left2.TextFontSize = re_centerfontsize_us;
                    left3.TextFontSize = re_centerfontsize_us;
                    bottom.TextFontSize = re_bottomfontsize_us;
                    right1.TextFontSize = re_centerfontsize_us;
                    right2.TextFontSize = re_centerfontsize_us;
                    right3.TextFontSize = re_centerfontsize_us;
                }
            }
            else
            {
                if (usedlang.ToLower().Contains("zh-cn"))
                {
                    // Without "re", zh-cn gives the ...3 width only to key 5, and every other key
                    // gets the ...2 width. Example: after the default Init, slot 5 holds key 5, so
                    // right1 gets centertbwidth3 while gold (key 1) gets goldtbwidth2.
                    gold.TBWidth = (ListTrainingModeNames[0].Key == 5 ? goldtbwidth3 : goldtbwidth2);
                    left1.TBWidth = (ListTrainingModeNames[1].Key == 5 ? centertbwidth3 : centertbwidth2);
                    left2.TBWidth = (ListTrainingModeNames[2].Key == 5 ? centertbwidth3 : centertbwidth2);
                    left3.TBWidth = (ListTrainingModeNames[3].Key == 5 ? centertbwidth3 : centertbwidth2);
                    bottom.TBWidth = (ListTrainingModeNames[4].Key == 5 ? bottomtbwidth3 : bottomtbwidth2);
                    right1.TBWidth = (ListTrainingModeNames[5].Key == 5 ? centertbwidth3 : centertbwidth2);
                    right2.TBWidth = (ListTrainingModeNames[6].Key == 5 ? centertbwidth3 : centertbwidth2); ;
                    right3.TBWidth = (ListTrainingModeNames[7].Key == 5 ? centertbwidth3 : centertbwidth2); ;

                    gold.TextFontSize = goldfontsize_zh;
                    left1.TextFontSize = centerfontsize_zh;
                    left2.TextFontSize = centerfontsize_zh;
                    left3.TextFontSize = centerfontsize_zh;
                    bottom.TextFontSize = bottomfontsize_zh;
                    right1.TextFontSize = centerfontsize_zh;
                    right2.TextFontSize = centerfontsize_zh;
                    right3.TextFontSize = centerfontsize_zh;
                }
                else
                {
                    // Remaining case: every slot gets the fixed _us widths and font sizes,
                    // whatever mode it holds.
                    gold.TBWidth = goldtbwidth_us;
                    left1.TBWidth = centertbwidth_us;
                    left2.TBWidth = centertbwidth_us;
                    left3.TBWidth = centertbwidth_us;
                    bottom.TBWidth = bottomtbwidth_us;
                    right1.TBWidth = centertbwidth_us;
                    right2.TBWidth = centertbwidth_us;
                    right3.TBWidth = centertbwidth_us;

                    gold.TextFontSize = goldfontsize_us;
                    left1.TextFontSize = centerfontsize_us;
                    left2.TextFontSize = centerfontsize_us;
                    left3.TextFontSize = centerfontsize_us;
                    bottom.TextFontSize = bottomfontsize_us;
                    right1.TextFontSize = centerfontsize_us;
                    right2.TextFontSize = centerfontsize_us;
                    right3.TextFontSize = centerfontsize_us;
                }
            }



        }
    }
}

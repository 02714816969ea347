/*
 * Icon button that shows a mode name over an image and, when clicked, sends its ModeIndex on the
 * "MessengerModeClick" token, which F80ModeSelect reads as a slot position. Its appearance comes
 * from dependency properties that a parent can bind or set, as F80ModeSelect does for ModeName,
 * TBWidth, TextFontSize and IsTestModeIcon. A "DoLangChange" message switches tb2 between bold and
 * light weight.
 */
using System;

using System.Windows;
using WinPadTrainingApp.Uti;

using System.Windows.Controls;

using System.Windows.Media.Effects;
using GalaSoft.MvvmLight.Messaging;
namespace WinPadTrainingApp.UC
{
    /// <summary>
    /// GoldIcon.xaml 的交互逻辑
    /// </summary>
    public partial class GoldIcon : UserControl
    {
        public GoldIcon()
        {
            this.InitializeComponent();
            // Senders must use this token with a string payload, and that string is the language
            // name tested in LangChanged.
            Messenger.Default.Register<string>(this, "DoLangChange", LangChanged);

            ChangeLang.UseSavedLang();
        }

        /// <summary>
        /// Static, so it is read once, when the type is first used. The "M01_Name" resource must be
        /// loaded by then, and this default does not follow later language changes.
        /// </summary>
        static string defaultName= (string)Application.Current.Resources["M01_Name"];
        public static readonly DependencyProperty ModeNameProperty =
            DependencyProperty.Register("ModeName", typeof(string), typeof(GoldIcon), new UIPropertyMetadata(defaultName));
        public string ModeName
        {
            get { return (string)GetValue(ModeNameProperty); }
            set { SetValue(ModeNameProperty, value); }
        }


        public static readonly DependencyProperty ImagePathProperty =
            DependencyProperty.Register("ImagePath", typeof(string), typeof(GoldIcon), new UIPropertyMetadata("/static/img/gold.png"));
        public string ImagePath
        {
            get { return (string)GetValue(ImagePathProperty); }
            set { SetValue(ImagePathProperty, value); }
        }

        public static readonly DependencyProperty TextColorProperty =
            DependencyProperty.Register("TextColor", typeof(string), typeof(GoldIcon), new UIPropertyMetadata("#FFFFFF"));
        public string TextColor
        {
            get { return (string)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }


        /// <summary>
        /// A click reports only this value. Each icon should have its own value inside the
        /// receiver's range, which is 0–5 for F80ModeSelect.
        /// </summary>
        public static readonly DependencyProperty ModeIndexProperty =
            DependencyProperty.Register("ModeIndex", typeof(int), typeof(GoldIcon), new UIPropertyMetadata(0));
        public int ModeIndex
        {
            get { return (int)GetValue(ModeIndexProperty); }
            set { SetValue(ModeIndexProperty, value); }
        }

        /// <summary>
        /// The defaults 30 here and 150 for TBWidth hold only until F80ModeSelect overwrites both
        /// on each redraw.
        /// </summary>
        public static readonly DependencyProperty TextFontSizeProperty =
            DependencyProperty.Register("TextFontSize", typeof(int), typeof(GoldIcon), new UIPropertyMetadata(30));
        public int TextFontSize
        {
            get { return (int)GetValue(TextFontSizeProperty); }
            set { SetValue(TextFontSizeProperty, value); }
        }

        public static readonly DependencyProperty TBWidthProperty =
            DependencyProperty.Register("TBWidth", typeof(int), typeof(GoldIcon), new UIPropertyMetadata(150));
        public int TBWidth
        {
            get { return (int)GetValue(TBWidthProperty); }
            set { SetValue(TBWidthProperty, value); }
        }

        public static readonly DependencyProperty TBHeightProperty =
           DependencyProperty.Register("TBHeight", typeof(int), typeof(GoldIcon), new UIPropertyMetadata(150));
        public int TBHeight
        {
            get { return (int)GetValue(TBHeightProperty); }
            set { SetValue(TBHeightProperty, value); }
        }



        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(int), typeof(GoldIcon), new UIPropertyMetadata(300));
        public int IconWidth
        {
            get { return (int)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(int), typeof(GoldIcon), new UIPropertyMetadata(300));
        public int IconHeight
        {
            get { return (int)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }

        public static readonly DependencyProperty CanvasXProperty =
            DependencyProperty.Register("CanvasX", typeof(int), typeof(GoldIcon), new UIPropertyMetadata(100));
        public int CanvasX
        {
            get { return (int)GetValue(CanvasXProperty); }
            set { SetValue(CanvasXProperty, value); }
        }

        public static readonly DependencyProperty CanvasYProperty =
            DependencyProperty.Register("CanvasY", typeof(int), typeof(GoldIcon), new UIPropertyMetadata(200));
        public int CanvasY
        {
            get { return (int)GetValue(CanvasYProperty); }
            set { SetValue(CanvasYProperty, value); }
        }

        /// <summary>
        /// Marks the icon that holds the test mode, wherever swaps have moved it.
        /// </summary>
        public static readonly DependencyProperty IsTestModeIconProperty =
            DependencyProperty.Register("IsTestModeIcon", typeof(bool), typeof(GoldIcon), new UIPropertyMetadata(false));
        public bool IsTestModeIcon
        {
            get { return (bool)GetValue(IsTestModeIconProperty); }
            set { SetValue(IsTestModeIconProperty, value); }
        }

        void LangChanged(string lang)
        {
            // The whole lowercased string must equal "tr_zh-cn" for bold, whereas F80ModeSelect
            // only checks whether the saved setting contains "zh-cn".
            if (lang.ToLower() == "tr_zh-cn")
            {
                tb2.FontWeight = FontWeights.Bold;
            }
            else
            {
                tb2.FontWeight = FontWeights.Light;
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The message carries no sender, so two icons with the same ModeIndex cannot be told
            // apart.
            Messenger.Default.Send<int>(this.ModeIndex, "MessengerModeClick");
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalaSoft.MvvmLight.Messaging;
using WinPadTrainingApp.Model;

namespace WinPadTrainingApp.View
{
    /// <summary>
    /// One corner's parameter panel. Its DataContext is TrainingModeViewModel2; Corner names the
    /// UserData corner (TopLeft, TopRight, BottomLeft or BottomRight) whose properties it binds.
    /// The value buttons go to MainViewModel.ButtonParamsClick; the unit button switches
    /// Settings.PowerUnit, whose setter sends "Messenge_PowerUnitChange".
    /// </summary>
    public partial class UCPanelAdjustView : UserControl
    {
        public UCPanelAdjustView()
        {
            InitializeComponent();
        }

        private string corner;
        public string Corner
        {
            get { return corner; }
            set
            {
                corner = value;
                SetBinding(IsEnabledProperty, "UserData." + value + "Enable");
                SetBinding(ParamNameProperty, "UserData." + value + "ParamName");
                SetBinding(Unit100gProperty, "UserData." + value + "Unit100g");
                tbValue.SetBinding(TextBlock.TextProperty, "UserData." + value + "Value");
                spValue.SetBinding(IsEnabledProperty, "UserData." + value + "ValueButtonEnable");
                btnUnit.SetBinding(VisibilityProperty, new Binding("UserData." + value + "UnitButtonEnable") { Converter = new BooleanToVisibilityConverter() });
            }
        }

        /// <summary>
        /// The title is the language resource "Param_" + the parameter name.
        /// </summary>
        public static readonly DependencyProperty ParamNameProperty =
            DependencyProperty.Register("ParamName", typeof(string), typeof(UCPanelAdjustView),
                new PropertyMetadata(null, (d, e) => ((UCPanelAdjustView)d).tbName.SetResourceReference(TextBlock.TextProperty, "Param_" + e.NewValue)));
        public string ParamName
        {
            get { return (string)GetValue(ParamNameProperty); }
            set { SetValue(ParamNameProperty, value); }
        }

        public static readonly DependencyProperty Unit100gProperty =
            DependencyProperty.Register("Unit100g", typeof(bool), typeof(UCPanelAdjustView), new PropertyMetadata(false));
        public bool Unit100g
        {
            get { return (bool)GetValue(Unit100gProperty); }
            set { SetValue(Unit100gProperty, value); }
        }

        private void BtnValue_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send(new PanelAdjParamObj
            {
                ParamName = ParamName,
                Unit100g = Unit100g,
                BtnType = sender == btnAdd ? ButtonType.BtnValueAdd : ButtonType.BtnValueMinus
            }, "Messenge_ButtonParamsClick");
        }
    }
}

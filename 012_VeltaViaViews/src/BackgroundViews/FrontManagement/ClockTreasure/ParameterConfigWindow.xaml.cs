#pragma warning disable CA1416
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Models;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// ParameterConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterConfigWindow : WindowBase
    {
        /// <summary>
        /// Most parameter flags start at -1, but flag_param_24 and flag_param_53 start at 0.
        /// </summary>
        private int flag_param_1 = -1;
        private int flag_param_2 = -1;
        private int flag_param_3 = -1;
        private int flag_param_4 = -1;
        private int flag_param_5 = -1;
        private int flag_param_6 = -1;
        private int flag_param_7 = -1;
        private int flag_param_8 = -1;
        private int flag_param_9 = -1;
        private int flag_param_10 = -1;
        private int flag_param_11 = -1;
        private int flag_param_12 = -1;
        private int flag_param_13 = -1;
        private int flag_param_14 = -1;
        private int flag_param_15 = -1;
        private int flag_param_16 = -1;
        private int flag_param_17 = -1;
        private int flag_param_18 = -1;
        private int flag_param_19 = -1;
        private int flag_param_20 = -1;
        private int flag_param_21 = -1;
        private int flag_param_22 = -1;
        private int flag_param_23 = -1;
        private int flag_param_24 = 0;
        private int flag_param_25 = -1;
        private int flag_param_26 = -1;
        private int flag_param_27 = -1;
        private int flag_param_28 = -1;
        private int flag_param_29 = -1;
        private int flag_param_30 = -1;
        private int flag_param_31 = -1;
        private int flag_param_32 = -1;
        private int flag_param_33 = -1;
        private int flag_param_34 = -1;
        private int flag_param_35 = -1;
        private int flag_param_36 = -1;
        private int flag_param_37 = -1;
        private int flag_param_38 = -1;
        private int flag_param_39 = -1;
        private int flag_param_40 = -1;
        private int flag_param_41 = -1;
        private int flag_param_42 = -1;
        private int flag_param_43 = -1;
        private int flag_param_44 = -1;
        private int flag_param_45 = -1;
        private int flag_param_46 = -1;
        private int flag_param_47 = -1;
        private int flag_param_48 = -1;
        private int flag_param_49 = -1;
        private int flag_param_50 = -1;
        private int flag_param_51 = -1;
        private int flag_param_52 = -1;
        private int flag_param_53 = 0;
        private int flag_room_col = 0;

        private bool windowFlag;

        public string[] roomArray { get; set; }
        public ParameterConfigWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every branch below depends on this manufacturer string. An empty or unrecognised
                // value takes the final else branch.
                string managerSetting = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_manufacturers);
                // The first recognised manufacturer selects tab index 0. Its tab is shown and the
                // other manufacturer's tab is collapsed.
                if (managerSetting == "临沂净益达")
                {
                    tabControlsParams.SelectedIndex = 0;
                    tabFXTParams.Visibility = Visibility.Visible;
                    tabJXDParams.Visibility = Visibility.Collapsed;
                }
                else if (managerSetting == "佳悦鑫")
                {
                    // The second manufacturer selects tab index 1 and swaps which tab is visible.
                    tabControlsParams.SelectedIndex = 1;
                    tabJXDParams.Visibility = Visibility.Visible;
                    tabFXTParams.Visibility = Visibility.Collapsed;
                    // The bell clock type is read only for this manufacturer. When it equals the
                    // same manufacturer string, the light-strip group and the bell room-control
                    // checkbox are shown. Otherwise they keep whatever visibility the XAML gives
                    // them.
                    string a = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_clock_type);
                    if (a == "佳悦鑫")
                    {
                        // TryParse sets its out argument to 0 when parsing fails, so flag_room_col
                        // is an integer after this step whether or not the text parses.
                        flag_room_col = 0;
                        Int32.TryParse(a, out flag_room_col);
                        gpLightStrip.Visibility = Visibility.Visible;
                        cbxBellHasRoomControl.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Any other manufacturer value falls back to the same layout as the first
                    // manufacturer.
                    tabControlsParams.SelectedIndex = 0;
                    tabFXTParams.Visibility = Visibility.Visible;
                    tabJXDParams.Visibility = Visibility.Collapsed;
                }
                // Settings are refreshed from the database before they are loaded into the
                // controls. Reversing this order would show values cached before the refresh.
                ClockTelegraphSetting.UpdateClockTelegraphManagerParameterSettingFromDatabase();
                LoadClockTelegraphSettings();

            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, because it usually
                // holds the more specific cause.
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                // Because the error is only logged, the window stays open with whatever state it
                // reached before the failure.
                LogHelper.WriteErrorLog(this.GetType(), "参数设置--初始化--发生异常" + errMsg, ex);
            }
        }

    }
}

/*
 * Moves the bell and light-strip settings between ClockTelegraphSetting and this window's
 * checkboxes, and previews the "on" light colour. Every value is stored as a string: flags are "0"
 * or "1", and each light colour is a three-character red-green-blue string such as "101". The two
 * load methods read the store and set the checkboxes and the visibility of the auto-open box. The
 * two save methods read the checkboxes back and write the store, with the light-strip part gated
 * by the lightStripEnabled field. TestRingingLightEvent does not touch the store; it only repaints
 * labelOnColorDemo from the on-colour boxes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// 参数配置
    /// </summary>
    public partial class ParameterConfigWindow : WindowBase
    {
        /// <summary>
        /// 页面加载设定参数
        /// </summary>
        private void SetParameterLoadData()
        {
             // Only the exact string "1" checks the box, so a missing, empty or any other stored
             // value leaves the light strip unchecked.
             string is_open_bell = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_has_lightstrip);
            if (is_open_bell == "1")
            {
                cbxGuestsHandLightStrip.IsChecked = true;
            }
            else
            {
                cbxGuestsHandLightStrip.IsChecked = false;
            }

            // The stored colour is read by position: characters 0, 1 and 2 drive the red, green
            // and blue boxes, and anything after the third character is ignored.
            string is_open_color_on = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.s_bell_lightstrip_on_color);

            if (!string.IsNullOrEmpty(is_open_color_on))
            {
                // A value containing '#' is not parsed; it is replaced by the fallback "100|",
                // which traces to red checked and green and blue unchecked.
                if (is_open_color_on.Contains("#"))
                {
                    is_open_color_on = "100|";
                }
                // A nonzero digit checks the box, e.g. "110" checks red and green and clears blue.
                // A non-digit character makes int.Parse throw FormatException, and a string
                // shorter than three characters throws IndexOutOfRangeException, so the stored
                // value must start with three digits.
                int is_open_red = int.Parse(is_open_color_on[0].ToString());
                if (is_open_red == 0)
                {
                    cbxOnLightColorRed.IsChecked = false;
                }
                else
                {
                    cbxOnLightColorRed.IsChecked = true;
                }

                is_open_red = int.Parse(is_open_color_on[1].ToString());
                if (is_open_red == 0)
                {
                    cbxOnLightColorGreen.IsChecked = false;
                }
                else
                {
                    cbxOnLightColorGreen.IsChecked = true;
                }

                is_open_red = int.Parse(is_open_color_on[2].ToString());
                if (is_open_red == 0)
                {
                    cbxOnLightColorBlue.IsChecked = false;
                }
                else
                {
                    cbxOnLightColorBlue.IsChecked = true;
                }

            }
            else
            {
                // With no stored on colour, all three on-colour boxes are cleared.
                cbxOnLightColorRed.IsChecked = false;
                cbxOnLightColorGreen.IsChecked = false;
                cbxOnLightColorBlue.IsChecked = false;
            }
            // Receives the on-colour string as it stands after the '#' substitution, or the null
            // or empty value as read from the store.
            SetClearlightColorCheckBox(is_open_color_on);

            string is_open_color_off = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.s_bell_lightstrip_off_color);
            if (!string.IsNullOrEmpty(is_open_color_off))
            {
                if (is_open_color_off.Contains("#"))
                {
                    // The off-colour fallback is "010|", so a stored value containing '#' leaves
                    // only the green box checked.
                    is_open_color_off = "010|";
                }
                int is_open_red = int.Parse(is_open_color_off[0].ToString());
                if (is_open_red == 0)
                {
                    cbxOffLightColorRed.IsChecked = false;
                }
                else
                {
                    cbxOffLightColorRed.IsChecked = true;
                }

                is_open_red = int.Parse(is_open_color_off[1].ToString());
                if (is_open_red == 0)
                {
                    cbxOffLightColorGreen.IsChecked = false;
                }
                else
                {
                    cbxOffLightColorGreen.IsChecked = true;
                }

                is_open_red = int.Parse(is_open_color_off[2].ToString());
                if (is_open_red == 0)
                {
                    cbxOffLightColorBlue.IsChecked = false;
                }
                else
                {
                    cbxOffLightColorBlue.IsChecked = true;
                }

            }
            else
            {
                cbxOffLightColorRed.IsChecked = false;
                cbxOffLightColorGreen.IsChecked = false;
                cbxOffLightColorBlue.IsChecked = false;
            }
            // Receives the off-colour string after any '#' substitution, or the raw null or empty
            // value.
            UpdateOffColorDemo(is_open_color_off);
            string is_open_color_clear = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.s_bell_lightstrip_clear_color);
            if (!string.IsNullOrEmpty(is_open_color_clear))
            {
                if (is_open_color_clear.Contains("#"))
                {
                    // The clear colour uses the same "010|" fallback as the off colour, again
                    // leaving only green checked.
                    is_open_color_clear = "010|";
                }
                int is_open_red = int.Parse(is_open_color_clear[0].ToString());
                if (is_open_red == 0)
                {
                    cbxClearLightColorRed.IsChecked = false;
                }
                else
                {
                    cbxClearLightColorRed.IsChecked = true;
                }

                is_open_red = int.Parse(is_open_color_clear[1].ToString());
                if (is_open_red == 0)
                {
                    cbxClearLightColorGreen.IsChecked = false;
                }
                else
                {
                    cbxClearLightColorGreen.IsChecked = true;
                }

                is_open_red = int.Parse(is_open_color_clear[2].ToString());
                if (is_open_red == 0)
                {
                    cbxClearLightColorBlue.IsChecked = false;
                }
                else
                {
                    cbxClearLightColorBlue.IsChecked = true;
                }

            }
            else
            {
                cbxClearLightColorRed.IsChecked = false;
                cbxClearLightColorGreen.IsChecked = false;
                cbxClearLightColorBlue.IsChecked = false;
            }
            // Receives the clear-colour string after any '#' substitution, or the raw null or
            // empty value.
            UpdateClearColorDemo(is_open_color_clear);

            // Only "1" turns room control on; any other value, including a missing key, leaves it
            // off.
            string is_open_bell_yinxiang = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_has_roomcontrol);
            if (is_open_bell_yinxiang == "1")
            {
                cbxBellHasRoomControl.IsChecked = true;
            }
            else
            {
                cbxBellHasRoomControl.IsChecked = false;
            }
        }

        /// <summary>
        /// 加载服务器选项设置值
        /// </summary>
        private void LoadServerAddressValues()
        {
            // ① 呼叫铃转接到总台是否有主动开台
            string is_open_table = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_open_room);
            // Only an exact "0" unchecks open-table and hides the auto-open box; any other value,
            // including a missing key, checks it and shows the box, so the default here is the
            // opposite of the flags that test for "1".
            if (is_open_table == "0")
            {
                cbxOpenTable.IsChecked = false;
                cbxAutoOpenTable.Visibility = Visibility.Collapsed;
            }
            else
            {
                cbxOpenTable.IsChecked = true;
                cbxAutoOpenTable.Visibility = Visibility.Visible;
            }

            // ② 呼叫客人要发信号提示
            string is_send_hand = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_send_hand);
            // Like open-table, only "0" unchecks send-hand, so a missing key shows it checked.
            if (is_send_hand == "0")
            {
                cbxSendHand.IsChecked = false;
            }
            else
            {
                cbxSendHand.IsChecked = true;
            }

            // ③ 高频设定选项
            string is_bage_hand = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_brag_hand);
            // Only "1" checks this box; anything else leaves it unchecked.
            if (is_bage_hand == "1")
            {
                cbxBragHand.IsChecked = true;
            }
            else
            {
                cbxBragHand.IsChecked = false;
            }

            // ④ 服务员对钟
            string is_dispatch_clock = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_dispatch_clock);
            if (is_dispatch_clock == "1")
            {
                cbxDispatchEmpStartClock.IsChecked = true;
            }
            else
            {
                cbxDispatchEmpStartClock.IsChecked = false;
            }

            // The auto-open box gets its stored state even when the block above has collapsed it,
            // so a hidden box can still be checked.
            string is_auto = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_auto_open_room);
            if (is_auto == "1")
            {
                cbxAutoOpenTable.IsChecked = true;
            }
            else
            {
                cbxAutoOpenTable.IsChecked = false;
            }
        }

        /// <summary>
        /// 保存铃铛参数配置
        /// </summary>
        private void SaveBellServerParameter()
        {
            // IsChecked is a nullable bool, so comparing with true treats both false and null as
            // off and stores "0".
            string settingValue = "0";
            if (cbxBellHasRoomControl.IsChecked == true)
            {
                settingValue = "1";
            }
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_has_roomcontrol, settingValue);

            // Only the room-control flag is saved for every caller; the light-strip flag and the
            // three colour strings are written only when lightStripEnabled equals 1, otherwise this
            // returns early and the stored light-strip values stay as they were.
            if (lightStripEnabled != 1)
            {
                return;
            }

            // Only an explicit false stores "0"; a null IsChecked falls into the else branch,
            // which stores "1" and writes the colours. When "0" is stored the three colour strings
            // are left as they were.
            if (cbxGuestsHandLightStrip.IsChecked == false)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_has_lightstrip, "0");
            }
            else
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_has_lightstrip, "1");
                // The on, off and clear colour strings are built separately, each from its own
                // three boxes.
                string value = "";
                string value2 = "";
                string value3 = "";
                // Digits are appended in red, green, blue order, the same index order the load
                // method reads, e.g. red and blue checked with green unchecked gives "101".
                if (cbxOnLightColorRed.IsChecked == true)
                {
                    value += "1";
                }
                else
                {
                    value += "0";
                }

                if (cbxOnLightColorGreen.IsChecked == true)
                {
                    value += "1";
                }
                else
                {
                    value += "0";
                }

                if (cbxOnLightColorBlue.IsChecked == true)
                {
                    value += "1";
                }
                else
                {
                    value += "0";
                }

                if (cbxOffLightColorRed.IsChecked == true)
                {
                    value2 += "1";
                }
                else
                {
                    value2 += "0";
                }

                if (cbxOffLightColorGreen.IsChecked == true)
                {
                    value2 += "1";
                }
                else
                {
                    value2 += "0";
                }

                if (cbxOffLightColorBlue.IsChecked == true)
                {
                    value2 += "1";
                }
                else
                {
                    value2 += "0";
                }

                if (cbxClearLightColorRed.IsChecked == true)
                {
                    value3 += "1";
                }
                else
                {
                    value3 += "0";
                }

                if (cbxClearLightColorGreen.IsChecked == true)
                {
                    value3 += "1";
                }
                else
                {
                    value3 += "0";
                }

                if (cbxClearLightColorBlue.IsChecked == true)
                {
                    value3 += "1";
                }
                else
                {
                    value3 += "0";
                }

                // The colours are written after the light-strip flag, and only in this branch.
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.s_bell_lightstrip_on_color, value);
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.s_bell_lightstrip_off_color, value2);
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.s_bell_lightstrip_clear_color, value3);


            }
        }

        /// <summary>
        /// 服务器选项设置
        /// </summary>
        private void SaveServerAddressValues()
        {
            // ① 客人来钟大屏是否有主动开台
            string isOpenRoom = "0";
            // A null IsChecked is stored as "0", the same as unchecked.
            if (cbxOpenTable.IsChecked == true)
            {
                isOpenRoom = "1";
            }

            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_open_room, isOpenRoom);

            // ② 客人来钟大屏是否发手机提示
            string isSendHand = "0";
            if (cbxSendHand.IsChecked == true)
            {
                isSendHand = "1";
            }

            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_send_hand, isSendHand);

            // ③ 客人来钟大屏是否高频
            string isBageHand = "0";
            if (cbxBragHand.IsChecked == true)
            {
                isBageHand = "1";
            }
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_brag_hand, isBageHand);

            // ④ 未选择铃铛服务器时服务员对钟默认为开启
            if (cbxSelectBellServer.IsChecked == false)
            {
                // When no bell server is selected the dispatch box is checked in the UI before it
                // is read, so "1" is always stored in that case and the box stays checked on
                // screen.
                cbxDispatchEmpStartClock.IsChecked = true;
            }
            string dispatchEmpStartClock = "0";
            if (cbxDispatchEmpStartClock.IsChecked == true)
            {
                dispatchEmpStartClock = "1";
            }
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_dispatch_clock, dispatchEmpStartClock);

            // ⑤ 服务端参数是否自动开台
            string isOpenRoomAddress = "0";
            // Auto-open starts from its own checkbox.
            if (cbxAutoOpenTable.IsChecked == true)
            {
                isOpenRoomAddress = "1";
            }
            // Open-table overrides it: with open-table unchecked, "0" is stored even if the
            // auto-open box, possibly hidden, is still checked, so "1" is stored only when both
            // are checked.
            if (cbxOpenTable.IsChecked == false)
            {
                isOpenRoomAddress = "0";
            }

            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_auto_open_room, isOpenRoomAddress);
        }

        #region 按钮动作

        /// <summary>
        /// 单击取消按钮
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发事件</param>
        private void CloseButton(object sender, RoutedEventArgs e)
        {
            // Closes the window without calling any save method, so unsaved checkbox changes are
            // dropped.
            Close();
        }

        /// <summary>
        /// 测试铃铛接收信号颜色
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发事件</param>
        private void TestRingingLightEvent(object sender, RoutedEventArgs e)
        {
            // The handler returns when any of the three on-colour boxes is still null, as when a
            // Checked event fires before every named field has been assigned.
            if (cbxOnLightColorRed == null )
                return;
            if (cbxOnLightColorGreen == null)
                return;
            if (cbxOnLightColorBlue == null)
                return;

            // Only a ZenrarenCheckBox sender is handled; any other sender returns without changing
            // the preview.
            ZenrarenCheckBox is_open_tzx_btn = sender as ZenrarenCheckBox;
            if (is_open_tzx_btn == null)
                return;

            string value = "";
            // The clicked box's digit is always "1", whatever its IsChecked state, while the other
            // two digits come from the current state of their boxes. Example: clicking green with
            // red checked and blue unchecked gives "110".
            switch (is_open_tzx_btn.Name)
            {
                case "cbxOnLightColorRed":
                    value = "1";
                    if (cbxOnLightColorGreen.IsChecked == true)
                    {
                        value += "1";
                    }
                    else
                    {
                        value += "0";
                    }

                    if (cbxOnLightColorBlue.IsChecked == true)
                    {
                        value += "1";
                    }
                    else
                    {
                        value += "0";
                    }

                    break;
                case "cbxOnLightColorGreen":
                    if (cbxOnLightColorRed.IsChecked == true)
                    {
                        value += "1";
                    }
                    else
                    {
                        value += "0";
                    }

                    value += "1";
                    if (cbxOnLightColorBlue.IsChecked == true)
                    {
                        value += "1";
                    }
                    else
                    {
                        value += "0";
                    }
                    break;
                case "cbxOnLightColorBlue":
                    if (cbxOnLightColorRed.IsChecked == true)
                    {
                        value += "1";
                    }
                    else
                    {
                        value += "0";
                    }

                    if (cbxOnLightColorGreen.IsChecked == true)
                    {
                        value += "1";
                    }
                    else
                    {
                        value += "0";
                    }

                    value += "1";
                    break;
            }

            // The preview is painted only when the label exists.
            if (labelOnColorDemo != null)
            {
                int red = 0;
                int green = 0;
                int blue = 0;
                // A sender whose name matches none of the three cases leaves value empty, so the
                // method returns here without changing the preview.
                if (value.Length != 3)
                    return;
                // Each digit is multiplied by 255, so "110" gives red 255, green 255, blue 0.
                red = int.Parse(value[0].ToString()) * 255;
                green = int.Parse(value[1].ToString()) * 255;
                blue = int.Parse(value[2].ToString()) * 255;
                if (red < 0)
                {
                    red = 0;
                }
                if (green < 0)
                {
                    green = 0;
                }
                if (blue < 0)
                {
                    blue = 0;
                }
                // X2 formats 255 as "FF" and 0 as "00", so "110" becomes "#FFFF00".
                string redd = red.ToString("X2");
                string greenn = green.ToString("X2");
                string bluee = blue.ToString("X2");
                var colorString = $"#{redd}{greenn}{bluee}";
                // ColorConverter parses the "#RRGGBB" string into a Color, which becomes a solid
                // brush on the demo label.
                System.Windows.Media.Color c = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorString);
                labelOnColorDemo.Background = new System.Windows.Media.SolidColorBrush(c);
            }
        }
        #endregion
    }
}

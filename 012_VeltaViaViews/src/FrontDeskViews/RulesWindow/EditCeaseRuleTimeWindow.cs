/*
 * Lets an operator add a typed number to a room's i_tzjfsc value using an on-screen number pad,
 * then saves it. The caller sets roomInfo before showing the window and checks saveFlag
 * afterwards. On Save, after confirmation, the update runs only if roomInfo is set, i_tzjfsc is
 * positive and i_status is 1 or 2. The update logs the old and new values, adds the typed amount,
 * sets i_auto_gbdk to 0 and stores both values. It then removes the order's reminder entries and,
 * when uploads are allowed, adds an upload record. The window closes whether or not the update
 * ran. The pad buttons post numpad key-down messages to whichever control has focus.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using QuaviNex.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using ElmeVia.Modules.RoomManager;

namespace VeltaVia.Views.FrontDeskViews.RulesWindow
{
    /// <summary>
    /// EditCeaseRuleTimeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditCeaseRuleTimeWindow : WindowBase
    {
        public base_room_Info roomInfo;
        /// <summary>
        /// Set to true only when the update path runs. It stays false if the question is declined
        /// or the room fails the checks.
        /// </summary>
        public bool saveFlag;

        public EditCeaseRuleTimeWindow() : base()
        {
            InitializeComponent();

            saveFlag = false;
        }

        private void LabelDotInfo_Loaded(object sender, RoutedEventArgs e)
        {
            if (roomInfo == null)
            {
                return;
            }
            var timeStr = "";
            var serviceStr = "";

            // i_jfsc is read as seconds. For example, 5400 seconds shows as 1时30分. Hours is the
            // hour part only, so 90000 seconds (25 hours) shows as 1时0分.
            TimeSpan ts = new TimeSpan(0, 0, roomInfo.i_jfsc.Value);
            timeStr = string.Format("{0}时{1}分", ts.Hours, ts.Minutes);

            LabelDotInfo.Content = string.Format("{0} {1}{2} {3}", roomInfo.v_no, serviceStr, roomInfo.f_dd_money, timeStr);
        }

        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Declining returns without closing, so the operator can keep editing.
            if (!MessageBoxHelper.ShowQuestion("确定修改放客不计时时间吗？", "提示"))
            {
                return;
            }

            // A room that fails any of these checks falls through to Close with nothing saved.
            if (roomInfo != null && roomInfo.i_tzjfsc > 0 && (roomInfo.i_status == 1 || roomInfo.i_status == 2))
            {
                var content = string.Format("[{0}] {1}桌开房号：{2}", roomInfo.v_name, roomInfo.v_no, roomInfo.v_dd_no);
                content += string.Format("立即赠送的分钟数，原有值：{0}， ", roomInfo.i_tzjfsc);
                // The new value is computed the same way as the update below, so the log matches
                // what is stored.
                content += string.Format("现在值：{0}。", roomInfo.i_tzjfsc + TextBoxsTime.Text.ConvertStringToInt());
                SystemLogger.InsertLoggerToSystem("修改放客不计时时间", content);

                roomInfo.i_tzjfsc += TextBoxsTime.Text.ConvertStringToInt();
                // Reset together with the time change and written to storage two lines below.
                roomInfo.i_auto_gbdk = 0;
                saveFlag = true;
                RoomInfoManager.Instance.UpdateRoomTimesRuleInfo(roomInfo.pk, roomInfo.i_tzjfsc.Value);
                RoomInfoManager.Instance.UpdateRoomAutoGbdk(roomInfo.pk, roomInfo.i_auto_gbdk.Value);
                // Reminders for the order are removed both through the reminder manager and from
                // TableInfoManager's list.
                ElmeVia.Modules.RulesManager.PaymentRuleRemindManager.Instance.deleteRemindTable(roomInfo.v_dd_no);
                TableInfoManager.deleteRemindTableFromList(roomInfo.v_dd_no);

                if (WebServiceManager.Instance.isAllowUpload())
                {
                    // The JSON identifies the order and room number; the other three entries are
                    // fixed strings.
                    Dictionary<string, object> dictionaryContent = new Dictionary<string, object>();
                    dictionaryContent.Add("orderSn", roomInfo.v_dd_no);
                    dictionaryContent.Add("roomNumber", roomInfo.v_no);
                    dictionaryContent.Add("roomType", "0");
                    dictionaryContent.Add("scType", "0");
                    dictionaryContent.Add("imgUrl", "1");
                    web_sjscjl entity = new web_sjscjl
                    {
                        i_status = 0,   //状态 0上传中 1成功 2失败
                        i_way = 1, //上传方式 0手动 1自动
                        v_info = JsonHelper.ToJson(dictionaryContent),
                        i_type = (int)WebUploadOpt.Uploadcyjssj,
                        t_create_time = DateTime.Now
                    };
                    // Only the record is added here; nothing in this file sends it.
                    WebUploadRecordManager.Instance.AddWebSjscjl(entity);
                }
            }

            this.Close();
        }

        private void PublicButtonSelectSpeed_Click(object sender, RoutedEventArgs e)
        {
            // Focus must be on the text box first, because PressKey sends keys to whatever has
            // focus. A button whose content is not a single digit 0–9 does nothing.
            TextBoxsTime.Focus();
            var btn = (Button)sender;
            //数字按钮对应小键盘虚拟键码
            switch (btn.Content.ToString())
            {
                case "0":
                    PressKey(96);
                    break;
                case "1":
                    PressKey(97);
                    break;
                case "2":
                    PressKey(98);
                    break;
                case "3":
                    PressKey(99);
                    break;
                case "4":
                    PressKey(100);
                    break;
                case "5":
                    PressKey(101);
                    break;
                case "6":
                    PressKey(102);
                    break;
                case "7":
                    PressKey(103);
                    break;
                case "8":
                    PressKey(104);
                    break;
                case "9":
                    PressKey(105);
                    break;
            }
        }

        /// <summary>
        /// Attaching to the foreground window's thread input lets GetFocus return that thread's
        /// focused control. PostMessage queues only a key-down and returns at once, and the input
        /// is detached right after.
        /// </summary>
        private void PressKey(byte event_key)
        {
            ThreadAttachInput(true);
            var pressWindow = VeltaVia.Modules.Common.Win32API.GetFocus();
            VeltaVia.Modules.Common.Win32API.PostMessage(pressWindow, VeltaVia.Modules.Common.Win32API.WM_KEYDOWN, event_key, 0);

            ThreadAttachInput(false);
        }

        private void ThreadAttachInput(bool isAttach)
        {
            // Convert.ToInt32 turns the flag into 1 to attach or 0 to detach.
            VeltaVia.Modules.Common.Win32API.AttachThreadInput(VeltaVia.Modules.Common.Win32API.GetWindowThreadProcessId(VeltaVia.Modules.Common.Win32API.GetForegroundWindow(), 0),
                VeltaVia.Modules.Common.Win32API.GetCurrentThreadId(), Convert.ToInt32(isAttach));
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears the box directly instead of posting keys.
            TextBoxsTime.Clear();
        }

        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // 8 is the Windows backspace virtual key. Unlike the digit buttons, this does not move
            // focus back to the text box first.
            PressKey(8);
        }
    }

    /// <summary>
    /// 上传记录类型（web_sjscjl.i_type）：停计时数据上传没有已存的取值，取 201 以免与已用的 116-119 相撞
    /// </summary>
    public enum WebUploadOpt
    {
        Uploadcyjssj = 201
    }
}

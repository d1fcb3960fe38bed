/*
 * Provides a pause-timing dialog that has no settlement choice. Window_Loaded fills the room name,
 * amount and elapsed-time labels from RoomInfoModel, which must be set before the window loads,
 * and presets the lamp checkbox from a front-office setting. btnSave_Click marks the room paused
 * at the current time, calls KtLEDFourHardware and queues an upload record. It then switches the
 * room light off if the checkbox is ticked and closes, without writing a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.BillsManagement;
namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// ReturnRuleTimeWindows.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnRuleTimeWindows : WindowBase
    {
        /// <summary>
        /// Null until the caller assigns it; btnSave_Click uses it without a null check.
        /// </summary>
        public base_room_Info RoomInfoModel;

        public ReturnRuleTimeWindows()
        {
            RoomInfoModel = null;
            InitializeComponent();
        }

        /// <summary>
        /// 加载完成之后执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            roomName.Content = "";
            labXFTotalMoney.Content = "0.00";
            labXFTime.Content = "0分钟";
            if (RoomInfoModel != null)
            {
                roomName.Content = RoomInfoModel.v_name + "(" + RoomInfoModel.v_no;
                labXFTotalMoney.Content = RoomInfoModel.f_dd_money.ToString() ?? "";
                // i_jfsc is counted in seconds: 7380 becomes 2 hours 3 minutes, displayed as
                // "2小时3分钟"; less than a minute leaves the label empty.
                TimeSpan ts = new TimeSpan(0, 0, (int)RoomInfoModel.i_jfsc);
                string curTime = string.Empty;
                int day = (int)RoomInfoModel.i_jfsc / (3600);
                if (ts.Hours > 0)
                {
                    curTime = $"{ts.Hours}小时" + $"{ts.Minutes}分钟";
                }
                else if (ts.Hours == 0 && ts.Minutes > 0)
                {
                    curTime = "0小时" + $"{ts.Minutes}分钟";
                }
                labXFTime.Content = curTime;

                // A null setting keeps the checkbox's XAML state; a value of 1 checks it and
                // anything else clears it.
                string curCloseTipLight = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_ztjs_gbdk);
                if (curCloseTipLight != null)
                {
                    int curInt = DataExtensions.ConvertStringToInt(curCloseTipLight);
                    ZenrarenCheckBoxCloseLamp.IsChecked = curInt == 1;
                }
            }
        }

        /// <summary>
        /// 保存是否暂停计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the settle path of ReturnRuleTimeWindow, t_kaitai_time is not touched and no
            // bill row is added.
            RoomInfoModel.t_zanting_time = DateTime.Now;
            RoomInfoModel.i_ztjf = (int)EnumStatus.RoomPauseTimerStatus.Yes;
            RoomInfoManager.Instance.UpdateRoomTimesRuleZtjf(RoomInfoModel.pk, RoomInfoModel.i_ztjf.Value,
                RoomInfoModel.t_zanting_time.Value);
            FourHardwareClass.Instance.KtLEDFourHardware(RoomInfoModel, null);
            // Same payload, status 0 and type 119 as the records queued by ReturnRuleTimeWindow.
            Dictionary<string, object> dicTable = new Dictionary<string, object>();
            dicTable.Add("cOrderNo", RoomInfoModel.v_dd_no);
            dicTable.Add("sTableNo", RoomInfoModel.v_no);
            dicTable.Add("freeType", "2");
            dicTable.Add("money", "2");
            dicTable.Add("deviceNo", "2");

            web_sjscjl sjscjl = new web_sjscjl();
            sjscjl.i_status = 0;
            sjscjl.i_way = (int)UploadWay.General;
            sjscjl.v_info = QuaviNex.Common.JsonHelper.ToJson(dicTable);
            sjscjl.i_type = 119;
            sjscjl.t_create_time = DateTime.Now;
            WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);

            //如果是默认是关灯
            if (ZenrarenCheckBoxCloseLamp.IsChecked.GetValueOrDefault())
            {
                TableInfoManager.IsRoomLightControlDevice(RoomInfoModel, false, false);
            }
            this.Close();
        }
    }
}

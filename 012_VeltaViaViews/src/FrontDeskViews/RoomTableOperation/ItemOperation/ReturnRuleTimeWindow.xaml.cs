/*
 * Shows a dialog that pauses an occupied room's timing and carries out the pause when the save
 * button is clicked. The caller must assign RoomInfoModel after construction and before the window
 * loads. Window_Loaded fills the labels from it and presets the lamp checkbox from a front-office
 * setting. btnSave_Click takes one of two paths. One path writes a room-money bill row for the
 * amounts not yet billed, resets t_kaitai_time and calls KtLEDFourHardware; the other only marks
 * the room paused. Both paths queue an upload record, may switch the room light off, write a
 * system log entry and close the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// ReturnRuleTimeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnRuleTimeWindow : WindowBase
    {
        /// <summary>
        /// Room being paused; it is null until the caller sets it. Window_Loaded tolerates null,
        /// but btnSave_Click dereferences it without a check.
        /// </summary>
        public base_room_Info RoomInfoModel;

        public ReturnRuleTimeWindow()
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
            // Defaults shown when RoomInfoModel is null; the block below overwrites them when it
            // is set.
            roomName.Content = "";
            labXFTotalMoney.Content = "0.00";
            labXFTime.Content = "0分钟";
            if (RoomInfoModel != null)
            {
                roomName.Content = RoomInfoModel.v_name + "(" + RoomInfoModel.v_no;
                labXFTotalMoney.Content = RoomInfoModel.f_dd_money.ToString() ?? "";
                // i_jfsc is read as seconds: 5430 gives 1 hour 30 minutes, which is shown as
                // "1小时30分钟".
                TimeSpan ts = new TimeSpan(0, 0, (int)RoomInfoModel.i_jfsc);
                string curTime = string.Empty;
                int day = (int)RoomInfoModel.i_jfsc / (3600);
                if (ts.Hours > 0)
                {
                    curTime = $"{ts.Hours}小时" + $"{ts.Minutes}分钟";
                }
                else if (ts.Hours == 0 && ts.Minutes > 0)
                {
                    // Under an hour this gives "0小时" plus the minutes; below 60 seconds neither
                    // branch matches and the label is set to an empty string.
                    curTime = "0小时" + $"{ts.Minutes}分钟";
                }
                labXFTime.Content = curTime;


                // A missing setting leaves the checkbox as the XAML declares it; a value of 1
                // checks it and any other value clears it.
                string curCloseTipLight = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_ztjs_gbdk);
                if (curCloseTipLight != null)
                {
                    int curInt = DataExtensions.ConvertStringToInt(curCloseTipLight);
                    ZenrarenCheckBoxCloseLamp.IsChecked = curInt == 1;
                }
            }
        }

        /// <summary>
        /// 保存暂停计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string Log = "";

            // The radio button chooses between settling the amounts accrued so far and pausing
            // without billing.
            if (radioButtonBillMoney.IsChecked.GetValueOrDefault())
            {

                Log += string.Format("{0}；", "结账状态：结算费用");

                //把消费金额和服务费生成一条账单详情
                bill_order_data billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(RoomInfoModel.v_dd_no);
                bill_data_room_money model = new bill_data_room_money();
                // Without an order record, the new row keeps its default amounts and only the
                // descriptive fields below are filled.
                if (billOrderDataModel != null)
                {
                    decimal f_bj_money = 0;
                    decimal f_fwf_money = 0;
                    //要知道之前的单据明细里面有没有，如果有的，那么就需要减去之前的消费
                    List<bill_data_room_money> billDataRoomMoneyList = BillsManager.Instance.getAllfjfyModelList(RoomInfoModel.v_dd_no);
                    if (billDataRoomMoneyList != null && billDataRoomMoneyList.Count > 0)
                    {
                        foreach (bill_data_room_money billRoomMoney in billDataRoomMoneyList)
                        {
                            f_bj_money = (decimal)(f_bj_money + billRoomMoney.f_bj_money);
                            f_fwf_money = (decimal)(f_fwf_money + billRoomMoney.f_fwf_money);
                        }
                    }
                    // Worked example: f_room_money of 100 with earlier rows of 25 and 35 gives
                    // f_bj_money 40 on the new row; with no earlier rows the full 100 is billed.
                    model.f_bj_money = RoomInfoModel.f_room_money - f_bj_money;
                    model.f_fwf_money = RoomInfoModel.f_fwf_money - f_fwf_money;
                }
                // These reads assume i_jfgz_pk and i_jfsc hold values on the room.
                model.i_jfgz_pk = RoomInfoModel.i_jfgz_pk.Value;
                model.i_jfsc = RoomInfoModel.i_jfsc.Value;
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                model.t_kt_time = RoomInfoModel.t_kaitai_time;
                model.v_czzl_name = RoomInfoModel.v_name;
                model.v_czzl_no = RoomInfoModel.v_no;
                model.v_dd_no = RoomInfoModel.v_dd_no;
                model.v_jfgz_name = RoomInfoModel.v_jfgz_name;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                model.v_mark = "下个阶段演示暂停功能使用";
                model.t_create_time = DateTime.Now;
                BillsManager.Instance.AddBillRoomMoney(model);
                Log += string.Format( "房间保险费：{0}服务费：{1}；",model.f_bj_money,model.f_fwf_money);
                // t_zanting_time is set first and then copied, so both fields get the same instant
                // before UpdateRoomTimesRuleZtjf writes them together with two zeros.
                RoomInfoModel.t_zanting_time = DateTime.Now;
                RoomInfoModel.t_kaitai_time = RoomInfoModel.t_zanting_time;
                RoomInfoModel.i_ztjf = (int)EnumStatus.RoomPauseTimerStatus.Yes;
                RoomInfoManager.Instance.UpdateRoomTimesRuleZtjf(RoomInfoModel.pk, RoomInfoModel.i_ztjf.Value, RoomInfoModel.t_zanting_time.Value, RoomInfoModel.t_kaitai_time.Value, 0, 0);
                // Only the settle path calls KtLEDFourHardware; the no-settle path below skips it.
                FourHardwareClass.Instance.KtLEDFourHardware(RoomInfoModel, null);
                Dictionary<string, object> dicTable = new Dictionary<string, object>();
                dicTable.Add("cOrderNo", RoomInfoModel.v_dd_no);
                dicTable.Add("sTableNo", RoomInfoModel.v_no);
                dicTable.Add("freeType", "2");
                dicTable.Add("money", "2");
                dicTable.Add("deviceNo", "2");

                // Queues an upload record with status 0 and type 119 whose v_info is the JSON of
                // dicTable; the other branch builds an identical record.
                web_sjscjl sjscjl = new web_sjscjl();
                sjscjl.i_status = 0;
                sjscjl.i_way = (int)UploadWay.General;
                sjscjl.v_info = QuaviNex.Common.JsonHelper.ToJson(dicTable);
                sjscjl.i_type = 119;
                sjscjl.t_create_time = DateTime.Now;
                WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);
            }
            else
            {
                Log += string.Format("结账状态：{0}；", "不结算费用");
                // On this path t_kaitai_time is left unchanged and no bill row is written; only
                // the pause time and status are stored.
                RoomInfoModel.t_zanting_time = DateTime.Now;
                RoomInfoModel.i_ztjf = (int)EnumStatus.RoomPauseTimerStatus.Yes;
                RoomInfoManager.Instance.UpdateRoomTimesRuleZtjf(RoomInfoModel.pk, RoomInfoModel.i_ztjf.Value, RoomInfoModel.t_zanting_time.Value);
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
            }
            //如果默认是关闭提示灯
            if (ZenrarenCheckBoxCloseLamp.IsChecked.GetValueOrDefault())
            {
                Log += string.Format("{0}；", "提示灯状态：关闭");
                TableInfoManager.IsRoomLightControlDevice(RoomInfoModel, false, false);
            }
            // Log holds the settlement choice, the billed amounts on the settle path and the lamp
            // note; it is written before the window closes.
            SystemLogger.InsertLoggerToSystem("暂停计时",
                string.Format("房间：{0}({1})，订单号：{2}，操作员：{3}({4})，{5}",
                    RoomInfoModel.v_name, RoomInfoModel.v_no, RoomInfoModel.v_dd_no,
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, Log), 0);
            this.Close();
        }
    }
}

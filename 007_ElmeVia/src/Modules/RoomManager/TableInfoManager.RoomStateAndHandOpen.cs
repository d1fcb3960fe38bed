/*
 * Puts a room into use when it is started by hand, taking one of two paths chosen by a
 * front-office device setting. When the setting reads 1, a new order number and the room's time
 * rules go to StartOpenTable as locally sourced data. Otherwise the room record is marked open and
 * saved here, then the bell main screen, the room lights and the hardware devices are told of the
 * opening.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.DeviceManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.EmployeeManagerMCB;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.MethodParameterClass;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    ///  台桌（包房）信息管理
    /// </summary>
    public partial class TableInfoManager
    {
        /// <summary>
        ///  是否 已经校正过来
        /// </summary>
        static bool IsCorrelationOver = false;
        /// <summary>
        ///  预警计时器
        /// </summary>
        static System.Threading.Timer timer_checkOutTimeoutRoom;
        /// <summary>
        ///  正在使用中的房台 集合
        /// </summary>
        static Dictionary<string, base_room_Info> dic_usingRoom = new Dictionary<string, base_room_Info>();
        /// <summary>
        ///  正在使用中的房台 操作项 标识集合
        /// </summary>
        static List<string> lst_usingRoomOperateGuid = new List<string>();
        /// <summary>
        ///  计时预警计时器 集合
        /// </summary>
        static Dictionary<string, int> dic_warningTimer = new Dictionary<string, int>();
        /// <summary>
        /// 正在续费的任务集合
        /// </summary>
        static Dictionary<string, base_room_Info> dic_renewFeeRoomInfo = new Dictionary<string, base_room_Info>();
        /// <summary>
        /// 正在关灯的任务集合
        /// </summary>
        static Dictionary<string, base_room_Info> dic_closeLightRoomInfo = new Dictionary<string, base_room_Info>();
        #region 开台操作相关
        /// <summary>
        /// 手工开房相关方法
        /// </summary>
        public static void HandCorrelationRoomModifyInfo(ref base_room_Info roomInfoModel)
        {
            // A null room returns with no change and no device calls.
            if (roomInfoModel == null)
                return;
            // The setting is converted to an int, so only the value 1 takes the StartOpenTable
            // path and any other number takes the direct path below.
            int i_ispower = Convert.ToInt32(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_hand_open_room));
            if (i_ispower == 1)
            {
                // A fresh order number is made for each manual start and passed on as the bill
                // number.
                string strBillNo = Convert.ToString(CheckoutManager.OrderBillManager.createOrderNo());

                StartOpenTableClass x = new StartOpenTableClass();
                x.roomInfo = roomInfoModel;
                x.strMark = "手工方式启台";
                x.strBillNo = strBillNo;
                // This path looks up the rules by i_mr_jfgz_pk, while the other path uses
                // i_jfgz_pk.
                x.timeRulesModel = TimeRulesManager.Instance.GetTimeRulesModel(roomInfoModel.i_mr_jfgz_pk.Value);
                StartOpenTable(x, GarviTro.Common.DataInfoTypeSource.NativeInfo);
            }
            else
            {
                // Open time and pause time get the same timestamp.
                roomInfoModel.i_status = 1;
                roomInfoModel.t_kaitai_time = DateTime.Now;
                roomInfoModel.t_zanting_time = DateTime.Now;
                // The open-room amount is copied from the room's f_mr_kt_room_money value.
                roomInfoModel.f_kt_room_money = roomInfoModel.f_mr_kt_room_money;
                RoomInfoManager.Instance.UpdateRoomInfo(roomInfoModel);
                // The room is saved before any device is signalled, so each later call gets the
                // updated record.
                BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(roomInfoModel.pk);
                //开灯
                IsRoomLightControlDevice(roomInfoModel, true, false);
                // The three numeric arguments are passed as 1, 1 and 0.
                DeviceManager.FourHardwareClass.Instance.IsToFourHardware(roomInfoModel, DeviceManager.FourHardwareOperateEnum.OpenTable, 1, 1, 0);
                // The LED call gets the room's i_jfgz_pk rules rather than the ones looked up on
                // the other path.
                base_time_rules timeRulesModel = TimeRulesManager.Instance.GetTimeRulesModel(roomInfoModel.i_jfgz_pk.Value);
                DeviceManager.FourHardwareClass.Instance.KtLEDFourHardware(roomInfoModel, timeRulesModel, 0);
            }
        }
        #endregion
    }
}

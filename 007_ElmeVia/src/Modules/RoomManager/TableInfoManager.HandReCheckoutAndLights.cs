/*
 * Creates temporary manual check-out room records from a room and its bill, and switches
 * parking-space lamps on and off. IsRoomLightControlDevice sends the hardware command, then asks
 * IsRoomLight whether a lamp controller applies; only then does it store the lamp state and call
 * OpenLightControlDevice. In one software edition, a shared static timer wakes every five seconds
 * and turns off lamps on rooms that are not open. The stored lamp flag links the switching path
 * and the timer. getStrringMoney separately totals room and service money from a room's time-rule
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.VersionManager;
using ElmeVia.Modules.CloudServerHelper;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.OutsideDevice;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.StaticVariables;
using QuaviNex.Log;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 房间信息管理类
    /// 该类实现了与房间相关的多种操作，包括房间信息的创建、更新、查询等。
    /// 主要功能集中在处理房间信息表（base_room_Info）的相关数据以及相关的业务逻辑。
    /// </summary>
    public partial class TableInfoManager
    {
        /// <summary>
        /// 提醒开灯定时器是否已启动
        /// </summary>
        private static bool _IsStartTimer;

        /// <summary>
        /// 提醒开灯或熄灯的定时器
        /// </summary>
        private static System.Threading.Timer _TimerRemindOrTurnOffLights;

        /// <summary>
        /// 创建手动查台表信息
        /// 该方法根据查台区房间类型和费用规则信息，创建一个手动查台的表情况
        /// </summary>
        /// <param name="czzlModel">查台区房间类型信息，用于获取类型房间规则和区域信息</param>
        /// <param name="ddModel">费用单数据信息，用于获取费用相关信息</param>
        /// <param name="nOperateType">查台操作类型，默认为1</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void createHandReCheckoutTable(base_room_Info czzlModel, bill_order_data ddModel, int nOperateType = 1)
        {
            string strLog = "";
            // Both null checks return silently before anything is logged, so a missing room or
            // bill leaves no trace.
            if (czzlModel == null)
            {
                return;
            }
            if (ddModel == null)
            {
                return;
            }
            strLog = string.Format("手动模拟查台开始:{0};{1};nOperateType={2}", czzlModel.v_name, ddModel.v_no, nOperateType);
            LogHelper.GetLogger(typeof(TableInfoManager)).Info(strLog);
            // 模拟查台
            base_room_Info model = new base_room_Info();
            // Area, type, disable, delete and headcount come from the source room, while every
            // charging and rule field below is reset to zero.
            model.i_czqy_pk = czzlModel.i_czqy_pk;
            model.i_czlx_pk = czzlModel.i_czlx_pk;
            model.i_disable = czzlModel.i_disable;
            model.i_delete = czzlModel.i_delete;
            model.i_number_people = czzlModel.i_number_people;
            model.i_jfgz_pk = 0;
            // The new record's creation and pause times are both set to the current time.
            model.t_create_time = DateTime.Now;
            model.i_op_status = 2;
            model.i_status = 1;
            model.i_jfgz_pk_wait = 0;
            // Setting i_temp to 1 marks the record as temporary, and IsRoomLight returns false for
            // such records, so they never drive a lamp.
            model.i_temp = 1;
            model.i_auto_gbdk = 0;
            model.i_jfsc = 0;
            model.i_ztjf = 1;
            model.t_zanting_time = DateTime.Now;
            // Opening time, people count and guest-room money come from the bill, not from the
            // source room.
            model.t_kaitai_time = ddModel.t_open_room_time;
            model.i_people = ddModel.i_people;
            model.f_guest_room_money = ddModel.f_guest_room_money;
            // The opened room money combines both bill fields, for example 30 plus 5 gives 35.
            model.f_kt_room_money = ddModel.f_kt_room_money + ddModel.f_jm_kt_room_money;
            model.v_dd_no = ddModel.v_no;
            model.v_no = czzlModel.v_no;
            model.v_name = czzlModel.v_name;
            model.v_remark = null;
            model.f_fwf_money = 0;
            model.f_room_money = 0;
            model.f_dd_money = 0;
            model.f_yf_money = 0;
            model.f_sp_money = 0;
            model.i_op_type = nOperateType;
            // PublicVariables.CurrentUser must be set, because its pk is read directly.
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            // A new row is added; the source room passed in is not changed.
            GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.AddRoomInfo(model);

            strLog = string.Format("手动模拟查台完成:{0};{1};nOperateType={2}", czzlModel.v_name, ddModel.v_no, nOperateType);
            LogHelper.GetLogger(typeof(TableInfoManager)).Info(strLog);
        }

        /// <summary>
        /// 根据房间信息和光控制器状态启用或关闭车位灯
        /// </summary>
        /// <param name="roomInfo">房间信息，包含车位光控制的详细信息</param>
        /// <param name="flag">是灯的状态，true为打开，false为关闭</param>
        /// <param name="isDodgeLamp">是是否是闪避车位灯，默认为false</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void IsRoomLightControlDevice(base_room_Info roomInfo, bool flag, bool isDodgeLamp = false)
        {
            // 非闪避车位灯时先控制灯设备
            if (!isDodgeLamp)
            {
                // 控制光设备的操作，根据flag的值决定是关闭还是打开光
                FourHardwareClass four = new FourHardwareClass();
                // When isDodgeLamp is false, the hardware command is sent before and regardless of
                // the IsRoomLight check below.
                if (flag == false)
                {
                    four.IsToFourHardware(roomInfo, FourHardwareOperateEnum.CloseLamp, 1, 1,0);

                }
                else
                {
                    four.IsToFourHardware(roomInfo, FourHardwareOperateEnum.OpenLamp, 1, 1, 0);

                }
            }

            // 检查光控制器是否符合条件
            if (!IsRoomLight(roomInfo))
            {
                // Returning here skips both saving i_lamp_status and the lamp-controller call, so
                // the stored flag keeps its old value.
                return;
            }

            // 更新车位的光控制状态，根据flag是否为true决定是否打开车位光
            roomInfo.i_lamp_status = flag ? 1 : 0;
            // The lamp flag is saved before the controller command is sent; the five-second timer
            // reads this flag to pick rooms.
            GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);

            // The module and switch numbers stored on the room select the lamp to switch.
            OpenLightControlDevice(roomInfo.v_lamp_facility_no, roomInfo.v_lamp_switch_no, flag);
        }
        /// <summary>
        /// 判断是否需要车位灯
        /// </summary>
        /// <param name="roomInfo">房间对象</param>
        /// <returns>是否需要车位灯</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsRoomLight(base_room_Info roomInfo)
        {
            List<int> sothDevicelist = null;
            string enableVoiceControl, enableLampControl, enableVoiceElectricControl;
            bool isMainDeviceConnected;
            // 厂商
            LightControlDeviceManufacturers lightControlDeviceManufacturers;
            // The cheap checks on the room run first: no room, no switch number, or a temporary
            // record all mean no lamp.
            if (roomInfo == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(roomInfo.v_lamp_switch_no))
            {
                return false;
            }
            if (roomInfo.i_temp == 1)
            {
                return false;
            }

            // An empty or missing controller list is logged and counts as no lamp.
            sothDevicelist = CloudServerHelper.CloudServerHelper.GetLighControlList();
            if (sothDevicelist == null || sothDevicelist.Count == 0)
            {
                LogHelper.WriteLog("RoomLight", "未获取到车位灯控制器列表", 0);
                return false;
            }

            // Convert.ToInt32 treats a null setting as 0 but throws on non-numeric text.
            enableVoiceElectricControl = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_electric_control);
            isMainDeviceConnected = QuaviNex.Core.DataServerHelper.IServer != null;
            lightControlDeviceManufacturers = LightControlDeviceManufacturers.云易通;
            // The second manufacturer value is chosen only when the setting is 1 and a server
            // proxy already exists; otherwise the default value stays.
            if (Convert.ToInt32(enableVoiceElectricControl) == 1 && isMainDeviceConnected)
            {
                lightControlDeviceManufacturers = LightControlDeviceManufacturers.声电宝;
            }

            // 如果使用声电宝控制器
            if (lightControlDeviceManufacturers == LightControlDeviceManufacturers.声电宝)
            {
                enableVoiceControl = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_control);
                // Only the exact text "0" disables control, so a null or empty setting counts as
                // enabled.
                return enableVoiceControl != "0";
            }

            // As above, only "0" disables lamp control.
            enableLampControl = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_lamp_control);
            //如果没有设置车位光控制器
            if (enableLampControl == "0")
            {
                return false;
            }

            // 满足条件时返回true
            return true;
        }

        /// <summary>
        /// 根据设备信息和光状态控制光控设备
        /// </summary>
        /// <param name="m_strModuleNumber">设备模块的编号</param>
        /// <param name="m_strSwitchNo">开关号，指定被操作的开关</param>
        /// <param name="IsOpenLight">true为开灯，false为关灯</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void OpenLightControlDevice(string m_strModuleNumber, string m_strSwitchNo, bool IsOpenLight)
        {
            string hostLampControl = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_host_lamp_control);
            // The existing proxy is reused only when host lamp control is "0" and a proxy is
            // present; any other case builds a new proxy first.
            if (hostLampControl == "0" && QuaviNex.Core.DataServerHelper.IServer != null)
            {
                QuaviNex.Core.DataServerHelper.IServer.OperateLampControl(m_strModuleNumber, m_strSwitchNo, IsOpenLight, null, null);
            }
            else
            {
                QuaviNex.Core.DataServerHelper.CreateServerProxy();
                QuaviNex.Core.DataServerHelper.IServer.OperateLampControl(m_strModuleNumber, m_strSwitchNo, IsOpenLight, null, null);
            }
        }


        /// <summary>
        /// 通过房间信息查询出所有的金额
        /// </summary>
        /// <param name="czzlModel">台子model；</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static decimal getStrringMoney(base_room_Info czzlModel)
        {
            decimal money = 0;
            // Outside the Jjsq edition the total is always 0.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Jjsq)
            {
                // The room's rule key i_jfgz_pk is passed as a string to find the bill's employee
                // time-rule rows.
                List<bill_order_emp_time_rules> ourList = new BillOrderEmpTimeRuleManager().GetBillOrderEmpTimeRuleList(czzlModel.i_jfgz_pk.ToString());
                if (ourList != null && ourList.Count > 0)
                {
                    // Each Sum over decimal? skips null prices and yields 0, not null, for a
                    // non-empty list, so the casts below cannot fail. Example: f_room_money values 10,
                    // null, 5 and f_fwf_money values 2, 3, null give 15 + 5 = 20.
                    decimal? qc_money = ourList.Sum(p => p.f_room_money);
                    money = (decimal)qc_money;
                    decimal? qc_guest_money = ourList.Sum(p => p.f_fwf_money);
                    money = (decimal)(money + qc_guest_money);
                }
            }
            return money;
        }

        /// <summary>
        /// 创建一条控制灯的提醒或熄灭的线程
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CreateRemindOrTurnOffLightsThread()
        {
            // The lamp timer runs only in the Jjsq edition.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.Jjsq)
            {
                return;
            }
            // Both guards stop a second timer from being created by a repeated call.
            if (_IsStartTimer)
            {
                return;
            }
            if (_TimerRemindOrTurnOffLights != null)
            {
                return;
            }
            _IsStartTimer = true;
            // A due time of 0 runs the first check at once on a thread-pool thread, then every
            // 5000 ms.
            _TimerRemindOrTurnOffLights = new System.Threading.Timer(RemindOrTurnOffLightsTiemrClick, null, 0, 5000);
            LogHelper.WriteLog("RoomLog", string.Format("注销车位开灯--提醒开灯定时器"), 0);
        }

        /// <summary>
        /// 定时检查：未开台而灯仍亮着的车位关灯
        /// </summary>
        private static void RemindOrTurnOffLightsTiemrClick(object state)
        {
            try
            {
                // Only rooms with status 0 whose lamp flag is 1 are switched off, and the hardware
                // close command is sent as well.
                foreach (base_room_Info roomInfo in GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList())
                {
                    if (roomInfo.i_status == 0 && roomInfo.i_lamp_status == 1)
                    {
                        // When IsRoomLight passes, the flag becomes 0 and the room drops out of
                        // the next pass; when it fails, the flag stays 1 and the room is picked
                        // again five seconds later.
                        IsRoomLightControlDevice(roomInfo, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception ends only the current pass; the timer keeps firing on its
                // schedule.
                LogHelper.WriteErrorLog(typeof(TableInfoManager), "车位关灯定时检查出错", ex);
            }
        }

    }
}

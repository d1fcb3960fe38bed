/*
 * Opens a table for a room from a clock device request. A config switch gates the feature. The
 * staff card is resolved to a staff record, and the device's IP address is resolved to a room. The
 * room's status and the guest card then decide the outcome: a recognised guest card only saves a
 * record against that card, while an idle room (status 0) is opened through TableInfoManager with
 * a fresh bill number and then recorded. The static Instance getter refreshes BaoZhongQiStringNum
 * from configuration on every access, and each request ends with a bool result, a res message and
 * one log line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;

using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.RoomManager;
using QuaviNex.Common;
using VallaNia;
using QuaviNex.Log;
namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// Each read re-parses the BaoZhongQiStringNum setting before returning the shared
        /// instance. A non-numeric value such as "abc" makes TryParse fail and leaves 0, while "12"
        /// stores 12.
        /// </summary>
        public static ClockTelegraphOperation Instance
        {
            get
            {
                string str = CFConfigHelper.GetAppConfig("BaoZhongQiStringNum");
                Int32 result = 0;
                Int32.TryParse(str, out result);
                BaoZhongQiStringNum = result;

                return instance;
            }

        }



        public static BaoZhongQiItemDataDalegate ItemListDataDalegateMothod;

        private List<base_room_type> roomTypeInfoList;

        /// <summary>
        /// Holds the last value parsed by the Instance getter; it is 0 until Instance is first
        /// read, or when the setting is not an integer.
        /// </summary>
        static Int32 BaoZhongQiStringNum = 0;

        private static ClockTelegraphOperation instance;


        /// <summary>
        /// Returns true only when a guest-card record is saved or the room is opened; otherwise res
        /// carries the reason. Every exception is caught and turned into false, and the accumulated
        /// log text is written once at the end in every case.
        /// </summary>
        public bool StartOpenTable(string strDeviceID, string strDeviceIPAddress, string strBzCardID, string strKeRenCardID, out string res)
        {
            bool flag = false;
            res = "";
            string strLog = string.Format("操作方法【StartOpenTable】 参数:【strDeviceIPAddress】:{0}【strDeviceID】:{1}", strDeviceIPAddress, strDeviceID);
            try
            {
                base_room_Info roomInfoModel = null;  //房间信息

                string strBzqOpenTable = CFConfigHelper.GetAppConfig("BaoZhongQiOpenTable");

                // Only the exact string "0" disables the feature; any other returned value lets
                // the request proceed.
                if (strBzqOpenTable == "0")
                {
                    res = "报钟器开台功能未启用";
                    strLog = strLog + "报钟器参数,";
                }
                else
                {
                    // strLog is passed by reference, so getBzOperation can append to the log; a
                    // null result stops the request.
                    emp_staff_info zcyxStaffInfoModel = getBzOperation(strBzCardID, ref strLog, true);

                    if (zcyxStaffInfoModel == null)
                    {
                        res = "报钟工号查询失败";
                        strLog = strLog + "查询房吧工号失败";
                    }
                    else
                    {
                        roomInfoModel = getBzqRoomInfo(strDeviceIPAddress, ref strLog);
                        if (roomInfoModel == null)
                        {
                            res = "开台房间信息获取失败";
                            strLog = strLog + "获取开台房间信息失败";
                        }
                        else if (roomInfoModel.i_status == 3)
                        {
                            // For statuses 3, 5 and 6 the log text is replaced rather than
                            // appended, so these entries hold only the device, the room number and
                            // the room name.
                            strLog = "报钟器【" + strDeviceID + "】房间【" + roomInfoModel.v_no + "】【" + roomInfoModel.v_name + "】房台状态不允许开台";
                            res = "房间【" + roomInfoModel.v_no + "】【" + roomInfoModel.v_name + "】房台状态不允许开台";
                        }
                        else if (roomInfoModel.i_status == 5)
                        {
                            strLog = "报钟器【" + strDeviceID + "】房间【" + roomInfoModel.v_no + "】【" + roomInfoModel.v_name + "】房台已被占用";
                            res = "房间【" + roomInfoModel.v_no + "】【" + roomInfoModel.v_name + "】房台已被占用";
                        }
                        else if (roomInfoModel.i_status == 6)
                        {
                            strLog = "报钟器【" + strDeviceID + "】房间【" + roomInfoModel.v_no + "】【" + roomInfoModel.v_name + "】房台已经开台";
                            res = "房间【" + roomInfoModel.v_no + "】【" + roomInfoModel.v_name + "】房台已经开台";
                        }
                        else if (isHnadInfo(strKeRenCardID))
                        {
                            // The guest card is checked before the disable flag and the remaining
                            // statuses. On this path the visit is recorded without opening the
                            // table, and getHandInfo sets res itself when it fails.
                            base_hand_info handInfoModel = getHandInfo(strKeRenCardID, roomInfoModel, ref res, zcyxStaffInfoModel);

                            if (handInfoModel == null)
                            {
                                strLog = strLog + "客人信息查询失败," + res;
                            }
                            else
                            {
                                strLog = strLog + "保存报钟记录" + roomInfoModel.v_name;
                                // flag is set before the record is saved; if AddEmpBzRecord
                                // throws, the catch resets it to false.
                                flag = true;
                                AddEmpBzRecord(zcyxStaffInfoModel, roomInfoModel, handInfoModel, 0, null, 0);
                            }
                        }
                        else if (roomInfoModel.i_disable == 1)
                        {
                            res = roomInfoModel.v_name + "已停用";
                            strLog = strLog + roomInfoModel.v_name + "已停用";
                        }
                        else if (roomInfoModel.i_status == 3)
                        {
                            res = roomInfoModel.v_name + "房台状态不允许开台";
                            strLog = strLog + roomInfoModel.v_name + "房台状态不允许开台";
                        }
                        else if (roomInfoModel.i_status == 1)
                        {
                            res = roomInfoModel.v_name + "房台正在使用";
                            strLog = strLog + roomInfoModel.v_name + "房台正在使用";
                        }
                        else if (roomInfoModel.i_status == 0)
                        {
                            List<base_time_rules> listRes = new TimeRulesManager().GetTimeRulesModelList();
                            // If no time rule has pk 0, ResModel is null and is passed on as
                            // null.
                            base_time_rules ResModel = listRes.FirstOrDefault(q => q.pk == 0);

                            // A new GUID serves as the bill number, so each opening gets a
                            // distinct value.
                            string strBillNo = Guid.NewGuid().ToString();

                            // The room's configured people count becomes its current occupancy
                            // before the model is handed to TableInfoManager.
                            roomInfoModel.i_people = roomInfoModel.i_number_people;

                            StartOpenTableClass sotModel = new StartOpenTableClass();

                            sotModel.roomInfo = roomInfoModel;

                            sotModel.timeRulesModel = ResModel;

                            sotModel.strBillNo = strBillNo;

                            base_bzq_parameter_setting settingModel = ClockTelegraphManager.Instance.GetjccsModelByKey("IsBindEmp");
                            // The staff member is bound to the opening only when the IsBindEmp
                            // parameter exists and its value is exactly "1"; otherwise yxEmpModel
                            // stays unset.
                            if (settingModel != null && settingModel.v_value == "1")
                            {
                                sotModel.yxEmpModel = zcyxStaffInfoModel;
                            }

                            // The log entry and the staff record follow only if this call returns
                            // without throwing.
                            TableInfoManager.StartOpenTable(sotModel, DataInfoTypeSource.NativeInfo);

                            strLog = strLog + "包房已开台" + roomInfoModel.v_name;
                            flag = true;

                            AddEmpBzRecord(zcyxStaffInfoModel, roomInfoModel, null, 0, null, 0);
                        }
                        else
                        {
                            // Reached for a room that is enabled, has no recognised guest card and
                            // has a status other than 0, 1, 3, 5 or 6.
                            res = roomInfoModel.v_name + "开台失败";
                            strLog = strLog + roomInfoModel.v_name + "开台失败";
                        }
                    }
                }

            }
            catch (Exception)
            {
                // The exception is discarded. No detail is added to the log, and the caller sees
                // only false, with res holding whatever it held when the exception was thrown.
                strLog = strLog + "";
                flag = false;
            }

            // WriteError is used for every outcome, success included.
            LogHelper.WriteError(strLog);
            return flag;


        }

    }
}

/*
 * Handles bell and call-service reports from clock telegraph devices and records staff operations.
 * GetDeviceIPAddress and AddBellFastServer look up the device record through
 * ClockTelegraphManager. AddBellFastServer then finds the device's room through RoomInfoManager
 * and, when the room is in use, writes the service type and call time onto the room. Every outcome
 * of a report is logged through WriteClockTelegraphlog with the same identifying prefix.
 * AddEmpBzRecord builds one staff operation record from whichever optional objects are supplied
 * and saves it.
 */
using System;
using GarviTro;
using System.Printing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Threading;
using System.Windows;
using System.Printing.IndexedProperties;
using System.Windows.Media.Animation;
using System.Security.Cryptography;
using System.Windows.Controls;
using System.Data.Common;
using System.Data.SqlClient;
using System.Resources;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Log;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        #region 辅助--自定义功能AddXXX

        /// <summary>
        /// 获取设备IP地址
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public string GetDeviceIPAddress(string deviceId)
        {
            // Returns an empty string when no device record exists for the id, so callers cannot
            // tell an unknown device from one with no stored address.
            string strDeviceIPAddress = "";
            base_bzq_info bzqInfo = ClockTelegraphManager.Instance.GetClockTreasureModel(deviceId);
            if (bzqInfo != null)
                strDeviceIPAddress = bzqInfo.v_ip_address;
            return strDeviceIPAddress;
        }

        /// <summary>
        /// 记录电讯通信数据信息
        /// </summary>
        /// <param name="e"></param>
        private void WriteClockTelegraphlog(string e)
        {
            // A null or empty message writes nothing to the log.
            if (string.IsNullOrEmpty(e)) return;
            LogHelper.WriteErrorLog(BLTransLanguage.LogType(127), e);

        }


        /// <summary>
        /// 记录系统日志
        /// </summary>
        /// <param name="logMessage"></param>
        public void InertSystemLoggerMessage(string logMessage)
        {
            // Writes to the same log type as WriteClockTelegraphlog but without its empty-message
            // check.
            LogHelper.WriteErrorLog(BLTransLanguage.LogType(127), logMessage);
        }


        /// <summary>
        /// 通讯服务器上报
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="i_server_type"></param>
        public bool AddBellFastServer(string deviceId, string strDeviceIPAddress, int i_server_type)
        {
            // Stays false on every early exit; only the room update result can make it true.
            bool bool_result = false;
            //PS默认为报饭
            string strType = BLTransLanguage.ZxComRecordType2(2);
            string logMessage = "";
            // This prefix starts every log line the method writes, whichever outcome is logged.
            logMessage = $"对讲系统编号：{deviceId}  设备IP:{strDeviceIPAddress}  Data:{i_server_type}";

            // An unknown device id is logged and rejected before any room lookup.
            base_bzq_info bzqInfo = ClockTelegraphManager.Instance.GetClockTreasureModel(deviceId);
            if (bzqInfo == null)
            {
                this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(1));
                return bool_result;
            }

            base_room_Info roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(Convert.ToInt32(bzqInfo.i_room_pk));
            if (roomInfo == null)
            {
                // The stored IP is cleared and saved only when it is not already empty, so
                // repeated reports for a missing room cause no further updates.
                if (!string.IsNullOrEmpty(bzqInfo.v_ip_address))
                {
                    bzqInfo.v_ip_address = "";
                    ClockTelegraphManager.Instance.UpdateClockTreasure(bzqInfo);
                }
                this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(2));
                return bool_result;
            }

            // A null room status becomes 0, so a room with no status fails the in-use check and is
            // handled like any other room not in use.
            int status = roomInfo.i_status ?? default(int);
            //判断房间是否在用
            if (status != 1)
            {
                if (!string.IsNullOrEmpty(bzqInfo.v_ip_address))
                {
                    bzqInfo.v_ip_address = "";
                    ClockTelegraphManager.Instance.UpdateClockTreasure(bzqInfo);
                }
                this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(3));
                return bool_result;
            }

            //通讯类型
            switch (i_server_type)
            {
                // Report codes and record-type indexes differ: for example, code 2 maps to index 1
                // and code 1 maps to index 5.
                case 2:
                    strType = BLTransLanguage.ZxComRecordType2(1);
                    break;
                case 3:
                    strType = BLTransLanguage.ZxComRecordType2(2);
                    break;
                case 4:
                    strType = BLTransLanguage.ZxComRecordType2(3);
                    break;
                case 5:
                    strType = BLTransLanguage.ZxComRecordType2(4);
                    break;
                case 1:
                    strType = BLTransLanguage.ZxComRecordType2(5);
                    break;
                case 6:
                    strType = BLTransLanguage.ZxComRecordType2(6);
                    break;
                case 7:
                    strType = BLTransLanguage.ZxComRecordType2(7);
                    break;
                case 8:
                    strType = BLTransLanguage.ZxComRecordType2(8);
                    break;
                case 9:
                    strType = BLTransLanguage.ZxComRecordType2(9);
                    break;
                case 10:
                    strType = BLTransLanguage.ZxComRecordType2(10);
                    break;
                case 9998:
                    strType = BLTransLanguage.ZxComRecordType2(12); //心跳
                    break;
                case 9990:
                    strType = ""; //电讯端被叫
                    break;
                // Codes with no case keep the initial value, which is the same type that code 3
                // produces.
                default:
                    break;
            }

            // Both timestamps come from separate DateTime.Now calls, so they can differ by a few
            // ticks.
            roomInfo.t_create_time = DateTime.Now;
            roomInfo.t_call = DateTime.Now;
            roomInfo.v_fast_server_content = strType;

            // Nothing is written to the room unless the device and room checks above passed.
            bool_result = RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);

            if (bool_result)
            {
                // The log suffix depends on the code: 9998 and 9990 each have their own, and all
                // other codes share a third.
                if (i_server_type == 9998)
                {
                    this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(4));
                }
                else if (i_server_type == 9990)
                {
                    this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(5));
                }
                else
                {
                    this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(6));
                }
            }
            else
            {
                this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(0));
            }

            return bool_result;
        }


        /// <summary>
        /// 添加自定义员工操作信息
        /// </summary>
        public void AddEmpBzRecord(emp_staff_info BzStaffInfo, base_room_Info roomInfo, base_hand_info handInfo, int Type, bill_prestore_item prestoreItem, int dispatchingTytpe)
        {
            // A missing staff member means no record is created; the room, hand and prestore item
            // may each be null.
            if (BzStaffInfo == null)
                return;
            base_bzq_emp_operation_record record = new base_bzq_emp_operation_record();

            //员工信息
            record.i_bz_pk = BzStaffInfo.pk;
            record.v_bz_name = BzStaffInfo.v_name;
            record.v_bz_no = BzStaffInfo.v_no;

            //房台信息
            if (roomInfo != null)
            {
                record.i_room_pk = roomInfo.pk;
                record.v_room_name = roomInfo.v_name;
                record.v_dd_no = roomInfo.v_dd_no;
                record.v_room_no = roomInfo.v_no;
            }

            //手牌信息
            if (handInfo != null)
            {
                record.i_hand_pk = handInfo.pk;
                record.v_hand_no = handInfo.v_no;
                record.v_hand_name = handInfo.v_name;
                // When both a room and a hand are given, the hand's room number replaces the
                // room's own number because it is assigned later.
                record.v_room_no = handInfo.v_room_no;
            }

            record.i_type = Type;

            if (prestoreItem != null)
            {
                record.i_goods_pk = prestoreItem.i_item_pk;
                record.v_goods_no = prestoreItem.v_item_no;
                record.v_goods_guid = prestoreItem.v_dishes_key;
                record.v_goods_name = prestoreItem.v_item_name;
                record.f_amount = prestoreItem.f_amount;
            }

            record.t_create_time = DateTime.Now;
            record.i_dispatching_type = dispatchingTytpe;
            // The record is saved with whatever fields were filled; fields for any null argument
            // keep their defaults.
            ClockTelegraphManager.Instance.AddClockTreasureEmpBzRecord(record);

        }
        #endregion

    }
}

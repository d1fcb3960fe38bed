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
            string strDeviceIPAddress = "";
            base_bzq_info bzqInfo = DBHelperBase.GetBzqInfo(deviceId);
            if (bzqInfo != null)
                strDeviceIPAddress = bzqInfo.c_ip_address;
            return strDeviceIPAddress;
        }

        /// <summary>
        /// 记录电讯通信数据信息
        /// </summary>
        /// <param name="e"></param>
        private void WriteClockTelegraphlog(string e)
        {
            if (string.IsNullOrEmpty(e)) return;
            ExceptionLogTool.LogHelper.WriteLog(BLTransLanguage.LogType(127), e);

        }


        /// <summary>
        /// 记录系统日志
        /// </summary>
        /// <param name="logMessage"></param>
        public void InertSystemLoggerMessage(string logMessage)
        {
            ExceptionLogTool.LogHelper.WriteLog(BLTransLanguage.LogType(127), logMessage);
        }


        /// <summary>
        /// 通讯服务器上报
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="i_server_type"></param>
        public bool AddBellFastServer(string deviceId, string strDeviceIPAddress, int i_server_type)
        {
            bool bool_result = false;
            //PS默认为报饭
            string strType = BLTransLanguage.ZxComRecordType2(2);
            string logMessage = "";
            logMessage = $"对讲系统编号：{deviceId}  设备IP:{strDeviceIPAddress}  Data:{i_server_type}";

            // The device record is read again here rather than taken from GetDeviceIPAddress, so
            // the IP clearing below acts on the stored record for this id; an unknown id logs and
            // returns false without touching the database.
            base_bzq_info bzqInfo = DBHelperBase.GetBzqInfo(deviceId);
            if (bzqInfo == null)
            {
                this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(1));
                return bool_result;
            }

            base_room_Info roomInfo = DBTools.GetRoomInfoByBZQ(BellTcpSocketManage.getDbContext(), Convert.ToInt32(bzqInfo.i_room_pk));
            if (roomInfo == null)
            {
                if (!string.IsNullOrEmpty(bzqInfo.c_ip_address))
                {
                    // Clearing the address is only written when one is present, so repeated calls
                    // from an unlinked or idle room cause no further updates. The call itself is
                    // still logged and reported as false.
                    bzqInfo.c_ip_address = "";
                    DBHelperBase.UpdateBzqInfoEntity(bzqInfo);
                }
                this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(2));
                return bool_result;
            }

            // A null status counts as 0, so a room with no status is treated as not in service.
            int status = roomInfo.i_status ?? default(int);
            //判断房间是否在用
            if (status != 1)
            {
                if (!string.IsNullOrEmpty(bzqInfo.c_ip_address))
                {
                    bzqInfo.c_ip_address = "";
                    DBHelperBase.UpdateBzqInfoEntity(bzqInfo);
                }
                this.WriteClockTelegraphlog(logMessage + BLTransLanguage.ZxBellRecord(3));
                return bool_result;
            }

            //通讯类型
            switch (i_server_type)
            {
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
                default:
                    break;
            }

            // The call time and the create time are stamped with the same moment, so every
            // accepted call, heartbeats included, overwrites both the previous call and its type
            // on the room.
            roomInfo.t_create_time = DateTime.Now;
            roomInfo.t_call = DateTime.Now;
            roomInfo.c_call_type = strType;

            bool_result = DBTools.UpdateRoomInfo(BellTcpSocketManage.getDbContext(), roomInfo);

            // The log suffix depends on the code: 4 for heartbeat, 5 for 9990, 6 for any other
            // call, 0 when the room update fails.
            if (bool_result)
            {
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
            if (BzStaffInfo == null)
                return;
            base_bzq_emp_operation_record record = new base_bzq_emp_operation_record();

            //员工信息
            record.i_bz_pk = BzStaffInfo.GetUserID();
            record.c_bz_name = BzStaffInfo.c_name;
            record.deptGuid = BzStaffInfo.BelongDepartmentId;

            //房台信息
            if (roomInfo != null)
            {
                record.i_room_pk = roomInfo.GetRoomID();
                record.c_room_name = roomInfo.c_room_name;
                record.i_room_type = roomInfo.i_room_type;
                record.c_room_num = roomInfo.c_room_num;
            }

            //手牌信息
            if (handInfo != null)
            {
                record.i_hand_pk = handInfo.GetHandID();
                record.i_hand_num = handInfo.i_hand_num;
                record.c_hand_code = handInfo.c_hand_code;
                // When both a room and a hand tag are given, the room number is taken from the
                // hand tag, overwriting the one copied from the room.
                record.c_room_num = handInfo.c_room_num;
            }

            record.i_type = Type;

            if (prestoreItem != null)
            {
                record.i_goods_pk = prestoreItem.i_item_pk;
                record.i_am = prestoreItem.i_am;
                record.i_pm = prestoreItem.i_pm;
                record.c_goods_name = prestoreItem.c_item_name;
                record.f_amount = prestoreItem.f_amount;
            }

            // The record time is the local time at insertion, not the time of the operation
            // itself.
            record.t_create_time = DateTime.Now;
            record.i_dispatching_type = dispatchingTytpe;
            DBHelperBase.AddSingleEntity(record);

        }
        #endregion

    }
}

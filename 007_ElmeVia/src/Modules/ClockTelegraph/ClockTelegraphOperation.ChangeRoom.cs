/*
 * Handles a room change reported by a clock-telegraph device. It identifies the operator by card,
 * finds the source and target rooms either by name or from the device's IP address, and then moves
 * either the guest's hand tag or the room's usage to the target room. Every step adds to one trace
 * string, which is written to the log once per call. The method returns true only when the move is
 * done or the hand tag is already in the target room.
 */
using System;
using System.Linq;
using System.Windows;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Web;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Management;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxdaVio;
using Application = System.Windows.Application;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.RoomManager;
using BelleRa;
using VallaNia;
namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 报钟系统
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 报钟换房
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="roomNo"></param>
        /// <param name="newRoomNo"></param>
        /// <param name="kerenShouPaiNo"></param>
        /// <param name="strBzCardID"></param>
        /// <returns></returns>
        public bool changeRoom(string strDeviceID, string strDeviceIPAddress, string roomNo, string newRoomNo,string kerenShouPaiNo,string strBzCardID)
        {
            // Stays false unless a branch below completes the move; the catch block sets it back
            // to false.
            bool boolRes = false;
            string errorLog = null;
            // Starts the trace with the device IP, device ID and source room name. Helpers receive
            // it by ref so they can add their own failure reason.
            errorLog = string.Format("   入参：deviceip：{0};deviceid:{1};roomNo:{2};", strDeviceIPAddress, strDeviceID, roomNo);
            //报钟
            try
            {   //查询报钟员信息
                // The operator must be found by card before any room is touched; on failure the
                // helper has already written the reason into errorLog.
                emp_staff_info bzOperation = getBzOperation(strBzCardID, ref errorLog, true);
                if (bzOperation == null)
                {
                    WriteLog(errorLog);
                    return false;
                }
                //原房间数据
                base_room_Info roomInfo = null;
                // With no source room name, the source room is the one bound to the calling
                // device's IP address.
                if (string.IsNullOrEmpty(roomNo))
                {
                    roomInfo = getBzqRoomInfo(strDeviceIPAddress, ref errorLog);
                    if (roomInfo == null)
                    {
                        WriteLog(errorLog);
                        return false;
                    }
                }
                else
                {
                    // Matches on the display name v_name, not the room number v_no; if names
                    // repeat, the first match is used.
                    roomInfo = RoomInfoManager.Instance.GetRoomInfoModelList().FirstOrDefault(g => g.v_name == roomNo);
                    if (roomInfo == null)
                    {
                        errorLog = errorLog + "  报钟换房，未查询到房间信息，房间号：" + roomNo + "。\r\n";
                        WriteLog(errorLog);
                        return false;
                    }
                }
                // Status 0 means idle, and an idle source room has nothing to move.
                if (roomInfo.i_status == 0)
                {
                    errorLog = errorLog + string.Format("  报钟换房，原房间{0}（{1}）为空闲状态，不能换房。\r\n", roomInfo.v_no, roomInfo.v_name);
                    WriteLog(errorLog);
                    return false;
                }
                errorLog = errorLog + string.Format("  报钟换房，原房间{0}（{1}）。\r\n", roomInfo.v_no, roomInfo.v_name);
                //新房间数据
                base_room_Info roomInfo1 = null;
                // A target found from the device IP is not checked for idle status here; only the
                // room-usage branch further down tests it.
                if (string.IsNullOrEmpty(newRoomNo))
                {
                    roomInfo1 = getBzqRoomInfo(strDeviceIPAddress, ref errorLog);
                    if (roomInfo1 == null)
                    {
                        WriteLog(errorLog);
                        return false;
                    }
                }
                else
                {
                    roomInfo1 = RoomInfoManager.Instance.GetRoomInfoModelList().FirstOrDefault(g => g.v_name == newRoomNo);
                    if (roomInfo1 == null)
                    {
                        errorLog = errorLog + "  报钟换房，未查询到房间信息，房间号：" + newRoomNo + "。\r\n";
                        WriteLog(errorLog);
                        return false;
                    }
                    // A target given by name must be idle before any move.
                    if (roomInfo1.i_status != 0)
                    {
                        errorLog = errorLog + string.Format("  报钟换房，新房间{0}（{1}）不是空闲状态，不能换房。\r\n", roomInfo1.v_no, roomInfo1.v_name);
                        WriteLog(errorLog);
                        return false;
                    }
                }
                //报钟
                if (isHnadInfo(kerenShouPaiNo))
                {
                    //查询客人手牌信息(如果存在客户手牌，则移动手牌)
                    base_hand_info isHandInfo = getHandInfo(kerenShouPaiNo, roomInfo1, ref errorLog, bzOperation);
                    // Only a hand tag with status 1 is acted on.
                    if (isHandInfo != null && isHandInfo.i_status == 1)
                    {
                        // The tag moves only if it is recorded in the source room. For example, a
                        // tag in room pk 12 with source pk 12 goes to the target. boolRes is set
                        // before the call, so an exception in ChangeHandRoom still ends as false
                        // through the catch.
                        if (isHandInfo.i_room_pk == roomInfo.pk)
                        {
                            boolRes = true;
                            ChangeHandRoom(isHandInfo, roomInfo1);
                        }
                        else if (isHandInfo.i_room_pk == roomInfo1.pk)
                        {
                            // A tag already in the target counts as success, so a repeated report
                            // still returns true.
                            errorLog = errorLog + "  报钟换房，手牌：" + isHandInfo.v_no + "已在新房间。\r\n";
                            boolRes = true;
                        }
                        else
                        {
                            // A tag in any other room fails; boolRes stays false.
                            errorLog = errorLog + "  报钟换房，手牌：" + isHandInfo.v_no + "不在原房间。\r\n";
                        }
                    }
                    else if (string.IsNullOrEmpty(errorLog))
                    {
                        errorLog = errorLog + "  报钟换房，手牌：" + isHandInfo.v_no + "状态异常。\r\n";
                    }
                }
                else
                {
                    // Without a hand tag, the room's usage is transferred as a whole, and only
                    // into an idle target.
                    if (roomInfo1.i_status == 0)
                    {
                        boolRes = true;
                        ChangeRoomManager.ChangedUsingSelectTable(roomInfo, roomInfo1, null);
                    }
                    else
                    {
                        errorLog = errorLog + "  报钟换房，新房间：" + roomInfo1.v_name + "不是空闲状态。\r\n";
                    }
                }
            }
            catch (Exception)
            {
                // Any exception here gives false, and the trace records only this general message.
                errorLog = errorLog + "  报钟换房，修改房间状态异常。\r\n";
                boolRes = false;
            }

            if (boolRes)
                errorLog = errorLog + "  报钟换房成功。\r\n";
            // One log write covers every path that passed the early checks, success or failure.
            WriteLog(errorLog);

            return boolRes;
        }
    }
}

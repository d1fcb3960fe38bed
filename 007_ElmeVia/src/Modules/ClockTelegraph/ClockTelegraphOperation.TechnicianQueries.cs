/*
 * Answers technician queries from clock devices by resolving staff and room records through
 * helpers of the partial class and reading the technician's reservation by its key.
 * QueryTechnicianStatus first requires a valid step card, then maps the technician's card type,
 * alone time, service flag and reservation into a status code plus SMIL display text.
 * getEmpPrestoreItemList resolves the room from the device IP address, then the technician, and
 * returns that technician's current reservation only when the card checks pass. Both methods build
 * an operation log string that the lookup helpers extend by reference, and write it through
 * WriteLog on most paths.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex;
using GarviTro;

using GarviTro.BLL.GoodsManagement;
using Newtonsoft.Json;
using IxdaVio;

using System.Net.NetworkInformation;
using System.Net.Sockets;
namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 查询钟示器
        /// </summary>
        /// <param name="strBuZhangNumber">步长牌号码</param>
        /// <param name="strJiShiNumber">技师号牌</param>
        /// <param name="status">技师状态(0:请开始,1:技师空闲2:技师点钟 3:技师排钟</param>
        /// <param name="result">SMIL内容</param>
        /// <returns>是否查询完成</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool QueryTechnicianStatus(string strBuZhangNumber, string strJiShiNumber, out int status, out string result)
        {
            // bRet is never set to true, so the final return yields false and is reached only from
            // the catch block.
            bool bRet = false;
            string operationLog = string.Empty;
            result = string.Empty;
            status = 0;
            try
            {
                //提取步长牌
                emp_staff_info bzCardModel = getBzOperation(strBuZhangNumber, ref operationLog);
                // A missing step card is the only lookup failure that makes the query return
                // false; the helper has already put the reason into operationLog.
                if (bzCardModel == null)
                {
                    WriteLog(operationLog);
                    return false;
                }
                //提取技师
                emp_staff_info empCardModel = getEmployeeInfo(strJiShiNumber, ref operationLog, 1, false, true);
                // An unknown technician still counts as a completed query: status 2 with the
                // default SMIL, returning true.
                if (empCardModel == null)
                {
                    status = 2;
                    result = ZenrarenSMILHelper.GetJishiSmil(null, 0);
                    WriteLog(operationLog);
                    return true;
                }
                //如果技师佩戴重卡,并且点钟或者排钟则显示个人信息
                if (empCardModel.i_type == 1 && empCardModel.t_alone_time != null)
                {
                    DateTime dtAloneTime = empCardModel.t_alone_time.Value;
                    // Interval is positive when the alone time lies ahead. With a setting of 5, a
                    // time 3 minutes ahead gives 3 and status 1, while one 2 minutes past gives -2
                    // and status 3. A non-numeric setting makes Convert.ToInt32 throw, which the
                    // catch turns into a false return.
                    TimeSpan interval = dtAloneTime - DateTime.Now;
                    // A t_alone_time from now up to the AloneRecleanMinutes app setting ahead shows the current
                    // time with status 1; a time already past or further ahead shows that time
                    // itself with status 3.
                    if (interval.TotalMinutes <= Convert.ToInt32(QuaviNex.Common.CFConfigHelper.GetAppConfig("AloneRecleanMinutes")) && interval.TotalMinutes >= 0)//单牌技师 显示空闲
                    {
                        // Both alone-time branches return without calling WriteLog.
                        result = ZenrarenSMILHelper.GetJishiSmil(DateTime.Now, 1);
                        status = 1;
                        return true;
                    }
                    else
                    {
                        result = ZenrarenSMILHelper.GetJishiSmil(dtAloneTime, 1);
                        status = 3;
                        return true;
                    }
                }
                //技师在服务中,检查有无预服务记录
                if (empCardModel.i_status == 1)
                {
                    // A technician whose i_status is 1 gets status 2 and the default SMIL without
                    // any reservation lookup.
                    status = 2;
                    result = ZenrarenSMILHelper.GetJishiSmil(null, 0);
                    WriteLog(operationLog);
                    return true;
                }
                else
                {
                    //未点钟,显示预订服务时间和预约房间
                    bill_prestore_item pritem = BillsManager.Instance.GetPrestoreItemModel(empCardModel.v_prestore_item_key);

                    result = ZenrarenSMILHelper.GetJishiSmil(null, 0);
                    // When a reservation item exists for the technician's key, the SMIL is built
                    // from that item with status 3; otherwise status 2 keeps the default SMIL.
                    if (pritem != null)
                    {
                        status = 3;
                        result = ZenrarenSMILHelper.GetJishiSmil(pritem);
                    }
                    else
                    {
                        status = 2;
                        result = ZenrarenSMILHelper.GetJishiSmil(null, 0);
                    }
                    WriteLog(operationLog);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Replaces any reasons the helpers had accumulated with a fixed message, and the
                // exception details are not logged.
                operationLog = "系统异常";
                bRet = false;
            }

            WriteLog(operationLog);
            return bRet;
        }

        /// <summary>
        /// 根据UDP消息获取房间包房预订消息
        /// </summary>
        /// <param name="strDeviceID">设备ID</param>
        /// <param name="strDeviceIPAddress">设备IP地址</param>
        /// <param name="strTechnicianStaffCardID">工号</param>
        /// <param name="empStaffModel">技师</param>
        /// <param name="roomModel">房间</param>
        /// <returns>预约单</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_prestore_item> getEmpPrestoreItemList(string strDeviceID, string strDeviceIPAddress, string strTechnicianStaffCardID, out emp_staff_info empStaffModel, out base_room_Info roomModel)
        {
            List<bill_prestore_item> lstPreStoreItem = new List<bill_prestore_item>();

            empStaffModel = null;
            roomModel = null;
            // The log starts with a failure prefix holding the IP address and device ID, and the
            // helpers append their reasons to it.
            string operationLog = string.Format("隔墙显示({0},{1}),操作失败，原因：", strDeviceIPAddress, strDeviceID);

            try
            {
                // The room is found by IP address alone; the device ID appears only in the log
                // text.
                roomModel = getBzqRoomInfo(strDeviceIPAddress, ref operationLog);
                if (roomModel == null)
                {
                    WriteLog(operationLog);
                    return lstPreStoreItem;
                }

                empStaffModel = getEmployeeInfo(strTechnicianStaffCardID, ref operationLog, 1, false, true);
                if (empStaffModel == null)
                {
                    WriteLog(operationLog);
                    return lstPreStoreItem;
                }
                // Only technicians with i_type 1 and no alone time go on to the reservation
                // lookup; any other technician gets an empty list and a logged reason.
                if (!(empStaffModel.i_type == 1 && empStaffModel.t_alone_time == null))
                {
                    operationLog += String.Format("，技师有重卡:{0}-{1},房号：{2}没有权限接受服务", empStaffModel.v_no, empStaffModel.v_name, roomModel.v_no, roomModel.v_no);
                    WriteLog(operationLog);
                    return lstPreStoreItem;
                }

                bill_prestore_item tempBsitem = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(empStaffModel.v_prestore_item_key);
                if (tempBsitem != null)
                {
                    // The list holds at most one item, the reservation referenced by the
                    // technician's key.
                    lstPreStoreItem.Add(tempBsitem);
                }
                else
                {
                    operationLog += string.Format("，技师:{0}-{1},房号：{2}没有正在的预约", empStaffModel.v_no, empStaffModel.v_name, roomModel.v_no, roomModel.v_no);
                }
            }
            catch (Exception ex)
            {
                operationLog += "系统异常";
                // On an exception the caller receives null rather than an empty list, so both must
                // be handled.
                lstPreStoreItem = null;
            }
            // Reached on success as well, so the log is written with its failure prefix even when
            // an item was found.
            WriteLog(operationLog);
            return lstPreStoreItem;
        }
    }
}

/*
 * Handles clock selection and clock dispatch requests from room terminals. Each public method
 * checks the supervisor card, the service item and the room found by the terminal's IP address. It
 * then works out which bill to charge: a guest hand card's bill, or the room's bill, opening one
 * for the room when needed. Settled bills are refused, and the technicians are booked through
 * AddServerPrestoreItem: AddDISPTYPEXUANZHONG books one named technician, while
 * AddDISPTYPEPAIZHONG takes technicians from the rotation by gender counts. Both build a log text
 * in strSync and write it before returning, and both turn any exception into a false result.
 */
using System;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.FrontSettingManagement;
using ElmeVia.Modules.EmployeeManagerMCB;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 功能：新型服务工员间通用选钟方法
        /// </summary>
        /// <param name="strDeviceID">选钟终端设备</param>
        /// <param name="strDeviceIPAddress">选钟终端IP</param>
        /// <param name="strBzCardID">班长卡号</param>
        /// <param name="strTechnicianStaffCardID">工员卡号</param>
        /// <param name="strKeRenCardID">客人卡号</param>
        /// <param name="strModelNo">钟房模式号码</param>
        /// <param name="type">选钟类型（ 1：点钟 2：加钟 3：排钟 4：点排）</param>
        /// <param name="errorMsg">错误提示信息</param>
        /// <returns></returns>
        public bool AddDISPTYPEXUANZHONG(string strDeviceID, string strDeviceIPAddress, string strBzCardID,
            string strTechnicianStaffCardID, string strKeRenCardID, string strModelNo, int type, out string errorMsg, out bool isWaitClockItem)
        {
            // Every early return leaves this false; only the two booking branches below set it to
            // true.
            bool isSuccess = false;
            string strSync = "";
            emp_staff_info bzOperationEntity = null;//班长
            base_server_item_info serverInfo = null;//服务项目
            emp_staff_info staffOperation = null;//技师/服务员
            base_room_Info bzqInfo = null;//钟房
            base_hand_info handInfo = null;//客人
            // Set only for types 2 to 4, and only when the weikechifen parameter is missing or has
            // the value "0".
            bool flag = false;//是否是钟钟房需要加入时钟项目
            string strConsumeNo = "";//消费单号

            // The out parameters are assigned first so that every return path, including the catch
            // block, leaves them defined.
            isWaitClockItem = false;
            strSync = string.Format("选钟终端ip:{0},终端设备号:{1}。", strDeviceIPAddress, strDeviceID);
            errorMsg = "";
            try
            {
                // The default label covers type 2 and any value the switch does not list.
                string strTypeName = "加钟";//选钟类型名称
                switch (type)
                {
                    case 1:
                        strTypeName = "点钟";
                        break;
                    case 3:
                        strTypeName = "排钟";
                        break;
                    case 4:
                        strTypeName = "点排";
                        break;
                    default:
                        break;
                }
                strSync = strSync + "服务类别：" + strTypeName + "。";
                //step1 : 获取班长操作卡号的合法性.
                bzOperationEntity = getBzOperation(strBzCardID, ref strSync, true);
                if (bzOperationEntity == null)
                {
                    WriteLog(strSync);
                    return isSuccess;
                }
                //step2: 获取当前时钟项目信息
                serverInfo = getServerInfo(strModelNo, ref strSync);
                if (serverInfo == null)
                {
                    WriteLog(strSync);
                    return isSuccess;
                }
                //step3: 获取服务工员操作员卡的合法性。
                staffOperation = getEmployeeInfo(strTechnicianStaffCardID, ref strSync, type, true, true);
                if (staffOperation == null)
                {
                    errorMsg = "服务卡号:" + strTechnicianStaffCardID + ",不存在或无效";
                    WriteLog(strSync);
                    return isSuccess;
                }
                //step4: 获取钟钟房信息
                bzqInfo = getBzqRoomInfo(strDeviceIPAddress, ref strSync);
                if (bzqInfo == null)
                {
                    WriteLog(strSync);
                    return isSuccess;
                }
                //step5: 钟钟房工作状态校验
                if (bzqInfo.i_status == 3)
                {
                    strSync = "终端设备号:" + strDeviceID + ",钟房编号:" + bzqInfo.v_no + "," + bzqInfo.v_name + ",钟房当前状态不允许选钟。";
                    WriteLog(strSync);
                    errorMsg = "钟房编号:" + bzqInfo.v_no + "," + bzqInfo.v_name + ",钟房当前状态不允许选钟。";
                    return isSuccess;
                }
                if (bzqInfo.i_status == 6)
                {
                    strSync = "终端设备号:" + strDeviceID + ",钟房编号:" + bzqInfo.v_no + "," + bzqInfo.v_name + ",钟房当前状态不能选钟。";
                    WriteLog(strSync);
                    errorMsg = "钟房编号:" + bzqInfo.v_no + "," + bzqInfo.v_name + ",钟房当前状态不能选钟。";
                    return isSuccess;
                }
                if (bzqInfo.i_status == 5)
                {
                    strSync = "终端设备号:" + strDeviceID + ",钟房编号:" + bzqInfo.v_no + "," + bzqInfo.v_name + ",请先进入钟钟房的待机功能。";
                    WriteLog(strSync);
                    errorMsg = "钟房编号:" + bzqInfo.v_no + "," + bzqInfo.v_name + ",请先进入钟钟房的待机功能。";
                    return isSuccess;
                }
                // The cast is unchecked, so a value outside the enum still converts; it is only
                // compared with DISP_TYPE_PAI_ZHONG further down.
                TechnicianType technicianType = (TechnicianType)type;
                //step6: 是否需要校验工员的上钟状态
                if (type >= 2 && type <= 4)
                {
                    var paramInfo = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey("weikechifen", "");
                    if (paramInfo == null || paramInfo.v_value == "0")
                    {
                        flag = true;
                    }
                }
                if (flag)
                {
                    // Any clock status other than 5 marks the item as waiting, but it is still
                    // booked. The call can then return true while errorMsg holds the estimated
                    // wait.
                    if (GetStaffClockStatus(staffOperation.pk) != 5)
                    {
                        isWaitClockItem = true;
                    }
                }
                //step7: 获取消费单
                strConsumeNo = bzqInfo.v_dd_no;
                string strHandSetting = GetConfigValue("MustUseHandCard");
                // When MustUseHandCard is "0", this branch runs even for a card that isHnadInfo
                // does not recognise, so getHandInfo decides the outcome.
                if (isHnadInfo(strKeRenCardID) || strHandSetting == "0")
                {
                    //获取客人操作工员的合法性。
                    handInfo = getHandInfo(strKeRenCardID, bzqInfo, ref errorMsg, bzOperationEntity);
                    if (handInfo == null)
                    {
                        strSync = strSync + "获取客人信息失败:" + errorMsg;
                        WriteLog(strSync);
                        return isSuccess;
                    }
                    // If the hand record has no bill number, nothing is booked and isSuccess stays
                    // false. The method then reaches the final log with errorMsg still empty.
                    if (!string.IsNullOrEmpty(handInfo.v_dd_no))
                    {
                        strConsumeNo = handInfo.v_dd_no;
                        // The settled check runs before the wait message is set, so a settled bill
                        // always reports its own message.
                        if (IsConsumeSettled(handInfo.v_dd_no))
                        {
                            strSync = strSync + "终端设备号:" + strDeviceID + ",客人卡号:" + handInfo.v_no + "的消费单已结账。";
                            WriteLog(strSync);
                            errorMsg = "客人卡号" + handInfo.v_no + "的消费单已结账，不能选钟。";
                            return false;
                        }
                        if (isWaitClockItem)
                        {
                            errorMsg = GetWaitClockMessage(staffOperation);
                        }
                        if (technicianType == TechnicianType.DISP_TYPE_PAI_ZHONG)
                        {
                            // For a DISP_TYPE_PAI_ZHONG selection, the technician's send counter
                            // is increased by one and the dispatch time is stamped before booking.
                            // If there is no work record, the booking still goes ahead.
                            GarviTro.base_new_server_work serverWorkInfo = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(staffOperation.pk);
                            if (serverWorkInfo != null)
                            {
                                serverWorkInfo.i_send_colck_number = serverWorkInfo.i_send_colck_number + 1;
                                serverWorkInfo.t_pz_clock_time = DateTime.Now;
                                AttendanceShiftManager.Instance.UpdateServerWork(serverWorkInfo);
                            }
                        }
                        // Passing handInfo puts the item on the guest's hand card; the room branch
                        // below passes null instead.
                        AddServerPrestoreItem(serverInfo, staffOperation, bzqInfo, handInfo, 1, type, ref strSync, bzOperationEntity, 0, true);
                        isSuccess = true;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(bzqInfo.v_dd_no))
                    {
                        // A bill is opened for the room only when the room has none; an existing
                        // bill number is kept.
                        strConsumeNo = OpenTableForStaff(bzqInfo, bzOperationEntity);
                    }
                    if (string.IsNullOrEmpty(strConsumeNo))
                    {
                        // A room with status 1 gets the "not opened" message, and every other
                        // status gets the "no bill" message.
                        if (bzqInfo.i_status == 1)
                        {
                            errorMsg = "钟房未开房，不能选钟。";
                            strSync = strSync + "钟房未开房。";
                        }
                        else
                        {
                            errorMsg = "钟房没有消费单，不能选钟。";
                            strSync = strSync + "钟房没有消费单。";
                        }
                        WriteLog(strSync);
                        return isSuccess;
                    }
                    if (isWaitClockItem)
                    {
                        errorMsg = GetWaitClockMessage(staffOperation);
                    }
                    // Here the wait message is set first, but a settled bill overwrites errorMsg
                    // before returning.
                    if (IsConsumeSettled(strConsumeNo))
                    {
                        strSync = strSync + "终端设备号:" + strDeviceID + ",钟房编号:" + bzqInfo.v_no + "的消费单已结账。";
                        WriteLog(strSync);
                        errorMsg = "钟房" + bzqInfo.v_no + "的消费单已结账，不能选钟。";
                        return false;
                    }
                    if (technicianType == TechnicianType.DISP_TYPE_PAI_ZHONG)
                    {
                        GarviTro.base_new_server_work serverWorkInfo = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(staffOperation.pk);
                        if (serverWorkInfo != null)
                        {
                            serverWorkInfo.i_send_colck_number = serverWorkInfo.i_send_colck_number + 1;
                            serverWorkInfo.t_pz_clock_time = DateTime.Now;
                            AttendanceShiftManager.Instance.UpdateServerWork(serverWorkInfo);
                        }
                    }
                    AddServerPrestoreItem(serverInfo, staffOperation, bzqInfo, null, 1, type, ref strSync, bzOperationEntity, 0, true);
                    isSuccess = true;
                }
                if (isSuccess)
                {
                    // The success log ends with the bill number chosen above and the type name
                    // from the switch.
                    strSync = strSync + strConsumeNo + strTypeName + "选钟成功。";
                }
            }
            catch (System.Exception)
            {
                // errorMsg keeps whatever it held when the exception was thrown, and no rollback
                // is done here, so an item already booked stays.
                strSync = strSync + "选钟出现异常。";
                isSuccess = false;
            }
            // This single write covers success, the catch block, and a hand card without a bill
            // number.
            WriteLog(strSync);
            return isSuccess;
        }

        /// <summary>
        /// 给报钟器增加派钟记录：按报钟器送来的人数（女、男、不限）从排钟轮牌依次取空闲技师，
        /// 为每位技师在客人手牌（刷手牌时）或钟房账单上添加该项目；人数不足时只给出提示，派到的记录保留
        /// </summary>
        /// <param name="type">派钟类型：TechnicianType 的值作为派钟方式；其它值（如钟机的按人数派钟 10）按排钟</param>
        /// <param name="model">派钟人数</param>
        /// <param name="isWaitClockItem">人数不足，项目等待技师</param>
        /// <returns>true、成功 false、失败</returns>
        public bool AddDISPTYPEPAIZHONG(string strDeviceID, string strDeviceIPAddress, string strBzCardID, string strTechnicianStaffCardID, string strKeRenCardID, string strModelNo, int type, TechnicianArrangementModel model, out bool isWaitClockItem, out string errorMsg)
        {
            bool isSuccess = false;
            isWaitClockItem = false;
            errorMsg = "";
            string strSync = string.Format("派钟终端ip:{0},终端设备号:{1}。", strDeviceIPAddress, strDeviceID);
            try
            {
                emp_staff_info bzOperationEntity = getBzOperation(strBzCardID, ref strSync, true);
                // A null model is treated like an invalid supervisor card: the log is written and
                // false is returned with errorMsg empty.
                if (bzOperationEntity == null || model == null)
                {
                    WriteLog(strSync);
                    return isSuccess;
                }
                base_server_item_info serverInfo = getServerInfo(strModelNo, ref strSync);
                if (serverInfo == null)
                {
                    errorMsg = "没有找到对应服务项目";
                    WriteLog(strSync);
                    return isSuccess;
                }
                base_room_Info bzqInfo = getBzqRoomInfo(strDeviceIPAddress, ref strSync);
                if (bzqInfo == null)
                {
                    WriteLog(strSync);
                    return isSuccess;
                }
                // Closed (3), under repair (5) and cleaning (6) rooms take no dispatch, as in 选钟.
                if (bzqInfo.i_status == 3 || bzqInfo.i_status == 5 || bzqInfo.i_status == 6)
                {
                    errorMsg = "钟房编号:" + bzqInfo.v_no + "," + bzqInfo.v_name + ",钟房当前状态不能派钟。";
                    WriteLog(strSync + errorMsg);
                    return isSuccess;
                }
                base_hand_info handInfo = null;
                // Defaults to the room's bill; a recognised hand card replaces it even when the
                // card's bill number is empty.
                string strConsumeNo = bzqInfo.v_dd_no;
                // Unlike selection, MustUseHandCard is not read here, and a hand card with no bill
                // never leads to a new bill being opened.
                if (isHnadInfo(strKeRenCardID))
                {
                    handInfo = getHandInfo(strKeRenCardID, bzqInfo, ref errorMsg, bzOperationEntity);
                    if (handInfo == null)
                    {
                        WriteLog(strSync + "获取客人信息失败:" + errorMsg);
                        return isSuccess;
                    }
                    strConsumeNo = handInfo.v_dd_no;
                }
                else if (string.IsNullOrEmpty(strConsumeNo))
                {
                    // A bill is opened only when there is no hand card and the room has no bill
                    // yet.
                    strConsumeNo = OpenTableForStaff(bzqInfo, bzOperationEntity);
                }
                if (string.IsNullOrEmpty(strConsumeNo))
                {
                    errorMsg = "钟房没有消费单，不能派钟。";
                    WriteLog(strSync + errorMsg);
                    return isSuccess;
                }
                if (IsConsumeSettled(strConsumeNo))
                {
                    errorMsg = "消费单" + strConsumeNo + "已结账，不能派钟。";
                    WriteLog(strSync + errorMsg);
                    return false;
                }

                // Female (gender 0), male (1) and either (2) counts are filled in that order, each
                // from the first free technician in the rotation who serves the item.
                int[] genders = new int[] { 0, 1, 2 };
                // Example: with counts of 2 female, 1 male and 0 either, where only one free
                // female is found, the female loop stops after 1, the male loop books 1, and
                // booked ends at 2.
                int[] counts = new int[] { model.FeMaleJiShiCount, model.MaleJiShiCount, model.AnyJiShiCount };
                // A type value not defined in TechnicianType is booked as DISP_TYPE_PAI_ZHONG.
                int teType = System.Enum.IsDefined(typeof(TechnicianType), type) ? type : (int)TechnicianType.DISP_TYPE_PAI_ZHONG;
                int booked = 0;
                for (int g = 0; g < genders.Length; g++)
                {
                    for (int n = 0; n < counts[g]; n++)
                    {
                        // booked == 0 is true only for lookups made before anyone has been booked
                        // in this call, so it is not reset for each gender.
                        QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel work = SchedulingManager.SchedulingWorkManager.getEmpLoaded(serverInfo.pk, strConsumeNo, genders[g], booked == 0);
                        if (work == null)
                        {
                            // break ends only the loop for the current gender, and the search goes
                            // on with the next gender.
                            break;
                        }
                        emp_staff_info staffInfo = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(work.staff_pk);
                        if (staffInfo == null)
                        {
                            break;
                        }
                        // Each technician gets one item with quantity 1, on the hand card if one
                        // was read, otherwise on the room bill.
                        AddServerPrestoreItem(serverInfo, staffInfo, bzqInfo, handInfo, 1, teType, ref strSync, bzOperationEntity, 0, true);
                        booked++;
                    }
                }
                // A shortfall only sets the messages; the technicians already booked stay, and the
                // call still succeeds.
                if (booked < model.AllJiShiCount)
                {
                    // The shortfall is measured against model.AllJiShiCount, not against the sum
                    // of the three counts walked above. In the earlier example, an AllJiShiCount
                    // of 3 with 2 booked sets the wait flag.
                    isWaitClockItem = true;
                    errorMsg = "没有找到符合条件的服务人员";
                    strSync = strSync + errorMsg;
                }
                // The logged count is the number actually booked, which may be fewer than
                // requested.
                strSync = strSync + strConsumeNo + "派钟" + booked + "人。";
                isSuccess = true;
            }
            catch (System.Exception)
            {
                // Bookings made before the exception are not undone here.
                strSync = strSync + "派钟出现异常。";
                isSuccess = false;
            }
            WriteLog(strSync);
            return isSuccess;
        }

        /// <summary>
        /// 功能：获取工员预计下钟等待时间的提示信息
        /// </summary>
        /// <param name="staffInfo">服务工员</param>
        /// <returns></returns>
        private string GetWaitClockMessage(emp_staff_info staffInfo)
        {
            string strMessage = "";
            try
            {
                // Example: a queue of 20 minutes, a service time of 60 and 45 minutes already used
                // gives 15 remaining, so the message says 35. Once the service overruns, the
                // remaining time goes negative and lowers the total.
                if (staffInfo.t_alone_time.HasValue)
                {
                    int waitMinutes = EmpMcbManager.GetStaffServerTimeInfo(staffInfo.pk);
                    // i_service_time is read without a HasValue check; if it is null, the
                    // exception is caught below and the message stays empty.
                    int serviceTime = staffInfo.i_service_time.Value;
                    TimeSpan usedTime = DateTime.Now - staffInfo.t_alone_time.Value;
                    int remainMinutes = serviceTime - (int)usedTime.TotalMinutes;
                    strMessage = "该工员预计" + (waitMinutes + remainMinutes).ToString() + "分钟后下钟";
                }
                else if (staffInfo.i_service_time.HasValue)
                {
                    int waitMinutes = EmpMcbManager.GetStaffServerTimeInfo(staffInfo.pk);
                    // With no start time, the full service time is added to the queue time.
                    strMessage = "该工员预计" + (waitMinutes + staffInfo.i_service_time.Value).ToString() + "分钟后下钟";
                }
            }
            catch
            {
            }
            // Empty when neither time is set or when any step throws.
            return strMessage;
        }

        /// <summary>
        /// 消费单（账单）是否已结账：账单状态不是未结（0）
        /// </summary>
        private bool IsConsumeSettled(string billNo)
        {
            // A bill that cannot be found counts as not settled, so the caller goes ahead with it.
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(billNo);
            // Any status other than 0 counts as settled.
            return order != null && order.i_status != 0;
        }
    }
}

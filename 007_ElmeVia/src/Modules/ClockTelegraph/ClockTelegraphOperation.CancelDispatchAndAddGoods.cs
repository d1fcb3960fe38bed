/*
 * Handles two requests from a clock-telegraph device at a service position: cancelling a dispatch
 * and adding goods to an order. cancelDispatching resolves the manager card and the technician
 * card, then loads the technician's prestore item. Unless that item's status or a running timed
 * session blocks it, the method resets the item, cancels the pending items on the same bill and
 * passes the technician to ItemsComManager. AddGoodsItem finds a room from the device IP, rejects
 * rooms in states 3, 5 and 6, and resolves the operator. It then posts goods through
 * buyGoodsForBzq, either against a hand record or against the room's order; when the room status
 * is 0 it first opens an order through doAddeOrderByAPI.
 */
#region Summary

#endregion Summary

#region Using Directives

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.APPManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.RoomManager;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using IxdaVio;
using BribeRo;
using BribeRo.Model;
using ElmeVia.Models;
using ZXing;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
#endregion Using Directives

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    ///
    /// 时钟报钟相关操作封装层
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        #region  公共方法

        /// <summary>
        /// 取消派单
        /// </summary>
        /// <param name="strDeviceID">弹出派单设备ID</param>
        /// <param name="strDeviceIPAddress">设备IP</param>
        /// <param name="strBzCardID">部长卡号</param>
        /// <param name="strTechnicianStaffCardID">技师卡号</param>
        /// <param name="strKeRenCardID">客卡号</param>
        public bool cancelDispatching(string strDeviceID, string strDeviceIPAddress, string strBzCardID, string strTechnicianStaffCardID, string strKeRenCardID, out int empPk, out int servicePk)
        {
            // flg stays false until every check has passed, so each early return reports failure.
            bool flg = false;
            string strLog = "";
            // The out values are assigned before the try block, so every exit path, early returns
            // and the exception path included, leaves them assigned.
            empPk = 0;
            servicePk = 0;
            try
            {
                GarviTro.emp_staff_info empModel = null;
                GarviTro.bill_prestore_item preOrderModel = null;
                // The card is looked up as a manager first. If no manager matches, the same card
                // is retried as an ordinary employee, so a staff card can also perform the cancel.
                GarviTro.emp_staff_info mpModel = getBzOperation(strBzCardID, ref strLog, true);
                if (mpModel == null)
                {
                    mpModel = getEmployeeInfo(strBzCardID, ref strLog, 1, false, true);
                    if (mpModel == null)
                    {
                        strLog = "工牌卡号：" + strBzCardID + "部长或员工" + "不存在";
                        ErrorLog(strLog);
                        return flg;
                    }
                }
                empModel = getEmployeeInfo(strTechnicianStaffCardID, ref strLog, 1, false, true);
                if (empModel == null)
                {
                    strLog = "工牌卡号：" + strTechnicianStaffCardID + "员工" + "不存在";
                    ErrorLog(strLog);
                    return flg;
                }
                // The prestore item is found through the key held on the technician record. If it
                // is missing, only an operation log is written and the method still returns true
                // without touching any bill.
                preOrderModel = BillsManager.Instance.GetPrestoreItemModel(empModel.v_prestore_item_key);
                if (preOrderModel == null)
                {
                    AddOperationLog("部长报表", "部长取消派单", 0, "当前服务位: " + strDeviceID + "为支付卡限时房管理,员工" + empModel.v_no + "无预订单", "系统管理员");
                }
                else
                {
                    // The status is nullable, and a null status equals none of 2, 5 or 6. Such an
                    // item therefore passes these checks and is reset below.
                    int? tmp_state = preOrderModel.i_status;
                    // Per the message, status 2 means the customer is already clocked on, so
                    // cancelling during dispatch is refused.
                    if (tmp_state == 2)
                    {
                        strLog = "当前服务位: " + strDeviceID + "对应客户的预订单状态为已上钟,派单期间无法取消";
                        ErrorLog(strLog);
                        AddOperationLog("部长报表", "部长取消派单", preOrderModel == null ? "" : preOrderModel.v_room_no, strLog, "系统管理员");
                        return flg;
                    }
                    if (tmp_state == 5 || tmp_state == 6)
                    {
                        strLog = "当前服务位:" + strDeviceID + "对应客户的预订单状态为已结账或已取消,不需取消";
                        ErrorLog(strLog);
                        AddOperationLog("部长报表", "部长取消派单", preOrderModel == null ? "" : preOrderModel.v_room_no, strLog, "系统管理员");
                        return flg;
                    }
                    GarviTro.emp_staff_info stModel = null;
                    // The service-staff check runs only when the technician has a type set. For a
                    // timed technician (js flag 1) or hourly-room duty, the staff pk stored on the
                    // prestore item must resolve to a record, and a null pk is looked up as 0.
                    if (empModel.i_type != null)
                    {
                        if (empModel.i_js_flag == 1 || empModel.v_duty_name == "钟点房服务")
                        {
                            stModel = EmployeeManager.Instance.GetEmployeeInfoModel(preOrderModel.i_emp_staff_pk ?? 0);
                            if (stModel == null)
                            {
                                strLog = "在当前服务位:" + strDeviceID + "对应的客户预订单的服务人员pk：" + preOrderModel.i_emp_staff_pk + "不存在";
                                ErrorLog(strLog);
                                AddOperationLog("部长报表", "部长取消派单", 0, strLog, "系统管理员");
                                return flg;
                            }
                            if (empModel.i_js_flag == 1)
                            {
                                //计时不能部分派单修改
                                if (empModel.t_alone_time != null)
                                {
                                    // A non-null t_alone_time means a timed session is running.
                                    // Example: js flag 1 with t_alone_time set is rejected here,
                                    // and the manager's name goes into the operation log.
                                    strLog = "技师号：" + empModel.v_no + ",名称：" + empModel.v_name + "当前在" + "计时" + "上钟,应红牌,派单期间无法取消";
                                    ErrorLog(strLog);
                                    AddOperationLog("部长报表", "部长取消派单", 0, strLog, mpModel.v_name);
                                    return flg;
                                }
                            }
                        }
                    }
                    // This repeats the timed check for hourly-room staff outside the null guard; a
                    // null duty name compares unequal, so it is skipped.
                    if (empModel.v_duty_name == "钟点房服务")
                    {
                        // For hourly-room staff the running-session check is made again. Unlike
                        // the check above, this log entry carries the employee's own name.
                        if (empModel.t_alone_time != null)
                        {
                            strLog = "钟点房员工号：" + empModel.v_no + ",名称：" + empModel.v_name + "当前在" + "计时" + "上钟,应红牌,派单期间无法取消";
                            ErrorLog(strLog);
                            AddOperationLog("部长报表", "部长取消派单", 0, strLog, empModel.v_name);
                            return flg;
                        }
                    }

                    // This resets the item back to the cancelled state 1. It zeroes the amount and
                    // salesman money, clears the salesman, operator and staff links and the two
                    // timestamps, and stamps t_tc_time with the current time.
                    preOrderModel.f_amount = default(decimal);
                    preOrderModel.t_tc_time = DateTime.Now;
                    preOrderModel.i_status = 1;//取消
                    preOrderModel.i_salesman_pk = 0;
                    preOrderModel.i_operator_pk = null;
                    preOrderModel.f_salesman_money = decimal.Zero;
                    preOrderModel.t_jj_time = null;
                    preOrderModel.t_jz_time = null;
                    preOrderModel.i_emp_staff_pk = null;
                    // A null total becomes 0; any existing total is kept unchanged.
                    preOrderModel.f_total_money = preOrderModel.f_total_money == null ? 0 : preOrderModel.f_total_money.Value;
                    preOrderModel.v_mark = "";
                    // Every item sharing the bill number is fetched, but only items with status 0
                    // are switched to 1 and saved one by one. Items in any other status stay as
                    // they are.
                    List<bill_prestore_item> orderItems = BillsManager.Instance.GetPrestoreItemsDDModel(preOrderModel.v_bills_no);
                    foreach (bill_prestore_item item in orderItems)
                    {
                        if (item.i_status == 0)
                        {
                            item.i_status = 1;//取消
                            item.t_tc_time = DateTime.Now;
                            item.i_salesman_pk = 0;
                            BillsManager.Instance.UpdatePrestoreItem(item);
                        }
                    }
                    // The technician is passed together with the prestore model already reset
                    // above, so the update sees the cancelled values.
                    ItemsComManager.updateStateEmployees(new List<emp_staff_info> { empModel }, preOrderModel, null);
                }
                flg = true;
            }
            catch (Exception ex)
            {
                // The exception message is appended to whatever log text has built up so far,
                // instead of replacing it.
                strLog += string.Format("丶异常：{0}", ex.Message);
                flg = false;
            }
            {
                // This block runs on the success path and after a caught exception. It writes a
                // timestamp and the manager card ahead of the accumulated log.
                string log = string.Format("### {0},部长卡号：{1}", DateTime.Now.ToString(), strBzCardID) + "丶" + strLog;
                ErrorLog(log);
            }
            return flg;
        }

        #endregion 公共方法


        /// <summary>
        /// Returns true only when goods were posted. orderNo then holds the order number used,
        /// preItmes holds the items from buyGoodsForBzq, and error holds the message meant for the
        /// device.
        /// </summary>
        public bool AddGoodsItem(string strDeviceID, string strDeviceIPAddress, string strBzCardID,  string strKeRenCardID, List<GoodsInfo> GoodsInfos, out string orderNo, out List<bill_prestore_item> preItmes, out string error)
        {
            bool flg = false;
            error = "";
            orderNo = "";
            preItmes = new List<bill_prestore_item>();
            // log collects text across the whole run and is written once at the end, on the paths
            // that reach it.
            string log = string.Format("#### 调用接口加道具消费参数: strDeviceIPAddress:{0} strDeviceID:{1}", strDeviceIPAddress, strDeviceID);
            try
            {
                GarviTro.base_room_Info roomModel = getBzqRoomInfo(strDeviceIPAddress, ref log);
                if (roomModel == null)
                {
                    error = "当前员工对应的房台号找不到";
                    ErrorLog(log);
                    return flg;
                    
                }
                // Per the messages, states 3, 5 and 6 are maintenance, occupied at a table and
                // checked out but not yet left, and each one rejects the request.
                if (roomModel.i_status == 3)
                {
                    log = "该服务位:" + strDeviceID + "," + roomModel.v_name + "," + roomModel.v_no + "异常,房台状态为维修";
                    ErrorLog(log);
                    error = "," + roomModel.v_name + "," + roomModel.v_no + "异常,房台状态为维修";
                    return flg;
                }
                if (roomModel.i_status == 5)
                {
                    log = "该服务位:" + strDeviceID + "," + roomModel.v_name + "," + roomModel.v_no + "异常,房台状态为在台";

                    ErrorLog(log);
                    error = "," + roomModel.v_name + "," + roomModel.v_no + "异常,房台状态为在台";
                    return flg;
                }
                if (roomModel.i_status == 6)
                {
                    log = "该服务位:" + strDeviceID + "," + roomModel.v_name + "," + roomModel.v_no + "异常,房台状态为结账未走";
                    ErrorLog(log);
                    error = "," + roomModel.v_name + "," + roomModel.v_no + "异常,房台状态为结账未走";
                    return flg;
                }
                // For a room with status 0 the operator lookup is repeated, and a missing operator
                // rejects the request with an error. For other rooms a missing operator falls back
                // to the employee lookup below.
                GarviTro.emp_staff_info empModel = getBzOperation(strBzCardID, ref log, false);

                if (roomModel.i_status == 0)
                {
                    empModel = getBzOperation(strBzCardID, ref log, false);
                    if (empModel == null)
                    {
                        error = "部长卡号：" + strBzCardID + "不存在";
                        ErrorLog(log);
                        return flg;
                    }
                }

                // 检测到报钟操作缓存变量为空时，尝试从数据库获取数据
                if (empModel == null)
                {
                    empModel = getEmployeeInfo(strBzCardID, ref log, 1, false, true);
                    if (empModel == null)
                    {
                        log = "部长卡号：" + strBzCardID + "不存在";
                        ErrorLog(log);
                        return flg;
                    }
                }
                // When the rdbPosCBM setting is "BM", the hand path is taken even if the card is
                // not recognised as a hand card.
                string rdbPos = GetConfigValue("rdbPosCBM");
                // 传入的科任卡号不为空时，添加科任加道具支持
                if (isHnadInfo(strKeRenCardID) || rdbPos == "BM")
                {
                    // When no hand record is found, the text getHandInfo put into log becomes the
                    // error returned to the caller.
                    GarviTro.base_hand_info hModel = getHandInfo(strKeRenCardID, roomModel, ref log, empModel);
                    if (hModel == null)
                    {
                        error = log;
                        log = log + "不是科任服务";
                        ErrorLog(log);
                        return flg;
                    }
                    
                    if (hModel != null)
                    {
                        //判断是否在线开单
                        bool isOnLineOrder = IsOnlineOrder(hModel.v_dd_no);
                        // An order whose bill data source is WebAPPInfo cannot take added goods.
                        if (isOnLineOrder)
                        {
                            error = "工牌卡号:" + hModel.v_no + "的科任员工已在网上开预订单无法加道具记录";
                            string err = "当前服务位:" + strDeviceID + "," + "科任员工卡号为:" + hModel.v_no + "的预订单为网上预订,无法列印预订单";
                            ErrorLog(err);
                            return false;
                        }
                        log += string.Format("技师：{0}/{1}", hModel.v_name, hModel.v_no, hModel.v_dd_no);
                        buyGoodsForBzq(GoodsInfos, empModel, roomModel, hModel, ref log, out preItmes);
                        log += "成功";
                        // On the hand path the order number comes from the hand record, not from
                        // the room.
                        orderNo = hModel.v_dd_no;
                        flg = true;
                    }
                }
                else
                {

                    // A room with status 0 gets an order opened through the API first. An empty
                    // result means either the switch setting is off or no bill was created, and
                    // both cases reject the request.
                    if (roomModel.i_status == 0)
                    {
                        string retAPI = doAddeOrderByAPI(roomModel, empModel);
                        if (string.IsNullOrEmpty(retAPI))
                        {
                            error = "API开单失败,请联系客服！";
                            log += error;
                            ErrorLog(log);
                            return flg;
                        }
                    }


                    //判断是否在线开单
                    if (!string.IsNullOrEmpty(roomModel.v_dd_no))
                    {
                        bool isOnLineOrder = IsOnlineOrder(roomModel.v_dd_no);
                        if (isOnLineOrder)
                        {
                            error = "房号:" + roomModel.v_name + "的房台已在网上开预订单无法加道具记录";
                            string err = "当前服务位:" + strDeviceID + "," + "房号为:" + roomModel.v_name + "的预订单为网上预订,无法列印预订单";
                            ErrorLog(err);
                            return false;
                        }
                        log += string.Format("预订单：{0}", roomModel.v_dd_no);
                        buyGoodsForBzq(GoodsInfos, empModel, roomModel,null, ref log, out preItmes);
                        log += "成功";
                        orderNo = roomModel.v_dd_no;
                        flg = true;
                    }
                    else
                    {
                        // With no order number on the room, flg stays false and the log is written
                        // at the end of the method.
                        error = "当前部长对应的房台找不到";
                        log += "当前部长对应的房台找不到";
                    }
                }
            }
            catch (Exception)
            {
                // Only a fixed marker is appended to the log here, and the method returns false.
                log += "异常";
                flg = false;
            }
            // The accumulated log is written on every path that reaches the end, success included.
            ErrorLog(log);
            return flg;
        }



        /// <summary>
        /// Opens a table order for the room and returns the new bill number. It returns an empty
        /// string when the switch setting read below is not "BM".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string doAddeOrderByAPI(GarviTro.base_room_Info roomInfo, GarviTro.emp_staff_info staffInfo)
        {
            RoomTimeRuleFilter timeRuleFilter = new RoomTimeRuleFilter();
            timeRuleFilter.RoomInfo = roomInfo;
            string billNo = "";
            // The setting key is the text of the number that GetText returns.
            string openSwitch = ReadSettingValue(GetText(22706));
            if (openSwitch != "BM")
            {
                return billNo;
            }
            List<GarviTro.base_time_rules> timeRules = GetTimeRulesManager().GetTimeRulesModelList();
            // This picks the first time rule whose filter matches the room. If none matches, the
            // rule is null and is passed on as it is.
            GarviTro.base_time_rules timeRule = timeRules.FirstOrDefault(timeRuleFilter.IsMatch);
            billNo = CreateBillNo();
            ElmeVia.Models.Model.MethodParameterClass.StartOpenTableClass openTable = new ElmeVia.Models.Model.MethodParameterClass.StartOpenTableClass();
            openTable.roomInfo = timeRuleFilter.RoomInfo;
            openTable.timeRulesModel = timeRule;
            openTable.strBillNo = billNo;
            GarviTro.base_bzq_parameter_setting setting = GetParameterSetting(GetParameterSettingManager(), GetText(22928), GetText(5610));
            // The staff member is attached to the open-table request only when the parameter
            // setting exists and its value is "BM".
            if (setting != null && GetSettingValue(setting) == "BM")
            {
                openTable.yxEmpModel = staffInfo;
            }
            ElmeVia.Modules.RoomManager.TableInfoManager.StartOpenTable(openTable, default(GarviTro.Common.DataInfoTypeSource));
            // The bill number and status 1 are written to the room object passed in by the caller,
            // so the caller sees them right away.
            SetRoomOrderNo(timeRuleFilter.RoomInfo, billNo);
            timeRuleFilter.RoomInfo.i_status = 1;

            // After the table is opened, a manager record is added for the staff member and the
            // room.
            AddEmpBzRecord(staffInfo, timeRuleFilter.RoomInfo, null, 0, null, 0);
            return billNo;
        }

        /// <summary>
        /// 是否网上开的预订单：账单来源不是本机
        /// </summary>
        private bool IsOnlineOrder(string billNo)
        {
            // A missing order counts as not online, so the method returns false.
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(billNo);
            return order != null && order.i_data_source == (int)DataInfoTypeSource.WebAPPInfo;
        }

        /// <summary>
        /// Hidden-string lookup: decodes nothing, returns the key number as text.
        /// </summary>
        private static string GetText(int id)
        {
            return id.ToString();
        }

        private TimeRulesManager GetTimeRulesManager()
        {
            return TimeRulesManager.Instance;
        }

        private ClockTelegraphManager GetParameterSettingManager()
        {
            return ClockTelegraphManager.Instance;
        }

        private GarviTro.base_bzq_parameter_setting GetParameterSetting(ClockTelegraphManager manager, string section, string key)
        {
            // The setting is looked up through the manager by key.
            return manager.GetjccsModelByKey(key);
        }

        private string GetSettingValue(GarviTro.base_bzq_parameter_setting setting)
        {
            return setting.v_value;
        }

        private void SetRoomOrderNo(GarviTro.base_room_Info room, string billNo)
        {
            // This changes the room object in place, and the caller later reads the new number
            // from that same object.
            room.v_dd_no = billNo;
        }
    }
}

/*
 * Builds a per-employee status message for the staff app and posts it as JSON to a queue endpoint
 * on the web system. PushStaffAppMainScreen checks the staff-app switch and the staff number, then
 * packs its arguments into a StaffAppParam. StaffAppPush unpacks that object and calls
 * PushStaffAppTask, which maps the task enum to a message code. PushStaffAppMessage reloads the
 * employee and the employee's prestore record, and assembles nested dictionaries of message,
 * shift, staff and general data. It skips a send that repeats the last one stored for that
 * employee in m_empInfoDic, and PostStaffAppMessage removes the stored entry when the reply
 * carries a code other than "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using ObleTra.Common;
using QuaviNex.Common;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BillsManagement;
using ObleTra.ParamManager.StaffAPPParam;

using RCSynEmpTask = GarviTro.Common.RCSynEmpTask;
using LogHelper = QuaviNex.Log.LogHelper;

namespace ObleTra.EvsaNo
{
    /// <summary>
    /// 员工端管理器.
    /// </summary>
    public static class WebSystemStaffAppManager
    {
        //集合参数定义
        public static Dictionary<string, string> m_empInfoDic;        

        #region 静态构造函数

        static WebSystemStaffAppManager()
        {
            // Maps a staff number to the last sent key, which is the JSON text followed by the
            // message code, and is read and written only by the methods below.
            m_empInfoDic = new Dictionary<string, string>();
        }

        #endregion

        #region 划牌

        public static void PushStaffAppMainScreen(string staffNo, bill_prestore_item itemModel, string operatorName, int operatorPk, RCSynEmpTask rCSynEmp, bool res = true, string resMsg = "")
        {
            // While the staff-app feature is switched off in WebSystemManager, no message is built
            // or sent.
            if (!WebSystemManager.IsStaffAppStatus)
            {
                return;
            }

            // An empty staff number returns here because the later employee lookup and the dedup
            // dictionary are both keyed by it.
            if (string.IsNullOrEmpty(staffNo))
            {
                return;
            }

            StaffAppParam staffAppParam = new StaffAppParam();
            //操作员
            staffAppParam.operatorName = operatorName;
            //操作员PK
            staffAppParam.operatorPk = operatorPk;
            //员工号
            staffAppParam.staffNo = staffNo;
            //账单预制记录
            staffAppParam.itemModel = itemModel;
            //执行命令结果
            staffAppParam.res = res;
            //执行命令结果描述
            staffAppParam.resMsg = resMsg;

            staffAppParam.rCSynEmp = rCSynEmp;

            // The call goes through an object parameter, and StaffAppPush casts it back to
            // StaffAppParam.
            StaffAppPush(staffAppParam);

        }

        /// <summary>
        /// 模拟员工端划牌
        /// </summary>
        /// <param name="o"></param>
        private static void StaffAppPush(object o)
        {
            if (o == null)
            {
                return;
            }

            //解析员工划牌完成的参数.
            StaffAppParam stP = (StaffAppParam)o;

            // All fields travel unchanged, so defaults such as res = true and resMsg = "" set by
            // the caller reach the message builder as given.
            PushStaffAppTask(stP.staffNo, stP.itemModel, stP.operatorName, stP.operatorPk, stP.rCSynEmp, stP.res, stP.resMsg);
        }

        /// <summary>
        /// 按任务类型推送员工端消息.
        /// </summary>
        private static void PushStaffAppTask(string staffNo, bill_prestore_item itemModel, string operatorName, int operatorPk, RCSynEmpTask rCSynEmp, bool res = true, string resMsg = "")
        {
            //任务类型对应的消息编码,下标为任务枚举值.
            string[] taskCodes = new string[]
            {
                "T00", "T01", "T02", "T03", "T04", "T05", "T06",
                "T07", "T08", "T09", "T10", "T11", "T12", "T13"
            };

            // The enum value is used as an index into taskCodes, so a value of 5 yields "T05". Any
            // value below 0 or above 13 keeps the fallback "T99".
            int taskIndex = (int)rCSynEmp;

            string taskCode = "T99";
            if (taskIndex >= 0 && taskIndex < taskCodes.Length)
            {
                taskCode = taskCodes[taskIndex];
            }

            PushStaffAppMessage(staffNo, itemModel, operatorName, operatorPk, taskCode, res, resMsg);
        }

        /// <summary>
        /// 构建员工端消息并推送.
        /// </summary>
        private static void PushStaffAppMessage(string staffNo, bill_prestore_item itemModel, string operatorName, int operatorPk, string taskCode, bool res = true, string resMsg = "")
        {
            emp_staff_info empModel = EmployeeManager.Instance.GetEmployeeInfoVNoModel(staffNo);
            // An unknown employee, or one with i_app_enable equal to 0, gets no message. The
            // itemModel argument is then replaced by the record found under the employee's
            // v_prestore_item_key, so the caller's value is not used past that reload.
            if (empModel == null || empModel.i_app_enable == 0)
            {
                return;
            }

            //员工当前的账单预制表记录.
            itemModel = BillsManager.Instance.GetPrestoreItemModel(empModel.v_prestore_item_key);

            Dictionary<string, object> dicDatas = new Dictionary<string, object>();
            dicDatas.Add("staffNo", empModel.v_no);

            string prestoreItemKey = "";

            //消息信息.
            Dictionary<string, object> msgInfo = new Dictionary<string, object>();
            // Code T13 is reported to the app as T99, although taskCode itself keeps T13 for the
            // checks further down.
            msgInfo.Add("msgType", taskCode == "T13" ? "T99" : taskCode);
            // errorFlag is 0 when the command succeeded and 1 when it failed.
            msgInfo.Add("errorFlag", res ? 0 : 1);
            msgInfo.Add("errorReason", resMsg);

            //班次信息.
            Dictionary<string, object> shiftInfo = new Dictionary<string, object>();
            base_attendance_shift_user shiftModel = AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(empModel.pk);
            if (shiftModel != null)
            {
                shiftInfo.Add("shiftName", shiftModel.v_attendance_name);
            }
            else
            {
                shiftInfo.Add("shiftName", "");
            }
            // Reading .Value requires i_overtime_flag to be set; a null here throws
            // InvalidOperationException.
            shiftInfo.Add("overtimeNumber", empModel.i_overtime_flag.Value);

            // workState stays 0 when no prestore record exists. It becomes 1 when a record exists
            // without t_alone_time, and 2 when t_alone_time is set.
            int workState = 0;

            //员工基础
            Dictionary<string, object> staffInfo = new Dictionary<string, object>();
            staffInfo.Add("staffNo", staffNo);
            staffInfo.Add("staffName", empModel.v_name);
            staffInfo.Add("staffStatus", empModel.i_status);

            Dictionary<string, object> generalInfo = new Dictionary<string, object>();

            if (itemModel != null)
            {
                // The room is found by the bill number, and the two people counts are added only
                // when a room record exists.
                base_room_Info roomModel = RoomInfoManager.Instance.getCzzlLbModelByDDNo(itemModel.v_bills_no);
                if (roomModel != null)
                {
                    generalInfo.Add("clockNumberTotal", roomModel.i_people);
                    generalInfo.Add("closeClockNumber", roomModel.i_number_people);
                }

                prestoreItemKey = empModel.v_prestore_item_key;

                //房号
                if (!string.IsNullOrEmpty(itemModel.v_room_no))
                {
                    generalInfo.Add("roomNumber", itemModel.v_room_no);
                }

                if (!string.IsNullOrEmpty(itemModel.v_room_name))
                {
                    generalInfo.Add("roomName", itemModel.v_room_name);
                }

                //手牌
                if (!string.IsNullOrEmpty(itemModel.v_sp_no))
                {
                    // When v_sp_name is empty, handName is looked up from the hand record for the
                    // same bill number, and it stays empty if none is found.
                    generalInfo.Add("projectInfo", itemModel.v_sp_no);
                    generalInfo.Add("handName", itemModel.v_sp_name);

                    if (string.IsNullOrEmpty(itemModel.v_sp_name))
                    {
                        base_hand_info handModel = HandManager.Instance.GetBillNoHandModel(itemModel.v_bills_no);
                        if (handModel != null)
                        {
                            generalInfo["handName"] = handModel.v_name;
                        }
                    }
                }

                //项目
                generalInfo.Add("projectNumber", itemModel.v_item_no);
                generalInfo.Add("projectName", itemModel.v_item_name);

                if (itemModel.t_place_order_time.HasValue)
                {
                    // Times are sent as numeric timestamps from
                    // HttpRequestManager.DateTimeToLongTimeStamp, and projectTime is omitted when
                    // no order time is set.
                    generalInfo.Add("projectTime", HttpRequestManager.DateTimeToLongTimeStamp(itemModel.t_place_order_time.Value));
                }

                generalInfo.Add("projectDuration", itemModel.i_service_duration);

                if (empModel.t_alone_time.HasValue)
                {
                    workState = 2;

                    generalInfo.Add("aboutTime", HttpRequestManager.DateTimeToLongTimeStamp(empModel.t_alone_time.Value));
                    // The end time is t_alone_time plus i_service_time minutes, so 14:00 with 60
                    // gives 15:00. i_service_time must have a value here.
                    generalInfo.Add("aboutTimeModel", HttpRequestManager.DateTimeToLongTimeStamp(empModel.t_alone_time.Value.AddMinutes(empModel.i_service_time.Value)));

                    // Only the msgType sent to the app is relabelled from T10 to T00. The dedup
                    // key below still ends in T10.
                    if (taskCode == "T10")
                    {
                        msgInfo.Remove("msgType");
                        msgInfo.Add("msgType", "T00");
                    }
                }
                else
                {
                    workState = 1;
                }

                generalInfo.Add("serviceState", empModel.i_serve_state);
            }

            //钟数信息
            string clockInfo = "";
            base_new_server_work serverWorkModel = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(empModel.pk);
            if (serverWorkModel != null)
            {
                // The counts are joined as a query-string-like text such as
                // "clock_number=3&oclock_number=1&...", and clockInfo is left out when no work
                // record exists.
                clockInfo = "clock_number=" + serverWorkModel.i_clock_number.ToString()
                    + "&oclock_number=" + serverWorkModel.i_oclock_number.ToString()
                    + "&overtime_number=" + serverWorkModel.i_overtime_number.ToString()
                    + "&select_clock_number=" + serverWorkModel.i_select_clock_number.ToString()
                    + "&call_clock_number=" + serverWorkModel.i_call_clock_number.ToString()
                    + "&jia_clock_number=" + serverWorkModel.i_jia_clock_number.ToString();

                generalInfo.Add("clockInfo", clockInfo);
            }

            generalInfo.Add("workState", workState);

            Dictionary<string, object> itemDatas = new Dictionary<string, object>();
            itemDatas.Add("msgInfo", msgInfo);
            itemDatas.Add("shiftInfo", shiftInfo);
            itemDatas.Add("staffInfo", staffInfo);
            itemDatas.Add("generalInfo", generalInfo);

            // For T12 the key gets "_A" when resMsg contains "加钟" and "_B" otherwise, so "K1"
            // becomes "K1_A". Without a prestore record, prestoreItemKey is still "" and becomes
            // just "_A" or "_B".
            if (taskCode == "T12")
            {
                if (resMsg.Contains("加钟"))
                {
                    prestoreItemKey = prestoreItemKey + "_A";
                }
                else
                {
                    prestoreItemKey = prestoreItemKey + "_B";
                }
            }

            itemDatas.Add("prestoreItemKey", prestoreItemKey);

            dicDatas.Add("itemData", itemDatas);
            dicDatas.Add("operatorPk", operatorPk);
            dicDatas.Add("operatorName", operatorName);

            string strJson = JsonHelper.ToJson(dicDatas);

            // The dedup key is the whole JSON plus the reported code, so any change in any field
            // counts as new content.
            string strTaskKey = strJson + (taskCode == "T13" ? "T99" : taskCode);

            //过滤重复推送的相同内容.
            if (res && taskCode != "T07" && taskCode != "T06" && taskCode != "T11" && taskCode != "T13")
            {
                // Dedup applies only to successful results whose code is not T06, T07, T11 or T13.
                // The first message for a staff number is recorded, and a failed Add is ignored so
                // the send still goes ahead.
                if (!m_empInfoDic.ContainsKey(staffNo))
                {
                    try
                    {
                        m_empInfoDic.Add(staffNo, strTaskKey);
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (strTaskKey == m_empInfoDic[staffNo] && taskCode != "T02" && taskCode != "T12" && taskCode != "T04")
                {
                    // A key identical to the last stored one is dropped, except for T02, T12 and
                    // T04, which are always resent.
                    return;
                }
                else
                {
                    // The key is stored before posting, and PostStaffAppMessage removes it again
                    // if the post fails.
                    m_empInfoDic[staffNo] = strTaskKey;
                }
            }

            PostStaffAppMessage(strJson, staffNo);
        }

        /// <summary>
        /// 推送员工端消息到消息队列.
        /// </summary>
        private static void PostStaffAppMessage(string strJson, string staffNo)
        {
            // Only the JSON body is filled in, and jlModel is left null.
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = null;
            httpRequestParam.jsonParam = strJson;

            // The URL is the configured protocol and address followed by a fixed path that names
            // the taskMessageQueue queue.
            string strApiAddress = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, "/hb/redis/synQueue?queueName=taskMessageQueue");

            string strLogInfo = "骨牌网推送：" + strApiAddress + "-->" + strJson;
            LogHelper.WriteDebugLog(typeof(WebSystemStaffAppManager), strLogInfo);

            string strStuff = HttpRequestManager.HttpPostRequest(httpRequestParam, strApiAddress);

            strLogInfo = "骨牌网推送：" + strApiAddress + "<--" + strStuff;
            LogHelper.WriteDebugLog(typeof(WebSystemStaffAppManager), strLogInfo);

            Dictionary<string, object> result = JsonHelper.FromJson<Dictionary<string, object>>(strStuff);
            // An empty or unparsed reply returns here and keeps the stored key, so identical
            // content stays suppressed.
            if (result == null || result.Count == 0)
            {
                return;
            }

            string strCode = WebSystemManager.getDicValue(result, "code");
            // A code of "0" means the queue accepted the message.
            if (strCode == "0")
            {
                return;
            }

            //推送失败,清除记录以便重新推送.
            if (m_empInfoDic.ContainsKey(staffNo))
            {
                // Removing the entry lets the next identical message pass the dedup check and be
                // sent again.
                m_empInfoDic.Remove(staffNo);
            }

            string strMsg = WebSystemManager.getDicValue(result, "msg");

            // The failure is written only to the debug log, and the caller is not told about it.
            LogHelper.WriteDebugLog(typeof(WebSystemStaffAppManager), "骨牌网推送失败：" + strCode + "-->" + strMsg);
        }
        #endregion
    }
}

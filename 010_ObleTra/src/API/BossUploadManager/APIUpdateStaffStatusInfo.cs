/*
 * Builds a JSON report on one staff member's current status, with today's service-item counts by
 * clock way and a roster built from the server-work list, then posts it to an HTTP endpoint and
 * logs the reply. UpdateStaffStatusInfo asks getUpdateStaffNumberJson for the payload, which calls
 * getStaffClockCountDic for the per-way counts. A null payload makes it delete the upload record
 * instead of sending anything. Otherwise updatePdateStaffStatusParser posts the payload through
 * HttpRequestManager and passes any non-empty reply to WebSystemManager.parseResponseData.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;

using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// 更新员工当前状态信息
    /// </summary>
    public partial class APIUpdateStaffStatusInfo
    {
        /// <summary>
        /// 上传人员状态信息
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UpdateStaffStatusInfo(web_sjscjl jlModel)
        {
            // A null record returns at once, so nothing is sent and no upload record is deleted.
            if (null == jlModel)
            {
                return;
            }

            // The request object carries both the record and its JSON, so the post and the reply
            // handler both see the record.
            HttpRequestParam reqParams = new HttpRequestParam();
            reqParams.jlModel = jlModel;
            reqParams.jsonParam = getUpdateStaffNumberJson(jlModel);
            // The builder returns null when no employee matches the record's v_info, so that
            // record is removed rather than posted.
            if (null == reqParams.jsonParam)
            {
                //删除上传记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            // This runs on the calling thread and blocks until the HTTP reply arrives and is
            // parsed.
            updatePdateStaffStatusParser(reqParams);
        }

        /// <summary>
        /// 发送请求并解析返回结果
        /// </summary>
        /// <param name="o"></param>
        private static void updatePdateStaffStatusParser(object o)
        {
            // The argument is typed object and cast back each time it is used, so anything other
            // than an HttpRequestParam throws InvalidCastException.
            string x = ((HttpRequestParam)o).jsonParam;
            // The three parts are joined with no separator added between them.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + QuaviNex.Common.PublicDataBinRetrValue.api_boss_update_staff;
            LogHelper.WriteDebugLog(typeof(APIUpdateStaffStatusInfo), "UpdateStaffStatusInfo url:" + url + " param:" + x);
            string result = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateStaffStatusInfo), "UpdateStaffStatusInfo url:" + url + " result:" + result);
            //解析返回数据
            var jsonObj = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A reply that yields no dictionary, or an empty one, stops here, so parseResponseData
            // is not called and no code is logged.
            if (null == jsonObj || jsonObj.Count == 0)
            {
                return;
            }
            // The shared reply handler runs before the code is checked, so it also sees replies
            // that carry a failure code.
            WebSystemManager.Instance.parseResponseData(result, (HttpRequestParam)o);
            string code = WebSystemManager.getDicValue(jsonObj, API_CODE_KEY);
            // Only a non-success code leads to a further log line with the reply's message; a
            // success does nothing more here.
            if (code != API_RES_CODE_SUCCESS)
            {
                string msg = WebSystemManager.getDicValue(jsonObj, API_MSG_KEY);
                LogHelper.WriteDebugLog(typeof(APIUpdateStaffStatusInfo), "UpdateStaffStatusInfo code:" + code + " msg:" + msg);
            }
        }

        /// <summary>
        /// 获取员工信息JSON数据
        /// </summary>
        /// <returns></returns>
        private static string getUpdateStaffNumberJson(object o)
        {
            web_sjscjl jlModel = (web_sjscjl)o;
            List<emp_serve_item> allServes = null;
            string postJson = null;
            var dirInfo = new Dictionary<string, object>();

            // These bounds span the current local day, for example 00:00:00 to 23:59:59 of the
            // same date when the call is made at 15:30.
            var startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            var endTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

            // Every path through the body ends in break, so it runs at most once and serves as a
            // block that can exit early with postJson still null.
            while (jlModel != null)
            {
                emp_staff_info staff = (emp_staff_info)EmployeeManager.Instance.GetEmployeeInfoModel(DataExtensions.ConvertStringToInt(jlModel.v_info));
                if (null == staff)
                {
                    // Leaves postJson null, which the caller takes as the signal to delete the
                    // upload record.
                    break;
                }

                // Today's items are fetched once here and narrowed to this staff's pk later, in
                // getStaffClockCountDic.
                allServes = EmployeeManager.Instance.getEmpServeItemList(0, startTime, endTime);
                if (null == allServes)
                {
                    allServes = new List<emp_serve_item>();
                }

                //考勤运算
                List<base_attendance_shift_user> attendanceModelList = AttendanceShiftManager.Instance.GetAllAttendanceModelList();
                // Null lists are replaced with empty ones so the lookups below need no null
                // checks.
                if (null == attendanceModelList)
                {
                    attendanceModelList = new List<base_attendance_shift_user>();
                }

                // The top level holds the operator from the upload record plus the scode and ccode
                // from WebSystemManager.
                dirInfo.Add(API_POST_KEY_OPERATORCODE, jlModel.i_operator_pk);
                dirInfo.Add(API_POST_KEY_EPRATORNAME, jlModel.v_operator_name);
                dirInfo.Add(API_POST_KEY_SCODE, WebSystemManager.Instance.getScode());
                dirInfo.Add(API_POST_KEY_CCODE, WebSystemManager.Instance.getCcode());

                //员工当前状态
                var staffInfo = new Dictionary<string, object>();
                staffInfo.Add(API_POST_KEY_CARD, staff.v_no);
                staffInfo.Add(API_POST_KEY_SERVESTATE, staff.i_serve_state);
                staffInfo.Add(API_POST_KEY_TYPE, staff.i_type);
                staffInfo.Add(API_POST_KEY_STATUS, staff.i_status);
                staffInfo.Add(API_POST_KEY_PROJECTNAME, staff.v_prestore_item_key);
                // When the time is present it goes out as a long timestamp, otherwise as an empty
                // string, so the key always exists but its JSON type varies.
                if (staff.t_alone_time.HasValue)
                {
                    staffInfo.Add(API_POST_KEY_ALONETIME, HttpRequestManager.DateTimeToLongTimeStamp(staff.t_alone_time.Value));
                }
                else
                {
                    staffInfo.Add(API_POST_KEY_ALONETIME, "");
                }
                dirInfo.Add(API_POST_KEY_STAFFINFO, staffInfo);

                // The first shift assignment for this staff is used; when there is none, an empty
                // model still supplies the two shift fields to getStaffClockCountDic.
                var attendanceModel = attendanceModelList.FirstOrDefault(a => a.i_staff_pk == staff.pk);
                if (null == attendanceModel)
                {
                    attendanceModel = new base_attendance_shift_user();
                }

                // The result field is a list that holds a single dictionary, for this staff only.
                var result = new List<Dictionary<string, object>>();
                result.Add(getStaffClockCountDic(allServes, staff, attendanceModel));
                dirInfo.Add(API_POST_KEY_RESULT, result);

                //请求相关人员信息
                List<Dictionary<string, string>> empDic = new List<Dictionary<string, string>>();
                // serverWorks is not replaced when null; the check below skips the roster instead,
                // leaving an empty list.
                List<base_new_server_work> serverWorks = AttendanceShiftManager.Instance.GetServerWorkModelList();
                List<emp_staff_info> empInfoList = EmployeeManager.Instance.GetEmployeeInfoModelList();
                if (null == empInfoList)
                {
                    empInfoList = new List<emp_staff_info>();
                }
                if (serverWorks != null && serverWorks.Count > 0)
                {
                    foreach (var item in serverWorks)
                    {
                        // Entries whose i_emp_pk matches no employee are skipped, so the roster
                        // can be shorter than serverWorks.
                        var model = empInfoList.FirstOrDefault(e => e.pk == item.i_emp_pk);
                        if (null == model)
                        {
                            continue;
                        }
                        // Roster values are all converted to strings with ToString, unlike the
                        // staff block, which keeps numbers as numbers.
                        Dictionary<string, string> dicTemp = new Dictionary<string, string>();
                        dicTemp.Add(API_POST_KEY_CARD, model.v_no);
                        dicTemp.Add(API_POST_KEY_NAME, item.v_emp_name);
                        dicTemp.Add(API_POST_KEY_ORIGINALNOCLOCKCOUNT, item.i_original_number.ToString());
                        dicTemp.Add(API_POST_KEY_REALTIMESTATUS, item.i_now_number.ToString());
                        dicTemp.Add(API_POST_KEY_NUM, item.i_turn_number.ToString());
                        dicTemp.Add(API_POST_KEY_SCHEDULEDTIMES, item.i_send_colck_number.ToString());
                        dicTemp.Add(API_POST_KEY_DIANCLOCKCOUNT, item.i_bye_clock_number.ToString());
                        dicTemp.Add(API_POST_KEY_TODAYCOMEDCOUNT, item.i_clock_number.ToString());
                        dicTemp.Add(API_POST_KEY_TODAYCLOCKCOUNT, item.i_oclock_number.ToString());
                        //超钟次数
                        dicTemp.Add(API_POST_KEY_CHAOCLOCKCOUNT, item.i_overtime_number.ToString());
                        dicTemp.Add(API_POST_KEY_ONLINECOUNT, item.i_bc_pk.ToString());
                        dicTemp.Add(API_POST_KEY_SHIFTNAME, item.v_bc_name);
                        dicTemp.Add(API_POST_KEY_GENDER, item.i_gender.ToString());
                        // This follows the same timestamp-or-empty-string rule as the staff's time
                        // field.
                        if (item.t_pz_clock_time.HasValue)
                        {
                            dicTemp.Add(API_POST_KEY_ENDTIME, HttpRequestManager.DateTimeToLongTimeStamp(item.t_pz_clock_time.Value));
                        }
                        else
                        {
                            dicTemp.Add(API_POST_KEY_ENDTIME, "");
                        }
                        //排钟次数
                        dicTemp.Add(API_POST_KEY_PAICLOCKCOUNT, item.i_pz_number.ToString());
                        dicTemp.Add(API_POST_KEY_STAFFNO, item.i_fixed_number.ToString());
                        dicTemp.Add(API_POST_KEY_REVOCATIONCOUNT, item.i_send_colck_number.ToString());
                        dicTemp.Add(API_POST_KEY_CALLINGTIMES, item.i_call_clock_number.ToString());
                        //加钟次数
                        dicTemp.Add(API_POST_KEY_JIACLOCKCOUNT, item.i_jia_clock_number.ToString());
                        empDic.Add(dicTemp);
                    }
                }
                dirInfo.Add(API_POST_KEY_INFO, empDic);
                postJson = JsonHelper.ToJson(dirInfo);
                break;
            }
            return postJson;
        }

        /// <summary>
        /// Each count starts at 0 and is replaced by the number of today's items for this employee
        /// with one i_clock_way value: 0, 1, 4, 3, 5 and 2 map in that order to the six count keys.
        /// For example, three items with way 1 and none with way 0 give TODAYCLOCKCOUNT 3 and
        /// TODAYCOMEDCOUNT 0. Items with any other way value are not counted.
        /// </summary>
        private static Dictionary<string, object> getStaffClockCountDic(List<emp_serve_item> emp_serve_item, object staff, object attendanceModel)
        {
            // Both object parameters are cast, so passing the wrong types throws
            // InvalidCastException.
            var emp = (emp_staff_info)staff;
            Dictionary<string, object> all = new Dictionary<string, object>();
            all.Add(API_POST_KEY_CARD, emp.v_no);//工牌号	string	
            all.Add(API_POST_KEY_NAME, emp.v_name);//员工姓名	string	
            all.Add(API_POST_KEY_TODAYCOMEDCOUNT, 0);
            all.Add(API_POST_KEY_TODAYCLOCKCOUNT, 0);
            all.Add(API_POST_KEY_REVOCATIONCOUNT, 0);
            all.Add(API_POST_KEY_CALLINGTIMES, 0);
            all.Add(API_POST_KEY_JIACLOCKCOUNT, 0);
            all.Add(API_POST_KEY_CHAOCLOCKCOUNT, 0);
            all.Add(API_POST_KEY_FOOTID, ((base_attendance_shift_user)attendanceModel).i_attendance_pk);//班次pk	ALL	number	
            all.Add(API_POST_KEY_SHIFTNAME, ((base_attendance_shift_user)attendanceModel).v_attendance_name);//班次名称

            // The item list is scanned once for each of the six way values; the Count check only
            // avoids writing 0 over 0.
            var callItems = emp_serve_item.Where(o => o.i_emp_pk == emp.pk && o.i_clock_way == 0).ToList();
            if (callItems != null && callItems.Count > 0)
            {
                all[API_POST_KEY_TODAYCOMEDCOUNT] = callItems.Count();
            }
            callItems = emp_serve_item.Where(o => o.i_emp_pk == emp.pk && o.i_clock_way == 1).ToList();
            if (callItems != null && callItems.Count > 0)
            {
                all[API_POST_KEY_TODAYCLOCKCOUNT] = callItems.Count();
            }
            callItems = emp_serve_item.Where(o => o.i_emp_pk == emp.pk && o.i_clock_way == 4).ToList();
            if (callItems != null && callItems.Count > 0)
            {
                all[API_POST_KEY_REVOCATIONCOUNT] = callItems.Count();
            }
            callItems = emp_serve_item.Where(o => o.i_emp_pk == emp.pk && o.i_clock_way == 3).ToList();
            if (callItems != null && callItems.Count > 0)
            {
                all[API_POST_KEY_CALLINGTIMES] = callItems.Count();
            }
            callItems = emp_serve_item.Where(o => o.i_emp_pk == emp.pk && o.i_clock_way == 5).ToList();
            if (callItems != null && callItems.Count > 0)
            {
                all[API_POST_KEY_JIACLOCKCOUNT] = callItems.Count();
            }
            callItems = emp_serve_item.Where(o => o.i_emp_pk == emp.pk && o.i_clock_way == 2).ToList();
            if (callItems != null && callItems.Count > 0)
            {
                all[API_POST_KEY_CHAOCLOCKCOUNT] = callItems.Count();
            }
            return all;
        }
    }
}

/*
 * Sends a stored upload record's payload for employee card recharge commissions to the web server,
 * then writes the ids the server returns back onto the matching local commission rows.
 * UploadDataInfoWeb is the entry point. It wraps the record in an HttpRequestParam, and that same
 * object is handed to parseJSON, then doRequest, and finally to UpdateEmpCardComList. A record
 * with no payload is deleted instead of sent. Write-back only happens when the response code is
 * "200".
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.EmpInfoManager.APIEmpCardCom
{
    public class APIUpdateEmpCardRechargeCommissionCopy
    {
        /// <summary>
        /// 推送员工卡充值提成到web服务器
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(GarviTro.web_sjscjl jlModel)
        {
            // A null record is ignored: nothing is sent and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // The payload is the record's v_info string exactly as stored; it is not
            // re-serialized.
            param.jsonParam = parseJSON(param);

            if (param.jsonParam != null)
            {
                doRequest(param);
            }
            else
            {
                // A record whose v_info is null is removed by its pk rather than posted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /**
         * 解析推送参数
         */
        private static string parseJSON(object o)
        {
            var param = (HttpRequestParam)o;

            var m_info = (param.jlModel.v_info);

            return m_info;
        }

        private static void doRequest(object o)
        {
            var param = (HttpRequestParam)o;

            string jsonParam = param.jsonParam;

            // The target is built from the configured protocol and address plus a fixed path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                "/thirdpart/api-data.API_UploadEmpCardRechargeCommissionCopy";

            LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType,
                "url  ==" + url + "\r\n提交内容  ==" + jsonParam);

            string result = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType,
                "url  ==" + url + "\r\n结果  ==" + result);

            var jsonobj = JsonHelper.FromJson<Dictionary<string, object>>(result);

            // An unparseable or empty response returns here, so parseResponseData is skipped and
            // no failure is logged.
            if (jsonobj == null || jsonobj.Count == 0)
            {
                return;
            }

            // This runs for every non-empty response, before the code is checked.
            WebSystemManager.Instance.parseResponseData(result, param);

            var m_code = WebSystemManager.getDicValue(jsonobj, "code");

            // The code is compared as a string, so a value of "200" is required.
            if (m_code == "200")
            {
                //解析成功处理结果
                UpdateEmpCardComList(WebSystemManager.getDicValue(jsonobj, "data"), param);
                return;
            }

            var m_msg = WebSystemManager.getDicValue(jsonobj, "message");

            LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType,
                "推送给web服务器提交失败 code  ==" + m_code + "\r\n消息  ==" + m_msg);
        }

        private static void UpdateEmpCardComList(object o, object param)
        {
            // The "data" value must be a JSON array string of EmpCardComCopyParam items.
            List<EmpCardComCopyParam> comModelList = JsonConvert.DeserializeObject<List<EmpCardComCopyParam>>((string)o);

            if (comModelList == null || comModelList.Count <= 0)
            {
                return;
            }

            // The holder's Pk is set in both branches before each lookup. A skipped item never
            // leaves a stale Pk in use.
            var holder = new ModelPkHolder();

            var commisionList = EmployeeManager.Instance.GetEmpMemberModelList();

            if (commisionList == null)
            {
                commisionList = new List<emp_member_commission>();
            }

            var staffList = EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);

            if (staffList == null)
            {
                staffList = new List<emp_staff_info>();
            }

            var dutyList = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();

            if (dutyList == null)
            {
                dutyList = new List<base_duty_info>();
            }

            holder.Pk = 0;

            foreach (var comParam in comModelList)
            {
                // The type is compared with the enum value written as a string. Any other type is
                // looked up as an employee number.
                if (comParam.type == ((int)WebEmpMemCommisionType.职位比例提成).ToString())
                {
                    //根据编号查找职位
                    var dutyModel = dutyList.FirstOrDefault(d => d.v_no == comParam.modelNo);

                    if (dutyModel == null)
                    {
                        continue;
                    }

                    holder.Pk = dutyModel.pk;
                }
                else
                {
                    //根据编号查找员工
                    var staffModel = staffList.FirstOrDefault(s => s.v_no == comParam.modelNo);

                    if (staffModel == null)
                    {
                        continue;
                    }

                    holder.Pk = staffModel.pk;
                }

                //根据类型、职位或员工、起始金额查找提成参数
                var commisionModel = commisionList.FirstOrDefault(c =>
                    c.i_type == comParam.type.ConvertStringToInt() &&
                    c.i_staff_pk == holder.Pk &&
                    c.f_start_money == comParam.startMoney.ConvertStringToDecimal());

                // An item with no matching local row is skipped; no row is created.
                if (commisionModel == null)
                {
                    continue;
                }

                // Only the web id and version are changed before the row is saved.
                commisionModel.i_web_id = comParam.webId.ConvertStringToInt();
                commisionModel.i_version = comParam.version.ConvertStringToInt();

                EmployeeManager.Instance.UpdateEmpMember(commisionModel);
            }
        }

        /// <summary>
        /// Holds the pk from the current loop pass for use in the lookup lambda.
        /// </summary>
        private sealed class ModelPkHolder
        {
            public int Pk;
        }
    }
}

/*
 * Pushes one locally changed employee stored-value-card recharge commission row to the web API,
 * then saves the web id and version that the server returns. UploadDataInfoWeb takes an upload
 * record whose v_info holds the commission row's key. GetParamData loads that row, finds the
 * employee or duty number it points to and builds the JSON body. If any of these lookups finds
 * nothing, the upload record is deleted instead of sent. Otherwise SendData posts the body, and on
 * a "success" status DealWithVersionUpdateData writes the returned webId and version back to the
 * row.
 */
using Newtonsoft.Json;
using System.Web;
using System.Collections.Generic;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using ObleTra.EvsaNo;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;


namespace ObleTra.API.EmpInfoManager.APIEmpCardCom
{
    /// <summary>
    /// 更新员工储值卡充值提成数据
    /// </summary>
    public class APIUpdateEmpCardRechargeCommission
    {
        /// <summary>
        /// 员工储值卡充值提成更新
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {         
                if (jlModel == null)
                    return;

                int jlWebId = 0;

                HttpRequestParam mod = new HttpRequestParam();
                mod.jlModel = jlModel;
                // GetParamData returns the JSON and also sets jlWebId through ref. When the
                // commission row is missing, jlWebId stays 0.
                mod.jsonParam = GetParamData(mod, ref jlWebId);

                // A null body means the commission row, or the employee or duty it points to,
                // could not be found. The pending upload record is therefore dropped instead of
                // posted.
                if (mod.jsonParam == null)  //数据不存在 删除上传记录
                {
                    DeleteWebUploadReSynSJLish(jlModel);
                    return;
                }

                //发送数据
                SendData(mod, jlWebId);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="mod"></param>
        /// <param name="jlWebId"></param>
        private static void SendData(HttpRequestParam mod, int jlWebId)
        {
                string jsonParam = mod.jsonParam;

                // The row's stored web id goes out as the version query value. For example, web id
                // 15 gives ".../emp/updateEmpCardRechargeCommission?version=15".
                string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/emp/updateEmpCardRechargeCommission?version=" + jlWebId.ToString();
                LogHelper.WriteDebugLog(typeof(string), "UploadDataInfoWeb: 【url】 -> " + url + " 【jsonParam】 -> " + jsonParam);

                string resultData = HttpRequestManager.HttpPostRequest(mod, url);

                LogHelper.WriteDebugLog(typeof(string), "UploadDataInfoWeb: 【url】 -> " + url + " 【resultData】 -> " + resultData);

                Dictionary<string, object> dicJson = JsonHelper.FromJson<Dictionary<string, object>>(resultData);
                // If the reply gives no dictionary or an empty one, the method stops here. The
                // local row and the upload record are left as they were.
                if (dicJson == null || dicJson.Count == 0)
                    return;

                // The raw reply and the request go to parseResponseData before the status is
                // checked, so this call runs for failed replies too.
                WebSystemManager.Instance.parseResponseData(resultData, mod);

                string status = WebSystemManager.getDicValue(dicJson, "status");

                // Only the exact lowercase string "success" counts. Any other status falls through
                // to the msg log, and nothing in this method deletes the upload record.
                if ("success" == status)
                {
                    // 成功 => 更新版本数据
                    DealWithVersionUpdateData(WebSystemManager.getDicValue(dicJson, "data"), mod);
                    return;
                }

                string message = WebSystemManager.getDicValue(dicJson, "msg");
                LogHelper.WriteDebugLog(typeof(string), "UploadDataInfoWeb: status -> " + status + " msg -> " + message);
        }

        /// <summary>
        /// 删除批量同步数据
        /// </summary>
        /// <param name="jlModel"></param>
        private static void DeleteWebUploadReSynSJLish(web_sjscjl jlModel)
        {
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }


        /// <summary>
        /// 组装数据
        /// </summary>
        /// <param name="mod"></param>
        /// <returns></returns>
        private static string GetParamData(HttpRequestParam mod, ref int jlWebId)
        {
            string jStr = null;

            // v_info is converted to an int to find the commission row. DealWithVersionUpdateData
            // uses the same key to look it up again.
            emp_member_commission commissionModel = EmployeeManager.Instance.GetEmpMemberModel(mod.jlModel.v_info.ConvertStringToInt());

            if (commissionModel == null)
                return jStr;

            // The stored web id goes out as the "version" query value in the upload URL; a
            // commission row with no web id yet sends 0, as a new row does.
            jlWebId = commissionModel.i_web_id.GetValueOrDefault();

            string no = "";

            // An i_type of 0 reads i_staff_pk as a staff key and sends that employee's v_no. Any
            // other i_type reads it as a duty key. i_staff_pk must have a value in both cases, and
            // i_type itself is sent as "state".
            if (commissionModel.i_type == 0)
            {
                emp_staff_info employeeModel = EmployeeManager.Instance.GetEmployeeInfoModel(commissionModel.i_staff_pk.Value);

                if (employeeModel == null)
                    return jStr;

                no = employeeModel.v_no;      //员工编号
            }
            else
            {
                base_duty_info dutyModel = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel(commissionModel.i_staff_pk.Value);

                if (dutyModel == null)
                    return jStr;

                no = dutyModel.v_no;
            }

            Dictionary<string, object> dicData = new Dictionary<string, object>();

            dicData.Add("operator_pk", mod.jlModel.i_operator_pk);
            dicData.Add("operator_name", mod.jlModel.v_operator_name);
            dicData.Add("operator_code", WebSystemManager.Instance.getScode());
            dicData.Add("state", commissionModel.i_type);
            dicData.Add("emp_no", no);
            // The range and commission amounts must all have values. Each one is formatted with
            // two decimals, so 12.5 becomes "12.50".
            dicData.Add("start_money", commissionModel.f_start_money.Value.ToString("F2"));
            dicData.Add("end_money", commissionModel.f_end_money.Value.ToString("F2"));
            dicData.Add("bktc_money", commissionModel.f_bktc_money.Value.ToString("F2"));
            dicData.Add("bktc_rate", commissionModel.f_bktc_rate.Value.ToString("F2"));
            dicData.Add("cztc_money", commissionModel.f_cztc_money.Value.ToString("F2"));
            dicData.Add("cztc_rate", commissionModel.f_cztc_rate.Value.ToString("F2"));

            jStr = JsonHelper.ToJson(dicData);

            return jStr;
        }



        #region 版本相关处理

        /// <summary>
        /// 成功后更新本地数据的网络编号和版本号
        /// </summary>
        /// <param name="resultData"></param>
        /// <param name="mod"></param>
        static void DealWithVersionUpdateData(string resultData, HttpRequestParam mod)
        {
            // The server's "data" field is parsed into webId and version strings, and both are
            // converted to ints before they are stored.
            VersionParam resultObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VersionParam>(resultData);

            // The row is read again instead of reused from GetParamData. If it has since been
            // removed, the returned ids are discarded.
            emp_member_commission commissionModel = EmployeeManager.Instance.GetEmpMemberModel(mod.jlModel.v_info.ConvertStringToInt());

            if (commissionModel == null)
                return;

            commissionModel.i_web_id = resultObj.webId.ConvertStringToInt();
            commissionModel.i_version = resultObj.version.ConvertStringToInt();
            EmployeeManager.Instance.UpdateEmpMember(commissionModel);
        }

        #endregion
    }
}

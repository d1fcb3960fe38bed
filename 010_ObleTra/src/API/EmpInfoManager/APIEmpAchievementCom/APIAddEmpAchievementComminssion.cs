/*
 * Uploads one employee commission record to a web API and applies the server's answer to the local
 * commission row. UploadDataInfoWeb wraps the record in an HttpRequestParam, and getDic builds the
 * JSON payload from the commission row named by the record's v_info. If no payload can be built,
 * the pending record is deleted; otherwise HttpPostRequest posts it and reads the reply's code. A
 * success code sends the result to parseResult, which stores the web id and version on the
 * commission row. A non-empty failure code deletes that commission row.
 */
using System.Collections.Generic;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.EmpInfoManager.APIEmpAchievementCom
{
    public class APIAddEmpAchievementComminssion
    {
        /// <summary>
        /// 上传员工提成记录信息网络处理类
        /// </summary>
        /// <param name="jlModel">记录模型</param>
        public static void UploadDataInfoWeb(GarviTro.web_sjscjl jlModel)
        {
            // A null record does nothing: no request is sent and nothing is deleted.
            if (jlModel != null)
            {

                HttpRequestParam http = null;
                if (http == null)
                {
                    http = new HttpRequestParam();
                    http.jlModel = jlModel;
                }
                // getDic returns null when the commission row or its owner cannot be found, and
                // that null selects the delete branch below.
                http.jsonParam = getDic(http);
                if (http.jsonParam != null)
                {
                    HttpPostRequest(http);
                    return;
                }

                // Only reached when no payload was built, so the pending upload record is removed
                // and nothing is posted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        static string getDic(object o)
        {
            // v_info holds the commission's primary key as text, converted to int before the
            // lookup; the same lookup is repeated in HttpPostRequest and parseResult.
            GarviTro.emp_performance_commission model = EmployeeManager.Instance.GetPerformanceCommissionModel(DataExtensions.ConvertStringToInt(((HttpRequestParam)o).jlModel.v_info));

            string param = null;

            if (model == null)
            {
                return param;
            }

            string no = "";
            // i_type 0 treats i_staff_pk as a staff key; any other value treats it as a duty key,
            // and that entity's v_no is sent as empId.
            if (model.i_type == 0)
            {
                GarviTro.emp_staff_info info = EmployeeManager.Instance.GetEmployeeInfoModel((int)model.i_staff_pk);
                if (info == null)
                {
                    return param;
                }
                no = info.v_no;
            }
            else
            {
                GarviTro.base_duty_info dutyInfo = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel((int)model.i_staff_pk);
                if (dutyInfo == null)
                {
                    return param;
                }
                no = dutyInfo.v_no;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("operatorId", ((HttpRequestParam)o).jlModel.i_operator_pk);
            dic.Add("empName", ((HttpRequestParam)o).jlModel.v_operator_name);
            dic.Add("scode", WebSystemManager.Instance.getScode());
            dic.Add("i_type", model.i_type);
            dic.Add("empId", no);
            // The amounts are read with .Value, so these nullable fields must be set. They are
            // formatted with two decimals, e.g. 12.5 becomes "12.50" and 3.456 becomes "3.46".
            dic.Add("f_start.money", model.f_start_money.Value.ToString("0.00"));
            dic.Add("f_end.money", model.f_end_money.Value.ToString("0.00"));
            dic.Add("i_tc.type", model.i_tc_type);
            dic.Add("f_tc.money", model.f_tc_money.Value.ToString("0.00"));
            dic.Add("f_tc.rate", model.f_tc_rate.Value.ToString("0.00"));
            param = QuaviNex.Common.JsonHelper.ToJson(dic);

            return param;
        }

        #region 上传员工提成记录信息网络处理类

        /// <summary>
        /// 上传员工提成记录网络请求
        /// </summary>
        private static void HttpPostRequest(object o)
        {
            string json = null;

            // The endpoint is the configured protocol and address followed by a fixed path.
            string strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "app/syndata/syndata/emppfmncomm ";
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAddEmpAchievementComminssion), "上传员工提成记录信息-URL：" + strUrl + "，参数：" + ((HttpRequestParam)o).jsonParam);


            //获取JSON数据
            json = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, strUrl);//网络返回 

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAddEmpAchievementComminssion), "上传员工提成记录信息-URL：" + strUrl + "，返回：" + json);

            //将JSON数据转换成字典
            Dictionary<string, object> jsonDict = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(json);

            string code = null;
            string msg = null;
            //判断JSON数据是否为空
            if (jsonDict != null && jsonDict.Count != 0)
            {
                // parseResponseData runs for every non-empty reply, before the code is checked.
                WebSystemManager.Instance.parseResponseData(json, (HttpRequestParam)o);

                code = WebSystemManager.getDicValue(jsonDict, "code");
                // Success means the code text equals the SUCCESS constant converted to a string.
                if (code == ObleTra.ParamManager.ResultParam.ResultCodes.SUCCESS.ToString())
                {
                    // The result field is passed on as a JSON string that parseResult
                    // deserializes.
                    msg = WebSystemManager.getDicValue(jsonDict, "result");

                    //解析JSON
                    parseResult(o, msg);
                }
                else if (!string.IsNullOrEmpty(code))
                {
                    msg = WebSystemManager.getDicValue(jsonDict, "msg");
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAddEmpAchievementComminssion), "上传员工提成记录信息-失败，code：" + code + "，msg：" + msg);

                    // On a non-empty failure code, the local commission row is looked up again by
                    // v_info and deleted if it still exists.
                    GarviTro.emp_performance_commission model = EmployeeManager.Instance.GetPerformanceCommissionModel(DataExtensions.ConvertStringToInt(((HttpRequestParam)o).jlModel.v_info));
                    if (model != null)
                    {
                        EmployeeManager.Instance.DeletePerformanceCommission(model.pk);
                    }
                }
                else
                {
                    // With no code in the reply, the failure is only logged and the local row is
                    // kept.
                    msg = WebSystemManager.getDicValue(jsonDict, "msg");
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAddEmpAchievementComminssion), "上传员工提成记录信息-失败，code：" + code + "，msg：" + msg);
                }
            }
        }

        /// <summary>
        /// 解析输出结果
        /// </summary>
        /// <param name="o"></param>
        /// <param name="json"></param>
        private static void parseResult(object o, object json)
        {
            // The result must be a string, which is deserialized into a VersionParam that carries
            // webId and version as text.
            ObleTra.ParamManager.ResultParam.VersionParam version = Newtonsoft.Json.JsonConvert.DeserializeObject<ObleTra.ParamManager.ResultParam.VersionParam>((string)json);
            //根据ID获取记录的信息
            GarviTro.emp_performance_commission model = EmployeeManager.Instance.GetPerformanceCommissionModel(DataExtensions.ConvertStringToInt(((HttpRequestParam)o).jlModel.v_info));
            if (model != null)
            {
                // The row is read fresh, and the server-assigned id and version are written back
                // before the update is saved.
                model.i_web_id = DataExtensions.ConvertStringToInt(version.webId);
                model.i_version = DataExtensions.ConvertStringToInt(version.version);
                EmployeeManager.Instance.UpdatePerformanceCommission(model);
            }
        } 

        #endregion
    }
}

/*
 * Builds an add-user request from an upload record and sends it to a remote API. AddOper uses
 * GetAddOperator to turn the operator named by the record's v_info into JSON. That JSON holds the
 * operator's profile, department number, discount settings and password. AddOper stores the record
 * and the JSON in one HttpRequestParam for AddOperExcute, which posts it to the
 * SynData/AddUserInfo endpoint. On returncode "0", DeleteVersion saves the returned version number
 * on the local operator. When no JSON can be built, the upload record is deleted instead of being
 * sent.
 */
using System.Collections.Generic;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using GarviTro;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.OperManager
{
    public class APIAddOper
    {
        /// <summary>
        /// 同意添加用户
        /// </summary>
        public static void AddOper(web_sjscjl jlModel)
        {
            // A null record produces no request and no deletion.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam op = new HttpRequestParam();
            op.jlModel = jlModel;
            // GetAddOperator reads op.jlModel, so jlModel must be assigned before this call.
            op.jsonParam = GetAddOperator(op);
            if (op.jsonParam != null)
            {
                AddOperExcute(op);
                return;
            }
            // Reached only when GetAddOperator returned null because the operator or its
            // department was not found, so the record is deleted by its pk rather than sent.
            bool result = WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// 添加用户业务
        /// </summary>
        /// <param name="o"></param>
        private static void AddOperExcute(object o)
        {
            HttpRequestParam op = (HttpRequestParam)o;
            // The URL is the configured protocol plus address with the fixed AddUserInfo path
            // appended.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/SynData/AddUserInfo";
            LogHelper.WriteDebugLog(typeof(APIAddOper), "添加用户请求：" + url);
            string response = HttpRequestManager.HttpPostRequest(op, url);
            LogHelper.WriteDebugLog(typeof(APIAddOper), "添加用户请求：" + url + "，返回：" + response);
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(response);
            // An unparseable or empty response ends processing here, without logging a failure or
            // updating any version.
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            WebSystemManager.Instance.parseResponseData(response, op);
            string result = WebSystemManager.getDicValue(dic, "returncode");
            // returncode is compared as a string; any value other than "0" is logged together with
            // the server's msg.
            if (result == "0")
            {
                // On success the "result" entry is a JSON string that DeleteVersion parses into a
                // VersionParam.
                DeleteVersion(WebSystemManager.getDicValue(dic, "result"));
            }
            else
            {
                string msg = WebSystemManager.getDicValue(dic, "msg");
                LogHelper.WriteDebugLog(typeof(APIAddOper), "添加用户失败：" + result + "，" + msg);
            }
        }

        /// <summary>
        /// 添加用户时，删除版本号
        /// </summary>
        /// <param name="o"></param>
        private static void DeleteVersion(object o)
        {
            // The argument is cast to string, so the result entry must be JSON text that carries
            // the no and version fields.
            VersionParam version = JsonHelper.FromJson<VersionParam>((string)o);
            // version.no is used as the operator key; if no operator matches, nothing is updated.
            sys_oper_info model = OperatorManager.Instance.GetOperatorModel(version.no);
            if (model != null)
            {
                model.i_version = DataExtensions.ConvertStringToInt(version.version);
                OperatorManager.Instance.UpdateOperatorModel(model);
            }
        }

        /// <summary>
        /// 获取用户成功请求参数
        /// </summary>
        /// <returns></returns>
        private static string GetAddOperator(object o)
        {
            // The record's v_info selects the operator; returning null here makes AddOper delete
            // the record.
            sys_oper_info modelOperator = OperatorManager.Instance.GetOperatorModel(((HttpRequestParam)o).jlModel.v_info);
            if (modelOperator == null)
            {
                return null;
            }
            base_department_info bf = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel(modelOperator.i_xzbm_pk.Value);
            if (bf == null)
            {
                return null;
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
            dic.Add("v_operator_name", ((HttpRequestParam)o).jlModel.v_operator_name);
            dic.Add("rc_scode", WebSystemManager.Instance.getScode());
            dic.Add("v_no", modelOperator.v_no);
            dic.Add("v_name", modelOperator.v_name);
            // v_dept_name is filled with the department's v_no, not its name.
            dic.Add("v_dept_name", bf.v_no);
            dic.Add("i_user_pk", modelOperator.pk);
            dic.Add("v_duty", modelOperator.v_duty);
            dic.Add("v_phone", modelOperator.v_phone);
            dic.Add("i_sex", modelOperator.i_sex);
            // An unset birthday is sent as an empty string instead of a timestamp.
            dic.Add("v_birthday", modelOperator.t_birthday.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(modelOperator.t_birthday.Value) : string.Empty);
            dic.Add("v_id_card", modelOperator.v_id_card);
            dic.Add("v_address", modelOperator.v_address);
            dic.Add("v_email", modelOperator.v_email);
            dic.Add("i_state", modelOperator.i_state);
            dic.Add("i_cklsjl_flag", modelOperator.i_cklsjl_flag);
            dic.Add("i_tssq_flag", modelOperator.i_tssq_flag);
            dic.Add("i_zksq_flag", modelOperator.i_zksq_flag);
            dic.Add("v_remark", modelOperator.v_remark);
            sys_oper_dis_control cont = OperatorManager.Instance.GetUserZKByUserPK(modelOperator.pk);
            // With a discount-control row, both money amounts are formatted to two decimals, so
            // 12.5 becomes "12.50". Without one, the defaults are i_zk_money 100 and "0.00" for
            // both amounts.
            if (cont != null)
            {
                dic.Add("i_zk_money", cont.i_zk_money);
                dic.Add("f_zs_money", cont.f_zs_money.Value.ToString("f2"));
                dic.Add("f_free_money", cont.f_free_money.Value.ToString("f2"));
            }
            else
            {
                dic.Add("i_zk_money", 100);
                dic.Add("f_zs_money", 0.ToString("f2"));
                dic.Add("f_free_money", 0.ToString("f2"));
            }
            base_user_account ua = LoginManager.Instance.GetModelByUserPK(modelOperator.pk);
            // When the operator has no login account, the password sent is the MD5ToString result
            // of "0".
            if (ua != null)
            {
                dic.Add("v_password", ua.v_password);
            }
            else
            {
                dic.Add("v_password", HttpRequestManager.MD5ToString("0"));
            }
            // AddOper stores this JSON in op.jsonParam before the request is posted.
            string result = JsonHelper.ToJson(dic);
            return result;
        }
    }
}

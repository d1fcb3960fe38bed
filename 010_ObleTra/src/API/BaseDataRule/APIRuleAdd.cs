/*
 * Builds a JSON description of a stored time-based billing rule, posts it to a remote HTTP API,
 * and writes the version the server returns back onto the local rule. UploadDataInfoWeb hands an
 * upload record to getJsonParamData. That method loads the rule named by the record's v_info
 * together with its session, exceed-billing and fee rows, and getDateInfo flattens them into
 * nested dictionaries. When no JSON can be built, the upload record is deleted instead of sent.
 * SendDataInfo posts the JSON, logs the request and reply, and passes the reply to
 * WebSystemManager.parseResponseData. On code "000004" it also gives the data section to
 * parseDataResult, which finds the rule by the returned name and stores the returned version.
 */
using System.Collections.Generic;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using System.Data.SqlClient;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
namespace ObleTra.API.BaseDataRule
{
    /// <summary>
    /// All members are static and keep no fields, so calls share no state here; rule data is read
    /// through TimeRulesManager each time.
    /// </summary>
    public class APIRuleAdd
    {
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)

        {
            // A null record ends the call without sending anything or deleting any record.
            if (null == jlModel)
            {
                return;
            }
            //设置请求参数
            HttpRequestParam param = new HttpRequestParam();
            // The record travels with the JSON inside one HttpRequestParam, so SendDataInfo and
            // the calls it makes receive both.
            param.jlModel = jlModel;

            param.jsonParam = getJsonParamData(jlModel);

            // A null result means getJsonParamData found no rule for the record's v_info. With
            // nothing to send, the record is removed by its pk.
            if (null == param.jsonParam)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            //上传数据
            SendDataInfo(param);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="o"></param>
        private static void SendDataInfo(object o)
        {
            string jsonParam = null;
            string dataString = null;
            string url = null;
            //上传数据
            HttpRequestParam param = o as HttpRequestParam;
            jsonParam = param.jsonParam;
            // The target URL is the configured protocol and address constants followed by a fixed
            // upload path.
            url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "api/basedata/upload/jfgz";
            LogHelper.WriteDebugLog(typeof(APIRuleAdd), "发送规则内容,地址:" + url + ",内容:" + jsonParam);
            dataString = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIRuleAdd), "发送规则内容,地址:" + url + ",返回:" + dataString);
            // The reply is parsed as a generic dictionary. A null or empty result returns early,
            // so parseResponseData and the version update are both skipped.
            Dictionary<string, object> result = JsonHelper.FromJson<Dictionary<string, object>>(dataString);
            if (result == null || result.Count == 0)
            {
                return;
            }
            // This runs on the full raw reply for every non-empty reply, before the code is
            // checked, so it does not depend on which code came back.
            WebSystemManager.Instance.parseResponseData(dataString, param);
            string code = WebSystemManager.getDicValue(result, "code");
            // Only the code "000004" leads to a local version update; any other code is only
            // logged with its description.
            if (code == "000004")
            {
                parseDataResult(WebSystemManager.getDicValue(result, "data"));
                return;
            }
            string description = WebSystemManager.getDicValue(result, "description");
            LogHelper.WriteDebugLog(typeof(APIRuleAdd), "上传规则返回,编码:" + code + ",描述:" + description);
        }

        /// <summary>
        /// 获取规则json数据
        /// </summary>
        /// <param name="jlModel"></param>
        /// <returns></returns>
        public static string getJsonParamData(web_sjscjl jlModel)
        {
            string jsonStr = null;
            if (null == jlModel)
            {
                return jsonStr;
            }
            // The rule is found by the record's v_info. parseDataResult uses the same lookup with
            // the name the server returns.
            base_time_rules rulesModel = TimeRulesManager.Instance.getJfgzModel(jlModel.v_info);
            if (null == rulesModel)
            {
                return jsonStr;
            }
            // The three child lists are all keyed by the rule's pk. Any of them may come back
            // empty, and each builder below handles that case itself.
            List<base_time_rules_session> CcListModel = TimeRulesManager.Instance.getCCModelList(rulesModel.pk);
            List<base_time_rules_exceed_billing> billListModel = TimeRulesManager.Instance.getCcjfModelList(rulesModel.pk);
            List<base_time_rules_fee> fwfList = TimeRulesManager.Instance.getFwfModelList(rulesModel.pk);
            // The lists are passed in a different order than they were loaded: fee list before
            // billing list, matching getDateInfo's parameters.
            Dictionary<string, object> json = getDateInfo(rulesModel, jlModel, CcListModel, fwfList, billListModel);
            jsonStr = JsonHelper.ToJson(json);
            return jsonStr;
        }

        /// <summary>
        /// 获取规则json数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="jlModel"></param>
        /// <param name="CcListModel"></param>
        /// <param name="fwfList"></param>
        /// <param name="billListModel"></param>
        /// <returns></returns>
        public static Dictionary<string, object> getDateInfo(base_time_rules model, web_sjscjl jlModel, List<base_time_rules_session> CcListModel, List<base_time_rules_fee> fwfList, List<base_time_rules_exceed_billing> billListModel)
        {

            // Keys are added with Dictionary.Add, which throws on a duplicate key, so each key
            // appears once in this method.
            Dictionary<string, object> json = new Dictionary<string, object>();
            // The operator keys are written only when a record is given, so a call with a null
            // record produces JSON without them.
            if (null != jlModel) {
                //收费员标识
                json.Add("v_operator_ID", jlModel.i_operator_pk);
                //收费员名称
                json.Add("v_operator_name", jlModel.v_operator_name);
            }
            //车场编码
            json.Add("v_park_ID", WebSystemManager.Instance.getScode());
            //规则名称
            json.Add("v_name", model.v_name);
            json.Add("i_ktfz", model.i_ktfz);
            // Money values are sent as strings with two decimals. For example, 5 becomes "5.00"
            // and 2.5 becomes "2.50"; the decimal separator follows the current culture.
            json.Add("f_ktfz_money", model.f_ktfz_money.Value.ToString("0.00"));
            json.Add("i_fyfd", model.i_fyfd);
            json.Add("i_jfgz_type", model.i_jfgz_type);
            json.Add("i_xs_zdxf", model.i_xs_zdxf);
            json.Add("i_bd_xs", model.i_bd_xs);
            json.Add("f_bd_xs_money", model.f_bd_xs_money.Value.ToString("0.00"));
            json.Add("i_xs_fwf", model.i_xs_fwf);
            json.Add("i_fsdjf_type", model.i_fsdjf_type);
            json.Add("f_mxs_money", model.f_mxs_money.Value.ToString("0.00"));
            json.Add("f_fyfd_money", model.f_fyfd_money.Value.ToString("0.00"));
            json.Add("i_fz_mfz", model.i_fz_mfz);
            json.Add("f_fz_mfz_money", model.f_fz_mfz_money.Value.ToString("0.00"));
            json.Add("i_jfgz_discount", model.i_jfgz_discount);

            json.Add("i_hy_jf", model.i_hy_jf);
            json.Add("i_djj", model.i_djj);
            json.Add("i_hy_bjf", model.i_hy_bjf);
            json.Add("i_hy_fwf", model.i_hy_fwf);

            json.Add("i_kq_dstx", model.i_kq_dstx);
            json.Add("i_dstx_time", model.i_dstx_time);
            json.Add("i_kq_yybb", model.i_kq_yybb);
            json.Add("i_bdn_bsfwf", model.i_bdn_bsfwf);
            json.Add("i_bd_djjf", model.i_bd_djjf);
            json.Add("i_bd_djxs", model.i_bd_djxs);
            json.Add("i_fwf_zdxf", model.i_fwf_zdxf);
            json.Add("i_fwf_ztsbjf", model.i_fwf_ztsbjf);
            json.Add("i_ztjf_or_gbdk_fzs", model.i_ztjf_or_gbdk_fzs);

            json.Add("i_hy_fwf_kyzs", model.i_hy_fwf_kyzs);
            json.Add("i_hy_jsf_kyzs", model.i_hy_jsf_kyzs);
            // The creation time is sent as a long timestamp produced by HttpRequestManager, not as
            // a formatted date string.
            json.Add("i_create_time", HttpRequestManager.DateTimeToLongTimeStamp(model.t_create_time.Value));
            // The session and exceed-billing lists are nested as arrays of objects; with no rows
            // they serialize as empty arrays.
            json.Add("ccSessionList", parseJsonTimeRulesSession(model, CcListModel));
            json.Add("exceedBillingList", getJsonTimeRulesExceedBilling(model, billListModel));

            // Unlike the two lists, fee is a single object and is null when the rule has no fee
            // rows.
            json.Add("fee", getJsonTimeRulesFee(model, fwfList));
            return json;
        }
        /// <summary>
        /// 获取会话列表的信息
        /// </summary>
        /// <param name="o"></param>
        /// <param name="CcListModel"></param>
        /// <returns></returns>
        private static List<Dictionary<string, object>> parseJsonTimeRulesSession(object o, List<base_time_rules_session> CcListModel)
        {
            // A null or empty input gives back an empty list rather than null, so ccSessionList is
            // always present in the JSON.
            List<Dictionary<string, object>> listJson = new List<Dictionary<string, object>>();
            Dictionary<string, object> json = null;
            if (CcListModel == null || CcListModel.Count == 0)
            {
                return listJson;
            }
            foreach (base_time_rules_session item in CcListModel)
            {
                // A new dictionary is created for each row, so every session becomes its own JSON
                // object in the list.
                json = new Dictionary<string, object>();
                json.Add("i_start", item.i_start);
                json.Add("i_end", item.i_end);
                json.Add("i_cclx", item.i_cclx);
                json.Add("f_mxs_money", item.f_mxs_money.Value.ToString("0.00"));
                json.Add("f_fzd_money", item.f_fzd_money.Value.ToString("0.00"));
                json.Add("i_fzd", item.i_fzd);
                json.Add("i_xsd", item.i_xsd);
                json.Add("f_xsd_money", item.f_xsd_money.Value.ToString("0.00"));
                json.Add("i_hyjf", item.i_hyjf);
                json.Add("i_zdxf", item.i_zdxf);
                listJson.Add(json);
            }
            return listJson;
        }

        /// <summary>
        /// 获取出场付费列表的信息
        /// </summary>
        /// <param name="rulesModel"></param>
        /// <param name="billListModel"></param>
        /// <returns></returns>
        public static List<Dictionary<string, object>> getJsonTimeRulesExceedBilling(base_time_rules rulesModel, List<base_time_rules_exceed_billing> billListModel)
        {
            // As with sessions, a null or empty input returns an empty list, never null.
            List<Dictionary<string, object>> listJson = new List<Dictionary<string, object>>();
            Dictionary<string, object> json = null;
            if (billListModel == null || billListModel.Count == 0)
            {
                return listJson;
            }
            foreach (base_time_rules_exceed_billing item in billListModel)
            {
                json = new Dictionary<string, object>();
                json.Add("i_jfgz_type", item.i_jfgz_type);
                json.Add("i_cc_lx", item.i_cc_lx);
                // The money fields in this section are added as stored values, without
                // the two-decimal "0.00" formatting used for the other money fields.
                json.Add("f_cc_fzn_mfz_money", item.f_cc_fzn_mfz_money);
                json.Add("i_cc_fzn", item.i_cc_fzn);
                json.Add("f_cc_mxs_money", item.f_cc_mxs_money);
                json.Add("f_bc_mxs_fzd_money", item.f_bc_mxs_fzd_money);
                json.Add("i_bc_fzn_free", item.i_bc_fzn_free);
                json.Add("i_bc_cc_lx", item.i_bc_cc_lx);
                json.Add("i_ccfz_start", item.i_ccfz_start);
                json.Add("i_ccfz_end", item.i_ccfz_end);
                json.Add("i_fzjf", item.i_fzjf);
                json.Add("i_cc_mfz", item.i_cc_mfz);
                json.Add("f_cc_mfz_money", item.f_cc_mfz_money);
                listJson.Add(json);
            }

            return listJson;
        }

        /// <summary>
        /// 获取收费标准
        /// </summary>
        /// <param name="rulesModel"></param>
        /// <param name="fwfList"></param>
        /// <returns></returns>
        public static Dictionary<string, object> getJsonTimeRulesFee(base_time_rules rulesModel, List<base_time_rules_fee> fwfList)
        {
            // This returns null rather than an empty dictionary when there are no fee rows.
            Dictionary<string, object> json = null;
            if (fwfList == null || fwfList.Count == 0)
            {
                return json;
            }
            // Only the first fee row is sent; any further rows in the list are ignored.
            base_time_rules_fee fwfModel = fwfList[0];

            json = new Dictionary<string, object>();
            json.Add("i_jfgz_type", fwfModel.i_jfgz_type);
            json.Add("i_fwf_start", fwfModel.i_fwf_start);
            json.Add("i_fwf_end", fwfModel.i_fwf_end);
            json.Add("i_fwf_lx", fwfModel.i_fwf_lx);
            json.Add("i_fwf_mmfz", fwfModel.i_fwf_mmfz);
            json.Add("f_fwf_mmfz_money", fwfModel.f_fwf_mmfz_money.Value.ToString("0.00"));
            json.Add("f_fwf_mxs_money", fwfModel.f_fwf_mxs_money.Value.ToString("0.00"));
            json.Add("i_fwf_fz_start", fwfModel.i_fwf_fz_start);
            json.Add("i_fwf_fz_end", fwfModel.i_fwf_fz_end);
            json.Add("i_fsdjf_type", fwfModel.i_fsdjf_type);
            json.Add("i_fzjf", fwfModel.i_fzjf);

            return json;
        }

        /// <summary>
        /// 解析上传规则返回的数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseDataResult(string dataString)
        {
            // The response's data section is read as a VersionParam, and its name and version
            // fields drive the update.
            ObleTra.ParamManager.ResultParam.VersionParam param = JsonHelper.FromJson<ObleTra.ParamManager.ResultParam.VersionParam>(dataString);
            // The rule is looked up by the returned name through the same call getJsonParamData
            // used with v_info. If none matches, nothing is changed.
            base_time_rules model = TimeRulesManager.Instance.getJfgzModel(param.name);
            if (null == model)
            {
                return;
            }
            // The returned version string is converted to an int with ConvertStringToInt before it
            // is stored in i_version.
            model.i_version = param.version.ConvertStringToInt();
            // The rule is saved with the new version through TimeRulesManager; no other field of
            // the model is changed here.
            TimeRulesManager.Instance.UpdateTimeRules(model);
        }

    }
}

/*
 * Sends a record's payment base settings to a web service and stores the web id and version that
 * the service returns. UploadDataInfoWeb wraps the record in an HttpRequestParam. GetJsonParam
 * then builds the request body from the settings found by the record's v_info. GetBackResult posts
 * that body and reads the reply, and dealBackResult writes the returned values back into the
 * settings. One HttpRequestParam carries the record and the JSON through every step.
 */
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.ZenrarenPayManager.APIZenrarenPay
{
    /// <summary>
    /// 新增基础支付信息
    /// </summary>
    public class APIUpdateBaseZenrarenPay
    {
        /// <summary>
        /// 上传数据到web
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam httpParams = new HttpRequestParam();
            httpParams.jlModel = jlModel;

            // GetJsonParam reads jlModel from httpParams, so jlModel must be assigned before this
            // call.
            httpParams.jsonParam = GetJsonParam(httpParams);
            if (httpParams.jsonParam == null)
            {
                // A null body only comes from finding no settings for v_info. In that case the
                // upload record is deleted by its pk and no request is sent.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            GetBackResult(httpParams);
        }

        /// <summary>
        /// 获取Json参数
        /// </summary>
        /// <returns></returns>
        private static string GetJsonParam(object o)
        {
            HttpRequestParam httpParams = (HttpRequestParam)o;
            web_sjscjl jlModel = httpParams.jlModel;

            // The settings are looked up by the record's v_info string. A null result means there
            // is nothing to send.
            zenraren_pay_basic_setting basicSetting = ZENRARENPaymentManager.Instance.getJCSJModel(jlModel.v_info);
            if (basicSetting == null)
            {
                return null;
            }

            Dictionary<string, object> jsonDic = new Dictionary<string, object>();
            // The body holds the operator pk and name and the code from getScode, followed by the
            // four merchant settings fields.
            jsonDic.Add(RCKeys.kHttpOperatorPk, jlModel.i_operator_pk);
            jsonDic.Add(RCKeys.kHttpOperatorName, jlModel.v_operator_name);
            jsonDic.Add(RCKeys.kHttpSjCode, WebSystemManager.Instance.getScode());
            //配置信息
            jsonDic.Add("v_merchant_no", basicSetting.v_merchant_no);
            jsonDic.Add("v_terminal_id", basicSetting.v_terminal_id);
            jsonDic.Add("v_lp_no", basicSetting.v_lp_no);
            jsonDic.Add("v_mac", basicSetting.v_mac);

            string jsonParam = jsonDic.ToJson();
            return jsonParam;
        }


        /// <summary>
        /// 获取返回结果处理
        /// </summary>
        /// <returns></returns>
        private static void GetBackResult(object o)
        {
            HttpRequestParam httpParams = (HttpRequestParam)o;
            string param = httpParams.jsonParam;

            string url = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "Http参数传递接口";

            LogHelper.WriteDebugLog(typeof(APIUpdateBaseZenrarenPay),
                "Http请求数据url:" + url + " param：" + param);

            string backJson = HttpRequestManager.HttpPostRequest(httpParams, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateBaseZenrarenPay),
                "Http请求数据url:" + url + " Http返回数据：" + backJson);

            var resultDic = (backJson).FromJson<Dictionary<string, object>>();
            // An empty or unparsable reply ends processing here without any log of failure.
            if (resultDic == null || resultDic.Count <= 0)
            {
                return;
            }

            // This runs for every non-empty reply, before the code is checked, so it also runs
            // when the call fails.
            WebSystemManager.Instance.parseResponseData(backJson, httpParams);

            string code = ObleTra.EvsaNo.WebSystemManager.getDicValue(resultDic, "v_code");
            // Only the string "0" counts as success. The v_data value is then passed on for
            // parsing.
            if (code == "0")
            {
                //解析结果
                dealBackResult(ObleTra.EvsaNo.WebSystemManager.getDicValue(resultDic, "v_data"), httpParams);
                return;
            }

            // Any other code logs the code and message and leaves the settings unchanged.
            string msg = ObleTra.EvsaNo.WebSystemManager.getDicValue(resultDic, "v_msg");
            LogHelper.WriteDebugLog(typeof(APIUpdateBaseZenrarenPay),
                "Http请求失败code:" + code + " msg:" + msg);
        }


        /// <summary>
        /// 处理
        /// </summary>
        /// <param name="o"></param>
        /// <param name="s"></param>
        private static void dealBackResult(object o, object s)
        {
            // v_data is cast to string and parsed as JSON into a VersionParam.
            var v_info = (string)o;
            HttpRequestParam httpParam = (HttpRequestParam)s;

            VersionParam jModel = Newtonsoft.Json.JsonConvert.DeserializeObject<VersionParam>(v_info);
            if (jModel == null)
            {
                return;
            }

            // The settings are looked up again by v_info rather than reusing the object read in
            // GetJsonParam.
            zenraren_pay_basic_setting obasicSetting = ZENRARENPaymentManager.Instance.getJCSJModel(httpParam.jlModel.v_info);

            if (obasicSetting == null)
            {
                return;
            }

            // webId and version arrive as strings and are converted to integers before the
            // settings are saved.
            obasicSetting.i_web_id = jModel.webId.ConvertStringToInt();
            obasicSetting.i_version = jModel.version.ConvertStringToInt();

            ZENRARENPaymentManager.Instance.UpdatePayBasicSetting(obasicSetting);
        }

    }

}

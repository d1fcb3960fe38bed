/*
 * Requests SMS push settings from a remote HTTP endpoint and, on success, records the returned
 * version against three member parameter settings. SmsSaveManager wraps the upload record and a
 * JSON body in an HttpRequestParam. If no body is produced, it deletes the upload record by its pk
 * instead. GetISmsData posts that object, logs the exchange and passes the raw response to
 * WebSystemManager.parseResponseData. On code "200" it hands the data value to executeSmsSyncData.
 * The same three setting keys are read in smsParamMap and updated in executeSmsSyncData.
 */
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using ObleTra.EvsaNo;
using ObleTra.Common;

namespace ObleTra.API.SysParamsManager
{
    /// <summary>
    /// 短信存储管理封装类(推送短信)
    /// </summary>
    public class APISmsSaveManager
    {
        /// <summary>
        /// 短信存储管理封装类(推送短信)
        /// </summary>
        /// <param name="jlModel">上传记录实体</param>
        public static void SmsSaveManager(web_sjscjl jlModel)
        {
            // A null record ends the call before any request or database change.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam p = new HttpRequestParam();
            p.jlModel = jlModel;
            // jsonParam must be set before the call below, because GetISmsData reads the request
            // body from it.
            p.jsonParam = smsParamMap();
            if (p.jsonParam != null)
            {
                GetISmsData(p);
            }
            else
            {
                // Only reached when JsonHelper.ToJson returns null, so a record with no request
                // body is removed rather than kept.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk); //给数据库补偿
            }
        }

        #region 封装请求参数方法

        /// <summary>
        /// 把数据模型封装成短信请求参数格式
        /// </summary>
        /// <returns>请求参数格式json串</returns>
        private static string smsParamMap()
        {
            // Each key is added once; Dictionary.Add throws if a key repeats.
            Dictionary<string, object> resultMap = new Dictionary<string, object>();
            resultMap.Add("ccode", WebSystemManager.Instance.getCcode());
            resultMap.Add("scode", WebSystemManager.Instance.getScode());

            string jccsValue = MemberParameterSettingManager.Instance.GetJccsValueByKey("0F2A5EF49ED74E178586BCC50CDDDBA3");
            resultMap.Add("type", jccsValue);

            jccsValue = MemberParameterSettingManager.Instance.GetJccsValueByKey("0F2A5EF49ED74E178586BCC50CDDDBA2");
            // Only this setting's value passes through ParamsSignUtil.RSAEncrypt; type and
            // businessCode are sent as read.
            resultMap.Add("paramsSign", ParamsSignUtil.RSAEncrypt(jccsValue));

            jccsValue = MemberParameterSettingManager.Instance.GetJccsValueByKey("0F2A5EF49ED74E178586BCC50CDDDBA0");
            resultMap.Add("businessCode", jccsValue);

            return JsonHelper.ToJson(resultMap);
        }
        #endregion

        #region 请求同步信息并做解析
        /// <summary>
        /// 请求同步信息并做解析
        /// </summary>
        /// <param name="o">对象集</param>
        private static void GetISmsData(object o)
        {
            // The cast requires an HttpRequestParam; any other argument throws
            // InvalidCastException.
            HttpRequestParam outerParam = (HttpRequestParam)o;
            string PostParams = outerParam.jsonParam;

            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + AppKeyUtil.BUYFLOW_COMMON_URL;

            LogHelper.WriteDebugLog(typeof(APISmsSaveManager), "短信推送请求地址:" + url + "," + "短信推送请求参数:" + PostParams);

            // The whole param object is passed, so the upload record travels with the JSON body.
            string Recvdata = HttpRequestManager.HttpPostRequest(outerParam, url);

            LogHelper.WriteDebugLog(typeof(APISmsSaveManager), "短信推送请求地址:" + url + "Return Json：" + Recvdata);

            Dictionary<string, object> result = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(Recvdata);
            // An empty or null dictionary returns here, so parseResponseData and the version
            // update are both skipped.
            if (result == null || result.Count == 0)
            {
                return;
            }
            //解析数据并且将数据插入本地数据库
            WebSystemManager.Instance.parseResponseData(Recvdata, outerParam);
            // Only the exact string "200" counts as success; any other code is only logged
            // together with msg.
            string code = WebSystemManager.getDicValue(result, "code");
            if (code == "200")
            {
                //解析响应参数
                executeSmsSyncData(WebSystemManager.getDicValue(result, "data"));
            }
            else
            {
                string msg = WebSystemManager.getDicValue(result, "msg");
                LogHelper.WriteDebugLog(typeof(APISmsSaveManager), "Return Code：" + code + "Return Msg：" + msg);
            }
        }
        #endregion

        #region 解析获取得到的号码状态
        /// <summary>
        /// 解析获取得到的号码状态
        /// </summary>
        /// <param name="o">对象集</param>
        private static void executeSmsSyncData(object o)
        {
            // The data value must be a JSON string; a non-string value makes this cast throw.
            string jsonDataString = (string)o;
            var resultJson = JsonHelper.FromJson<SmsParam>(jsonDataString);
            if (resultJson != null)
            {
                //同步数据
                var resultJccs = MemberParameterSettingManager.Instance.jccsGetModel("0F2A5EF49ED74E178586BCC50CDDDBA3");
                if (resultJccs != null)
                {
                    // The same version is written to each of the three settings, and a key with no
                    // stored record is skipped without stopping the others.
                    resultJccs.i_version = resultJson.version.ConvertStringToInt();
                    MemberParameterSettingManager.Instance.jccsUpdate(resultJccs);//修改参数表
                }

                resultJccs = MemberParameterSettingManager.Instance.jccsGetModel("0F2A5EF49ED74E178586BCC50CDDDBA2");
                if (resultJccs != null)
                {
                    resultJccs.i_version = resultJson.version.ConvertStringToInt();
                    MemberParameterSettingManager.Instance.jccsUpdate(resultJccs);//修改参数表
                }

                resultJccs = MemberParameterSettingManager.Instance.jccsGetModel("0F2A5EF49ED74E178586BCC50CDDDBA0");
                if (resultJccs != null)
                {
                    resultJccs.i_version = resultJson.version.ConvertStringToInt();
                    MemberParameterSettingManager.Instance.jccsUpdate(resultJccs);//修改参数表
                }
            }
        }
        #endregion

    }
}

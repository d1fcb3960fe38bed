/*
 * Sends the current third-party payment settings for this community to a remote server and stores
 * the version it returns. UploadDataInfoWeb drives the flow: BuildBaseParam reads the configured
 * payment type, loads the matching zenraren_pay_other model and turns it into a JSON payload.
 * PostToTZXGGServer posts that payload, and UpdatePayOtherVersion writes the returned version and
 * webId back onto the cached model. All methods are static, and the only state passed between
 * steps is the HttpRequestParam built in UploadDataInfoWeb. When no payload can be built, the
 * upload record is passed to DeleteWebSjscjl instead of being posted.
 */
using System.Collections.Generic;
using ObleTra.Common;
using ObleTra.EvsaNo;
using Newtonsoft.Json;
using GarviTro.Common;
using GarviTro.BLL.SystemManagement;
using GarviTro;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.ZenrarenPayManager.APIZenrarenOther
{
    /// <summary>
    /// Has no instance state. Every member is static, so concurrent uploads share nothing here
    /// beyond the managers they call.
    /// </summary>
    public class APIUpdateBaseZenrarenOther
    {
        /// <summary>
        /// JSON key names of the outgoing payload. Each case in BuildBaseParam chooses which of
        /// these keys it sends.
        /// </summary>
        private const string KEY_OPERATOR_ID = "v_operator_id";
        private const string KEY_OPERATOR_NAME = "v_operator_name";
        private const string KEY_COMMUNITY_ID = "q_comunity_id";
        private const string KEY_OTHER_TYPE = "v_other_type";
        private const string KEY_MAC = "v_mac";
        private const string KEY_MERCHANT_NO = "v_merchant_no";
        private const string KEY_TERMINAL_NO = "v_terminal_no";
        private const string KEY_PRIVATE_KEY = "v_private_key";
        private const string KEY_CODE = "v_code";
        private const string KEY_PUBLIC_KEY = "v_public_key";
        private const string KEY_UDID = "v_udid";
        private const string KEY_APP_ID = "v_app_id";
        private const string KEY_TERMINAL_KEY = "v_terminal_key";
        /// <summary>
        /// "v_appid" and "v_app_id" are separate keys. Cases 3, 11 and 23 send KEY_APPID, while
        /// cases 9, 20 and 23 send KEY_APP_ID.
        /// </summary>
        private const string KEY_APPID = "v_appid";

        /// <summary>
        /// 云端更新基础信息
        /// </summary>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // A null record is ignored, so nothing is posted and nothing is deleted.
            if (jlModel == null)
                return;
            //构建接口数据
            HttpRequestParam httpParam = new HttpRequestParam();
            // jlModel must be set before BuildBaseParam runs, because that method reads operator
            // fields and v_mark from it.
            httpParam.jlModel = jlModel;
            // A null result means either no settings model was found or the payment type has no
            // mapping.
            httpParam.jsonParam = BuildBaseParam(httpParam);
            if (httpParam.jsonParam != null)
            {
                //数据上传
                PostToTZXGGServer(httpParam);
            }
            else
            {
                // When no payload exists, the record is passed to DeleteWebSjscjl with its pk
                // rather than being kept.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 构建通知云端参数
        /// </summary>
        private static string BuildBaseParam(object o)
        {
            // The parameter is typed object, but the only caller passes an HttpRequestParam, so
            // the cast holds.
            HttpRequestParam httpParam = (HttpRequestParam)o;
            //支付类型
            string v_value = SystemParameterSettingManager.Instance.xtszGetModelValue(EnumCache3.PATTERN_TYPE, EnumCache3.PATTERN_TYPE_KEY);
            // This one setting selects both the model lookup below and the switch case that maps
            // its fields.
            int type = v_value.ConvertStringToInt();

            GarviTro.zenraren_pay_other payModel = null;
            //IO 类型清算
            if (type == 13)
            {
                payModel = ZENRARENPaymentManager.Instance.getOtherModel(type, httpParam.jlModel.v_mark);
            }
            else
            {
                payModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(type);
            }
            // With no settings row there is nothing to send, and the caller will delete the
            // record.
            if (payModel == null)
                return null;

            // Dictionary.Add throws on a duplicate key. The five common keys and each case's keys
            // never overlap, so any new key must stay distinct within its case.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(KEY_OPERATOR_ID, httpParam.jlModel.i_operator_pk);
            dicParam.Add(KEY_OPERATOR_NAME, httpParam.jlModel.v_operator_name);
            dicParam.Add(KEY_COMMUNITY_ID, WebSystemManager.Instance.getScode());
            //通讯接口标识（自定义）
            dicParam.Add(KEY_OTHER_TYPE, type);
            dicParam.Add(KEY_MAC, payModel.v_mac);

            // Set to false for types that exist but have no payload, so that they leave the same
            // way as unknown types.
            bool bSupported = true;
            switch (type)
            {
                // The model field sent under each key changes from type to type. For example,
                // v_code goes out as the merchant number for types 3 and 14, but as the terminal
                // number for types 11, 13 and 15. Copy the exact pairing when editing a case.
                case 3:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_code);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_terminal_no);
                    dicParam.Add(KEY_APPID, payModel.v_udid);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_terminal_key);
                    break;
                case 4:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_terminal_no);
                    dicParam.Add(KEY_CODE, payModel.v_code);
                    break;
                case 5:
                // Types 5 and 6 fall through to here and produce no payload, so their upload
                // records are deleted.
                case 6:
                    bSupported = false;
                    break;
                case 7:
                    dicParam.Add(KEY_CODE, payModel.v_code);
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    break;
                case 8:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_CODE, payModel.v_code);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_terminal_key);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_key);
                    break;
                case 9:
                    dicParam.Add(KEY_CODE, payModel.v_code);
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_APP_ID, payModel.v_app_id);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_key);
                    break;
                case 10:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_terminal_key);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_key);
                    break;
                case 11:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_code);
                    dicParam.Add(KEY_APPID, payModel.v_app_id);
                    dicParam.Add(KEY_UDID, payModel.v_udid);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_public_key);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    break;
                case 12:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_terminal_no);
                    dicParam.Add(KEY_CODE, payModel.v_code);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_public_key);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    dicParam.Add(KEY_UDID, payModel.v_udid);
                    break;
                case 13:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_code);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_key);
                    break;
                case 14:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_code);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_terminal_no);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_terminal_key);
                    break;
                case 15:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_code);
                    break;
                case 16:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_CODE, payModel.v_code);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_key);
                    break;
                // Types 17 and 19 share one mapping, which sends v_udid under the terminal key.
                case 17:
                case 19:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_TERMINAL_KEY, payModel.v_udid);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_public_key);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    break;
                case 18:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_code);
                    dicParam.Add(KEY_UDID, payModel.v_udid);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_public_key);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    break;
                case 20:
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_UDID, payModel.v_udid);
                    dicParam.Add(KEY_APP_ID, payModel.v_app_id);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_code);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_public_key);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    break;
                case 21:
                    dicParam.Add(KEY_UDID, payModel.v_app_id);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_public_key);
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_code);
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    break;
                case 22:
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_terminal_key);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_key);
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    break;
                case 23:
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_app_id);
                    dicParam.Add(KEY_APPID, payModel.v_code);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_APP_ID, payModel.v_terminal_no);
                    break;
                case 24:
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_app_id);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_public_key);
                    break;
                case 25:
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_app_id);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    break;
                case 26:
                    dicParam.Add(KEY_TERMINAL_NO, payModel.v_code);
                    dicParam.Add(KEY_PRIVATE_KEY, payModel.v_private_key);
                    dicParam.Add(KEY_MERCHANT_NO, payModel.v_merchant_no);
                    dicParam.Add(KEY_PUBLIC_KEY, payModel.v_public_key);
                    dicParam.Add(KEY_UDID, payModel.v_app_id);
                    break;
                // Any type outside 3–26, including 0 from an empty setting if the conversion
                // yields 0, is treated as unsupported.
                default:
                    bSupported = false;
                    break;
            }
            if (!bSupported)
                return null;
            // Worked example: for type 4 the JSON holds eight keys: v_operator_id,
            // v_operator_name, q_comunity_id, v_other_type=4, v_mac, v_merchant_no, v_terminal_no
            // and v_code.
            return JsonHelper.ToJson(dicParam);
        }

        /// <summary>
        /// 社区云端数据  通知数据交换服务器 更新参数
        /// </summary>
        private static void PostToTZXGGServer(object o)
        {
            HttpRequestParam httpParam = (HttpRequestParam)o;
            // v_mark is read before the request so the type 13 row can be located again when the
            // response arrives.
            string v_mark = httpParam.jlModel.v_mark;
            // The endpoint is assembled from protocol, host and path parts joined with no
            // separator, so each part must carry its own slashes.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                         WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + APIUrl.PAYMENT_HTTP_URL;
            LogHelper.WriteDebugLog(typeof(APIUpdateBaseZenrarenOther), "请求地址：" + url);
            // The whole HttpRequestParam is handed over, and the request is assumed to send
            // jsonParam from it.
            string content = HttpRequestManager.HttpPostRequest(httpParam, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateBaseZenrarenOther), "请求地址：" + url + " 返回：" + content);
            Dictionary<string, object> dic_result = JsonHelper.FromJson<Dictionary<string, object>>(content);
            // An empty or unparseable reply stops here without logging a failure, and the version
            // stays unchanged.
            if (dic_result == null || dic_result.Count == 0)
            {
                return;
            }
            // The full response goes to parseResponseData before the code is checked, so this runs
            // for failure codes as well.
            WebSystemManager.Instance.parseResponseData(content, httpParam);
            string sCode = WebSystemManager.getDicValue(dic_result, "code");
            // Only "0000" counts as success. Any other code is only logged, and the settings row
            // is left untouched.
            if (sCode == "0000")
            {
                UpdatePayOtherVersion(WebSystemManager.getDicValue(dic_result, "data"), httpParam, v_mark);
            }
            else
            {
                // The server's msg text is logged together with the code, at debug level only.
                string sMsg = WebSystemManager.getDicValue(dic_result, "msg");
                LogHelper.WriteDebugLog(typeof(APIUpdateBaseZenrarenOther), "更新失败 code：" + sCode + " msg：" + sMsg);
            }
        }

        /// <summary>
        /// 保存云端返回的版本信息
        /// </summary>
        private static void UpdatePayOtherVersion(string data, HttpRequestParam httpParam, string v_mark)
        {
            // The "data" value is expected to be a JSON object with version and webId fields, both
            // read as strings and converted below.
            ObleTra.ParamManager.ResultParam.VersionParam versionParam = JsonConvert.DeserializeObject<ObleTra.ParamManager.ResultParam.VersionParam>(data);
            // The payment type is read again here rather than passed in. If the setting changed
            // during the request, a different row would be updated.
            string v_value = SystemParameterSettingManager.Instance.xtszGetModelValue(EnumCache3.PATTERN_TYPE, EnumCache3.PATTERN_TYPE_KEY);
            int type = v_value.ConvertStringToInt();
            // This default lookup is replaced for type 13 just below, which matches the selection
            // rule used in BuildBaseParam.
            GarviTro.zenraren_pay_other CachePayModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(type);
            //IO 类型清算
            if (type == 13)
            {
                CachePayModel = ZENRARENPaymentManager.Instance.getOtherModel(type, v_mark);
            }
            // If the row has vanished, the returned version is dropped.
            if (CachePayModel != null)
            {
                // Both values are converted from strings. For example, version "5" and webId "102"
                // become i_version 5 and i_web_id 102.
                CachePayModel.i_version = versionParam.version.ConvertStringToInt();
                CachePayModel.i_web_id = versionParam.webId.ConvertStringToInt();
                // The updated model is handed back to the manager to persist.
                ZENRARENPaymentManager.Instance.UpdatePayOther(CachePayModel);
            }
        }
    }
}

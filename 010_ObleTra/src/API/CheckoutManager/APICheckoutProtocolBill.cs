/*
 * Uploads the settlement bill for one upload record to a remote HTTP API, or deletes that record
 * when no bill is found. CheckoutProtocolBill wraps the record in an HttpRequestParam.
 * ParamGetProtocolBill looks up the bill by the record's v_info and serializes it to JSON, and
 * PostRequesUrl posts that JSON and logs the reply. The record is deleted only on the no-bill
 * path; after a post it stays in place whatever the reply says.
 */
using System.Collections.Generic;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using Newtonsoft.Json;
using QuaviNex.Common;

namespace ObleTra.API.CheckoutManager
{
    /// <summary>
    /// 称重交换协议账单信息
    /// </summary>
    public class APICheckoutProtocolBill
    {
        /// <summary>
        /// 称重交换协议账单信息
        /// </summary>
        /// <param name="jlModel"></param>
        public static void CheckoutProtocolBill(web_sjscjl jlModel)
        {
            HttpRequestParam hpr;
            // A null record ends the call before any lookup, post or deletion.
            if (jlModel == null)
            {
                return;
            }
            else
            {
                hpr = new HttpRequestParam();
            }
            hpr.jlModel = jlModel;

            // The JSON is stored on hpr so that PostRequesUrl and the HTTP helper read it from the
            // same object; null here means no bill exists for this record.
            hpr.jsonParam = ParamGetProtocolBill(hpr);

            if (hpr.jsonParam != null)
            {
                PostRequesUrl(hpr);
                return;

            }

            // 无账单数据，删除上传记录
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        ///  请求账单数据
        /// </summary>
        private static void PostRequesUrl(object o)
        {
            HttpRequestParam hpr = (HttpRequestParam)o;
            string jsonParam = hpr.jsonParam;

            // 拼接模块URL
            string apiUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/PSC_Protocol/CreateProtocolBill";

            // 日志写入
            LogHelper.WriteDebugLog(typeof(APICheckoutProtocolBill), " (前置机上传账单)URL-->" + apiUrl + " Params-->" + jsonParam);

            // 得到返回结果
            string result = HttpRequestManager.HttpPostRequest(hpr, apiUrl);

            LogHelper.WriteDebugLog(typeof(APICheckoutProtocolBill), " (前置机上传账单)URL-->" + apiUrl + " result-->" + result);

            // Json字符串转成集合
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);

            // If the reply gives a null or empty dictionary, the method stops here, so neither the
            // response handler nor the error log runs.
            bool isDic = dic != null && dic.Count != 0;
            if (!isDic)
            {
                return;
            }

            //执行具体业务请求
            WebSystemManager.Instance.parseResponseData(result, hpr);

            // Only the exact string "SUCCESS_CODE" counts as success; any other code, including a
            // missing one, falls through to the error log below.
            string code = WebSystemManager.getDicValue(dic, "Code");
            if (code == "SUCCESS_CODE")
            {
                return;
            }

            string errerInfo = WebSystemManager.getDicValue(dic, "Mspg");
            LogHelper.WriteDebugLog(typeof(APICheckoutProtocolBill), string.Format("(前置机上传账单返回错误)上传状态 Code： {0}; 错误信息 errerInfo： {1}", code, errerInfo));
        }

        /// <summary>
        /// 获取请求数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string ParamGetProtocolBill(object o)
        {
            HttpRequestParam hpr = (HttpRequestParam)o;
            string result = null;

            // 查询称重交换协议账单信息
            mem_protocol_bill_settle mem = ProtocolAccountManager.Instance.GetDDJSModel(hpr.jlModel.v_info);

            // 账单对象非空
            bool isMem = mem != null;
            // When no bill is found, result stays null, and CheckoutProtocolBill then deletes the
            // upload record.
            if (isMem)
            {
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                dicParams.Add("ysCompany_fk", WebSystemManager.Instance.getCcode());
                dicParams.Add("ys_company", WebSystemManager.Instance.getScode());
                dicParams.Add("paystaff_fk", hpr.jlModel.i_operator_pk);
                dicParams.Add("v_trackingid", hpr.jlModel.v_operator_name);
                // t_create, f_lastmoney, f_settlemoney and f_qkmoney are read through .Value, so
                // each must be set or building the request throws InvalidOperationException.
                dicParams.Add("d_crdate", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(mem.t_create.Value));
                dicParams.Add("v_type", mem.i_paytype);
                dicParams.Add("v_settleno", mem.v_settleno);
                // Amounts are formatted with "0.00", so a value of 12.5 is sent as "12.50".
                dicParams.Add("f_paylast", mem.f_lastmoney.Value.ToString("0.00"));
                dicParams.Add("money", mem.f_settlemoney.Value.ToString("0.00"));
                dicParams.Add("remark", mem.v_remark);
                dicParams.Add("paystaff", mem.v_settle_uname);
                dicParams.Add("v_fname", mem.v_fname);
                dicParams.Add("i_settletype", mem.i_settletype);
                dicParams.Add("f_ye", mem.f_qkmoney.Value.ToString("0.00"));

                // The dictionary keys are the field names the remote CreateProtocolBill endpoint
                // receives.
                result = JsonHelper.ToJson(dicParams);

            }

            return result;
        }
    }
}

/*
 * Submits a batch of pending-order ids to the remote checkout endpoint and removes the local bill
 * request for each id the server reports back as successful. The ids are wrapped as a JSON object
 * under the key "ids". That JSON is registered through an upload-record model and posted to a URL
 * ending with the current scode. When the reply's status is "1", its data field is deserialized
 * into CheckoutRequest, and its successIds list drives the deletions.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.BillsManagement;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APICheckoutRequest
    {
        /// <summary>
        /// Returns true whenever the reply's status is "1", even if data is missing or no id
        /// succeeded. For any other status it returns false without writing message. A null reply,
        /// or one that parses to nothing, sets a fixed error text.
        /// </summary>
        public static Boolean CheckoutRequest(List<String> list, ref String message)
        {
            Boolean result = false;
            //1、json参数
            Dictionary<String, Object> paramJson = new Dictionary<String, Object>();
            // With ids "a" and "b" the body becomes an object whose ids key holds the array
            // ["a","b"]. The same string is both stored with the record and posted.
            paramJson.Add("ids", list);

            String json = JsonHelper.ToJson(paramJson);
            HttpRequestParam param = new HttpRequestParam();
            web_sjscjl model = WebSystemManager.Instance.GetWebSjscj(167, json, 1);
            param.jlModel = model;
            param.jsonParam = json;

            if (param.jsonParam != null)
            {
                //接口地址
                String scode = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                    WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                    WebSystemManager.ZENRAREN_HTTP_API_PENDINGORDERCHECKOUTREQUEST + WebSystemManager.Instance.getScode();

                LogHelper.WriteDebugLog(typeof(APICheckoutRequest), "url:" + scode + " param:" + param.jsonParam);
                //2、提交网络请求
                String resultV = HttpRequestManager.HttpPostRequest(param, scode);
                LogHelper.WriteDebugLog(typeof(APICheckoutRequest), "url:" + scode + " response:" + resultV);

                if (resultV != null)
                {
                    Dictionary<String, Object> resultData = JsonHelper.FromJson<Dictionary<String, Object>>(resultV);
                    if (resultData == null || resultData.Count == 0)
                    {
                        message = "请求API出错，返回指针异常。";
                        LogHelper.WriteDebugLog(typeof(APICheckoutRequest), "请求API出错，返回指针异常。:" + (resultData != null ? resultData.ToString() : null));
                        return result;
                    }
                    //解析
                    WebSystemManager.Instance.parseResponseData(resultV, param);
                    //状态
                    String status = WebSystemManager.getDicValue(resultData, "status");
                    if (status == "1")
                    {
                        // The data value is deserialized a second time as CheckoutRequest, so the
                        // server's data keys must match that class's property names.
                        String data = WebSystemManager.getDicValue(resultData, "data");
                        if (data != null)
                        {
                            CheckoutRequest checkout = JsonHelper.FromJson<CheckoutRequest>(data);
                            if (checkout != null)
                            {
                                // Bill requests are deleted one id at a time and only for ids
                                // listed in successIds. Ids absent from that list are not touched
                                // here.
                                if (checkout.successIds != null && checkout.successIds.Count > 0)
                                {
                                    foreach (String successId in checkout.successIds)
                                    {
                                        BillsManager.Instance.DeleteBillRequest(successId);
                                    }
                                }
                            }
                        }
                        result = true;
                    }
                }
                else
                {
                    message = "请求API出错，返回为空。";
                }
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(param.jlModel.pk);
            }
            return result;
        }
    }

    /// <summary>
    /// Shape of the reply's data field. Property names must match the JSON keys for deserialization
    /// to fill them. In the shown code only successIds is read.
    /// </summary>
    public class CheckoutRequest
    {
        public String ccode { get; set; }
        public String scode { get; set; }
        public List<String> errorIds { get; set; }
        public List<String> successIds { get; set; }
        public List<ErrorData> errorData { get; set; }
    }

    /// <summary>
    /// One element of errorData, pairing an id with its errorMessage text.
    /// </summary>
    public class ErrorData
    {
        public String id { get; set; }
        public String errorMessage { get; set; }
    }
}

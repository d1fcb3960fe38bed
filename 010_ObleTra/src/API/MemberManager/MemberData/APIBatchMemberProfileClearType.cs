/*
 * Asks the remote member API to clear profile data of a given type for a member type number, and
 * reports whether the server accepted the request. An upload-record model is fetched first. A JSON
 * body is then built from the two inputs and posted to a URL that also embeds both inputs. Finally
 * the reply's status field is read, and any failure text is passed back through the ref message.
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
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.MemberManagement;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIBatchMemberProfileClearType
    {
        /// <summary>
        /// Returns true only when the reply parses to a non-empty dictionary whose status equals
        /// "1". A null reply or an empty or unparsable one sets a fixed error text in message. Any
        /// other status copies the server's message field into message and logs it, and result
        /// stays false.
        /// </summary>
        public static Boolean BatchMemberProfileClearTypeData(String hylxNo,
                                                                Int32 type,
                                                                ref String message)
        {
            Boolean result = false;
            //1、json参数
            HttpRequestParam param = new HttpRequestParam();
            // The record model is obtained before the body is built so that its pk is available to
            // delete that record again if no body results.
            param.jlModel = WebSystemManager.Instance.GetWebSjscj(84, hylxNo, 1);
            param.jsonParam = FormJsonParam(hylxNo, type, param);
            if (param.jsonParam != null)
            {
                //接口地址
                String url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                    WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                    String.Format(WebSystemManager.ZENRAREN_HTTP_API_BATCH_MEMBER_PROFILE_CLEAR_TYPE, hylxNo, type);

                LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileClearType), "url:" + url + " param:" + param.jsonParam);
                //2、提交网络请求
                String resultV = HttpRequestManager.HttpPostRequest(param, url);
                LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileClearType), "url:" + url + " response:" + resultV);
                if (resultV != null)
                {
                    Dictionary<String, Object> resultData = JsonHelper.FromJson<Dictionary<String, Object>>(resultV);
                    // This check must run before parseResponseData and the status lookup, so that
                    // a reply with no entries returns early with the fixed error text instead of
                    // being parsed further.
                    if (resultData == null || resultData.Count == 0)
                    {
                        message = "请求API出错，返回指针异常。";
                        LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileClearType), "请求API出错，返回指针异常。:" + (resultData != null ? resultData.ToString() : null));
                        return result;
                    }
                    //解析
                    WebSystemManager.Instance.parseResponseData(resultV, param);
                    //状态
                    String status = WebSystemManager.getDicValue(resultData, "status");
                    if (status == "1")
                    {
                        result = true;
                    }
                    else
                    {
                        message = WebSystemManager.getDicValue(resultData, "message");
                        LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileClearType), "status:" + status + " message:" + message);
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

        /// <summary>
        /// Builds a two-key object from the inputs: for type 2 and hylxNo "A01" it holds "type" set
        /// to 2 and "hylxNo" set to "A01".
        /// </summary>
        private static String FormJsonParam(Object hylxNo, Int32 type, HttpRequestParam param)
        {
            Dictionary<String, Object> dicdata = new Dictionary<String, Object>();
            dicdata.Add("type", type);
            dicdata.Add("hylxNo", hylxNo);

            String result = JsonHelper.ToJson(dicdata);
            return result;
        }
    }
}

/*
 * Sends a member checkout upload to a remote HTTP API and reports whether the server accepted it.
 * AddSelectMemCheckOutData gets an upload record model from WebSystemManager, builds the JSON body
 * with getUpdateDataParam, posts it and reads the reply. When the body is null, no reply arrives
 * or the reply parses to an empty dictionary, the upload record is deleted by its key. Otherwise
 * the reply's status field decides the boolean result, and on a rejected status the server's
 * message is handed back through the ref parameter.
 */
using ObleTra.Common;
using ObleTra.EvsaNo;
using System;
using System.Collections.Generic;
using GarviTro;
using System.Security.Cryptography;
using QuaviNex.Common;
using QuaviNex.Log;
using JalneLio;
using GarviTro.BLL.WebUploadRecordManagement;

//疑似人员参考数据
namespace ObleTra.API.MemberManager.MemberData
{
    public class APISelectMemeberCheckOut
    {
        /// <summary>
        /// Returns true only when the reply's status field equals "true"; message is written only
        /// on failure paths.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Boolean AddSelectMemCheckOutData(string keyword, int type, string rollbackId,
             ref string message)
        {
            Boolean result = false;
            HttpRequestParam HttpParam = new HttpRequestParam();
            // The record model is kept in HttpParam so its pk can be used to delete the upload
            // record if the request does not go through.
            HttpParam.jlModel = WebSystemManager.Instance.GetWebSjscj((int)RCSynEnum.RCSynUploadEnum.RCSynUploadEnum_MemeberCheckOutBill, keyword, 0);
            HttpParam.jsonParam = getUpdateDataParam(keyword, type, rollbackId);
            if (HttpParam.jsonParam != null)
            {
                string requestUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + WebService.API_MEMBERMANAGER_SELECTMEMCHECKOUT;
                LogHelper.WriteDebugLog(typeof(APISelectMemeberCheckOut), "requestUrl: " + requestUrl + ", paramJson: " + HttpParam.jsonParam);
                string dataJson = HttpRequestManager.HttpPostRequest(HttpParam, requestUrl);
                LogHelper.WriteDebugLog(typeof(APISelectMemeberCheckOut), "requestUrl: " + requestUrl + ", dataJson: " + dataJson);
                if (dataJson != null)
                {
                    Dictionary<string, object> jt = JsonHelper.FromJson<Dictionary<string, object>>(dataJson);
                    if (jt != null && jt.Count > 0)
                    {
                        // The full reply is handed to WebSystemManager together with the record
                        // model before the status is checked, so this runs for rejected replies as
                        // well.
                        WebSystemManager.Instance.parseResponseData(dataJson, HttpParam);// 解析请求返回的数据
                        string OSArrDataStatus = WebSystemManager.getDicValue(jt, WebCommon.ZENRAREN_SCSYNDATA + "Status");

                        // The comparison is exact and case-sensitive: "True" or a missing value
                        // counts as failure.
                        Boolean OSArrDataStatusResult = OSArrDataStatus == "true" ? true : false;
                        if (OSArrDataStatusResult)
                        {
                            result = true;
                        }
                        else
                        {
                            message = WebSystemManager.getDicValue(jt, WebCommon.MESSAGE);
                            LogHelper.WriteDebugLog(typeof(APISelectMemeberCheckOut), "OSArrDataStatus: " + OSArrDataStatus + ", message: " + message);
                        }
                    }
                    else
                    {
                        message = "数据有误, 请校验后重新传输!";
                        LogHelper.WriteDebugLog(typeof(APISelectMemeberCheckOut), "返回data为空: " + (jt == null ? null : jt.ToString()) + ", 上传失败！");
                        // An empty or unparsable reply discards the upload record, just like a
                        // missing reply below.
                        WebUploadRecordManager.Instance.DeleteWebSjscjl(HttpParam.jlModel.pk);
                    }
                }
                else
                {
                    message = "无返回数据, 请校验后重新传输！";
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(HttpParam.jlModel.pk);
                }
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(HttpParam.jlModel.pk);
            }
            return result;
        }

        /// <summary>
        /// 根据关键词生成传输数据字典
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="type"></param>
        /// <param name="rollbackId"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getUpdateDataParam(string keyword, int type, string rollbackId)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // Every body carries the code from getScode under the shared request key ahead of the
            // keyword, type and rollbackId fields.
            dicParam.Add(WebCommon.ZENRAREN_REQ_PARAM_REQUEST, WebSystemManager.Instance.getScode());
            dicParam.Add("keyword", keyword);
            dicParam.Add("type", type);
            // rollbackId is wrapped in a one-element list so it serializes as a JSON array, e.g.
            // "r1" becomes ["r1"].
            List<string> s = new List<string>();
            s.Add(rollbackId);
            dicParam.Add("rollbackId", s);
            string paramJson = JsonHelper.ToJson(dicParam);
            return paramJson;
        }
    }
}

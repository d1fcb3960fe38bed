/*
 * Sends a member-profile query to the remote HTTP API and applies the returned profile data
 * locally. AddSelectMemProfileData first gets an upload record model, builds the JSON body through
 * getUpdateDataParam, posts it and parses the response into a dictionary. If the body is null, the
 * response is null or the response parses to nothing, the record is deleted by its pk and false is
 * returned. If the server answers with a resultStatus other than "true", only the message is set
 * and the record is kept.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.Modules;
using ObleTra.EvsaNo;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APISelectMemberProfile
    {

        #region 更新会员档案（总量）

        //查询会员档案数据
        public static bool AddSelectMemProfileData(string keyword, int type, ref string message)
        {
            bool resultValue = false;
            HttpRequestParam httpParam = new HttpRequestParam();
            // The URL ends with "?", but all parameters travel in the POST body built below.
            string httpUrl = String.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, "/api/UpdateMemberScjc?");
            string jsonResult = null;
            bool isResultStatus = false;
            // The model is fetched before the request, so its pk is ready for each branch that
            // deletes the record; 73 is passed as is.
            httpParam.jlModel = WebSystemManager.Instance.GetWebSjscj(73, keyword, 0);
            httpParam.jsonParam = getUpdateDataParam(keyword, type);
            if (httpParam.jsonParam != null)
            {
                LogHelper.WriteDebugLog(typeof(APISelectMemberProfile), "H.请求: " + httpUrl + "  参数：  " + httpParam.jsonParam);
                //POST发送信息
                jsonResult = HttpRequestManager.HttpPostRequest(httpParam, httpUrl);
                LogHelper.WriteDebugLog(typeof(APISelectMemberProfile), "H.请求: " + httpUrl + "  结果：  " + jsonResult);
                if (jsonResult == null)
                {
                    message = "H.错误: 请求结果为null";
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(httpParam.jlModel.pk);
                    resultValue = false;
                    return resultValue;
                }
                Dictionary<string, object> objDic = JsonHelper.FromJson<Dictionary<string, object>>(jsonResult);
                if (objDic != null && objDic.Count > 0)
                {
                    // parseResponseData gets the raw JSON and the request parameters only when the
                    // response parsed to a non-empty dictionary.
                    WebSystemManager.Instance.parseResponseData(jsonResult, httpParam);
                    string resultStatus = WebSystemManager.getDicValue(objDic, "resultStatus");
                    // The check is against the exact string "true", so any other value, such as
                    // "True", takes the failure branch.
                    isResultStatus = resultStatus == "true";
                    if (isResultStatus)
                    {
                        resultValue = true;
                        // Only the resultObj part of the response goes to the profile parser.
                        MemberDataManager.parseUpdateDataResultMemberProfileParam(WebSystemManager.getDicValue(objDic, "resultObj"), false);
                    }
                    else
                    {
                        message = WebSystemManager.getDicValue(objDic, "resultMsg");
                        LogHelper.WriteDebugLog(typeof(APISelectMemberProfile), "H.结果: " + "resultStatus：  " + resultStatus + "  resultMsg：  " + message);
                    }


                }
                else
                {
                    message = "H.错误: 请求结果为空";
                    LogHelper.WriteDebugLog(typeof(APISelectMemberProfile), "H.错误: " + "请求结果解析为空：  " + (objDic == null ? null : objDic.ToString()) + "  ");
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(httpParam.jlModel.pk);
                    resultValue = false;
                }
            }
            else
            {
                // A null body means nothing was sent, so the record is removed and message is left
                // as the caller passed it.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(httpParam.jlModel.pk);
                resultValue = false;
            }
            return resultValue;
        }

        /// <summary>
        /// 构造查询会员档案参数
        /// </summary>
        public static string getUpdateDataParam(string keyword, int type)
        {
            Dictionary<String, Object> param;
            param = new Dictionary<String, Object>();
            param.Add("scode", WebSystemManager.Instance.getScode());
            param.Add("keyword", keyword);
            param.Add("type", type);
            // For keyword "A1" and type 2, the JSON object holds the scode, keyword "A1" and type
            // 2.
            string result = QuaviNex.Common.JsonHelper.ToJson(param);
            return result;
        }

        #endregion 更新会员档案（总量）
    }
}

/*
 * Sends a member sign-in request to a remote HTTP API and turns the reply into a bool plus an
 * error message. UpdateMemberProfileSignInData runs the whole flow: it gets an upload record for
 * the member number, has getHttpJsonParam build the JSON body from that record's operator fields,
 * posts it, and checks the reply. WebSystemManager supplies the record, the endpoint constants,
 * the scode and the reply parsing.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.MemberManager.MemberData
{
    public  class APIMemberSignIn
    {
        /// <summary>
        /// 系统自动签到
        /// </summary>
        /// <param name="memNo"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool UpdateMemberProfileSignInData(string memNo, ref string message)
        {
            bool blret = false;
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            // The record must be set before getHttpJsonParam runs, because the body reads its
            // operator fields.
            httpRequestParam.jlModel = WebSystemManager.Instance.GetWebSjscj(136, memNo, 1);
            httpRequestParam.jsonParam = getHttpJsonParam(memNo, httpRequestParam);
            // With no body, the record fetched above is deleted and false is returned without
            // setting message.
            if (httpRequestParam.jsonParam == null)
            {
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(httpRequestParam.jlModel.pk);
                return blret;
            }

            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/API/APIPenalty/searchBetMatchsLine";
            LogHelper.WriteDebugLog(typeof(APIMemberSignIn), "UpdateMemberProfileSignInData.url : " + url + "；requestJsonParam ：" + httpRequestParam.jsonParam);

            //Post
            string responseBody = HttpRequestManager.HttpPostRequest(httpRequestParam, url);
            LogHelper.WriteDebugLog(typeof(APIMemberSignIn), "UpdateMemberProfileSignInData.url : " + url + "；responseBody ：" + responseBody);

            if (responseBody == null)
            {
                message = "网络请求失败,请稍后再试";
                return false;
            }
            Dictionary<string, object> response = JsonHelper.FromJson<Dictionary<string, object>>(responseBody);
            if (null == response || response.Count == 0)
            {
                message = "数据流异常,请稍后再试";
                LogHelper.WriteDebugLog(typeof(APIMemberSignIn), "UpdateMemberProfileSignInData.response : " + (response == null ? null : response.ToString()) + "；数据异常");
                return false;
            }
            // The full reply is handed to parseResponseData before the code is checked, so this
            // happens for both success and error codes.
            WebSystemManager.Instance.parseResponseData(responseBody, httpRequestParam);
            string code;
            code = WebSystemManager.getDicValue(response, "code");
            // Only the exact string "0" counts as success; a missing code, or a value like "00",
            // gives false and copies the reply's "data" value into message.
            if (!String.IsNullOrEmpty(code) && code.Equals("0"))
            {
                blret = true;
            }
            else
            {
                message = WebSystemManager.getDicValue(response, "data");
                LogHelper.WriteDebugLog(typeof(APIMemberSignIn), "UpdateMemberProfileSignInData.code : " + code + "；message ：" + message);
            }

            return blret;
        }

        /// <summary>
        /// Both parameters are typed object, and requestParam is cast to HttpRequestParam, so any
        /// other type throws InvalidCastException.
        /// </summary>
        private static string getHttpJsonParam(object memNo, object requestParam)
        {
            Dictionary<string, object> addMember;
            string jsonParam;
            addMember = new Dictionary<string, object>();
            addMember.Add("operatorID", ((HttpRequestParam)requestParam).jlModel.i_operator_pk);
            addMember.Add("operator", ((HttpRequestParam)requestParam).jlModel.v_operator_name);
            addMember.Add("scode", WebSystemManager.Instance.getScode());
            // The timestamp comes from local DateTime.Now.
            addMember.Add("exttime", HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Now));
            addMember.Add("v_tybh", memNo);
            jsonParam = JsonHelper.ToJson(addMember);
            return jsonParam;
        }
    }
}

/*
 * Sends a request to a remote HTTP endpoint to delete a member profile, driven by an upload record
 * of type web_sjscjl. DeleteMemberProfile either uses the record it is given or looks one up by
 * v_no. It builds the JSON body with getDeleteMemberProfileParam and posts it. It then passes the
 * reply to parseResponseData and reads its "code" field. UploadDataInfoWeb is a guarded entry
 * point that resends an existing record, using its v_info as the number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;
using GarviTro;

namespace ObleTra.API.MemberManager.MemberData
{
    /// <summary>
    /// 删除会员档案
    /// </summary>
    public class APIDeleteMemberProfile
    {
        /// <summary>
        /// Returns true only when the reply parses to a non-empty dictionary whose "code" value is
        /// "0"; any other code is logged with its "msg" and yields false.
        /// </summary>
        public static bool DeleteMemberProfile(string v_no, ref string message, web_sjscjl jlModel = null)
        {
            bool blFlag = false;

            // A caller that passes no record gets one looked up from v_no through GetWebSjscj.
            if (jlModel == null)
            {
                jlModel = ObleTra.EvsaNo.WebSystemManager.Instance.GetWebSjscj(91, v_no, 1);
            }
            HttpRequestParam paramModel = new HttpRequestParam();
            paramModel.jlModel = jlModel;
            paramModel.jsonParam = getDeleteMemberProfileParam(paramModel);
            // The body is null only when jlModel is null, so the method returns false without
            // sending any request.
            if (paramModel.jsonParam == null)
            {
                if (jlModel != null)
                {
                    GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
                return blFlag;
            }

            string jsonParam = paramModel.jsonParam;
            // The URL joins the protocol and address settings with a fixed DeleteMemberProfile
            // path.
            string url = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL
        + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "ZenrarenWeb/ZenrarenWeb/DeleteMemberProfile";
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDeleteMemberProfile), "DeleteMemberProfile 请求地址：" + url + "，请求参数：" + jsonParam);

            string returnResult = HttpRequestManager.HttpPostRequest(paramModel, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDeleteMemberProfile), "DeleteMemberProfile 请求地址：" + url + "，返回结果：" + returnResult);

            Dictionary<string, object> resultDict = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(returnResult);
            // A null or empty reply returns false before parseResponseData runs, so the record is
            // not passed on in that case.
            if (resultDict == null || resultDict.Count == 0)
            {
                return false;
            }

            // This runs before the code check, so parseResponseData sees the raw reply and the
            // record whether or not the code is "0".
            ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(returnResult, paramModel);

            string code = ObleTra.EvsaNo.WebSystemManager.getDicValue(resultDict, "code");
            if (code == "0")
            {
                blFlag = true;
            }
            else
            {
                string msg = ObleTra.EvsaNo.WebSystemManager.getDicValue(resultDict, "msg");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDeleteMemberProfile), "DeleteMemberProfile 返回代码：" + code + "，返回信息：" + msg);
            }

            return blFlag;
        }

        public static string getDeleteMemberProfileParam(HttpRequestParam param)
        {
            string result = null;

            if (param != null && param.jlModel != null)
            {
                Dictionary<string, Object> dict = new Dictionary<string, object>();

                dict.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
                List<string> data = new List<string>();
                data.Add(param.jlModel.v_info);
                var pkArray = data.ToArray();

                // v_pks is an array holding only the record's v_info, e.g. v_info "123" is sent as
                // ["123"].
                dict.Add("v_pks", pkArray);
                dict.Add("i_operator_pk", param.jlModel.i_operator_pk);
                dict.Add("v_operator_name", param.jlModel.v_operator_name);

                result = QuaviNex.Common.JsonHelper.ToJson(dict);
            }

            return result;
        }

        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            // Nothing is sent when isAllowUpload returns false.
            if (!ObleTra.EvsaNo.WebSystemManager.Instance.isAllowUpload())
            {
                return;
            }

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDeleteMemberProfile), "DeleteMemberProfile 删除会员档案：" + jlModel.v_info);
            string message = "";
            // Passing the record avoids the lookup in DeleteMemberProfile; its boolean result is
            // discarded here.
            DeleteMemberProfile(jlModel.v_info, ref message, jlModel);
        }
    }
}

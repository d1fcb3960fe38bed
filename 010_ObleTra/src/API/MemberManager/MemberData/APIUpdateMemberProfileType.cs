/*
 * Sends a member-type change to a remote HTTP API and reports success as a bool. A record model is
 * fetched first, its operator fields go into a JSON body built by DataProcess, and that body is
 * posted to the member type update endpoint. The reply is parsed into a dictionary and passed to
 * parseResponseData, and success is read from its returnStatu field. Failures return false and
 * usually put a reason in message.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObleTra.API.MemberManager.MemberData
{
    /// <summary>
    /// 会员资料类型变更
    /// </summary>
    public class APIUpdateMemberProfileType
    {
        /// <summary>
        /// 会员资料类型变更
        /// </summary>
        /// <param name="no">会员编号</param>
        /// <param name="hyLxNo">会员类型编号</param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool UpdateMemberProfileTypeData(string no, string hyLxNo, ref string message)
        {
            bool res = false;
            Common.HttpRequestParam hreq = new Common.HttpRequestParam();

            bool jsonParam = false;
            string url = "";
            string result = "";
            Dictionary<string, object> dtObj = null;

            string state = "";

            // Must run before DataProcess, which reads the operator key and name from
            // hreq.jlModel.
            hreq.jlModel = EvsaNo.WebSystemManager.Instance.GetWebSjscj(77, no, 1);

            hreq.jsonParam = DataProcess(no, hyLxNo, hreq);
            jsonParam = hreq.jsonParam != null;

            // When no body was built, the record fetched above is deleted by its pk and false is
            // returned without sending any request.
            if (!jsonParam)
            {
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(hreq.jlModel.pk);
                return res;
            }

            url = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/member/updateMemberType";

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileType), "会员类型变更|" + url + "| 请求参数|" + hreq.jsonParam);

            result = Common.HttpRequestManager.HttpPostRequest(hreq, url);

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileType), "会员类型变更|" + url + "| 返回结果|" + result);

            // A null response is reported as a remote connection timeout.
            if (result == null)
            {
                message = "远程连接超时";
                return false;
            }

            dtObj = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result);

            // Both a failed parse (null) and a JSON object with no keys end here with false.
            if (dtObj == null || dtObj.Keys.Count == 0)
            {
                message = "无数据需要上传";
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileType), "返回数据为空|" + (dtObj == null ? null : dtObj.ToString()) + "|");
                return false;
            }

            // Runs before the status check, so every non-empty reply reaches it, whether the call
            // succeeded or not.
            EvsaNo.WebSystemManager.Instance.parseResponseData(result, hreq);

            state = EvsaNo.WebSystemManager.getDicValue(dtObj, "returnStatu");

            // Only the string "1" counts as success, and then message keeps whatever the caller
            // passed in.
            if (state == "1")
            {
                res = true;
            }
            else
            {
                // Any other status copies the server's msg text into message for the caller.
                message = EvsaNo.WebSystemManager.getDicValue(dtObj, "msg");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateMemberProfileType), "returnStatu:" + state + "| msg:" + message);
            }

            return res;
        }


        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="no">会员编号</param>
        /// <param name="hyLxNo">会员类型编号</param>
        /// <param name="HttpReqParam">请求参数</param>
        /// <returns></returns>
        private static string DataProcess(object no, object hyLxNo, Common.HttpRequestParam HttpReqParam)
        {
            // The body has five keys: the operator key and name from the record model, an scode
            // from the system manager, and the member number and type exactly as passed in.
            Dictionary<string, object> lsResult = new Dictionary<string, object>();
            string param = "";

            lsResult.Add("i_operator_pk", HttpReqParam.jlModel.i_operator_pk);
            lsResult.Add("v_operator_name", HttpReqParam.jlModel.v_operator_name);
            lsResult.Add("scode", EvsaNo.WebSystemManager.Instance.getScode());
            lsResult.Add("imemberno", no);
            lsResult.Add("iMemberType", hyLxNo);

            param = QuaviNex.Common.JsonHelper.ToJson(lsResult);

            return param;
        }
    }
}

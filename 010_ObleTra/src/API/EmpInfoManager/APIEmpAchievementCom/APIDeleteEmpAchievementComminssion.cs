/*
 * Uploads one deletion record to a remote endpoint that deletes achievement commission entries.
 * UploadDataInfoWeb wraps the record in an HttpRequestParam, builds its JSON payload with
 * getJsonParam, then hands it to postRequest. When the payload comes back null, the local record
 * is deleted by its pk instead of being sent. postRequest passes any non-empty response to
 * WebSystemManager.parseResponseData and logs the code and message when the code is not "0".
 */
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Log;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using GarviTro.Common;

namespace ObleTra.API.EmpInfoManager.APIEmpAchievementCom
{
    public class APIDeleteEmpAchievementComminssion
    {
        /// <summary>
        /// 上传删除佣金差异记录表请求数据（一条记录）
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null) return;
            HttpRequestParam requestParam = new HttpRequestParam();
            requestParam.jlModel = jlModel;
            requestParam.jsonParam = getJsonParam(requestParam);
            if (requestParam.jsonParam == null)
            {
                // With no payload to send, the local record is removed and no request is made.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            postRequest(requestParam);
        }

        private static void postRequest(HttpRequestParam requestParam)
        {
            string jsonParam = requestParam.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/ZenrarenDataLibrary/api/ApiEmpAchievementCommFun/DeleteEmpAchievementComminssion";
            LogHelper.WriteDebugLog(typeof(APIDeleteEmpAchievementComminssion), "地址：" + url + "，参数：" + jsonParam);
            string jsonStr = HttpRequestManager.HttpPostRequest(requestParam, url);
            LogHelper.WriteDebugLog(typeof(APIDeleteEmpAchievementComminssion), "地址：" + url + "，返回：" + jsonStr);
            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(jsonStr);
            // An empty or unparsable response ends here, so parseResponseData is skipped and
            // nothing is logged.
            if (resultDic == null || resultDic.Count == 0) return;
            // Runs before the code check, so failed responses are parsed too.
            WebSystemManager.Instance.parseResponseData(jsonStr, requestParam);
            string code = WebSystemManager.getDicValue(resultDic, "code");
            // The code is compared as a string; only "0" ends without the failure log.
            if (code == "0") return;
            string msg = WebSystemManager.getDicValue(resultDic, "msg");
            LogHelper.WriteDebugLog(typeof(APIDeleteEmpAchievementComminssion), "失败，code：" + code + "，msg：" + msg);
        }

        private static string getJsonParam(HttpRequestParam jlModel)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            // The "pk" key carries the operator pk from the record, not the record's own pk.
            paramList.Add("pk",jlModel.jlModel.i_operator_pk);
            paramList.Add("moduleCode", jlModel.jlModel.v_operator_name);
            paramList.Add("sCode", WebSystemManager.Instance.getScode());
            List<int> pkList = new List<int>();
            // v_info is converted to an int and sent as a one-element array under "sPKS".
            pkList.Add(jlModel.jlModel.v_info.ConvertStringToInt());
            int[] pks = pkList.ToArray();
            paramList.Add("sPKS", pks);

            return JsonHelper.ToJson(paramList);
        }

    }
}

/*
 * Sends an upload record's stored JSON to a remote batch-update endpoint and, on success, writes
 * the returned version numbers back into local records. UploadDataInfoWeb wraps the record in an
 * HttpRequestParam, or deletes the record when it has no JSON. HandUpdateJobUploadInfoProcessor
 * posts the request, logs both sides, and hands the response to parseResponseData. It then checks
 * the status, and UpdateItemPushServicePersonInfo applies each returned version to the matching
 * local model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;

namespace ObleTra.API.ServiceInfoManager
{
    public class APIBatchUpdateServerCommissionInfo
    {
        /// <summary>
        /// 服务趋势商信息处理(上传)
        /// </summary>
        /// <param name="jlModel">接单记录(上传)</param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // A null record returns without posting or deleting anything.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = jlModel.v_info;

            // A record with no JSON payload has nothing to send, so it is deleted by its pk
            // instead of being posted.
            if (param.jsonParam != null)
            {
                HandUpdateJobUploadInfoProcessor(param);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }


        /// <summary>
        /// 处理服务总(商)返回的接单的结果信息
        /// </summary>
        /// <param name="o"></param>
        private static void HandUpdateJobUploadInfoProcessor(Object o)
        {
            // The URL is the configured protocol and address joined with the fixed batch-update
            // path, rebuilt on every call.
            string requestUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/scsyndata/api/serviceinfo/BatchUpdateServerCommissionInfo";

            LogHelper.WriteDebugLog(typeof(APIBatchUpdateServerCommissionInfo), "HandUpdateJobUploadInfoProcessor请求数据信息" + requestUrl + ":" + ((HttpRequestParam)o).jsonParam);

            string responseJsonData = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, requestUrl);

            LogHelper.WriteDebugLog(typeof(APIBatchUpdateServerCommissionInfo), "HandUpdateJobUploadInfoProcessor响应数据信息" + requestUrl + ":" + responseJsonData);

            var resultData = JsonHelper.FromJson<Dictionary<string, object>>(responseJsonData);

            // An empty or unparsable response ends processing before parseResponseData runs, so no
            // versions are updated.
            if (resultData == null || resultData.Count == 0)
            {
                return;
            }

            // This runs before the status check, so it sees both success and failure responses.
            ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(responseJsonData, (HttpRequestParam)o);

            string packageNo = WebSystemManager.getDicValue(resultData, ConstParams.Const_Key_Web_PackageNo);

            // Only the exact string "OK" under this key counts as success; any other value,
            // including null, is logged with the server message.
            if (packageNo == "OK")
            {
                string updateDataResult = WebSystemManager.getDicValue(resultData, ConstParams.Const_Key_Web_UpdateDataResult);

                UpdateItemPushServicePersonInfo(updateDataResult);
            }
            else
            {
                string message = WebSystemManager.getDicValue(resultData, ConstParams.Const_Key_Web_Message);

                LogHelper.WriteDebugLog(typeof(APIBatchUpdateServerCommissionInfo), "HandUpdateJobUploadInfoProcessor更新接单记录操作遇到错误,状态:" + packageNo + ",消息提示:" + message);
            }
        }

        /// <summary>
        /// 更新服务趋势商返回的结果记录
        /// </summary>
        /// <param name="resultData"></param>
        private static void UpdateItemPushServicePersonInfo(string resultData)
        {
            // The success payload is a JSON array whose items carry webId and version.
            var listData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DataClientIdParam>>(resultData);
            if (listData == null || listData.Count <= 0)
            {
                return;
            }

            foreach (var item in listData)
            {
                // Items whose webId matches no local model are skipped without logging.
                var model = EmployeeManager.Instance.GetItemPushMoneyWebIdModel(item.webId.ConvertStringToInt());
                if (model != null)
                {
                    model.i_version = item.version.ConvertStringToInt();
                    EmployeeManager.Instance.UpdateItemPushMoney(model);
                }
            }
        }
    }
}

/*
 * Sends the JSON payload stored on an upload record to the service-item batch-update endpoint.
 * When the reply carries code "100000", it writes the returned version numbers onto the matching
 * local service items. A record whose payload is null is not sent, and its local row is deleted
 * instead. BatchUpdateServiceInfo builds the request, GetSjscjlModelParamJson supplies the
 * payload, RequestBatchUpdateServiceInfo posts and reads the reply, and UpdateServiceItemVersion
 * applies the versions; any other code is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using static ObleTra.EvsaNo.WebSystemManager;

namespace ObleTra.API.ServiceInfoManager
{
    public class APIBatchUpdateServiceInfo
    {
        #region 批量更新服务项目
        public static void BatchUpdateServiceInfo(GarviTro.web_sjscjl jlModel)
        {
            #region ① 通过http请求

            // A null record is ignored, with no request and no deletion.
            if (jlModel == null) return;
            HttpRequestParam requestParam=new HttpRequestParam();

            requestParam.jlModel = jlModel;
            // jlModel must be set first, because the payload is read from the record's v_info.
            requestParam.jsonParam = GetSjscjlModelParamJson(requestParam);

            //执行HTTP请求，获取响应数据
            if (requestParam.jsonParam != null)
            {
                RequestBatchUpdateServiceInfo(requestParam);
            }
            else
            {
                //删除本地数据
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }

            #endregion
        }
        #endregion

        #region 执行批量更新服务项目请求
        /// <summary>
        /// The parameter is typed as object and cast, so passing anything but an HttpRequestParam
        /// throws an InvalidCastException.
        /// </summary>
        private static void RequestBatchUpdateServiceInfo(object requestParamObject)
        {
            HttpRequestParam requestParam = (HttpRequestParam)requestParamObject;
            string jsonParam = requestParam.jsonParam;
            string apiAddress = ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS + "api/base/serviceitem/batchUpdate";

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIBatchUpdateServiceInfo), "[ParseBatchUpdateServiceInfoResponseData.Response]" + apiAddress + " Request:" + jsonParam);
            string jsonResponseData = HttpRequestManager.HttpPostRequest(requestParam, apiAddress);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIBatchUpdateServiceInfo), "[ParseBatchUpdateServiceInfoResponseData.Response]" + apiAddress + ":" + jsonResponseData);

            /// 程序接口响应结果
            Dictionary<string, object> jsonDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jsonResponseData);
            // If the reply yields no dictionary or an empty one, the method stops here: the
            // response delegate is not run and no versions change.
            if (jsonDic == null || jsonDic.Count == 0)
            {
                return;
            }

            //执行响应委托方法
            ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(jsonResponseData, requestParam);

            // Only the exact string "100000" leads to the version update; every other code falls
            // through to the failure log.
            string sCode = ObleTra.EvsaNo.WebSystemManager.getDicValue(jsonDic, "code");
            if (sCode == "100000")
            {
                UpdateServiceItemVersion(ObleTra.EvsaNo.WebSystemManager.getDicValue(jsonDic, "VoInfo"));
                return;
            }

            string sMessage = ObleTra.EvsaNo.WebSystemManager.getDicValue(jsonDic, "message");
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIBatchUpdateServiceInfo), "[RequestBatchUpdateServiceInfo.Failed]" + sCode + ":" + sMessage);
        }
        #endregion

        #region 更新服务项目版本号
        private static void UpdateServiceItemVersion(string sVoInfo)
        {
            List<VersionParam> versionList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<VersionParam>>(sVoInfo);

            // A null or empty list leaves all items unchanged.
            if (versionList == null || versionList.Count <= 0)
            {
                return;
            }

            foreach (VersionParam version in versionList)
            {
                GarviTro.base_server_item_info serverItem = null;

                serverItem = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(version.no);
                // Service numbers with no local item are skipped without notice.
                if (serverItem != null)
                {
                    serverItem.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(version.version);

                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateServiceItem(serverItem);
                }
            }
        }
        #endregion

        #region 获取服务项目请求参数数据
        private static string GetSjscjlModelParamJson(object requestParamObject)
        {
            // v_info is returned as it is, so a null here makes the caller delete the record
            // instead of sending it.
            return ((HttpRequestParam)requestParamObject).jlModel.v_info;
        }
        #endregion
    }
}

/*
 * Sends a room area record to an external HTTP endpoint and stores the version number the server
 * returns. AddArea wraps an upload record in an HttpRequestParam, and buildJsonString looks up the
 * area by the record's v_info and serializes it to JSON. If no area is found, the upload record is
 * deleted instead of sent. sendRequest posts the JSON and hands the raw response to
 * WebSystemManager.parseResponseData. When rflag is "1", it passes rdata to modifyVersion, which
 * writes the returned version into the stored area.
 */
using System;
using System.Collections.Generic;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using GarviTro.Common;

namespace ObleTra.API.AreaManager
{
    public class APIAddArea
    {
        #region 插入区域信息 +static void AddArea(web_sjscjl jlModel)
        /// <summary>
        /// 插入区域信息
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AddArea(web_sjscjl jlModel)
        {
            HttpRequestParam request = null;
            // A null record returns without sending anything or deleting any record.
            if (jlModel == null)
                return;
            request = new HttpRequestParam();
            request.jlModel = jlModel;
            // buildJsonString reads request.jlModel, so jlModel must be assigned before this call.
            request.jsonParam = buildJsonString(request);
            if (request.jsonParam != null)
            {
                sendRequest(request);
            }
            else
            {
                // A null JSON string means the area lookup failed, so the pending upload record is
                // removed by its pk and nothing is posted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }
        #endregion

        #region 发送区域信息并处理响应 +static void sendRequest(object o)
        /// <summary>
        /// 发送区域信息并处理响应
        /// </summary>
        /// <param name="o"></param>
        static void sendRequest(object o)
        {
            string jsonParam = ((HttpRequestParam)o).jsonParam;
            // The endpoint URL is the configured protocol, then the address, then "/area/add".
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/area/add";
            LogHelper.WriteDebugLog(typeof(APIAddArea), "添加区域请求地址:" + url + ",请求参数:" + jsonParam);
            string result = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
            LogHelper.WriteDebugLog(typeof(APIAddArea), "添加区域请求地址:" + url + ",响应结果:" + result);
            Dictionary<string, Object> resultJsonMap = JsonHelper.FromJson<Dictionary<string, Object>>(result);
            // A null or empty map stops here, so parseResponseData is not called and nothing else
            // is logged.
            if (resultJsonMap == null || resultJsonMap.Count == 0)
                return;
            // This runs for every non-empty response, before rflag is checked.
            WebSystemManager.Instance.parseResponseData(result, (HttpRequestParam)o);
            string rflag = WebSystemManager.getDicValue(resultJsonMap, "rflag");
            // Only the string "1" counts as success; any other value, including null, falls
            // through to the log with rinfo.
            if (rflag == "1")
            {
                modifyVersion(WebSystemManager.getDicValue(resultJsonMap, "rdata"));
                return;
            }
            string rinfo = WebSystemManager.getDicValue(resultJsonMap, "rinfo");
            LogHelper.WriteDebugLog(typeof(APIAddArea), "添加区域第三方回传结果-响应标志:[" + rflag + "],响应信息:[" + rinfo + "]");
        }
        #endregion

        #region 构建区域信息对应的json字符串 +static string buildJsonString(HttpRequestParam o)
        /// <summary>
        /// 构建区域信息对应的json字符串
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        static string buildJsonString(object o)
        {
            string jsonString = null;
            // The record's v_info is the key used to find the area, and the same lookup is
            // repeated later with the returned no.
            base_room_area info = (base_room_area)GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(((HttpRequestParam)o).jlModel.v_info);
            if (info == null)
                return null;
            Dictionary<string, Object> jsonMap = new Dictionary<string, Object>();
            #region 构建对应的Map
            jsonMap.Add("operator", ((HttpRequestParam)o).jlModel.i_operator_pk);
            jsonMap.Add("operatorname", ((HttpRequestParam)o).jlModel.v_operator_name);
            jsonMap.Add("datasource", WebSystemManager.Instance.getScode());
            jsonMap.Add("oldcode", info.v_no);
            jsonMap.Add("area", info.v_name);
            #endregion
            jsonString = JsonHelper.ToJson(jsonMap);
            return jsonString;
        }
        #endregion

        #region 修改对应的版本 +static void modifyVersion(object o)
        /// <summary>
        /// 修改对应的版本
        /// </summary>
        /// <param name="o"></param>
        static void modifyVersion(object o)
        {
            // rdata must be a JSON string whose no and version fields identify the area and its
            // new version.
            VersionParam list = JsonHelper.FromJson<VersionParam>((string)o);
            base_room_area model = (base_room_area)GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(list.no);
            if (model == null)
                return;
            // The version text is converted to an integer before UpdateRoomArea saves the model.
            model.i_version = DataExtensions.ConvertStringToInt(list.version);
            GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomArea(model);
        }
        #endregion
    }
}

/*
 * Sends one room area to a remote HTTP API and stores the version number the server returns.
 * UpdateArea finds the area whose number matches the upload record's v_info and turns it into
 * JSON. If no area matches, the upload record is deleted and nothing is sent. Otherwise UploadData
 * posts the JSON and logs both the request and the response. On the success code, UpdateLocalData
 * writes the returned version onto the matching local area; any other code is only logged.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.API;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.AreaManager
{
    public class APIUpdateArea
    {
        private const string TAG = "UPDATE_KLQYSJ======>";

        public static void UpdateArea(web_sjscjl jlModel)
        {
            // A null record is ignored, so nothing is sent and nothing is deleted.
            if (null == jlModel) return;
            HttpRequestParam p = new HttpRequestParam();
            p.jlModel = jlModel;
            p.jsonParam = GetUploadParam(p);
            // A null parameter means no local area matched v_info, so the record's row is removed
            // and no request is made.
            if (null == p.jsonParam)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            UploadData(p);
        }

        private static void UploadData(object o)
        {
            HttpRequestParam p = (HttpRequestParam)o;
            string param = p.jsonParam;
            string sUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + ServerApi.UPDATE_AREA;
            LogHelper.WriteDebugLog(typeof(APIUpdateArea), TAG + sUrl + " PARAM:" + param);
            string resultJson = HttpRequestManager.HttpPostRequest(p, sUrl);
            LogHelper.WriteDebugLog(typeof(APIUpdateArea), TAG + sUrl + " RESULT:" + resultJson);
            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(resultJson);
            // An empty or unparseable response returns before parseResponseData runs, so no local
            // data changes.
            if (null == resultDic || resultDic.Count == 0) return;
            WebSystemManager.Instance.parseResponseData(resultJson, p);
            string code = WebSystemManager.getDicValue(resultDic, ServerApi.RESULT_CODE);
            if (code == ServerApi.SUCCESS_CODE)
            {
                // The result data is passed on as an object and cast to a string in
                // UpdateLocalData before it is parsed.
                UpdateLocalData(WebSystemManager.getDicValue(resultDic, ServerApi.RESULT_DATA));
                return;
            }
            string msg = WebSystemManager.getDicValue(resultDic, ServerApi.RESULT_MSG);
            LogHelper.WriteDebugLog(typeof(APIUpdateArea), TAG + "CODE:" + code + " MSG:" + msg);
        }

        /**
         * 更新本地数据
         * @param data
         */
        private static void UpdateLocalData(object data)
        {
            VersionParam p = JsonHelper.FromJson<VersionParam>((string)data);
            // The area is chosen by the server's returned no; if that matches no local area, the
            // version is dropped.
            base_room_area model = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(p.no);
            if (null != model)
            {
                // The server sends the version as a string, which is converted to an int before
                // the area is saved.
                model.i_version = p.version.ConvertStringToInt();
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomArea(model);
            }
        }

        /**
         * 生成上传参数
         * @param p
         * @return
         */
        private static string GetUploadParam(object o)
        {
            HttpRequestParam p = (HttpRequestParam)o;
            base_room_area model = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(p.jlModel.v_info);
            if (null == model) return null;
            // The payload holds the operator's pk and name from the upload record, the current
            // scode, and the area's number and name.
            Dictionary<string, object> paraDic = new Dictionary<string, object>();
            paraDic.Add(ServerApi.PARAM_SSCOPK, p.jlModel.i_operator_pk);
            paraDic.Add(ServerApi.PARAM_SSCONO, p.jlModel.v_operator_name);
            paraDic.Add(ServerApi.PARAM_SSCODE, WebSystemManager.Instance.getScode());
            paraDic.Add(ServerApi.PARAM_NO, model.v_no);
            paraDic.Add(ServerApi.PARAM_NAME, model.v_name);
            string param = JsonHelper.ToJson(paraDic);
            return param;
        }
    }
}

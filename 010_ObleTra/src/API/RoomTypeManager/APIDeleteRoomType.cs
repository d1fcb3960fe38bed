/*
 * Sends a room-type deletion for one upload record to a remote HTTP API. DeleteRoomType builds a
 * JSON body from the record with getDeleteRoomTypeParam and then posts it with
 * DeleteRoomTypeDataThreadMethod, which runs on the calling thread despite its name. If no body is
 * produced, the record is deleted locally instead. The reply is read as a JSON dictionary and
 * passed to parseResponseData before its code is checked.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using QuaviNex.Common;
using QuaviNex.Log;

using ObleTra.EvsaNo;
using ObleTra.Common;

using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.RoomTypeManager
{
    public class APIDeleteRoomType
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteRoomType(GarviTro.web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getDeleteRoomTypeParam(param);

            if (param.jsonParam != null)
            {
                DeleteRoomTypeDataThreadMethod(param);
            }
            else
            {
                // When no request body was produced, the record is removed by its pk without
                // contacting the server.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getDeleteRoomTypeParam(HttpRequestParam param)
        {
            string jsonData = null;
            if ( param != null && param.jlModel != null )
            {
                Dictionary<string, object> data = new Dictionary<string, object>() ;

                data.Add("UploadType", WebSystemManager.Instance.getScode());

                List<string> spkList = new List<string>();

                // The record's v_info is the only key sent, so spks is always a one-element array.
                spkList.Add(param.jlModel.v_info);

                Array pkArray = spkList.ToArray();

                data.Add("spks", pkArray);

                data.Add("i_operator_pk", param.jlModel.i_operator_pk);
                data.Add("v_operator_name", param.jlModel.v_operator_name);

                jsonData = JsonHelper.ToJson(data);
            }

            return jsonData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteRoomTypeDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            string request_data = param.jsonParam;

            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "api/room/DeleteRoomTypeData";

            LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "URL:" + url + " request_data:" + request_data);

            // The call returns the response text directly, so this method waits for the server
            // before parsing.
            string result = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "URL:" + url + " ResponseData:" + result);

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);

            // A null or empty dictionary stops here, so parseResponseData is skipped and nothing
            // more is logged.
            if ( null == dic || dic.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(result, param);

            string code = WebSystemManager.getDicValue(dic, "code");

            // Code "0" is taken as success and ends quietly; any other code has its message
            // written to the debug log.
            if (code == "0")
            {
                return;
            }

            string msg = WebSystemManager.getDicValue(dic, "msg");

            LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "code:" + code + " msg:" + msg);
        }
    }
}

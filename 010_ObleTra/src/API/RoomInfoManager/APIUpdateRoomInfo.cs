using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.RoomInfoManager
{
    public class APIUpdateRoomInfo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateRoomInfo(web_sjscjl jlModel)
        {
            // A null record returns at once, with nothing sent and nothing deleted.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // A null result means the room, its type or its area could not be found. In that case
            // the record is deleted by its pk instead of being uploaded.
            param.jsonParam = getUpdateRoomInfoParam(param);
            if (param.jsonParam != null)
            {
                // The request is made directly on the calling thread. This method returns only
                // after the response has been handled.
                UpdateRoomInfoDataThreadMethod(param);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getUpdateRoomInfoParam(HttpRequestParam param)
        {
            string ocode = null;
            if (param != null && param.jlModel != null)
            {
                // The record's v_info is the key used to find the local room. If no room is found,
                // ocode stays null and the caller deletes the record.
                base_room_Info roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByTempNo(param.jlModel.v_info);
                if (roomInfo != null)
                {
                    // The room's type and area are looked up by the pks stored on the room. A
                    // missing type or area ends the build with null, so no partial payload is ever
                    // produced.
                    base_room_type roomType = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModel((int)roomInfo.i_czlx_pk);
                    if (roomType == null)
                    {
                        return null;
                    }

                    base_room_area roomArea = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel((int)roomInfo.i_czqy_pk);
                    if (roomArea == null)
                    {
                        return null;
                    }

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("scode", WebSystemManager.Instance.getScode());
                    dic.Add("no", roomInfo.v_no);
                    dic.Add("name", roomInfo.v_name);
                    dic.Add("room_type_no", roomType.v_no);
                    dic.Add("room_area_no", roomArea.v_no);
                    dic.Add("number_people", roomInfo.i_number_people);
                    dic.Add("jfgz_pk", roomInfo.i_mr_jfgz_pk);
                    // The jfgz_mame key is added in both branches, with an empty string when the
                    // type has no name, so the payload always carries it. The key is spelled as it
                    // stands, and renaming it changes what is sent.
                    if (!string.IsNullOrEmpty(roomType.v_mr_jfgz_name))
                    {
                        dic.Add("jfgz_mame", roomType.v_mr_jfgz_name);
                    }
                    else
                    {
                        dic.Add("jfgz_mame", "");
                    }
                    // Money amounts are sent as strings formatted with the current culture. Counts
                    // and flags keep their own types.
                    dic.Add("mr_money", roomInfo.f_mr_kt_room_money.Value.ToString());
                    dic.Add("mfj_money", roomInfo.f_mfj_money.Value.ToString());
                    dic.Add("pxxh", roomInfo.i_pxxh);
                    dic.Add("kt_fjf_discount", roomInfo.i_kt_fjf_discount);
                    dic.Add("disable", roomInfo.i_disable);
                    dic.Add("qingsao", roomInfo.i_qingsao);
                    dic.Add("lamp_switch_no", roomInfo.v_lamp_switch_no);
                    // The operator fields come from the upload record, not from the room.
                    dic.Add("operator_pk", param.jlModel.i_operator_pk);
                    dic.Add("operator_name", param.jlModel.v_operator_name);
                    // Serialization happens only after all three lookups succeed.
                    ocode = JsonHelper.ToJson(dic);
                }
            }            

            return ocode;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateRoomInfoDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            string jsonParam = param.jsonParam;

            // The endpoint is the configured protocol and address joined with a fixed action
            // query.
            string api = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL+WebSystemManager.ZENRAREN_HTTP_API_ADDRESS+ "/hotelws.do?action=updateRoomInfo";
            LogHelper.WriteDebugLog(typeof(APIUpdateRoomInfo), "上传数据信息，api=" + api + "，jsonParam=" + jsonParam);
            // The whole param is handed to the post, carrying jsonParam as the body source. The
            // raw response is logged before any parsing.
            string dataString = HttpRequestManager.HttpPostRequest(param, api);
            LogHelper.WriteDebugLog(typeof(APIUpdateRoomInfo), "上传数据信息，api=" + api + "，dataString=" + dataString);

            Dictionary<string, object> dicData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(dataString);
            // An empty or unparsable response returns silently, leaving the local room version
            // unchanged.
            if (dicData == null || dicData.Count == 0)
            {
                return;
            }

            // Every non-empty response passes through parseResponseData before its code is
            // checked.
            WebSystemManager.Instance.parseResponseData(dataString, param);
            string code = WebSystemManager.getDicValue(dicData, "code");
            // The code is compared as a string. For example, "0" goes on to update the version,
            // while "1" only logs the code and msg.
            if (code == "0")
            {
                parseAddDataResult(WebSystemManager.getDicValue(dicData, "data"));
            }
            else
            {
                string msg = WebSystemManager.getDicValue(dicData, "msg");
                LogHelper.WriteDebugLog(typeof(APIUpdateRoomInfo), "上传数据失败，code=" + code + "，msg=" + msg);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseAddDataResult(String dataString)
        {
            // The data is expected to carry the room's no and its new version. A version of "7" is
            // stored locally as 7 through ConvertStringToInt.
            VersionParam vParam = JsonHelper.FromJson<VersionParam>(dataString);
            base_room_Info roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByTempNo(vParam.no);

            // If no local room matches the returned no, nothing is updated.
            if (roomInfo != null)
            {
                roomInfo.i_version = DataExtensions.ConvertStringToInt(vParam.version);
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
            }
        }
    }
}

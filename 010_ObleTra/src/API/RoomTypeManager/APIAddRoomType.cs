/*
 * Builds a JSON payload describing one room type from an upload-record entry, posts it to a remote
 * HTTP API and writes the returned version back onto the local room type. AddRoomType wraps the
 * record in an HttpRequestParam, asks getAddRoomTypeParam for the JSON, then either sends it
 * through AddRoomTypeDataThreadMethod or passes the record's pk to the delete call when no JSON
 * could be built. When the reply's ret_code is "0", parseAddDataResult finds the room type again
 * by its number and stores the new version. All members are static, and the class keeps no fields.
 */
using System.Collections.Generic;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;
using GarviTro;
using ObleTra.EvsaNo;

namespace ObleTra.API.RoomTypeManager
{
   public class APIAddRoomType{

       /// <summary>
       /// A null record returns at once, so nothing is sent and nothing is deleted.
       /// </summary>
       public static void AddRoomType(GarviTro.web_sjscjl jlModel) {

           if (jlModel == null)
               return;

           var param = new HttpRequestParam()
           {
               jlModel = jlModel
           };
           // jsonParam is filled in before sending because HttpPostRequest receives the whole
           // param object rather than just the JSON string.
           param.jsonParam = getAddRoomTypeParam(param);

           if (param.jsonParam != null)
           {
               AddRoomTypeDataThreadMethod(param);
           }
           else
           {
               // A null payload here means no room type matched the record's v_info, so the
               // record's pk goes to the delete call instead of being sent.
               WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
           }
            
        }

        public static string getAddRoomTypeParam(HttpRequestParam param)
        {
            string paramString = null;
            if (param != null && param.jlModel != null)
            {
                // The record's v_info is used as the room type number for this lookup.
                var roomTypeModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelByNo(param.jlModel.v_info);
                if (roomTypeModel == null)
                    return paramString;
                // Both rule lookups read .Value on the room type's rule pks. If a lookup returns
                // null, the fields built from it become empty strings further down.
                var roomConsumeRuleModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomConsumeRuleModel(roomTypeModel.i_consum_rule_pk.Value);
                var guestRoomRuleInfoModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomTypeModel.i_guest_room_rule_pk.Value);

                var dic = new Dictionary<string, object>();
                dic.Add(TorbetraStringSoftResource.v_scode, WebSystemManager.Instance.getScode());
                dic.Add(TorbetraStringSoftResource.v_no, roomTypeModel.v_no);
                dic.Add(TorbetraStringSoftResource.v_name, roomTypeModel.v_name);
                dic.Add(TorbetraStringSoftResource.i_mr_jfgz_pk, roomTypeModel.i_mr_jfgz_pk);
                dic.Add(TorbetraStringSoftResource.v_mr_jfgz_name, string.IsNullOrEmpty(roomTypeModel.v_mr_jfgz_name) ? "" : roomTypeModel.v_mr_jfgz_name);

                // Only the name string is tested, but both strings are split. Pks split on an
                // ASCII comma and names on a full-width comma '，'. For example, "3,5," becomes
                // ["3","5",""], and RemoveAll trims that to ["3","5"].
                if (!string.IsNullOrEmpty(roomTypeModel.v_kx_jfgz_name))
                {
                    var roomTypeExtraCleaningWayPk = roomTypeModel.v_kx_jfgz_pk.Split(',');
                    var roomTypeExtraCleaningWay = roomTypeModel.v_kx_jfgz_name.Split('，');

                    var extraCleaningWayPk = new List<string>(roomTypeExtraCleaningWayPk);
                    var extraCleaningWay = new List<string>(roomTypeExtraCleaningWay);
                    extraCleaningWayPk.RemoveAll(o => o == "");
                    extraCleaningWay.RemoveAll(o => o == "");

                    dic.Add(TorbetraStringSoftResource.v_kx_jfgz_pk, extraCleaningWayPk);
                    dic.Add(TorbetraStringSoftResource.v_kx_jfgz_name, extraCleaningWay);
                }
                else
                {
                    // With no optional rules, both keys hold empty strings rather than empty
                    // lists. The JSON value type for these keys therefore differs between the two
                    // branches.
                    dic.Add(TorbetraStringSoftResource.v_kx_jfgz_pk, "");
                    dic.Add(TorbetraStringSoftResource.v_kx_jfgz_name, "");
                }

                dic.Add(TorbetraStringSoftResource.v_mr_jfgz_add_way, roomTypeModel.i_mr_jfgz_add_way);
                dic.Add(TorbetraStringSoftResource.i_mr_jfgz_add_wait_time, roomTypeModel.i_mr_jfgz_add_wait_time);
                dic.Add(TorbetraStringSoftResource.v_pm_score, roomConsumeRuleModel == null ? "" : roomConsumeRuleModel.v_name);
                dic.Add(TorbetraStringSoftResource.v_guest_room_rule_pk, guestRoomRuleInfoModel == null ? "" : guestRoomRuleInfoModel.v_no);
                dic.Add(TorbetraStringSoftResource.v_operator_pk, param.jlModel.i_operator_pk);
                dic.Add(TorbetraStringSoftResource.v_operator_name, param.jlModel.v_operator_name);

                paramString = JsonHelper.ToJson(dic);
            }

            return paramString;
        }

        public static void AddRoomTypeDataThreadMethod(HttpRequestParam param)
        {
            if(param != null)
            {
                var paramString = param.jsonParam;
                // The URL is the protocol, host address and endpoint path joined with no separator
                // added.
                var url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + TorbetraStringSoftResource.v_AddRoomType_Info_url;
                LogHelper.WriteDebugLog(typeof(APIAddRoomType), "添加房型信息请求地址===>" + url + "  Json格式：" + paramString);
                var versionResult = HttpRequestManager.HttpPostRequest(param, url);
                LogHelper.WriteDebugLog(typeof(APIAddRoomType), "添加房型信息请求地址===>" + url + "  返回结果：" + versionResult);
                // If the reply parses to null or an empty dictionary, the method ends with only
                // the two debug logs written.
                var dataDic = JsonHelper.FromJson<Dictionary<string, object>>(versionResult);
                if (dataDic != null && dataDic.Count != 0)
                {
                    // parseResponseData runs before ret_code is checked, so it is called for both
                    // successful and failed replies.
                    WebSystemManager.Instance.parseResponseData(url, param);
                    var retCode = WebSystemManager.getDicValue(dataDic, "ret_code");
                    if (retCode == "0")
                    {
                        parseAddDataResult(WebSystemManager.getDicValue(dataDic, "data"));
                    }
                    else
                    {
                        var szMsg = WebSystemManager.getDicValue(dataDic, "szMsg");
                        // A non-zero code is only logged. The upload record is neither deleted nor
                        // retried here.
                        LogHelper.WriteDebugLog(typeof(APIAddRoomType), "添加房型信息出现错误===>" + retCode + "  错误信息：" + szMsg);
                    }
                }
            }


        }

        public static void parseAddDataResult(string dataString)
        {
            // The data field is expected to deserialize into a VersionParam carrying the room type
            // number and its new version.
            var model = JsonHelper.FromJson<VersionParam>(dataString);
            if(model != null)
            {
                var roomTypeModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelByNo(model.no);
                if (roomTypeModel != null)
                {
                    // The version string is converted to an int and saved through UpdateRoomType
                    // on the room type found by that number.
                    roomTypeModel.i_version = model.version.ConvertStringToInt();
                    GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomType(roomTypeModel);
                }   
            }
        }
    }
}

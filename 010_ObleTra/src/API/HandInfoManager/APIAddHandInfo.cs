/*
 * Sends one locally stored hand record, named by an upload record, to the web API and then saves
 * the version number the server returns. AddHandInfo starts the flow, and getAddHandInfoParam
 * builds the JSON body from the hand, its type and its room area. AddHandInfoDataThreadMethod
 * posts that body and checks the reply. On success, parseAddDataResult writes the returned version
 * onto the local hand. If the body cannot be built, nothing is sent and the upload record is
 * deleted.
 */
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using QuaviNex.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.HandInfoManager
{
    /// <summary>
    /// 添加标准钥匙信息
    /// </summary>
    public class APIAddHandInfo
    {
        /// <summary>
        /// 添加标准钥匙信息
        /// </summary>
        public static void AddHandInfo(web_sjscjl jlModel)
        {
            HttpRequestParam param = null;
            if (jlModel == null)
            {
                return;
            }
            // The same param object carries both the upload record and the JSON body, and is
            // passed on to HttpPostRequest and parseResponseData.
            param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getAddHandInfoParam(param);
            if (param.jsonParam != null)
            {
                AddHandInfoDataThreadMethod(param);
            }
            else
            {
                // A null body means the hand, its type or its area was not found, so the upload
                // record with this pk is removed instead of being posted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 获取添加信息的参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string getAddHandInfoParam(HttpRequestParam param)
        {
            base_hand_info handInfo = null;
            base_hand_type typeModel = null;
            base_room_area areaModel = null;
            Dictionary<string, object> dicParam = null;
            string jsonParam = null;
            if (param != null && param.jlModel != null)
            {
                // The hand is looked up by the record's v_info number. A null from this lookup or
                // either lookup below ends the method with a null body.
                handInfo = HandManager.Instance.GetHandInfoModelByNo(param.jlModel.v_info);
                if (handInfo == null)
                {
                    return jsonParam;
                }
                typeModel = HandManager.Instance.GetHandTypeModel(handInfo.i_type_pk);
                if (typeModel == null)
                {
                    return jsonParam;
                }
                areaModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(handInfo.i_room_area_pk);
                if (areaModel == null)
                {
                    return jsonParam;
                }
                // Each key is a localized string fetched by id. The values come from the hand, the
                // type's number, the area's number and the operator fields of the upload record.
                dicParam = new Dictionary<string, object>();
                dicParam.Add(LocalLanguageManager.sLanguage(14870), WebSystemManager.Instance.getScode());
                dicParam.Add(LocalLanguageManager.sLanguage(6828), handInfo.v_no);
                dicParam.Add(LocalLanguageManager.sLanguage(6836), handInfo.v_name);
                dicParam.Add(LocalLanguageManager.sLanguage(37148), typeModel.v_no);
                dicParam.Add(LocalLanguageManager.sLanguage(64804), areaModel.v_no);
                dicParam.Add(LocalLanguageManager.sLanguage(64828), handInfo.v_hand_isn);
                dicParam.Add(LocalLanguageManager.sLanguage(64846), handInfo.v_cabinet_lock_isn);
                // Both money values are formatted as text using the format string from
                // sLanguage(14946).
                dicParam.Add(LocalLanguageManager.sLanguage(41942), handInfo.f_mfj_money.Value.ToString(LocalLanguageManager.sLanguage(14946)));
                dicParam.Add(LocalLanguageManager.sLanguage(36386), handInfo.i_sort_num);
                dicParam.Add(LocalLanguageManager.sLanguage(41992), handInfo.i_disable);
                dicParam.Add(LocalLanguageManager.sLanguage(120), handInfo.v_remark);
                dicParam.Add(LocalLanguageManager.sLanguage(37686), handInfo.i_zdxf);
                dicParam.Add(LocalLanguageManager.sLanguage(64878), handInfo.f_zdxf_money.Value.ToString(LocalLanguageManager.sLanguage(14946)));
                dicParam.Add(LocalLanguageManager.sLanguage(64900), handInfo.i_zdxf_free_min);
                dicParam.Add(LocalLanguageManager.sLanguage(64926), handInfo.i_zdxf_dz);
                dicParam.Add(LocalLanguageManager.sLanguage(7358), param.jlModel.i_operator_pk);
                dicParam.Add(LocalLanguageManager.sLanguage(7386), param.jlModel.v_operator_name);
                return JsonHelper.ToJson(dicParam);
            }
            return jsonParam;
        }

        /// <summary>
        /// 添加标准钥匙信息线程方法
        /// </summary>
        /// <param name="param"></param>
        public static void AddHandInfoDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }
            string jsonParam = param.jsonParam;
            // The request URL is the configured protocol, then the address, then the endpoint
            // path, joined in that order.
            string coreName = string.Concat(ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, LocalLanguageManager.sLanguage(64942));
            LogHelper.WriteDebugLog(typeof(HttpRequestManager), LocalLanguageManager.sLanguage(65010) + coreName + LocalLanguageManager.sLanguage(5838) +jsonParam);
            string dataString = HttpRequestManager.HttpPostRequest(param, coreName);
            LogHelper.WriteDebugLog(typeof(HttpRequestManager), LocalLanguageManager.sLanguage(65010) + coreName + LocalLanguageManager.sLanguage(5862) + dataString);
            // A reply that fails to parse, or parses to an empty dictionary, ends the method with
            // no further handling and no log of a result code.
            Dictionary<string, object> dicParam = JsonHelper.FromJson<Dictionary<string, object>>(dataString);
            if (dicParam == null || dicParam.Count == 0)
            {
                return;
            }
            // parseResponseData runs before the success check, so it gets every non-empty reply,
            // including failed ones.
            WebSystemManager.Instance.parseResponseData(dataString, param);
            string rightOrNot = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicParam, LocalLanguageManager.sLanguage(5990));
            // Success is an exact string match between the result field and the text from
            // sLanguage(1856). Any other value is logged together with the message field, and the
            // method stops.
            bool flag = (rightOrNot == LocalLanguageManager.sLanguage(1856));
            if (flag == false)
            {
                LogHelper.WriteDebugLog(typeof(HttpRequestManager), LocalLanguageManager.sLanguage(65082) + rightOrNot + LocalLanguageManager.sLanguage(6202) + WebSystemManager.getDicValue(dicParam, LocalLanguageManager.sLanguage(6138)));
                return;
            }
            //更新上报标准钥匙状况
            parseAddDataResult(ObleTra.EvsaNo.WebSystemManager.getDicValue(dicParam, LocalLanguageManager.sLanguage(6002)));
        }

        /// <summary>
        /// 解析添加钥匙信息结果
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseAddDataResult(string dataString)
        {
            // The result is expected to hold the hand number and its version as a string. The
            // version is converted with ConvertStringToInt before it is stored.
            VersionParam newObj = JsonHelper.FromJson<VersionParam>(dataString);
            base_hand_info handInfo = HandManager.Instance.GetHandInfoModelByNo(newObj.no);
            // If no local hand has the returned number, nothing is updated.
            if (handInfo != null)
            {
                handInfo.i_version = newObj.version.ConvertStringToInt();
                HandManager.Instance.UpdateHand(handInfo);
            }
        }
    }
}

/*
 * Builds a room-info upload from one upload record, sends it to a web API and stores the version
 * that comes back. AddRoomInfo hands the record to getAddRoomInfoParam, which looks up the room,
 * its room type and its area. It then turns their fields into a JSON string. If any lookup fails
 * the string is null, and the record is deleted instead of sent. Otherwise
 * AddRoomInfoDataThreadMethod posts the JSON on the caller's thread and checks the reply's status.
 * On a match, parseAddDataResult writes the returned version onto the local room. The
 * HttpRequestParam object carries the record and the JSON between these steps.
 */
using System.Collections.Generic;
using ObleTra.Common;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.RoomInfoManager
{
    /// <summary>
    /// 房间信息新增上传
    /// </summary>
    public class APIAddRoomInfo
    {
        /// <summary>
        /// 采集数据上传方法
        /// </summary>
        public static void AddRoomInfo(GarviTro.web_sjscjl jlModel)
        {
            // A null record returns at once, so nothing is sent and no record is deleted.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam param = new HttpRequestParam();

            param.jlModel = jlModel;
            // A null result here means some lookup failed, and that decides between sending and
            // deleting.
            param.jsonParam = getAddRoomInfoParam(param);

            if (param.jsonParam != null)
            {
                // Called directly, so the request and reply parsing finish before AddRoomInfo
                // returns.
                AddRoomInfoDataThreadMethod(param);
                return;
            }
            //无法合成数据时删除本批次数据
            GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            return;
        }

        /// <summary>
        /// 采集数据
        /// </summary>
        /// <param name="param"></param>
        public static string getAddRoomInfoParam(HttpRequestParam param)
        {
            #region 数据合成
            Dictionary<string, object> dict = null;
            // The do/while(false) block lets each failed lookup break out with dict still null.
            do
            {
                GarviTro.base_room_Info roomInfo = null;
                base_room_type roomTypeModel = null;
                base_room_area roomAreaModel = null;

                if (param != null && param.jlModel != null)
                {
                    // The record's v_info is the lookup key for the room; parseAddDataResult uses
                    // the same lookup with the returned number.
                    roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByTempNo(param.jlModel.v_info);
                    if (roomInfo == null)
                    {
                        break;
                    }
                    // Room type and area are found through the room's own keys, and all three must
                    // exist before any field is added.
                    roomTypeModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModel(roomInfo.i_czlx_pk.Value);
                    if (roomTypeModel == null)
                    {
                        break;
                    }
                    roomAreaModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(roomInfo.i_czqy_pk.Value);
                    if (roomAreaModel == null)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }

                // The dictionary is created only after every lookup succeeds, so a partial payload
                // is never serialized.
                dict = new Dictionary<string, object>();

                //组织码
                dict.Add(Env.Value(14870), WebSystemManager.Instance.getScode());
                //房间编号
                dict.Add(Env.Value(6828), roomInfo.v_no);
                //房间名称
                dict.Add(Env.Value(6836), roomInfo.v_name);
                //房型
                dict.Add(Env.Value(41852), roomTypeModel.v_no);
                //区域
                dict.Add(Env.Value(41868), roomAreaModel.v_no);
                //人数
                dict.Add(Env.Value(41884), roomInfo.i_number_people);
                //房态计费规则主键
                dict.Add(Env.Value(40268), roomInfo.i_mr_jfgz_pk);
                //房态计费规则名称
                if (string.IsNullOrEmpty(roomTypeModel.v_mr_jfgz_name))
                {
                    // An empty or null billing rule name on the room type is replaced by a fixed
                    // fallback value.
                    dict.Add(Env.Value(40288), Env.Value(17760));
                }
                else
                {
                    dict.Add(Env.Value(40288), roomTypeModel.v_mr_jfgz_name);
                }
                //每日开台金额
                dict.Add(Env.Value(41912), roomInfo.f_mr_kt_room_money.Value.ToString(Env.Value(14946)));
                //加床费
                dict.Add(Env.Value(41942), roomInfo.f_mfj_money.Value.ToString(Env.Value(14946)));
                //序号
                dict.Add(Env.Value(37296), roomInfo.i_pxxh);
                //房费优惠
                dict.Add(Env.Value(41962), roomInfo.i_kt_fjf_discount);
                //是否禁用
                dict.Add(Env.Value(41992), roomInfo.i_disable);
                //是否清扫
                dict.Add(Env.Value(42010), roomInfo.i_qingsao);
                //灯箱开关编号
                dict.Add(Env.Value(42028), roomInfo.v_lamp_switch_no);
                //操作员主键
                dict.Add(Env.Value(7358), param.jlModel.i_operator_pk);
                //操作员
                dict.Add(Env.Value(7386), param.jlModel.v_operator_name);
            } while (false);

            string jsonString = null;
            // With a null dictionary the method returns null, which AddRoomInfo treats as failure.
            if (dict != null)
            {
                jsonString = JsonHelper.ToJson(dict);
            }
            #endregion

            return jsonString;
        }
        /// <summary>
        /// 上传数据
        /// </summary>
        /// <param name="param"></param>
        public static void AddRoomInfoDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }
            string jsonParam = param.jsonParam;
            string httpUrl = null;
            // The URL joins the shared protocol and address with this API's own path.
            httpUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + Env.Value(42056);
            // The URL and payload are logged before the call, and the reply is logged after it.
            LogHelper.WriteDebugLog(typeof(APIAddRoomInfo), Env.Value(42124) + httpUrl + Env.Value(5838) + jsonParam);
            //发起请求
            string resultData = HttpRequestManager.HttpPostRequest(param, httpUrl);
            LogHelper.WriteDebugLog(typeof(APIAddRoomInfo), Env.Value(42124) + httpUrl + Env.Value(5862) + resultData);
            //解析返回参数
            #region 解析返回参数
            Dictionary<string, object> dict = JsonHelper.FromJson<Dictionary<string, object>>(resultData);
            // An empty or unparseable reply ends here, before any shared response handling.
            if (dict == null || dict.Count == 0)
            {
                return;
            }
            // The whole reply goes to shared handling together with the request, before the status
            // is checked.
            WebSystemManager.Instance.parseResponseData(resultData, param);

            string out_status_str = WebSystemManager.getDicValue(dict, Env.Value(5990));

            // Only a status equal to this fixed value leads to a version update; any other status
            // just logs status and comment.
            if (out_status_str == Env.Value(1856))
            {
                //状态成功  根据业务类型本地保存返回的version;
                parseAddDataResult(WebSystemManager.getDicValue(dict, Env.Value(6002)));
                return;
            }
            else
            {
                string out_comment = WebSystemManager.getDicValue(dict, Env.Value(6138));
                LogHelper.WriteDebugLog(typeof(APIAddRoomInfo), Env.Value(42196) + out_status_str + Env.Value(6202) + out_comment);
            }
            #endregion
            return;
        }
        /// <summary>
        /// 解析返回结果
        /// </summary>
        /// <param name="dataString"></param>

        public static void parseAddDataResult(string dataString)
        {
            do
            {
                // The reply's data section is read as a number and a version, and the number finds
                // the local room.
                VersionParam modelParam = JsonHelper.FromJson<VersionParam>(dataString);
                base_room_Info roombaseModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByTempNo(modelParam.no);
                if (roombaseModel == null)
                {
                    break;
                }
                // The version text is converted to an int and saved; if no room matches, nothing
                // is updated.
                roombaseModel.i_version = DataExtensions.ConvertStringToInt(modelParam.version);
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roombaseModel);
            } while (false);
        }
    }
}

/*
 * Sends one wristband's current data to a remote HTTP service and stores the version number the
 * service returns. UpdateHandInfo wraps a pending upload record in an HttpRequestParam and builds
 * the JSON body with getUpdateHandInfoParam from the locally stored band, its type and its room
 * area. If any of these lookups fails, the pending record is deleted instead of being sent.
 * UpdateHandInfoDataThreadMethod posts the body and logs both request and reply. It passes the
 * reply to WebSystemManager.parseResponseData, and when the result code is "9" it hands
 * result_data to parseAddDataResult, which writes the returned version onto the band and saves it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.HandInfoManager
{
    /// <summary>
    /// 手环更新工具类
    /// </summary>
    public class APIUpdateHandInfo
    {

        /// <summary>
        /// 手环更新
        /// </summary>
        /// <param name="jlModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateHandInfo(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // The body must be stored on param before posting, because
            // UpdateHandInfoDataThreadMethod reads it from there rather than rebuilding it.
            param.jsonParam = getUpdateHandInfoParam(param);

            // A null body means the record or one of the band, type or area lookups was missing,
            // so there is nothing to send.
            if (param.jsonParam != null)
            {
                UpdateHandInfoDataThreadMethod(param);
            }
            else
            {
                //数据不存在，删除待上传记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }


        /// <summary>
        /// 获取手环更新数据上传参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getUpdateHandInfoParam(HttpRequestParam param)
        {
            if (param == null || param.jlModel == null)
            {
                return null;
            }

            // The upload record's v_info holds the band number used for the lookup; the same
            // number later matches the reply in parseAddDataResult.
            base_hand_info item = HandManager.Instance.GetHandInfoModelByNo(param.jlModel.v_info);
            if (item == null)
            {
                return null;
            }

            // The type and room area are sent by their v_no codes rather than their keys, so all
            // three lookups must succeed.
            base_hand_type hand_type = HandManager.Instance.GetHandTypeModel(item.i_type_pk);
            if (hand_type == null)
            {
                return null;
            }

            base_room_area room_area = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(item.i_room_area_pk);
            if (room_area == null)
            {
                return null;
            }

            Dictionary<string, object> dics = new Dictionary<string, object>();

            dics.Add("v_scode", WebSystemManager.Instance.getScode());
            dics.Add("v_hand_no", item.v_no);
            dics.Add("v_hand_name", item.v_name);
            dics.Add("v_hand_type", hand_type.v_no);
            dics.Add("v_room_area_no", room_area.v_no);
            dics.Add("v_hand_isn", item.v_hand_isn);
            dics.Add("v_cabinet_lock_isn", item.v_cabinet_lock_isn);

            // Money values are sent as strings with two decimals, so a value of 5 is sent as
            // "5.00".
            dics.Add("v_mfj_money", item.f_mfj_money.Value.ToString("0.00"));
            dics.Add("i_sort_num", item.i_sort_num);
            dics.Add("i_disable", item.i_disable);

            dics.Add("v_remark", item.v_remark);

            dics.Add("i_zdxf", item.i_zdxf);
            dics.Add("v_zdxf_money", item.f_zdxf_money.Value.ToString("0.00"));
            dics.Add("i_zdxf_free_min", item.i_zdxf_free_min);
            dics.Add("i_zdxf_dz", item.i_zdxf_dz);

            // The operator comes from the upload record, not from the band.
            dics.Add("i_operator_pk", (param.jlModel.i_operator_pk));
            dics.Add("v_operator_name", param.jlModel.v_operator_name);


            // The dictionary keys become the JSON field names the service receives.
            string objectJsonString = JsonHelper.ToJson(dics);
            return objectJsonString;
        }


        /// <summary>
        /// 手环更新接口方法
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateHandInfoDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            // The body is only logged here; HttpPostRequest receives the whole param object along
            // with the URL.
            string jsonDataString = param.jsonParam;

            //手环更新接口地址
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/SmartTicket/seat_info_api_service/update_seat_info.json";


            LogHelper.WriteDebugLog(typeof(APIUpdateHandInfo), " 上传数据 ：" + url + " 上传的值 ：" + jsonDataString);


            //发送请求接口
            string serverResult = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(APIUpdateHandInfo), " 上传数据 ：" + url + " 返回值 ：" + serverResult);

            //解析结果值
            Dictionary<string, object> dics = JsonHelper.FromJson<Dictionary<string, object>>(serverResult);

            // An empty or unparseable reply ends the call before parseResponseData runs, so
            // nothing from it is recorded.
            if (dics == null || dics.Count == 0)
            {
                return;
            }

            //处理返回数据
            WebSystemManager.Instance.parseResponseData(serverResult, param);

            //返回结果码
            string resultCode = WebSystemManager.getDicValue(dics, "result_code");

            // Only result code "9" leads to the version being written back; any other code is just
            // logged with its message.
            if (resultCode == "9")
            {
                //返回结果数据
                string resultData = WebSystemManager.getDicValue(dics, "result_data");
                //解析返回值
                parseAddDataResult(resultData);
            }
            else
            {
                // The message is read only so it can go into the log alongside the code.
                string resultMessage = WebSystemManager.getDicValue(dics, "result_msg");
                LogHelper.WriteDebugLog(typeof(APIUpdateHandInfo), " 返回结果码 ：" + resultCode + " 返回信息 ：" + resultMessage);
            }
        }


        /// <summary>
        /// 解析返回的数据结果
        /// </summary>
        /// <param name="dataString">Data string.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseAddDataResult(string dataString)
        {
            //解析的字符串
            string jsonString = dataString;

            //解析版本数据
            VersionParam versionInfo = JsonHelper.FromJson<VersionParam>(jsonString);


            // A result_data that does not parse as VersionParam is ignored, leaving the band
            // unchanged.
            if (versionInfo != null)
            {
                //查询到更新的数据
                base_hand_info handInfo = HandManager.Instance.GetHandInfoModelByNo(versionInfo.no);

                // The band is looked up again by the number the service echoes back, not by the
                // one sent, so an unknown number changes nothing.
                if (handInfo != null)
                {
                    //更新对应的修改版本号
                    handInfo.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(versionInfo.version);

                    //更新手环数据信息
                    HandManager.Instance.UpdateHand(handInfo);

                }
            }

        }

    }
}

/*
 * Builds a cancel-queue request from a stored record and posts it to the app back end.
 * AppCancelTable puts the record in an HttpRequestParam and asks getSendParamDic for a JSON body
 * built from the record's v_info JSON. getRequestToServerParam then reads the target path from
 * that same v_info, posts the body and logs the reply. Nothing is returned to the caller, so a
 * failure shows up only in the debug log.
 */
using System.Collections.Generic;
using GarviTro.BLL;
using ObleTra.EvsaNo;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using QuaviNex.Log;
using QuaviNex.Common;
using ObleTra.Common;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// app呼叫取消排队号
    /// </summary>
    public class APIAppCancelTable
    {
        /// <summary>
        /// 取消排队号
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AppCancelTable(GarviTro.web_sjscjl jlModel)
        {

            // A null record ends the call with no request sent.
            if (jlModel == null)
            {
                return;
            }


            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getSendParamDic(jlModel);

            // A null body means the pushType "1" case lacked zzlbno or matched no room, so nothing
            // is posted.
            if (param.jsonParam == null)
            {
                return;
            }

            getRequestToServerParam(param);
        }


        #region 获取发送给web的参数
        /// <summary>
        /// 获取本次请求参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string getSendParamDic(object o)
        {
            web_sjscjl jlModel = (web_sjscjl)o;

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);

            string pushType = WebSystemManager.getDicValue(dic, "pushType");

            Dictionary<string, object> sendDic = new Dictionary<string, object>();

            // Any pushType other than "1", including a missing one, gets a body with only pushType
            // and pcjmzkh, e.g. pushType "2" gives {"pushType":"2","pcjmzkh":...}.
            if (string.IsNullOrEmpty(pushType) || pushType != "1")
            {
                sendDic.Add("pushType", pushType);
                sendDic.Add("pcjmzkh", WebSystemManager.getDicValue(dic, "pcjmzkh"));
                return JsonHelper.ToJson(sendDic);
            }

            //医生的诊室 病人的信息 kzszlsh
            string v_no = WebSystemManager.getDicValue(dic, "zzlbno");
            string kzszlsh = WebSystemManager.getDicValue(dic, "kzszlsh");

            // Only pushType "1" gets here, and it needs zzlbno to find the room.
            if (string.IsNullOrEmpty(v_no))
            {
                return null;
            }

            sendDic.Add("pushType", pushType);
            sendDic.Add("pcjmzkh", WebSystemManager.getDicValue(dic, "pcjmzkh"));

            base_room_Info roomInfoM = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByNo(v_no);

            // With no matching room, null is returned and the request is dropped.
            if (roomInfoM == null)
            {
                return null;
            }

            Dictionary<string, object> roomDic = new Dictionary<string, object>();
            // The room number sent comes from the looked-up record, while kzszlsh is taken from
            // v_info unchecked and may be empty.
            roomDic.Add("zzlbno", roomInfoM.v_no);
            roomDic.Add("kzszlsh", kzszlsh);
            sendDic.Add("roomInfo", roomDic);

            return JsonHelper.ToJson(sendDic);
        }

        /// <summary>
        /// 发送请求到服务器
        /// </summary>
        /// <param name="o"></param>
        private static void getRequestToServerParam(object o)
        {

            HttpRequestParam param = (HttpRequestParam)o;

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(param.jlModel.v_info);
            string path = WebSystemManager.getDicValue(dic, "url");
            string jsonBody = param.jsonParam;

            // The site code follows the address (which ends in "/") as the first path segment, and
            // the path taken from v_info is appended after "/api/updateInfter" with no separator
            // added, e.g. a path "/cancel" gives ".../{scode}/api/updateInfter/cancel".
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + WebSystemManager.Instance.getScode() + "/api/updateInfter" + path;

            LogHelper.WriteDebugLog(typeof(APIAppCancelTable), "取消排队信息 url" + url + " jsonBody" + jsonBody);

            // The whole param is passed, so the post carries the jsonParam body set in
            // AppCancelTable.
            string result = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(APIAppCancelTable), "取消排队信息 url" + url + " result" + result);

            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(result);

            // An empty or unparsable reply ends the call without the failure log below.
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }

            string code = WebSystemManager.getDicValue(resultDic, "code");

            // Only code "1" counts as success; any other code is logged together with the reply's
            // msg.
            if (code == "1")
            {
                return;
            }

            string msg = WebSystemManager.getDicValue(resultDic, "msg");

            LogHelper.WriteDebugLog(typeof(APIAppCancelTable), "取消排队失败 code" + code + " msg" + msg);
        }

        #endregion 获取发送给web的参数
    }
}

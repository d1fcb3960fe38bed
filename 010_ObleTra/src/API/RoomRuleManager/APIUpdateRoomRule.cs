/*
 * Pushes one room billing rule to a remote HTTP API and saves the version number the API returns.
 * UpdateRoomRule takes an upload record and asks getUpdateRoomRuleParam for a JSON body built from
 * the rule whose name matches the record's v_info. If no body can be built, the record is deleted
 * instead. UpdateRoomRuleDataThreadMethod posts the body and logs the request and the response. It
 * passes the raw response to WebSystemManager.parseResponseData, and on code "1" hands the result
 * to parseAddDataResult, which writes the returned version onto the matching rule.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using Newtonsoft.Json.Linq;


using ObleTra.EvsaNo;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BaseDataManagement;

using GarviTro.Common;

using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL.WebUploadRecordManagement;
using System.Runtime.CompilerServices;

using ObleTra.Common;

namespace ObleTra.API.RoomRuleManager
{
    /// <summary>
    /// 更新房间计费规则
    /// </summary>
    public class APIUpdateRoomRule
    {
        #region 更新房间计费规则

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateRoomRule(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // jsonParam must be set on param before the post, because
            // HttpRequestManager.HttpPostRequest receives param, not the JSON string.
            param.jsonParam = getUpdateRoomRuleParam(param);
            if (param.jsonParam != null)
            {
                //直接调接口
                UpdateRoomRuleDataThreadMethod(param);
            }
            else
            {
                // A null body means the record is null, its rule was not found, or the rule's
                // service item was not found; in each case the upload record is removed by its pk.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getUpdateRoomRuleParam(HttpRequestParam param)
        {
            base_room_consume_rule model=null;

            if (param?.jlModel == null)
            {
                return null;
            }

            model =GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomConsumeRuleModelByName(param.jlModel.v_info);
            if(model==null)
            {
                return null;
            }

            // The rule's i_px_pk_bt must hold a value, because .Value on an empty nullable throws
            // InvalidOperationException.
            base_server_item_info pxmodel = GoodsManagement.Instance.GetServiceItemModel(model.i_px_pk_bt.Value);
            if(pxmodel==null)
            {
                return null;
            }

            Dictionary<string, object> dic_data = new Dictionary<string, object>();
            dic_data.Add("scode", WebSystemManager.Instance.getScode());
            dic_data.Add("v_name", model.v_name);
            // The three DateTime fields are sent as long timestamps and must be non-null for the
            // same reason, while i_kx_time is sent unconverted.
            dic_data.Add("d_kf_time", HttpRequestManager.DateTimeToLongTimeStamp(model.t_kf_time.Value));
            dic_data.Add("s_left_leave_time", HttpRequestManager.DateTimeToLongTimeStamp(model.t_time_bt.Value));
            dic_data.Add("s_zt_time", HttpRequestManager.DateTimeToLongTimeStamp(model.t_time_zt.Value));
            dic_data.Add("d_kx_time", model.i_kx_time);
            // The service item's v_no is sent as i_from_no, not the item's key.
            dic_data.Add("i_from_no", pxmodel.v_no);
            dic_data.Add("s_operator", param.jlModel.i_operator_pk);
            dic_data.Add("s_operator_name", param.jlModel.v_operator_name);

            //转为Json字符串传递
            var response = QuaviNex.Common.JsonHelper.ToJson(dic_data);
           
            return response;

        }

        /// <summary>
        /// 更新房间计费规则数据
        /// </summary>
        /// <param name="param"></param> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateRoomRuleDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            string jsonStr = param.jsonParam;
            // The endpoint is the configured protocol plus the configured address plus the fixed
            // path "updateServerRoomRule.do".
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "updateServerRoomRule.do";

            LogHelper.WriteDebugLog(typeof(APIUpdateRoomRule), "更新房间计费规则，请求地址：" + url + "，请求参数：" + jsonStr);

            //更新房间计费规则
            String response = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(APIUpdateRoomRule), "更新房间计费规则，请求地址：" + url + "，返回数据：" + response);

            #region 客户端居间模式，处理响应数据

            Dictionary<string, object> response_dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(response);

            // An empty or unparsable response stops here, so parseResponseData is not called for
            // it.
            if (response_dic == null || response_dic.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(response, param);

            string code = WebSystemManager.getDicValue(response_dic, "code");

            // The code is compared as the string "1", so any other value, including a missing
            // code, goes to the failure log.
            if (code == "1")
            {
                //返回该响应数据的业务请求参数
                parseAddDataResult(WebSystemManager.getDicValue(response_dic, "result"));
            }
            else
            {
                string msg = WebSystemManager.getDicValue(response_dic, "msg");
                LogHelper.WriteDebugLog(typeof(APIUpdateRoomRule), "更新房间计费规则失败，返回码：" + code + "，返回信息：" + msg);
            }

            #endregion

        }


         

        /// <summary>
        /// 更新房间计算规则解析返回数据
        /// </summary>
        /// <param name="dataString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseAddDataResult(string dataString)
        {
            VersionParam data=QuaviNex.Common.JsonHelper.FromJson<VersionParam>(dataString);
            // The returned no is used as the rule name for the lookup.
            var model=GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomConsumeRuleModelByName(data.no);
            if(model!=null)
            {
                // The version arrives as a string and is turned into an int with
                // ConvertStringToInt before the rule is saved.
                model.i_version =data.version.ConvertStringToInt();
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomConsumeRule(model);
            }
        }

        #endregion

    }
}

/*
 * Sends one room consumption rule from a pending upload record to a remote HTTP API, then writes
 * the version the server returns back into the local rule. AddRoomRule wraps the record in an
 * HttpRequestParam and asks getAddRoomRuleParam for a JSON body built from the local rule and its
 * service item. If no body can be built, the record is deleted. Otherwise
 * AddRoomRuleDataThreadMethod posts the body and checks the response code. On success,
 * parseAddDataResult finds the rule by the returned number and saves the returned version.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.Common;
using QuaviNex.Log;
using QuaviNex.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using BaseDataManagement = GarviTro.BLL.BaseDataManagement;
using GoodsManagement = GarviTro.BLL.GoodsManagement;
using WebUploadRecordManagement = GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.RoomRuleManager
{
    /// <summary>
    /// 新增房间消费规则接口
    /// </summary>
    public class APIAddRoomRule
    {
        #region 执行新增房间规则接口
        /// <summary>
        /// 执行新增房间规则接口
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AddRoomRule(web_sjscjl jlModel)
        {
            // A null record returns at once, so nothing is sent or deleted.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;

            // The result is null when the rule named by the record or the rule's service item is
            // not found locally.
            param.jsonParam = getAddRoomRuleParam(param);

            if (param.jsonParam != null)
            {
                // This is a direct call, so the HTTP request runs on the current thread.
                AddRoomRuleDataThreadMethod(param);
            }
            else
            {
                //无法生成请求参数，则直接删除请求记录
                WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        #endregion

        #region 房间规则接口参数生成
        /// <summary>
        /// 房间规则接口参数生成
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string getAddRoomRuleParam(HttpRequestParam param)
        {
            base_room_consume_rule room_rule = null;

            base_server_item_info item_info = null;

            if (param == null || param.jlModel == null)
            {
                return null;
            }

            // The record's v_info holds the rule name used for the lookup.
            room_rule = BaseDataManagement.RoomInfoManager.Instance.GetRoomConsumeRuleModelByName(param.jlModel.v_info);

            if (room_rule == null)
            {
                return null;
            }

            // i_px_pk_bt must have a value, because .Value on an empty nullable throws
            // InvalidOperationException.
            item_info = GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(room_rule.i_px_pk_bt.Value);

            if (item_info == null)
            {
                return null;
            }

            Dictionary<string, object> dic = null;

            //存储到Dictionary里面
            dic = new Dictionary<string, object>();

            //校园平台商户
            dic.Add(APIValueManagement.API_NAME_NAME_SCODE, WebSystemManager.Instance.getScode());

            //规则名称
            dic.Add(APIValueManagement.API_NAME_VALUE_ROOM_RULE, room_rule.v_name);

            //规则中的时间字段转换为时间戳
            dic.Add(APIValueManagement.API_NAME_VALUE_KF_TIME, HttpRequestManager.DateTimeToLongTimeStamp(room_rule.t_kf_time.Value));

            dic.Add(APIValueManagement.API_NAME_VALUE_TIME_BT, HttpRequestManager.DateTimeToLongTimeStamp(room_rule.t_time_bt.Value));

            dic.Add(APIValueManagement.API_NAME_VALUE_TIME_ZT, HttpRequestManager.DateTimeToLongTimeStamp(room_rule.t_time_zt.Value));

            // i_kx_time is sent unchanged, not converted to a timestamp.
            dic.Add(APIValueManagement.API_NAME_VALUE_KX_TIME, room_rule.i_kx_time);

            //记录项目的类型代码
            dic.Add(APIValueManagement.API_NAME_VALUE_ITEM_TYPE, item_info.v_no);

            //记录操作者的编号
            dic.Add(APIValueManagement.API_NAME_VALUE_OPERATOR_NO, param.jlModel.i_operator_pk);

            //记录操作者的姓名
            dic.Add(APIValueManagement.API_NAME_VALUE_OPERATOR_NAME, param.jlModel.v_operator_name);

            string jsonParam = null;

            if (dic != null)
            {
                jsonParam = JsonHelper.ToJson(dic);
            }

            return jsonParam;
        }
        #endregion

        #region 房间规则接口数据请求
        /// <summary>
        /// 房间规则接口数据请求
        /// </summary>
        /// <param name="param"></param>
        public static void AddRoomRuleDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            string jsonParam = param.jsonParam;

            //请求地址
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + NetWorkRequestManagement.InterfaceManager.InterfaceDefinition.API_1.URL_ROOM_RULE_MANAGEMENT;

            LogHelper.WriteDebugLog(typeof(APIAddRoomRule), "房间规则接口 url[" + url + "] 请求参数[" + jsonParam + "]");

            //执行HTTP请求
            string dataString = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(APIAddRoomRule), "房间规则接口 url[" + url + "] 返回结果[" + dataString + "]");

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(dataString);

            // An empty response, or one that does not parse to a dictionary, ends here after the
            // log line, and the record is not deleted.
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            // The full raw response is handed over before the code is checked, so this runs for
            // failed codes as well as successful ones.
            WebSystemManager.Instance.parseResponseData(dataString, param);

            string code = WebSystemManager.getDicValue(dic, (string)APIValueManagement.API_NAME_VALUE_CODE);

            // Only the OK code goes on to parse the data field. Any other code is logged together
            // with its result text.
            if (code == APIValueManagement.API_NAME_VALUE_CODE_OK)
            {
                parseAddDataResult(WebSystemManager.getDicValue(dic, (string)APIValueManagement.API_NAME_VALUE_RESPONSE_JSON_DATA));
                return;
            }

            string result = WebSystemManager.getDicValue(dic, (string)APIValueManagement.API_NAME_VALUE_RESULT);

            LogHelper.WriteDebugLog(typeof(APIAddRoomRule), "房间规则接口执行失败 code[" + code + "] 结果[" + result + "]");
        }
        #endregion

        #region 房间规则接口解析
        /// <summary>
        /// 房间规则接口解析
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseAddDataResult(string dataString)
        {
            // The data field is expected to be JSON carrying the rule number and version.
            ParamManager.ResultParam.VersionParam result = JsonHelper.FromJson<ParamManager.ResultParam.VersionParam>(dataString);

            //查询本地档案
            base_room_consume_rule userModel = BaseDataManagement.RoomInfoManager.Instance.GetRoomConsumeRuleModelByName(result.no);

            bool isNeedUpdate = userModel != null;

            // If no local rule matches, the returned version is dropped.
            if (isNeedUpdate)
            {
                //更新版本号
                userModel.i_version = result.version.ConvertStringToInt();

                //把请求成功的档案同步到本地
                BaseDataManagement.RoomInfoManager.Instance.UpdateRoomConsumeRule(userModel);
            }
        }
        #endregion
    }
}

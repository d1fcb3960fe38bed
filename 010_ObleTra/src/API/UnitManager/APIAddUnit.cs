/*
 * Sends a newly added goods unit to a remote HTTP API and stores the version the server returns.
 * AddUnit takes an upload record and builds a JSON body from the local unit whose number is in the
 * record's v_info. If that unit is missing, AddUnit deletes the record instead. WriteJsonParam
 * posts the body and passes the raw reply to WebSystemManager.parseResponseData. On code "0" it
 * hands the data field to ParseFromReturn, which finds the local unit by the returned no and saves
 * the new version; any other code is only logged.
 */
using System;
using System.Collections.Generic;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.UnitManager
{
    public class APIAddUnit
    {
        // 新增
        public static void AddUnit(GarviTro.web_sjscjl jlModel)
        {
            // 验证参数
            if (jlModel == null)
            {
                // A null record is ignored; nothing is sent or deleted.
                return;
            }
            HttpRequestParam requestParam = new HttpRequestParam();
            requestParam.jlModel = jlModel;
            requestParam.jsonParam = getJsonParam(requestParam);
            if (requestParam.jsonParam == null)
            {
                // The record refers to a unit that no longer exists locally, so the record is
                // removed rather than left to be sent again.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            // 提交
            WriteJsonParam(requestParam);
        }

        private static void WriteJsonParam(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            string json = param.jsonParam;
            string r_mohhost = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/unit/saveInfo";

            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            LogHelper.WriteDebugLog(thisType, "请求URL：" + r_mohhost + "，发送的JSON:" + json);
            string sJson = HttpRequestManager.HttpPostRequest(param, r_mohhost);
            LogHelper.WriteDebugLog(thisType, "请求URL：" + r_mohhost + "，返回的数据:" + sJson);

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(sJson);
            // An empty or unreadable reply stops here, before parseResponseData runs and before
            // any local update.
            if ((dic == null) || (dic.Count == 0))
            {
                return;
            }
            WebSystemManager.Instance.parseResponseData(sJson, param);

            string strCode = WebSystemManager.getDicValue(dic, "code");
            // Only the exact string "0" counts as success; any other code, including a missing
            // one, goes to the failure log.
            if (strCode == "0")
            {
                // 成功
                ParseFromReturn(WebSystemManager.getDicValue(dic, "data"));
                return;
            }

            // 失败
            string strInfo = WebSystemManager.getDicValue(dic, "msg");
            LogHelper.WriteDebugLog(thisType, "提交失败，code:" + strCode + "，msg:" + strInfo);
        }

        private static void ParseFromReturn(object o)
        {
            // The data field must arrive as a string that holds JSON with no and version, because
            // it is cast and then parsed a second time.
            VersionParam param = JsonHelper.FromJson<VersionParam>((string)o);
            // 根据 no 获取本地记录
            var m = GoodsManagement.Instance.GetGoodsUnitModelByNo(param.no);
            if (m == null)
            {
                return;
            }
            // 更新本地数据库
            m.i_version = param.version.ConvertStringToInt();
            GoodsManagement.Instance.UpdateGoodsUnit(m);
        }

        // 获取json参数
        private static string getJsonParam(object o)
        {
            // The record's v_info carries the unit number used for the lookup.
            var jlModel = ((HttpRequestParam)o).jlModel;
            // 数据
            var m = GoodsManagement.Instance.GetGoodsUnitModelByNo(jlModel.v_info);
            if (m == null)
            {
                return null;
            }
            Dictionary<string, object> jsonDic = new Dictionary<string, object>();
            // 操作人
            jsonDic.Add("operator", jlModel.i_operator_pk);
            jsonDic.Add("operator_name", jlModel.v_operator_name);
            jsonDic.Add("scode", WebSystemManager.Instance.getScode());
            jsonDic.Add("no", m.v_no);
            jsonDic.Add("name", m.v_name);
            jsonDic.Add("remark", m.v_remark);

            // 字典转Json字串
            string sJson = JsonHelper.ToJson(jsonDic);
            return sJson;
        }
    }
}

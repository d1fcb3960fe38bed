/*
 * Builds a JSON request body from the JSON held in a record's v_info and posts it to a
 * maintain-table HTTP endpoint. AppMaintainTable wraps the record in an HttpRequestParam, fills
 * its body from GetSetDML, then hands it to SetXZLx. SetXZLx parses the same v_info for lxString,
 * builds the URL, posts, and logs the reply. A caozuolx of "200" also needs an scode that resolves
 * to a room record; any other value sends only caozuolx and TableName.
 */
using System.Collections.Generic;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.APPManager
{
    public class APIAppMaintainTable
    {
        /// <summary>
        /// Returns without sending when the record is null or GetSetDML returns null; the HTTP
        /// outcome never reaches the caller.
        /// </summary>
        public static void AppMaintainTable(GarviTro.web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam hRequest = new HttpRequestParam();
            hRequest.jlModel = jlModel;
            // The body must be set before SetXZLx runs, because the whole HttpRequestParam is what
            // gets posted.
            hRequest.jsonParam = GetSetDML(jlModel);
            if (hRequest.jsonParam == null)
            {
                return;
            }

            SetXZLx(hRequest);
        }

        private static string GetSetDML(object oJlModel)
        {
            Dictionary<string, object> paramdic = JsonHelper.FromJson<Dictionary<string, object>>(((GarviTro.web_sjscjl)oJlModel).v_info);

            string caozuolx = WebSystemManager.getDicValue(paramdic, "caozuolx");

            Dictionary<string, object> dicValueTable = new Dictionary<string, object>();

            // Any other caozuolx, including empty, skips the room lookup; for example "100" yields
            // a body with only caozuolx and TableName.
            if (string.IsNullOrEmpty(caozuolx) || caozuolx != "200")
            {
                dicValueTable.Add("caozuolx", caozuolx);
                dicValueTable.Add("TableName", WebSystemManager.getDicValue(paramdic, "TableName"));
                return JsonHelper.ToJson(dicValueTable);
            }

            string scode = WebSystemManager.getDicValue(paramdic, "scode");
            string forscode = WebSystemManager.getDicValue(paramdic, "forscode");

            // For "200", a missing scode returns null, as does one with no room record below, so
            // nothing is sent.
            if (string.IsNullOrEmpty(scode))
            {
                return null;
            }


            GarviTro.base_room_Info roominfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByNo(scode);

            if (roominfo == null)
            {
                return null;
            }

            dicValueTable.Add("caozuolx", caozuolx);
            dicValueTable.Add("TableName", WebSystemManager.getDicValue(paramdic, "TableName"));

            Dictionary<string, object> maintainmap = new Dictionary<string, object>();
            maintainmap.Add("scode", scode);
            maintainmap.Add("v_name", roominfo.v_name);
            maintainmap.Add("forscode", forscode);


            // TableValue nests scode, the room's v_name and forscode, which is passed through even
            // if empty.
            dicValueTable.Add("TableValue", maintainmap);
            string jsonStr = JsonHelper.ToJson(dicValueTable);
            return jsonStr;


        }

        private static void SetXZLx(object xhttpRequest)
        {
            Dictionary<string, object> jsonMap = JsonHelper.FromJson<Dictionary<string, object>>(((HttpRequestParam)xhttpRequest).jlModel.v_info);

            string lxString = WebSystemManager.getDicValue(jsonMap, "lxString");

            string jsonParam = ((HttpRequestParam)xhttpRequest).jsonParam;

            // The lx query value comes from lxString in v_info, while the path scode comes from
            // WebSystemManager rather than the record.
            string url = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/maintaintable/"
                + WebSystemManager.Instance.getScode()
                + "?lx=" + lxString;

            LogHelper.WriteDebugLog(typeof(APIAppMaintainTable), "apiPath:" + url + " 参数:" + jsonParam);
            string result = HttpRequestManager.HttpPostRequest(((HttpRequestParam)xhttpRequest), url);
            LogHelper.WriteDebugLog(typeof(APIAppMaintainTable), "apiPath:" + url + " 返回:" + result);

            Dictionary<string, object> jsonMapRS = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // An empty or unparsed reply ends the call with no log of failure.
            if (jsonMapRS == null || jsonMapRS.Count == 0)
            {
                return;
            }

            string rsCode = WebSystemManager.getDicValue(jsonMapRS, "serviceCode");

            // A non-"200" serviceCode is only logged; nothing is retried or thrown.
            if (rsCode != "200")//请求成功也要判断
            {
                string serviceMsg = WebSystemManager.getDicValue(jsonMapRS, "serviceMsg");
                LogHelper.WriteDebugLog(typeof(APIAppMaintainTable), "返回错误:" + rsCode + " :" + serviceMsg);
                return;
            }
        }



    }
}

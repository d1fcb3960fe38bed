/*
 * Builds a JSON payload from a record's v_info text and posts it to a remote HTTP API, logging the
 * exchange. AppCombineTable is the entry point. JsonUtility parses v_info and returns either a
 * short payload or one that also lists the rooms named in tablenos; a null payload stops the flow.
 * HttpRequestService then parses v_info again for the command type, builds the URL, posts the
 * HttpRequestParam and logs the reply's ret and msg unless ret equals the success constant.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarviTro.BLL.BaseDataManagement;
using  GarviTro;
using QuaviNex.Log;
using JalneLio;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.APPManager
{
    public class APIAppCombineTable
    {
        /// <summary>
        /// A null record sends nothing.
        /// </summary>
        public static void AppCombineTable(web_sjscjl jlModel)
        {
            if(jlModel==null)
            {
                return;
            }

            // The param carries both the source record and the payload, because HttpRequestService
            // reads v_info from jlModel and the request body from jsonParam.
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;

            param.jsonParam = JsonUtility(jlModel);
            // Null means JsonUtility found no table list or no rooms, so no request is sent.
            if (param.jsonParam == null)
                return;

            HttpRequestService(param);

        }


        /// <summary>
        /// The cast below requires o to be a web_sjscjl; any other type throws
        /// InvalidCastException.
        /// </summary>
        private static string JsonUtility(object o)
        {

            String JsonResponse;
            web_sjscjl jlModel = (web_sjscjl)o;
            string strData = jlModel.v_info;

            Dictionary<string, object> dic =
                QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(strData);

            string tableNo = WebSystemManager.getDicValue(dic, StaticAPIClass.Common_tableno);

            Dictionary<string, object> dicJson = new Dictionary<string, object>();

            // When tableno is empty or differs from the Common_success constant, only tableno and
            // newtableno are sent, and no room lookup happens.
            if (string.IsNullOrEmpty(tableNo) || tableNo != StaticAPIClass.Common_success)
            {
                dicJson.Add(StaticAPIClass.Common_tableno, tableNo);
                dicJson.Add(StaticAPIClass.Common_newtableno, WebSystemManager.getDicValue(dic, StaticAPIClass.Common_newtableno));

                JsonResponse = QuaviNex.Common.JsonHelper.ToJson(dicJson);
                return JsonResponse;
            }

            // This branch sends the same two keys plus an oldtablelist built from the
            // comma-separated table numbers.
            string strTablenos = WebSystemManager.getDicValue(dic, StaticAPIClass.Common_tablenos);
            if (string.IsNullOrEmpty(strTablenos))
                return null;

            string[] strCurNos = strTablenos.Split(',');
            if (strCurNos.Length == 0)
                return null;

            dicJson.Add(StaticAPIClass.Common_tableno, tableNo);
            dicJson.Add(StaticAPIClass.Common_newtableno, WebSystemManager.getDicValue(dic, StaticAPIClass.Common_newtableno));

            // Every room's info is loaded once, and each table number is matched against it in
            // memory.
            GarviTro.BLL.BaseDataManagement.RoomInfoManager bllRoomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance;
            List<base_room_Info> roomInfoModelList = bllRoomInfo.GetRoomInfoModelList();
            if (roomInfoModelList == null || roomInfoModelList.Count == 0)
                return null;

            List<Dictionary<string, object>> lstDic = new List<Dictionary<string, object>>();

            // For example, tablenos "A1,B2,C3" where only A1 and C3 exist yields two entries, in
            // that order; unmatched numbers are skipped silently.
            for (int i = 0; i < strCurNos.Length; i++)
            {
                // Takes the first room whose v_no matches, so a number repeated in tablenos adds
                // the same room twice.
                base_room_Info m = roomInfoModelList.FirstOrDefault(r => r.v_no == strCurNos[i]);
                if (m == null)
                    continue;

                Dictionary<string, object> temp = new Dictionary<string, object>();
                temp.Add(StaticAPIClass.Common_curtableno, m.v_no);
                temp.Add(StaticAPIClass.Common_curtablename, m.v_name);
                temp.Add(StaticAPIClass.Common_i_op_status, m.i_op_status);
                temp.Add(StaticAPIClass.Common_i_op_type, m.i_op_type);
                temp.Add(StaticAPIClass.Common_curglno, m.v_gl_no);

                lstDic.Add(temp);
            }
            dicJson.Add(StaticAPIClass.Common_oldtablelist, lstDic);

            JsonResponse = QuaviNex.Common.JsonHelper.ToJson(dicJson);
            return JsonResponse;
        }

        private static void HttpRequestService(object o)
        {

            Dictionary<string, object> dic =
               QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(((HttpRequestParam)o).jlModel.v_info);

            string cmdtype = WebSystemManager.getDicValue(dic, StaticAPIClass.api_cmdtype);
            string jsonParam = ((HttpRequestParam)o).jsonParam;
            // The URL is protocol, address, separator, scode, separator, then the cmdtype read
            // from v_info.
            string webUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                    + StaticAPIClass.URLSplit + WebSystemManager.Instance.getScode() + StaticAPIClass.URLSplit+ cmdtype;

           LogHelper.WriteDebugLog(typeof(APIAppCombineTable),
                   StaticAPIClass.log_ApiPostJsonData + webUrl + StaticAPIClass.log_charPara + jsonParam);
            string strMes = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, webUrl);
            LogHelper.WriteDebugLog(typeof(APIAppCombineTable),
                   StaticAPIClass.log_ApiPostJsonData + webUrl + StaticAPIClass.log_ApiRetRetString + strMes);
            Dictionary<string, object> dicRet =
                   QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(strMes);

            // An empty or unparsed reply ends the call without logging a result.
            if (dicRet == null || dicRet.Count == 0)
                return;

            string ret = WebSystemManager.getDicValue(dicRet, StaticAPIClass.Common_ret);
            // Only a non-success ret gets its ret and msg written to the debug log.
            if (ret == StaticAPIClass.Common_success)
                return;

            string message = WebSystemManager.getDicValue(dicRet, StaticAPIClass.Common_msg);
            LogHelper.WriteDebugLog(typeof(APIAppCombineTable), StaticAPIClass.log_Ret + ret
                    + StaticAPIClass.log_ImportMessage + message);

        }
    }
}

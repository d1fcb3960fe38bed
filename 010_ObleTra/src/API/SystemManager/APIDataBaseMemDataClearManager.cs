/*
 * Builds a member-data clear request from an upload record's stored JSON and sends it through
 * APIDataBaseClearManager.parseResposeinfo. The local record is deleted instead only when that
 * JSON does not parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using ObleTra.EvsaNo;
using ObleTra.Common;

namespace ObleTra.API.SystemManager
{
    public partial class APIDataBaseMemDataClearManager
    {

        /// <summary>
        /// 删除数据库数据
        /// </summary>
        /// <returns></returns>
        public static void DataBaseMemDataClearManager(web_sjscjl jlModel)
        {
            
            HttpRequestParam Param;

            Param = new HttpRequestParam();

            if (jlModel == null)
            {
                return;
            }

            Param.jlModel = jlModel;

            Param.jsonParam = getDataBaseClearParam(Param);

            if (Param.jsonParam != null)
            {
                APIDataBaseClearManager.parseResposeinfo(Param);
                return;
            }

            //进行数据删除

            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);

            return;

        }

        private static string getDataBaseClearParam(object o)
        {
            HttpRequestParam Param;

            Param = (HttpRequestParam)o;

            Dictionary<string, object> dicParam;

            dicParam = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(Param.jlModel.v_info);

            if (dicParam == null)
            {
                return null;
            }

            // v_info must not already contain scode, sign or memberInfos, since Add throws on a
            // duplicate key.
            dicParam.Add("scode", WebSystemManager.Instance.getScode());
            dicParam.Add("sign", "");

            List<string> memberInfos = new List<string>();
            // memberInfos is always the single entry "0", whatever v_info holds.
            memberInfos.Add("0");

            // clearType is required. For type "1", the startTime and endTime strings are parsed as
            // dates and replaced by long timestamps from DateTimeToLongTimeStamp.
            if (dicParam["clearType"].ToString() == "1")
            {
                dicParam["startTime"] = HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Parse(dicParam["startTime"].ToString()));
                dicParam["endTime"] = HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Parse(dicParam["endTime"].ToString()));
            }

            dicParam.Add("memberInfos", memberInfos.ToArray());

            return (string)QuaviNex.Common.JsonHelper.ToJson(dicParam);
        }
    }
}

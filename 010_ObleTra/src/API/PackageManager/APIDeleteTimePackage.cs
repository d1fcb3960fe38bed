/*
 * Sends a delete request for one stored record to the server's "/packages" endpoint, or deletes
 * the record locally when no JSON body is produced. DeleteTimePackage wraps the record in an
 * HttpRequestParam, fills its jsonParam through get_urlParameter, then passes it to
 * request_callBack_action, which posts it, logs the request and response, and hands a non-empty
 * response to WebSystemManager.parseResponseData. The same HttpRequestParam carries the record and
 * its JSON between these steps, so jsonParam must be set before the post.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using QuaviNex.Common;
using QuaviNex.Log;

using ObleTra.Common;
using ObleTra.EvsaNo;

using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.PackageManager
{
    public class APIDeleteTimePackage
    {
        #region 설비-패키지 삭제 요청을 서버로 전송한다.
        public static void DeleteTimePackage(GarviTro.web_sjscjl jlModel)
        {
            // A null record returns without any request and without any local deletion.
            if (jlModel == null)
                return;

            HttpRequestParam request = new HttpRequestParam();
            request.jlModel = jlModel;
            request.jsonParam = get_urlParameter(request);

            if (request.jsonParam != null)
            {
                request_callBack_action(request);
            }
            else
            {
                // Reached only when serialization returned null; the record is then removed
                // locally by its pk instead of being sent.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }
        #endregion

        #region private
        #region request
        static string get_urlParameter(object param)
        {
            GarviTro.web_sjscjl jlModel = ((HttpRequestParam)param).jlModel;
            Dictionary<string, object> mParam = new Dictionary<string, object>();

            mParam.Add("OperatorPK", jlModel.i_operator_pk);
            mParam.Add("OperatorName", jlModel.v_operator_name);
            mParam.Add("ClientSCode", WebSystemManager.Instance.getScode());

            List<string> plist = new List<string>();
            //레코드
            {
                // The list holds exactly one entry, the record's v_info, so InDoubtfulLogPackages
                // is always a one-element array.
                plist.Add(jlModel.v_info);
            }

            Array iplist = plist.ToArray();
            mParam.Add("InDoubtfulLogPackages", iplist);

            return JsonHelper.ToJson(mParam);
        }

        static void request_callBack_action(object param)
        {
            #region 설비->서버 Json으로 장비의 의심로그 전송
            HttpRequestParam result_param = (HttpRequestParam)param;
            string jsonParam = result_param.jsonParam;

            string url = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, "/packages");

            LogHelper.WriteDebugLog(typeof(ObleTra.API.PackageManager.APIDeleteTimePackage), string.Concat("RequestUrl >> ", url, " RequestParam >> ", jsonParam));

            // The whole param object is passed, not just jsonParam, so the record travels with the
            // request.
            string responseData = HttpRequestManager.HttpPostRequest(result_param, url);

            LogHelper.WriteDebugLog(typeof(ObleTra.API.PackageManager.APIDeleteTimePackage), string.Concat("RequestUrl >> ", url, " ResponseValue >> ", responseData));

            Dictionary<string, object> dicValue = JsonHelper.FromJson<Dictionary<string, object>>(responseData);

            // A null or empty parsed response ends here, skipping parseResponseData and the GeCode
            // check.
            if (dicValue == null || dicValue.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(responseData, result_param);

            string geCode = WebSystemManager.getDicValue(dicValue, (string)"GeCode");

            // GeCode "0" returns quietly; any other value falls through to log GeCode and GeMsg.
            if (geCode == "0")
            {
                return;
            }

            string geMsg = WebSystemManager.getDicValue(dicValue, (string)"GeMsg");

            LogHelper.WriteDebugLog(typeof(ObleTra.API.PackageManager.APIDeleteTimePackage), string.Concat("GeCode >> ", geCode, " GeMsg >> ", geMsg));
            #endregion
        }
        #endregion
        #endregion
    }
}

/*
 * Sends a delete request for one duty record to the remote sync API. DeleteDuty wraps the record
 * in an HttpRequestParam and has CreatJson build the JSON body from the operator fields, the scode
 * and the record's v_info. DoDelete then posts that parameter, logs the request and the reply, and
 * hands any non-empty reply to WebSystemManager for parsing. If CreatJson yields no JSON, the
 * local record is removed by its pk instead and nothing is posted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using GPEvsaNo = GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager;
using QuaviNex.Log;
using QuaviNex.Common;

namespace ObleTra.API.DutyManager
{
    public class APIDeleteDuty
    {
        #region 删除交履人员接口对应的方法
        /// <summary>
        /// 删除交履人员接口对应的方法
        /// </summary>
        /// <param name="jlModel">交履人员信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteDuty(web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // The JSON is kept on param because DoDelete reads jsonParam from this same object for
            // its log line.
            param.jsonParam = CreatJson(param);
            if (param.jsonParam == null)
            {
                GPEvsaNo.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            DoDelete(param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DoDelete(object o)
        {
            // The argument is typed as object, so anything other than an HttpRequestParam throws
            // InvalidCastException here.
            HttpRequestParam p = (HttpRequestParam)o;
            string jsonParam = p.jsonParam;

            string v_address = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + @"/api/syncWebsite/synDelById";
            LogHelper.WriteDebugLog(typeof(APIDeleteDuty), string.Format(@"check v_address:{0}; O:{1}", v_address, jsonParam));

            string http_response_result = HttpRequestManager.HttpPostRequest(p, v_address);

            LogHelper.WriteDebugLog(typeof(APIDeleteDuty), string.Format(@"check v_address:{0}; R:{1}", v_address, http_response_result));

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(http_response_result);

            // A null or empty reply ends here, so parseResponseData only sees replies that
            // deserialised to at least one key.
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(http_response_result, p);

            string v_responsecode = WebSystemManager.getDicValue(dic, @"v_responsecode");

            // The code is compared as text, and any value other than "200" falls through to the
            // log below.
            if (v_responsecode == "200")
            {
                return;
            }

            string message = WebSystemManager.getDicValue(dic, @"message");
            LogHelper.WriteDebugLog(typeof(APIDeleteDuty), string.Format(@"check v_responsecode:{0}; message:{1}", v_responsecode, message));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CreatJson(object o)
        {
            HttpRequestParam p = (HttpRequestParam)o;

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add(@"i_operator_pk", p.jlModel.i_operator_pk);
            dic.Add(@"v_operator_name", p.jlModel.v_operator_name);
            dic.Add(@"v_scode", WebSystemManager.Instance.getScode());

            List<string> photos = new List<string>();

            // photo is always a one-element array holding v_info, even when v_info is null or
            // empty.
            photos.Add(p.jlModel.v_info);

            dic.Add(@"photo", photos.ToArray());

            string jsonData = JsonHelper.ToJson(dic);
            return jsonData;
        }

        #endregion
    }
}

/*
 * Asks a remote HTTP API to delete one upload record, identified by its v_info. DeleteUnit stores
 * the record in an HttpRequestParam and builds the JSON body. When the body comes back null, it
 * deletes the local record and sends nothing. Otherwise ExecAPI posts the body, logs the request
 * and response, and passes any non-empty reply to parseResponseData. It then logs the error code
 * and message when errno is not the success value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;
using ObleTra.EvsaNo;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Log;
using QuaviNex.Common;

namespace ObleTra.API.UnitManager
{
    public class APIDeleteUnit
    {
        /// <summary>
        /// 删除单元
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteUnit(web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;

            //封装执行参数
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            // jlModel must be assigned first because CreatePostJsonString reads the record back
            // out of the param.
            httpRequestParam.jsonParam = CreatePostJsonString(httpRequestParam);

            // A null body means no request can be made, so the local record is deleted by pk
            // instead of being left pending.
            if (httpRequestParam.jsonParam == null)
            {
                //无法组建请求数据，删除本地记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            //执行
            ExecAPI(httpRequestParam);
        }

        /// <summary>
        /// 组建POST请求数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string CreatePostJsonString(Object o)
        {
            List<string> deleteIds = new List<string>();
            // Only one id is sent: the record's v_info, as a one-element array under the
            // delete-ids key.
            deleteIds.Add(((HttpRequestParam)o).jlModel.v_info);

            Dictionary<string, Object> formDic = new Dictionary<string, object>();
            formDic.Add(RCSDApiParams.SJSCJL_BELONG_OPERATOR, ((HttpRequestParam)o).jlModel.i_operator_pk);
            formDic.Add(RCSDApiParams.SJSCJL_OPERATOR_NAME, ((HttpRequestParam)o).jlModel.v_operator_name);
            formDic.Add(RCSDApiParams.API_SCODE, WebSystemManager.Instance.getScode());
            formDic.Add(RCSDApiParams.SJSCJL_DELETE_IDS, deleteIds.ToArray());

            //获取参数json
            string jsonParam = JsonHelper.ToJson(formDic);

            return jsonParam;
        }

        /// <summary>
        /// API请求和解析
        /// </summary>
        /// <param name="o"></param>
        private static void ExecAPI(Object o)
        {
            var jsonParam = ((HttpRequestParam)o).jsonParam;

            //组织额外参数
            string api_suffix = RCSDApiParams.API_ADDRESS_UPDATE_SJSC;

            //组装完整请求URL
            string apiUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + api_suffix;
            LogHelper.WriteDebugLog(typeof(APIDeleteUnit), "Http请求地址:" + apiUrl + " 请求数据:" + jsonParam);

            //执行POST请求
            string response = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, apiUrl);
            LogHelper.WriteDebugLog(typeof(APIDeleteUnit), "Http请求地址:" + apiUrl + " 响应数据:" + response);

            //解析返回数据
            Dictionary<string, Object> responseDic = JsonHelper.FromJson<Dictionary<string, Object>>(response);

            // A null or empty reply ends the call silently, without parsing or error logging.
            if (responseDic == null || responseDic.Count == 0)
                return;

            WebSystemManager.Instance.parseResponseData(response, (HttpRequestParam)o);

            // errno is compared as a string, so a success code returned as a different value or
            // type counts as failure.
            string errno = WebSystemManager.getDicValue(responseDic, RCSDApiParams.API_RERURN_ERRNO);
            if (errno == RCSDApiParams.API_RETURN_SUCCESS)
                return;

            // Failure is only logged; nothing here retries, throws or changes the local record.
            var error = WebSystemManager.getDicValue(responseDic, RCSDApiParams.API_RERURN_MESSAGE);
            LogHelper.WriteDebugLog(typeof(APIDeleteUnit), "删除单元失败，错误码:" + errno + " 原因:" + error);
        }

    }
}

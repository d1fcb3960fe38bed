/*
 * Sends one goods unit to the MES endpoint "/v2/tech/units" and saves the version number the reply
 * returns. UpdateUnit has createParam build the JSON body from the unit found by the record's
 * v_info, then posts it. When the result code is "0", it hands the reply data to
 * result_info_updateByNoAPI, which finds the unit again and stores the new version. If the unit
 * cannot be found, the upload record is deleted and no request is sent.
 */
using System.Collections.Generic;
using System.Web;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.UnitManager
{
    /// <summary>
    /// 同步单位类
    /// </summary>
    public class APIUpdateUnit
    {
        #region 向Mes同步单位信息 +static void UpdateUnit(web_sjscjl jlModel)
        /// <summary>
        /// 向Mes同步单位信息
        /// </summary>
        /// <param name="jlModel"></param>
        /// <returns></returns>
        public static void UpdateUnit(GarviTro.web_sjscjl jlModel)
        {
            // A null record is ignored, and nothing is logged or deleted.
            if (jlModel != null)
            {
                #region HttpRequestParam
                var httpParam = new HttpRequestParam();
                httpParam.jlModel = jlModel;
                httpParam.jsonParam = createParam(httpParam);
                // A null body means createParam found no unit for jlModel.v_info. The upload
                // record keyed by jlModel.pk is removed and the method returns before any request
                // is made.
                if (httpParam.jsonParam == null)
                {
                    var Result = WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                    return;
                }
                #endregion

                var jsonParam = httpParam.jsonParam;
                var url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/v2/tech/units";
                LogHelper.WriteDebugLog(typeof(APIUpdateUnit), "请求地址：" + url + "，请求参数：" + jsonParam);

                var response = HttpRequestManager.HttpPostRequest(httpParam, url);
                LogHelper.WriteDebugLog(typeof(APIUpdateUnit), "请求地址：" + url + "，应答结果：" + response);

                //应答后处理
                var dicResult = JsonHelper.FromJson<Dictionary<string, object>>(response);
                // An empty or unparsable reply skips both parseResponseData and the result-code
                // check.
                if (dicResult != null && dicResult.Count > 0)
                {
                    WebSystemManager.Instance.parseResponseData(response, httpParam);

                    //返回结果
                    var result_info_code = WebSystemManager.getDicValue(dicResult, ResultParam_DataTransfer.RESULT_INFO_CODE);
                    var result_info_detail = WebSystemManager.getDicValue(dicResult, ResultParam_DataTransfer.RESULT_INFO_DETAIL);

                    // Only the exact string "0" counts as success. Any other code is logged with
                    // its detail, and the unit's version is left unchanged.
                    if (result_info_code == "0")
                    {
                        result_info_updateByNoAPI(WebSystemManager.getDicValue(dicResult, ResultParam_DataTransfer.RESULT_INFO_DATA));
                    }
                    else
                    {
                        LogHelper.WriteDebugLog(typeof(APIUpdateUnit), "同步单位失败，错误码：" + result_info_code + "，错误信息：" + result_info_detail);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 同步单位请求创建
        /// </summary>
        /// <returns></returns>
        private static string createParam(object o)
        {
            #region 参数组装
            // The cast uses as, so the caller must pass an HttpRequestParam whose jlModel is
            // already set, as UpdateUnit does before calling.
            var httpParam = o as HttpRequestParam;

            var filter = httpParam.jlModel;

            // The record's v_info is the unit number used for the lookup.
            var tempModel = GoodsManagement.Instance.GetGoodsUnitModelByNo(filter.v_info);

            if (tempModel == null) return null;
            // The body holds the operator pk and name from the record, the scode, and the unit's
            // current no, name and remark.
            return JsonHelper.ToJson(new Dictionary<string, object>()
                {
                    {ParamParam_DataTransfer.OPERATOR_PK, filter.i_operator_pk},
                    {ParamParam_DataTransfer.OPERATOR_NAME, filter.v_operator_name},
                    {ParamParam_DataTransfer.SCODE, WebSystemManager.Instance.getScode()},
                    {ParamParam_DataTransfer.NO, tempModel.v_no},
                    {ParamParam_DataTransfer.NAME, tempModel.v_name},
                    {ParamParam_DataTransfer.REMARK, tempModel.v_remark}
                });
            #endregion

        }

        #region 应答后自定义处理 +void result_info_updateByNoAPI(object aa)
        /// <summary>
        /// 应答后自定义处理
        /// </summary>
        /// <param name="aa"></param>
        /// <returns></returns>
        private static void result_info_updateByNoAPI(object aa)
        {
            #region 参数解析
            // The reply's data field is cast to string and parsed as a VersionParam that carries
            // the unit no and its new version.
            var resultParam = JsonHelper.FromJson<VersionParam>((string)aa);
            #endregion

            // The unit is looked up by the number returned in the reply. If no unit matches, the
            // returned version is not saved.
            var tempModel = GoodsManagement.Instance.GetGoodsUnitModelByNo(resultParam.no);
            if (tempModel != null)
            {
                // The version string is turned into an int with ConvertStringToInt before the unit
                // is saved.
                tempModel.i_version = resultParam.version.ConvertStringToInt();
                GoodsManagement.Instance.UpdateGoodsUnit(tempModel);
            }


            return;
        }
        #endregion
    }
}

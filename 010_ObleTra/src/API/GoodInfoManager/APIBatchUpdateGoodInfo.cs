/*
 * Sends an upload record's JSON payload to the server's batch goods-update endpoint and writes the
 * returned versions into local goods rows. BatchUpdateGoodInfo puts the record and its v_info into
 * an HttpRequestParam, or deletes the record when there is no payload. The worker posts, logs both
 * directions, passes the response to parseResponseData, and on a success code hands the data field
 * to parseAddDataResult. Other codes are only logged.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;

using QuaviNex.Log;
using QuaviNex.Common;

using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using GarviTro.BLL.GoodsManagement;

using ObleTra.EvsaNo;

namespace ObleTra.API.GoodInfoManager
{
    public class APIBatchUpdateGoodInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
public static void BatchUpdateGoodInfo(web_sjscjl jlModel)
        {
            // A null record ends the call: nothing is sent and nothing is deleted.
            if (jlModel == null) {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = jlModel.v_info;
            if (param.jsonParam != null) {
                BatchUpdateGoodInfoDataThreadMethod(param);
            }
            else {
                // A record with no payload is removed instead of being sent.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }


        /// <summary>
        /// 批量更新商品信息的工作线程
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static void BatchUpdateGoodInfoDataThreadMethod(HttpRequestParam param)
        {
            if (param == null) {
                return;
            }

            var jsonParam = param.jsonParam;

            // 1: 准备请求服务器的查询条件
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/BatchUpdateGoodInfo";
            LogHelper.WriteDebugLog(typeof(APIBatchUpdateGoodInfo), "请求地址：" + url + "\r\n发送的请求数据\r\n" + jsonParam);

            string jsonResp = HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(APIBatchUpdateGoodInfo), "请求地址：" + url + "\r\n收到的响应数据\r\n" + jsonResp);

            Dictionary<string, object> apiParam;
            string apiRetCode;
            string apiRetInfo;

            apiParam = JsonHelper.FromJson<Dictionary<string, object>>(jsonResp);
            // An empty or unparseable response returns here, before parseResponseData runs, so no
            // goods row is touched.
            if (apiParam == null || apiParam.Count == 0) {
                return;
            }

            // This runs for every non-empty response, whatever its result code.
            WebSystemManager.Instance.parseResponseData(jsonResp, param);

            apiRetCode = WebSystemManager.getDicValue(apiParam, Tz.EvsaNo.Resource.Strings.API_RESULT_CODE);

            // Success means exact equality with the OK resource string. Any other code goes to the
            // log below.
            if (apiRetCode == Tz.EvsaNo.Resource.Strings.API_RESULT_OK) {
                parseAddDataResult(WebSystemManager.getDicValue(apiParam, Tz.EvsaNo.Resource.Strings.API_RESULT_DATA));
                return;
            }

            apiRetInfo = WebSystemManager.getDicValue(apiParam, Tz.EvsaNo.Resource.Strings.API_RESULT_INFO);
            LogHelper.WriteDebugLog(typeof(APIBatchUpdateGoodInfo), "API 执行错误 ,返回码：" + apiRetCode + " ,返回信息：" + apiRetInfo);
        }

        /// <summary>
        /// 解析添加数据的结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static void parseAddDataResult(string dataString)
        {
            List<VersionParam> vip;
            vip = JsonHelper.FromJson<List<VersionParam>>(dataString);

            foreach (var v in vip) {
                // 获取对应 no 的商品信息，更新版本后存数据库
                var goodsInfo = GoodsManagement.Instance.GetGoodsNoModel(v.no);
                // Numbers the server returns that have no local goods row are skipped.
                if (goodsInfo != null) {
                    // The version arrives as a string and is stored as an int, so "3" becomes 3
                    // before the row is saved.
                    goodsInfo.i_version = v.version.ConvertStringToInt();

                    GoodsManagement.Instance.UpdateGoods(goodsInfo);
                }

            }

        }

    }
}

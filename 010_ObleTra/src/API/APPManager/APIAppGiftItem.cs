using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// 赠送项目：把上传记录的内容发给APP接口
    /// </summary>
    public class APIAppGiftItem
    {
        /// <summary>
        /// 赠送项目
        /// </summary>
        /// <param name="jlModel">记录信息</param>
        public static void AppGiftItem(web_sjscjl jlModel)
        {
            PostRecord(jlModel, "gift_item", typeof(APIAppGiftItem), "赠送项目失败");
        }

        /// <summary>
        /// 把记录内容发到APP接口 /api/app/{apiName}，失败时按 failText 记日志（转账户也用它）
        /// </summary>
        internal static void PostRecord(web_sjscjl jlModel, string apiName, System.Type logType, string failText)
        {
            if (jlModel == null || string.IsNullOrEmpty(jlModel.v_info))
            {
                return;
            }
            HttpRequestParam reqInfo = new HttpRequestParam();
            reqInfo.jlModel = jlModel;
            reqInfo.jsonParam = jlModel.v_info;
            Dictionary<string, object> reqJsonDic = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);
            string userId = WebSystemManager.getDicValue(reqJsonDic, "userId");
            string strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/app/" + apiName + "?code=" + WebSystemManager.Instance.getScode() + "&userId=" + userId;

            LogHelper.WriteDebugLog(logType, "请求地址:" + strUrl + ",请求信息:" + reqInfo.jsonParam);
            string strResult = HttpRequestManager.HttpPostRequest(reqInfo, strUrl);
            LogHelper.WriteDebugLog(logType, "请求地址:" + strUrl + ",返回信息:" + strResult);

            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(strResult);
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }
            string strStatus = WebSystemManager.getDicValue(resultDic, "status");
            if (strStatus == "1001")
            {
                return;
            }
            LogHelper.WriteDebugLog(logType, failText + ",状态:" + strStatus + ",信息:" + WebSystemManager.getDicValue(resultDic, "message"));
        }
    }
}

/*
 * Asks the remote HTTP API for the record matching scode, no and placeNo, and hands back the raw
 * JSON reply. It first passes the three values as JSON to WebSystemManager.GetWebSjscj with the
 * arguments 143 and 1. It then sends a GET request and logs both the URL and the reply. A reply
 * counts as found only when its code field reads "1": result then gets the whole reply text and
 * the method returns true. Otherwise result is left unchanged and message holds the reason, taken
 * from the reply's message field when the reply parsed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using ObleTra.Common;

namespace ObleTra.API.APPBeAloneOrderInfoManager
{
    public class APPBeAloneOrderInfo
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetAppBeAloneOrderInfo(string scode, string no, string placeNo, ref string message, ref string result)
        {
            bool RecvResult = false;
            Dictionary<string, object> dic;
            string Api_data = null;
            Dictionary<string, object> resultDic = null;
            string RecvResultStr;
            string RecvResultApiInfo;

            #region 记录数据任务表
            dic = new Dictionary<string, object>();
            dic.Add("scode", scode);
            dic.Add("no", no);
            dic.Add("placeNo", placeNo);

            ///记录任务表
            WebSystemManager.Instance.GetWebSjscj(143, JsonHelper.ToJson(dic), 1);
            #endregion

            // The three values go into the data JSON unescaped, so scode A1, no 7 and placeNo P2
            // give data={"type":"14870","scode":"A1","no":"7","placeNo":"P2"} once each %22 is
            // read as a quote.
            Api_data = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
            + "/api?data={%22type%22:%2214870%22,%22scode%22:%22" + scode + "%22,%22no%22:%22" + no + "%22,%22placeNo%22:%22" + placeNo + "%22}";

            #region 调用接口
            // The body runs once, and each break skips to the return with RecvResult still false.
            do
            {
                LogHelper.WriteDebugLog(typeof(APPBeAloneOrderInfo), "请求：" + Api_data);

                RecvResultStr = HttpRequestManager.HttpGetRequest(Api_data);

                ///记录返回日志
                RecvResultApiInfo = "请求：" + Api_data + "||返回：" + RecvResultStr;
                LogHelper.WriteDebugLog(typeof(APPBeAloneOrderInfo), RecvResultApiInfo);

                ///请求返回异常
                if (RecvResultStr == null)
                {
                    message = "请求返回异常！";
                    break;
                }

                ///解析JSON
                resultDic = JsonHelper.FromJson<Dictionary<string, object>>(RecvResultStr);

                ///返回解析是否为空
                if (resultDic == null || resultDic.Count == 0)
                {
                    // An empty JSON object {} is rejected here in the same way as text that does
                    // not parse.
                    message = "通过API返回数据解析失败！";
                    LogHelper.WriteDebugLog(typeof(APPBeAloneOrderInfo), "未知返回类型" + (resultDic == null ? null : resultDic.ToString()) + "");
                    break;
                }

                ///返回执行结果
                string code = WebSystemManager.getDicValue(resultDic, "code");

                ///存在数据
                if (code == "1")
                {
                    RecvResult = true;
                    result = RecvResultStr;
                    break;
                }

                message = WebSystemManager.getDicValue(resultDic, "message");
                LogHelper.WriteDebugLog(typeof(APPBeAloneOrderInfo), "返回code：" + code + "，message：" + message);
            } while (false);
            #endregion

            return RecvResult;
        }
    }
}

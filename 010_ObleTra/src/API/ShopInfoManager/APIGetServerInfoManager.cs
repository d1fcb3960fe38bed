/*
 * Looks up a server's address by name through a remote HTTP API. It builds a JSON body asking for
 * the "ServerInfo" group, attaches a record from WebSystemManager.Instance.GetWebSjscj, posts to
 * the getServerInfo action, and logs both the request and the response. The reply is parsed into a
 * dictionary. An empty reply or a respCode other than "0" sets message and returns "". Otherwise
 * the "data" array is scanned for the entry whose ServerName matches, and its ServerIp is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.ShopInfoManager
{
    public class APIGetServerInfoManager
    {
        /// <summary>
        /// 根据服务名称获取服务地址
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="message"></param>
        public static string GetServerInfo(string serverName,ref string message)
        {
            // Stays "" on every failure path and when no entry matches, so callers must check for
            // an empty result.
            string retString = "";
            HttpRequestParam hrp = new HttpRequestParam();
            hrp.jlModel = EvsaNo.WebSystemManager.Instance.GetWebSjscj(3, "", 0);
            List<string> serverNames = new List<string>();
            // The request always names the single group "ServerInfo"; filtering by serverName
            // happens only on the response.
            serverNames.Add("ServerInfo");
            Dictionary<string, Object> hashtableJson = new Dictionary<string, Object>();

            //业务参数
            hashtableJson.Add("ServerNames", serverNames.ToArray());

            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(hashtableJson);
            hrp.jsonParam = jsonParam;
            string apiUrl = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/InterfaceDataHandlerAction?action=getServerInfo";
            LogHelper.WriteDebugLog(typeof(WebSystemManager), string.Format("API接口URL:{0} 请求参数{1}", apiUrl, jsonParam));
            string retData = HttpRequestManager.HttpPostRequest(hrp, apiUrl);
            LogHelper.WriteDebugLog(typeof(WebSystemManager), string.Format("API接口URL:{0} 响应参数{1}", apiUrl, retData));
            //如果为空
            if (retData != null)
            {
                //接收到数据json处理
                Dictionary<string, Object> retJosn = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(retData);
                if (retJosn == null || retJosn.Count == 0)
                {
                    LogHelper.WriteDebugLog(typeof(WebSystemManager), string.Format("API接口响应数据为空:{0}", retJosn == null ? null : retJosn.ToString()));
                    message = "数据请求失败！";
                    return retString;
                }
                // Runs before the respCode check, so it receives error replies as well as
                // successful ones.
                EvsaNo.WebSystemManager.Instance.parseResponseData(retData, hrp);
                string respCode = EvsaNo.WebSystemManager.getDicValue(retJosn, "respCode");
                if (respCode != "0")
                {
                    string respMessage = EvsaNo.WebSystemManager.getDicValue(retJosn, "respMessage");
                    message = EvsaNo.WebSystemManager.getDicValue(retJosn, "respMessage");
                    LogHelper.WriteDebugLog(typeof(WebSystemManager), string.Format("API接口响应错误代码:{0} 错误信息:{1}", respCode, respMessage));
                    return retString;
                }
                //去除数据部分，数组格式，遍历
                List<Dictionary<string, Object>> jsonAry = QuaviNex.Common.JsonHelper.FromJson<List<Dictionary<string, Object>>>(EvsaNo.WebSystemManager.getDicValue(retJosn, "data"));

                //类型判断
                if (jsonAry != null && jsonAry.Count > 0)
                {
                    //遍历
                    foreach (Dictionary<string, Object> jsonObj in jsonAry)
                    {
                        // There is no break, so the last matching entry wins: entries A→x then A→y
                        // return y for serverName "A".
                        if (serverName != EvsaNo.WebSystemManager.getDicValue(jsonObj, "ServerName"))
                            continue;
                        retString = EvsaNo.WebSystemManager.getDicValue(jsonObj, "ServerIp");
                    }
                }
                else
                {
                    // Unlike the other failure paths, message is left unchanged here.
                    LogHelper.WriteDebugLog(typeof(WebSystemManager), string.Format("API接口响应无数据:{0}", retJosn.ToString()));
                    return retString;
                }

            }
            else
            {
                // A null response from HttpPostRequest is treated as a failed request.
                message = "数据请求失败！";
            }
            return retString;
        }
    }
}

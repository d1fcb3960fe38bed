/*
 * Posts a member recharge payload to the remote sync endpoint and reports whether the server
 * accepted it. The payload is the upload record's v_info text, sent unchanged. When that text is
 * null nothing is sent and the record is deleted instead. A reply succeeds only when it parses to
 * a non-empty object whose "C" entry is "0"; otherwise message explains why.
 */
using System;
using System.Collections.Generic;

using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIBatchMemberProfileRecharge
    {
        /// <summary>
        /// 批量同步会员充值数据
        /// </summary>
        /// <param name="jlModel">会员充值信息</param>
        /// <returns></returns>
        public static bool BatchMemberProfileRechargeData(GarviTro.web_sjscjl jlModel, ref string message)
        {
            bool success = false;
            HttpRequestParam s = new HttpRequestParam();
            s.jlModel = jlModel;

            // 编写发送的Json数据
            s.jsonParam = jlModel.v_info;

            // On the null branch message is not written and the method returns false after
            // deleting the record by its pk.
            if (s.jsonParam != null)
            {
                // 具体发送
                var url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/zenrarenScsynData/BatchMemberProfileRecharge";
                LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileRecharge), "同步充值数据URL：" + url + "，参数：" + s.jsonParam);
                var responseResult = HttpRequestManager.HttpPostRequest(s, url);
                LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileRecharge), "同步充值数据URL：" + url + "，同步充值接收的应答数据：" + responseResult);

                // 检验接收到的数据 
                // 1-检验是否为Null'
                if (null == responseResult)
                {
                    message = "收到的应答结果为Null";
                    return false;
                }

                // The parsed dictionary is used only to read the "C" and "M" entries further down.
                Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(responseResult);

                // 2-检验是否包含数据
                if (dic == null || 0 == dic.Count)
                {
                    message = "解析应答数据异常！";
                    LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileRecharge), "解析应答数据异常：" + ((null != dic) ? dic.ToString() : null));
                    return false;
                }

                // The raw reply and the request param are handed on before the status code is
                // checked, so this runs for rejected replies as well.
                WebSystemManager.Instance.parseResponseData(responseResult, s);

                var code = WebSystemManager.getDicValue(dic, "C");
                if (code == "0")
                {
                    success = true;
                }
                else
                {
                    // message is filled from "M" only for a non-zero code; on success it keeps
                    // whatever the caller passed in.
                    message = WebSystemManager.getDicValue(dic, "M");
                    LogHelper.WriteDebugLog(typeof(APIBatchMemberProfileRecharge),
                     "C端同步会员押金信息主记录失败，code：" + code + "，message：" + message);
                }
            }
            else
            {
                // 如果发送的Json数据为NULL，则删除这条记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(s.jlModel.pk);
            }

            return success;

        }

    }
}

/*
 * Sends a record's driver and group assignment to a remote HTTP API. AppGroupHand takes a record,
 * GetDriverInfo turns the JSON in its v_info into a request body, and ThreadApp posts that body
 * together with the getScode value and the record's userId. ThreadApp then logs any reply whose
 * status is not "1001". Nothing is sent when the record is null or when no body can be built.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using QuaviNex.Common;
using ObleTra.Common;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// 司机
    /// </summary>
    public class APIAppGroupHand
    {
        /// <summary>
        /// 更新班组司机
        /// </summary>
        /// <param name="jlModel">记录信息</param>
        public static void AppGroupHand(web_sjscjl jlModel)
        {
            HttpRequestParam reqInfo = null;
            if (jlModel == null)
            {
                return;
            }
            reqInfo = new HttpRequestParam();
            reqInfo.jlModel = jlModel;
            // A null body means there is nothing to report, so the request is skipped.
            reqInfo.jsonParam = ObleTra.API.APPManager.APIAppGroupHand.GetDriverInfo(jlModel);
            if (reqInfo.jsonParam == null)
            {
                return;
            }
            // Called directly, so the HTTP round trip runs on the caller's thread before this
            // method returns.
            ObleTra.API.APPManager.APIAppGroupHand.ThreadApp(reqInfo);
        }

        private static void ThreadApp(object o)
        {
            HttpRequestParam reqInfo = (HttpRequestParam)o;
            // v_info is parsed a second time here only to read userId; the body itself was already
            // built by GetDriverInfo.
            Dictionary<string, object> reqJsonDic = JsonHelper.FromJson<Dictionary<string, object>>((string)reqInfo.jlModel.v_info);
            string userId = WebSystemManager.getDicValue(reqJsonDic, "userId");
            string strJsonData = reqInfo.jsonParam;
            // Both code and userId go into the query string unencoded, so their values are used
            // exactly as they stand.
            string strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/app/group_hand?code=" + WebSystemManager.Instance.getScode() + "&userId=" + userId;

            //1，日志输出
            LogHelper.WriteDebugLog(typeof(APIAppGroupHand), "请求地址:" + strUrl + ",请求信息:" + strJsonData);

            //2，发送请求
            string strResult = HttpRequestManager.HttpPostRequest(reqInfo, strUrl);
            LogHelper.WriteDebugLog(typeof(APIAppGroupHand), "请求地址:" + strUrl + ",返回信息:" + strResult);

            //3，结果处理
            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(strResult);
            // An empty or unparseable reply is dropped silently and no failure is logged.
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }
            string strStatus = WebSystemManager.getDicValue(resultDic, "status");
            // "1001" is treated as success; any other status, including a missing one, falls
            // through to the failure log.
            if (strStatus == "1001")
            {
                return;
            }
            string strMessage = WebSystemManager.getDicValue(resultDic, "message");
            LogHelper.WriteDebugLog(typeof(APIAppGroupHand), "更新班组司机失败,状态:" + strStatus + ",信息:" + strMessage);
        }

        /// <summary>
        /// 获取司机信息
        /// </summary>
        /// <param name="jlModel"></param>
        /// <returns></returns>
        private static string GetDriverInfo(web_sjscjl jlModel)
        {
            string ret = null;

            Dictionary<string, object> reqJsonDic = JsonHelper.FromJson<Dictionary<string, object>>((string)jlModel.v_info);
            string jlzb = WebSystemManager.getDicValue(reqJsonDic, "jlzb");
            Dictionary<string, object> dataJsonDic = new Dictionary<string, object>();
            // When jlzb is empty or not "1001", the body carries only jlzb and unique_sign and has
            // no "p" section. That body is still non-null, so it is still posted.
            if (string.IsNullOrEmpty(jlzb) || jlzb != "1001")
            {
                dataJsonDic.Add("jlzb", jlzb);  //记录状态
                dataJsonDic.Add("unique_sign", WebSystemManager.getDicValue(reqJsonDic, "unique_sign"));       //操作流水号
                ret = JsonHelper.ToJson(dataJsonDic);
                return ret;
            }

            string handNo = WebSystemManager.getDicValue(reqJsonDic, "appGroupHand");
            // With jlzb "1001" but no driver list, null is returned and no request is made.
            if (string.IsNullOrEmpty(handNo))
            {
                return ret;
            }
            // Entries are not trimmed, so "A1, B2" yields " B2", which only matches a v_no that
            // also has the leading space.
            string[] handNos = handNo.Split(',');
            if (handNos == null || handNos.Length == 0)
            {
                return ret;
            }
            dataJsonDic.Add("jlzb", jlzb);  //记录状态
            dataJsonDic.Add("unique_sign", WebSystemManager.getDicValue(reqJsonDic, "unique_sign"));       //操作流水号

            HandManager baseHandMgr = HandManager.Instance;
            // If the local driver table is empty, the whole update is abandoned rather than sent
            // with an empty list.
            List<base_hand_info> baseHandModel = baseHandMgr.GetHandModelList();
            if (baseHandModel == null || baseHandModel.Count == 0)
            {
                return ret;
            }

            Dictionary<string, object> operatingDataJsonDic = new Dictionary<string, object>();
            operatingDataJsonDic.Add("code", WebSystemManager.Instance.getScode());
            List<Dictionary<string, object>> appGroupHandList = new List<Dictionary<string, object>>();
            for (int i = 0; i < handNos.Length; ++i)
            {
                // Only the first driver with a matching v_no is used, and unknown numbers are
                // skipped. For "A1,X9,A1" where only A1 exists, the list gets two identical A1
                // entries.
                var model = baseHandModel.FirstOrDefault(m => m.v_no == handNos[i]);
                if (model == null)
                {
                    continue;
                }

                Dictionary<string, object> appGroupHandDic = new Dictionary<string, object>();
                appGroupHandDic.Add("SJBM", model.v_no); //司机编码
                appGroupHandDic.Add("SJMC", model.v_name); //司机名称
                appGroupHandDic.Add("BZBM", model.v_zuhao_no); //班组编码
                appGroupHandList.Add(appGroupHandDic);
            }

            // Returning null when no number matched means a request never reports an empty driver
            // list.
            if (appGroupHandList == null || appGroupHandList.Count == 0)
            {
                return ret;
            }

            operatingDataJsonDic.Add("appGroupHand", appGroupHandList);
            // The resulting shape is { jlzb, unique_sign, p: { code, appGroupHand: [ { SJBM, SJMC,
            // BZBM } ] } }.
            dataJsonDic.Add("p", operatingDataJsonDic);

            ret = JsonHelper.ToJson(dataJsonDic);
            return ret;
        }
    }
}

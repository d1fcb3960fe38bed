/*
 * Turns the JSON held in a record's v_info into a request naming handheld units by number and
 * name, and posts it to the remote APP API. AppCancelRelatedHand packs the record and the JSON
 * built by GetParameter into an HttpRequestParam and hands it to ExecuteInvoke. ExecuteInvoke
 * reads v_info again for targetOrg, builds the URL, posts, and logs any result code other than
 * "1". Nothing is returned to the caller, so failures show up only in debug logs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// 撤销软关联手持机调用接口
    /// </summary>
    public class APIAppCancelRelatedHand
    {
        /// <summary>
        /// 接口执行
        /// </summary>
        /// <param name="jlModel">记录实体对象</param>
        /// <history>
        /// 2024-07-03 创建
        /// </history>
        public static void AppCancelRelatedHand(GarviTro.web_sjscjl jlModel)
        {
            // A null record sends no request at all.
            if (jlModel == null)
            {
                return;
            }
            //获取配置参数
            HttpRequestParam HttpRequestParam = new HttpRequestParam();
            HttpRequestParam.jlModel = jlModel;
            HttpRequestParam.jsonParam = GetParameter(jlModel);
            // GetParameter returns null when no hand records exist, and then nothing is posted.
            if (HttpRequestParam.jsonParam == null)
            {
                return;
            }
            //发起接口调用
            ExecuteInvoke(HttpRequestParam);
            return;
        }

        #region 获取配置参数

        /// <summary>
        /// 获取配置参数
        /// </summary>
        /// <returns></returns>
        static string GetParameter(object o)
        {
            //记录对象
            GarviTro.web_sjscjl jlModel = (GarviTro.web_sjscjl)o;
            // v_info is read as a flat dictionary; method, v_request_no, businessInfo and
            // v_business_no_no all come from it.
            var vParam = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);
            string v_method = ObleTra.EvsaNo.WebSystemManager.getDicValue(vParam, "method");
            Dictionary<string, object> methodParam = new Dictionary<string, object>();
            // Any method other than "1", including a missing one, sends only method and
            // v_request_no and skips the hand lookup. For example, method "2" gives
            // {"method":"2","v_request_no":...}.
            if (string.IsNullOrEmpty(v_method) || v_method != "1")
            {
                methodParam.Add("method", v_method);
                methodParam.Add("v_request_no", ObleTra.EvsaNo.WebSystemManager.getDicValue(vParam, "v_request_no"));
                return QuaviNex.Common.JsonHelper.ToJson(methodParam);
            }
            //手持机编号
            string v_hand_nos = ObleTra.EvsaNo.WebSystemManager.getDicValue(vParam, "businessInfo");
            // businessInfo is a comma-separated list of hand numbers. For example, "A01,A02" gives
            // two numbers, and empty entries between commas are kept.
            string[] handNos = v_hand_nos.Split(new char[] { ',' });
            if (handNos.Length == 0)
            {
                return null;
            }
            methodParam.Add("method", v_method);
            methodParam.Add("v_request_no", ObleTra.EvsaNo.WebSystemManager.getDicValue(vParam, "v_request_no"));
            Dictionary<string, object> busiParam = new Dictionary<string, object>();
            // The full hand list is loaded once and then searched for each number below.
            List<GarviTro.base_hand_info> handList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModelList();
            // With no hands on record, null is returned and no request is made.
            if (handList == null || handList.Count() == 0)
            {
                return null;
            }
            string v_business_no_no = ObleTra.EvsaNo.WebSystemManager.getDicValue(vParam, "v_business_no_no");
            busiParam.Add("v_business_no_no", v_business_no_no);
            //关联信息
            List<Dictionary<string, object>> businessInfo = new List<Dictionary<string, object>>();
            foreach (string v_hand_no in handNos)
            {
                Dictionary<string, object> businessItem = new Dictionary<string, object>();
                // The match is an exact string compare on v_no. Unknown numbers are skipped
                // silently, so businessInfo can be empty and still be sent.
                GarviTro.base_hand_info v_hand_ = handList.FirstOrDefault(i => i.v_no == v_hand_no);
                if (v_hand_ == null)
                {
                    continue;
                }
                businessItem.Add("v_hand_no", v_hand_no);
                businessItem.Add("v_hand_name", v_hand_.v_name);
                businessInfo.Add(businessItem);
            }
            busiParam.Add("businessInfo", businessInfo);
            // The final shape is method, v_request_no and par, where par holds v_business_no_no
            // and a list of {v_hand_no, v_hand_name}.
            methodParam.Add("par", busiParam);
            return QuaviNex.Common.JsonHelper.ToJson(methodParam);
        }
        #endregion

        #region 发起接口调用
        /// <summary>
        /// 发起接口调用
        /// </summary>
        /// <param name="o"></param>
        static void ExecuteInvoke(object o)
        {
            //http请求参数
            HttpRequestParam jo = (HttpRequestParam)o;
            // v_info is parsed again here because only the record and the built JSON are carried
            // in HttpRequestParam.
            Dictionary<string, object> vParam = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jo.jlModel.v_info);
            string targetOrg = ObleTra.EvsaNo.WebSystemManager.getDicValue(vParam, "targetOrg");
            //参数数据
            string jsonParam = jo.jsonParam;
            //URL地址
            string Url = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL
                + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/v3/APPApi?scode="
                + EvsaNo.WebSystemManager.Instance.getScode()
                + "&targetOrg="
                + targetOrg;
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAppCancelRelatedHand), "【接口关键方法】地址:" + Url + "，参数:" + jsonParam);
            //开始执行
            string result = ObleTra.Common.HttpRequestManager.HttpPostRequest(jo, Url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAppCancelRelatedHand), "【接口关键方法】地址:" + Url + "，返回:" + result);
            Dictionary<string, object> resultParameter = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result);
            // An empty or unparseable reply ends the call without logging an error.
            if (resultParameter == null || resultParameter.Count == 0)
            {
                return;
            }
            string resultCode = ObleTra.EvsaNo.WebSystemManager.getDicValue(resultParameter, "resultCode");
            //成功
            if (resultCode == "1")
            {
                return;
            }
            string resultMsg = ObleTra.EvsaNo.WebSystemManager.getDicValue(resultParameter, "msg");
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAppCancelRelatedHand), "【接口关键方法-执行错误日志】" + resultCode + "，" + resultMsg);
        }
        #endregion
    }
}

/*
 * Looks up one web order on a remote service and returns the identifier the service reports for
 * it. The request URL comes from a configured format filled with the system code and the order
 * number, then prefixed with the API protocol and address. The JSON reply's "state" decides the
 * outcome. On "200" the "biaoshi" value is returned. On "500" the service message is stored on the
 * order, which is marked with status 1 and saved through BillsManager. Any other state is only
 * logged.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using static JalneLio.Config;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using QuaviNex.Common;
using System.Net.Security;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Runtime.CompilerServices;

namespace ObleTra.API
{
    namespace CheckoutManager
    {
        /// <summary>
        /// 获取财务通订单信息
        /// </summary>
        public class APIGetOrderInfo
        {
            /// <summary>
            /// 获取订单信息
            /// </summary>
            /// <param name="data"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)] public static string getOrderInfo(bill_web_order data)
            {
                // A null order returns an empty string before any request or log is made.
                if (data == null)
                    return "";

                //参数
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("aucode", WebSystemManager.Instance.getScode());
                para.Add("biaoshi", data.v_web_dd_no);
                //模型
                HttpRequestParam parameter = new HttpRequestParam();
                parameter.jlModel = null;
                parameter.jsonParam = JsonHelper.ToJson(para);
                //获取订单地址
                string url = string.Format(ColResourcePropUtility.GetProp("SCSYNDATA_INTERFACE_CACHEORDERINFO"), WebSystemManager.Instance.getScode(), data.v_web_dd_no);
                // The configured value supplies only the path part, and the protocol and address
                // constants are placed in front of it.
                url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + url;

                LogHelper.WriteDebugLog(typeof(APIGetOrderInfo), string.Concat("[", url, "][", parameter.jsonParam));

                //获取信息
                string response = HttpRequestManager.HttpGetRequest(url);

                LogHelper.WriteDebugLog(typeof(APIGetOrderInfo), string.Concat("[", url, "][", response));

                Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(response);

                string result = "";

                // A null or empty parsed reply skips all state handling, so the caller receives an
                // empty string.
                if (dic != null && dic.Count > 0)
                {
                    string state = WebSystemManager.getDicValue(dic, "state");

                    // The state is compared as text, so only the exact string "200" counts as
                    // success.
                    if (state == "200")
                    {
                        result = WebSystemManager.getDicValue(dic, "biaoshi");
                    }
                    else if (state == "500")
                    {
                        //针对失败的 直接添加错误到备注里面
                        data.v_remark = "订单查询失败：" + WebSystemManager.getDicValue(dic, "message");
                        // This overwrites any earlier remark and saves the failed order with
                        // status 1.
                        data.i_status = 1;
                        BillsManager.Instance.UpdateBillWebOrder(data);
                    }
                    else
                    {
                        LogHelper.WriteDebugLog(typeof(APIGetOrderInfo), string.Concat("[", state, "][", WebSystemManager.getDicValue(dic, "message")));
                    }
                }

                return result;
            }
        }
    }
}

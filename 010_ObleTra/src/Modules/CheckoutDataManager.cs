/*
 * Moves web delivery orders between a message feed, the database and an order API.
 * saveMQWebOrderData parses a JSON array of objects and inserts one bill_web_order row per
 * element, carrying that element's orderID and status 0. getWebInfoAPI later loads the rows
 * returned for argument 0, queries the API for each one, and passes every non-empty reply with its
 * row to the shared static callback. Failures are caught per item, so one bad order is logged and
 * the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.Modules
{
    public class CheckoutDataManager
    {
        /// <summary>
        /// 获取订单信息结果后的处理委托
        /// </summary>
        public delegate void DelegateCheckoutAPI(string result, bill_web_order model);

        /// <summary>
        /// Shared by all callers; it must be assigned before getWebInfoAPI runs, or API replies are
        /// fetched and then dropped.
        /// </summary>
        public static DelegateCheckoutAPI delegateCheckoutAPI;

        /// <summary>
        /// 从数据库结算交单平台获取 代付的订单
        /// </summary>
        public static void getWebInfoAPI()
        {
            List<bill_web_order> billData = BillsManager.Instance.GetBillWebOrderModelList(0);
            if (billData != null && billData.Count() > 0)
            {
                foreach (bill_web_order item in billData)
                {
                    // Catching inside the loop keeps one failing API call from stopping the
                    // remaining orders; only the exception message is logged.
                    try
                    {
                        string result = API.CheckoutManager.APIGetOrderInfo
                            .getOrderInfo(item);

                        // A null or empty reply means the callback is not invoked for this order.
                        if (!string.IsNullOrEmpty(result))
                        {
                            //获取回结果后处理..
                            if (delegateCheckoutAPI != null)
                            {
                                delegateCheckoutAPI(result, item);
                            }
                        }
                    }
                    catch (Exception E)
                    {
                        LogHelper.WriteDebugLog(typeof(CheckoutDataManager), "执行【getWebInfoAPI】函数出错:" + E.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 保存MQ回来接单系统的订单数据
        /// </summary>
        /// <param name="data"></param>
        public static void saveMQWebOrderData(string data)
        {
            List<Dictionary<string, object>> jsonList = null;

            LogHelper.WriteDebugLog(typeof(CheckoutDataManager), "发过来的消息(一)" + data);

            /// 发过来的消息 先转到字典类型
            jsonList = JsonHelper.FromJson<List<Dictionary<string, object>>>(data);

            // A null or empty parsed list saves nothing and writes no system log entry.
            if (jsonList != null && jsonList.Count() > 0)
            {
                // Re-serializing is only for the debug log, so any error here is ignored and
                // saving continues.
                try
                {
                    string message = JsonHelper.ToJson(jsonList);
                    LogHelper.WriteDebugLog(typeof(CheckoutDataManager), "发过来的消息(一) " + message);
                }
                catch (Exception)
                {
                }

                foreach (Dictionary<string, object> subdic in jsonList)
                {
                    // Read before the try so the failure log can still name the order.
                    string orderID = WebSystemManager.getDicValue(subdic, "orderID");
                    try
                    {
                        /// 取出webAPI 后台对应的 配送单模型数据
                        bill_web_order webOrder = new bill_web_order();
                        webOrder.t_pulling_time = DateTime.Now;
                        webOrder.t_create_time = DateTime.Now;
                        webOrder.v_web_dd_no = orderID;
                        // New rows start at status 0.
                        webOrder.i_status = 0;

                        // The returned flag is not consulted, so the success entry is written
                        // whenever no exception is thrown.
                        bool result = BillsManager.Instance.AddBillWebOrder(webOrder);

                        string successInfo = string.Format("保存 {0} 往webAPI 配送单成功", orderID);
                        SystemLogger.InsertLoggerToSystem(
                               ZenrarenComParams.ActionBlackList.SaveMQAcceptData, successInfo, 0);
                    }
                    catch (Exception ex)
                    {
                        string loggerInfo = string.Format("保存 {0} 往webAPI 配送单失败 {1}", orderID, ex.Message);
                        SystemLogger.InsertLoggerToSystem(
                               ZenrarenComParams.ActionBlackList.SaveMQAcceptData, loggerInfo, 0);
                    }
                }
            }
        }
    }

}

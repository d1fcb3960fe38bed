/*
 * Routes server MQ messages to registered callbacks by message type, re-enables app access for a
 * staff member named in a REJT_STAFF message and pushes that staff member's app main screen,
 * detaches a queue's callback before closing that queue, and reads or clears pending-update flags.
 * GetDataUpdateStatus and SetDataUpdateStatus share updateMQMsgDictionary, keyed by localMac
 * concatenated with type, and both register an empty list for a key they have not seen. Neither
 * method sets isUpdate to true; they only read it or clear it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JalneLio;
using ObleTra.EvsaNo;
using ObleTra.ParamManager.MQParam;
using System;
using Newtonsoft.Json;
using QuaviNex.Common;
using GarviTro;
using ObleTra.ParamManager;

namespace ObleTra.ZenrarenMQManager
{
    /// <summary>
    /// MQ管理
    /// </summary>
    public partial class ZenrarenMQManager
    {
        /// <summary>
        /// 接收服务端消息
        /// </summary>
        /// <param name="model"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void APPReceivedDate(DelegateMQMsg model)
        {
            // Every exception, including one thrown by a callback or by JSON parsing, is swallowed
            // here, so the caller never sees a failure.
            try
            {
                if (null == model)
                {
                    return;
                }

                string type = model.msgType;

                // Whether each delegate is registered is checked once, before the switch, so a
                // null delegate is never invoked.
                bool isDelegateMQMsgMACAPP = delegateMQMsgMACAPP != null;

                bool isDelegateMQMsWebAPP = delegateMQMsWebAPP != null;

                switch (type)
                {
                    // These image, LUK and RC message types are all passed unchanged to
                    // delegateMQMsgMACAPP; the separate cases only group them. RCLG without the
                    // _RP suffix has no case, so it falls to default and is dropped.
                    case "IMAGESZ":
                    case "IMAGESZ_RP":
                        if (isDelegateMQMsgMACAPP)
                        {
                            delegateMQMsgMACAPP(model);
                        }
                        break;

                    case "IMAGE":
                    case "IMAGE_RP":
                        if (isDelegateMQMsgMACAPP)
                        {
                            delegateMQMsgMACAPP(model);
                        }
                        break;

                    case "LUK":
                    case "LUK_RP":
                        if (isDelegateMQMsgMACAPP)
                        {
                            delegateMQMsgMACAPP(model);
                        }
                        break;

                    case "RCEV":
                        if (isDelegateMQMsgMACAPP)
                        {
                            delegateMQMsgMACAPP(model);
                        }
                        break;

                    case "RCST":
                        if (isDelegateMQMsgMACAPP)
                        {
                            delegateMQMsgMACAPP(model);
                        }
                        break;
                    case "RCST_RP":
                        if (isDelegateMQMsgMACAPP)
                        {
                            delegateMQMsgMACAPP(model);
                        }
                        break;

                    case "RCBK_RP":
                    case "RCBK":
                        if (isDelegateMQMsgMACAPP)
                        {
                            delegateMQMsgMACAPP(model);
                        }
                        break;
                    case "RCLG_RP":
                        if (isDelegateMQMsgMACAPP)
                        {
                            delegateMQMsgMACAPP(model);
                        }
                        break;

                    // Only the two PWD_WEB types are routed to the web delegate.
                    case "PWD_WEB":
                    case "PWD_WEB_RP":
                        if (isDelegateMQMsWebAPP)
                        {
                            delegateMQMsWebAPP(model);
                        }
                    break;

                    #region APP消息
                    case "REJT_STAFF":
                        #region 管理人员
                        // msgContent must be a JSON array of objects; only the first element is
                        // used, and an empty or unparsable array does nothing.
                        List<Dictionary<string, object>> ls = JsonHelper.FromJson<List<Dictionary<string, object>>>(model.msgContent);
                        if (ls != null && ls.Count > 0)
                        {
                            Dictionary<string, object> staffinfo = ls[0];
                            string staffcode = WebSystemManager.getDicValue(staffinfo, "staff_code");

                            emp_staff_info model2 = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoVNoModel(staffcode);

                            // Only an i_app_enable of 0 is changed to 1, and the record is saved
                            // only in that case; any other value is left as it is.
                            if (null != model2 && model2.i_app_enable == 0)
                            {
                                model2.i_app_enable = 1;
                                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfo(model2);
                            }

                            // The push runs whenever the array had an element, even if no employee
                            // was found for the staff code.
                            WebSystemStaffAppManager.PushStaffAppMainScreen(staffcode, null, "", 0, GarviTro.Common.RCSynEmpTask.APU);
                        }
                        #endregion
                        break;
                    #endregion

                    // Unrecognised message types are ignored without notice.
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        #region 队列清除 将mq队列和数据解析全部清除

        /// <summary>
        /// 清除队列
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deleteQueue(TZXMQEnum zenrarenMQEnum)
        {
            // Setting the matching delegate to null stops further messages for that queue from
            // reaching a callback. An enum value not listed here clears no delegate, but the queue
            // is still closed below.
            switch (zenrarenMQEnum)
            {
                case TZXMQEnum.TZXMQ_MEM:
                    (FWMQMsgManager.Instance).delegateMQMsgMEM = null;
                    break;

                case TZXMQEnum.TZXMQ_APP:
                    (FWMQMsgManager.Instance).delegateMQMsgAPP = null;
                    break;

                case TZXMQEnum.TZXMQ_BASE:
                    (FWMQMsgManager.Instance).delegateMQMsgBASE = null;
                    break;
                
                case TZXMQEnum.TZXMQ_ORDER:
                    (FWMQMsgManager.Instance).delegateMQMsgORDER = null;
                    break;
            }

            // The queue is closed using the shared cCode and sCode fields.
            FWMQMsgManager.Instance.CloseMQDeleteQueue(cCode, sCode, zenrarenMQEnum);
        }

        #endregion

        /// <summary>
        /// 获取当前待更新的消息类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetDataUpdateStatus(string localMac, string type)
        {
            List<string> result = new List<string>();
            try
            {
                // The key is a plain concatenation, so localMac "AB" with type "X" gives "ABX". A
                // null type throws here, and the catch below turns that into an empty result.
                string key = (localMac + type.ToString());

                List<UpdateMQMsg> messages = new List<UpdateMQMsg>();

                // The first call for a key only registers an empty list and reports no pending
                // types.
                if (!updateMQMsgDictionary.ContainsKey(key))
                {
                    updateMQMsgDictionary.Add(key, messages);

                    return result;
                }

                messages = updateMQMsgDictionary[key];

                if (messages == null || messages.Count == 0)
                {
                    return result;
                }
                else
                {
                    // Returns the msgType of each flagged message in list order, so duplicate
                    // types appear more than once.
                    foreach (UpdateMQMsg message in messages)
                    {
                        if (message.isUpdate)
                            result.Add(message.msgType);
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 清除消息类型的更新标记
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDataUpdateStatus(string localMac, string signaling, string type)
        {
            // The key is built the same way as in GetDataUpdateStatus, but this method has no try,
            // so a null type throws to the caller.
            string key = (localMac + type.ToString());

            List<UpdateMQMsg> messages = new List<UpdateMQMsg>();

            if (!updateMQMsgDictionary.ContainsKey(key))
            {
                updateMQMsgDictionary.Add(key, messages);
                return;
            }

            messages = updateMQMsgDictionary[key];

            if (messages == null || messages.Count == 0)
            {
                return;
            }

            // A null or empty signaling value clears nothing.
            if (string.IsNullOrEmpty(signaling))
            {
                return;
            }

            // "ALL" clears the flag on every message stored under the key.
            if (signaling == "ALL")
            {
                messages.ForEach(item => item.isUpdate = false);
                return;
            }

            // Otherwise only the first message whose msgType equals signaling is cleared; later
            // entries with the same type keep their flag.
            UpdateMQMsg message = messages.FirstOrDefault(item => item.msgType == signaling);

            if (message != null)
            {
                message.isUpdate = false;
            }
        }
    }
}

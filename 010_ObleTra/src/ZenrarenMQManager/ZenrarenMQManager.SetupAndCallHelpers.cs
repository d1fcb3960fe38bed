/*
 * Keeps the static state of the message-queue manager and a set of static helpers around it. The
 * static constructor creates empty signal and delegate collections before any static member is
 * used. setUpdateMQMsgDictionary adds or flags one message type in the list under every signal
 * key. Most other helpers take object-typed arguments, cast them to the concrete type and forward
 * to a logging, encoding, queue-manager or data-module call. A wrong argument type therefore fails
 * at the cast with InvalidCastException rather than at compile time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;

using JalneLio;
using QuaviNex.Log;
using System.Runtime.CompilerServices;
using ObleTra.ParamManager;
using ObleTra.ParamManager.MQParam;
using ObleTra.API;
using ObleTra.Modules;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;

namespace ObleTra.ZenrarenMQManager
{
    public partial class ZenrarenMQManager
    {
        //构造函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ZenrarenMQManager()
        {
        }

        #region 公共方法
        /**设置更新消息的信号量字典
         * 其中Key是信号的类型，值是要和信号同时发送的消息类型的List
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setUpdateMQMsgDictionary(String signaling )
        {
            //如果LIst不为空
            if (updateMQMsgDictionary != null && updateMQMsgDictionary.Count != 0)
            {
                //遍历信号量key， 添加同一批次发送的消息类型值
                foreach (KeyValuePair<String, List<UpdateMQMsg>> entry in updateMQMsgDictionary)
                {
                    //先查找上一个信号量，然后进行复制添加 并且修改
                    UpdateMQMsg updateMQMsg = entry.Value.FirstOrDefault(a => a.msgType == signaling);
                    // FirstOrDefault returns only the first match, so a list holding the same
                    // msgType twice has just its first copy touched. Changing entry.Value while
                    // looping is allowed because only the list changes, not the dictionary.
                    // Example: with keys A → [x] and B → [signaling], key A gains a new element
                    // for signaling and key B's existing element is flagged.
                    if (updateMQMsg == null)
                    {
                        // A missing type is appended to this key's list, so after the loop every
                        // signal key's list holds an element for this message type.
                        updateMQMsg = new UpdateMQMsg();
                        updateMQMsg.msgType = signaling;
                        entry.Value.Add(updateMQMsg);
                    }
                    else
                    {
                        // The existing element is marked for update; the new-element branch gets
                        // the same flag below.
                        updateMQMsg.isUpdate = true;
                    }
                    // Runs on both paths, so the element just found or created leaves with
                    // isUpdate true.
                    updateMQMsg.isUpdate = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs once, before the first access to any static member, so every method in the class
        /// sees non-null collections. The assignments are independent of one another, so their
        /// order does not matter.
        /// </summary>
        static ZenrarenMQManager()
        {
            // Both code fields start as empty strings rather than null.
            cCode = "";
            // The running flag starts true as soon as the type is initialised.
            isRunning = true;
            dictionaryORDER = new Dictionary<String, DelegateMQMsg>();
            dictionaryBASE = new Dictionary<string, DelegateMQMsg>();
            DelegateMQMsgMEMList = new List<DelegateMQMsg>();
            updateMQMsgDictionary = new Dictionary<String, System.Collections.Generic.List<ObleTra.ParamManager.MQParam.UpdateMQMsg>>();
            DelegateMQMsgAPPList = new List<DelegateMQMsg>();
            sCode = "";
            DelegateMQMsgBASEList = new List<DelegateMQMsg>();
            dictionaryMEM = new Dictionary<string, DelegateMQMsg>();
            dictionaryAPP = new Dictionary<String, DelegateMQMsg>();
            DelegateMQMsgORDERList = new List<DelegateMQMsg>();
        }

        /// <summary>
        /// Hands back the upload-record manager singleton as an untyped object; GetWebFwModel casts
        /// it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWebUploadRecordManager()
        {
            return WebUploadRecordManager.Instance;
        }

        /// <summary>
        /// Expects the object returned by GetWebUploadRecordManager; any other type throws at the
        /// cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWebFwModel(Object manager)
        {
            return ((WebUploadRecordManager)manager).GetWebFwModel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCCode(Object webFw)
        {
            // Reads v_ccode from a web_fw model, the kind GetWebFwModel returns.
            return ((web_fw)webFw).v_ccode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmpty(Object value)
        {
            // A null argument passes the string cast and gives true. A non-string argument throws
            // InvalidCastException.
            return string.IsNullOrEmpty((String)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSCode(Object webFw)
        {
            // Reads v_scode from a web_fw model.
            return ((web_fw)webFw).v_scode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckCCodeAndSCode()
        {
            // Forwards to getCCodeAndSCode and returns its result unchanged.
            return getCCodeAndSCode();
        }

        /// <summary>
        /// The cast needs exactly Dictionary&lt;String, DelegateMQMsg&gt;. Clearing removes every
        /// delegate entry but keeps the dictionary object itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearDelegateDictionary(object dictionary)
        {
            ((System.Collections.Generic.Dictionary<String, ObleTra.ParamManager.MQParam.DelegateMQMsg>)dictionary).Clear();
        }

        /// <summary>
        /// Empties a delegate list in place, so every holder of the same list reference sees it
        /// empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearDelegateList(object list)
        {
            ((List<ObleTra.ParamManager.MQParam.DelegateMQMsg>)list).Clear();
        }

        /// <summary>
        /// Turns a runtime type handle into its System.Type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat4(object first, object second, object third, object fourth)
        {
            // Each argument must be a string or null. C# concatenation treats null as empty, so
            // ("a", null, "b", "c") gives "abc".
            return (String)(first) + (String)(second) + (String)(third) + (String)(fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteDebugLog(System.Type type, object message)
        {
            // Writes the message at debug level under the given type.
            QuaviNex.Log.LogHelper.WriteDebugLog(type, (String)(message));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMQMsgManager()
        {
            // Returns the queue-manager singleton untyped; CreateQueue and SendMessage cast it
            // back.
            return JalneLio.FWMQMsgManager.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CreateQueue(object manager, object exchangeName, object queueName, JalneLio.TZXMQEnum mqType)
        {
            // Declares the queue on the named exchange for the given queue type and returns the
            // manager's boolean result.
            return ((JalneLio.FWMQMsgManager)manager).CreateQueue((String)(exchangeName), (String)(queueName), mqType);
        }

        /// <summary>
        /// A Thread can be started only once; a second Start on the same object throws
        /// ThreadStateException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartThread(object thread)
        {
            ((System.Threading.Thread)thread).Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindDelegateMQMsg(object id)
        {
            // Looks up a delegate message by its string id through getDelegateMQMsg.
            return getDelegateMQMsg((String)(id));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteInfoLog(System.Type type, object message)
        {
            // Writes the message at info level under the given type.
            QuaviNex.Log.LogHelper.WriteInfoLog(type, (String)(message));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDelegateListCount(object list)
        {
            // Counts delegate entries; the argument must be a List<DelegateMQMsg>.
            return ((List<ObleTra.ParamManager.MQParam.DelegateMQMsg>)list).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReceiveThreadProc(object delegateMQMsg)
        {
            // Its (object) signature matches ParameterizedThreadStart, so it can serve as a thread
            // entry point that hands the delegate message to ReceivedDate.
            ReceivedDate((ObleTra.ParamManager.MQParam.DelegateMQMsg)delegateMQMsg);
        }

        /// <summary>
        /// Removing shifts later elements down by one, so a caller removing inside an index loop
        /// must not advance past the element that moved into this slot. An index outside 0..Count-1
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveDelegateAt(object list, int index)
        {
            ((List<ObleTra.ParamManager.MQParam.DelegateMQMsg>)list).RemoveAt(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object exception)
        {
            // Returns only the exception's own Message, without inner exceptions or stack trace.
            return ((Exception)exception).Message;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat2(object first, object second)
        {
            // Two-string version of Concat4; a null operand counts as empty, so ("x", null) gives
            // "x".
            return (String)(first) + (String)(second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SleepMilliseconds(int milliseconds)
        {
            // Blocks the calling thread for the given milliseconds; an argument of 0 gives up the
            // rest of the current time slice.
            System.Threading.Thread.Sleep(milliseconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunDeleteQueue(JalneLio.TZXMQEnum zenrarenMQEnum)
        {
            // Forwards the queue type to deleteQueue.
            deleteQueue(zenrarenMQEnum);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AppReceiveThreadProc(object delegateMQMsg)
        {
            // Same thread-entry shape as ReceiveThreadProc, but routes the message to
            // APPReceivedDate.
            APPReceivedDate((ObleTra.ParamManager.MQParam.DelegateMQMsg)delegateMQMsg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUtf8Encoding()
        {
            // Supplies the UTF-8 encoding used to turn message text into bytes for SendMessage.
            return System.Text.Encoding.UTF8;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBytes(object encoding, object text)
        {
            // The byte count depends on the characters: "ab" gives 2 bytes, while each non-ASCII
            // character takes 2 to 4 bytes. A null text throws.
            return ((System.Text.Encoding)encoding).GetBytes((String)(text));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SendMessage(object manager, object exchangeName, object routingKey, byte priority, object body)
        {
            // The body must already be a byte array, for example from GetBytes. The priority byte
            // is passed through unchanged.
            return ((JalneLio.FWMQMsgManager)manager).SendMessage((String)(exchangeName), (String)(routingKey), priority, (byte[])(body));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetObjectDictionaryCount(object dictionary)
        {
            // Works on Dictionary<String, Object>, not on the delegate dictionaries; passing one
            // of those throws at the cast.
            return ((System.Collections.Generic.Dictionary<String, System.Object>)dictionary).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long ConvertToLong(object value)
        {
            // Converts through DataExtensions.ConvertStringTolong; any handling of bad input is
            // left to that method.
            return DataExtensions.ConvertStringTolong((String)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ConvertToInt(object value)
        {
            // Int version of ConvertToLong, using DataExtensions.ConvertStringToInt.
            return DataExtensions.ConvertStringToInt((String)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentTimeZone()
        {
            // Returns the machine's current time zone untyped, for use with ToLocalTime.
            return System.TimeZone.CurrentTimeZone;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime ToLocalTime(object timeZone, DateTime time)
        {
            // Converts the given time with the zone passed in, normally the one from
            // GetCurrentTimeZone.
            return ((System.TimeZone)timeZone).ToLocalTime(time);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long ParseLong(object value)
        {
            // Unlike ConvertToLong, this is a plain long.Parse. "12a" throws FormatException, a
            // value beyond the range of long throws OverflowException, and null throws
            // ArgumentNullException.
            return long.Parse((String)(value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object first, object second)
        {
            // After the casts, == compares string contents ordinally. Two nulls are equal; null
            // and "" are not.
            return (String)(first) == (String)(second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatArray(object values)
        {
            // Joins all elements of a string array in order, with null elements counted as empty.
            return System.String.Concat((String[])(values));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetNow()
        {
            // Local wall-clock time, not UTC.
            return System.DateTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void GetWebUpdateDataVersion()
        {
            // Triggers the update-data version request in APIGetUpdateData; it has no arguments
            // and returns nothing here.
            ObleTra.API.APIGetUpdateData.getWebUpdateDataVersion();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseCashier(object data)
        {
            // Each Parse/Delete pair below takes the message text as a string and passes it to the
            // matching data module. Cashier, unit, department, duty and area go to
            // BaseDataManager.
            ObleTra.Modules.BaseDataManager.parseUpdateDataResultCashier((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteCashier(object data)
        {
            ObleTra.Modules.BaseDataManager.deleteCashier((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseUnit(object data)
        {
            ObleTra.Modules.BaseDataManager.parseUpdateDataResultUnit((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteUnit(object data)
        {
            ObleTra.Modules.BaseDataManager.deleteUnit((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseDepartment(object data)
        {
            ObleTra.Modules.BaseDataManager.parseUpdateDataResultDepartment((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteDepartment(object data)
        {
            ObleTra.Modules.BaseDataManager.deleteDepartment((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseDuty(object data)
        {
            ObleTra.Modules.BaseDataManager.parseUpdateDataResultDuty((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteDuty(object data)
        {
            ObleTra.Modules.BaseDataManager.deleteDuty((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseArea(object data)
        {
            ObleTra.Modules.BaseDataManager.parseUpdateDataResultArea((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteArea(object data)
        {
            ObleTra.Modules.BaseDataManager.deleteArea((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseRoomType(object data)
        {
            // The room type, rule and info handlers forward to RoomDataManager.
            ObleTra.Modules.RoomDataManager.parseUpdateDataResultRoomType((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteRoomType(object data)
        {
            ObleTra.Modules.RoomDataManager.deleteRoomType((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseRoomRule(object data)
        {
            ObleTra.Modules.RoomDataManager.parseUpdateDataResultRoomRule((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteRoomRule(object data)
        {
            ObleTra.Modules.RoomDataManager.deleteRoomRule((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseRoomInfo(object data)
        {
            ObleTra.Modules.RoomDataManager.parseUpdateDataResultRoomInfo((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteRoomInfo(object data)
        {
            ObleTra.Modules.RoomDataManager.deleteRoomInfo((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseHandType(object data)
        {
            // The hand type, info and rule handlers forward to HandDataManager.
            ObleTra.Modules.HandDataManager.parseUpdateDataResultHandType((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteHandType(object data)
        {
            ObleTra.Modules.HandDataManager.deleteHandType((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseHandInfo(object data)
        {
            ObleTra.Modules.HandDataManager.parseUpdateDataResultHandInfo((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteHandInfo(object data)
        {
            ObleTra.Modules.HandDataManager.deleteHandInfo((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseHandRule(object data)
        {
            ObleTra.Modules.HandDataManager.parseUpdateDataResultHandRule((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteHandRole(object data)
        {
            // Pairs with ParseHandRule but calls deleteHandRole.
            ObleTra.Modules.HandDataManager.deleteHandRole((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseServiceType(object data)
        {
            // The service and goods type and info handlers forward to ServiceGoodsDataManager.
            ObleTra.Modules.ServiceGoodsDataManager.parseUpdateDataResultServiceType((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteServiceType(object data)
        {
            ObleTra.Modules.ServiceGoodsDataManager.deleteServiceType((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseServiceInfo(object data)
        {
            ObleTra.Modules.ServiceGoodsDataManager.parseUpdateDataResultServiceInfo((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteServiceInfo(object data)
        {
            ObleTra.Modules.ServiceGoodsDataManager.deleteServiceInfo((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseGoodsType(object data)
        {
            ObleTra.Modules.ServiceGoodsDataManager.parseUpdateDataResultGoodsType((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteGoodsType(object data)
        {
            ObleTra.Modules.ServiceGoodsDataManager.deleteGoodsType((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseGoodsInfo(object data)
        {
            ObleTra.Modules.ServiceGoodsDataManager.parseUpdateDataResultGoodsInfo((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteGoodsInfo(object data)
        {
            ObleTra.Modules.ServiceGoodsDataManager.deleteGoodsInfo((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseSystemParam(object data)
        {
            // System and hardware parameter updates are parsed by APIGetUpdateData instead of a
            // data module.
            ObleTra.API.APIGetUpdateData.parseUpdateDataResultSystemParam((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseHardwareParam(object data)
        {
            ObleTra.API.APIGetUpdateData.parseUpdateDataResultHardwareParam((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateMDZ(object data)
        {
            // Forwards to ZenrarenMQDataManager.updateMDZU, as UpdateMDZDoor below forwards to
            // updateMDZUDoor.
            ObleTra.ZenrarenMQManager.ZenrarenMQDataManager.updateMDZU((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteMDZ(object data)
        {
            ObleTra.ZenrarenMQManager.ZenrarenMQDataManager.deleteMDZ((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateMDZDoor(object data)
        {
            ObleTra.ZenrarenMQManager.ZenrarenMQDataManager.updateMDZUDoor((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteMDZDoor(object data)
        {
            ObleTra.ZenrarenMQManager.ZenrarenMQDataManager.deleteMDZDoor((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ModifyMemberSmsSettings(object data)
        {
            // The member SMS-setting, member-parameter and member-type handlers forward to
            // MemberDataManager.
            ObleTra.Modules.MemberDataManager.modifyMemberSmsSettings((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseMemberParamsParam(object data)
        {
            ObleTra.Modules.MemberDataManager.parseUpdateDataResultMemberParamsParam((String)(data));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseMemberTypeParam(object data)
        {
            ObleTra.Modules.MemberDataManager.parseUpdateDataResultMemberTypeParam((String)(data));
        }
    }
}

/*
 * Wraps data-layer calls and entity field reads and writes in static helpers whose parameters and
 * results are typed as object. Callers can hold managers and entities untyped, and the cast to the
 * concrete type happens in one place. Each manager getter returns that manager's shared Instance,
 * which the caller passes back as the first argument of the matching operation helper, as with
 * GetRoomInfoManager followed by GetRoomInfoModelByPk. Every cast is a direct cast, so a value of
 * the wrong type raises InvalidCastException inside the helper.
 */
using System;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 咨询操作类
    /// </summary>
    public partial class ItemsComManager
    {
        #region 房间
        /// <summary>
        /// Returns the shared RoomInfoManager instance as object, for use as the manager argument
        /// of the room helpers below.
        /// </summary>
        internal static object GetRoomInfoManager() { return RoomInfoManager.Instance; }

        /// <summary>
        /// Reads pk from a base_room_Info. A null room passes the cast but fails on the member
        /// access with NullReferenceException.
        /// </summary>
        internal static int GetRoomPk(object room) { return ((base_room_Info)room).pk; }

        /// <summary>
        /// The manager must be a RoomInfoManager, such as the one from GetRoomInfoManager. The pk
        /// is forwarded unchanged, and the model comes back as object, ready for GetRoomPk,
        /// GetRoomNo or UpdateRoomInfo.
        /// </summary>
        internal static object GetRoomInfoModelByPk(object manager, int pk) { return ((RoomInfoManager)manager).GetRoomInfoModel(pk); }

        /// <summary>
        /// Returns whatever bool RoomInfoManager.UpdateRoomInfo reports for the given
        /// base_room_Info.
        /// </summary>
        internal static bool UpdateRoomInfo(object manager, object room) { return ((RoomInfoManager)manager).UpdateRoomInfo((base_room_Info)room); }

        internal static object GetRoomNo(object room) { return ((base_room_Info)room).v_no; }
        #endregion

        #region 账单
        /// <summary>
        /// billNo is cast to string, so null is passed on as null. A boxed number such as an int
        /// throws InvalidCastException rather than being converted to text.
        /// </summary>
        internal static object GetBillOrderDataModel(object manager, object billNo) { return ((BillsManager)manager).GetBillOrderDataModel((string)billNo); }

        internal static bool UpdateBillOrderData(object manager, object bill) { return ((BillsManager)manager).UpdateBillOrderData((bill_order_data)bill); }

        internal static object GetBillOrderNo(object bill) { return ((bill_order_data)bill).v_no; }
        #endregion

        #region 通用
        /// <summary>
        /// Decimal addition is always checked, so a sum past decimal.MaxValue throws
        /// OverflowException instead of wrapping. For example, 0.1m + 0.2m gives exactly 0.3m.
        /// </summary>
        internal static decimal AddDecimal(decimal first, decimal second) { return first + second; }

        /// <summary>
        /// Thin wrapper over Type.GetTypeFromHandle, so callers can resolve a Type from a handle
        /// through this class.
        /// </summary>
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle) { return Type.GetTypeFromHandle(handle); }

        /// <summary>
        /// string.Concat treats a null argument as an empty string, so ConcatStrings(null, "ab")
        /// returns "ab". Only an argument that is not a string fails, and it fails at the cast.
        /// </summary>
        internal static object ConcatStrings(object first, object second) { return string.Concat((string)first, (string)second); }

        /// <summary>
        /// Same null handling as ConcatStrings, applied to three parts in order.
        /// </summary>
        internal static object ConcatThreeStrings(object first, object second, object third) { return string.Concat((string)first, (string)second, (string)third); }

        /// <summary>
        /// The type goes straight through to LogHelper.WriteInfoLog. The message must be a string
        /// or null.
        /// </summary>
        internal static void WriteInfoLog(Type type, object message) { LogHelper.WriteInfoLog(type, (string)message); }

        /// <summary>
        /// Returns the JsonHelper.ToJson result as object without casting it.
        /// </summary>
        internal static object ToJson(object value) { return JsonHelper.ToJson(value); }

        /// <summary>
        /// The argument must be an Exception or a subclass of it. Only its own Message is read, not
        /// that of any inner exception.
        /// </summary>
        internal static object GetExceptionMessage(object ex) { return ((Exception)ex).Message; }

        /// <summary>
        /// How text that is not a number, or null, is handled is decided by
        /// DataExtensions.ConvertStringToInt. This helper only adds the cast to string.
        /// </summary>
        internal static int ConvertStringToInt(object value) { return DataExtensions.ConvertStringToInt((string)value); }

        /// <summary>
        /// Strict comparison, so equal values give false. DateTime comparison uses the tick count
        /// only, so values of different Kind are compared as if they were in the same zone.
        /// </summary>
        internal static bool IsLaterThan(DateTime first, DateTime second) { return first > second; }

        /// <summary>
        /// Ordinal, case-sensitive search: "Abc" contains "bc" but not "BC". A null text throws
        /// NullReferenceException, and a null value throws ArgumentNullException.
        /// </summary>
        internal static bool StringContains(object text, object value) { return ((string)text).Contains((string)value); }
        #endregion

        #region 上传记录
        /// <summary>
        /// Returns the shared WebServiceManager instance, which IsBossAllowUpload expects as its
        /// argument.
        /// </summary>
        internal static object GetWebServiceManager() { return WebServiceManager.Instance; }

        internal static bool IsBossAllowUpload(object manager) { return ((WebServiceManager)manager).isBossAllowUpload(); }

        /// <summary>
        /// Writes the operator name onto a web_sjscjl record, the same record type that
        /// AddWebUploadRecord accepts.
        /// </summary>
        internal static void SetSjscjlOperatorName(object record, object name) { ((web_sjscjl)record).v_operator_name = (string)name; }

        internal static void SetSjscjlInfo(object record, object info) { ((web_sjscjl)record).v_info = (string)info; }

        internal static object GetWebUploadRecordManager() { return WebUploadRecordManager.Instance; }

        /// <summary>
        /// Returns the bool from WebUploadRecordManager.AddWebSjscjl for the given record.
        /// </summary>
        internal static bool AddWebUploadRecord(object manager, object record) { return ((WebUploadRecordManager)manager).AddWebSjscjl((web_sjscjl)record); }
        #endregion

        #region 老板消息
        internal static object GetBossManager() { return BossManager.Instance; }

        /// <summary>
        /// The message id comes back as object, uncast, from BossManager.getMessageID.
        /// </summary>
        internal static object GetBossMessageId(object manager) { return ((BossManager)manager).getMessageID(); }
        #endregion

        #region 手牌
        /// <summary>
        /// Reads v_dd_no from a base_hand_info.
        /// </summary>
        internal static object GetHandOrderNo(object hand) { return ((base_hand_info)hand).v_dd_no; }

        internal static object GetHandManager() { return HandManager.Instance; }

        internal static int GetHandPk(object hand) { return ((base_hand_info)hand).pk; }

        internal static object GetHandModel(object manager, int pk) { return ((HandManager)manager).GetHandModel(pk); }

        /// <summary>
        /// pk, money and otherMoney are forwarded unchanged to HandManager.UpdateHandItemMoney,
        /// whose bool result is returned. No rounding or sign check happens here.
        /// </summary>
        internal static bool UpdateHandItemMoney(object manager, int pk, decimal money, decimal otherMoney) { return ((HandManager)manager).UpdateHandItemMoney(pk, money, otherMoney); }
        #endregion

        #region 参数设置
        internal static object GetClockTelegraphManager() { return ClockTelegraphManager.Instance; }

        /// <summary>
        /// key is cast to string, and the lookup result is returned as object, uncast.
        /// </summary>
        internal static object GetJccsModel(object manager, object key) { return ((ClockTelegraphManager)manager).GetjccsModel((string)key); }

        /// <summary>
        /// Reads v_value of a base_bzq_parameter_setting. GetBusinessParameterValue does the same
        /// read for business_parameter_setting.
        /// </summary>
        internal static object GetBzqParameterValue(object setting) { return ((base_bzq_parameter_setting)setting).v_value; }

        internal static object GetFrontOfficeParameterSettingManager() { return FrontOfficeParameterSettingManager.Instance; }

        /// <summary>
        /// Both key and macAddress must be strings or null. They are forwarded in that order.
        /// </summary>
        internal static object GetParameterModelByKeyMacAddress(object manager, object key, object macAddress) { return ((FrontOfficeParameterSettingManager)manager).GetParameterModelByKeyMacAddress((string)key, (string)macAddress); }

        internal static object GetBusinessParameterValue(object setting) { return ((business_parameter_setting)setting).v_value; }

        internal static object GetAttendanceShiftManager() { return AttendanceShiftManager.Instance; }

        /// <summary>
        /// A further lookup by key, this one through AttendanceShiftManager, with the value
        /// returned as object.
        /// </summary>
        internal static object GetJccsValueByKey(object manager, object key) { return ((AttendanceShiftManager)manager).GetJccsValueByKey((string)key); }

        internal static int GetShiftPk(object shift) { return ((emp_shift)shift).pk; }
        #endregion

        #region 员工
        internal static object GetEmployeeManager() { return EmployeeManager.Instance; }

        internal static int GetStaffPk(object staff) { return ((emp_staff_info)staff).pk; }

        /// <summary>
        /// Returns the int from EmployeeManager.GetEmployeeCaedInfoModelStatus for a staff pk, such
        /// as the one GetStaffPk reads from an emp_staff_info.
        /// </summary>
        internal static int GetEmployeeCardStatus(object manager, int pk) { return ((EmployeeManager)manager).GetEmployeeCaedInfoModelStatus(pk); }
        #endregion

        #region 消费明细
        /// <summary>
        /// The bill_order_item accessors below come mostly in get/set pairs. Each getter returns
        /// the field as object. Each string setter casts its value, so it throws
        /// InvalidCastException on anything that is not a string and stores null as null.
        /// </summary>
        internal static object GetItemOrderOperatorName(object item) { return ((bill_order_item)item).i_order_operator_name; }

        internal static void SetItemOrderOperatorName(object item, object value) { ((bill_order_item)item).i_order_operator_name = (string)value; }

        /// <summary>
        /// pk is set from an int and overwrites the item's key field directly, without any check.
        /// </summary>
        internal static void SetItemPk(object item, int value) { ((bill_order_item)item).pk = value; }

        internal static object GetItemAssistantCode(object item) { return ((bill_order_item)item).v_assistant_code; }

        internal static void SetItemAssistantCode(object item, object value) { ((bill_order_item)item).v_assistant_code = (string)value; }

        internal static object GetItemBillNo(object item) { return ((bill_order_item)item).v_bill_no; }

        internal static void SetItemBillNo(object item, object value) { ((bill_order_item)item).v_bill_no = (string)value; }

        internal static object GetItemCommissionStaffName(object item) { return ((bill_order_item)item).v_commission_staff_name; }

        internal static void SetItemCommissionStaffName(object item, object value) { ((bill_order_item)item).v_commission_staff_name = (string)value; }

        internal static object GetItemCommissionStaffPk(object item) { return ((bill_order_item)item).v_commission_staff_pk; }

        /// <summary>
        /// The value must already be text: passing a boxed 12, such as the result of GetStaffPk,
        /// throws InvalidCastException, while "12" is stored.
        /// </summary>
        internal static void SetItemCommissionStaffPk(object item, object value) { ((bill_order_item)item).v_commission_staff_pk = (string)value; }

        internal static object GetItemGoodsName(object item) { return ((bill_order_item)item).v_goods_name; }

        internal static void SetItemGoodsName(object item, object value) { ((bill_order_item)item).v_goods_name = (string)value; }

        internal static object GetItemGoodsNo(object item) { return ((bill_order_item)item).v_goods_no; }

        internal static void SetItemGoodsNo(object item, object value) { ((bill_order_item)item).v_goods_no = (string)value; }

        internal static object GetItemGuid(object item) { return ((bill_order_item)item).v_guid; }

        internal static void SetItemGuid(object item, object value) { ((bill_order_item)item).v_guid = (string)value; }

        internal static object GetItemMark(object item) { return ((bill_order_item)item).v_mark; }

        internal static void SetItemMark(object item, object value) { ((bill_order_item)item).v_mark = (string)value; }

        internal static object GetItemOperatorName(object item) { return ((bill_order_item)item).v_operator_name; }

        internal static void SetItemOperatorName(object item, object value) { ((bill_order_item)item).v_operator_name = (string)value; }

        internal static object GetItemPinyinCode(object item) { return ((bill_order_item)item).v_pinyin_code; }

        internal static void SetItemPinyinCode(object item, object value) { ((bill_order_item)item).v_pinyin_code = (string)value; }

        internal static object GetItemRelevanceKey(object item) { return ((bill_order_item)item).v_relevance_key; }

        internal static void SetItemRelevanceKey(object item, object value) { ((bill_order_item)item).v_relevance_key = (string)value; }

        internal static object GetItemReturnOperatorName(object item) { return ((bill_order_item)item).v_return_operator_name; }

        internal static void SetItemReturnOperatorName(object item, object value) { ((bill_order_item)item).v_return_operator_name = (string)value; }

        internal static object GetItemRoomName(object item) { return ((bill_order_item)item).v_room_name; }

        internal static void SetItemRoomName(object item, object value) { ((bill_order_item)item).v_room_name = (string)value; }

        internal static object GetItemRoomNo(object item) { return ((bill_order_item)item).v_room_no; }

        internal static void SetItemRoomNo(object item, object value) { ((bill_order_item)item).v_room_no = (string)value; }

        internal static object GetItemSpecs(object item) { return ((bill_order_item)item).v_specs; }

        internal static void SetItemSpecs(object item, object value) { ((bill_order_item)item).v_specs = (string)value; }

        internal static object GetItemSpName(object item) { return ((bill_order_item)item).v_sp_name; }

        internal static void SetItemSpName(object item, object value) { ((bill_order_item)item).v_sp_name = (string)value; }

        internal static object GetItemSpNo(object item) { return ((bill_order_item)item).v_sp_no; }

        internal static void SetItemSpNo(object item, object value) { ((bill_order_item)item).v_sp_no = (string)value; }

        internal static object GetItemTypeName(object item) { return ((bill_order_item)item).v_type_name; }

        internal static void SetItemTypeName(object item, object value) { ((bill_order_item)item).v_type_name = (string)value; }

        internal static object GetItemUnitName(object item) { return ((bill_order_item)item).v_unit_name; }

        internal static void SetItemUnitName(object item, object value) { ((bill_order_item)item).v_unit_name = (string)value; }
        #endregion

        #region 预存明细
        /// <summary>
        /// The bill_prestore_item accessors follow the same get/set pattern as the bill_order_item
        /// ones.
        /// </summary>
        internal static object GetPrestoreCzqyPk(object item) { return ((bill_prestore_item)item).i_czqy_pk; }

        /// <summary>
        /// i_czqy_pk is set from a string, so an int key has to be passed as text.
        /// </summary>
        internal static void SetPrestoreCzqyPk(object item, object value) { ((bill_prestore_item)item).i_czqy_pk = (string)value; }

        internal static object GetPrestoreCallClockName(object item) { return ((bill_prestore_item)item).v_call_clock_name; }

        internal static void SetPrestoreCallClockName(object item, object value) { ((bill_prestore_item)item).v_call_clock_name = (string)value; }

        internal static object GetPrestoreCallClockNo(object item) { return ((bill_prestore_item)item).v_call_clock_no; }

        internal static void SetPrestoreCallClockNo(object item, object value) { ((bill_prestore_item)item).v_call_clock_no = (string)value; }

        internal static object GetPrestoreCallClockPk(object item) { return ((bill_prestore_item)item).v_call_clock_pk; }

        internal static void SetPrestoreCallClockPk(object item, object value) { ((bill_prestore_item)item).v_call_clock_pk = (string)value; }

        internal static object GetPrestoreDanweiName(object item) { return ((bill_prestore_item)item).v_danwei_name; }

        internal static object GetPrestoreHandNo(object item) { return ((bill_prestore_item)item).v_hand_no; }

        internal static void SetPrestoreHandNo(object item, object value) { ((bill_prestore_item)item).v_hand_no = (string)value; }

        internal static object GetPrestoreMark(object item) { return ((bill_prestore_item)item).v_mark; }

        internal static void SetPrestoreMark(object item, object value) { ((bill_prestore_item)item).v_mark = (string)value; }

        internal static object GetPrestoreNoSpecifyGuestName(object item) { return ((bill_prestore_item)item).v_no_specify_guest_name; }

        internal static void SetPrestoreNoSpecifyGuestName(object item, object value) { ((bill_prestore_item)item).v_no_specify_guest_name = (string)value; }

        internal static object GetPrestoreNoSpecifyGuestNo(object item) { return ((bill_prestore_item)item).v_no_specify_guest_no; }

        internal static void SetPrestoreNoSpecifyGuestNo(object item, object value) { ((bill_prestore_item)item).v_no_specify_guest_no = (string)value; }

        /// <summary>
        /// Like the other prestore getters, this throws InvalidCastException for any object that is
        /// not a bill_prestore_item.
        /// </summary>
        internal static object GetPrestoreNoSpecifyGuestPk(object item) { return ((bill_prestore_item)item).v_no_specify_guest_pk; }
        #endregion
    }
}

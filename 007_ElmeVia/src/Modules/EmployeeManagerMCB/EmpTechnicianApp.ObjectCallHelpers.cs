/*
 * Static adapters that let the rest of EmpTechnicianApp handle business entities, manager
 * singletons and WPF timers through plain object references. Most helpers take object arguments,
 * cast them to one concrete entity or manager type, and then read one field, write one field, or
 * forward to one manager or utility call. A manager object comes from a Get...Instance helper and
 * must be passed back only to helpers that cast to the same type; for example, the result of
 * GetRoomInfoManagerInstance can go to UpdateRoomInfoModel or GetRoomInfoModelByPk. The helpers
 * keep no state and touch no fields of the class. A wrong runtime type throws
 * InvalidCastException. A null entity throws NullReferenceException on field access, while a null
 * value given to a string setter is stored as null.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using System.Windows.Threading;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ObleTra;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.SchedulingManager;
using QuaviNex;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ObleTra.Common;
using GarviTro.BLL.FrontSettingManagement;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class EmpTechnicianApp
    {
        /// <summary>
        /// Casts the key and the default to string before the lookup, so passing any non-string
        /// value (a boxed int, for example) throws InvalidCastException rather than being
        /// converted.
        /// </summary>
        internal static object GetFrontParameterValueByKey(object manager, object key, object defaultValue)
        {
            return ((FrontOfficeParameterSettingManager)manager).GetParameterValueDataByKey((string)key, (string)defaultValue);
        }

        internal static object GetPrestoreItemNo(object item)
        {
            return ((bill_prestore_item)item).v_item_no;
        }

        /// <summary>
        /// Returns the primary key as an int, not a boxed object, so callers can compare it
        /// numerically or use it as a lookup key without unboxing.
        /// </summary>
        internal static int GetServerItemPk(object item)
        {
            return ((base_server_item_info)item).pk;
        }

        internal static object GetGoodsManagementInstance()
        {
            return GoodsManagement.Instance;
        }

        /// <summary>
        /// The manager argument should be the object returned by GetGoodsManagementInstance; any
        /// other type fails at the cast.
        /// </summary>
        internal static object GetServiceItemNoModel(object manager, object itemNo)
        {
            return ((GoodsManagement)manager).GetServiceItemNoModel((string)itemNo);
        }

        /// <summary>
        /// An explicit decimal-to-int conversion truncates toward zero, so 3.9m becomes 3 and -3.9m
        /// becomes -3. A value outside the int range throws OverflowException whether or not the
        /// code runs in a checked context.
        /// </summary>
        internal static int DecimalToInt(decimal value)
        {
            return (int)value;
        }

        /// <summary>
        /// Forwards the raw service duration unchanged and returns whatever int the shared items
        /// helper produces. No adjustment happens in this method.
        /// </summary>
        internal static int ModifyPrestoreItemServerDuration(int i_service_duration)
        {
            return ItemsComManager.modifyPrestoreItemServerDuration(i_service_duration);
        }

        internal static object GetServerItemUnitName(object item)
        {
            return ((base_server_item_info)item).v_unit_name;
        }

        /// <summary>
        /// Stores the server item's unit name in the prestore item's v_danwei_name. This is the
        /// pairing used by the Get/Set helpers below that copy a server item's fields onto a
        /// prestore item.
        /// </summary>
        internal static void SetPrestoreItemDanweiName(object item, object value)
        {
            ((bill_prestore_item)item).v_danwei_name = (string)value;
        }

        internal static object GetServerItemNo(object item)
        {
            return ((base_server_item_info)item).v_no;
        }

        internal static void SetPrestoreItemNo(object item, object value)
        {
            ((bill_prestore_item)item).v_item_no = (string)value;
        }

        internal static object GetServerItemName(object item)
        {
            return ((base_server_item_info)item).v_name;
        }

        internal static void SetPrestoreItemName(object item, object value)
        {
            ((bill_prestore_item)item).v_item_name = (string)value;
        }

        internal static object GetServerItemTypeNo(object item)
        {
            return ((base_server_item_info)item).v_type_no;
        }

        internal static void SetPrestoreItemTypeNo(object item, object value)
        {
            ((bill_prestore_item)item).v_item_type_no = (string)value;
        }

        internal static object GetServerItemTypeName(object item)
        {
            return ((base_server_item_info)item).v_type_name;
        }

        internal static void SetPrestoreItemTypeName(object item, object value)
        {
            ((bill_prestore_item)item).v_item_type_name = (string)value;
        }

        internal static object GetServerItemBarcode(object item)
        {
            return ((base_server_item_info)item).v_barcode;
        }

        /// <summary>
        /// The barcode read by GetServerItemBarcode is stored in v_assistant_code, so the two field
        /// names differ even though they hold the same value in that copy.
        /// </summary>
        internal static void SetPrestoreItemAssistantCode(object item, object value)
        {
            ((bill_prestore_item)item).v_assistant_code = (string)value;
        }

        internal static object GetServerItemShortCode(object item)
        {
            return ((base_server_item_info)item).v_short_code;
        }

        /// <summary>
        /// Receives the short code read by GetServerItemShortCode and stores it in v_pinyin_code.
        /// </summary>
        internal static void SetPrestoreItemPinyinCode(object item, object value)
        {
            ((bill_prestore_item)item).v_pinyin_code = (string)value;
        }

        internal static object GetStaffName(object staff)
        {
            return ((emp_staff_info)staff).v_name;
        }

        internal static object GetWorkModelStaffNo(object model)
        {
            return ((ServerStaffWorkModel)model).staff_no;
        }

        internal static object GetPrestoreItemNoSpecifyGuestPk(object item)
        {
            return ((bill_prestore_item)item).v_no_specify_guest_pk;
        }

        /// <summary>
        /// The separators must be a char array. Passing null is allowed by string.Split and splits
        /// on white space instead. For example, "a,b" with new[]{','} returns {"a","b"}, and the
        /// result comes back as object, so callers cast it to string[].
        /// </summary>
        internal static object SplitString(object text, object separators)
        {
            return ((string)text).Split((char[])separators);
        }

        internal static object GetPrestoreItemSpecifyGuestPk(object item)
        {
            return ((bill_prestore_item)item).v_specify_guest_pk;
        }

        internal static object GetPrestoreItemOvertimePk(object item)
        {
            return ((bill_prestore_item)item).v_overtime_pk;
        }

        internal static object GetPrestoreItemCallClockPk(object item)
        {
            return ((bill_prestore_item)item).v_call_clock_pk;
        }

        internal static object GetPrestoreItemSelectClockPk(object item)
        {
            return ((bill_prestore_item)item).v_select_clock_pk;
        }

        internal static object GetPrestoreItemAddbellClockPk(object item)
        {
            return ((bill_prestore_item)item).v_addbell_clock_pk;
        }

        internal static object GetPrestoreItemDishesKey(object item)
        {
            return ((bill_prestore_item)item).v_dishes_key;
        }

        /// <summary>
        /// Casts the staff to emp_staff_info and the bill number to string before handing both to
        /// the scheduling manager.
        /// </summary>
        internal static void AddEmpNoBillNo(object staff, object billNo)
        {
            SchedulingWorkManager.AddEmpNoBillNo((emp_staff_info)staff, (string)billNo);
        }

        internal static void DeleteEmpServeItem(object key, int empPk)
        {
            EmpMcbManager.deleteEmpServeItem((string)key, empPk);
        }

        /// <summary>
        /// All three arguments are cast before the call, so a wrong type for any of them throws
        /// before the manager runs.
        /// </summary>
        internal static void EliminateTuiXiangEmployeeTime(object item, object staff, object text)
        {
            EmpMcbManager.eliminateTuiXiangEmployeeTime((bill_prestore_item)item, (emp_staff_info)staff, (string)text);
        }

        internal static object GetPrestoreItemRoomNo(object item)
        {
            return ((bill_prestore_item)item).v_room_no;
        }

        internal static object GetPrestoreItemSpNo(object item)
        {
            return ((bill_prestore_item)item).v_sp_no;
        }

        /// <summary>
        /// Writes only the in-memory room object. The change reaches storage only if
        /// UpdateRoomInfoModel is called afterwards with the same object.
        /// </summary>
        internal static void SetRoomFastServerContent(object room, object value)
        {
            ((base_room_Info)room).v_fast_server_content = (string)value;
        }

        internal static object GetRoomInfoManagerInstance()
        {
            return RoomInfoManager.Instance;
        }

        /// <summary>
        /// Returns the manager's bool result unchanged. The manager must be the object from
        /// GetRoomInfoManagerInstance.
        /// </summary>
        internal static bool UpdateRoomInfoModel(object manager, object room)
        {
            return ((RoomInfoManager)manager).UpdateRoomInfo((base_room_Info)room);
        }

        /// <summary>
        /// Text is cast to string and parsed by the shared extension helper. How it treats blank or
        /// malformed text is decided by that helper, not here.
        /// </summary>
        internal static int ConvertTextToInt(object text)
        {
            return DataExtensions.ConvertStringToInt((string)text);
        }

        /// <summary>
        /// The manager argument must be an EmployeeManager. No instance getter for it exists in
        /// this file, so callers supply it from elsewhere.
        /// </summary>
        internal static bool UpdateEmployeeInfoModel(object manager, object staff)
        {
            return ((EmployeeManager)manager).UpdateEmployeeInfo((emp_staff_info)staff);
        }

        internal static object GetUserAccountName(object account)
        {
            return ((base_user_account)account).v_name;
        }

        internal static object GetUserAccountNo(object account)
        {
            return ((base_user_account)account).v_no;
        }

        /// <summary>
        /// The bill number is passed as an int, while other helpers treat bill numbers as strings,
        /// so callers convert before logging.
        /// </summary>
        internal static void InsertSystemLog(object content, object operatorText, int bills_no)
        {
            ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem((string)content, (string)operatorText, bills_no);
        }

        internal static object GetEmployeeInfoByNo(object manager, object staffNo)
        {
            return ((EmployeeManager)manager).GetEmployeeInfoVNoModel((string)staffNo);
        }

        /// <summary>
        /// Looks up a bill by its string number. The result is returned as object and is read with
        /// GetBillOrderNo, GetBillOrderStatus, GetBillOrderRoomNo and GetBillOrderHandNo.
        /// </summary>
        internal static object GetBillOrderByNo(object manager, object billNo)
        {
            return ((BillsManager)manager).GetBillOrderDataModel((string)billNo);
        }

        internal static object GetHandManagerInstance()
        {
            return HandManager.Instance;
        }

        /// <summary>
        /// Takes the result of GetHandManagerInstance and an int key; the same manager also serves
        /// GetHandModelByBillNo and GetHandInfoByNo.
        /// </summary>
        internal static object GetHandModelByPk(object manager, int pk)
        {
            return ((HandManager)manager).GetHandModel(pk);
        }

        internal static object GetRoomInfoModelByPk(object manager, int pk)
        {
            return ((RoomInfoManager)manager).GetRoomInfoModel(pk);
        }

        internal static object GetClockTelegraphSettingForKey(object key)
        {
            return ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey((string)key);
        }

        /// <summary>
        /// Plain DateTime subtraction that ignores DateTimeKind. For example, 10:30 minus 10:00
        /// gives 00:30:00, and swapping the arguments gives a negative span of -00:30:00.
        /// </summary>
        internal static TimeSpan SubtractDateTime(DateTime left, DateTime right)
        {
            return left - right;
        }

        /// <summary>
        /// Exactly two arguments are supplied, so the format may use only {0} and {1}. For example,
        /// "{0}:{1}" with 5 and "x" gives "5:x". A {2} placeholder throws FormatException, and a
        /// null format throws ArgumentNullException.
        /// </summary>
        internal static object FormatText(object format, object arg0, object arg1)
        {
            return string.Format((string)format, arg0, arg1);
        }

        /// <summary>
        /// Converts a millisecond count such as 1500 into a span of 1.5 seconds, ready to pass to
        /// SetTimerInterval.
        /// </summary>
        internal static TimeSpan TimeSpanFromMilliseconds(double milliseconds)
        {
            return TimeSpan.FromMilliseconds(milliseconds);
        }

        /// <summary>
        /// The timer must be a System.Windows.Threading.DispatcherTimer. Setting the interval
        /// before StartTimer makes the first tick come after that interval.
        /// </summary>
        internal static void SetTimerInterval(object timer, TimeSpan interval)
        {
            ((DispatcherTimer)timer).Interval = interval;
        }

        /// <summary>
        /// Handlers are only added, never removed here, so calling this twice with the same handler
        /// makes it run twice per tick. The handler must be an EventHandler delegate or the cast
        /// throws.
        /// </summary>
        internal static void AddTimerTick(object timer, object handler)
        {
            ((DispatcherTimer)timer).Tick += (EventHandler)handler;
        }

        /// <summary>
        /// Starts ticking on the dispatcher the timer belongs to. Callers set the interval and
        /// attach the Tick handler first, so that no tick is missed or uses the wrong period.
        /// </summary>
        internal static void StartTimer(object timer)
        {
            ((DispatcherTimer)timer).Start();
        }

        internal static object GetWebServiceManagerInstance()
        {
            return WebServiceManager.Instance;
        }

        /// <summary>
        /// Returns the web service manager's upload flag. The manager argument must come from
        /// GetWebServiceManagerInstance.
        /// </summary>
        internal static bool IsUploadAllowed(object manager)
        {
            return ((WebServiceManager)manager).isAllowUpload();
        }

        internal static object GetBillOrderNo(object order)
        {
            return ((bill_order_data)order).v_no;
        }

        /// <summary>
        /// The cast requires exactly List&lt;bill_prestore_item&gt;. Another collection type, even
        /// with the same elements, throws InvalidCastException, and a null list throws
        /// NullReferenceException.
        /// </summary>
        internal static int GetPrestoreItemListCount(object list)
        {
            return ((List<bill_prestore_item>)list).Count;
        }

        internal static int GetStaffListCount(object list)
        {
            return ((List<emp_staff_info>)list).Count;
        }

        /// <summary>
        /// Returns the raw int status field. What each value means is not decided in this file.
        /// </summary>
        internal static int GetBillOrderStatus(object order)
        {
            return ((bill_order_data)order).i_status;
        }

        internal static object GetHandModelByBillNo(object manager, object billNo)
        {
            return ((HandManager)manager).GetBillNoHandModel((string)billNo);
        }

        internal static object GetBillOrderRoomNo(object order)
        {
            return ((bill_order_data)order).v_room_no;
        }

        /// <summary>
        /// Looks up by room number, while GetCzzlLbModelByOrderNo uses an order number. Both need
        /// the RoomInfoManager instance.
        /// </summary>
        internal static object GetCzzlLbModelByRoomNo(object manager, object roomNo)
        {
            return ((RoomInfoManager)manager).getCzzlLbModelByNo((string)roomNo);
        }

        internal static object GetCzzlLbModelByOrderNo(object manager, object orderNo)
        {
            return ((RoomInfoManager)manager).getCzzlLbModelByDDNo((string)orderNo);
        }

        internal static object GetBillOrderHandNo(object order)
        {
            return ((bill_order_data)order).v_hand_no;
        }

        internal static object GetHandInfoByNo(object manager, object handNo)
        {
            return ((HandManager)manager).GetHandInfoModelByNo((string)handNo);
        }

        /// <summary>
        /// Returns the int batch value the bills manager reports for the given bill number.
        /// </summary>
        internal static int GetLdpcBatch(object manager, object billNo)
        {
            return ((BillsManager)manager).getLDPCBatch((string)billNo);
        }

        internal static object GetMarketingProgramManagerInstance()
        {
            return MarketingProgramManager.Instance;
        }

        /// <summary>
        /// Like the other list-count helpers, works only on a List of this exact element type and
        /// returns its Count.
        /// </summary>
        internal static int GetGoodsListCount(object list)
        {
            return ((List<base_goods_info>)list).Count;
        }

        internal static int GetGoodsPk(object goods)
        {
            return ((base_goods_info)goods).pk;
        }

        internal static object GetGoodsUnitName(object goods)
        {
            return ((base_goods_info)goods).v_unit_name;
        }

        /// <summary>
        /// The value is cast to string, matching the type the prestore item gives i_item_list_type.
        /// </summary>
        internal static void SetPrestoreItemListType(object item, object value)
        {
            ((bill_prestore_item)item).i_item_list_type = (string)value;
        }

        internal static object GetGoodsNo(object goods)
        {
            return ((base_goods_info)goods).v_no;
        }

        internal static object GetGoodsName(object goods)
        {
            return ((base_goods_info)goods).v_name;
        }

        internal static object GetGoodsBarcode(object goods)
        {
            return ((base_goods_info)goods).v_barcode;
        }

        internal static object GetGoodsShortCode(object goods)
        {
            return ((base_goods_info)goods).v_short_code;
        }

        internal static int GetServerItemListCount(object list)
        {
            return ((List<base_server_item_info>)list).Count;
        }

        internal static int GetSalePackageListCount(object list)
        {
            return ((List<sale_package_data>)list).Count;
        }

        internal static int GetSalePackagePk(object package)
        {
            return ((sale_package_data)package).pk;
        }

        /// <summary>
        /// Overwrites the prestore item's dishes key with the given string.
        /// GetPrestoreItemDishesKey reads the same field back.
        /// </summary>
        internal static void SetPrestoreItemDishesKey(object item, object value)
        {
            ((bill_prestore_item)item).v_dishes_key = (string)value;
        }

        /// <summary>
        /// Casts to string and delegates parsing to the shared extension helper, which decides how
        /// bad input is handled.
        /// </summary>
        internal static decimal ConvertTextToDecimal(object text)
        {
            return DataExtensions.ConvertStringToDecimal((string)text);
        }

        internal static object GetGoodsTypeNo(object goodsType)
        {
            return ((base_goods_type)goodsType).v_no;
        }

        internal static object GetGoodsTypeName(object goodsType)
        {
            return ((base_goods_type)goodsType).v_name;
        }

        /// <summary>
        /// Returns the account's int primary key. GetUserAccountName and GetUserAccountNo return
        /// the name and number as object.
        /// </summary>
        internal static int GetUserAccountPk(object account)
        {
            return ((base_user_account)account).pk;
        }

        /// <summary>
        /// This setter and the ones that follow, down to SetPrestoreItemSpName, fill a prestore
        /// item's operator, bill, order, relevance, room and sp fields one at a time.
        /// </summary>
        internal static void SetPrestoreItemOperatorName(object item, object value)
        {
            ((bill_prestore_item)item).v_operator_name = (string)value;
        }

        internal static void SetPrestoreItemBillsNo(object item, object value)
        {
            ((bill_prestore_item)item).v_bills_no = (string)value;
        }

        internal static void SetPrestoreItemOrderNo(object item, object value)
        {
            ((bill_prestore_item)item).v_order_no = (string)value;
        }

        internal static void SetPrestoreItemRelevanceKey(object item, object value)
        {
            ((bill_prestore_item)item).v_relevance_key = (string)value;
        }

        internal static object GetRoomNo(object room)
        {
            return ((base_room_Info)room).v_no;
        }

        /// <summary>
        /// Receives the room number read by GetRoomNo; SetPrestoreItemRoomName receives the
        /// matching name read by GetRoomName.
        /// </summary>
        internal static void SetPrestoreItemRoomNo(object item, object value)
        {
            ((bill_prestore_item)item).v_room_no = (string)value;
        }

        internal static object GetRoomName(object room)
        {
            return ((base_room_Info)room).v_name;
        }

        internal static void SetPrestoreItemRoomName(object item, object value)
        {
            ((bill_prestore_item)item).v_room_name = (string)value;
        }

        internal static object GetHandNo(object hand)
        {
            return ((base_hand_info)hand).v_no;
        }

        /// <summary>
        /// Stores a hand number, as read by GetHandNo, in the prestore item's v_sp_no field.
        /// </summary>
        internal static void SetPrestoreItemSpNo(object item, object value)
        {
            ((bill_prestore_item)item).v_sp_no = (string)value;
        }

        internal static object GetHandName(object hand)
        {
            return ((base_hand_info)hand).v_name;
        }

        /// <summary>
        /// Stores the hand name from GetHandName in v_sp_name, next to the number set by
        /// SetPrestoreItemSpNo.
        /// </summary>
        internal static void SetPrestoreItemSpName(object item, object value)
        {
            ((bill_prestore_item)item).v_sp_name = (string)value;
        }

        /// <summary>
        /// The work model returns the staff key as an int, while GetWorkModelStaffNo and
        /// GetWorkModelStaffName return the number and name as object.
        /// </summary>
        internal static int GetWorkModelStaffPk(object model)
        {
            return ((ServerStaffWorkModel)model).staff_pk;
        }

        internal static object GetWorkModelStaffName(object model)
        {
            return ((ServerStaffWorkModel)model).staff_name;
        }

        /// <summary>
        /// Parses text into a long. Callers can feed the result straight into TimeStampToDateTime.
        /// </summary>
        internal static long ConvertTextToLong(object text)
        {
            return DataExtensions.ConvertStringTolong((string)text);
        }

        /// <summary>
        /// Delegates the conversion to the HTTP request manager, so the timestamp's unit and time
        /// zone follow that helper's convention.
        /// </summary>
        internal static DateTime TimeStampToDateTime(long timeStamp)
        {
            return HttpRequestManager.LongTimeStampToDateTime(timeStamp);
        }
    }
}

/*
 * Thin static wrappers, one step each, that read and write fields of grid rows, hand records, user
 * accounts, shifts, members, staff, cashier ways and server items, and of order, deposit, prestore
 * and upload records, all through object-typed arguments, and that call the singleton managers
 * holding those records. Each wrapper casts its arguments to the concrete type it needs, so a
 * wrong type throws InvalidCastException and a null instance throws NullReferenceException, while
 * a null value given to a string setter is stored as null. Getters return object or value types
 * that match the setters' parameters, so one result can feed a setter directly, as GetHandRoomName
 * into SetOrderRoomName. Manager wrappers such as GetBillsManager return an instance that must be
 * passed back as the first argument of the matching call wrapper. None of these methods keeps
 * state of its own.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.WebUploadRecordManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;

namespace ElmeVia.Modules.HandManagers
{
    public partial class HandInfoManager
    {
        /// <summary>
        /// NoInlining, carried by this and every wrapper below, tells the JIT to keep the method as
        /// its own call, so it stays a separate frame in stack traces even though the body is one
        /// expression.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal GetGridServerItemAmount(object e)
        {
            // The argument must be an ZenrarenDataGridModel. A null argument throws
            // NullReferenceException rather than returning zero.
            return ((ZenrarenDataGridModel)e).ServerItemAmount;
        }

        /// <summary>
        /// Strict comparison: IsGreater(5.00m, 5m) is false, because decimal compares by value
        /// regardless of scale, while IsGreaterOrEqual returns true for the same pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGreater(decimal e, decimal o)
        {
            return e > o;
        }

        /// <summary>
        /// Returns the hand's type key as a plain int, the same type CallGetHandTypeModel takes as
        /// its second argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHandTypePk(object e)
        {
            return ((GarviTro.base_hand_info)e).i_type_pk;
        }

        /// <summary>
        /// The first argument must be a HandManager instance, and no wrapper here supplies one, so
        /// the caller provides it; the model comes back typed as object and must be cast by the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetHandTypeModel(object e, int o)
        {
            return ((HandManager)e).GetHandTypeModel(o);
        }

        /// <summary>
        /// Same shape as CallGetHandTypeModel but for role models; the int key is passed through
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetHandRoleModel(object e, int o)
        {
            return ((HandManager)e).GetHandRoleModel(o);
        }

        /// <summary>
        /// Decimal multiplication keeps the combined scale: Multiply(2.5m, 4m) gives 10.0m. A
        /// product beyond decimal's range throws OverflowException rather than wrapping.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal Multiply(decimal e, decimal o)
        {
            return e * o;
        }

        /// <summary>
        /// Inclusive comparison: IsGreaterOrEqual(0m, 0m) is true whereas IsGreater(0m, 0m) is
        /// false, so choosing between the two decides how an exact match or a zero amount is
        /// treated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGreaterOrEqual(decimal e, decimal o)
        {
            return e >= o;
        }

        /// <summary>
        /// The number from OrderBillManager.createOrderNo is returned boxed as object; SetOrderNo
        /// and SetDepositOrderNo cast their value back to string, so it fits either only if it is a
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateOrderNo()
        {
            return OrderBillManager.createOrderNo();
        }

        /// <summary>
        /// Each call reads the local clock again, so two calls give different instants; passing one
        /// captured value to SetOrderOpenRoomTime, SetOrderPayTime and SetOrderStartTime is what
        /// makes those three times equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderOpenRoomTime(object e, DateTime o)
        {
            ((GarviTro.bill_order_data)e).t_open_room_time = o;
        }

        /// <summary>
        /// DateTime is a value type, so the caller gets its own copy of the stored open-room time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetOrderOpenRoomTime(object e)
        {
            return ((GarviTro.bill_order_data)e).t_open_room_time;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderPayTime(object e, DateTime o)
        {
            ((GarviTro.bill_order_data)e).t_pay_time = o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderStartTime(object e, DateTime o)
        {
            ((GarviTro.bill_order_data)e).t_start_time = o;
        }

        /// <summary>
        /// String setters like this one cast the value to string: null is stored as null, and a
        /// non-string value throws InvalidCastException before the field is assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderNo(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_no = (string)o;
        }

        /// <summary>
        /// Returned as object so it can go straight to SetDepositOrderNo, SetHandOrderNo or Concat,
        /// each of which casts it back to string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOrderNo(object e)
        {
            return ((GarviTro.bill_order_data)e).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderRelevanceNo(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_relevance_no = (string)o;
        }

        /// <summary>
        /// The status code is stored as given; no range check is made here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderStatus(object e, int o)
        {
            ((GarviTro.bill_order_data)e).i_status = o;
        }

        /// <summary>
        /// The object results of this getter and GetHandRoomNo fit SetOrderRoomName and
        /// SetOrderRoomNo directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandRoomName(object e)
        {
            return ((GarviTro.base_hand_info)e).v_room_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderRoomName(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_room_name = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandRoomNo(object e)
        {
            return ((GarviTro.base_hand_info)e).v_room_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderRoomNo(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_room_no = (string)o;
        }

        /// <summary>
        /// The remark's object result matches the value parameter of SetOrderMark, which stores it
        /// in v_mark.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGridRemark(object e)
        {
            return ((ZenrarenDataGridModel)e).Remark;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderMark(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_mark = (string)o;
        }

        /// <summary>
        /// The Yxpk key comes back as int, so unlike the name getters its result needs no cast by
        /// the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetGridYxPk(object e)
        {
            return ((ZenrarenDataGridModel)e).Yxpk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGridYxName(object e)
        {
            return ((ZenrarenDataGridModel)e).YxName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderYxName(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_yx_name = (string)o;
        }

        /// <summary>
        /// base_user_account yields three values through these wrappers: v_name and v_no as object
        /// for string setters, and pk as int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUserAccountName(object e)
        {
            return ((GarviTro.base_user_account)e).v_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderOperatorName(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_operator_name = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetUserAccountPk(object e)
        {
            return ((GarviTro.base_user_account)e).pk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUserAccountNo(object e)
        {
            return ((GarviTro.base_user_account)e).v_no;
        }

        /// <summary>
        /// SetOrderKtNo and SetOrderKtName accept any string; GetStaffNo, GetStaffName and the
        /// account getters all return object values of the shape these take.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderKtNo(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_kt_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderKtName(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_kt_name = (string)o;
        }

        /// <summary>
        /// The commission is returned as decimal, so it can go into Multiply or the comparison
        /// helpers without unboxing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal GetGridBillCommissionMoney(object e)
        {
            return ((ZenrarenDataGridModel)e).BillCommissionMoney;
        }

        /// <summary>
        /// emp_shift gives pk as int and v_jiaoban_name as object; the name fits SetOrderShiftName
        /// and SetDepositShiftName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetShiftPk(object e)
        {
            return ((GarviTro.emp_shift)e).pk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShiftName(object e)
        {
            return ((GarviTro.emp_shift)e).v_jiaoban_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderShiftName(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_shift_name = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandNo(object e)
        {
            return ((GarviTro.base_hand_info)e).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderHandNo(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_hand_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandName(object e)
        {
            return ((GarviTro.base_hand_info)e).v_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderHandName(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_hand_name = (string)o;
        }

        /// <summary>
        /// The hand's v_jfgz_name fits SetOrderAccountingRulesName, which writes
        /// v_accounting_rules_name on the order; SetHandAccountingRulesName writes the same hand
        /// field back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandAccountingRulesName(object e)
        {
            return ((GarviTro.base_hand_info)e).v_jfgz_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderAccountingRulesName(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_accounting_rules_name = (string)o;
        }

        /// <summary>
        /// CashierWay is returned as object; GetCashierWayPk, GetCashierWayNo and
        /// GetCashierWayPaymentWay cast it to base_cashier_way, so a grid with a null CashierWay
        /// makes them throw NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGridCashierWay(object e)
        {
            return ((ZenrarenDataGridModel)e).CashierWay;
        }

        /// <summary>
        /// YajinMoney is read as decimal; a zero deposit gives false from IsGreater(amount, 0m).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal GetGridDepositMoney(object e)
        {
            return ((ZenrarenDataGridModel)e).YajinMoney;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCashierWayPk(object e)
        {
            return ((GarviTro.base_cashier_way)e).pk;
        }

        /// <summary>
        /// MemData is object-typed; GetMemberPk, GetMemberNo, GetMemberName and GetMemberCardNo
        /// cast it to mem_data, so a grid without a member makes them throw NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGridMemData(object e)
        {
            return ((ZenrarenDataGridModel)e).MemData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetMemberPk(object e)
        {
            return ((GarviTro.mem_data)e).pk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberNo(object e)
        {
            return ((GarviTro.mem_data)e).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderMemberNo(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_member_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberName(object e)
        {
            return ((GarviTro.mem_data)e).v_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderMemberName(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_member_name = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberCardNo(object e)
        {
            return ((GarviTro.mem_data)e).v_card_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOrderMemberCard(object e, object o)
        {
            ((GarviTro.bill_order_data)e).v_member_card = (string)o;
        }

        /// <summary>
        /// KtEmpModel is handed back as object and fits GetStaffNo and GetStaffName, which cast it
        /// to emp_staff_info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGridKtEmpModel(object e)
        {
            return ((ZenrarenDataGridModel)e).KtEmpModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStaffNo(object e)
        {
            return ((GarviTro.emp_staff_info)e).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStaffName(object e)
        {
            return ((GarviTro.emp_staff_info)e).v_name;
        }

        /// <summary>
        /// Returns the BillsManager singleton as object; AddBillOrderData and AddBillDeposit cast
        /// their first argument back to BillsManager, so this result fills that slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBillsManager()
        {
            return BillsManager.Instance;
        }

        /// <summary>
        /// This wrapper sets no field itself, so the order reaches the manager exactly as the
        /// setters left it; the manager's bool is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddBillOrderData(object e, object o)
        {
            return ((BillsManager)e).AddBillOrderData((GarviTro.bill_order_data)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWebServiceManager()
        {
            return WebServiceManager.Instance;
        }

        /// <summary>
        /// The first argument must be the WebServiceManager from GetWebServiceManager; the bool
        /// from isBossAllowUpload is returned as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsBossAllowUpload(object e)
        {
            return ((WebServiceManager)e).isBossAllowUpload();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUploadOperatorName(object e, object o)
        {
            ((GarviTro.web_sjscjl)e).v_operator_name = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBossManager()
        {
            return BossManager.Instance;
        }

        /// <summary>
        /// Needs the BossManager from GetBossManager as its argument; the message id is returned as
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMessageId(object e)
        {
            return ((BossManager)e).getMessageID();
        }

        /// <summary>
        /// Serializes e through JsonHelper and returns the result as object; SetUploadInfo casts
        /// its value to string, so the two fit together only when the result is a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToJson(object e)
        {
            return QuaviNex.Common.JsonHelper.ToJson(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUploadInfo(object e, object o)
        {
            ((GarviTro.web_sjscjl)e).v_info = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWebUploadRecordManager()
        {
            return WebUploadRecordManager.Instance;
        }

        /// <summary>
        /// Casts to WebUploadRecordManager and web_sjscjl in turn, so a record filled by
        /// SetUploadOperatorName and SetUploadInfo is passed to AddWebSjscjl unchanged and its bool
        /// comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddWebUploadRecord(object e, object o)
        {
            return ((WebUploadRecordManager)e).AddWebSjscjl((GarviTro.web_sjscjl)o);
        }

        /// <summary>
        /// Deposit setters follow the same string-cast rule; this one and SetHandOrderNo both write
        /// a field named v_dd_no, one on the deposit and one on the hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDepositOrderNo(object e, object o)
        {
            ((GarviTro.bill_deposit_data)e).v_dd_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCashierWayNo(object e)
        {
            return ((GarviTro.base_cashier_way)e).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDepositCashierWayNo(object e, object o)
        {
            ((GarviTro.bill_deposit_data)e).v_cashier_way_no = (string)o;
        }

        /// <summary>
        /// Reads v_payment_way; its object result fits SetDepositCashierWayName, which writes
        /// v_cashier_way_name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCashierWayPaymentWay(object e)
        {
            return ((GarviTro.base_cashier_way)e).v_payment_way;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDepositCashierWayName(object e, object o)
        {
            ((GarviTro.bill_deposit_data)e).v_cashier_way_name = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDepositOperator(object e, object o)
        {
            ((GarviTro.bill_deposit_data)e).v_operater = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDepositShiftName(object e, object o)
        {
            ((GarviTro.bill_deposit_data)e).v_shift_name = (string)o;
        }

        /// <summary>
        /// Uses the same BillsManager instance as AddBillOrderData; the deposit's bool result is
        /// returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddBillDeposit(object e, object o)
        {
            return ((BillsManager)e).AddBillDeposit((GarviTro.bill_deposit_data)o);
        }

        /// <summary>
        /// The hand setters only assign fields of the given base_hand_info and call no manager;
        /// UpdateHand is the wrapper that passes a hand to HandManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandAccountingRulesName(object e, object o)
        {
            ((GarviTro.base_hand_info)e).v_jfgz_name = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandOrderNo(object e, object o)
        {
            ((GarviTro.base_hand_info)e).v_dd_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandGroupNo(object e, object o)
        {
            ((GarviTro.base_hand_info)e).v_zuhao_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandRoomNo(object e, object o)
        {
            ((GarviTro.base_hand_info)e).v_room_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandRoomName(object e, object o)
        {
            ((GarviTro.base_hand_info)e).v_room_name = (string)o;
        }

        /// <summary>
        /// Returns the bool from HandManager.UpdateHand as is; the first argument must be a
        /// HandManager, which no wrapper in this class supplies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdateHand(object e, object o)
        {
            return ((HandManager)e).UpdateHand((GarviTro.base_hand_info)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRoomInfoManager()
        {
            return RoomInfoManager.Instance;
        }

        /// <summary>
        /// Looks up a room model by int key on the RoomInfoManager from GetRoomInfoManager and
        /// returns it as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetRoomInfoModel(object e, int o)
        {
            return ((RoomInfoManager)e).GetRoomInfoModel(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandOrderNo(object e)
        {
            return ((GarviTro.base_hand_info)e).v_dd_no;
        }

        /// <summary>
        /// string.Concat treats a null part as empty: Concat("A1", null) returns "A1", and
        /// Concat(null, null) returns an empty string. Both arguments must be strings or null, else
        /// the cast throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat(object e, object o)
        {
            return string.Concat((string)e, (string)o);
        }

        /// <summary>
        /// Turns a RuntimeTypeHandle, as obtained from typeof, into its Type; WriteInfoLog takes
        /// that Type as its first argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle e)
        {
            return Type.GetTypeFromHandle(e);
        }

        /// <summary>
        /// The message is cast to string before LogHelper.WriteInfoLog, so a result of Format or
        /// Concat can be passed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteInfoLog(Type e, object o)
        {
            LogHelper.WriteInfoLog(e, (string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOrderRoomName(object e)
        {
            return ((GarviTro.bill_order_data)e).v_room_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOrderHandNo(object e)
        {
            return ((GarviTro.bill_order_data)e).v_hand_no;
        }

        /// <summary>
        /// The second argument must be an object[] supplying the placeholders: Format("{0}/{1}",
        /// new object[] { "R1", "H2" }) returns "R1/H2". A placeholder index past the array's end
        /// throws FormatException, and a null array throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Format(object e, object o)
        {
            return string.Format((string)e, ((object[])o));
        }

        /// <summary>
        /// Forwards the two strings and bills_no to SystemLogger.InsertLoggerToSystem in that
        /// order; a null string passes through as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InsertSystemLog(object e, object o, int bills_no)
        {
            SystemLogger.InsertLoggerToSystem((string)e, (string)o, bills_no);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetServerItemPk(object e)
        {
            return ((GarviTro.base_server_item_info)e).pk;
        }

        /// <summary>
        /// Returns the int from ItemsComManager.modifyPrestoreItemServerDuration; the caller's
        /// variable is not changed, since ints are passed by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ModifyPrestoreItemServerDuration(int i_service_duration)
        {
            return ItemsComManager.modifyPrestoreItemServerDuration(i_service_duration);
        }

        /// <summary>
        /// Server item fields pair with prestore item fields through these getters and setters:
        /// v_no to v_item_no, v_name to v_item_name, v_type_no to v_item_type_no, and v_type_name
        /// to v_item_type_name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServerItemNo(object e)
        {
            return ((GarviTro.base_server_item_info)e).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreItemNo(object e, object o)
        {
            ((GarviTro.bill_prestore_item)e).v_item_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServerItemName(object e)
        {
            return ((GarviTro.base_server_item_info)e).v_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreItemName(object e, object o)
        {
            ((GarviTro.bill_prestore_item)e).v_item_name = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServerItemTypeNo(object e)
        {
            return ((GarviTro.base_server_item_info)e).v_type_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreItemTypeNo(object e, object o)
        {
            ((GarviTro.bill_prestore_item)e).v_item_type_no = (string)o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServerItemTypeName(object e)
        {
            return ((GarviTro.base_server_item_info)e).v_type_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreItemTypeName(object e, object o)
        {
            ((GarviTro.bill_prestore_item)e).v_item_type_name = (string)o;
        }

        /// <summary>
        /// Follows the same string-cast rule as the other setters; GetUserAccountName returns a
        /// value of the shape this accepts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreOperatorName(object e, object o)
        {
            ((GarviTro.bill_prestore_item)e).v_operator_name = (string)o;
        }
    }
}

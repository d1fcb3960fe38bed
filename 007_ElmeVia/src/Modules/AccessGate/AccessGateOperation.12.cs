/*
 * Thin static wrappers for the card-swipe operation class: each takes loosely typed object
 * arguments, casts them to the concrete member, bill, hand-tag or web-service types, and performs
 * one operation, such as a decimal or date calculation, a field read or write, or a call on a
 * manager. Manager singletons come out of the Get...Manager methods typed as object and go back in
 * as the first argument of the wrappers that cast them to the same type. Setters fill consumption,
 * integral, recharge, operation and prestore records one field at a time, and the Add wrappers
 * hand a record to its manager and return the bool result as is. Every wrapper is marked
 * NoInlining, so the JIT keeps each one as its own call frame.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.PointManagement;

namespace ElmeVia.Modules.AccessGate
{
    /// <summary>
    /// 刷卡操作
    /// </summary>
    public partial class AccessGateOperation
    {
        #region 数值与日期辅助

        /// <summary>
        /// Decimal arithmetic is always checked: if the sum exceeds the decimal range (about
        /// 7.9e28) an OverflowException is thrown rather than the value wrapping.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal AddDecimal(decimal left, decimal right)
        {
            return left + right;
        }

        /// <summary>
        /// Throws DivideByZeroException when right is 0. The quotient is rounded to decimal
        /// precision, e.g. 10m / 3m gives 3.3333333333333333333333333333, so multiplying back by 3
        /// yields 9.9999999999999999999999999999, not 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal DivideDecimal(decimal left, decimal right)
        {
            return left / right;
        }

        /// <summary>
        /// An out-of-range product throws OverflowException; scales combine, so 1.5m * 2.25m gives
        /// 3.375m.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal MultiplyDecimal(decimal left, decimal right)
        {
            return left * right;
        }

        /// <summary>
        /// Only the sign flips, and the decimal range is symmetric, so negating any decimal cannot
        /// overflow; a positive amount becomes the matching negative one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal NegateDecimal(decimal value)
        {
            return -value;
        }

        /// <summary>
        /// The comparison is inclusive, and decimal compares values regardless of trailing zeros,
        /// so 5.00m and 5m count as less-or-equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDecimalLessOrEqual(decimal left, decimal right)
        {
            return left <= right;
        }

        /// <summary>
        /// Convert.ToDecimal(object) returns 0 for null, converts numeric and IConvertible values,
        /// and parses strings with the current culture; other objects throw InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal ObjectToDecimal(object value)
        {
            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// The cast throws InvalidCastException for non-string input; a null string converts to 0,
        /// and the text is parsed with the current culture, so "12.50" is read as 12.50m only where
        /// '.' is the decimal separator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal StringToDecimal(object value)
        {
            return Convert.ToDecimal((string)value);
        }

        /// <summary>
        /// Unlike StringToDecimal, null is not treated as zero: int.Parse throws
        /// ArgumentNullException for null, FormatException for text such as "1.5" or "", and
        /// OverflowException above 2147483647.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseInt(object value)
        {
            return int.Parse((string)value);
        }

        /// <summary>
        /// Both arguments are cast to string first, so == compares contents ordinally and
        /// case-sensitively instead of comparing object references; two nulls are equal, while null
        /// and "" are not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object left, object right)
        {
            return (string)left == (string)right;
        }

        /// <summary>
        /// The separators argument must be a char[]; empty entries are kept, so "a,,b" split on ','
        /// yields three elements "a", "", "b". A null or empty separator array splits on white
        /// space. The string[] result is returned as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitString(object value, object separators)
        {
            return ((string)value).Split((char[])separators);
        }

        /// <summary>
        /// DateTime.Today is the local date at midnight with Kind Local, so comparisons against it
        /// ignore the current time of day.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetToday()
        {
            return DateTime.Today;
        }

        /// <summary>
        /// Parsing follows the current culture; null throws ArgumentNullException and unrecognised
        /// text throws FormatException. A date-only string yields midnight of that day.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime ParseDateTime(object value)
        {
            return DateTime.Parse((string)value);
        }

        /// <summary>
        /// Returns a negative number, zero or a positive number as left is earlier than, equal to
        /// or later than right; only ticks are compared, so differing Kind values are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareDateTime(DateTime left, DateTime right)
        {
            return DateTime.Compare(left, right);
        }

        /// <summary>
        /// Like the other date comparisons this compares ticks; a parsed date-only value for the
        /// current day equals GetToday's value, so it passes both the &lt;= and &gt;= checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDateTimeLessOrEqual(DateTime left, DateTime right)
        {
            return left <= right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDateTimeGreaterOrEqual(DateTime left, DateTime right)
        {
            return left >= right;
        }

        /// <summary>
        /// Strict comparison: a value equal to right, such as two midnights of the same day,
        /// returns false here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDateTimeLess(DateTime left, DateTime right)
        {
            return left < right;
        }

        #endregion

        #region 日志与单例

        /// <summary>
        /// Title and content must be strings or null; bills_no passes through unchanged to
        /// SystemLogger.InsertLoggerToSystem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InsertSystemLog(object title, object content, int bills_no)
        {
            SystemLogger.InsertLoggerToSystem((string)title, (string)content, bills_no);
        }

        /// <summary>
        /// The singleton is returned as object; UploadMemberIntegral and UploadMemberProfileMoney
        /// cast their first argument back to WebServiceManager, matching this value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWebServiceManager()
        {
            return WebServiceManager.Instance;
        }

        /// <summary>
        /// Returned as object; AddMemberIntegral casts its manager argument to IntegralManager,
        /// matching this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIntegralManager()
        {
            return IntegralManager.Instance;
        }

        /// <summary>
        /// GetHandModelByNo casts its manager argument to HandManager, matching this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandManager()
        {
            return HandManager.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetItemsComManager()
        {
            return ItemsComManager.Instance;
        }

        #endregion

        #region 会员资料

        /// <summary>
        /// The manager must be a MemberProfileManager and the member a mem_data, or the casts throw
        /// InvalidCastException; the bool from UpdateMemMoney is returned unchanged, so callers
        /// decide what a false result means.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdateMemberMoney(object manager, object member)
        {
            return ((MemberProfileManager)manager).UpdateMemMoney((mem_data)member);
        }

        /// <summary>
        /// Same casting rules as UpdateMemberMoney; the bool from UpdateMemJiFen is passed through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdateMemberIntegral(object manager, object member)
        {
            return ((MemberProfileManager)manager).UpdateMemJiFen((mem_data)member);
        }

        /// <summary>
        /// As in every getter here, a null member leads to a NullReferenceException on the field
        /// access; the field value itself may be null and is returned as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberTypeName(object member)
        {
            return ((mem_data)member).v_hy_lx_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSolarBirthday(object member)
        {
            return ((mem_data)member).v_yl_birthday;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLunarBirthday(object member)
        {
            return ((mem_data)member).v_nl_birthday;
        }

        /// <summary>
        /// Reads from a mem_type, not a mem_data. GetIntegralRuleModel casts its typeNo to string,
        /// so a value from here passes through only if it is a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberTypeNo(object memberType)
        {
            return ((mem_type)memberType).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIntegralRuleModel(object manager, object typeNo)
        {
            return ((MemberProfileManager)manager).getLxJfgzModel((string)typeNo);
        }

        #endregion

        #region 会员消费记录

        /// <summary>
        /// Only the member is cast; the four decimal amounts go to saveMemberConsumeInfo unchanged
        /// and in the same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveMemberConsume(object member, decimal scMoney, decimal zsMoney, decimal qkMoney, decimal XiaoFei)
        {
            saveMemberConsumeInfo((mem_data)member, scMoney, zsMoney, qkMoney, XiaoFei);
        }

        /// <summary>
        /// Each consumption setter casts the record to mem_consumption and the value to string,
        /// overwriting one field; a null value is stored as null, while a non-string value throws
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionBillsNo(object consumption, object value)
        {
            ((mem_consumption)consumption).v_dd_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionTypeName(object consumption, object value)
        {
            ((mem_consumption)consumption).v_hy_lx_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionTypeNo(object consumption, object value)
        {
            ((mem_consumption)consumption).v_hy_lx_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionMemberName(object consumption, object value)
        {
            ((mem_consumption)consumption).v_hy_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionMemberNo(object consumption, object value)
        {
            ((mem_consumption)consumption).v_hy_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionOperatorName(object consumption, object value)
        {
            ((mem_consumption)consumption).v_operator_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionCardNo(object consumption, object value)
        {
            ((mem_consumption)consumption).v_card_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionMobile(object consumption, object value)
        {
            ((mem_consumption)consumption).v_mobile = (string)value;
        }

        /// <summary>
        /// Together with SetConsumptionContent this lets a caller read the content text, extend it
        /// and write it back on the same record.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConsumptionContent(object consumption)
        {
            return ((mem_consumption)consumption).v_consume_content;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConsumptionContent(object consumption, object value)
        {
            ((mem_consumption)consumption).v_consume_content = (string)value;
        }

        /// <summary>
        /// The record object itself is passed, so fields set through the setters above before this
        /// call are part of what hyXfAdd receives; the bool result is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddMemberConsumption(object manager, object consumption)
        {
            return ((MemberProfileManager)manager).hyXfAdd((mem_consumption)consumption);
        }

        /// <summary>
        /// Same contract as AddMemberConsumption, forwarding to hyXfUpdate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdateMemberConsumption(object manager, object consumption)
        {
            return ((MemberProfileManager)manager).hyXfUpdate((mem_consumption)consumption);
        }

        /// <summary>
        /// Looks up by member number through getHyxfModel; GetLastMemberConsumeModel uses a
        /// separate query, getLastHyxfModelForMember, with the same string key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberConsumeModel(object manager, object memberNo)
        {
            return ((MemberProfileManager)manager).getHyxfModel((string)memberNo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLastMemberConsumeModel(object manager, object memberNo)
        {
            return ((MemberProfileManager)manager).getLastHyxfModelForMember((string)memberNo);
        }

        #endregion

        #region 消费商品信息

        /// <summary>
        /// The argument must be a CheckoutManager.SellProductInfoModel; SelectAllProductInfo is
        /// returned as object, while GetAllProductUnit expects a
        /// CheckoutManager.AllProductInfoModel, a different type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectAllProductInfo(object productInfo)
        {
            return ((CheckoutManager.SellProductInfoModel)productInfo).SelectAllProductInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSellProductName(object productInfo)
        {
            return ((CheckoutManager.SellProductInfoModel)productInfo).Name;
        }

        /// <summary>
        /// Quantity comes back as decimal, not boxed, so it can go straight into MultiplyDecimal or
        /// AddDecimal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal GetSellProductQuantity(object productInfo)
        {
            return ((CheckoutManager.SellProductInfoModel)productInfo).Quantity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAllProductUnit(object productInfo)
        {
            return ((CheckoutManager.AllProductInfoModel)productInfo).Unit;
        }

        #endregion

        #region 会员积分记录

        /// <summary>
        /// Each integral setter casts to mem_integral and string and overwrites one field, with the
        /// same null and cast rules as the consumption setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIntegralOperatorName(object integral, object value)
        {
            ((mem_integral)integral).v_operator_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIntegralBillsNo(object integral, object value)
        {
            ((mem_integral)integral).v_dd_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIntegralMemberNo(object integral, object value)
        {
            ((mem_integral)integral).v_hy_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIntegralCardNo(object integral, object value)
        {
            ((mem_integral)integral).v_card_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIntegralTypeName(object integral, object value)
        {
            ((mem_integral)integral).v_hy_lx_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIntegralTypeNo(object integral, object value)
        {
            ((mem_integral)integral).v_hy_lx_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIntegralMemberName(object integral, object value)
        {
            ((mem_integral)integral).v_hy_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIntegralMark(object integral)
        {
            return ((mem_integral)integral).v_mark;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIntegralOperatorName(object integral)
        {
            return ((mem_integral)integral).v_operator_name;
        }

        /// <summary>
        /// The int pk read here has the type UploadMemberIntegral takes, which links a stored
        /// integral record to its upload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetIntegralPk(object integral)
        {
            return ((mem_integral)integral).pk;
        }

        /// <summary>
        /// The manager here is an IntegralManager, unlike the other Add wrappers, which cast to
        /// MemberProfileManager; passing the wrong manager throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddMemberIntegral(object manager, object integral)
        {
            return ((IntegralManager)manager).hyJfAdd((mem_integral)integral);
        }

        /// <summary>
        /// The pk goes unchanged to UpdateBossMemberIntegral; the wrapper returns nothing, so a
        /// caller gets no result from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UploadMemberIntegral(object webService, int pk)
        {
            ((WebServiceManager)webService).UpdateBossMemberIntegral(pk);
        }

        /// <summary>
        /// The rule must be a mem_integration_rule and the member a mem_data; jifen is passed
        /// through and the decimal from calJifenDouble is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal CalculateJifen(decimal jifen, object rule, object member)
        {
            return calJifenDouble(jifen, (mem_integration_rule)rule, (mem_data)member);
        }

        /// <summary>
        /// The member type is cast before the member, following the parameter order of
        /// integralAutoChangeBalance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ChangeIntegralToBalance(object memberType, object member, decimal integral)
        {
            integralAutoChangeBalance((mem_type)memberType, (mem_data)member, integral);
        }

        #endregion

        #region 会员充值记录

        /// <summary>
        /// Both arguments reach XrblLoEqOD uncast, so this wrapper imposes no type checks of its
        /// own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeXrblLoEqOD(object first, object second)
        {
            XrblLoEqOD(first, second);
        }

        /// <summary>
        /// Recharge setters cast to mem_recharge_record and string and overwrite one field each,
        /// with the same null and cast behaviour as the other setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRechargeCardNo(object record, object value)
        {
            ((mem_recharge_record)record).v_card_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRechargeTypeName(object record, object value)
        {
            ((mem_recharge_record)record).v_hy_lx_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRechargeTypeNo(object record, object value)
        {
            ((mem_recharge_record)record).v_hy_lx_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRechargeMemberName(object record, object value)
        {
            ((mem_recharge_record)record).v_hy_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRechargeMemberNo(object record, object value)
        {
            ((mem_recharge_record)record).v_hy_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRechargeMark(object record, object value)
        {
            ((mem_recharge_record)record).v_mark = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRechargeOperatorName(object record, object value)
        {
            ((mem_recharge_record)record).v_operator_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRechargePayKindName(object record, object value)
        {
            ((mem_recharge_record)record).v_pay_kind_name = (string)value;
        }

        /// <summary>
        /// The manager must be a MemberProfileManager; the bool from hyCzjlAdd is returned
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddRechargeRecord(object manager, object record)
        {
            return ((MemberProfileManager)manager).hyCzjlAdd((mem_recharge_record)record);
        }

        /// <summary>
        /// This int matches UploadMemberProfileMoney's pk parameter, in the same way GetIntegralPk
        /// matches UploadMemberIntegral.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetRechargePk(object record)
        {
            return ((mem_recharge_record)record).pk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UploadMemberProfileMoney(object webService, int pk)
        {
            ((WebServiceManager)webService).UpdateBossMemberProfileMoney(pk);
        }

        #endregion

        #region 会员卡操作记录

        /// <summary>
        /// Operation setters cast to mem_manage_operation and string; AddManageOperation then
        /// passes such a record to hykCzAdd.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOperationMemberNo(object operation, object value)
        {
            ((mem_manage_operation)operation).v_hy_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOperationOperatorName(object operation, object value)
        {
            ((mem_manage_operation)operation).v_operator_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOperationMark(object operation, object value)
        {
            ((mem_manage_operation)operation).v_mark = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddManageOperation(object manager, object operation)
        {
            return ((MemberProfileManager)manager).hykCzAdd((mem_manage_operation)operation);
        }

        #endregion

        #region 刷卡限制

        /// <summary>
        /// The int returned here has the type GetLimitConsumeMoneyOfType takes as its first
        /// argument, alongside the same kind of mem_type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSwipingCardLimitType(object memberType)
        {
            return swipingCardLimitType((mem_type)memberType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DetectSlotCardPayment(object member, object memberType)
        {
            return detectMemberSlotCardPayment((mem_data)member, (mem_type)memberType);
        }

        /// <summary>
        /// The value reaches y5rl2VGtTm uncast, and its bool result comes back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool InvokeY5rl2VGtTm(object value)
        {
            return y5rl2VGtTm(value);
        }

        /// <summary>
        /// xfMoney is passed with the cast member type, and the decimal from getShuaKaLimitMoney is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal GetSwipingLimitMoney(object memberType, decimal xfMoney)
        {
            return getShuaKaLimitMoney((mem_type)memberType, xfMoney);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal GetLimitConsumeMoneyOfType(int limitType, object memberType)
        {
            return getLimitConsumeMoney(limitType, (mem_type)memberType);
        }

        /// <summary>
        /// payMoney is passed with the cast member and member type, and the bool from
        /// detectMemberSlotCardLimitMoney is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DetectSlotCardLimitMoney(object member, object memberType, decimal payMoney)
        {
            return detectMemberSlotCardLimitMoney((mem_data)member, (mem_type)memberType, payMoney);
        }

        /// <summary>
        /// The card number must be a string; the day is passed as given, so a value from GetToday
        /// carries midnight of the local date.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal GetSlotCardMoneyOfDay(object manager, object cardNo, DateTime day)
        {
            return ((MemberProfileManager)manager).getSlotCardMoneyOfCurrentDay((string)cardNo, day);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSlotCardCountsOfDay(object manager, object cardNo, DateTime day)
        {
            return ((MemberProfileManager)manager).getSlotCardCountsOfCurrentDay((string)cardNo, day);
        }

        /// <summary>
        /// start and end are passed in that order, so swapping them at the call changes the range
        /// the manager receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSlotCardCountsBetween(object manager, object cardNo, DateTime start, DateTime end)
        {
            return ((MemberProfileManager)manager).getSlotCardCountsOfDate((string)cardNo, start, end);
        }

        #endregion

        #region 手牌与订单

        /// <summary>
        /// The hand number must be a string; the model comes back as object and is read through the
        /// GetHand... getters, which cast it to base_hand_info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandModelByNo(object manager, object handNo)
        {
            return ((HandManager)manager).GetNoHandModel((string)handNo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandBillsNo(object hand)
        {
            return ((base_hand_info)hand).v_dd_no;
        }

        /// <summary>
        /// i_type_pk is an int field, so it is returned without boxing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHandTypePk(object hand)
        {
            return ((base_hand_info)hand).i_type_pk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandNo(object hand)
        {
            return ((base_hand_info)hand).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandName(object hand)
        {
            return ((base_hand_info)hand).v_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandRoomNo(object hand)
        {
            return ((base_hand_info)hand).v_room_no;
        }

        /// <summary>
        /// Reads from a base_mdz_device_info, not a base_hand_info, and returns the field as
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDeviceHandServicePk(object device)
        {
            return ((base_mdz_device_info)device).v_hand_service_pk;
        }

        /// <summary>
        /// The manager must be a BillsManager; the bill order model is returned as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object QueryBillOrderDataModel(object manager, object billsNo)
        {
            return ((BillsManager)manager).GetBillOrderDataModel((string)billsNo);
        }

        /// <summary>
        /// type and billsNo are passed to GetPrestoreItemModels in that order, and the result is
        /// returned as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object QueryPrestoreItemModels(object manager, int type, object billsNo)
        {
            return ((BillsManager)manager).GetPrestoreItemModels(type, (string)billsNo);
        }

        /// <summary>
        /// The argument must be exactly a List&lt;base_server_item_info&gt;; a list of another
        /// element type throws InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetServerItemCount(object items)
        {
            return ((List<base_server_item_info>)items).Count;
        }

        /// <summary>
        /// Prestore setters cast to bill_prestore_item and string and overwrite one field each,
        /// like the other setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreBillsNo(object item, object value)
        {
            ((bill_prestore_item)item).v_bills_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreProductNo(object item, object value)
        {
            ((bill_prestore_item)item).v_sp_no = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreProductName(object item, object value)
        {
            ((bill_prestore_item)item).v_sp_name = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreRoomNo(object item, object value)
        {
            ((bill_prestore_item)item).v_room_no = (string)value;
        }

        #endregion
    }
}

/*
 * Thin static adapters let the rest of RoomDataManager pass entities, managers, lists and strings
 * around as plain object values. Each helper casts its arguments to one concrete type, then does
 * one thing: reads or writes a field, forwards to one manager or library call, or returns a count.
 * The manager singletons come out of GetGoodsManagement and GetTimeRulesManager typed as object
 * and have to be passed back into the matching *Of helpers, which cast them again. No state is
 * kept between calls. A wrong argument type fails at the cast with InvalidCastException, and a
 * null entity or manager fails on member access with NullReferenceException.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.API.DataManager.Param;
using QuaviNex.Log;


namespace ObleTra.Modules
{
    public partial class RoomDataManager
    {
        /// <summary>
        /// The value must be a string or null. Null passes the cast and is stored as null; any
        /// other type throws at the cast.
        /// </summary>
        internal static void SetConsumeRuleName(object o, object s) => ((base_room_consume_rule)o).v_name = (string)s;

        /// <summary>
        /// Only a string or null is accepted. Parsing, and the result for text that cannot be
        /// parsed, are left to DataExtensions.ConvertStringTolong.
        /// </summary>
        internal static long ConvertToLong(object o)
        {
            return DataExtensions.ConvertStringTolong((string)o);
        }

        /// <summary>
        /// The long is handed to HttpRequestManager unchanged, so the units it is read in and the
        /// kind of DateTime returned are decided there.
        /// </summary>
        internal static DateTime TimeStampToDateTime(long timeStamp)
        {
            return HttpRequestManager.LongTimeStampToDateTime(timeStamp);
        }

        internal static int ConvertToInt(object o)
        {
            return DataExtensions.ConvertStringToInt((string)o);
        }

        /// <summary>
        /// Returns the shared GoodsManagement instance typed as object. Pass it as the first
        /// argument of GetServiceItemNoModelOf, which casts it back.
        /// </summary>
        internal static object GetGoodsManagement()
        {
            return GarviTro.BLL.GoodsManagement.GoodsManagement.Instance;
        }

        internal static object GetServiceItemNoModelOf(object o, object s) => ((GarviTro.BLL.GoodsManagement.GoodsManagement)o).GetServiceItemNoModel((string)s);

        /// <summary>
        /// Reads the int field directly, so a null item throws NullReferenceException instead of
        /// returning 0.
        /// </summary>
        internal static int GetServerItemPk(object o) => ((base_server_item_info)o).pk;

        internal static object GetServerItemName(object o) => ((base_server_item_info)o).v_name;

        internal static void SetConsumeRulePxNameBt(object o, object s) => ((base_room_consume_rule)o).v_px_name_bt = (string)s;

        internal static int GetConsumeRulePk(object o) => ((base_room_consume_rule)o).pk;

        internal static object GetConsumeRuleName(object o) => ((base_room_consume_rule)o).v_name;

        /// <summary>
        /// Uses composite formatting with a single argument: FormatText("Room {0} saved", "A01")
        /// yields "Room A01 saved". A format string that contains {1} throws FormatException,
        /// because only one argument is supplied.
        /// </summary>
        internal static object FormatText(object o, object s)
        {
            return string.Format((string)o, s);
        }

        internal static void InsertSystemLogger(object o, object s, int bills_no)
        {
            SystemLogger.InsertLoggerToSystem((string)o, (string)s, bills_no);
        }

        internal static bool UpdateConsumeRuleOf(object o, object s) => ((RoomInfoManager)o).UpdateRoomConsumeRule((base_room_consume_rule)s);

        internal static bool AddConsumeRuleOf(object o, object s) => ((RoomInfoManager)o).AddRoomConsumeRule((base_room_consume_rule)s);

        /// <summary>
        /// The cast needs exactly List&lt;VersionParam&gt;. A list with any other element type
        /// throws InvalidCastException instead of returning a count, and the same holds for each of
        /// the other *Count helpers.
        /// </summary>
        internal static int VersionParamCount(object o) => ((List<VersionParam>)o).Count;

        /// <summary>
        /// Takes an int rather than an entity and returns RoomInfoManager's bool result unchanged.
        /// </summary>
        internal static bool DeleteConsumeRuleOf(object o, int s) => ((RoomInfoManager)o).DeleteRoomConsumeRule(s);

        internal static int RoomTypeParamCount(object o) => ((List<RoomTypeParam>)o).Count;

        /// <summary>
        /// Returns the TimeRulesManager singleton typed as object. It is the first argument
        /// expected by GetJfgzModelOf and by every time-rule update, add and delete helper below.
        /// </summary>
        internal static object GetTimeRulesManager()
        {
            return TimeRulesManager.Instance;
        }

        internal static void SetRoomTypeNo(object o, object s) => ((base_room_type)o).v_no = (string)s;

        internal static void SetRoomTypeName(object o, object s) => ((base_room_type)o).v_name = (string)s;

        internal static int GetTimeRulesPk(object o) => ((base_time_rules)o).pk;

        internal static object GetTimeRulesName(object o) => ((base_time_rules)o).v_name;

        internal static void SetRoomTypeMrJfgzName(object o, object s) => ((base_room_type)o).v_mr_jfgz_name = (string)s;

        internal static void SetRoomTypeKxJfgzPk(object o, object s) => ((base_room_type)o).v_kx_jfgz_pk = (string)s;

        internal static void SetRoomTypeKxJfgzName(object o, object s) => ((base_room_type)o).v_kx_jfgz_name = (string)s;

        /// <summary>
        /// Splits on any of the given characters and keeps empty entries. For example,
        /// SplitText("1,2,,3", new[] { ',' }) returns "1", "2", "" and "3". The second argument
        /// must be a char[].
        /// </summary>
        internal static object SplitText(object o, object s) => ((string)o).Split((char[])s);

        internal static object GetJfgzModelOf(object o, object s) => ((TimeRulesManager)o).getJfgzModel((string)s);

        internal static int GetRoomTypePk(object o) => ((base_room_type)o).pk;

        internal static object GetRoomTypeName(object o) => ((base_room_type)o).v_name;

        internal static object GetRoomTypeNo(object o) => ((base_room_type)o).v_no;

        /// <summary>
        /// Two-argument form: FormatText("{0}:{1}", "A", 5) yields "A:5", and a {2} placeholder
        /// would throw FormatException.
        /// </summary>
        internal static object FormatText(object o, object s, object @as)
        {
            return string.Format((string)o, s, @as);
        }

        internal static bool UpdateRoomTypeOf(object o, object s) => ((RoomInfoManager)o).UpdateRoomType((base_room_type)s);

        internal static bool AddRoomTypeOf(object o, object s) => ((RoomInfoManager)o).AddRoomType((base_room_type)s);

        internal static bool DeleteRoomTypeOf(object o, int s) => ((RoomInfoManager)o).DeleteRoomType(s);

        internal static int RoomInfoParamCount(object o) => ((List<RoomInfoParam>)o).Count;

        internal static void SetRoomInfoNo(object o, object s) => ((base_room_Info)o).v_no = (string)s;

        internal static void SetRoomInfoName(object o, object s) => ((base_room_Info)o).v_name = (string)s;

        internal static object GetRoomTypeMrJfgzName(object o) => ((base_room_type)o).v_mr_jfgz_name;

        internal static void SetRoomInfoMrJfgzName(object o, object s) => ((base_room_Info)o).v_mr_jfgz_name = (string)s;

        internal static int GetRoomAreaPk(object o) => ((base_room_area)o).pk;

        /// <summary>
        /// Like the other converters, it accepts only a string or null, and how text is parsed is
        /// decided by DataExtensions.
        /// </summary>
        internal static decimal ConvertToDecimal(object o)
        {
            return DataExtensions.ConvertStringToDecimal((string)o);
        }

        internal static void SetRoomInfoLampSwitchNo(object o, object s) => ((base_room_Info)o).v_lamp_switch_no = (string)s;

        internal static int GetRoomInfoPk(object o) => ((base_room_Info)o).pk;

        internal static object GetRoomInfoName(object o) => ((base_room_Info)o).v_name;

        internal static object GetRoomInfoNo(object o) => ((base_room_Info)o).v_no;

        internal static bool UpdateRoomInfoOf(object o, object s) => ((RoomInfoManager)o).UpdateRoomInfo((base_room_Info)s);

        internal static bool AddRoomInfoOf(object o, object s) => ((RoomInfoManager)o).AddRoomInfo((base_room_Info)s);

        internal static bool DeleteRoomInfoOf(object o, int s) => ((RoomInfoManager)o).DeleteRoomInfo(s);

        internal static int TimeRulesParamCount(object o) => ((List<TimeRulesParam>)o).Count;

        /// <summary>
        /// String == compares characters ordinally and case-sensitively. Two nulls are equal, but
        /// null and "" are not.
        /// </summary>
        internal static bool TextEquals(object o, object s)
        {
            return (string)o == (string)s;
        }

        internal static void SetTimeRulesName(object o, object s) => ((base_time_rules)o).v_name = (string)s;

        internal static bool UpdateTimeRulesOf(object o, object s) => ((TimeRulesManager)o).UpdateTimeRules((base_time_rules)s);

        /// <summary>
        /// Unlike the other add helpers, this returns the int produced by AddTimeRules rather than
        /// a bool.
        /// </summary>
        internal static int AddTimeRulesOf(object o, object s) => ((TimeRulesManager)o).AddTimeRules((base_time_rules)s);

        internal static void SetTimeRulesPk(object o, int s) => ((base_time_rules)o).pk = s;

        /// <summary>
        /// Resolves a runtime type handle to its Type, the same lookup typeof performs. The result
        /// fits the first parameter of WriteDebugLog.
        /// </summary>
        internal static Type TypeFromHandle(RuntimeTypeHandle o)
        {
            return Type.GetTypeFromHandle(o);
        }

        internal static object GetExceptionMessage(object o) => ((Exception)o).Message;

        /// <summary>
        /// string.Concat treats a null part as empty, so ConcatText(null, "x") gives "x", and two
        /// nulls give "" instead of throwing.
        /// </summary>
        internal static object ConcatText(object o, object s)
        {
            return string.Concat((string)o, (string)s);
        }

        /// <summary>
        /// The Type is passed through unchanged to LogHelper.WriteDebugLog. The message must be a
        /// string or null.
        /// </summary>
        internal static void WriteDebugLog(Type o, object s)
        {
            LogHelper.WriteDebugLog(o, (string)s);
        }

        /// <summary>
        /// Counts fee entities directly rather than a param list, so the argument must be a
        /// List&lt;base_time_rules_fee&gt;.
        /// </summary>
        internal static int TimeRulesFeeCount(object o) => ((List<base_time_rules_fee>)o).Count;

        internal static int GetTimeRulesFeePk(object o) => ((base_time_rules_fee)o).pk;

        internal static bool UpdateTimeRulesFeeOf(object o, object s) => ((TimeRulesManager)o).UpdateTimeRulesFee((base_time_rules_fee)s);

        internal static bool AddTimeRulesFeeOf(object o, object s) => ((TimeRulesManager)o).AddTimeRulesFee((base_time_rules_fee)s);

        internal static int TimeRulesSessionParamCount(object o) => ((List<timeRulesSessionParam>)o).Count;

        internal static bool DeleteTimeSessionOf(object o, int s) => ((TimeRulesManager)o).DeleteTimeSession(s);

        internal static bool AddTimeSessionOf(object o, object s) => ((TimeRulesManager)o).AddTimeSession((base_time_rules_session)s);

        internal static int ExceedBillingParamCount(object o) => ((List<timeRulesExceedBillingParam>)o).Count;

        internal static bool DeleteTimeExceedBillingOf(object o, int s) => ((TimeRulesManager)o).DeleteTimeExceedBilling(s);

        internal static bool AddTimeExceedBillingOf(object o, object s) => ((TimeRulesManager)o).AddTimeExceedBilling((base_time_rules_exceed_billing)s);

        internal static int StringListCount(object o) => ((List<string>)o).Count;

        /// <summary>
        /// Like the other delete helpers, this takes an int rather than an entity and returns
        /// TimeRulesManager's bool unchanged.
        /// </summary>
        internal static bool DeleteTimeRulesOf(object o, int s) => ((TimeRulesManager)o).DeleteTimeRules(s);
    }
}

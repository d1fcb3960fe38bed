/*
 * Connects the member-profile workflow to the GarviTro data and business-layer types through
 * static forwarders. Each forwarder takes and returns object, casts every argument to its concrete
 * entity, manager or list type, then reads or writes one field or calls one manager method.
 * Member, coupon, auxiliary-information and items-time records get getters and setters. Lookups,
 * adds, updates and deletes go to MemberProfileManager, GoodsManagement, MarketingProgramManager
 * or BillsManager, and a few wrap framework calls for strings, paths, directories and debug
 * logging. No state is kept here, so call order is set entirely by the callers, and a wrong
 * argument type fails at the cast with InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ObleTra.ParamManager.ResultParam;
using GarviTro.Common;
using ObleTra.Common;
using Newtonsoft.Json;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL;
using QuaviNex.Log;
using Newtonsoft.Json.Linq;


namespace ObleTra.Modules
{
    public partial class MemberDataManager
    {
        /// <summary>
        /// Each setter casts the target to mem_data and the value to string. A null value is stored
        /// as null, but a null target throws NullReferenceException on the field write.
        /// </summary>
        internal static void SetMemberPassword(object o, object s) => ((GarviTro.mem_data)o).v_password = (string)s;
        internal static void SetMemberRemark(object o, object s) => ((GarviTro.mem_data)o).v_remark = (string)s;
        internal static void SetMemberTelephone(object o, object s) => ((GarviTro.mem_data)o).v_telephone = (string)s;
        internal static void SetMemberLunarBirthday(object o, object s) => ((GarviTro.mem_data)o).v_yl_birthday = (string)s;
        internal static void SetMemberFingerprint1(object o, object s) => ((GarviTro.mem_data)o).v_zhiwen1 = (string)s;
        internal static void SetMemberFingerprint2(object o, object s) => ((GarviTro.mem_data)o).v_zhiwen2 = (string)s;
        internal static void SetMemberFingerprint3(object o, object s) => ((GarviTro.mem_data)o).v_zhiwen3 = (string)s;
        /// <summary>
        /// Getters return the field boxed as object, so callers must cast the result back to string
        /// themselves.
        /// </summary>
        internal static object GetMemberPassword(object o) => ((GarviTro.mem_data)o).v_password;
        internal static object GetMemberFingerprint1(object o) => ((GarviTro.mem_data)o).v_zhiwen1;
        /// <summary>
        /// The argument must be a string or null; any other type throws InvalidCastException before
        /// the conversion is reached.
        /// </summary>
        internal static long ConvertStringToLong(object o) {
            return GarviTro.Common.DataExtensions.ConvertStringTolong((string)o);
        }
        internal static DateTime TimeStampToDateTime(long timeStamp) {
            return ObleTra.Common.HttpRequestManager.LongTimeStampToDateTime(timeStamp);
        }
        /// <summary>
        /// pk is returned as a plain int rather than boxed, and a null record throws
        /// NullReferenceException instead of yielding zero.
        /// </summary>
        internal static int GetMemberPk(object o) => ((GarviTro.mem_data)o).pk;
        /// <summary>
        /// The first argument is the manager instance and the second the record. The bool is
        /// whatever zlUpdate reports, passed back untouched; AddMemberProfile below follows the
        /// same shape.
        /// </summary>
        internal static bool UpdateMemberProfile(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).zlUpdate((GarviTro.mem_data)s);
        internal static bool AddMemberProfile(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).zlAdd((GarviTro.mem_data)s);
        /// <summary>
        /// Thin forwarders so callers can reach the three savers a member profile runs after it is
        /// stored (coupons, card items, children), in that order, through one uniform object-typed
        /// signature; the arguments are passed on unchanged.
        /// </summary>
        internal static void SaveCoupons(object o, object s) {
            saveMemberCoupons(o, s);
        }
        internal static void SaveItemsTimeData(object o, object s) {
            // Unlike its two neighbours, this forwarder casts both arguments before the call. A
            // wrong type therefore fails here with InvalidCastException rather than inside the
            // saver.
            UpdateMemberItemsTimeData((GarviTro.mem_data)o, (ObleTra.ParamManager.ResultParam.MemberProfileParam)s);
        }
        internal static void SaveChildrenInfo(object o, object s) {
            saveMemberChildrenInfo(o, s);
        }
        /// <summary>
        /// A null list throws NullReferenceException and an empty list yields 0. Every other Count
        /// getter in this class follows the same rule for its own element type.
        /// </summary>
        internal static int GetCashierWayCount(object o) => ((System.Collections.Generic.List<GarviTro.base_cashier_way>)o).Count;
        internal static int GetCashierWayPk(object o) => ((GarviTro.base_cashier_way)o).pk;
        internal static void SetCouponCardNo(object o, object s) => ((GarviTro.mem_discount_coupon)o).v_mem_card_no = (string)s;
        internal static void SetCouponOperator(object o, object s) => ((GarviTro.mem_discount_coupon)o).v_operater = (string)s;
        internal static object GetCouponCardNo(object o) => ((GarviTro.mem_discount_coupon)o).v_mem_card_no;
        /// <summary>
        /// Argument order is manager, int key, then string. The int becomes
        /// GetMemDiscountCouponModel's first parameter and the string its second.
        /// </summary>
        internal static object GetDiscountCouponModel(object o, int s, object @as) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).GetMemDiscountCouponModel(s, (string)@as);
        internal static bool AddDiscountCoupon(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).AddMemDiscountCoupon((GarviTro.mem_discount_coupon)s);
        internal static bool UpdateDiscountCoupon(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).UpdateMemDiscountCoupon((GarviTro.mem_discount_coupon)s);
        internal static bool UpdateCouponTimes(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).UpdateMemCouponTimes((GarviTro.mem_data)s);
        /// <summary>
        /// The record comes back as object. If the lookup yields null, GetAuxiliaryPk on it throws
        /// NullReferenceException, so test for null before reading pk.
        /// </summary>
        internal static object GetAuxiliaryInformationRecord(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).GetAuxiliaryInformationModel((string)s);
        internal static void SetAuxiliaryCardNo(object o, object s) => ((GarviTro.mem_auxiliary_information)o).v_card_no = (string)s;
        internal static void SetAuxiliaryChild1Name(object o, object s) => ((GarviTro.mem_auxiliary_information)o).v_children1_name = (string)s;
        internal static void SetAuxiliaryChild2Name(object o, object s) => ((GarviTro.mem_auxiliary_information)o).v_children2_name = (string)s;
        internal static object GetMemberTypeName(object o) => ((GarviTro.mem_data)o).v_hy_lx_name;
        internal static void SetAuxiliaryTypeName(object o, object s) => ((GarviTro.mem_auxiliary_information)o).v_hy_lx_name = (string)s;
        internal static object GetMemberTypeNo(object o) => ((GarviTro.mem_data)o).v_hy_lx_no;
        internal static void SetAuxiliaryTypeNo(object o, object s) => ((GarviTro.mem_auxiliary_information)o).v_hy_lx_no = (string)s;
        internal static void SetAuxiliaryMemberName(object o, object s) => ((GarviTro.mem_auxiliary_information)o).v_hy_name = (string)s;
        internal static object GetMemberNo(object o) => ((GarviTro.mem_data)o).v_no;
        internal static void SetAuxiliaryMemberNo(object o, object s) => ((GarviTro.mem_auxiliary_information)o).v_hy_no = (string)s;
        internal static int GetAuxiliaryPk(object o) => ((GarviTro.mem_auxiliary_information)o).pk;
        internal static bool UpdateAuxiliaryInformationRecord(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).UpdateAuxiliaryInformation((GarviTro.mem_auxiliary_information)s);
        internal static bool AddAuxiliaryInformationRecord(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).AddAuxiliaryInformation((GarviTro.mem_auxiliary_information)s);
        internal static int GetGiftItemCount(object o) => ((System.Collections.Generic.List<ObleTra.ParamManager.ResultParam.MemberProfileParamGiftItems>)o).Count;
        internal static int GetItemsTimeDataCount(object o) => ((System.Collections.Generic.List<GarviTro.mem_items_time_data>)o).Count;
        /// <summary>
        /// The member number passes to hyTimeDataDeleteByMembenNo exactly as given, so a null
        /// number reaches the manager unchanged.
        /// </summary>
        internal static bool DeleteItemsTimeDataByMemberNo(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).hyTimeDataDeleteByMembenNo((string)s);
        internal static void SetItemsTimeGoodNo(object o, object s) => ((GarviTro.mem_items_time_data)o).v_good_no = (string)s;
        internal static void SetItemsTimeGoodName(object o, object s) => ((GarviTro.mem_items_time_data)o).v_good_name = (string)s;
        internal static void SetItemsTimeCardNo(object o, object s) => ((GarviTro.mem_items_time_data)o).v_card_no = (string)s;
        internal static void SetItemsTimeTypeName(object o, object s) => ((GarviTro.mem_items_time_data)o).v_hy_lx_name = (string)s;
        internal static void SetItemsTimeTypeNo(object o, object s) => ((GarviTro.mem_items_time_data)o).v_hy_lx_no = (string)s;
        internal static void SetItemsTimeMemberName(object o, object s) => ((GarviTro.mem_items_time_data)o).v_hy_name = (string)s;
        internal static void SetItemsTimeMemberNo(object o, object s) => ((GarviTro.mem_items_time_data)o).v_hy_no = (string)s;
        internal static object GetItemsTimeGoodNo(object o) => ((GarviTro.mem_items_time_data)o).v_good_no;
        /// <summary>
        /// These lookups take a GoodsManagement instance, not MemberProfileManager. Service items,
        /// goods and goods types are three separate lookups, each paired with its own pk getter.
        /// </summary>
        internal static object GetServiceItemRecord(object o, object s) => ((GarviTro.BLL.GoodsManagement.GoodsManagement)o).GetServiceItemNoModel((string)s);
        internal static int GetServiceItemPk(object o) => ((GarviTro.base_server_item_info)o).pk;
        internal static object GetGoodsRecord(object o, object s) => ((GarviTro.BLL.GoodsManagement.GoodsManagement)o).GetGoodsNoModel((string)s);
        internal static int GetGoodsPk(object o) => ((GarviTro.base_goods_info)o).pk;
        /// <summary>
        /// The int third argument becomes GetGoodsTypeModel's second parameter, after the string
        /// key.
        /// </summary>
        internal static object GetGoodsTypeRecord(object o, object s, int @as) => ((GarviTro.BLL.GoodsManagement.GoodsManagement)o).GetGoodsTypeModel((string)s, @as);
        internal static int GetGoodsTypePk(object o) => ((GarviTro.base_goods_type)o).pk;
        /// <summary>
        /// Package lookups go to MarketingProgramManager. A null result makes GetPackageDataPk
        /// throw, as with the other pk getters.
        /// </summary>
        internal static object GetPackageDataRecord(object o, object s) => ((GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager)o).GetPackageDataModel((string)s);
        internal static int GetPackageDataPk(object o) => ((GarviTro.sale_package_data)o).pk;
        internal static int GetItemsTimePk(object o) => ((GarviTro.mem_items_time_data)o).pk;
        internal static bool UpdateItemsTimeRecord(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).UpdateItemsTimeData((GarviTro.mem_items_time_data)s);
        internal static bool AddItemsTimeRecord(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).AddItemsTimeData((GarviTro.mem_items_time_data)s);
        internal static object GetItemsTimeGoodName(object o) => ((GarviTro.mem_items_time_data)o).v_good_name;
        /// <summary>
        /// Wraps string.Format with exactly three arguments: "{0}/{1}/{2}" with 1, "a" and null
        /// gives "1/a/". A null format throws ArgumentNullException, and a placeholder above {2}
        /// throws FormatException.
        /// </summary>
        internal static object FormatWithThreeArgs(object o, object s, object @as, object by) {
            return string.Format((string)o, s, @as, by);
        }
        internal static int GetStringListCount(object o) => ((System.Collections.Generic.List<string>)o).Count;
        /// <summary>
        /// string.Concat treats null as empty, so ("ab", null) gives "ab" and two nulls give an
        /// empty string rather than throwing.
        /// </summary>
        internal static object ConcatStrings(object o, object s) {
            return string.Concat((string)o, (string)s);
        }
        /// <summary>
        /// Returns the shared BillsManager.Instance rather than constructing a manager, so the
        /// result can go straight into DeleteBillRequestRecord.
        /// </summary>
        internal static object GetBillsManager() {
            return GarviTro.BLL.BillsManagement.BillsManager.Instance;
        }
        internal static bool DeleteBillRequestRecord(object o, object s) => ((GarviTro.BLL.BillsManagement.BillsManager)o).DeleteBillRequest((string)s);
        internal static int GetVersionCount(object o) => ((System.Collections.Generic.List<ObleTra.ParamManager.ResultParam.VersionParam>)o).Count;
        internal static object GetMemberTypeRecord(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).getLxModel((string)s);
        internal static bool DeleteMemberType(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).DeleteType((string)s);
        internal static int GetMemberStatusCount(object o) => ((System.Collections.Generic.List<ObleTra.ParamManager.ResultParam.MemberStatusParam>)o).Count;
        /// <summary>
        /// The member number is passed first and the int status second, matching
        /// getZLModelByNoStatus.
        /// </summary>
        internal static object GetMemberByNoAndStatus(object o, object s, int @as) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).getZLModelByNoStatus((string)s, @as);
        internal static bool UpdateMemberInfoRecord(object o, object s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).UpdateMemInfo((GarviTro.mem_data)s);
        internal static int GetMemberListCount(object o) => ((System.Collections.Generic.List<GarviTro.mem_data>)o).Count;
        /// <summary>
        /// The key is the int pk, as read by GetMemberPk, not the member number string.
        /// </summary>
        internal static bool DeleteMemberProfile(object o, int s) => ((GarviTro.BLL.MemberManagement.MemberProfileManager)o).zlDelete(s);
        /// <summary>
        /// Together with GetBaseDirectory this yields the application's base folder, which
        /// CombinePath can then join with a subfolder name.
        /// </summary>
        internal static object GetCurrentDomain() {
            return System.AppDomain.CurrentDomain;
        }
        internal static object GetBaseDirectory(object o) => ((System.AppDomain)o).BaseDirectory;
        /// <summary>
        /// Joining "C:\app\" with "logs" gives "C:\app\logs". If the second part is rooted the
        /// first is dropped, and a null part throws ArgumentNullException.
        /// </summary>
        internal static object CombinePath(object o, object s) {
            return System.IO.Path.Combine((string)o, (string)s);
        }
        /// <summary>
        /// Directory.Exists returns false rather than throwing for a null or invalid path, so it
        /// can guard CreateDirectory without its own exception handling.
        /// </summary>
        internal static bool DirectoryExists(object o) {
            return System.IO.Directory.Exists((string)o);
        }
        /// <summary>
        /// Creates any missing parent folders and does nothing if the folder already exists. It
        /// returns the DirectoryInfo boxed as object.
        /// </summary>
        internal static object CreateDirectory(object o) {
            return System.IO.Directory.CreateDirectory((string)o);
        }
        /// <summary>
        /// Turns a RuntimeTypeHandle into the Type that WriteDebugLog takes as its log source.
        /// </summary>
        internal static Type GetTypeFromHandle(RuntimeTypeHandle o) {
            return Type.GetTypeFromHandle(o);
        }
        /// <summary>
        /// Only Message is read; the stack trace and inner exceptions are not returned.
        /// </summary>
        internal static object GetExceptionMessage(object o) => ((Exception)o).Message;
        /// <summary>
        /// The Type is passed through as the log source, and the message is cast to string, so a
        /// non-string message throws InvalidCastException before anything is logged.
        /// </summary>
        internal static void WriteDebugLog(Type o, object s) {
            QuaviNex.Log.LogHelper.WriteDebugLog(o, (string)s);
        }
    }
}

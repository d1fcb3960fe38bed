/*
 * Gives code that holds model and manager objects typed only as object a set of static one-line
 * accessors. Each helper casts its arguments to a concrete type, such as bill_prestore_item,
 * base_goods_info, sale_package_data or ZenrarenDataGridModel, and then does one thing: reads one
 * field, writes one field, or forwards one call to a manager. Getters and setters pair up, so a
 * value read from a goods, room or package object can be written into a prestore item. A manager
 * singleton fetched by one helper is passed as the first argument of the lookup helpers. No fields
 * are declared here, so the helpers share no state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.TicketManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;

namespace ElmeVia.Modules.HandManagers
{
    public partial class HandInfoManager
    {
        /// <summary>
        /// A cast to the wrong type throws InvalidCastException. A null item passes the cast but
        /// throws NullReferenceException on the field read. The same holds for the other
        /// cast-and-read helpers below.
        /// </summary>
        internal static object GetServerItemBarcode(object item)
        {
            return ((base_server_item_info)item).v_barcode;
        }

        /// <summary>
        /// The value goes through a reference cast, so a null value is stored as null. A non-string
        /// value throws InvalidCastException before anything is assigned.
        /// </summary>
        internal static void SetPrestoreAssistantCode(object item, object value)
        {
            ((bill_prestore_item)item).v_assistant_code = (string)value;
        }

        internal static object GetServerItemShortCode(object item)
        {
            return ((base_server_item_info)item).v_short_code;
        }

        internal static void SetPrestorePinyinCode(object item, object value)
        {
            ((bill_prestore_item)item).v_pinyin_code = (string)value;
        }

        /// <summary>
        /// Each call returns a new random Guid from Guid.NewGuid; nothing is cached between calls.
        /// </summary>
        internal static Guid CreateGuid()
        {
            return Guid.NewGuid();
        }

        internal static void SetPrestoreDishesKey(object item, object value)
        {
            ((bill_prestore_item)item).v_dishes_key = (string)value;
        }

        internal static void SetPrestoreBillsNo(object item, object value)
        {
            ((bill_prestore_item)item).v_bills_no = (string)value;
        }

        /// <summary>
        /// Reads the room's v_no. This and GetRoomName pair with SetPrestoreRoomNo and
        /// SetPrestoreRoomName to copy a room's number and name onto a prestore item.
        /// </summary>
        internal static object GetRoomNo(object room)
        {
            return ((base_room_Info)room).v_no;
        }

        internal static void SetPrestoreRoomNo(object item, object value)
        {
            ((bill_prestore_item)item).v_room_no = (string)value;
        }

        internal static object GetRoomName(object room)
        {
            return ((base_room_Info)room).v_name;
        }

        internal static void SetPrestoreRoomName(object item, object value)
        {
            ((bill_prestore_item)item).v_room_name = (string)value;
        }

        internal static void SetPrestoreSpNo(object item, object value)
        {
            ((bill_prestore_item)item).v_sp_no = (string)value;
        }

        internal static void SetPrestoreSpName(object item, object value)
        {
            ((bill_prestore_item)item).v_sp_name = (string)value;
        }

        internal static void SetPrestoreHandNo(object item, object value)
        {
            ((bill_prestore_item)item).v_hand_no = (string)value;
        }

        internal static void SetPrestoreSalesmanNo(object item, object value)
        {
            ((bill_prestore_item)item).v_salesman_no = (string)value;
        }

        internal static void SetPrestoreSalesmanName(object item, object value)
        {
            ((bill_prestore_item)item).v_salesman_name = (string)value;
        }

        internal static void SetPrestoreMark(object item, object value)
        {
            ((bill_prestore_item)item).v_mark = (string)value;
        }

        internal static void SetPrestoreOrderNo(object item, object value)
        {
            ((bill_prestore_item)item).v_order_no = (string)value;
        }

        /// <summary>
        /// Both arguments are cast first, so a wrong manager or item type throws before anything is
        /// added. The bool from BillsManager.AddPrestoreItem is passed back unchanged.
        /// </summary>
        internal static bool AddPrestoreItem(object manager, object item)
        {
            return ((BillsManager)manager).AddPrestoreItem((bill_prestore_item)item);
        }

        /// <summary>
        /// The key must be a string or null. The setting comes straight from
        /// FrontOfficeParameterSetting.GetGeneralSettingForKey, boxed as object.
        /// </summary>
        internal static object GetGeneralSetting(object key)
        {
            return FrontOfficeParameterSetting.GetGeneralSettingForKey((string)key);
        }

        /// <summary>
        /// Both sides are cast to string, so == here is string value equality, not reference
        /// equality. A literal "A" and a separately built "A" compare true, and two nulls compare
        /// true. Null against "" compares false, and a non-string argument throws
        /// InvalidCastException.
        /// </summary>
        internal static bool StringEquals(object left, object right)
        {
            return (string)left == (string)right;
        }

        internal static object GetPrestoreBillsNo(object item)
        {
            return ((bill_prestore_item)item).v_bills_no;
        }

        /// <summary>
        /// The bill number is cast to string and handed to PrintManager.BeAlonePrint;
        /// GetPrestoreBillsNo can supply it from a prestore item.
        /// </summary>
        internal static void PrintAlone(object billNo)
        {
            PrintManager.BeAlonePrint((string)billNo);
        }

        internal static object GetPrestoreSpNo(object item)
        {
            return ((bill_prestore_item)item).v_sp_no;
        }

        internal static object GetPrestoreItemName(object item)
        {
            return ((bill_prestore_item)item).v_item_name;
        }

        /// <summary>
        /// Returns the row's GoodsItem as object, which the base_goods_info helpers below cast
        /// back. A row with a null GoodsItem yields null here, and those helpers then throw on
        /// field access.
        /// </summary>
        internal static object GetGridGoodsItem(object model)
        {
            return ((ZenrarenDataGridModel)model).GoodsItem;
        }

        /// <summary>
        /// The pk comes back as a plain int, so it can go straight into GetGoodsModel without
        /// unboxing.
        /// </summary>
        internal static int GetGoodsPk(object goods)
        {
            return ((base_goods_info)goods).pk;
        }

        internal static object GetGoodsNo(object goods)
        {
            return ((base_goods_info)goods).v_no;
        }

        internal static object GetGoodsName(object goods)
        {
            return ((base_goods_info)goods).v_name;
        }

        /// <summary>
        /// The class is named by its full path because its namespace isn't imported in this file.
        /// The returned Instance is the manager that GetGoodsTypeModel, GetServiceItemModel and
        /// GetGoodsModel expect as their first argument.
        /// </summary>
        internal static object GetGoodsManagement()
        {
            return GarviTro.BLL.GoodsManagement.GoodsManagement.Instance;
        }

        /// <summary>
        /// A typical chain is GetGoodsTypePk, then GetGoodsTypeModel with the GetGoodsManagement
        /// instance, then GetGoodsTypeNo or GetGoodsTypeName. The lookup result must be a
        /// base_goods_type for those last two casts to succeed.
        /// </summary>
        internal static int GetGoodsTypePk(object goods)
        {
            return ((base_goods_info)goods).i_type_pk;
        }

        internal static object GetGoodsTypeModel(object manager, int pk)
        {
            return ((GarviTro.BLL.GoodsManagement.GoodsManagement)manager).GetGoodsTypeModel(pk);
        }

        internal static object GetGoodsTypeNo(object goodsType)
        {
            return ((base_goods_type)goodsType).v_no;
        }

        /// <summary>
        /// Reads the type name already stored on the goods record, with no lookup through
        /// GetGoodsTypeModel.
        /// </summary>
        internal static object GetGoodsInfoTypeName(object goods)
        {
            return ((base_goods_info)goods).v_type_name;
        }

        internal static object GetGoodsBarcode(object goods)
        {
            return ((base_goods_info)goods).v_barcode;
        }

        internal static object GetGoodsShortCode(object goods)
        {
            return ((base_goods_info)goods).v_short_code;
        }

        /// <summary>
        /// Returns the row's PackageItem as object for the sale_package_data helpers below; a null
        /// PackageItem makes those helpers throw.
        /// </summary>
        internal static object GetGridPackageItem(object model)
        {
            return ((ZenrarenDataGridModel)model).PackageItem;
        }

        internal static int GetPackagePk(object package)
        {
            return ((sale_package_data)package).pk;
        }

        internal static object GetPackageNo(object package)
        {
            return ((sale_package_data)package).v_no;
        }

        internal static object GetPackageName(object package)
        {
            return ((sale_package_data)package).v_name;
        }

        /// <summary>
        /// f_price is returned as decimal, so no unboxing is needed. The shortcodes field below
        /// comes back as object.
        /// </summary>
        internal static decimal GetPackagePrice(object package)
        {
            return ((sale_package_data)package).f_price;
        }

        internal static object GetPackageShortCodes(object package)
        {
            return ((sale_package_data)package).v_shortcodes;
        }

        internal static object GetMemberProfileManager()
        {
            return MemberProfileManager.Instance;
        }

        /// <summary>
        /// Delegates to getZLModel on the MemberProfileManager obtained from
        /// GetMemberProfileManager, passing the pk through untouched.
        /// </summary>
        internal static object GetMemberZLModel(object manager, int pk)
        {
            return ((MemberProfileManager)manager).getZLModel(pk);
        }

        internal static object GetMarketingProgramManager()
        {
            return MarketingProgramManager.Instance;
        }

        internal static object GetPrestoreItemNo(object item)
        {
            return ((bill_prestore_item)item).v_item_no;
        }

        /// <summary>
        /// Only a real List&lt;sale_package_detail&gt; passes this cast. Any other collection type,
        /// including an array of the same elements, throws InvalidCastException, and a null list
        /// throws NullReferenceException on Count.
        /// </summary>
        internal static int GetPackageDetailCount(object details)
        {
            return ((List<sale_package_detail>)details).Count;
        }

        internal static object GetPackageDetailGoodNo(object detail)
        {
            return ((sale_package_detail)detail).v_good_no;
        }

        internal static object GetPackageDetailGoodName(object detail)
        {
            return ((sale_package_detail)detail).v_good_name;
        }

        internal static object GetServiceItemModel(object manager, int pk)
        {
            return ((GarviTro.BLL.GoodsManagement.GoodsManagement)manager).GetServiceItemModel(pk);
        }

        internal static object GetGoodsTypeName(object goodsType)
        {
            return ((base_goods_type)goodsType).v_name;
        }

        internal static object GetGoodsModel(object manager, int pk)
        {
            return ((GarviTro.BLL.GoodsManagement.GoodsManagement)manager).GetGoodsModel(pk);
        }

        /// <summary>
        /// Reads the goods field v_specis; SetPrestoreSpecs writes the differently spelled v_specs
        /// on the prestore item.
        /// </summary>
        internal static object GetGoodsSpecs(object goods)
        {
            return ((base_goods_info)goods).v_specis;
        }

        internal static void SetPrestoreSpecs(object item, object value)
        {
            ((bill_prestore_item)item).v_specs = (string)value;
        }

        internal static object GetGoodsUnitName(object goods)
        {
            return ((base_goods_info)goods).v_unit_name;
        }

        /// <summary>
        /// The unit name is stored in the prestore item's v_danwei_name field.
        /// </summary>
        internal static void SetPrestoreUnitName(object item, object value)
        {
            ((bill_prestore_item)item).v_danwei_name = (string)value;
        }

        /// <summary>
        /// The value is cast to string, so passing a boxed number here throws InvalidCastException.
        /// </summary>
        internal static void SetPrestoreItemListType(object item, object value)
        {
            ((bill_prestore_item)item).i_item_list_type = (string)value;
        }

        /// <summary>
        /// i_czqy_pk is handled as a string in both directions. The setter below casts to string,
        /// so a boxed int throws InvalidCastException.
        /// </summary>
        internal static object GetPrestoreCzqyPk(object item)
        {
            return ((bill_prestore_item)item).i_czqy_pk;
        }

        internal static void SetPrestoreCzqyPk(object item, object value)
        {
            ((bill_prestore_item)item).i_czqy_pk = (string)value;
        }

        internal static object GetPrestoreRoomNo(object item)
        {
            return ((bill_prestore_item)item).v_room_no;
        }

        internal static object GetPrestoreRoomName(object item)
        {
            return ((bill_prestore_item)item).v_room_name;
        }

        internal static object GetPrestoreZzDdNo(object item)
        {
            return ((bill_prestore_item)item).v_zz_dd_no;
        }

        internal static void SetPrestoreZzDdNo(object item, object value)
        {
            ((bill_prestore_item)item).v_zz_dd_no = (string)value;
        }

        internal static object GetPrestoreZcInfo(object item)
        {
            return ((bill_prestore_item)item).v_zc_info;
        }

        internal static void SetPrestoreZcInfo(object item, object value)
        {
            ((bill_prestore_item)item).v_zc_info = (string)value;
        }

        internal static object GetPrestoreZsyy(object item)
        {
            return ((bill_prestore_item)item).v_zsyy;
        }

        internal static void SetPrestoreZsyy(object item, object value)
        {
            ((bill_prestore_item)item).v_zsyy = (string)value;
        }

        internal static object GetPrestoreTcryName(object item)
        {
            return ((bill_prestore_item)item).v_tcry_name;
        }

        internal static void SetPrestoreTcryName(object item, object value)
        {
            ((bill_prestore_item)item).v_tcry_name = (string)value;
        }

        internal static object GetPrestoreTcyy(object item)
        {
            return ((bill_prestore_item)item).v_tcyy;
        }

        internal static void SetPrestoreTcyy(object item, object value)
        {
            ((bill_prestore_item)item).v_tcyy = (string)value;
        }

        internal static object GetPrestoreAssistantCode(object item)
        {
            return ((bill_prestore_item)item).v_assistant_code;
        }

        internal static object GetPrestorePinyinCode(object item)
        {
            return ((bill_prestore_item)item).v_pinyin_code;
        }

        internal static object GetPrestoreSpName(object item)
        {
            return ((bill_prestore_item)item).v_sp_name;
        }

        internal static object GetPrestoreDishesKey(object item)
        {
            return ((bill_prestore_item)item).v_dishes_key;
        }

        internal static void SetPrestoreRelevanceKey(object item, object value)
        {
            ((bill_prestore_item)item).v_relevance_key = (string)value;
        }

        /// <summary>
        /// As with the package detail count, only a real List&lt;bill_prestore_item&gt; is
        /// accepted, and a null list throws on Count.
        /// </summary>
        internal static int GetPrestoreItemCount(object items)
        {
            return ((List<bill_prestore_item>)items).Count;
        }

        internal static object GetGridRecordItem(object model)
        {
            return ((ZenrarenDataGridModel)model).RecordItem;
        }

        /// <summary>
        /// Widens an int to decimal exactly; for example, 3 becomes 3m. Every int fits in a
        /// decimal, so there is no rounding or overflow.
        /// </summary>
        internal static decimal ToDecimal(int value)
        {
            return (decimal)value;
        }

        internal static object GetTicketInfoManager()
        {
            return TicketInfoManager.Instance;
        }

        /// <summary>
        /// Forwards the pk unchanged to GetTicketInforModel; the manager is expected to be the
        /// TicketInfoManager.Instance from GetTicketInfoManager.
        /// </summary>
        internal static object GetTicketInfoModel(object manager, int pk)
        {
            return ((TicketInfoManager)manager).GetTicketInforModel(pk);
        }

        /// <summary>
        /// Only changes the record object in memory. UpdateTicketRecord is the helper that passes
        /// the record to the manager.
        /// </summary>
        internal static void SetTicketRecordBillNo(object record, object value)
        {
            ((ticket_record_surface)record).v_bill_no = (string)value;
        }

        internal static void SetTicketRecordHandNo(object record, object value)
        {
            ((ticket_record_surface)record).v_hand_no = (string)value;
        }

        /// <summary>
        /// Returns the bool from TicketInfoManager.UpdateTicketRecord as is.
        /// </summary>
        internal static bool UpdateTicketRecord(object manager, object record)
        {
            return ((TicketInfoManager)manager).UpdateTicketRecord((ticket_record_surface)record);
        }

        internal static object GetGridChildServerItem(object model)
        {
            return ((ZenrarenDataGridModel)model).ChildServerItem;
        }

        /// <summary>
        /// ChildItemCount is read as an int straight from the grid model.
        /// </summary>
        internal static int GetGridChildItemCount(object model)
        {
            return ((ZenrarenDataGridModel)model).ChildItemCount;
        }

        internal static object GetItemsComManager()
        {
            return ItemsComManager.Instance;
        }

        /// <summary>
        /// The hand must be a base_hand_info. The work is done by the manager's
        /// calculateHandBillMoeny, and this helper returns nothing.
        /// </summary>
        internal static void CalculateHandBillMoney(object manager, object hand)
        {
            ((ItemsComManager)manager).calculateHandBillMoeny((base_hand_info)hand);
        }

        /// <summary>
        /// A null value casts to a null string, so null and "" both give true. A single space " "
        /// gives false, and a non-string throws InvalidCastException.
        /// </summary>
        internal static bool IsNullOrEmpty(object value)
        {
            return string.IsNullOrEmpty((string)value);
        }

        /// <summary>
        /// Forwards to HandManager.GetHandGroup and returns its result as object.
        /// </summary>
        internal static object GetHandGroup(object manager)
        {
            return ((HandManager)manager).GetHandGroup();
        }

        /// <summary>
        /// The amount is already typed as decimal, so only the model is cast.
        /// </summary>
        internal static void SetGridServerItemAmount(object model, decimal value)
        {
            ((ZenrarenDataGridModel)model).ServerItemAmount = value;
        }

        /// <summary>
        /// A null value is stored as null because a reference cast of null succeeds. A value of
        /// another type throws before the row is changed.
        /// </summary>
        internal static void SetGridServerItem(object model, object value)
        {
            ((ZenrarenDataGridModel)model).ServerItem = (base_server_item_info)value;
        }

        internal static void SetGridGoodsItem(object model, object value)
        {
            ((ZenrarenDataGridModel)model).GoodsItem = (base_goods_info)value;
        }

        /// <summary>
        /// Looks up a package by pk through MarketingProgramManager. SetGridPackageItem can store
        /// the result on a row only if it is a sale_package_data.
        /// </summary>
        internal static object GetPackageDataModel(object manager, int pk)
        {
            return ((MarketingProgramManager)manager).GetPackageDataModel(pk);
        }

        internal static void SetGridPackageItem(object model, object value)
        {
            ((ZenrarenDataGridModel)model).PackageItem = (sale_package_data)value;
        }

        internal static void SetGridHandInfoData(object model, object value)
        {
            ((ZenrarenDataGridModel)model).HandInfoData = (base_hand_info)value;
        }

        internal static void SetGridYajinMoney(object model, decimal value)
        {
            ((ZenrarenDataGridModel)model).YajinMoney = value;
        }

        /// <summary>
        /// The cast accepts only a base_cashier_way or null; any other object throws before
        /// CashierWay is set.
        /// </summary>
        internal static void SetGridCashierWay(object model, object value)
        {
            ((ZenrarenDataGridModel)model).CashierWay = (base_cashier_way)value;
        }

        internal static void SetGridBillCommissionMoney(object model, decimal value)
        {
            ((ZenrarenDataGridModel)model).BillCommissionMoney = value;
        }

        internal static void SetGridOpenBillingStaffName(object model, object value)
        {
            ((ZenrarenDataGridModel)model).OpenBillingStaffName = (string)value;
        }

        /// <summary>
        /// Returns the staff pk as an int; an object that isn't an emp_staff_info throws
        /// InvalidCastException.
        /// </summary>
        internal static int GetStaffPk(object staff)
        {
            return ((emp_staff_info)staff).pk;
        }
    }
}

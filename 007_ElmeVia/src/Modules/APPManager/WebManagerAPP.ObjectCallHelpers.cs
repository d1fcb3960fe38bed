/*
 * Static forwarding helpers on WebManagerAPP that take loosely typed object arguments, cast them
 * to concrete hand, room, bill, prestore item, goods, staff and grid model types, then read or
 * write one member or call one method. The Get...Manager helpers return each manager's Instance as
 * object, and the lookup, update and Sync helpers cast that value back, so a manager obtained here
 * is what the matching helpers expect as their first argument. The class keeps no state of its
 * own. Every helper is marked NoInlining, so each call keeps its own frame instead of being merged
 * into its caller.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

using GarviTro;

using ElmeVia.Models.Model;
using ElmeVia.Models.Model.APPManagerParameter;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        /// <summary>
        /// Casts handManager to HandManager and handNo to string before the lookup runs. A wrong
        /// runtime type throws InvalidCastException, while a null handNo reaches
        /// GetHandInfoModelToNo as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandInfoByNo(object handManager, object handNo)
        {
            return ((GarviTro.BLL.BaseDataManagement.HandManager)handManager).GetHandInfoModelToNo((string)handNo);
        }

        /// <summary>
        /// Reads v_no straight off the hand. A null hand throws NullReferenceException on the field
        /// read, and the same holds for every single-field getter below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandNo(object hand)
        {
            return ((base_hand_info)hand).v_no;
        }

        /// <summary>
        /// Returns HandInfoManager.Instance as object. ChangeHandRoom, EmptyHandInfo and
        /// TransferAccountsHand cast their first argument back to HandInfoManager, so this value
        /// fits all three.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandInfoManager()
        {
            return HandInfoManager.Instance;
        }

        /// <summary>
        /// The argument order (manager, hand, room) matches handChangeRoom. Swapping hand and room
        /// makes the casts throw InvalidCastException before anything changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ChangeHandRoom(object handInfoManager, object hand, object room)
        {
            ((HandInfoManager)handInfoManager).handChangeRoom((base_hand_info)hand, (base_room_Info)room);
        }

        /// <summary>
        /// Casts the service to WebAppServiceManager and passes the hand number as one string. Each
        /// Sync helper in this file follows this cast-then-forward shape with a single string
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncCancelRelatedHand(object service, object handNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppCancelRelatedHand((string)handNo);
        }

        /// <summary>
        /// The cast needs exactly List&lt;OpenHandModelClassDataHandList&gt;. Another element type
        /// or collection throws InvalidCastException, and a null list throws NullReferenceException
        /// on Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetOpenHandDataCount(object list)
        {
            return ((List<OpenHandModelClassDataHandList>)list).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncOpenHand(object service, object handNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppOpenHand((string)handNo);
        }

        /// <summary>
        /// Forwards GetHandGroup with no arguments and returns its result unchanged as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandGroup(object handManager)
        {
            return ((GarviTro.BLL.BaseDataManagement.HandManager)handManager).GetHandGroup();
        }

        /// <summary>
        /// Returns i_type_pk as a plain int, which is the type GetHandTypeModel takes for typePk,
        /// so the two chain without casts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHandTypePk(object hand)
        {
            return ((base_hand_info)hand).i_type_pk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandTypeModel(object handManager, int typePk)
        {
            return ((GarviTro.BLL.BaseDataManagement.HandManager)handManager).GetHandTypeModel(typePk);
        }

        /// <summary>
        /// The value arrives as decimal, so the property gets it without unboxing. The grid model
        /// must be a ZenrarenDataGridModel, as it must for every grid setter below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetServerItemAmount(object gridModel, decimal value)
        {
            ((ZenrarenDataGridModel)gridModel).ServerItemAmount = value;
        }

        /// <summary>
        /// Returns the GoodsManagement Instance. GetServiceItemModel, GetGoodsModel and
        /// GetServiceItemByNo cast their first argument back to this type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGoodsManagement()
        {
            return GarviTro.BLL.GoodsManagement.GoodsManagement.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServiceItemModel(object goodsManagement, int pk)
        {
            return ((GarviTro.BLL.GoodsManagement.GoodsManagement)goodsManagement).GetServiceItemModel(pk);
        }

        /// <summary>
        /// Stores the object as base_server_item_info. A null serverItem casts to null and is
        /// assigned as null, while any other type throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetServerItem(object gridModel, object serverItem)
        {
            ((ZenrarenDataGridModel)gridModel).ServerItem = (base_server_item_info)serverItem;
        }

        /// <summary>
        /// Looks goods up by int pk, unlike GetServiceItemByNo, which looks service items up by a
        /// string number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGoodsModel(object goodsManagement, int pk)
        {
            return ((GarviTro.BLL.GoodsManagement.GoodsManagement)goodsManagement).GetGoodsModel(pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGoodsItem(object gridModel, object goodsItem)
        {
            ((ZenrarenDataGridModel)gridModel).GoodsItem = (base_goods_info)goodsItem;
        }

        /// <summary>
        /// Returns the MarketingProgramManager Instance, which is the type GetPackageDataModel
        /// casts its first argument to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMarketingProgramManager()
        {
            return GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPackageDataModel(object marketingManager, int pk)
        {
            return ((GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager)marketingManager).GetPackageDataModel(pk);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPackageItem(object gridModel, object packageItem)
        {
            ((ZenrarenDataGridModel)gridModel).PackageItem = (sale_package_data)packageItem;
        }

        /// <summary>
        /// The assignment changes only the in-memory hand. UpdateHand is the helper here that hands
        /// a hand object to HandManager.UpdateHand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandBillingRuleName(object hand, object ruleName)
        {
            ((base_hand_info)hand).v_jfgz_name = (string)ruleName;
        }

        /// <summary>
        /// Returns the room's pk as int, for callers that need the key rather than the room object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetRoomPk(object room)
        {
            return ((base_room_Info)room).pk;
        }

        /// <summary>
        /// Writes v_room_no. Together with SetHandRoomName it updates the hand's room fields one at
        /// a time, so a caller that sets only one leaves the other unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandRoomNo(object hand, object roomNo)
        {
            ((base_hand_info)hand).v_room_no = (string)roomNo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRoomName(object room)
        {
            return ((base_room_Info)room).v_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandRoomName(object hand, object roomName)
        {
            ((base_hand_info)hand).v_room_name = (string)roomName;
        }

        /// <summary>
        /// HandInfoData is read back by GetHandInfoData, so a hand stored here is the same
        /// reference returned there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandInfoData(object gridModel, object hand)
        {
            ((ZenrarenDataGridModel)gridModel).HandInfoData = (base_hand_info)hand;
        }

        /// <summary>
        /// Same pattern as SetServerItemAmount: the decimal is assigned to YajinMoney on the grid
        /// model without conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetYajinMoney(object gridModel, decimal value)
        {
            ((ZenrarenDataGridModel)gridModel).YajinMoney = value;
        }

        /// <summary>
        /// cashierWay must be a base_cashier_way or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCashierWay(object gridModel, object cashierWay)
        {
            ((ZenrarenDataGridModel)gridModel).CashierWay = (base_cashier_way)cashierWay;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBillCommissionMoney(object gridModel, decimal value)
        {
            ((ZenrarenDataGridModel)gridModel).BillCommissionMoney = value;
        }

        /// <summary>
        /// Returns v_name of the account as object; GetAccountNo reads v_no of the same type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountName(object account)
        {
            return ((base_user_account)account).v_name;
        }

        /// <summary>
        /// Casts staffName to string, so a non-string value throws InvalidCastException rather than
        /// being converted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOpenBillingStaffName(object gridModel, object staffName)
        {
            ((ZenrarenDataGridModel)gridModel).OpenBillingStaffName = (string)staffName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRemark(object gridModel, object remark)
        {
            ((ZenrarenDataGridModel)gridModel).Remark = (string)remark;
        }

        /// <summary>
        /// memData must be a mem_data or null, the same type ReplaceServer and AssignPrestoreItem
        /// accept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMemData(object gridModel, object memData)
        {
            ((ZenrarenDataGridModel)gridModel).MemData = (mem_data)memData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetKtEmpModel(object gridModel, object staff)
        {
            ((ZenrarenDataGridModel)gridModel).KtEmpModel = (emp_staff_info)staff;
        }

        /// <summary>
        /// Returns the reference held by HandInfoData without copying it, so changes through the
        /// result affect the grid model's hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandInfoData(object gridModel)
        {
            return ((ZenrarenDataGridModel)gridModel).HandInfoData;
        }

        /// <summary>
        /// Writes v_zuhao_no; GetHandGroupNo reads the same field back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHandGroupNo(object hand, object groupNo)
        {
            ((base_hand_info)hand).v_zuhao_no = (string)groupNo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncExchangeHand(object service, object handNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppExchangeHand((string)handNo);
        }

        /// <summary>
        /// Returns the bool from HandManager.UpdateHand unchanged; this helper adds no checks of
        /// its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdateHand(object handManager, object hand)
        {
            return ((GarviTro.BLL.BaseDataManagement.HandManager)handManager).UpdateHand((base_hand_info)hand);
        }

        /// <summary>
        /// Returns the BillsManager Instance used by GetBillOrderDataModel, UpdateBillOrderData,
        /// UpdatePrestoreItem and GetPrestoreItemModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBillsManager()
        {
            return GarviTro.BLL.BillsManagement.BillsManager.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandDdNo(object hand)
        {
            return ((base_hand_info)hand).v_dd_no;
        }

        /// <summary>
        /// billNo is cast to string, so a number passed as another type throws
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBillOrderDataModel(object billsManager, object billNo)
        {
            return ((GarviTro.BLL.BillsManagement.BillsManager)billsManager).GetBillOrderDataModel((string)billNo);
        }

        /// <summary>
        /// Returns the hand's pk as int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHandPk(object hand)
        {
            return ((base_hand_info)hand).pk;
        }

        /// <summary>
        /// SetBillHandNo and SetBillHandName change only the bill object; UpdateBillOrderData is
        /// the helper that passes it to BillsManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBillHandNo(object bill, object handNo)
        {
            ((bill_order_data)bill).v_hand_no = (string)handNo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandName(object hand)
        {
            return ((base_hand_info)hand).v_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBillHandName(object bill, object handName)
        {
            ((bill_order_data)bill).v_hand_name = (string)handName;
        }

        /// <summary>
        /// Returns BillsManager's bool result as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdateBillOrderData(object billsManager, object bill)
        {
            return ((GarviTro.BLL.BillsManagement.BillsManager)billsManager).UpdateBillOrderData((bill_order_data)bill);
        }

        /// <summary>
        /// The cast needs exactly List&lt;bill_prestore_item&gt;; a null list throws
        /// NullReferenceException on Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPrestoreItemCount(object list)
        {
            return ((List<bill_prestore_item>)list).Count;
        }

        /// <summary>
        /// The sp number and name setters assign separately, so a caller that sets one leaves the
        /// other unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreSpNo(object item, object spNo)
        {
            ((bill_prestore_item)item).v_sp_no = (string)spNo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreSpName(object item, object spName)
        {
            ((bill_prestore_item)item).v_sp_name = (string)spName;
        }

        /// <summary>
        /// Returns the bool from BillsManager.UpdatePrestoreItem unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool UpdatePrestoreItem(object billsManager, object item)
        {
            return ((GarviTro.BLL.BillsManagement.BillsManager)billsManager).UpdatePrestoreItem((bill_prestore_item)item);
        }

        /// <summary>
        /// Casts both arguments and calls emptyHandInfo; nothing is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EmptyHandInfo(object handInfoManager, object hand)
        {
            ((HandInfoManager)handInfoManager).emptyHandInfo((base_hand_info)hand);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBillNo(object bill)
        {
            return ((bill_order_data)bill).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncTransferMoney(object service, object handNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppTransferMoney((string)handNo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountNo(object account)
        {
            return ((base_user_account)account).v_no;
        }

        /// <summary>
        /// Joins every element of the string array in order. For example {"A","-","B"} gives "A-B".
        /// Null elements count as empty, and a null array makes string.Concat throw
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object parts)
        {
            return string.Concat((string[])parts);
        }

        /// <summary>
        /// Returns the same StringBuilder so calls can chain. For example, appending "x" to a
        /// builder holding "ab" leaves "abx" in that builder. A null text appends nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendText(object builder, object text)
        {
            return ((StringBuilder)builder).Append((string)text);
        }

        /// <summary>
        /// Null parts count as empty strings. For example "A", null, "C" gives "AC".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThree(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        /// <summary>
        /// Adds with decimal arithmetic. For example 1.5 plus 2.25 gives 3.75. A sum beyond the
        /// decimal range throws OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal AddDecimal(decimal left, decimal right)
        {
            return left + right;
        }

        /// <summary>
        /// fromHand comes before toHand, and leaveHand is passed through unchanged to
        /// transferAccountsHand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TransferAccountsHand(object handInfoManager, object fromHand, object toHand, bool leaveHand)
        {
            ((HandInfoManager)handInfoManager).transferAccountsHand((base_hand_info)fromHand, (base_hand_info)toHand, leaveHand);
        }

        /// <summary>
        /// Casts text and logType to string and passes bills_no through as int to
        /// SystemLogger.InsertLoggerToSystem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InsertSystemLog(object text, object logType, int bills_no)
        {
            SystemLogger.InsertLoggerToSystem((string)text, (string)logType, bills_no);
        }

        /// <summary>
        /// Calls GetNoHandModel, a different HandManager method from the one GetHandInfoByNo uses,
        /// though both take a string number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNoHandModel(object handManager, object handNo)
        {
            return ((GarviTro.BLL.BaseDataManagement.HandManager)handManager).GetNoHandModel((string)handNo);
        }

        /// <summary>
        /// Although the parameter is named handNos, it is cast to one string and forwarded as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncGroupHand(object service, object handNos)
        {
            ((WebAppServiceManager)service).SyncMerchantAppGroupHand((string)handNos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandGroupNo(object hand)
        {
            return ((base_hand_info)hand).v_zuhao_no;
        }

        /// <summary>
        /// Requires a List&lt;base_hand_info&gt;, a different element type from
        /// GetOpenHandDataCount and GetPrestoreItemCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHandCount(object list)
        {
            return ((List<base_hand_info>)list).Count;
        }

        /// <summary>
        /// Removes any run of the given characters from the end only. For example "1,2," with {','}
        /// gives "1,2". A null or empty array trims trailing whitespace instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimEndChars(object text, object trimChars)
        {
            return ((string)text).TrimEnd((char[])trimChars);
        }

        /// <summary>
        /// Passes args as the params array. For example "{0}-{1}" with {"A", 3} gives "A-3". A
        /// placeholder index at or past args.Length throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatText(object format, object args)
        {
            return string.Format((string)format, (object[])args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncSplitHand(object service, object handNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppSplitHand((string)handNo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncRelevanceHand(object service, object handNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppRelevanceHand((string)handNo);
        }

        /// <summary>
        /// Looks a prestore item up by a string number through BillsManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrestoreItemModel(object billsManager, object itemNo)
        {
            return ((GarviTro.BLL.BillsManagement.BillsManager)billsManager).GetPrestoreItemModel((string)itemNo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncGiftItem(object service, object itemNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppGiftItem((string)itemNo);
        }

        /// <summary>
        /// Multiplies with decimal arithmetic. For example 2.5 times 4 gives 10.0, keeping one
        /// decimal place. A result beyond the decimal range throws OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal MultiplyDecimal(decimal left, decimal right)
        {
            return left * right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetItemName(object item)
        {
            return ((bill_prestore_item)item).v_item_name;
        }

        /// <summary>
        /// Replaces every match, not only the first. For example "a1a" with "a" to "b" gives "b1b".
        /// An empty oldValue throws ArgumentException, a null one ArgumentNullException, and a null
        /// newValue removes the matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        /// <summary>
        /// Writes v_item_name, the same field GetItemName reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemName(object item, object itemName)
        {
            ((bill_prestore_item)item).v_item_name = (string)itemName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrestoreBillsNo(object item)
        {
            return ((bill_prestore_item)item).v_bills_no;
        }

        /// <summary>
        /// Casts to ItemsComManager and calls calculateBillMoeny with the bill number as a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CalculateBillMoney(object itemsManager, object billNo)
        {
            ((ItemsComManager)itemsManager).calculateBillMoeny((string)billNo);
        }

        /// <summary>
        /// The decimal Amount comes before the item, matching zengSongItemInfo's parameter order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ZengSongItemInfo(object itemsManager, decimal Amount, object item)
        {
            ((ItemsComManager)itemsManager).zengSongItemInfo(Amount, (bill_prestore_item)item);
        }

        /// <summary>
        /// Returns v_dishes_key of the prestore item as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDishesKey(object item)
        {
            return ((bill_prestore_item)item).v_dishes_key;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncRefundItem(object service, object handNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppRefundItem((string)handNo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncReplaceItem(object service, object billNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppReplaceItem((string)billNo);
        }

        /// <summary>
        /// Looks the service item up by string number through GetServiceItemNoModel, not by pk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServiceItemByNo(object goodsManagement, object serviceNo)
        {
            return ((GarviTro.BLL.GoodsManagement.GoodsManagement)goodsManagement).GetServiceItemNoModel((string)serviceNo);
        }

        /// <summary>
        /// Casts to MemberProfileManager and calls getZLModel with the int pk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetZLModel(object memberProfileManager, int pk)
        {
            return ((GarviTro.BLL.MemberManagement.MemberProfileManager)memberProfileManager).getZLModel(pk);
        }

        /// <summary>
        /// Casts the four models in the order item, server item, member data, staff. A null for any
        /// of them is passed on as null, and the bool from ReplaceServer is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReplaceServer(object itemsManager, object item, object serverItem, object memData, object staff)
        {
            return ((ItemsComManager)itemsManager).ReplaceServer((bill_prestore_item)item, (base_server_item_info)serverItem, (mem_data)memData, (emp_staff_info)staff);
        }

        /// <summary>
        /// Returns v_no of a base_server_item_info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServerItemNo(object serverItem)
        {
            return ((base_server_item_info)serverItem).v_no;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncTransferItem(object service, object billNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppTransferItem((string)billNo);
        }

        /// <summary>
        /// Looks a hand up by int pk, unlike GetHandInfoByNo and GetNoHandModel, which take a
        /// string number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandModel(object handManager, int pk)
        {
            return ((GarviTro.BLL.BaseDataManagement.HandManager)handManager).GetHandModel(pk);
        }

        /// <summary>
        /// Reads back the same field SetPrestoreSpName writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrestoreSpName(object item)
        {
            return ((bill_prestore_item)item).v_sp_name;
        }

        /// <summary>
        /// Reads back the same field SetPrestoreSpNo writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrestoreSpNo(object item)
        {
            return ((bill_prestore_item)item).v_sp_no;
        }

        /// <summary>
        /// Casts to RoomInfoManager and calls GetRoomInfoModel with the int pk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRoomInfoModel(object roomInfoManager, int pk)
        {
            return ((GarviTro.BLL.BaseDataManagement.RoomInfoManager)roomInfoManager).GetRoomInfoModel(pk);
        }

        /// <summary>
        /// Returns the room name stored on the prestore item itself, not looked up from a room.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrestoreRoomName(object item)
        {
            return ((bill_prestore_item)item).v_room_name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrestoreRoomNo(object item)
        {
            return ((bill_prestore_item)item).v_room_no;
        }

        /// <summary>
        /// Calls the static ItemsComManager.assignPrestoreItem, so no manager instance is needed.
        /// The five arguments are cast in order, and the bool result is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AssignPrestoreItem(object item, object billNo, object room, object hand, object memData)
        {
            return ItemsComManager.assignPrestoreItem((bill_prestore_item)item, (string)billNo, (base_room_Info)room, (base_hand_info)hand, (mem_data)memData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SyncUpdateItem(object service, object billNo)
        {
            ((WebAppServiceManager)service).SyncMerchantAppUpdateItem((string)billNo);
        }

        /// <summary>
        /// The salesman number and name setters assign separately on the prestore item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreSalesmanNo(object item, object salesmanNo)
        {
            ((bill_prestore_item)item).v_salesman_no = (string)salesmanNo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPrestoreSalesmanName(object item, object salesmanName)
        {
            ((bill_prestore_item)item).v_salesman_name = (string)salesmanName;
        }

        /// <summary>
        /// Returns the staff member's pk as int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStaffPk(object staff)
        {
            return ((emp_staff_info)staff).pk;
        }
    }
}

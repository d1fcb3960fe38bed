/*
 * Builds two pieces of window state: the prestore rows of the current room or hand, and the
 * goods-type tree on the left. GetPrestoreItemList calls GetPrestoreItemData for one-time and
 * time-limited rows of the current v_dd_no. It may narrow them to the chosen staff member through
 * SearchCustomerItem, maps each to a numbered PrestoreItemModel, then refreshes totals, the
 * delegate and the selection. LoadGoodsTypeTree rebuilds GoodsTypeTreeLists from the cached item
 * types in a fixed order: category tree, area node, authorised node. Both paths read _patternType,
 * _roomInfo, _handInfo, IsDetermineActive and GoodsTypeList, so these must be set before either
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using ElmeVia.Modules;
using ElmeVia.Models.Model;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using QuaviNex.Log;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 获取预存数据
        /// </summary>
        /// <param name="describe">1：找一次性消费的；0：限时消费的</param>
        private List<bill_prestore_item> GetPrestoreItemData(int describe = 0, bool isGetPrestoreQty = true)
        {
            // Stays null for any pattern other than room or hand, and for the hand pattern when
            // _handInfo is null; callers must handle a null list.
            List<bill_prestore_item> result = null;
            switch (this._patternType)
            {
                case PatternType.RoomPattern:
                    // With isGetPrestoreQty false, every row of the order is returned, gift rows
                    // and both describe values included. Because describe then defaults to 0, the
                    // current-user narrowing further down still applies.
                    if (!isGetPrestoreQty)
                    {
                        // The room branch reads _roomInfo without a null check, so the room
                        // pattern needs _roomInfo set before this call.
                        result = BillsManager.Instance.GetPrestoreItemsDDModel(_roomInfo.v_dd_no, false).ToList();
                    }
                    else
                    {
                        // Keeps only rows of the requested describe kind and drops rows with
                        // status -2 or -3. Other statuses, such as 1 and 2 labelled later as
                        // returned and exchanged, stay in.
                        result = BillsManager.Instance.GetPrestoreItemsDDModel(_roomInfo.v_dd_no, false).Where(x => x.i_describe == describe
                                    && x.i_status != -2 //非赠送
                                    && x.i_status != -3 //非赠送
                                    ).ToList();
                    }
                    break;

                case PatternType.HandPattern:
                    if (_handInfo != null)
                    {
                        if (!isGetPrestoreQty)
                        {
                            result = BillsManager.Instance.GetPrestoreItemsDDModel(_handInfo.v_dd_no, false);
                        }
                        else
                        {
                            result = BillsManager.Instance.GetPrestoreItemsDDModel(_handInfo.v_dd_no, false).Where(x => x.i_describe == describe
                                && x.i_status != -2 //非赠送
                                && x.i_status != -3 //非赠送
                                ).ToList();
                        }
                    }
                    break;

                default:
                    break;
            }
            // Narrowing happens after the switch, so it covers both patterns and both
            // isGetPrestoreQty modes.
            if (result != null)
            {
                //查询只显示【自己预存】，其他人的预存不可见
                if (describe == 0 && PublicVariables.CurrentUser != null)
                {
                    // Only the time-limited query (describe 0) is narrowed to rows whose
                    // i_operator_pk is the current user. The one-time rows (describe 1) are
                    // returned for every salesman. If no user is logged in, nothing is narrowed.
                    result = result.Where(x => x.i_operator_pk == PublicVariables.CurrentUser.pk).ToList();
                }
            }
            return result;
        }

        /// <summary>
        /// Fetches the bill_order_data model for the same v_dd_no that GetPrestoreItemData uses. It
        /// returns null under the same conditions: an unknown pattern, or the hand pattern without
        /// _handInfo.
        /// </summary>
        private bill_order_data GetBillOrderDataPK()
        {
            bill_order_data result = null;
            switch (this._patternType)
            {
                case PatternType.RoomPattern:
                    result = BillsManager.Instance.GetBillOrderDataModel(_roomInfo.v_dd_no);
                    break;

                case PatternType.HandPattern:
                    if (_handInfo != null)
                    {
                        result = BillsManager.Instance.GetBillOrderDataModel(_handInfo.v_dd_no);
                    }
                    break;

                default:

                    break;
            }

            return result;
        }

        /// <summary>
        /// Gives the v_dd_no of the current room or hand. It returns the empty string it starts
        /// with when the pattern is unknown or _handInfo is null, never null.
        /// </summary>
        private string GetDDPK()
        {
            string result = "";
            switch (this._patternType)
            {
                case PatternType.RoomPattern:
                    result = _roomInfo.v_dd_no;
                    break;

                case PatternType.HandPattern:
                    if (_handInfo != null)
                    {
                        result = _handInfo.v_dd_no;
                    }
                    break;

                default:

                    break;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds PrestoreItemList from scratch. Clearing first means the list stays empty when
        /// there is no data or an exception is thrown before any row is added.
        /// </summary>
        private void GetPrestoreItemList()
        {
            PrestoreItemList.Clear();
            LogHelper.WriteInfoLog(this.GetType(), "LoadBathHallAloneWindowMethod. try GetPrestoreItemList");
            try
            {
                //一次性消费的(无次卡，无包钟)
                List<bill_prestore_item> OneTimeConsumptionMode = this.GetPrestoreItemData(1);
                //限时消费的
                List<bill_prestore_item> LimitedTimeConsumption = this.GetPrestoreItemData(0);

                // One-time rows come first and time-limited rows are appended after them, and the
                // numbering below follows this order. If GetPrestoreItemData returned null for
                // both, the AddRange is skipped.
                if (LimitedTimeConsumption != null && LimitedTimeConsumption.Count > 0)
                {
                    OneTimeConsumptionMode.AddRange(LimitedTimeConsumption);
                }
                //多客点单完成后，根据所选客人筛选可以查看的非指定客人点的信息;
                //只有当单间时显示包含指定客人的数据，包区时显示所有数据
                if (_staffInfo != null && _isHandRoom == 1 && _staffInfo.i_bz_flag == 0)
                {
                    // The staff filter only applies for a hand room (_isHandRoom 1) whose staff
                    // member has i_bz_flag 0. In every other case all merged rows are shown.
                    OneTimeConsumptionMode = SearchCustomerItem(OneTimeConsumptionMode);
                }
                // This return exits the method from inside the try. The count/total update, the
                // delegate, the default selection and the closing info log are all skipped, so
                // earlier totals are not refreshed here.
                if (OneTimeConsumptionMode == null || OneTimeConsumptionMode.Count == 0)
                {
                    //没有消费记录
                    return;
                }

                // Sequential row label starting at 1, for example "1.", "2.", "3.", in merged-list
                // order. It is independent of any key of the row.
                int no = 1;
                PrestoreItemModel prestoreItemModel = null;
                foreach (var item in OneTimeConsumptionMode)
                {
                    prestoreItemModel = new PrestoreItemModel();
                    prestoreItemModel.BillNo = no.ToString() + ".";
                    no++;
                    prestoreItemModel.ItemName = item.v_item_name;
                    // Status 2 and status 1 are checked separately, so each gets its own prefix.
                    // Any other status keeps the plain item name.
                    if (item.i_status == 2)
                    {
                        prestoreItemModel.ItemName = "[换]" + item.v_item_name;
                    }
                    if (item.i_status == 1)
                    {
                        prestoreItemModel.ItemName = "[退]" + item.v_item_name;
                    }
                    prestoreItemModel.HandNo = item.v_hand_no;
                    prestoreItemModel.ItemTypeName = item.v_item_type_name;
                    // .Value throws when f_modify_price is null. The catch below then logs the
                    // error, and rows already added remain in the list without the later updates.
                    prestoreItemModel.ItemModifyPrice = item.f_modify_price.Value;
                    // A positive member price replaces the modified price. For example, modify
                    // price 100 and member price 80 give ItemModifyPrice 80 and the string
                    // "80.00"; a member price of 0 or null keeps 100.
                    if (item.f_member_price != null && item.f_member_price > 0)
                    {
                        prestoreItemModel.ItemModifyPrice = item.f_member_price.Value;
                    }
                    prestoreItemModel.ItemModifyPriceStr = prestoreItemModel.ItemModifyPrice.ToString("N2");
                    // The device setting is read again for each row. Only the exact value "1"
                    // masks both the unit price and the total with "****"; the numeric fields keep
                    // the real amounts.
                    string strHideMoneyFlag = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_list_money);
                    if (strHideMoneyFlag == "1")
                    {
                        prestoreItemModel.ItemModifyPriceStr = "****";
                    }
                    // f_amount and f_total_money must also have values, for the same reason as the
                    // price above.
                    prestoreItemModel.ItemAmount = item.f_amount.Value;
                    prestoreItemModel.ItemTotalPrice = item.f_total_money.Value;
                    prestoreItemModel.ItemTotalPriceStr = prestoreItemModel.ItemTotalPrice.ToString("N2");

                    if (strHideMoneyFlag == "1")
                    {
                        prestoreItemModel.ItemTotalPriceStr = "****";
                    }
                    // A missing discount counts as 100 and a missing integral as 0.
                    prestoreItemModel.ItemDiscount = item.i_discount == null ? 100 : item.i_discount.Value;
                    prestoreItemModel.ItemIntegral = item.f_item_integral == null ? 0 : item.f_item_integral.Value;
                    // When the salesman or remark is null, the model keeps its own default value
                    // instead of being set.
                    if (item.v_salesman_name != null)
                    {
                        prestoreItemModel.ItemSalesman = item.v_salesman_name;
                    }
                    if (item.v_mark != null)
                    {
                        prestoreItemModel.ItemRemark = item.v_mark;
                    }
                    prestoreItemModel.ItemWaiterStatus = item.v_waiter_status;
                    // The six staff roles are appended in a fixed order: no-specify, specify,
                    // overtime, call-clock, select-clock, add-bell. There is no separator, so
                    // numbers "12" and "07" become "1207". A role is included only when both its
                    // name and number are non-null.
                    string itemWaiterNo = "";
                    string itemWaiter = "";
                    if (item.v_no_specify_guest_name != null && item.v_no_specify_guest_no != null)
                    {
                        itemWaiterNo += item.v_no_specify_guest_no;
                        itemWaiter += item.v_no_specify_guest_name;
                    }
                    if (item.v_specify_guest_name != null && item.v_specify_guest_no != null)
                    {
                        itemWaiterNo += item.v_specify_guest_no;
                        itemWaiter += item.v_specify_guest_name;
                    }
                    if (item.v_overtime_name != null && item.v_overtime_no != null)
                    {
                        itemWaiterNo += item.v_overtime_no;
                        itemWaiter += item.v_overtime_name;
                    }
                    if (item.v_call_clock_name != null && item.v_call_clock_no != null)
                    {
                        itemWaiterNo += item.v_call_clock_no;
                        itemWaiter += item.v_call_clock_name;
                    }
                    if (item.v_select_clock_name != null && item.v_select_clock_no != null)
                    {
                        itemWaiterNo += item.v_select_clock_no;
                        itemWaiter += item.v_select_clock_name;
                    }
                    if (item.v_addbell_clock_name != null && item.v_addbell_clock_no != null)
                    {
                        itemWaiterNo += item.v_addbell_clock_no;
                        itemWaiter += item.v_addbell_clock_name;
                    }
                    prestoreItemModel.ItemWaiterNo = itemWaiterNo;
                    prestoreItemModel.ItemWaiter = itemWaiter;

                    // A null place-order time marks the row as not yet placed and gives it a
                    // different colour from placed rows.
                    if (item.t_place_order_time == null)
                    {
                        prestoreItemModel.PlaceOrderTime = "(未落单)";
                        prestoreItemModel.BillColor = "#FFD700";
                    }
                    else
                    {
                        prestoreItemModel.PlaceOrderTime = "(已落单)";
                        prestoreItemModel.BillColor = "#008B00";
                    }
                    // A duration is shown only for classify-0 rows whose item pk matches a cached
                    // server model with a positive i_duration. The text uses the row's own
                    // i_service_duration, not the model's i_duration, and .Value throws if that is
                    // null.
                    if (item.i_item_classify == 0 && item.i_item_pk != null)
                    {
                        var serverItem = CommodityManger.AllServerModels.FirstOrDefault(x => x.pk == item.i_item_pk);
                        if (serverItem != null && serverItem.i_duration != null && serverItem.i_duration > 0)
                        {
                            prestoreItemModel.ServicesDuration = item.i_service_duration.Value + "钟";
                        }
                        else
                        {
                            prestoreItemModel.ServicesDuration = "无";
                        }
                    }
                    else
                    {
                        prestoreItemModel.ServicesDuration = "无";
                    }
                    // Keeps the source row on the model so later actions on a selected model can
                    // reach the underlying bill_prestore_item.
                    prestoreItemModel.BillPrestoreItem = item;
                    PrestoreItemList.Add(prestoreItemModel);
                }
                LogHelper.WriteInfoLog(this.GetType(), "LoadBathHallAloneWindowMethod. For to end,list.count=" + PrestoreItemList.Count);
                // Totals are recomputed only after the whole list is built, so they reflect every
                // row added.
                UpdateCountAndTotal();
                //填充数据
                if (sellProductModelListDelegate != null)
                {
                    sellProductModelListDelegate.Invoke(PrestoreItemList);
                }
                // An existing selection is kept, and the first row is selected only when nothing
                // was selected. On an empty list FirstOrDefault leaves it null.
                if (PrestoreItemSelect == null)
                {
                    PrestoreItemSelect = PrestoreItemList.FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred when there is one, because it usually
                // holds the underlying cause.
                string errorMsg = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "LoadBathHallAloneWindowMethod. onerror:" + errorMsg, e);
            }
            LogHelper.WriteInfoLog(this.GetType(), "LoadBathHallAloneWindowMethod. end GetPrestoreItemList");
        }

        /// <summary>
        /// 筛选指定客人的消费数据;
        /// </summary>
        /// <param name="OneTimeConsumptionMode"></param>
        /// <returns></returns>
        private List<bill_prestore_item> SearchCustomerItem(List<bill_prestore_item> OneTimeConsumptionMode)
        {
            // Builds a new list in input order and leaves the input untouched. It reads
            // _staffInfo.pk without a null check, so the caller must ensure _staffInfo is set.
            List<bill_prestore_item> list = new List<bill_prestore_item>();
            foreach (bill_prestore_item bill_art in OneTimeConsumptionMode)
            {
                bool isHaveFlag = false;
                // Rows with a non-zero i_item_classify are always kept; only classify-0 rows must
                // name the staff member.
                if (bill_art.i_item_classify != 0)
                {
                    isHaveFlag = true;
                }

                //使用pk来进行查询,pk为主键，唯一性比较高
                if (!isHaveFlag && !string.IsNullOrEmpty(bill_art.v_no_specify_guest_pk))
                {
                    // Each pk field is a comma-separated list compared by exact string equality
                    // with the staff pk. With v_specify_guest_pk "3,15" and staff pk 15, the row
                    // is kept; an entry with a space, such as " 15", would not match.
                    var arr = bill_art.v_no_specify_guest_pk.Split(',');
                    if(arr.Length > 0)
                    {
                        foreach (var item in arr)
                        {
                            if (item == this._staffInfo.pk.ToString())
                            {
                                //包含指定点钟人的PkId加入到Pk集合;
                                isHaveFlag = true;
                            }
                        }
                    }
                }
                // Once one field has matched, the !isHaveFlag guard skips the remaining fields.
                // Checking order does not change the result, only how much is scanned.
                if (!isHaveFlag && !string.IsNullOrEmpty(bill_art.v_specify_guest_pk))
                {
                    var arr = bill_art.v_specify_guest_pk.Split(',');
                    if (arr.Length > 0)
                    {
                        foreach (var item in arr)
                        {
                            if (item == this._staffInfo.pk.ToString())
                            {
                                //包含指定点钟人的PkId加入到Pk集合;
                                isHaveFlag = true;
                            }
                        }
                    }
                }
                // The overtime, call-clock, select-clock and add-bell lists follow the same rule
                // as the two guest lists above.
                if (!isHaveFlag && !string.IsNullOrEmpty(bill_art.v_overtime_pk))
                {
                    var arr = bill_art.v_overtime_pk.Split(',');
                    if (arr.Length > 0)
                    {
                        foreach (var item in arr)
                        {
                            if (item == this._staffInfo.pk.ToString())
                            {
                                //包含指定点钟人的PkId加入到Pk集合;
                                isHaveFlag = true;
                            }
                        }
                    }
                }
                if (!isHaveFlag && !string.IsNullOrEmpty(bill_art.v_call_clock_pk))
                {
                    var arr = bill_art.v_call_clock_pk.Split(',');
                    if (arr.Length > 0)
                    {
                        foreach (var item in arr)
                        {
                            if (item == this._staffInfo.pk.ToString())
                            {
                                //包含指定点钟人的PkId加入到Pk集合;
                                isHaveFlag = true;
                            }
                        }
                    }
                }
                if (!isHaveFlag && !string.IsNullOrEmpty(bill_art.v_select_clock_pk))
                {
                    var arr = bill_art.v_select_clock_pk.Split(',');
                    if (arr.Length > 0)
                    {
                        foreach (var item in arr)
                        {
                            if (item == this._staffInfo.pk.ToString())
                            {
                                //包含指定点钟人的PkId加入到Pk集合;
                                isHaveFlag = true;
                            }
                        }
                    }
                }
                if (!isHaveFlag && !string.IsNullOrEmpty(bill_art.v_addbell_clock_pk))
                {
                    var arr = bill_art.v_addbell_clock_pk.Split(',');
                    if (arr.Length > 0)
                    {
                        foreach (var item in arr)
                        {
                            if (item == this._staffInfo.pk.ToString())
                            {
                                //包含指定点钟人的PkId加入到Pk集合;
                                isHaveFlag = true;
                            }
                        }
                    }
                }
                // A classify-0 row with no matching pk in any of the six fields is dropped.
                if (isHaveFlag)
                {
                    list.Add(bill_art);
                }
            }
            return list;
        }
        /// <summary>
        /// 加载左侧点击商品类型的树
        /// </summary>
        private void LoadGoodsTypeTree()
        {
            // A new collection replaces the old one instead of being cleared, so bindings pick up
            // the new instance. The three calls then add their nodes in this order, which fixes
            // the order of nodes in the tree.
            GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
            LoadGoodsTypeAction();
            LoadBaoQuAction();
            LoadTreeViewDataAction();
        }
        /// <summary>
        /// 加载授权商品节点
        /// </summary>
        private void LoadTreeViewDataAction()
        {
            // This node is always added, whatever IsDetermineActive or GoodsTypeList hold. Both it
            // and its single child use Pk -1, ItemType 2 and no TreeMode, which sets them apart
            // from real category nodes (ItemType 0).
            TreeViewModel familyTreeModel = new TreeViewModel();
            familyTreeModel.Name = "授权商品";
            familyTreeModel.No = "--";
            familyTreeModel.Pk = -1;
            familyTreeModel.ItemType = 2;

            TreeViewModel fatherTreeModel = new TreeViewModel();
            fatherTreeModel.Name = "全部商品";
            fatherTreeModel.No = "--";
            fatherTreeModel.Pk = -1;
            fatherTreeModel.ItemType = 2;

            familyTreeModel.ChildList = new ObservableCollection<TreeViewModel>();
            familyTreeModel.ChildList.Add(fatherTreeModel);
            GoodsTypeTreeLists.Add(familyTreeModel);
        }

        /// <summary>
        /// 加载商品类型
        /// </summary>
        private void LoadGoodsTypeAction()
        {
            //从缓存中获取所有商品类型,商品类型分两类,一级分类和二级分类
            //商品分类
            try
            {
                // Only the first type with i_type 0 becomes the root; other i_type 0 types are
                // ignored.
                var firstGoodsType = CommodityManger.AllItemTypes.Where(x => x.i_type == 0).FirstOrDefault();

                // All i_type 1 types sorted by i_sort_num. LoadChildList keeps this order when it
                // picks children, so siblings appear by sort number.
                List<base_goods_type> secondGoodsType = CommodityManger.AllItemTypes.Where(x => x.i_type == 1).OrderBy(x => x.i_sort_num).ToList();

                // With no i_type 0 type, no category tree is added and nothing is selected here.
                if (firstGoodsType != null)
                {
                    //第一个是全部
                    TreeViewModel fatherTreeModel = new TreeViewModel();
                    fatherTreeModel.Name = firstGoodsType.v_name;
                    fatherTreeModel.No = firstGoodsType.v_no;
                    fatherTreeModel.Pk = firstGoodsType.pk;
                    fatherTreeModel.ItemType = 0;
                    fatherTreeModel.TreeMode = firstGoodsType;
                    fatherTreeModel.ChildList = new ObservableCollection<TreeViewModel>();
                    // For an area with a hand (IsDetermineActive 1) and an authorised list, the whole
                    // category tree is left out when the root category's pk is not in that list.
                    // If GoodsTypeList is null, nothing is filtered.
                    if (this.IsDetermineActive == 1)
                    {
                        //包区
                        if (this.GoodsTypeList != null)
                        {
                            //包含包区授权商品
                            if (!this.GoodsTypeList.Contains(firstGoodsType.pk.ToString()))
                            {
                                // This return also skips adding the root and selecting it, so the
                                // tree starts with the area node if there is one.
                                return;
                            }
                        }
                    }
                    LoadChildList(firstGoodsType, secondGoodsType, fatherTreeModel);
                    // Run first on the new collection, so the root just added is the first element
                    // and is the one selected.
                    GoodsTypeTreeLists.Add(fatherTreeModel);
                    //默认选中第一项
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed. The remaining nodes are still added by
                // LoadGoodsTypeTree.
                string errorMsg = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "LoadBathHallAloneWindowMethod. LoadGoodsTypeAction onerror:" + errorMsg, e);
            }
        }

        /// <summary>
        /// Recursively attaches every type whose v_parent_no equals the parent's v_no, depth-first.
        /// For example, root "01" gets children with parent "01", and each child gets its own
        /// children the same way.
        /// </summary>
        private void LoadChildList(base_goods_type firstGoodsType, List<base_goods_type> secondGoodsType, TreeViewModel fatherTreeModel)
        {
            //后面的是种类
            List<base_goods_type> secondGoodsTypeNew = secondGoodsType.Where(o => o.v_parent_no == firstGoodsType.v_no).ToList();
            // Applies the same authorisation filter as the root, one level at a time.
            foreach (var name in secondGoodsTypeNew)
            {
                if (this.IsDetermineActive == 1)
                {
                    if (this.GoodsTypeList != null)
                    {
                        //包含包区授权商品
                        if (!this.GoodsTypeList.Contains(name.pk.ToString()))
                        {
                            // Skipping a child also skips the recursion below it, so its whole
                            // subtree is hidden even when some of its descendants are authorised.
                            continue;
                        }
                    }
                }

                TreeViewModel childTreeModel = new TreeViewModel();
                childTreeModel.Name = name.v_name;
                childTreeModel.No = name.v_no;
                childTreeModel.Pk = name.pk;
                childTreeModel.ItemType = 0;
                childTreeModel.TreeMode = name;
                childTreeModel.ChildList = new ObservableCollection<TreeViewModel>();
                fatherTreeModel.ChildList.Add(childTreeModel);

                // Each call passes the full secondGoodsType list again and filters it by the
                // current node's v_no.
                LoadChildList(name, secondGoodsType, childTreeModel);
            }
        }
        /// <summary>
        /// 加载包区授权类别节点：只显示授权类别时（参数 i_select_Items_type_show 为 1），列出授权的类别
        /// </summary>
        private void LoadBaoQuAction()
        {
            // Runs only under the same condition as the filters in the category tree:
            // IsDetermineActive 1 and a non-null GoodsTypeList.
            if (this.IsDetermineActive != 1 || this.GoodsTypeList == null)
            {
                return;
            }
            // Matches on pk strings across all cached types, whatever their i_type or level, and
            // sorts them by i_sort_num. The result is a flat list with no nesting.
            List<base_goods_type> baoQuGoodsTypes = CommodityManger.AllItemTypes.Where(x => this.GoodsTypeList.Contains(x.pk.ToString())).OrderBy(x => x.i_sort_num).ToList();
            if (baoQuGoodsTypes.Count == 0)
            {
                // When no cached type is authorised, no area node is added at all.
                return;
            }
            TreeViewModel baoQuTreeModel = new TreeViewModel();
            baoQuTreeModel.Name = "包区商品";
            baoQuTreeModel.No = "--";
            baoQuTreeModel.Pk = -1;
            // Unlike the authorised-goods node, this node uses ItemType 0 like a category, though
            // its Pk is -1 and it has no TreeMode.
            baoQuTreeModel.ItemType = 0;
            baoQuTreeModel.ChildList = new ObservableCollection<TreeViewModel>();
            foreach (var goodsType in baoQuGoodsTypes)
            {
                TreeViewModel childTreeModel = new TreeViewModel();
                childTreeModel.Name = goodsType.v_name;
                childTreeModel.No = goodsType.v_no;
                childTreeModel.Pk = goodsType.pk;
                childTreeModel.ItemType = 0;
                childTreeModel.TreeMode = goodsType;
                // Each child gets an empty ChildList, so the area node is always two levels deep.
                childTreeModel.ChildList = new ObservableCollection<TreeViewModel>();
                baoQuTreeModel.ChildList.Add(childTreeModel);
            }
            GoodsTypeTreeLists.Add(baoQuTreeModel);
        }
    }
}

/*
 * Loads a bill into the hand-bath consumption window and fills its on-screen lists. InitRoomView
 * and InitHandView read the order number from the room model or the hand model. Each looks up the
 * bill, fills the header labels and the member, and asks SiteBillManager for the bill status,
 * closing the window on missing data or a frozen bill. m_PatternType picks which of the two models
 * the helper methods read, so it and the matching model must be set before they run.
 * AddPrestoreItemList merges two prestore queries into display rows, and LoadTreeItemTypeGoodsList
 * rebuilds the type tree with goods, service and booking roots in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Models.Model;
using System.Collections.ObjectModel;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using QuaviNex.Log;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.ServiceManager;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.CheckoutManager;
using System.Windows.Markup;
using QuaviNex.ZenrarenMemLocalServiceProxy;

#pragma warning disable
namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>  
    /// HandBathConsumptionWindow.xaml 的交互逻辑  
    /// </summary>  
    public partial class HandBathConsumptionWindow : FenteTia.Template.WindowBase
    {
        /// <summary>  
        /// 初始化界面  
        /// </summary>  
        private void InitRoomView()
        {
            // The panel is hidden before any check, so it stays collapsed even when setup closes
            // the window early.
            topWrapPanelHand.Visibility = Visibility.Collapsed;
            // A missing model or an empty order number ends setup here, because every later lookup
            // is keyed on v_dd_no.
            if (m_CurrentRoomModel == null || string.IsNullOrEmpty(m_CurrentRoomModel.v_dd_no))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("系统提醒：请传入正确的账单参数！", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("C_HandleString"));
                Close();
                return;
            }
            // A null bill means no bill row exists for this order number, so the window closes and
            // asks the user to add a prestore first.
            bill_order_data currBillOrderModel = BillsManager.Instance.GetBillOrderDataModel(m_CurrentRoomModel.v_dd_no);//单据信息
            if (currBillOrderModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("系统提醒：没有找到账单信息，请添加预存！", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("C_HandleString"));
                Close();
                return;
            }
            this.lbRoomNo.Text = m_CurrentRoomModel.v_no;
            // LbRoomTableNo copies the text just written to the label, so both hold the same room
            // number.
            LbRoomTableNo = lbRoomNo.Text;
            lbRoomName.Content = m_CurrentRoomModel.v_name;
            lbBillsNo.Content = m_CurrentRoomModel.v_dd_no;
            // The opening time is turned into a string, parsed back with Convert.ToDateTime, and
            // then shown to the minute in the yyyy-MM-dd HH:mm form.
            this.lbOpenRoom.Content = Convert.ToDateTime(m_CurrentRoomModel.t_kaitai_time.ToString()).ToString("yyyy-MM-dd HH:mm");
            this.lbHand.Content = currBillOrderModel.v_hand_no;
            this.lbSalesman.Content = currBillOrderModel.v_yx_name;
            // i_member_pk is nullable, and the comparison is false for null, so the .Value read
            // below only happens when a positive member key exists.
            if (currBillOrderModel.i_member_pk > 0)
            {
                lbMember.Content = string.Format("{0} {1}", currBillOrderModel.v_member_name, currBillOrderModel.v_member_card);
                m_CurrentMemberModel = MemberProfileManager.Instance.getZLModel(currBillOrderModel.i_member_pk.Value);
            }
            // Sends the order number with 预存成功 and checks the returned status; only 单据冻结 shows the
            // warning and closes the window.
            EBillStatus newStatus = SiteBillManager.NoticeServerBillStatus(m_CurrentRoomModel.v_dd_no, EBillStatus.预存成功);
            if (newStatus == EBillStatus.单据冻结)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("系统提醒：单据已经冻结,不能操作！", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("C_HandleString"));
                Close();
            }
            // Only room setup loads the prestore rows here; hand setup ends after the status
            // check.
            AddPrestoreItemList();//加载商品预消费（添加预存列表）
        }

        /// <summary>  
        /// 初始化界面  
        /// </summary>  
        private void InitHandView()
        {
            topWrapPanelHand.Visibility = Visibility.Collapsed;
            if (m_CurrentHnadModel == null || string.IsNullOrEmpty(m_CurrentHnadModel.v_dd_no))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("系统提醒：请传入正确的账单参数！", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("C_HandleString"));
                Close();
                return;
            }
            bill_order_data currBillOrderModel = BillsManager.Instance.GetBillOrderDataModel(m_CurrentHnadModel.v_dd_no);//单据信息  
            if (currBillOrderModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("系统提醒：没有找到账单信息，请添加预存！", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("C_HandleString"));
                Close();
                return;
            }
            // In hand mode the room number and name come from the hand model's v_room_no and
            // v_room_name, and t_deal_time is shown as the opening time.
            this.lbRoomNo.Text = m_CurrentHnadModel.v_room_no;
            LbRoomTableNo = lbRoomNo.Text;
            lbRoomName.Content = m_CurrentHnadModel.v_room_name;
            lbBillsNo.Content = m_CurrentHnadModel.v_dd_no;
            this.lbOpenRoom.Content = Convert.ToDateTime(m_CurrentHnadModel.t_deal_time.ToString()).ToString("yyyy-MM-dd HH:mm");
            this.lbHand.Content = currBillOrderModel.v_hand_no;
            this.lbSalesman.Content = currBillOrderModel.v_yx_name;
            if (currBillOrderModel.i_member_pk > 0)
            {
                lbMember.Content = string.Format("{0} {1}", currBillOrderModel.v_member_name, currBillOrderModel.v_member_card);
                m_CurrentMemberModel = MemberProfileManager.Instance.getZLModel(currBillOrderModel.i_member_pk.Value);
            }
            // Uses the same status check as room setup, sending the hand model's order number.
            EBillStatus newStatus = SiteBillManager.NoticeServerBillStatus(m_CurrentHnadModel.v_dd_no, EBillStatus.预存成功);
            if (newStatus == EBillStatus.单据冻结)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("系统提醒：单据已经冻结,不能操作！", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("C_HandleString"));
                Close();
            }
        }

        /// <summary>  
        /// 判断操作  
        /// </summary>  
        /// <returns></returns>  
        public bool JudgeOperation()
        {
            // The room pattern and any unlisted pattern pass unchecked. False is returned only for
            // the hand pattern with no hand model, after a message is shown.
            bool result = true;
            switch (m_PatternType)
            {
                case PatternType.RoomPattern:
                    break;
                case PatternType.HandPattern:
                    if (m_CurrentHnadModel == null)
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("系统提醒：请传入对象数据", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("C_HandleString"));
                        return false;
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>  
        /// 预存列表  
        /// </summary>  
        /// <returns></returns>  
        List<bill_prestore_item> AllPrestoreItemModels(int noteType = 0, bool isChangeBill = true)
        {
            // The result stays null for an unlisted pattern or for the hand pattern with no hand
            // model, so callers must allow for null.
            List<bill_prestore_item> billPrestoreItems = null;//预存列表
            switch (m_PatternType)
            {
                case PatternType.RoomPattern:
                    // isChangeBill defaults to true, and then items whose v_bills_no equals the
                    // current order number are dropped. For example, a query under order A that
                    // returns items from bills A and B yields only the B items; false keeps both.
                    if (!isChangeBill)//是否换单
                        billPrestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(m_CurrentRoomModel.v_dd_no, false).ToList();
                    else
                        billPrestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(m_CurrentRoomModel.v_dd_no, false).Where(_m =>
                                                        !_m.v_bills_no.Equals(m_CurrentRoomModel.v_dd_no)).ToList();
                    break;
                case PatternType.HandPattern:
                    if (m_CurrentHnadModel != null)
                    {
                        if (!isChangeBill)
                            billPrestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(m_CurrentHnadModel.v_dd_no, false);
                        else
                            billPrestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(m_CurrentHnadModel.v_dd_no, false).Where(_m =>
                                                        !_m.v_bills_no.Equals(m_CurrentHnadModel.v_dd_no)).ToList();
                    }
                    break;
                default:
                    break;
            }
            // With the default noteType 0 and a logged-in user, only items whose i_operator_pk
            // equals the user's pk are kept. For example, user pk 5 keeps only items with operator
            // 5. Any other noteType, or no current user, skips this filter.
            if (billPrestoreItems != null && noteType == 0 && PublicVariables.CurrentUser != null)//上钟牌按人员区分
            {
                long lngUserId = PublicVariables.CurrentUser.pk;
                billPrestoreItems = billPrestoreItems.Where(_m => _m.i_operator_pk == lngUserId).ToList();
            }
            return billPrestoreItems;
        }
        /// <summary>  
        /// 账单信息  
        /// </summary>  
        /// <returns></returns>  
        bill_order_data CurrBillOrderModel()
        {
            // Stays null under the same conditions as the prestore query: an unlisted pattern, or
            // the hand pattern with no hand model.
            bill_order_data billOrderData = null;
            switch (m_PatternType)
            {
                case PatternType.RoomPattern:
                    billOrderData = BillsManager.Instance.GetBillOrderDataModel(m_CurrentRoomModel.v_dd_no);//单据信息  
                    break;
                case PatternType.HandPattern:
                    if (m_CurrentHnadModel != null)
                    {
                        billOrderData = BillsManager.Instance.GetBillOrderDataModel(m_CurrentHnadModel.v_dd_no);//单据信息  
                    }
                    break;
                default:
                    break;
            }
            return billOrderData;
        }


        /// <summary>  
        /// 获取订单号  
        /// </summary>  
        /// <returns></returns>  
        string DDNo()
        {
            // Returns an empty string rather than null when no model applies, so callers can test
            // it with string.IsNullOrEmpty.
            string ddNo = "";
            switch (m_PatternType)
            {
                case PatternType.RoomPattern:
                    ddNo = m_CurrentRoomModel.v_dd_no;
                    break;
                case PatternType.HandPattern:
                    if (m_CurrentHnadModel != null)
                    {
                        ddNo = m_CurrentHnadModel.v_dd_no;
                    }
                    break;
                default:
                    break;
            }
            return ddNo;
        }

        /// <summary>  
        /// 预存列表  
        /// </summary>  
        void AddPrestoreItemList()
        {
            try
            {
                // During guest goods checkout the method returns before the list is cleared, so
                // the rows already shown stay as they are.
                if (this.isGuestGoodCheckOut)
                {
                    return;
                }
                this.PrestoreItemList.Clear();
                // noteType 1 skips the per-user filter, so this call returns every item the query
                // keeps for the order.
                List<bill_prestore_item> billPrestoreItems = AllPrestoreItemModels(1);//上钟牌  

                // The list from AllPrestoreItemModels(1) skips the per-user filter, while the
                // default call keeps only items whose i_noticeuser_pk matches the current user.
                // Only items whose pk is not already in the list are added, so each item appears
                // once.
                billPrestoreItems.AddRange(AllPrestoreItemModels().Where(_m => !billPrestoreItems.Any(_x => _x.pk == _m.pk)).ToList());
                if (billPrestoreItems == null || billPrestoreItems.Count == 0)
                {
                    return;
                }
                PrestoreItemModel prestoreItemModel = null;
                // Each item becomes one display row, in merged-list order: the unfiltered items
                // first, then any items added by the second query.
                foreach (bill_prestore_item item in billPrestoreItems)
                {
                    prestoreItemModel = new PrestoreItemModel();
                    prestoreItemModel.ItemName = item.v_item_name;
                    //预消商品  
                    if (item.i_status == 2)
                    {
                        // Status 2 gets the [补单] prefix and status 1 the [退货] prefix; other status
                        // values keep the plain item name.
                        prestoreItemModel.ItemName = "[补单]" + item.v_item_name;
                    }
                    if (item.i_status == 1)
                    {
                        prestoreItemModel.ItemName = "[退货]" + item.v_item_name;
                    }
                    prestoreItemModel.HandNo = item.v_hand_no;
                    prestoreItemModel.ItemTypeName = item.v_item_type_name;
                    // A positive member price replaces the modified price. For example, a modified
                    // price of 88 with a member price of 68 shows 68, and a null or 0 member price
                    // shows 88. f_modify_price, f_amount and f_total_money are read with .Value,
                    // so a null value throws into the catch below and only the rows added so far
                    // remain.
                    prestoreItemModel.ItemModifyPrice = item.f_modify_price.Value;
                    if (item.f_member_price != null && item.f_member_price > 0)
                    {
                        prestoreItemModel.ItemModifyPrice = item.f_member_price.Value;
                    }
                    prestoreItemModel.ItemAmount = item.f_amount.Value;
                    prestoreItemModel.ItemTotalPrice = item.f_total_money.Value;
                    // A missing discount is shown as 100 and a missing integral as 0.
                    prestoreItemModel.ItemDiscount = item.i_discount ?? 100;
                    prestoreItemModel.ItemIntegral = item.f_item_integral ?? 0;
                    if (item.v_salesman_name != null)
                        prestoreItemModel.ItemSalesman = item.v_salesman_name;
                    if (item.v_mark != null)
                        prestoreItemModel.ItemRemark = item.v_mark;
                    prestoreItemModel.ItemWaiterStatus = item.v_waiter_status;
                    // Waiter numbers and names are joined with no separator in a fixed order:
                    // no-specify, specify, overtime, call, select, then add-bell. A pair is used
                    // only when both its name and number are non-null. For example, no-specify
                    // "12"/"A" plus overtime "07"/"B" gives "1207" and "AB".
                    string waiterNo = "";
                    string waiterName = "";
                    if (item.v_no_specify_guest_name != null && item.v_no_specify_guest_no != null)
                    {
                        waiterNo += item.v_no_specify_guest_no;
                        waiterName += item.v_no_specify_guest_name;
                    }
                    if (item.v_specify_guest_name != null && item.v_specify_guest_no != null)
                    {
                        waiterNo += item.v_specify_guest_no;
                        waiterName += item.v_specify_guest_name;
                    }
                    if (item.v_overtime_name != null && item.v_overtime_no != null)
                    {
                        waiterNo += item.v_overtime_no;
                        waiterName += item.v_overtime_name;
                    }
                    if (item.v_call_clock_name != null && item.v_call_clock_no != null)
                    {
                        waiterNo += item.v_call_clock_no;
                        waiterName += item.v_call_clock_name;
                    }
                    if (item.v_select_clock_name != null && item.v_select_clock_no != null)
                    {
                        waiterNo += item.v_select_clock_no;
                        waiterName += item.v_select_clock_name;
                    }
                    if (item.v_addbell_clock_name != null && item.v_addbell_clock_no != null)
                    {
                        waiterNo += item.v_addbell_clock_no;
                        waiterName += item.v_addbell_clock_name;
                    }
                    prestoreItemModel.ItemWaiterNo = waiterNo;
                    prestoreItemModel.ItemWaiter = waiterName;
                    // Any nonzero i_op_status marks the row as a new prestore item.
                    if (item.i_op_status != 0)
                    {
                        prestoreItemModel.IsNewPreStorItem = true;
                    }
                    else
                    {
                        prestoreItemModel.IsNewPreStorItem = false;
                    }
                    // A missing order time overrides the flag above, marking the row as new with a
                    // blank time.
                    if (item.t_place_order_time == null)
                    {
                        prestoreItemModel.PlaceOrderTime = "";
                        prestoreItemModel.IsNewPreStorItem = true;
                    }
                    else
                    {
                        prestoreItemModel.PlaceOrderTime = item.t_place_order_time.Value.ToString("yyyy-MM-dd HH:mm");
                    }
                    // A duration is shown only for classify 0 with an item pk whose server model
                    // has a positive i_duration. The text uses the item's own i_service_duration,
                    // so 45 shows "45分钟" even if the model says 60, and that value must then be
                    // non-null. Every other row shows 非服务.
                    if (item.i_item_classify == 0 && item.i_item_pk != null)
                    {
                        var iServerModel = CommodityManger.AllServerModels.FirstOrDefault(model => model.pk == item.i_item_pk);
                        if (iServerModel != null && iServerModel.i_duration != null && iServerModel.i_duration > 0)
                        {
                            prestoreItemModel.ServicesDuration = item.i_service_duration.Value + "分钟";
                        }
                        else
                        {
                            prestoreItemModel.ServicesDuration = "非服务";
                        }
                    }
                    else
                    {
                        prestoreItemModel.ServicesDuration = "非服务";
                    }
                    // Pay status 0 shows 未付清; any other value shows 已付清.
                    if (item.i_pay_status == 0)
                    {
                        prestoreItemModel.ItemPayStatue = "未付清";
                    }
                    else
                    {
                        prestoreItemModel.ItemPayStatue = "已付清";
                    }
                    // Keeps the source item on the row so that later lookups, such as restoring
                    // the selection by pk, can reach it.
                    prestoreItemModel.BillPrestoreItem = item;
                    this.PrestoreItemList.Add(prestoreItemModel);
                    // The previous selection is restored only while PrestoreItemSelect is still
                    // null, by searching the rows added so far. long.Parse throws on a non-numeric
                    // id, which ends loading through the catch below.
                    if (!string.IsNullOrEmpty(_lastSelectedItemId))
                    {
                        if (PrestoreItemSelect == null)
                        {
                            PrestoreItemSelect = this.PrestoreItemList.FirstOrDefault(_m => _m.BillPrestoreItem.pk == long.Parse(_lastSelectedItemId.ToString()));
                        }
                    }
                }
                // The refresh runs once, after all rows are in. If no earlier selection was
                // matched, the first row is selected.
                RefreshPrestoreModel();//刷新预存模块列表  
                if (PrestoreItemSelect == null)
                {
                    PrestoreItemSelect = PrestoreItemList.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when one exists, otherwise the outer
                // one. The exception is not rethrown, so the window stays open with whatever rows
                // were added.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(HandBathConsumptionWindow), "加载账单列表异常:" + message, ex);
            }
        }
        
        /// <summary>  
        /// 加载树形商品列表  
        /// </summary>  
        void LoadTreeItemTypeGoodsList()
        {
            // A fresh collection replaces the old one on each call, and the fixed load order puts
            // the goods root at index 0, the service root next and the booking root last.
            this.GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
            LoadTreeGoodsTypes();//加载商品类型列表  
            LoadTreeServerItemTypes();//加载服务类型列表  
            LoadTreeBookingItemType();//加载预约类型列表  
        }
        /// <summary>  
        /// 加载预约类型列表  
        /// </summary>  
        void LoadTreeBookingItemType()
        {
            // The booking root and its single child both carry No "0001", Pk -1 and ItemType 2.
            // These values are fixed here and are not read from the type table.
            TreeViewModel bookingTrees = new TreeViewModel();
            bookingTrees.Name = "预约类型";
            bookingTrees.No = "0001";
            bookingTrees.Pk = -1;
            bookingTrees.ItemType = 2;

            TreeViewModel yy1 = new TreeViewModel();
            yy1.Name = "所有预约类型";
            yy1.No = "0001";
            yy1.Pk = -1;
            yy1.ItemType = 2;
            bookingTrees.ChildList = new ObservableCollection<TreeViewModel>();
            bookingTrees.ChildList.Add(yy1);

            // Added after the goods and service roots, so it always ends the tree.
            GoodsTypeTreeLists.Add(bookingTrees);
        }

        /// <summary>  
        /// 加载商品类型列表  
        /// </summary>  
        void LoadTreeGoodsTypes()
        {
            try
            {
                // 1，商品主类型  
                base_goods_type zl = CommodityManger.AllItemTypes.Where(item => string.IsNullOrEmpty(item.v_parent_no)
                       && item.i_type == (int)CommodityType.commodity).FirstOrDefault();
                // The whole type list, sorted by i_sort_num, is passed to the child builder. The
                // root is the first type with an empty v_parent_no whose i_type is commodity.
                List<base_goods_type> goodsTypeModelsZiList = CommodityManger.AllItemTypes.OrderBy(_m => _m.i_sort_num).ToList();
                // With no goods root nothing is added or selected, and the service and booking
                // roots still load.
                if (zl != null)
                {
                    TreeViewModel goodsTreeZl = new TreeViewModel(); //商品主类型  
                    goodsTreeZl.Name = zl.v_name;
                    goodsTreeZl.No = zl.v_no;
                    goodsTreeZl.Pk = zl.pk;
                    // The three roots carry ItemType 0 for goods, 1 for services and 2 for
                    // bookings.
                    goodsTreeZl.ItemType = 0;
                    goodsTreeZl.TreeMode = zl;
                    goodsTreeZl.ChildList = new ObservableCollection<TreeViewModel>();
                    // When _StyleCode is 1 and _rightCodes is set, the root is added only if its
                    // pk, as a string, is in _rightCodes; otherwise the method returns before
                    // adding it. A null _rightCodes puts no limit on the root.
                    if (_StyleCode == 1)
                    {
                        if (_rightCodes != null)
                        {
                            if (!_rightCodes.Contains(zl.pk.ToString()))
                            {
                                return;
                            }
                        }
                    }
                    // Children are built under the root before the root is added to the list.
                    bingGoodsTypeChildTree(zl, goodsTypeModelsZiList, goodsTreeZl);
                    // After this add, the first element of GoodsTypeTreeLists is selected, which
                    // is this root because the caller starts from an empty collection.
                    GoodsTypeTreeLists.Add(goodsTreeZl);
                    //选中第一个商品  
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>  
        /// 加载服务类型列表  
        /// </summary>  
        void LoadTreeServerItemTypes()
        {
            // 服务主类型（与商品主类型同样受授权类别限制）
            base_goods_type fw = CommodityManger.AllItemTypes.Where(item => string.IsNullOrEmpty(item.v_parent_no)
                   && item.i_type == (int)CommodityType.service).FirstOrDefault();
            // No service root means no service branch, and the booking root is still added
            // afterwards.
            if (fw == null)
            {
                return;
            }
            // Applies the same _StyleCode and _rightCodes rule as the goods root, in a single
            // condition.
            if (_StyleCode == 1 && _rightCodes != null && !_rightCodes.Contains(fw.pk.ToString()))
            {
                return;
            }
            // The same sorted type list is used, but the children are built with
            // bingGooodsTypeTree rather than bingGoodsTypeChildTree, and this root is not
            // selected.
            List<base_goods_type> serverTypeModelsZiList = CommodityManger.AllItemTypes.OrderBy(_m => _m.i_sort_num).ToList();
            TreeViewModel serverTreeFw = new TreeViewModel(); //服务主类型  
            serverTreeFw.Name = fw.v_name;
            serverTreeFw.No = fw.v_no;
            serverTreeFw.Pk = fw.pk;
            serverTreeFw.ItemType = 1;
            serverTreeFw.TreeMode = fw;
            serverTreeFw.ChildList = new ObservableCollection<TreeViewModel>();
            bingGooodsTypeTree(fw, serverTypeModelsZiList, serverTreeFw);
            // Appended after the goods root and before the booking root.
            GoodsTypeTreeLists.Add(serverTreeFw);
        }
    }   
}

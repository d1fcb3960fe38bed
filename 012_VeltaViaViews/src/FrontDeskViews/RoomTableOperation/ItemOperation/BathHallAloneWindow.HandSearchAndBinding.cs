/*
 * Partial of BathHallAloneWindow that builds the goods-category list and looks up a hand card or
 * room to fill the bill, member and header labels. InitLoadData queues the startup steps on the
 * dispatcher. GetGoodType fills GoodTypeList and _allGoodTypeItems with an all-products entry, the
 * enabled categories and a voucher entry. HandleOpen, HandNoSearchMethod, BindControlData and
 * BindHandControlData share _handInfo, _roomInfo and _memData, and most of them ask the server for
 * the bill status before binding. JudgeOperation reads _handInfo afterwards to decide whether the
 * operation may go on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Data;
using System.Runtime.CompilerServices;

using System.Timers;
using System.Reflection;
using System.Windows.Threading;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TextBoxs; 

using ElmeVia.Modules.HandManagers;
using QuaviNex.Log;
using PatternType = ElmeVia.Modules.HandManagers.PatternType;

using GarviTro.BLL;
using GarviTro;

using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;

//别的窗口引用

//别的窗口引用
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.HandManagers; 
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex;

using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Template;
using VeltaVia.Modules;
using System.Windows.Markup;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        /// <summary>
        /// 初始 数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitLoadData()
        {
            // The UI setup runs synchronously, so the controls exist before any queued action
            // below touches them.
            this.__init_UI();
            DateTime begin = DateTime.Now;
            try
            {
                // The four actions are only queued here. They run after InitLoadData returns, in
                // this order, at Background priority, behind layout and rendering work. The catch
                // below covers only the queuing; an exception inside an action is raised later on
                // the dispatcher, outside this try.
                base.Dispatcher.BeginInvoke(DispatcherPriority.Background, ((Action)(() => { this.SetCurrentOperationPattern(); }))); base.Dispatcher.BeginInvoke(DispatcherPriority.Background, ((Action)(() => { this.EachSystemStatus(); }))); base.Dispatcher.BeginInvoke(DispatcherPriority.Background, ((Action)(() => { this.JudgeJobNumber(); }))); base.Dispatcher.BeginInvoke(DispatcherPriority.Background, ((Action)(() => { this.SetSystemServiceTaxInfo(); })));
            }
            catch (System.Exception ex)
            {
                // The wait window is hidden through the dispatcher too, so it runs after any work
                // already queued at the same priority.
                base.Dispatcher.BeginInvoke(DispatcherPriority.Background, ((Action)(() => { this.HideWaitWindow(); })));
                // The inner exception's message is preferred when there is one, because a wrapping
                // exception's own message tends to be less specific.
                string strExceptionInfo = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(MethodInfo.GetCurrentMethod().ReflectedType, "【初始化房间界面异常】" + strExceptionInfo, ex);
            }
        }


        /// <summary>
        /// 获取商品类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetGoodType()
        {
            try
            {
                // _allGoodTypeItems is rebuilt from scratch. Its first entry is the all-products
                // item with GoodType -1, and it is the only entry that starts selected.
                _allGoodTypeItems.Clear();
                GoodTypeItem goodTypeItem = new GoodTypeItem();
                goodTypeItem.GoodName = "全部产品";
                goodTypeItem.GoodType = -1;
                goodTypeItem.IsSelect = true;
                this.GoodTypeList.Add(goodTypeItem);
                this._allGoodTypeItems.Add(goodTypeItem);

                #region MyRegion  数据库操作

                // AllItemTypes holds both kinds: categories with i_type 0 are listed as type 0 and
                // those with i_type 1 as type 1, as TouchCommodityInfoUCtrl does.
                IEnumerable<base_goods_type> allDrinkTypes = CommodityManger.AllItemTypes.Where(type => type.i_type == 0);
                IEnumerable<base_goods_type> allItemTypes = CommodityManger.AllItemTypes.Where(type => type.i_type == 1);

                // Only categories whose i_flag matches YNTYPE.Y are kept. Where is lazy, so this
                // filter and the sort run only when the loops enumerate.
                allDrinkTypes = allDrinkTypes.Where(type => type.i_flag == YNTYPE.Y.GetHashCode());
                allItemTypes = allItemTypes.Where(type => type.i_flag == YNTYPE.Y.GetHashCode());


                // Where returns an empty sequence rather than null when nothing matches, so an
                // empty category table just adds no rows here.
                if (allDrinkTypes != null)
                {
                    allDrinkTypes = allDrinkTypes.OrderBy(type => type.i_sort_num);
                    foreach (base_goods_type goodsType in allDrinkTypes)
                    {
                        // When IsDetermineActive is 1 and GoodsTypeList is set, only categories
                        // whose pk, as a string, appears in GoodsTypeList are shown. A null
                        // GoodsTypeList means no restriction.
                        if (IsDetermineActive == 1)
                        {
                            if (GoodsTypeList != null)
                            {
                                if (!GoodsTypeList.Contains(goodsType.pk.ToString()))
                                {
                                    continue;
                                }
                            }
                        }
                        // Categories from this list are tagged GoodType 0, so every one of them
                        // shares the same type value and is told apart by GoodTypeNo.
                        GoodTypeItem typeItem = new GoodTypeItem();
                        typeItem.GoodTypeNo = goodsType.v_no;
                        typeItem.GoodType = 0;
                        if (!string.IsNullOrEmpty(goodsType.v_name))
                        {
                            // Names longer than 6 characters are cut to their first 4 plus "...".
                            // A 7-character name shows 4 characters and "...", while a 6-character
                            // name shows in full.
                            if (goodsType.v_name.Length > 6)
                                typeItem.GoodName = goodsType.v_name.Substring(0, 4) + "...";
                            else
                                typeItem.GoodName = goodsType.v_name;
                        }
                        typeItem.IsSelect = false;
                        this.GoodTypeList.Add(typeItem);
                        this._allGoodTypeItems.Add(typeItem);
                    }
                }
                if (allItemTypes != null)
                {
                    allItemTypes = allItemTypes.OrderBy(type => type.i_sort_num);
                    foreach (base_goods_type goodsType in allItemTypes)
                    {
                        if (IsDetermineActive == 1)
                        {
                            if (GoodsTypeList != null)
                            {
                                if (!GoodsTypeList.Contains(goodsType.pk.ToString()))
                                {
                                    continue;
                                }
                            }
                        }
                        GoodTypeItem typeItem = new GoodTypeItem();
                        typeItem.GoodTypeNo = goodsType.v_no;
                        // Categories from this list are tagged GoodType 1.
                        typeItem.GoodType = 1;
                        if (!string.IsNullOrEmpty(goodsType.v_name))
                        {
                            // This list uses a threshold of 5, not 6. A 6-character name here
                            // becomes 4 characters plus "...", although the same name is shown
                            // whole in the list above.
                            if (goodsType.v_name.Length > 5)
                                typeItem.GoodName = goodsType.v_name.Substring(0, 4) + "...";
                            else
                                typeItem.GoodName = goodsType.v_name;
                        }
                        typeItem.IsSelect = false;
                        this.GoodTypeList.Add(typeItem);
                        this._allGoodTypeItems.Add(typeItem);
                    }
                }
                // The voucher entry has GoodType 2. It is always added when IsDetermineActive is
                // not 1. When it is 1, the entry is added only if GoodsTypeList exists and
                // contains the voucher string. Under that restriction a null GoodsTypeList drops
                // the voucher entry, even though it lets every category through.
                GoodTypeItem item = new GoodTypeItem();
                item.GoodType = 2;
                item.GoodName = "券";
                item.IsSelect = false;
                if (IsDetermineActive == 1)
                {
                    if (GoodsTypeList != null)
                    {
                        if (GoodsTypeList.Contains("券"))
                        {
                            this.GoodTypeList.Add(item);
                            this._allGoodTypeItems.Add(item);
                        }
                    }
                }
                else
                {
                    this.GoodTypeList.Add(item);
                    this._allGoodTypeItems.Add(item);
                }
                #endregion
                // The page is reset to 1 before IsSelectGoodType, so the selection starts from the
                // first page of the rebuilt list.
                this._currentPage = 1;
                this.IsSelectGoodType();
                if (GoodTypeList != null)
                {
                    // _lastSelectGoodType remembers the first entry of GoodTypeList, or null if
                    // the list is empty.
                    this._lastSelectGoodType = GoodTypeList.FirstOrDefault();//第一个商品类型
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown, so the caller still sees it.
                LogHelper.WriteInfoLog(MethodInfo.GetCurrentMethod().ReflectedType, "获取商品类型异常：" + ex.Message);
                throw;
            }
        }


        /// <summary>
        /// 预约订房，验房操作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandleOpen()//开房验证操作
        {
            // In the lobby and foot-tech-help patterns, the room panel is filled from the hand
            // card. Every other pattern shows the hand-search panel. Self-service mode hides the
            // edit buttons, while the other modes hide the bill, room and salesman labels.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {
                BindHandControlData();
            }
            else
            {
                this.topWrapPanelRoom.Visibility = Visibility.Collapsed;
                this.topWrapPanelHand.Visibility = Visibility.Visible;

                if (!this.m_isSelfService)
                {
                    this.labelBillsNo.Visibility = Visibility.Collapsed;
                    this.labelRoomNo.Visibility = Visibility.Collapsed;
                    this.labelSalesman.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.btnUpdate.Visibility = Visibility.Collapsed;
                    this.btnGive.Visibility = Visibility.Collapsed;
                    this.btnReturn.Visibility = Visibility.Collapsed;
                    this.btnAddGood.Visibility = Visibility.Collapsed;
                }
            }

            // Changing room is hidden in every pattern this method handles.
            this.btnChangeRoom.Visibility = Visibility.Collapsed;
            // Only a card in status 1 is bound. Any other card, or none, clears _handInfo and
            // moves focus to the card-number box so the operator can type a number.
            if (_handInfo != null && _handInfo.i_status == 1)
            {
                base_hand_type handtype = HandManager.Instance.GetHandTypeModel(_handInfo.i_type_pk);
                // Hand types with i_xf_flag 1 are rejected and _handInfo is cleared.
                // JudgeOperation then blocks the hand pattern until another card is found.
                if (handtype != null && handtype.i_xf_flag == 1)
                {
                    MessageBoxHelper.ShowWarnMsg("该消费牌为会议室手牌或会议包厢手牌，车厘子，取牌器，耳塞，只能本厅消费", "WindowOperationLightInfo");
                    _handInfo = null;
                }
                else
                {

                    this.TextBoxHandNo.Text = _handInfo.v_no;
                    this.lbHandNo.Content = _handInfo.v_no;

                    // _memData is loaded only when the bill has a positive member pk; otherwise it
                    // keeps whatever value it already had.
                    bill_order_data billData = BillsManager.Instance.GetBillOrderDataModel(_handInfo.v_dd_no);
                    if (billData != null && billData.i_member_pk != null && billData.i_member_pk > 0)
                    {
                        this._memData = MemberProfileManager.Instance.getZLModel((int)billData.i_member_pk);
                    }
                    // The bill status comes from the server. A Closed bill shows a message and
                    // closes the window; any other status lists the bill's items.
                    QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus billStatus = SiteBillManager.NoticeServerBillStatus(_handInfo.v_dd_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.NoneBill);
                    if (billStatus == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.Closed)
                    {
                        MessageBoxHelper.ShowInfoMsg("该账单已经结账,请选择其他账单！", "WindowOperationLightInfo");
                        this.Close();
                    }
                    else
                    {
                        ShowBillList(_handInfo.v_dd_no);
                    }
                }
            }
            else
            {
                _handInfo = null;
                this.TextBoxHandNo.Focusable = true;
                TextBoxHandNo.GetFocus();
                TextBoxHandNo.Select();
            }
        }


        private void BtnHandSearch_Click(object sender, RoutedEventArgs e)
        {
            HandNoSearchMethod();
        }

        private void TextBoxHandNo_OnKeyDownEvent(object sender, KeyEventArgs e)//输入框回车，进行验房过程
        {
            // Only the Return key triggers a search; other keys pass through to the box unchanged.
            if (Key.Return == e.Key)
            {
                HandNoSearchMethod();
            }

        }

        /// <summary>
        /// All three handlers run the same search, so the button, the Enter key and the box's
        /// search event behave alike.
        /// </summary>
        private void TextBoxHandNo_OnSearchHandler(object sender, SearchEventArgs e)
        {
            HandNoSearchMethod();
        }


        /// <summary>
        /// 手牌获取结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandNoSearchMethod()
        {
            // searchHandInfo fills backMsg when it fails, and the message is shown as is.
            string backMsg = null;
            this.BeforeHandSearch();
            string handNo = this.TextBoxHandNo.Text.Trim();
            // Clearing _memData first ensures that a previous card's member does not carry over to
            // a card whose bill has no member.
            this._memData = null;
            // _handInfo is passed by ref, so the lookup overwrites the window's current card. On
            // failure the card is cleared, along with all four header labels.
            if (!HandInfoManager.searchHandInfo(handNo, ref _handInfo, ref backMsg))
            {
                MessageBoxHelper.ShowInfoMsg(backMsg, "WindowOperationLightInfo");
                _handInfo = null;
                lbHandNo.Content = "";
                labelBillsNo.Content = "";
                labelRoomNo.Text = "";
                labelSalesman.Content = "";
            }
            else if (_handInfo == null || _handInfo.i_status != 1)
            {
                // A card that was found but is null or not in status 1 is treated like a failed
                // search.
                MessageBoxHelper.ShowWarnMsg("请输入正确的账单号", "WindowOperationLightInfo");
                _handInfo = null;
                lbHandNo.Content = "";
                labelBillsNo.Content = "";
                labelRoomNo.Text = "";
                labelSalesman.Content = "";
            }
            else
            {
                // The same hand-type restriction as in HandleOpen applies, and the labels are also
                // cleared when it hits.
                base_hand_type handtype = HandManager.Instance.GetHandTypeModel(_handInfo.i_type_pk);
                if (handtype != null && handtype.i_xf_flag == 1)
                {
                    MessageBoxHelper.ShowWarnMsg("该消费牌为会议室手牌或会议包厢手牌，车厘子，取牌器，耳塞，只能本厅消费", "WindowOperationLightInfo");
                    _handInfo = null;
                    lbHandNo.Content = "";
                    labelBillsNo.Content = "";
                    labelRoomNo.Text = "";
                    labelSalesman.Content = "";
                }
                else
                {
                    this.lbHandNo.Content = _handInfo.v_no;
                    labelBillsNo.Content = _handInfo.v_dd_no;
                    labelRoomNo.Text = _handInfo.v_room_no;

                    // The salesman label and _memData are set only when the bill has a positive
                    // member pk.
                    bill_order_data billData = BillsManager.Instance.GetBillOrderDataModel(_handInfo.v_dd_no);
                    if (billData != null && billData.i_member_pk != null && billData.i_member_pk > 0)
                    {
                        labelSalesman.Content = billData.v_yx_name;
                        this._memData = MemberProfileManager.Instance.getZLModel((int)billData.i_member_pk);
                    }
                    QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus billStatus = SiteBillManager.NoticeServerBillStatus(_handInfo.v_dd_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.NoneBill);
                    if (billStatus == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.Closed)
                    {
                        MessageBoxHelper.ShowInfoMsg("该账单已经结账,请选择其他账单！", "WindowOperationLightInfo");
                        this.Close();
                    }
                    else
                    {
                        this.ShowBillList(_handInfo.v_dd_no);
                    }
                }
            }
            // The bar category visibility is refreshed after every outcome, whether the search
            // failed or succeeded.
            SetBarGoodTypeVisible();
            // The goods list is scrolled to its last item, so the most recently added line is
            // visible after the list is refreshed.
            if (this.listBoxsGood.Items != null && listBoxsGood.Items.Count > 0)
            {
                object item = listBoxsGood.Items[listBoxsGood.Items.Count - 1];
                listBoxsGood.ScrollIntoView(item);
            }
        }


        /// <summary>
        /// 绑定操作数据（开房时房间信息的获取）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindControlData()
        {
            // Room mode shows the room header panel and hides the hand-search panel.
            topWrapPanelHand.Visibility = Visibility.Collapsed;
            topWrapPanelRoom.Visibility = Visibility.Visible;
            // Without a room or its bill number there is nothing to bind, so the window warns,
            // closes and returns.
            if (_roomInfo == null || string.IsNullOrEmpty(_roomInfo.v_dd_no))
            {
                MessageBoxHelper.ShowWarnMsg("您的操作过于超前，过多操作请先确认数据是否正确！", "WindowOperationLightInfo");
                this.Close();
                return;
            }
            else
            {

                bill_order_data billData = BillsManager.Instance.GetBillOrderDataModel	(_roomInfo.v_dd_no);
                // A bill number with no local bill record closes the window as well.
                if (billData == null)
                {
                    MessageBoxHelper.ShowWarnMsg("账单数据未查找到，请重试", "WindowOperationLightInfo");
                    this.Close();
                    return;
                }
                else
                {
                    QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus billStatus = SiteBillManager.NoticeServerBillStatus(_roomInfo.v_dd_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.NoneBill);
                    // A bill the server reports as Closed shows a message and closes the window.
                    if (billStatus == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.Closed)
                    {
                        MessageBoxHelper.ShowInfoMsg("该账单已经结账,请选择其他账单！", "WindowOperationLightInfo");
                        this.Close();
                    }
                    lbRoomNo.Text = _roomInfo.v_no;
                    this.LbRoomTableNo = lbRoomNo.Text;
                    this.lbRoomName.Content = _roomInfo.v_name;
                    this.lbBillsNo.Content = _roomInfo.v_dd_no;
                    // The open time is turned into a string and parsed back, then formatted with
                    // "hh", a 12-hour clock. For example, 14:05:00 displays as 02:05:00 with no
                    // AM/PM marker.
                    this.lbOpenRoom.Content = Convert.ToDateTime(_roomInfo.t_kaitai_time.ToString()).ToString("yyyy-MM-dd hh:mm:ss"); ;
                    this.lbHand.Content = billData.v_hand_no;
                    this.lbSalesman.Content = billData.v_yx_name;

                    // The member label and _memData are filled only when the bill carries a
                    // positive member pk.
                    if (billData.i_member_pk > 0)
                    {
                        this.lbMember.Content = string.Format("{0}·卡号 {1}", billData.v_member_name, billData.v_member_card);
                        this._memData = MemberProfileManager.Instance.getZLModel((int)billData.i_member_pk);
                    }
                }
            }
        }

        /// <summary>
        /// 绑定手牌数据（手牌获取）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindHandControlData()
        {
            // Mirrors BindControlData, but reads the room number, room name and deal time from
            // _handInfo. Unlike BindControlData, it does not query the bill status.
            topWrapPanelHand.Visibility = Visibility.Collapsed;
            topWrapPanelRoom.Visibility = Visibility.Visible;
            if (_handInfo == null || string.IsNullOrEmpty(_handInfo.v_dd_no))
            {
                MessageBoxHelper.ShowWarnMsg("您的操作过于超前，过多操作请先确认数据是否正确！", "WindowOperationLightInfo");
                this.Close();
                return;
            }
            else
            {
                bill_order_data billData = BillsManager.Instance.GetBillOrderDataModel(_handInfo.v_dd_no);
                if (billData == null)
                {
                    MessageBoxHelper.ShowWarnMsg("账单数据未查找到，请重试", "WindowOperationLightInfo");
                    this.Close();
                    return;
                }
                else
                {
                    lbRoomNo.Text = _handInfo.v_room_no;
                    this.LbRoomTableNo = lbRoomNo.Text;
                    this.lbRoomName.Content = _handInfo.v_room_name;
                    this.lbBillsNo.Content = _handInfo.v_dd_no;
                    // The same 12-hour "hh" format applies, here to the card's deal time.
                    this.lbOpenRoom.Content = Convert.ToDateTime(_handInfo.t_deal_time.ToString()).ToString("yyyy-MM-dd hh:mm:ss"); ;
                    this.lbHand.Content = billData.v_hand_no;
                    this.lbSalesman.Content = billData.v_yx_name;

                    // Same member rule as in BindControlData: the label and _memData are set only
                    // for a positive member pk.
                    if (billData.i_member_pk > 0)
                    {
                        this.lbMember.Content = string.Format("{0}·卡号 {1}", billData.v_member_name, billData.v_member_card);
                        this._memData = MemberProfileManager.Instance.getZLModel((int)billData.i_member_pk);
                    }
                }
            }
        }

        /// <summary>
        /// 自定义判断操作
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool JudgeOperation()
        {
            // The result starts as true. Only the hand pattern with no found card turns it false,
            // after a message is shown. Every other pattern passes without any check.
            bool judge = true;
            switch (_patternType)
            {
                case ElmeVia.Modules.HandManagers.PatternType.HandPattern:
                    if (_handInfo == null)
                    {
                        MessageBoxHelper.ShowInfoMsg("请输入正确的账单号", "WindowOperationLightInfo");
                        judge = false;
                    }
                    break;
                default:
                    break;
            }
            return judge;
        }



    }
}

/*
 * Binds a hand card or a room to the consumption window and fills in the product list and header
 * fields for it. windowLoaded attaches the item-data callback and then branches on patternType:
 * hand mode goes through initHandInfo, while room mode shows the card already held in
 * base_hand_info_model. A card search is started by the button, the Enter key or the text box
 * search event, and all three end in searchHandInfo. That method may delete the cached server bill
 * of the previously bound card, then resolves the new card and checks its status, its server bill
 * state and its hand type before showing the hand number, group numbers, remark and member.
 * base_hand_info_model, Other_MemberInfo, currentBillOrder and m_CurrentRoomModel are shared by
 * these methods, and RefreshCurrentTimeRadioButton reads them last to show the open time.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using VeltaVia.Modules.StaticVariables;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ItemsManager;
using QuaviNex;
using System.Windows.Controls;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using System.Windows.Input;
using VeltaVia.Modules.LogManager;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;
using FenteTia.Controls.TextBoxs;
using VeltaVia.Modules.ServiceManager;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.SmartCabinetLock;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public partial class RoomTableConsumptionWindow
    {
        /// <summary>
        /// Compares the display type and parameter with those last loaded; if both are unchanged it
        /// reuses the loaded tree and product list, otherwise it starts a fresh load. Any exception
        /// is swallowed, so a failure leaves the window as it was.
        /// </summary>
        private void showItemsByType()
        {
            try
            {
                // Both values must match; a change in either one, such as a new comma list from
                // readSetting, forces the full reload below.
                if (m_iLastShowType == m_ProductLoadType && m_lastProductLoadParam == m_ProductLoadParam)
                {
                    //点击菜单已读取
                    if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
                    {
                        // Selecting the first tree node keeps the tree in step with the product
                        // list, which is narrowed to that same type below.
                        GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                    }
                    if (AllProductInfoModelList != null && AllProductInfoModelList.Count > 0)
                    {
                        var firstType = GoodsTypeTreeLists.FirstOrDefault();
                        var typeNos = new List<string>();
                        // Products are limited to the first type and all its child types, then
                        // ordered by ShotNum; with no types, firstType is null and the list comes
                        // out empty.
                        typeNos = GetSelectTypeGoodsNo(firstType, typeNos);
                        var goodList = listAllProductInfoAll.Where(
                            ip => firstType != null && typeNos.Contains(ip.TypeNo)).ToList();
                        if (goodList != null)
                        {
                            goodList = goodList.OrderBy(g1 => g1.ShotNum).ToList();
                        }
                        // A new collection is assigned rather than the old one refilled, and
                        // ProductInfoModel becomes its first item, or null when no product
                        // matches.
                        AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(goodList);
                        ProductInfoModel = AllProductInfoModelList.FirstOrDefault();
                    }
                    // Returning here skips the background reload, so a repeated call with
                    // unchanged settings costs only the in-memory filter.
                    return;
                }
                //如果是切换开牌页面重新加载
                m_iLastShowType = m_ProductLoadType;
                m_lastProductLoadParam = m_ProductLoadParam;
                // The load runs on a thread-pool task, so this method returns at once and focus
                // moves to the search box without waiting for products.
                Task.Factory.StartNew(加载营业页面);
                txtSearch.GetFocus();
            }
            catch
            {
            }
        }
        //获取开台展示项目保存的设置
        private void readSetting()
        {
            // A missing or empty display-type setting leaves the current value unchanged; a value
            // that is not a number makes int.Parse throw.
            var type = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show);
            // With the setting empty, m_ProductLoadType keeps whatever value it held before.
            if (!string.IsNullOrEmpty(type))
            {
                m_ProductLoadType = int.Parse(type);
            }
            // The parameter is stored even when empty, and that empty value is still compared in
            // showItemsByType.
            m_ProductLoadParam = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_Items_type_show);
            if (!string.IsNullOrEmpty(m_ProductLoadParam))
            {
                // The stored value is a comma list; for example "3,7,12" becomes the three strings
                // "3", "7" and "12". An empty setting leaves kspidids unchanged.
                kspidids = m_ProductLoadParam.Split(',');
            }
        }
        public void windowLoaded()
        {
            // The handler is cleared before it is assigned so that only this window's AddPrestoreItemInfo
            // stays attached.
            ItemsComManager.Instance.ItemDataDalegateMothod = null;
            ItemsComManager.Instance.ItemDataDalegateMothod = this.AddPrestoreItemInfo;
            txtSearch.GetFocus();

            // Only hand and room patterns do setup here; any other pattern goes straight to the
            // open-time refresh.
            switch (patternType)
            {
                case PatternType.HandPattern://(手牌)
                    initHandInfo();
                    // Focusable is set before GetFocus and Select so the box can take keyboard
                    // focus and the operator can type or scan a card at once.
                    this.txtSearch.Focusable = true;
                    this.txtSearch.GetFocus();
                    this.txtSearch.Select();
                    break;
                case PatternType.RoomPattern://（房态）
                    loadRoomTableModel();
                    break;
                default:
                    break;
            }
            // Runs for every pattern, so the open-time label reflects whatever room or card the
            // branch above left bound.
            RefreshCurrentTimeRadioButton();
        }
        //房牌
        private void loadRoomTableModel()
        {
            // Room mode shows the hand header panel, since the bound card's numbers and remark are
            // displayed there.
            topWrapPanelRoom.Visibility = Visibility.Collapsed;
            topWrapPanelHand.Visibility = Visibility.Visible;
            string zuHaoStr = "";
            // Only a card with i_status 1 is loaded; any other state clears the card and member
            // and moves focus to the hand number box for manual entry.
            if (base_hand_info_model != null && base_hand_info_model.i_status == 1)
            {
                var _handType = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModel((int)base_hand_info_model.i_type_pk);
                // A hand type with i_xf_flag 1 may not take consumption, so the card and member
                // are dropped and nothing else is loaded.
                if (_handType != null && _handType.i_xf_flag == 1)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该档位不能开消费，请重选！", "提示");
                    base_hand_info_model = null;
                    Other_MemberInfo = null;
                    return;
                }
                this.TextBoxHandNo.Text = base_hand_info_model.v_no;
                this.lbHandNo.Content = base_hand_info_model.v_no;
                var handInfoList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetZuHaoNoHandModel(base_hand_info_model.v_zuhao_no);
                if (handInfoList != null && handInfoList.Count > 0)
                {
                    // At most four group numbers are shown: a group of 3 cards A, B, C gives
                    // "A,B,C", while 6 cards A to F gives "A,B,C,D,..." with the comma kept before
                    // the dots.
                    if (handInfoList.Count <= 4)
                    {
                        foreach (var item in handInfoList)
                        {
                            zuHaoStr += item.v_no + ",";
                        }
                        zuHaoStr = zuHaoStr.TrimEnd(',');
                        this.lbGroupHandNo.Content = zuHaoStr;
                    }
                    else
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            zuHaoStr = zuHaoStr + handInfoList[i].v_no + ",";
                        }
                        this.lbGroupHandNo.Content = zuHaoStr + "...";
                    }

                }
                var _BillsOrder = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(base_hand_info_model.v_dd_no);
                if (_BillsOrder != null)
                {
                    this.currentBillOrder = _BillsOrder;
                    this.TextBoxMark.Text = _BillsOrder.v_mark;
                }
                // i_member_pk is checked for null and for a value above zero before the cast, so a
                // bill without a member leaves Other_MemberInfo unchanged.
                if (_BillsOrder != null && _BillsOrder.i_member_pk != null && _BillsOrder.i_member_pk > 0)
                {
                    Other_MemberInfo = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel((int)_BillsOrder.i_member_pk);
                }

                // The bill is reported to the server with the sync status, and the status that
                // comes back decides whether the card may take more orders; FinishTodCheckout
                // means it is already settled.
                var code = SiteBillManager.NoticeServerBillStatus(base_hand_info_model.v_dd_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.sync);
                if (code == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.FinishTodCheckout)
                {
                    MessageBoxHelper.ShowMessageBoxInfo("此牌已经结算不可继续开单！", "提示");
                    this.Close();
                }
                // Products are loaded for the card's bill number, so the list shows only that
                // bill's items.
                initProductInfoData(base_hand_info_model.v_dd_no);
            }
            else
            {
                // Clearing the member together with the card keeps a previous member from being
                // attached to the next card entered.
                Other_MemberInfo = null;
                base_hand_info_model = null;
                TextBoxHandNo.Focusable = true;
                TextBoxHandNo.GetFocus();
                TextBoxHandNo.Select();
            }
        }
        private void ButtonSearchHand_Click(object _sender, RoutedEventArgs e)
        {
            decimal smartCabinetLockId;
            // Without an enabled smart cabinet lock the search uses the typed hand number; with
            // one, the card comes from the lock's unique code instead.
            var hasCabinetLock = SmartCabinetLockManagment.HasEnableSmartLock(out smartCabinetLockId);
            if (!hasCabinetLock)
            {
                searchHandInfo();
                return;
            }
            var lockCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
            if (string.IsNullOrEmpty(lockCode))
            {
                MessageBoxHelper.ShowMessageBoxInfo("没有找到智能柜的唯一号!", "提示");
                return;
            }
            // The card tied to the cabinet lock code is passed in directly, so searchHandInfo
            // skips its own text lookup.
            var handInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(lockCode);
            if (handInfo != null)
            {
                searchHandInfo(handInfo);
            }
            else
            {
                MessageBoxHelper.ShowMessageBoxInfo("智能柜里未找到可用手牌", "提示");
            }
        }
        private void TextBoxHandNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return starts a search, so typing or a scanner's characters do not trigger one
            // before the number is complete.
            if (Key.Return == e.Key)
            {
                searchHandInfo();
            }
        }

        private void TextBoxHandNo_Search(object sender, SearchEventArgs e)
        {
            searchHandInfo();
        }
        /// <summary>
        /// 查询手牌，可以传入具体的手牌实体参数，优先查询该实体
        /// </summary>
        /// <param name="model"></param>
        private void searchHandInfo(base_hand_info model = null)
        {
            // In combined room-hand reception with hand pattern, the typed text must match the
            // card number or bill number of a card with i_status 0 in m_HandModelsList; this only
            // gates the search, and the match itself is not used later. In every other mode the
            // product data is reloaded first.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern && patternType == PatternType.HandPattern)
            {
                if (this.m_HandModelsList == null)
                {
                    return;
                }
                var target_handInfo = m_HandModelsList.FirstOrDefault(h => (bool)((h.v_no == TextBoxHandNo.Text.Trim() || h.v_dd_no == TextBoxHandNo.Text.Trim()) && h.i_status == 0));
                if (target_handInfo == null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有相关的手牌或者手牌不可用！", "提示");
                    return;
                }
            }
            else
            {
                initProductInfoData();
            }
            string zuHaoStr = "";
            string searchStr = TextBoxHandNo.Text.Trim();
            string log = "";
            Other_MemberInfo = null;
            bool b = false;
            if (model != null)
            {
                // When a different card with status 1 is passed in and the old card has a bill
                // number, the old card's cached server bill is deleted unless collapsedCheckOut is
                // set, so the abandoned bill does not stay open.
                if (base_hand_info_model != null && base_hand_info_model.v_no != model.v_no && model.i_status == 1)
                {
                    if (!string.IsNullOrEmpty(base_hand_info_model.v_dd_no))
                    {
                        if (!collapsedCheckOut)
                        {
                            SiteBillManager.DeleteServerBill();//删除缓存的开台单据
                            //判断决定确定的前置条件：如果当前的手牌没有消费的，以后确定其他手牌需要删除没有使用的开台单据
                            try
                            {
                                string _dd_No = m_CurrentRoomModel != null ? m_CurrentRoomModel.v_dd_no : base_hand_info_model.v_dd_no;
                                string v_no = m_CurrentRoomModel != null ? "所选房间：" + m_CurrentRoomModel.v_no + "," + m_CurrentRoomModel.v_name : "所选手牌：" + base_hand_info_model.v_no;
                                string logstr = "手牌单号：" + _dd_No + v_no + "点击取消按钮时删除缓存的开台单据";
                                SystemLogger.InsertLoggerToSystem("房间开台", logstr, 0);
                            }
                            catch
                            {
                                //不确定对当前打开页面进行操作，给予防护
                            }
                        }
                    }
                }
                // A supplied model replaces the current card and counts as found, so
                // HandInfoManager is not consulted.
                base_hand_info_model = model;
                b = true;
            }
            else
            {
                // Without a supplied model the old card's cached bill is deleted before the
                // lookup, even when the search turns out to find the same card again.
                if (base_hand_info_model != null)
                {
                    if (!string.IsNullOrEmpty(base_hand_info_model.v_dd_no))
                    {
                        if (!collapsedCheckOut)
                        {
                            SiteBillManager.DeleteServerBill();//删除缓存的开台单据
                            //判断决定确定的前置条件：如果当前的手牌没有消费的，以后确定其他手牌需要删除没有使用的开台单据
                            try
                            {
                                string _dd_No = m_CurrentRoomModel != null ? m_CurrentRoomModel.v_dd_no : base_hand_info_model.v_dd_no;
                                string v_no = m_CurrentRoomModel != null ? "所选房间：" + m_CurrentRoomModel.v_no + "," + m_CurrentRoomModel.v_name : "所选手牌：" + base_hand_info_model.v_no;
                                string logstr = "手牌单号：" + _dd_No + v_no + "点击取消按钮时删除缓存的开台单据";
                                SystemLogger.InsertLoggerToSystem("房间开台", logstr, 0);
                            }
                            catch
                            {
                                //不确定对当前打开页面进行操作，给予防护
                            }
                        }
                    }
                }
                // The lookup fills base_hand_info_model and the log message through ref; on
                // failure that message is what the operator sees.
                b = HandInfoManager.searchHandInfo(searchStr, ref base_hand_info_model, ref log);
            }
            // zuHaoStr is still empty here, so every failure branch clears the group label along
            // with the hand number and remark.
            if (b == false)
            {
                MessageBoxHelper.ShowMessageBoxInfo(log,"提示");
                base_hand_info_model = null;
                lbHandNo.Content = "";
                this.lbGroupHandNo.Content = zuHaoStr;
                this.TextBoxMark.Text = "";
            }
            else if (base_hand_info_model == null || base_hand_info_model.i_status != 1)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该手牌不可用", "提示");
                base_hand_info_model = null;
                lbHandNo.Content = "";
                this.lbGroupHandNo.Content = zuHaoStr;
                this.TextBoxMark.Text = "";
            }
            else
            {
                // Same server sync check as in room mode; any status other than FinishTodCheckout
                // is logged as a successful card-to-bill link.
                var code = SiteBillManager.NoticeServerBillStatus(base_hand_info_model.v_dd_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.sync);
                if (code == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.FinishTodCheckout)
                {
                    MessageBoxHelper.ShowMessageBoxInfo("此牌已经结算不可继续开单！", "提示");
                    this.Close();
                }
                else
                {
                    string runlogInfo = "手牌单号：" + base_hand_info_model.v_dd_no + " 手牌号和档位号:" + base_hand_info_model.v_no + " 成功与单号对应";
                    SystemLogger.InsertLoggerToSystem("房间消费", runlogInfo, 0);
                }
                // The hand type check comes after the server notice, so a rejected type has still
                // had its bill reported.
                var _HandTypeModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModel((int)base_hand_info_model.i_type_pk);
                if (_HandTypeModel!=null&&_HandTypeModel.i_xf_flag == 1)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该档位不能开消费，请重选！", "提示");
                    base_hand_info_model = null;
                    this.lbHandNo.Content = "";
                    this.lbGroupHandNo.Content = zuHaoStr;
                    this.TextBoxMark.Text = "";
                }
                else
                {
                    this.lbHandNo.Content = base_hand_info_model.v_no;
                    var handInfoList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetZuHaoNoHandModel(base_hand_info_model.v_zuhao_no);
                    if (handInfoList != null && handInfoList.Count > 0)
                    {
                        // Same four-number limit as in room mode: more than four cards show the
                        // first four plus "...".
                        if (handInfoList.Count <= 4)
                        {
                            foreach (var item in handInfoList)
                            {
                                zuHaoStr = zuHaoStr + item.v_no + ",";
                            }
                            zuHaoStr = zuHaoStr.TrimEnd(',');
                            this.lbGroupHandNo.Content = zuHaoStr;
                        }
                        else
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                zuHaoStr = zuHaoStr + handInfoList[i].v_no + ",";
                            }
                            this.lbGroupHandNo.Content = zuHaoStr + "...";
                        }

                    }
                    var _BillsOrder = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(base_hand_info_model.v_dd_no);
                    if (_BillsOrder != null)
                    {
                        this.currentBillOrder = _BillsOrder;
                        this.TextBoxMark.Text = _BillsOrder.v_mark;
                    }
                    //加载会员
                    if (_BillsOrder != null && _BillsOrder.i_member_pk != null && _BillsOrder.i_member_pk > 0)
                    {
                        Other_MemberInfo = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel((int)_BillsOrder.i_member_pk);
                    }
                }
            }
            // After any search the list exists, so the null guard at the top stops returning
            // early; an empty list then makes every combined-mode lookup report no usable card.
            if (m_HandModelsList == null)
            {
                m_HandModelsList = new List<base_hand_info>();
            }
            RefreshCurrentTimeRadioButton();
        }

        /// <summary>
        /// 刷新开台时间的显示：房台取开台时间，没有房台时取手牌的开牌时间
        /// </summary>
        private void RefreshCurrentTimeRadioButton()
        {
            // A bound room's open time takes priority; without a room the card's creation time is
            // used, and with neither the label is left empty.
            DateTime? openTime = m_CurrentRoomModel != null ? m_CurrentRoomModel.t_kaitai_time : (base_hand_info_model != null ? base_hand_info_model.t_create_time : null);
            // The time is shown as year-month-day and 24-hour hours, minutes and seconds.
            lbOpenRoom.Content = openTime == null ? "" : openTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}

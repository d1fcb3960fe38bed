/*
 * Reads a hand tag (火牌) from a smart cabinet lock or a manual picker, and lets the cashier edit
 * working-time, tip and room time fees in the checkout product list. ReadHandMsg takes the cabinet
 * path only when the smart key is enabled. Otherwise BtnHandMove_Click puts the picked tag number
 * into txtCommoditySearch and runs ucCommoditySearchClick, so the tag is handled like typed input.
 * Each fee handler opens a modal window and copies the edited amounts back into a rebuilt list
 * bound to the view. It then updates the static room totals in CheckoutManager and calls the
 * parent through delegateSelectCheckoutItem with an empty string. The selected index of tabContor
 * (0, 2 or other) decides which edit buttons are visible and which branch the time-money handler
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Speech.Synthesis;
using VeltaVia.Models;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using VeltaVia.Modules.SmartCabinetLock;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using GarviTro.BLL.EmployeeManagement;
using System.Windows.Media.Media3D;
using File = System.IO.File;
using ElmeVia.Modules.ThirdParty;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Checkout_NewProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 读火牌
        /// </summary>
        void ReadHandMsg()
        {
            // The whole read is wrapped so that any failure from the lock or the data lookups is
            // only logged, using the inner exception's message when there is one; the user sees
            // nothing.
            try
            {
                //火牌智能柜版本，是否开启智能柜钥匙
                decimal code1;
                // Only the returned flag is used; the out value code1 is not read again in this
                // method.
                bool SmartCabinetLockKey = SmartCabinetLockManagment.HasEnableSmartLock(out code1);
                if (!SmartCabinetLockKey)
                {
                    // Without the smart key the cashier picks a tag by hand; null sender and args
                    // are fine because BtnHandMove_Click reads neither.
                    BtnHandMove_Click(null, null);
                    return;
                }
                else
                {
                    //读取智能柜唯一条码
                    string hand_smart_lock_number = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                    // A null or empty code means no cabinet code was read, so a prompt is shown
                    // and no state changes.
                    if (String.IsNullOrEmpty(hand_smart_lock_number))
                    {
                        MessageBoxHelper.Show(Constants.ucheckoutlanguages_var_39022, Constants.SystemNotification);
                        return;
                    }
                    base_hand_info hModel = HandManager.Instance.GetLockHandModel(hand_smart_lock_number);
                    // Switching to another tag happens only when the lock's tag exists, a current
                    // tag is loaded and the two differ by pk; if m_DataHandInfo is null, a found
                    // tag falls through to the branch below instead.
                    if (hModel != null && CheckoutManager.m_DataHandInfo != null && hModel.pk != CheckoutManager.m_DataHandInfo.pk)
                    {
                        // The tag's v_dd_no is used as the bill order number, and an order whose
                        // i_leave_order is 1 blocks the switch.
                        bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(hModel.v_dd_no);
                        if (orderModel != null && orderModel.i_leave_order == 1)
                        {
                            MessageBoxHelper.Show(Constants.ucheckoutlanguages_var_39024, Constants.SystemNotification);
                            return;
                        }

                        // A tag whose order is in the third-party coupon list is also refused
                        // while the coupon is in use.
                        var checkTicket = ThirdPartyCouponVerification.IsDishesYqjlList(hModel.v_dd_no);
                        if (checkTicket)
                        {
                            //当前火牌在进行优惠劵使用
                            MessageBoxHelper.Show(Constants.ZenrarenDB_var_75736, Constants.SystemNotification);
                            return;
                        }


                        // Only a tag with i_status 1 may be switched to; any other status shows
                        // the message and stops before the parent is told.
                        if (hModel.i_status != 1)
                        {
                            MessageBoxHelper.Show("您当前使用的智能柜火牌，火牌关联的门店未开台状态不允许进行操作！", Constants.SystemNotification);
                            return;
                        }
                        // The parent receives the new tag through the delegate; when no handler is
                        // set, the switch is skipped but the cabinet is still cleared.
                        if (delegateSelectCheckoutHnad != null)
                        {
                            this.delegateSelectCheckoutHnad(hModel);
                        }
                        ClearSmartLockCabinet();
                        return;
                    }
                    // Reached when no tag matches the lock code, when no current tag is loaded, or
                    // when the read tag is already the current one; only the first case is just
                    // logged, the others clear the cabinet and show a prompt.
                    if (hModel == null)
                    {
                        LogHelper.WriteDebugLog(GetType(), "没有查该智能柜门所关联的火牌" + hand_smart_lock_number);
                    }
                    else
                    {
                        ClearSmartLockCabinet();
                        MessageBoxHelper.Show("智能柜火牌提示", Constants.SystemNotification);
                    }
                }
            }
            catch (Exception e)
            {
                // Prefers the inner exception's message so the log shows the underlying cause
                // rather than a wrapper.
                var innserEx = e.InnerException != null ? e.InnerException.Message : e.Message;
                LogHelper.WriteErrorLog(GetType(), "读火牌统计结算错误" + innserEx, e);
            }

        }

        /// <summary>
        /// 成功查询火牌信息后，检查是否智能柜版本：是则重置智能柜状态（为了安全需求）
        /// </summary>
        private void ClearSmartLockCabinet()
        {
            //结算方式是立即结算时，直接跳过
            if (CheckoutManager.checkoutType == CheckoutType.CheckoutTypeNowPayment)
                return;

            //读取是否智能柜版本设置（默认位无），在结算的时候勾选了使用智能柜（清除智能柜信息）
            string s_hand_smart_lock_checkout_clear = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_smart_lock_checkout_clear);
            // The setting is compared as the string "1"; any other value, including empty, leaves
            // the cabinet untouched, and immediate-payment checkout has already returned above.
            if (s_hand_smart_lock_checkout_clear == "1")
            {
                //有开启智能柜模式
                var code = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                // The unique code is read from the lock again here rather than passed in, so this
                // method can be called without a preceding read.
                if (!String.IsNullOrEmpty(code))
                {
                    // The code is matched against v_no of the tags already loaded in
                    // m_handInfoList; a code that matches none of them clears nothing.
                    var findHanItemModel = CheckoutManager.m_handInfoList.FirstOrDefault(w => w.v_no == code);
                    if (findHanItemModel != null)
                    {
                        //调用清空智能柜读到的火牌信息方法
                        SmartCabinetLockManagment.AutoClearSmartLockHandInfo(findHanItemModel);
                    }
                }
            }
        }



        /// <summary>
        /// 键盘扫描输入时，与上次输入间隔超过50毫秒则清空查询框
        /// </summary>
        private void ComfirmKeybordScan(object sender, KeyEventArgs e)
        {
            // Only while _isHandInput is set; otherwise keystrokes reach the search box unchanged.
            if (_isHandInput)
            {
                DateTime now = DateTime.Now;
                TimeSpan ts = now.Subtract(_dtBillNochange);
                // Scanner input arrives as a quick burst of keys, so a gap above 50 ms is taken as
                // the start of a new scan and the previous text is dropped; keys 10 ms apart keep
                // accumulating, while a key 120 ms after the last one empties the box first.
                if (ts.TotalMilliseconds > 50)
                {
                    txtCommoditySearch.Text = "";
                }
                // The time is updated on every key, so the gap is measured between consecutive
                // keys, not from the start of the scan.
                _dtBillNochange = now;
            }
        }

        /// <summary>
        /// 加载读卡按钮的快捷键显示
        /// </summary>
        private void LoadShortCutKeys()
        {
            // The button's present caption is passed in with the "ReadCard" key and the value 2,
            // and the returned text replaces the caption.
            BtnReadCard.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic("ReadCard", BtnReadCard.Content.ToString(), 2);
        }

        /// <summary>
        /// 打开订单备注界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrderRemark_Click(object sender, RoutedEventArgs e)
        {
            // The owner keeps the remark dialog over the current window, and ShowDialog blocks
            // until it closes.
            OrederRemarkWindow window = new OrederRemarkWindow();
            window.Owner = PublicVariables.CurrentWindow;
            window.ShowDialog();
        }

        /// <summary>
        /// 清除委托
        /// </summary>
        public void ClearDelegate()
        {
            // Dropping all three delegates releases the parent's handlers; afterwards the tag and
            // fee handlers skip their callbacks, since each checks for null first.
            this.staffCommissionDelegate = null;
            this.delegateSelectCheckoutHnad = null;
            this.delegateSelectCheckoutItem = null;
        }

        /// <summary>
        /// 修改工时和小费
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonUpdateTimeMoney_Click(object sender, RoutedEventArgs e)
        {
            // Tab 0 edits an employee working-time record and tab 2 edits a room time rule's fees;
            // on any other tab the click does nothing, and tabContor_SelectionChanged hides the
            // button there anyway.
            if (tabContor.SelectedIndex == 0)
            {
                if (SelectOrderEmpTimeRules == null)
                {
                    MessageBoxHelper.ShowPrompt(Constants.Prompt_NoData_Please_SingleData, Constants.SystemNotification);
                    return;
                }
                // Only records with i_state 1 can have their time edited; any other state is
                // reported as service completed.
                if (SelectOrderEmpTimeRules.EmpTimeModel.i_state != 1)
                {
                    MessageBoxHelper.ShowPrompt(Constants.Prompt_Service_Completed, Constants.SystemNotification);
                    return;
                }
                OrderEmpTimeRuleModel model = new OrderEmpTimeRuleModel();
                model.OrderEmpTimeModel = SelectOrderEmpTimeRules.EmpTimeModel;

                //修改工时的时候启用另一个状态 保证逻辑不会相互干扰
                model.States = "3";
                // When no employee is found, a new empty emp_staff_info is passed so the window
                // always gets a non-null StaffInfoModel.
                var staffInfoModel = EmployeeManager.Instance.GetEmployeeInfoModel(SelectOrderEmpTimeRules.EmpTimeModel.i_emp_pk.Value);

                if (staffInfoModel == null)
                {
                    staffInfoModel = new emp_staff_info();
                }

                // i_jfsc is divided by 3600 for hours and its remainder by 60 for minutes, e.g.
                // 7200 gives 2 and 0 and the text "2H0M".
                var hours = SelectOrderEmpTimeRules.EmpTimeModel.i_jfsc.Value / 3600;
                var minutes = (SelectOrderEmpTimeRules.EmpTimeModel.i_jfsc.Value % 3600) / 60;
                model.JfscTimes = $"{hours}H{minutes}M";
                model.StaffInfoModel = staffInfoModel;
                UpdateTimeMoneyWindow w = new UpdateTimeMoneyWindow();

                w.SelectTimeMoneyModel = model;

                w.UpdateType = UpdateTimeMoneyWindow.UpdateTimeMoneyWindowType.UpdateTimeMoney;
                w.ShowDialog();
                // A new collection with the same item objects is assigned, so the view sees a
                // changed list, and findModel, edited after the assignment, is still the item
                // being shown.
                var list = new ObservableCollection<EmpTimeRuleModel>(EmpTimeRuleModelList);
                var findModel = list.FirstOrDefault(x => x.EmpTimeModel.pk == SelectOrderEmpTimeRules.EmpTimeModel.pk);
                EmpTimeRuleModelList = list;
                #region 发现这里界面没有进行数据更新（后修改）
                // After the dialog closes, only f_room_money is copied back from the window's
                // model into the listed record.
                if (findModel != null)
                    findModel.EmpTimeModel.f_room_money = w.SelectTimeMoneyModel.OrderEmpTimeModel.f_room_money;
                #endregion       

                // The parent is called with an empty string after every edit, whether or not the
                // dialog changed anything.
                if (this.delegateSelectCheckoutItem != null)
                {
                    this.delegateSelectCheckoutItem("");
                }
            }
            else if (tabContor.SelectedIndex == 2)
            {
                // The room-rule branch uses its own selection, SelectTimeRuleInfoModel, which is
                // independent of the working-time selection.
                if (SelectTimeRuleInfoModel == null)
                {
                    MessageBoxHelper.ShowPrompt(Constants.Prompt_NoData_Please_SingleData, Constants.SystemNotification);
                    return;
                }
                UpdateTimeMoneyWindow w = new UpdateTimeMoneyWindow();
                w.SelectTimeRuleInfoModel = SelectTimeRuleInfoModel;
                w.UpdateType = UpdateTimeMoneyWindow.UpdateTimeMoneyWindowType.UpdateTimeRuleMoney;
                w.ShowDialog();

                List<TimeRuleInfoModel> list = new List<TimeRuleInfoModel>(this.TimeRuleInfoModelList);
                // The match is by DataModel.pk, so the list item is found even if it is a
                // different object from the selection.
                var findModel = list.FirstOrDefault(x => x.DataModel.pk == SelectTimeRuleInfoModel.DataModel.pk);
                if (findModel != null)
                {
                    findModel.DataModel.f_fwf_money = w.SelectTimeRuleInfoModel.DataModel.f_fwf_money;
                    findModel.DataModel.f_bj_money = w.SelectTimeRuleInfoModel.DataModel.f_bj_money;
                    // TotalMoney is the service fee plus the room fee, e.g. 20 and 80 give 100.
                    findModel.TotalMoney = findModel.DataModel.f_fwf_money.Value + findModel.DataModel.f_bj_money.Value;

                    // Room-level totals are sums over every rule in the list, e.g. service fees of
                    // 20 and 10 give f_fwf_money 30.
                    VeltaVia.Modules.CheckoutManager.CheckoutManager.m_DataRoomTable.f_fwf_money = list.Sum(x => x.DataModel.f_fwf_money);
                    VeltaVia.Modules.CheckoutManager.CheckoutManager.m_DataRoomTable.f_room_money = list.Sum(x => x.DataModel.f_bj_money);
                    // Both text boxes show the totals with two decimal places.
                    tbxRoomMoney.Text = VeltaVia.Modules.CheckoutManager.CheckoutManager.m_DataRoomTable.f_room_money.Value.ToString("0.00");
                    tbxFwfMoney.Text = VeltaVia.Modules.CheckoutManager.CheckoutManager.m_DataRoomTable.f_fwf_money.Value.ToString("0.00");
                }
                // The list is replaced even when no item matched, and CalTimeTotalData runs only
                // after the new list is set.
                TimeRuleInfoModelList = list;
                this.CalTimeTotalData();
                if (this.delegateSelectCheckoutItem != null)
                {
                    this.delegateSelectCheckoutItem("");
                }
            }
        }



        /// <summary>
        /// 修改小费界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonUpdateSmallFee_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the time edit, there is no i_state check here, so tips can be changed on
            // records in any state.
            if (SelectOrderEmpTimeRules == null)
            {
                MessageBoxHelper.ShowPrompt(Constants.Prompt_NoData_Please_SingleData, Constants.SystemNotification);
                return;
            }

            OrderEmpTimeRuleModel model = new OrderEmpTimeRuleModel();
            model.OrderEmpTimeModel = SelectOrderEmpTimeRules.EmpTimeModel;
            //修改工时的时候启用另一个状态 保证逻辑不会相互干扰
            model.States = "3";
            var staffInfoModel = EmployeeManager.Instance.GetEmployeeInfoModel(SelectOrderEmpTimeRules.EmpTimeModel.i_emp_pk.Value);

            if (staffInfoModel == null)
            {
                staffInfoModel = new emp_staff_info();
            }

            var hours = SelectOrderEmpTimeRules.EmpTimeModel.i_jfsc.Value / 3600;
            var minutes = (SelectOrderEmpTimeRules.EmpTimeModel.i_jfsc.Value % 3600) / 60;
            model.JfscTimes = $"{hours}H{minutes}M";
            model.StaffInfoModel = staffInfoModel;
            // The tip window gets the same kind of model as the time edit, with States "3" and the
            // hour-minute text built from i_jfsc.
            UpdateTippingMoney wnd = new UpdateTippingMoney();
            wnd.SelectTimeMoneyModel = model;
            wnd.ShowDialog();
            var list = new ObservableCollection<EmpTimeRuleModel>(EmpTimeRuleModelList);
            var findModel = list.FirstOrDefault(w => w.EmpTimeModel.pk == SelectOrderEmpTimeRules.EmpTimeModel.pk);
            EmpTimeRuleModelList = list;
            // Only f_tipping_money is copied back into the listed record after the tip window
            // closes.
            if (findModel != null)
                findModel.EmpTimeModel.f_tipping_money = wnd.SelectTimeMoneyModel.OrderEmpTimeModel.f_tipping_money;

            if (this.delegateSelectCheckoutItem != null)
            {
                this.delegateSelectCheckoutItem("");
            }
        }

        /// <summary>
        /// 切换按钮的时候控制按钮的显示隐藏状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabContor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab 0 shows both edit buttons, tab 2 shows the time edit and the delete button, and
            // any other index hides all three, matching the cases the click handlers act on.
            if (tabContor.SelectedIndex == 0)
            {
                this.zenrarenButtonUpdateTimeMoney.Visibility = Visibility.Visible;
                this.zenrarenButtonUpdateSmallFee.Visibility = Visibility.Visible;
                this.zenrarenButtonDeleteTimeRecord.Visibility = Visibility.Collapsed;
            }
            else if (tabContor.SelectedIndex == 2)
            {
                this.zenrarenButtonUpdateTimeMoney.Visibility = Visibility.Visible;
                this.zenrarenButtonUpdateSmallFee.Visibility = Visibility.Collapsed;
                this.zenrarenButtonDeleteTimeRecord.Visibility = Visibility.Visible;
            }
            else
            {
                this.zenrarenButtonUpdateTimeMoney.Visibility = Visibility.Collapsed;
                this.zenrarenButtonUpdateSmallFee.Visibility = Visibility.Collapsed;
                this.zenrarenButtonDeleteTimeRecord.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 删除选中的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonDeleteTimeRecord_Click(object sender, RoutedEventArgs e)
        {
            if (SelectTimeRuleInfoModel == null)
            {
                MessageBoxHelper.Show(Constants.Prompt_NoData_Please_SingleData, Constants.SystemNotification);
                return;
            }


            // Nothing is deleted unless the user confirms with OK.
            if (MessageBoxHelper.Show(Constants.EdgeMatching_sure_delete, Constants.SystemNotification, MessageBoxButton.OKCancel))
            {
                // The record is deleted from storage and success is reported before the list is
                // searched, so the message appears even if no listed item matches.
                BillsManager.Instance.DeleteBillRoomMoney(SelectTimeRuleInfoModel.DataModel.pk);
                MessageBoxHelper.Show(Constants.Prompt_del_successful, Constants.SystemNotification);
                var list = new List<TimeRuleInfoModel>(TimeRuleInfoModelList);
                var findModel = list.FirstOrDefault(w => w.DataModel.pk == SelectTimeRuleInfoModel.DataModel.pk);

                if (findModel != null)
                {
                    // With more than one room, the fees are subtracted from the matching room in
                    // m_roomInfoList and the boxes show sums over all rooms; with one room,
                    // m_DataRoomTable is reduced directly, e.g. room money 300 minus a rule fee of
                    // 80 leaves 220.
                    if (CheckoutManager.m_roomInfoList.Count > 1)
                    {
                        // If no room has the rule's l_room_pk, the item is left in the list and
                        // the totals stay as they were.
                        var findRoomInfoModel = CheckoutManager.m_roomInfoList.FirstOrDefault(w => w.pk == findModel.DataModel.l_room_pk);
                        if (findRoomInfoModel != null)
                        {
                            findRoomInfoModel.f_fwf_money = findRoomInfoModel.f_fwf_money - findModel.DataModel.f_fwf_money;
                            findRoomInfoModel.f_room_money = findRoomInfoModel.f_room_money - findModel.DataModel.f_bj_money;
                            // GetValueOrDefault counts a room with a null amount as 0 in these
                            // sums.
                            tbxRoomMoney.Text = CheckoutManager.m_roomInfoList.Sum(w => w.f_room_money.GetValueOrDefault()).ToString("0.00");
                            tbxFwfMoney.Text = CheckoutManager.m_roomInfoList.Sum(w => w.f_fwf_money.GetValueOrDefault()).ToString("0.00");
                            list.Remove(findModel);
                        }
                    }
                    else
                    {
                        CheckoutManager.m_DataRoomTable.f_fwf_money = CheckoutManager.m_DataRoomTable.f_fwf_money - findModel.DataModel.f_fwf_money;
                        CheckoutManager.m_DataRoomTable.f_room_money = CheckoutManager.m_DataRoomTable.f_room_money - findModel.DataModel.f_bj_money;
                        tbxRoomMoney.Text = CheckoutManager.m_DataRoomTable.f_room_money.Value.ToString("0.00");
                        tbxFwfMoney.Text = CheckoutManager.m_DataRoomTable.f_fwf_money.Value.ToString("0.00");
                        list.Remove(findModel);
                    }

                }
                // The list is reassigned and totals recalculated even when nothing was removed
                // from it.
                TimeRuleInfoModelList = list;
                this.CalTimeTotalData();
                if (this.delegateSelectCheckoutItem != null)
                {
                    this.delegateSelectCheckoutItem("");
                }
            }
        }

        /// <summary>
        /// 打开手牌号查询（快速签到）：显示查询框并打开屏幕键盘
        /// </summary>
        private void ButtonOpenSerachClick(object sender, RoutedEventArgs e)
        {
            // The box is shown empty with the on-screen keyboard enabled and focused, so typing
            // starts a fresh search.
            txtCommoditySearch.Visibility = Visibility.Visible;
            txtCommoditySearch.Text = "";
            txtCommoditySearch.IsKeyboardCapacityEnabled = true;
            txtCommoditySearch.Focus();
        }

        /// <summary>
        /// 关闭手牌号查询的屏幕键盘
        /// </summary>
        private void ClosePopup()
        {
            // Only turns the on-screen keyboard off; the search box stays visible and keeps its
            // text.
            txtCommoditySearch.IsKeyboardCapacityEnabled = false;
        }

        /// <summary>
        /// 手动选择手牌：选中的手牌号按查询框的查询处理（同样的账单状态检查）
        /// </summary>
        private void BtnHandMove_Click(object sender, RoutedEventArgs e)
        {
            // The picker opens in SelectHand mode and blocks until it closes.
            VeltaVia.Views.FrontDeskViews.HandOperation.HandSelectInput handSelectInput = new VeltaVia.Views.FrontDeskViews.HandOperation.HandSelectInput(VeltaVia.Views.FrontDeskViews.HandOperation.HandInputOperate.SelectHand);
            handSelectInput.Owner = PublicVariables.CurrentWindow;
            handSelectInput.ShowDialog();
            // A cancelled picker leaves handInfo null, and then nothing is searched.
            if (handSelectInput.handInfo == null)
            {
                return;
            }
            // The tag number goes through the same search as typed input, and the box is emptied
            // afterwards so the number does not stay shown.
            txtCommoditySearch.Text = handSelectInput.handInfo.v_no;
            ucCommoditySearchClick();
            txtCommoditySearch.Text = "";
        }

        /// <summary>
        /// 刷新当前手牌：重新读取手牌记录并显示手牌号
        /// </summary>
        public void RefreshHandInfo()
        {
            // Without a current tag there is nothing to reload and the label keeps its text.
            if (CheckoutManager.m_DataHandInfo == null)
            {
                return;
            }
            // The tag is fetched again by number; if the lookup fails, the old record is kept and
            // its number is still shown.
            base_hand_info handInfo = HandManager.Instance.GetNoHandModel(CheckoutManager.m_DataHandInfo.v_no);
            if (handInfo != null)
            {
                CheckoutManager.m_DataHandInfo = handInfo;
            }
            lbHand.Content = CheckoutManager.m_DataHandInfo.v_no;
        }

        /// <summary>
        /// 读取商品所属的商品分类（会员卡扣款说明按商品分类判断）
        /// </summary>
        private void getGoodFamilyInfos()
        {
            // A null goods list leaves every item's GoodsTypeId as it was.
            List<base_goods_info> goodsList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();
            if (goodsList == null)
            {
                return;
            }
            foreach (var item in SellProductInfoList)
            {
                // Only goods (classify 1) belong to a goods type; services keep 0.
                if (item.PrestoreItem == null || item.PrestoreItem.i_item_classify != 1)
                {
                    continue;
                }
                // Goods are matched by pk against the item's i_item_pk; an item whose goods are
                // not found keeps its earlier GoodsTypeId.
                base_goods_info goods = goodsList.FirstOrDefault(w => w.pk == item.PrestoreItem.i_item_pk);
                if (goods != null)
                {
                    item.GoodsTypeId = goods.i_type_pk;
                }
            }
        }

        /// <summary>
        /// 手牌结账时显示手牌工具（手牌号、查询框、读卡）
        /// </summary>
        private void checkIfShowEmployeeToolStyle()
        {
            // Expects CheckoutManager.m_DataHandInfo to be set, since its v_no is read directly
            // for the label.
            this.lbHand.Visibility = Visibility.Visible;
            this.lbHand.Content = CheckoutManager.m_DataHandInfo.v_no;
            this.txtCommoditySearch.Visibility = Visibility.Visible;
            this.BtnReadCard.Visibility = Visibility.Visible;
        }
    }
}

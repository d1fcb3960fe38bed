/*
 * Runs the consumption window's closing, key handling and consumption button. When the window
 * closes, the operator confirms if the current user still has unsettled items. The main screen is
 * then told which room changed, QuitMemberClear resets the employees named on those items and
 * deletes the items, and room status is refreshed in the background. ClickConsumption distributes
 * and prints the pending items, then settles the bill for OpenTable or hangs it for UnionPay.
 * Settling fills static CheckoutManager fields that must be set before the checkout dialog opens.
 * The methods share m_CurrentRoomModel, base_hand_info_model and patternType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using ElmeVia.Models.Model;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using VeltaVia.Modules.ClockRowRulesManager;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ThirdParty;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.PrintManagerHelper;
using QuaviNex.Common;
using ElmeVia.Modules.BellDeviceMsgManager;
using GarviTro.BLL.BaseDataManagement;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// RoomTableConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableConsumptionWindow : WindowBase
    {
        /// <summary>
        /// 窗体关闭操作
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void Window_Closing(object e, CancelEventArgs i)
        {
            // GetUnCheckoutBill returns an empty list rather than null, so only the count decides
            // whether the operator is asked to confirm.
            System.Collections.Generic.List<GarviTro.bill_prestore_item> list = GetUnCheckoutBill();
            if (list != null && list.Count > 0)
            {
                // When m_submitStarted is set, the confirmation is skipped and the close goes ahead
                // with no prompt, so the items are still cancelled below.
                if (!m_submitStarted)
                {
                    // If the operator declines, setting Cancel keeps the window open and the early
                    // return skips the notice, the item deletion and the status refresh below.
                    if (!CommonFunction.WarningMsgBox("关闭桌台操作窗口将取消还未结算的订单,是否关闭？"))
                    {
                        i.Cancel = true;
                        return;
                    }
                }
            }

            // The main screen is told which room changed, taken from the room model if one is
            // loaded, otherwise from base_hand_info_model's room key; with neither, no notice is sent.
            if (m_CurrentRoomModel != null)
            {
                BellMessageManager.Instance.SendMainScreenInfo(this.m_CurrentRoomModel.pk);
            }
            else
            {
                if (base_hand_info_model != null && base_hand_info_model.i_room_pk != null)
                {
                    BellMessageManager.Instance.SendMainScreenInfo(base_hand_info_model.i_room_pk.Value);
                }
            }

            // Runs on every close that is not cancelled, so the current user's unsettled items are
            // deleted whether the operator confirmed the close or the prompt was skipped.
            QuitMemberClear();
            DoubleScreenManager.ShowDoubleScreenView();
            try
            {
                // A full collection is forced and then waits for finalizers; any exception is
                // swallowed so the rest of the close still runs.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            catch
            {

            }
            // The refresh runs on the thread pool through Task.Run, so the close does not wait for
            // it, and it is skipped entirely when collapsedCheckOut is set.
            if (!collapsedCheckOut)
            {
                Task.Run(new Action(this.RefreshRoomTableStatus));
            }

            // The global reference is cleared and the state is marked closed only after all
            // cleanup above.
            PublicVariables.RoomTableConsView = null;
            CurrentViewState = ViewState.VideClosed;
        }

        /// <summary>
        /// 获取未结算预存消费记录
        /// </summary>
        /// <returns></returns>

        System.Collections.Generic.List<GarviTro.bill_prestore_item> GetUnCheckoutBill()
        {
            // Returning this fresh list instead of the source list means callers get an empty
            // list, never null, when nothing is found.
            List<bill_prestore_item> current = new List<bill_prestore_item>();
            // Items from GetPrestoreItems(0, true) are filtered by the waiter key against
            // the current user, e.g. 5 items of which 2 have this user's key give a list of 2.
            List<bill_prestore_item> list = GetPrestoreItems(0, true);

            //过滤登录人员与下单人不一致的商品
            int currentUserPk = PublicVariables.CurrentUser.pk;
            if (list == null || list.Count == 0)
                return current;
            var allPretoreItems = list.Where(item => item.i_operator_pk == currentUserPk).ToList();
            foreach (var item in allPretoreItems)
            {
                current.Add(item);
            }

            return current;


        }

        /// <summary>
        /// 清空会员操作
        /// </summary>
        void QuitMemberClear()
        {
            // Employee numbers from all six comma-separated number fields of every unsettled item
            // are collected here and reset later. Nothing is reset or deleted when
            // PrestoreItemList is null or empty, even though the items that get deleted come from
            // GetUnCheckoutBill rather than from that list.
            List<string> NoClockWordNoList = new List<string>();
            if (PrestoreItemList == null || PrestoreItemList.Count == 0)
                return;

            var LastPrestoreItemDataList = GetUnCheckoutBill();
            if (LastPrestoreItemDataList == null || LastPrestoreItemDataList.Count == 0)
                return;

            foreach (var item in LastPrestoreItemDataList)
            {
                if (item.v_no_specify_guest_no != null)
                {
                    // Split keeps empty entries, so "3,,5" gives "3", "" and "5", and an empty
                    // field gives one "" entry. Those entries are passed to the employee lookup
                    // and are skipped only if it returns null.
                    string[] noClockguestNoList = item.v_no_specify_guest_no.Split(',');
                    foreach (string noClockguestNo in noClockguestNoList)
                    {
                        NoClockWordNoList.Add(noClockguestNo);
                    }
                }

                // A number that appears in several fields or on several items is added once per
                // occurrence, so that employee is looked up and reset more than once.
                if (item.v_specify_guest_no != null)
                {
                    string[] guestNoList = item.v_specify_guest_no.Split(',');
                    foreach (string guestNo in guestNoList)
                    {
                        NoClockWordNoList.Add(guestNo);
                    }
                }

                //有加钟记录
                if (item.v_overtime_no != null)
                {
                    string[] overTimeNoList = item.v_overtime_no.Split(',');
                    foreach (string overTimeNo in overTimeNoList)
                    {
                        NoClockWordNoList.Add(overTimeNo);
                    }
                }

                //点钟
                if (item.v_call_clock_no != null)
                {
                    //有点钟记录
                    string[] callClockNoList = item.v_call_clock_no.Split(',');
                    foreach (string callClockNo in callClockNoList)
                    {
                        NoClockWordNoList.Add(callClockNo);
                    }
                }
                if (item.v_select_clock_no != null)
                {
                    string[] selectClockNoList = item.v_select_clock_no.Split(',');
                    foreach (string selectClockNo in selectClockNoList)
                    {
                        NoClockWordNoList.Add(selectClockNo);
                    }
                }
                //加钟
                if (item.v_addbell_clock_no != null)
                {
                    //有加钟记录
                    string[] addbellClockNoList = item.v_addbell_clock_no.Split(',');
                    foreach (string addbellClockNo in addbellClockNoList)
                    {
                        NoClockWordNoList.Add(addbellClockNo);
                    }
                }


                // One log entry is written per item before any employee is reset or any item is
                // deleted, so the entries exist even if a later step throws.
                string WarningCon = string.Format("操作员:{0},姓名:{1} ,单据号:{2}!卡项【{3},no:{4}】,数据预存在服务器！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.v_bills_no, item.v_item_name, item.v_item_no);

                Modules.LogManager.SystemLogger.InsertLoggerToSystem("删除操作", WarningCon, 0);

            }

            // empInfo is reused across the loop. A null lookup result skips both the reset and its
            // log entry for that number.
            emp_staff_info empInfo = null;
            if (NoClockWordNoList != null && NoClockWordNoList.Count > 0)
            {
                foreach (string empNo in NoClockWordNoList)
                {
                    empInfo = EmployeeManager.Instance.GetNoEmployeeInfoModel(empNo);

                    if (empInfo != null)
                    {
                        // The model is passed by ref, so the log entry on the next line uses
                        // whatever model the reset leaves behind.
                        EmpMcbManager.resetEmpInfo(ref empInfo, RCSynEmpTask.All);

                        EmpMcbManager.EmpSystemLoggerMessage(empInfo, null, "批量操作，清空员工状态！");
                    }

                }
            }


            // The exact list that was logged and used for the resets is deleted last. An exception
            // in the reset loop therefore leaves every item undeleted.
            BillsManager.Instance.DeletePrestoreItemList(LastPrestoreItemDataList);
        }



        /// <summary>
        /// 键位操作
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void Window_PreviewKeyDown(object e, KeyEventArgs i)
        {
            // Escape is checked before the shortcut mapping, so it always closes the window and
            // never reaches ExecuteShortcutKey.
            if (i.Key == Key.Escape)
            {
                this.Close();
                return;
            }

            // Every other key goes through the toolbar shortcut mapping, and the result is
            // executed whether or not it matched a shortcut.
            ExecuteShortcutKey(ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(i));

        }
        /// <summary>
        /// 获取销售商品
        /// </summary>
        private List<SellProductInfoModel> GetSellProductClick()
        {
            //加载已经保存的商品
            List<bill_prestore_item> preitemUnGroupList = GetPrestoreItems(1, true);
            List<SellProductInfoModel> productInfoModelist = new List<SellProductInfoModel>();
            productInfoModelist = CheckoutManager.loadCheckOutItem(preitemUnGroupList);
            return productInfoModelist;
        }


        /// <summary>
        /// 消费按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ClickConsumption(object e, RoutedEventArgs i)
        {
            // The last operation time is stamped before any check, so it is updated even when the
            // consumption is refused below.
            PublicVariables.LastOperdateTime = DateTime.Now; 
            // When this gate fails, nothing is printed, marked or changed.
            bool isJudgeCon = CheckoutManager.judgeConsumptionContinue(m_CurrentRoomModel, base_hand_info_model, this.patternType);
            if (isJudgeCon == false)
            {
                return;
            }

            CommonFunction.PrintMethedRunTimeLog("RoomTableCoonsumptionWindow-ClickConsumption-11");
            bill_order_data billOrderDataModel = null;
            // In room-hand pattern with OpenTable the bill stays null, so the single-room checkout
            // block after the close is skipped. For UnionPay the bill is always fetched, or the
            // method returns, so the hang branch can read its v_no.
            if (PublicVariables.CurrentReceptionPattern != PublicVariables.RoomHandPattern.RooomHandPattern ||
                patternType != PatternType.OpenTable)
            {
                billOrderDataModel = GetBillOrderData();
                if (billOrderDataModel == null)
                {
                    return;
                }
            }

            // These items are the ones distributed to staff, printed and marked as printed below.
            var list = GetPrestoreItems(0, false);

            CommonFunction.PrintMethedRunTimeLog("RoomTableCoonsumptionWindow-ClickConsumption-12.2");
            //字符串后缀
            string serverWordNoStr = "";
            //员工记录
            List<ServerWordStaffInfo> staffInfoList;
            // A true result means some clock items could not be assigned to a number tag, and
            // serverWordNoStr lists them for the prompt. If the operator declines,
            // resetPlaceOrderItem undoes the distribution held in staffInfoList, and the method
            // returns before any printing.
            bool isOk = ClockRowRulesManagment.placeOrderItemDistribution(list, out staffInfoList, out serverWordNoStr);
            if (isOk)
            {
                isOk = CommonFunction.WarningMsgBox("此订单中包含钟项" + serverWordNoStr + "不能正常分配到各号牌中，继续操作将导致此订单的计时钟项不能统计到人员的上班业绩中，是否继续操作？");

                if (!isOk)
                {
                    ClockRowRulesManagment.resetPlaceOrderItem(staffInfoList, list);
                    return;
                }
            }
                 

            CommonFunction.PrintMethedRunTimeLog("RoomTableCoonsumptionWindow-ClickConsumption-12");
            if (list != null && list.Count > 0)
            {
                // Package items (is_taocan equal to 1) are excluded, and a null value counts as
                // non-package. For example, items with is_taocan null, 1 and 0 leave two for
                // printing.
                List<bill_prestore_item> printPreviewItemList = list.Where(p => p.is_taocan.HasValue == false || p.is_taocan.Value != 1).ToList();

                if (printPreviewItemList != null && printPreviewItemList.Count > 0)
                {
                    //如果在房台模式下 则立即打印
                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern && patternType == PatternType.OpenTable)
                    {

                        //找出台号相同的

                        var printItems = printPreviewItemList.GroupBy(p => p.v_bills_no).Select(g => new
                        {
                            ddno = g.Key,
                            prestoreitemList = g.ToList()
                        }).ToList();

                        // Printing is grouped by bill number, with one single-item print and one
                        // item-type print per bill. Items on bills A, A and B give two pairs of
                        // print jobs.
                        if (printItems != null && printItems.Count > 0)
                        {
                            foreach (var data in printItems)
                            {
                                Dictionary<string, object> paradic = new Dictionary<string, object>();
                                paradic.Add("ddNo", data.ddno);
                                paradic.Add("prestoreItemList", data.prestoreitemList);
                                PrintManager.BeAlonePrint(QuaviNex.Common.JsonHelper.ToJson(paradic));
                                //款项打印
                                ElmeVia.Modules.PrintManagerHelper.PrintManager.GoodTypePrint(QuaviNex.Common.JsonHelper.ToJson(paradic));
                            }
                        }

                    }
                    else
                    {
                        // Outside room-hand OpenTable, one job uses v_dd_no and the full list,
                        // package items included. It runs only if at least one non-package item
                        // exists.
                        Dictionary<string, object> paradic = new Dictionary<string, object>();
                        paradic.Add("ddNo", v_dd_no);
                        paradic.Add("prestoreItemList", list);
                        PrintManager.BeAlonePrint(QuaviNex.Common.JsonHelper.ToJson(paradic));
                        //款项打印
                        ElmeVia.Modules.PrintManagerHelper.PrintManager.GoodTypePrint(QuaviNex.Common.JsonHelper.ToJson(paradic));
                    }
                }
                // Every item in the list is marked as printed, package items included, even when
                // all were package items and nothing was printed.
                MarkProductIsPrint(list);
                CommonFunction.PrintMethedRunTimeLog("RoomTableCoonsumptionWindow-ClickConsumption-12.4");
            }

            // The member data is set before the switch so both the settle path and the hang path
            // see it.
            MemberManager.MemberData = Other_MemberInfo;
                       
            switch (patternType)
            {
                //结账状态
                case PatternType.OpenTable:
                    {
                        //该代码为房台模式下订单分批一起结算方法，（消费详情表中登记的检斤项合计价格将在此时一并结算）
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern && patternType == PatternType.OpenTable && m_HandModelsList != null && m_HandModelsList.Count > 0)
                        {
                            // In room-hand mode with grouped bills in m_HandModelsList, all of them are
                            // settled together and the window closes; the single-room checkout
                            // below is skipped.
                            CheckoutManager.ManyHandsCheckOutTable(m_HandModelsList, true, false);
                            this.Close();
                            return;
                        }
                                                                      

                        // If this check fails, the method returns with the window still open.
                        if (!CheckoutManager.CheckOutAndPreBillingTips(this.m_CurrentRoomModel))
                        {
                            return;
                        }

                        var productInfoList = GetSellProductClick();

                        // The room is reloaded so f_dd_money reflects the bill's current total
                        // before the rental amounts are added.
                        m_CurrentRoomModel = RoomInfoManager.Instance.GetRoomInfoModel(m_CurrentRoomModel.pk);
                        decimal totalMoney = m_CurrentRoomModel.f_dd_money.Value;
                        //设备租用金额累加
                        List<base_equipment_record> equRecoList = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(m_CurrentRoomModel.v_dd_no);
                        if(equRecoList!=null&& equRecoList.Count>0)
                        {
                            // A rental whose voucher is not yet verified blocks the whole
                            // checkout.
                            var ExEquRecordModel = equRecoList.FirstOrDefault(p => p.i_state == (int)EquipmentCheckoutStatus.凭券未核销);

                            if(ExEquRecordModel!=null)
                            {
                                CommonFunction.ErrorShowMessageBox("账单上有话咪设备租借尚未凭借券核销，不能结算账单！");
                                return;
                            }
                            // Otherwise the rental prices are added to the total. For example,
                            // f_dd_money 100 plus rentals of 20 and 30 gives 150.
                            totalMoney += equRecoList.Sum(p => p.f_price.Value);
                        }
                        // Checkout is refused only when there are no products and the total is
                        // zero or less, so a bill with only room money or rentals can still be
                        // settled.
                        if ((productInfoList == null || productInfoList.Count == 0) && totalMoney <= 0)
                        {
                            CommonFunction.ErrorShowMessageBox("账单中还没有可结算的商品！");
                            return;
                        }

                        // The window closes before the checkout dialog opens, and the code below
                        // still runs. The dialogs are owned by PublicVariables.CurrentWindow, not
                        // by this window.
                        this.Close();

                        if (m_CurrentRoomModel != null && billOrderDataModel != null)
                        {
                            if (ThirdPartyCouponVerification.IsDishesYqjlList(m_CurrentRoomModel.v_dd_no))
                            {
                                CommonFunction.ErrorShowMessageBox("此账单上有员工券消费类型的菜式记录，请完成退回后再结算！");
                                return;
                            }

                            // An i_leave_order of 1 selects the clear-table checkout type, and any
                            // other value selects normal checkout.
                            if (billOrderDataModel.i_leave_order == 1)
                            {
                                CheckoutManager.checkoutType = CheckoutType.CheckoutTypeClearTable;
                            }
                            else
                            {
                                CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNormal;
                            }



                            MemberManager.MemberData = Other_MemberInfo;

                            // These static CheckoutManager fields are all set before either dialog
                            // is shown. Each list holds only this bill and this room.
                            CheckoutManager.roomMoney = this.m_CurrentRoomModel.f_room_money.Value;
                            CheckoutManager.fwfMoney = this.m_CurrentRoomModel.f_fwf_money.Value;
                            List<bill_order_data> tempBillsList = new List<bill_order_data>();
                            tempBillsList.Add(billOrderDataModel);

                            List<base_room_Info> tempRoomlist = new List<base_room_Info>();
                            tempRoomlist.Add(m_CurrentRoomModel);


                            CheckoutManager.m_billOrderDataList = tempBillsList;
                            CheckoutManager.m_roomInfoList = tempRoomlist;
                            ElmeVia.Modules.CheckoutManager.OrderBillManager.CurrentBillsNo = m_CurrentRoomModel.v_dd_no;
                           
                            CheckoutManager.m_OrderDataModel = billOrderDataModel;
                            CheckoutManager.m_DataRoomTable = this.m_CurrentRoomModel;
                            CheckoutManager.orderRemark = billOrderDataModel.v_mark;

                            CommodityManger.CurrentCommodityList = productInfoList;
                            // GuestRoomCheckOut is used when the guest-room manager window exists,
                            // and UnionPayView otherwise.
                            if (App.m_GuestRoomManagerWinodw != null)
                            {
                                GuestRoomCheckOut guestRoomCheckOut = new GuestRoomCheckOut();
                                guestRoomCheckOut.Owner = PublicVariables.CurrentWindow;
                                guestRoomCheckOut.CommodityList = productInfoList;
                                guestRoomCheckOut.roomDataModel = this.RoomInfoModel;

                                guestRoomCheckOut.RoomInforClassList = this.RoomInforClassList;

                                guestRoomCheckOut.clearMethod = this.clearBillsConsumptionUIInfo;
                                guestRoomCheckOut.ShowDialog();
                                if (guestRoomCheckOut.IsCheckoutOver)
                                {
                                    this.Close();
                                }
                                else
                                {
                                    // If the dialog did not finish the checkout, the server is
                                    // told the bill is back under front-desk operation. The window
                                    // closes if the server reports the bill as checked out, and is
                                    // reactivated otherwise.
                                    EBillStatus billStatus = SiteBillManager.NoticeServerBillStatus(billOrderDataModel.v_no, EBillStatus.FrontDeskOperation);
                                    if (billStatus == EBillStatus.CheckouOver)
                                    {
                                        this.Close();
                                    }
                                    else
                                    {
                                        this.Activate();
                                    }

                                }
                            }
                            else
                            {
                                string WarningCon = string.Format("操作员:{0},姓名:{1} 结算台账单！台单号:{2}!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_CurrentRoomModel.v_dd_no);
                                // The settle action is written to the system log under the same
                                // category used for item deletion.
                                Modules.LogManager.SystemLogger.InsertLoggerToSystem("删除操作", WarningCon, 0);
                                UnionPayView UnionPayViewWindow = new UnionPayView();
                                UnionPayViewWindow.Owner = PublicVariables.CurrentWindow;
                                UnionPayViewWindow.Checkout_ProductListUCtrl.SellProductInfoList =
                                   new ObservableCollection<SellProductInfoModel>(productInfoList);
                                UnionPayViewWindow.Checkout_ProductListUCtrl.BillNo = m_CurrentRoomModel.v_dd_no;
                                UnionPayViewWindow.m_UnionPayMode = 1;
                                UnionPayViewWindow.clearMethod = this.clearBillsConsumptionUIInfo;

                                UnionPayViewWindow.ShowDialog();
                                // Completion is read here from a static member of UnionPayView,
                                // unlike the instance property used with GuestRoomCheckOut.
                                if (VeltaVia.Views.FrontDeskViews.Checkout.UnionPayView.IsCheckoutOver)
                                {
                                    // The double screen's checkout timer is started before the
                                    // window closes.
                                    DoubleScreenManager.CheckoutStartTime();
                                    this.Close();
                                }
                                else
                                {
                                    EBillStatus billStatus = SiteBillManager.NoticeServerBillStatus(billOrderDataModel.v_no, EBillStatus.FrontDeskOperation);

                                    if (billStatus == EBillStatus.CheckouOver)
                                    {
                                        this.Close();
                                    }
                                    else
                                    {
                                        this.Activate();
                                    }
                                }
                            }
                        }

                        break;
                    }
                //挂账状态
                case PatternType.UnionPay:
                    {
                        // Hanging a bill needs base_hand_info_model; without it the window just closes.
                        this.Close();
                        if (base_hand_info_model != null)
                        {
                            CommonFunction.PrintMethedRunTimeLog("RoomTableCoonsumptionWindow-ClickConsumption-12.14.21");
                            // The clear delegate is registered before StripButtonCheckOutTable so
                            // the checkout flow can call clearBillsConsumptionUIInfo.
                            CheckoutManager.delegateClearMethod = new CheckoutManager.DelegateUnionPayViewClearMethod(clearBillsConsumptionUIInfo);
                            CheckoutManager.StripButtonCheckOutTable(base_hand_info_model, false, true);
                            //绑会员卡的后台结算（无论主客）
                            string hangBillNo = billOrderDataModel.v_no;
                            // The bill is reloaded by number after hanging so that its current
                            // status decides whether the window closes.
                            billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(hangBillNo);

                            // Any status other than 0 or 1 closes the window directly. Otherwise
                            // the server is told the bill is under front-desk operation, and the
                            // window closes only if the server answers checked out.
                            if (billOrderDataModel != null && billOrderDataModel.i_status != 0 && billOrderDataModel.i_status != 1)
                            {
                                try
                                {
                                    this.Close();
                                }
                                catch
                                {

                                }
                            }
                            else
                            {
                                EBillStatus billStatus = SiteBillManager.NoticeServerBillStatus(hangBillNo, EBillStatus.FrontDeskOperation);
                                if (billStatus == EBillStatus.CheckouOver)
                                {
                                    try
                                    {
                                        this.Close();
                                    }
                                    catch
                                    {

                                    }
                                }
                            }

                        }

                        break;
                    }
            }
            try
            {
                // This is reached only through the break statements, not through the early
                // returns. A window still visible is restored, and any exception is swallowed.
                if (this.Visibility == Visibility.Visible)
                {
                    this.RestoreConsumptionWindow();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 清理区域内的未保存数据
        /// </summary>
        private void clearBillsConsumptionUIInfo()
        {
            // The optional clear delegate runs first. Clearing CheckoutManager.delegateClearMethod
            // afterwards stops a later checkout from calling back into this window.
            if (delegateClearBillsUIInfo != null)
            {
                delegateClearBillsUIInfo();
            }

            //先清空缓存的账单数据
            CheckoutManager.delegateClearMethod = null;
            this.Close();
        }

        /// <summary>
        /// 标记项目已出单打印（i_chuda 为 1）并保存
        /// </summary>
        private void MarkProductIsPrint(List<bill_prestore_item> itemList)
        {
            if (itemList == null)
            {
                return;
            }
            // Each item is set to 1 and saved one at a time, so the list is saved with one update
            // call per item. A null list is ignored and an empty list does nothing.
            foreach (bill_prestore_item item in itemList)
            {
                item.i_chuda = 1;
                BillsManager.Instance.UpdatePrestoreItem(item);
            }
        }

        /// <summary>
        /// 关联主单据
        /// </summary>
        private void isLinkSingle()
        {
            // The group number v_gl_no is the lookup key when set, and the room's own v_no
            // otherwise. m_CurrentRoomModel must be loaded before this is called.
            if (!string.IsNullOrEmpty(m_CurrentRoomModel.v_gl_no))
            {

                roomLists = RoomInfoManager.Instance.getCzzlLBListByGLNo(this.m_CurrentRoomModel.v_gl_no);

            }
            else
            {

                roomLists = RoomInfoManager.Instance.getCzzlLBListByGLNo(this.m_CurrentRoomModel.v_no);

            }
            if (roomLists != null && roomLists.Count > 0)
            {
                string str = "";
                // The room numbers are joined with commas, so rooms A01 and A02 show as "A01,A02".
                // When no rooms are found, lbRoomNo keeps its previous text.
                foreach (var room in roomLists)
                {
                    if (!string.IsNullOrEmpty(str))
                    {

                        str += ",";
                    }
                    str += room.v_no;



                }

                lbRoomNo.Text = str;

            }
        }
    }
}

/*
 * Handles the give, cancel-give, refund and place-order actions on this window's item list. Give
 * and cancel-give move the selected item between the Normal and Som sale statuses. Refund passes a
 * chosen quantity to one of two item managers. Each of these three actions then refreshes the bill
 * money if the item's operation status is not None, recomputes the count and total labels, and
 * reloads PrestoreItemList. Placing the order gathers the pending items and assigns staff to them.
 * It then prints tickets, and batchUpdateBillItemInfo stamps each placed item with a batch number
 * and a time; after logging, the window closes. PrestoreItemSelect, PrestoreItemList, _roomInfo
 * and _handInfo are shared state that these methods read and overwrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using System.Windows.Input;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Models.Model;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.ServiceManager;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.OperateShow;
using GarviTro.VersionManager;
using VeltaVia.Modules.LogManager;
using FenteTia.Controls.TextBoxs;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using VeltaVia.Modules.EmpManage;
using System.Windows.Controls.Primitives;
using ElmeVia.Modules.PrintManagerHelper;
using QuaviNex;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Views;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.SchedulingManager;
using Newtonsoft.Json;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        /// <summary>
        /// Switches the selected item's give state: a Som item is un-given and a Normal item is
        /// given. Any other status reaches neither branch but still gets the refresh steps at the
        /// end.
        /// </summary>
        private void GideItem_MouseDoubleClick()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowMessageOK("请选择要赠送的项目", "提示");
                return;
            }

            string strOut = "";
            // The manager's own rule check decides whether this item may be given or un-given at
            // all. If it refuses, its out message is shown and nothing changes.
            if (!ItemsComManager.IsGiveItemMessage(PrestoreItemSelect.BillPrestoreItem, out strOut, false))
            {
                MessageBoxHelper.ShowMessageOK(strOut, "提示");
                return;
            }
            if (PrestoreItemSelect.BillPrestoreItem.i_status == (int)Item_SaleStatus.Som)
            {
                //已送  为 未送
                CancelGiveItem();
            }
            else if (PrestoreItemSelect.BillPrestoreItem.i_status == (int)Item_SaleStatus.Normal)
            {
                //未送 为 变已送
                GiveItem();
            }
            // The bill money is recalculated only for items whose operation status has moved past
            // None. The labels and the list below are refreshed in every case.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status != (int)Item_Operation_status.None)
            {
                RefreshBillMoney();
            }
            // The labels are recomputed before the list is reloaded, so they use the in-memory
            // models as they stand after the give or cancel-give.
            UpdateCountAndTotal();
            GetPrestoreItemList();
        }

        /// <summary>
        /// Asks for confirmation, then decides how much to give. A single unit is given whole; a
        /// larger amount lets the user pick part of it.
        /// </summary>
        private void GiveItem()
        {
            //大于1条数据 弹出数量框
            if (!MessageBoxHelper.ShowDialog("确定要进行增送操作吗?", "提示"))
            {
                return;
            }
            // By default the whole amount is given. For example, an amount of 1 skips the dialog
            // and gives 1.
            decimal count = (decimal)PrestoreItemSelect.BillPrestoreItem.f_amount;
            if (PrestoreItemSelect.BillPrestoreItem.f_amount > 1)
            {
                ItemReturnCountWindow count_window = new ItemReturnCountWindow();
                count_window.m_OldCount = (decimal)PrestoreItemSelect.BillPrestoreItem.f_amount;
                // The count dialog starts from the current amount, and input type 1 is set on it
                // here. The refund path below does not set an input type.
                count_window.m_InputType = 1;
                count_window.ShowDialog();
                // An input of zero or less counts as a cancel. For example, with an amount of 3,
                // entering 2 gives 2, and entering 0 gives nothing.
                if (count_window.m_InputCount <= 0)
                {
                    return;
                }
                count = count_window.m_InputCount;
            }
            ItemsComManager.Instance.zengSongItemInfo(count, this.PrestoreItemSelect.BillPrestoreItem);
        }

        /// <summary>
        /// Turns a given item back into a normal sale: it restores the total, strips the give
        /// marker from the name and saves. When the save succeeds, attached child items that were
        /// given are reset the same way.
        /// </summary>
        private void CancelGiveItem()
        {
            //已送是增送的数据 没有已送状态
            bool result = false;
            if (!MessageBoxHelper.ShowDialog("确定要进行取消增送操作吗?", "提示"))
            {
                return;
            }
            // The total is rebuilt from the model's amount times its modified price. For example,
            // 2 × 58 gives 116.
            PrestoreItemSelect.BillPrestoreItem.i_status = (int)Item_SaleStatus.Normal;

            //修改总金额的数据
            PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.ItemAmount * PrestoreItemSelect.ItemModifyPrice;
            PrestoreItemSelect.BillPrestoreItem.v_item_name = PrestoreItemSelect.BillPrestoreItem.v_item_name.Replace("增送", "");
            result = BillsManager.Instance.UpdatePrestoreItem(this.PrestoreItemSelect.BillPrestoreItem);
            if(result)
            {
                //如果有附加产品
                if(PrestoreItemSelect.BillPrestoreItem.i_item_list_type== BillPrestoreItem_ListType.放置下面附加)
                {
                    // Children are the attached-child rows in PrestoreItemList whose i_main_fk
                    // equals this item's i_item_id. Only rows already loaded in the list are
                    // touched.
                    List<PrestoreItemModel> sonItem = PrestoreItemList.Where(t => t.BillPrestoreItem.i_item_list_type == BillPrestoreItem_ListType.附加子产品 && t.BillPrestoreItem.i_main_fk == PrestoreItemSelect.BillPrestoreItem.i_item_id).ToList();
                    if (sonItem!=null && sonItem.Count>0)
                    {
                        foreach(var item in sonItem)
                        {
                            // A child that is not in the Som status is left alone.
                            // GetValueOrDefault lets a null status skip the reset.
                            if (item.BillPrestoreItem.i_status.GetValueOrDefault() == (int)Item_SaleStatus.Som)
                            {
                                item.BillPrestoreItem.i_status = (int)Item_SaleStatus.Normal;
                                item.ItemName = item.BillPrestoreItem.v_item_name = item.BillPrestoreItem.v_item_name.Replace("增送", "");
                                // Each child is saved on its own, and the result of these saves is
                                // not checked.
                                BillsManager.Instance.UpdatePrestoreItem(item.BillPrestoreItem);
                            }
                        }
                    }
                }
                // The displayed name and total are copied from the record only after a successful
                // save. After that the grid matches what was stored.
                PrestoreItemSelect.ItemName = PrestoreItemSelect.BillPrestoreItem.v_item_name;
                PrestoreItemSelect.ItemTotalPrice =(decimal) PrestoreItemSelect.BillPrestoreItem.f_total_money;
            }
        }

        /// <summary>
        /// Refunds the selected item. A paid item needs a second confirmation and the check below.
        /// Its record is then reloaded before a quantity is chosen and passed to one of two refund
        /// managers.
        /// </summary>
        private void GideItem_MouseDoubleClickL()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowMessageOK("请选择要赠送的项目", "提示");
                return;
            }

            string strOut = "";
            // The refund rule check runs first, so the confirmation dialogs appear only for items
            // that can be refunded.
            if (!ItemsComManager.IsRefundPrestoreItemMessage(PrestoreItemSelect.BillPrestoreItem, out strOut, false))
            {
                MessageBoxHelper.ShowMessageOK(strOut, "提示");
                return;
            }
            if (!MessageBoxHelper.ShowDialog("确定要进行退单操作吗?", "提示"))
            {
                return;
            }
            // A non-empty trade number marks the item as paid, and only paid items go through this
            // extra confirmation and check.
            if (!string.IsNullOrEmpty(PrestoreItemSelect.BillPrestoreItem.v_trade_no))
            {
                if (!MessageBoxHelper.ShowDialog("该项目已支付，确定要继续退单吗?", "提示"))
                {
                    return;
                }
                //判断退单权限
                if (!OperateShowManager.dJQZXHXDeleteWindow(PrestoreItemSelect.BillPrestoreItem.v_trade_no,this))
                {
                    return;
                }
                // The record is reloaded by pk so that the refund works on the stored state rather
                // than on the grid's copy. If it is missing, the refund stops with a message.
                PrestoreItemSelect.BillPrestoreItem = BillsManager.Instance.GetPrestoreItemModel(PrestoreItemSelect.BillPrestoreItem.pk);
                if (PrestoreItemSelect.BillPrestoreItem == null)
                {
                    MessageBoxHelper.ShowMessageOK("没有找到需要退单的项目", "提示");
                    return;
                }
                // The displayed price is taken from f_member_price and the total from the reloaded
                // f_total_money, so the grid agrees with the fresh record.
                this.PrestoreItemSelect.ItemModifyPrice =(decimal)this.PrestoreItemSelect.BillPrestoreItem.f_member_price;
                this.PrestoreItemSelect.ItemTotalPrice = (decimal)this.PrestoreItemSelect.BillPrestoreItem.f_total_money;
            }
            // The back-clock hint parameter is read before the count dialog. It only decides which
            // manager handles the refund further down.
            string strValue = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_back_clock_hint);
            //大于1条数据 弹出数量框
            decimal count = (decimal)PrestoreItemSelect.BillPrestoreItem.f_amount;
            if (PrestoreItemSelect.BillPrestoreItem.f_amount > 1)
            {
                ItemReturnCountWindow count_window = new ItemReturnCountWindow();
                count_window.m_OldCount = (decimal)PrestoreItemSelect.BillPrestoreItem.f_amount;
                count_window.ShowDialog();
                // The count is assigned before it is checked. An input of zero or less still
                // returns before any refund call, so nothing is refunded.
                count = count_window.m_InputCount;
                if (count_window.m_InputCount <= 0)
                {
                    return;
                }
            }
            // The refund handler is chosen by the back-clock hint parameter; both handlers receive
            // the same count, item and _memData.
            if (strValue == PubDropUpClockStr.CallbackWatchStatus)
            {
                ItemsComNewManager.Instance.tuiPrestoreItem(count, this.PrestoreItemSelect.BillPrestoreItem, _memData);
            }
            else
            {
                ItemsComManager.Instance.tuiPrestoreItem(count, this.PrestoreItemSelect.BillPrestoreItem, _memData);
            }
            // Uses the same refresh order as the give path, but checks the operation status on the
            // record that the refund call has just used.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status != (int)Item_Operation_status.None)
            {
                RefreshBillMoney();
            }
            UpdateCountAndTotal();
            GetPrestoreItemList();
        }

        /// <summary>
        /// A mouse click reuses the order action. MouseButtonEventArgs derives from
        /// RoutedEventArgs, so the handler can be called directly.
        /// </summary>
        private void _GideSave_Click(object sender, MouseButtonEventArgs e)
        {
            _GideOrder_Click(sender, e);
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void UpdateCountAndTotal()
        {
            // Only active rows in the Normal status are counted, so given and inactive items add
            // nothing. For example, amounts 1 and 2.5 show "3.50", and an empty list shows "0.00".
            labelCount.Content = (from a in PrestoreItemList where a.BillPrestoreItem.i_active == (int)Prestore_ItemActive.有效 && a.BillPrestoreItem.i_status == (int)Item_SaleStatus.Normal select a.ItemAmount).Sum().ToString("F2");
            labelTotalMoney.Content = (from a in PrestoreItemList where a.BillPrestoreItem.i_active == (int)Prestore_ItemActive.有效 && a.BillPrestoreItem.i_status == (int)Item_SaleStatus.Normal select a.ItemTotalPrice).Sum().ToString("F2");
        }

        private void _GideOrder_Click(object sender, RoutedEventArgs e)
        {
            // The checkout manager may block further consumption for this room or hand; if so,
            // nothing is ordered.
            if (!VeltaVia.Modules.CheckoutManager.CheckoutManager.judgeConsumptionContinue(_roomInfo, _handInfo, _patternType))
            {
                return;
            }
            // The flag is set before the item list is checked, so it stays true even when there is
            // nothing to order.
            m_orderPlaced = true;
            List<bill_prestore_item> bill_List = GetPrestoreItemData(0, false);
            if (bill_List == null || bill_List.Count == 0)
            {
                MessageBoxHelper.ShowMessageOK("没有找到需要报钟下单的商品", "提示");
                return;
            }
            //员工接单通知
            string strShowMessage = "";
            List<ServerWordStaffInfo> m_SelfServerEmps = new List<ServerWordStaffInfo>();
            // This call assigns staff to the items and builds the notice text for the prompt. The
            // prompt appears only when it returns true; a false result places the order without
            // asking.
            bool result = ClockRowRulesManagment.placeOrderItemDistribution(bill_List, out m_SelfServerEmps, out strShowMessage);
            if (result)
            {
                result = MessageBoxHelper.ShowDialog("确定要进行增送下单操作吗?" + strShowMessage + "，如果存在下单出错，请在该界面进行报钟。", "提示");
                if (!result)
                {
                    // If the user declines, the staff assignment made just above is undone before
                    // returning, so no staff member is left holding the items.
                    ClockRowRulesManagment.resetPlaceOrderItem(m_SelfServerEmps, bill_List);
                    return;
                }
            }

            //下单 第一个进行打印小票
            List<bill_prestore_item> orderItemList = bill_List.Where(t => t.i_item_list_type != BillPrestoreItem_ListType.附加子产品 && t.i_op_status == (int)Item_Operation_status.PlaceOrder).ToList();
            // Printing runs only when some non-child item is already in the PlaceOrder status.
            // Attached children are left out of the clock ticket but stay in the full list sent to
            // the bill printers.
            if (orderItemList != null && orderItemList.Count > 0)
            {
                //小电单打印
                Dictionary<string, object> printInfo = new Dictionary<string, object>();
                // Both bill printers get the same JSON: the bill key from GetDDPK and every
                // collected item.
                printInfo.Add(PubPrintKey.BillsNo, GetDDPK());

                printInfo.Add(PubPrintKey.ItemsList, bill_List);
                PrintManager.BeAlonePrint(QuaviNex.Common.JsonHelper.ToJson(printInfo));

                PrintManager.GoodTypePrint(QuaviNex.Common.JsonHelper.ToJson(printInfo));

                Dictionary<string, object> dropTipsInfo = new Dictionary<string, object>();
                // The clock ticket uses the same GetDDPK value under the RoomNo key, and it lists
                // only the order items.
                dropTipsInfo.Add(PubPrintKey.RoomNo, GetDDPK());
                dropTipsInfo.Add(PubPrintKey.ItemsList, orderItemList);
                dropTipsInfo.Add(PubPrintKey.ReprintTypeName, false);
                dropTipsInfo.Add(PubPrintKey.OpenNewWindow, true);

                PrintManager.FrontUpClockPrint(QuaviNex.Common.JsonHelper.ToJson(dropTipsInfo));

            }
            // The full list is passed in because the method reads the batch number from the first
            // element before it filters.
            batchUpdateBillItemInfo(bill_List);
            string strLogsContext = string.Format("{0}-{1}商品项大厅独自报钟下单，当前单号{2}。"
             , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, GetDDPK());
            SystemLogger.InsertLoggerToSystem(Constants.FrontOperation, strLogsContext, 0);

            // Clearing the list before the self-service reset makes UpdateCountAndTotal show
            // "0.00" for both labels.
            PrestoreItemList.Clear();
            DoubleScreenManager.ShowDoubleScreenView();
            //如果公共包房界面进行重置界面
            if (m_isSelfService)
            {
                // _handInfo is cleared only on the m_isSelfService path, so the hand-bill
                // recalculation below runs only when that branch was not taken.
                _handInfo = null;
                lbHandNo.Content = "";
                labelBillsNo.Content = "";
                labelRoomNo.Text = "";
                labelSalesman.Content = "";
                TextBoxHandNo.Text = "";
                UpdateCountAndTotal();
            }
            empInfoPop.IsOpen = false;
            // The staff popup is closed and the server bill is deleted whether or not the
            // self-service reset ran.
            SiteBillManager.DeleteServerBill();
            //更新点钟信息
            try
            {
                //是足浴 查找点钟表单 进行更新金额
                if (_handInfo != null)
                {
                    // The hand bill is recalculated when one exists; otherwise the room bill is,
                    // so only one of the two totals is refreshed.
                    ItemsComManager.Instance.calculateHandBillMoeny(_handInfo);
                }
                else if (_roomInfo != null)
                {
                    ItemsComManager.Instance.calculateRoomBillMoeny(_roomInfo);
                }
                // If both _roomInfo and _handInfo are null, this line throws; the empty catch
                // below then swallows it, so the log entry and the flag in m_exitLogWritten are skipped
                // while the window still closes.
                string billsNo = _roomInfo == null ? _handInfo.v_dd_no : _roomInfo.v_dd_no;
                string roomShowNo = _roomInfo == null ? "号牌：" + _handInfo.v_no : "房间号：" + _roomInfo.v_no + " 房间名：" + _roomInfo.v_name + " ";
                string strLogsContextGuaZhang = "单号:" + billsNo + roomShowNo + " 报钟增送商品";
                SystemLogger.InsertLoggerToSystem(Constants.ConsumptionInfo, strLogsContextGuaZhang, 0);
                m_exitLogWritten = true;
            }
            catch
            {

            }
            // The window closes in every case that gets this far, whether or not the log and the
            // recalculation succeeded.
            this.Close();
        }

        /// <summary>
        /// 批量下单商品项信息
        /// </summary>
        /// <param name="bill_List"></param>
        private void batchUpdateBillItemInfo(List<bill_prestore_item> bill_List)
        {
            // The auto clock-on check is read once and then drives the staff handling for every
            // item in the loop.
            bool IsComRecord = IsCheckNoAutomaticClockOn();
            int batch = 0;
            if (bill_List !=null && bill_List.Count>0)
            {
                // The batch number comes from the bill number of the first item in the unfiltered
                // list, before any row is dropped.
                batch =BillsManager.Instance.getLDPCBatch(bill_List[0].v_bills_no);
            }
            // Only rows in the PlaceOrder status are written. If none remain, the method returns
            // before the voice setting is read and before the main-screen message is sent.
            bill_List = bill_List.Where(t => t.i_op_status == (int)Item_Operation_status.PlaceOrder).ToList();
            if (bill_List == null || bill_List.Count == 0)
            {
                return;
            }
            string is_system_voice_item = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item);
            // Service items announce by default. Any non-empty device setting turns announcing
            // off, but the two sylaTor versions always announce. Items that are not services
            // always get 1.
            int isPlayCall = 1; //播报
            if (!string.IsNullOrEmpty(is_system_voice_item))
            {
                isPlayCall = 0; //不播报
            }
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.sylaTor || PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.sylaTorUnsell)
            {
                isPlayCall = 1; //播报
            }
            foreach (bill_prestore_item m_PrestoreItem in bill_List)
            {
                // Every item in this call gets the same batch number, while its time is taken
                // fresh from DateTime.Now.
                m_PrestoreItem.i_ldpc = batch;
                m_PrestoreItem.i_op_status = (int)Item_Operation_status.PlaceOrder;
                m_PrestoreItem.t_place_order_time = DateTime.Now;
                if (m_PrestoreItem.i_item_classify ==(int)Item_Classify.服务项目)
                {
                    m_PrestoreItem.i_voice_broadcast =(int) isPlayCall;
                }
                else
                {
                    m_PrestoreItem.i_voice_broadcast = 1;
                }

                // Each item is saved one at a time, and the matching grid model is then brought
                // into line with it by pk.
                BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);
                //处理项目上面的界面localModel
                PrestoreItemModel itemModel = PrestoreItemList.FirstOrDefault(t => t.BillPrestoreItem.pk == m_PrestoreItem.pk);
                // The grid model is stamped with its own DateTime.Now, which can differ slightly
                // from the saved time. IsNewPreStorItem is cleared, so the row no longer counts as
                // new.
                if (itemModel != null && itemModel.BillPrestoreItem != null)
                {
                    itemModel.BillPrestoreItem.i_op_status = (int)Item_Operation_status.PlaceOrder;
                    itemModel.BillPrestoreItem.t_place_order_time = DateTime.Now;
                    itemModel.IsNewPreStorItem = false;
                }
                // Staff are matched by a non-empty emp_id equal to the item's v_info_no. The
                // employee list is fetched again for every item.
                List<emp_staff_info> m_Selfempinfo = EmployeeManager.Instance.GetEmployeeInfoModelLists(0).Where(t => !string.IsNullOrEmpty(t.emp_id) && t.emp_id == m_PrestoreItem.v_info_no).ToList();
                if (m_Selfempinfo != null && m_Selfempinfo.Count > 0)
                {
                    foreach (var item in m_Selfempinfo)
                    {
                        // The clock-in time and the staff log are written only when IsCheckNoAutomaticClockOn
                        // reports true; the scheduling update always runs, and the serve-item
                        // operation type is 1 or 0 to match that choice.
                        if (IsComRecord)
                        {
                            item.t_alone_time = m_PrestoreItem.t_place_order_time;
                            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(item);
                            EmpMcbManager.EmpSystemLoggerMessage(_staffInfo, m_PrestoreItem, "报钟-");
                        }
                        SchedulingWorkManager.EditWorkInfo(item, StaffClockType.员工报钟, false, true, false);
                        int operationType = IsComRecord ? 1 : 0;
                        EmpMcbManager.AddEmpServeItem(item, m_PrestoreItem, operationType);
                    }
                }
                else
                {
                    // This branch runs only when no staff member was matched, and only in the
                    // foot-tech-help pattern when _staffInfo is set and the item needs a staff
                    // member.
                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern && _staffInfo != null && m_PrestoreItem.i_item_emp_serve == (int)Is_action.有效)
                    {
                        //接牌操作
                        List<emp_staff_info> m_SelfEmps = ItemsComManager.tuiPrestoreEmployee(m_PrestoreItem);
                        // Staff found for the item get the current time, a clock entry in the
                        // schedule and a serve record of the 接牌报钟 type. No clock-on check applies
                        // here.
                        if (m_SelfEmps != null && m_SelfEmps.Count > 0)
                        {
                            foreach (var item in m_SelfEmps)
                            {
                                item.t_alone_time = DateTime.Now;
                                SchedulingWorkManager.EditWorkInfo(item, StaffClockType.员工报钟, false, true, false);
                                EmpMcbManager.AddEmpServeItem(item, m_PrestoreItem, (int)emp_serve_item_operation_type.接牌报钟);
                            }
                        }
                    }
                }
                string strLogsContext = string.Format("{0}-{1}项目{2}增送商品项，数量{3}，总额{4}，"
                           , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_PrestoreItem.v_bills_no, m_PrestoreItem.v_item_name, m_PrestoreItem.f_amount, m_PrestoreItem.v_salesman_name, m_PrestoreItem.f_total_money);

                // One front-items log entry is written for each placed item.
                SystemLogger.InsertLoggerToSystem(Constants.FrontItemsInfo, strLogsContext, 0);
            }
            // The main-screen message is sent once, after all items have been written.
            SendMainScreenMessage();
        }
    }
}

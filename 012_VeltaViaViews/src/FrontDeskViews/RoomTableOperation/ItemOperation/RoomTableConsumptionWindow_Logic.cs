/*
 * Drives the room/table consumption window: it finds the bills that may take consumption, reads
 * their pre-consumption items and turns each into a display row. InitWinControl runs first and
 * takes one of two paths, set by PublicVariables.CurrentReceptionPattern. In hand-tag mode it
 * gathers the room's open hand tags and their bills, selects the first, then builds the list. In
 * room mode it fills the header labels from the room's single bill, checks the bill against the
 * server and locks it. The item, bill and bill-number getters choose their source from
 * patternType: the room's bill or all collected hand bills for the fill pattern, and only the
 * selected hand tag otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteTia.Template;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.ServiceManager;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using ElmeVia.Models.Model;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.DoubleScreenView;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Log;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL;
using VeltaVia.Modules.LogManager;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Modules.CheckoutManager;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Loadings;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 房台消费管理窗口
    /// </summary>
    public partial class RoomTableConsumptionWindow
    {
        #region Method
        
        /// <summary>
        /// 初始化窗口控制
        /// </summary>
        private void InitWinControl()
        {
            //加载已下预消费单数据
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern)
            {
                // Hand-tag mode. m_HandModelsList and m_HandSelectModel are replaced only when the
                // room has at least one hand tag, so an empty lookup leaves any earlier values as
                // they were.
                List<base_hand_info> handList = HandManager.Instance.GetRoomPkHandInfoModelList(m_CurrentRoomModel.pk);
                if (handList != null && handList.Count > 0)
                {
                    // The list is rebuilt from scratch, so tags dropped by the filters below do
                    // not survive from an earlier call.
                    m_HandModelsList = new List<base_hand_info>();

                    foreach (var item in handList)
                    {
                        // Only tags whose hand type has i_xf_flag 0 are kept. A tag whose type
                        // lookup returns null is skipped.
                        var handType = HandManager.Instance.GetHandTypeModel(item.i_type_pk);
                        if (handType != null && handType.i_xf_flag == 0)
                        {
                            // Each kept bill is reported to the server with UnlockToConsume, and
                            // the status sent back decides whether to keep it. Bills the server
                            // reports as already checked out are left out of the list.
                            EBillStatus tempNoticeStatus = SiteBillManager.NoticeServerBillStatus(item.v_dd_no, EBillStatus.UnlockToConsume);
                            if (tempNoticeStatus == EBillStatus.FinishTodCheckout)
                            {

                                continue;
                            }
                            else
                            {
                                m_HandModelsList.Add(item);
                            }
                        }
                    }

                    // The first kept tag becomes the default selection. The pattern-driven getters
                    // below read this selection for RoomTableOpration.
                    if (m_HandModelsList != null && m_HandModelsList.Count > 0)
                    {
                        m_HandSelectModel = m_HandModelsList.FirstOrDefault();
                    }
                }
                
                // The tag display is refreshed before the item list is built from the bills just
                // collected.
                UpDataHand();
                TemplateBillProduct();
            }
            else
            {
                // Room mode shows the room header panel in place of the hand-tag panel.
                topWrapPanelHand.Visibility = System.Windows.Visibility.Collapsed;
                topWrapPanelRoom.Visibility = System.Windows.Visibility.Visible;

                // The window closes at once when there is no room or the room has no bill number.
                // Nothing further below runs.
                if (m_CurrentRoomModel == null || string.IsNullOrEmpty(m_CurrentRoomModel.v_dd_no))
                {
                    MessageBoxHelper.Show("请先建立账单!", "提示");
                    this.Close();
                    return;
                }

                // The bill record must also exist. A bill number with no record closes the window
                // the same way.
                var dBillOrderModel = BillsManager.Instance.GetBillOrderDataModel(m_CurrentRoomModel.v_dd_no);
                if (dBillOrderModel == null)
                {
                    MessageBoxHelper.Show("账单单据不存在，!", "提示");
                    this.Close();
                    return;
                }

                lbRoomNo.Text = m_CurrentRoomModel.v_no;
                LbRoomTableNo = lbRoomNo.Text;
                lbRoomName.Content = m_CurrentRoomModel.v_name;
                lbBillsNo.Content = m_CurrentRoomModel.v_dd_no;
                // The opening time goes through ToString and back through Convert.ToDateTime to
                // get a fixed yyyy-MM-dd HH:mm:ss display.
                lbOpenRoom.Content = Convert.ToDateTime(m_CurrentRoomModel.t_kaitai_time.ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                lbHand.Content = dBillOrderModel.v_hand_no;
                lbSalesman.Content = dBillOrderModel.v_yx_name;
                // A member pk that is null, zero or negative counts as no member. The label is
                // cleared and Other_MemberInfo is reset to null, so no member profile is carried
                // over.
                if (dBillOrderModel.i_member_pk != null && dBillOrderModel.i_member_pk > 0)
                {
                    lbMember.Content = string.Format("会员卡：{0}-{1}", dBillOrderModel.v_member_name, dBillOrderModel.v_member_card);
                    this.Other_MemberInfo = MemberProfileManager.Instance.getZLModel(dBillOrderModel.i_member_pk.Value);
                }
                else
                {
                    lbMember.Content = "";
                    this.Other_MemberInfo = null;
                }

                //预防在还未打开房台消费窗口的过程中其他功能已经自动解锁账单
                EBillStatus tempStatus = SiteBillManager.NoticeServerBillStatus(m_CurrentRoomModel.v_dd_no, EBillStatus.UnlockToConsume);
                //如果账单在其他地方已经结账则执行以下方法
                if (tempStatus == EBillStatus.FinishTodCheckout)
                {
                    MessageBoxHelper.Show("账单结账，不能消费!", "提示");
                    this.Close();
                    return;
                }
                else
                {
                    string opinfo = "查看房台" + m_CurrentRoomModel.v_dd_no + ",房台号：" + m_CurrentRoomModel.v_no + ",房台名：" + m_CurrentRoomModel.v_name;
                    // The view is logged under the "消费" category before the bill is locked. Both
                    // happen only for a bill that is not yet checked out.
                    SystemLogger.InsertLoggerToSystem("消费", opinfo, 0);
                    //开台状态下才可以进入房台消费
                    NoticeServerBillLock(m_CurrentRoomModel.v_dd_no);

                }
            }
        }

        /// <summary>
        /// 判断操作
        /// </summary>
        /// <returns></returns>
        public bool JudgeOperation()
        {
            // Only RoomTableOpration can fail this check, when no hand tag is selected. The fill
            // pattern and any pattern not listed here return true without a message.
            bool re = true;
            switch (patternType)
            {
                case PatternType.RoomTableFillOpration:
                    break;
                case PatternType.RoomTableOpration:
                    {
                        if (m_HandSelectModel == null)
                        {
                            MessageBoxHelper.Show("请选择手牌，再点击刷卡操作喔", "提示");
                            re = false;
                        }
                    }
                    break;
            }

            return re;
        }

        /// <summary>
        /// 获取预消费单
        /// <para>0:当前员工自己的预消费单</para>
        /// <para>1:当前房台消费的预消费单</para>
        /// </summary>
        /// <returns></returns>
        private List<bill_prestore_item> GetPrestoreItems(int type = 0, bool isOrder = true)
        {
            // type 0 keeps only the current user's items and any other value keeps every
            // operator's. isOrder true drops items with i_status 3, and false keeps every status.
            List<bill_prestore_item> prestoreItem = null;
            switch (patternType)
            {
                case PatternType.RoomTableFillOpration:
                    if (m_CurrentRoomModel != null)
                    {
                        // In the fill pattern with hand-tag mode, the items of every collected
                        // hand bill are merged into one list. The list stays null until a bill
                        // gives at least one item.
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern)
                        {
                            if (m_HandModelsList != null && m_HandModelsList.Count > 0)
                            {
                                foreach (var item in m_HandModelsList)
                                {
                                    // isOrder false takes each bill's items with no status filter.
                                    if (!isOrder)
                                    {
                                        List<bill_prestore_item> tempList = BillsManager.Instance.GetPrestoreItemsDDModel(item.v_dd_no, false);
                                        if (tempList != null && tempList.Count > 0)
                                        {
                                            if (prestoreItem == null)
                                            {
                                                prestoreItem = new List<bill_prestore_item>();
                                            }

                                            prestoreItem.AddRange(tempList);
                                        }
                                    }
                                    else
                                    {
                                        // Items with i_status 3 are removed before they are
                                        // merged.
                                        List<bill_prestore_item> tempList = BillsManager.Instance.GetPrestoreItemsDDModel(item.v_dd_no, false).Where(s => s.i_status != 3).ToList();
                                        if (tempList != null && tempList.Count > 0)
                                        {
                                            if (prestoreItem == null)
                                            {
                                                prestoreItem = new List<bill_prestore_item>();
                                            }

                                            prestoreItem.AddRange(tempList);
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            // In room mode the fill pattern reads only the room's own bill.
                            if (!isOrder)
                            {
                                prestoreItem = BillsManager.Instance.GetPrestoreItemsDDModel(m_CurrentRoomModel.v_dd_no, false).ToList();
                            }
                            else
                            {
                                prestoreItem = BillsManager.Instance.GetPrestoreItemsDDModel(m_CurrentRoomModel.v_dd_no, false).Where(s => s.i_status != 3).ToList();
                            }
                        }
                    }
                    break;
                case PatternType.RoomTableOpration:
                    // RoomTableOpration reads only the selected tag's bill. With nothing selected
                    // the result stays null and becomes an empty list at the end.
                    if (m_HandSelectModel != null)
                    {
                        if (!isOrder)
                        {
                            prestoreItem = BillsManager.Instance.GetPrestoreItemsDDModel(m_HandSelectModel.v_dd_no, false);
                        }
                        else
                        {
                            prestoreItem = BillsManager.Instance.GetPrestoreItemsDDModel(m_HandSelectModel.v_dd_no, false).Where(s => s.i_status != 3).ToList();
                        }
                    }
                    break;
            }

            // The operator filter runs only when type is 0 and a user is logged in. With no
            // current user, type 0 returns every operator's items.
            if (prestoreItem != null && type == 0 && PublicVariables.CurrentUser != null)
            {
                //获取员工自己的预消费单记录
                prestoreItem = prestoreItem.Where(s => s.i_operator_pk == PublicVariables.CurrentUser.pk).ToList();
            }

            // Callers always get a list, never null, even for an unmatched pattern or an empty
            // bill.
            if (prestoreItem == null)
                prestoreItem = new List<bill_prestore_item>();

            return prestoreItem;
        }

        /// <summary>
        /// 获取订单模型
        /// </summary>
        /// <returns></returns>
        private bill_order_data GetBillOrderData()
        {
            // The bill order comes from the same source that GetDDNo uses. It is null for an
            // unlisted pattern or when no hand tag is selected.
            bill_order_data billOrderModel = null;
            switch (patternType)
            {
                case PatternType.RoomTableFillOpration:
                    billOrderModel = BillsManager.Instance.GetBillOrderDataModel(m_CurrentRoomModel.v_dd_no);
                    break;
                case PatternType.RoomTableOpration:
                    if (m_HandSelectModel != null)
                    {
                        billOrderModel = BillsManager.Instance.GetBillOrderDataModel(m_HandSelectModel.v_dd_no);
                    }
                    break;
            }
            return billOrderModel;
        }

        /// <summary>
        /// 获取单据编号
        /// </summary>
        /// <returns></returns>
        private string GetDDNo()
        {
            // An empty string, not null, stands for no bill: no tag selected in RoomTableOpration,
            // or a pattern not listed here.
            string ddno = "";
            switch (patternType)
            {
                case PatternType.RoomTableFillOpration:
                    ddno = m_CurrentRoomModel.v_dd_no;
                    break;
                case PatternType.RoomTableOpration:
                    if (m_HandSelectModel != null)
                    {
                        ddno = m_HandSelectModel.v_dd_no;
                    }
                    break;
            }
            return ddno;
        }

        /// <summary>
        /// 商品预消费单
        /// </summary>
        private void TemplateBillProduct()
        {
            try
            {
                // Rows are rebuilt from scratch on every call.
                PrestoreItemList.Clear();

                // First call: every operator's items that are not status 3. Second call: the
                // current user's items only.
                List<bill_prestore_item> newOrderItems = GetPrestoreItems(1, true);
                List<bill_prestore_item> unfinishedItems = GetPrestoreItems(0, true);

                if (unfinishedItems != null)
                {
                    // Both lists are drawn from the same open bills and filtered only by status,
                    // so the operator's own items are taken out of the first list before the
                    // append; the display order is all other room items first and then the
                    // operator's own.
                    newOrderItems.RemoveAll(s => PublicVariables.CurrentUser == null || s.i_operator_pk == PublicVariables.CurrentUser.pk);
                    // Example: items A (operator 5) and B (operator 7), current user 5, gives [B]
                    // + [A] = [B, A]. With no user logged in, RemoveAll empties the first list and
                    // the second is unfiltered, so each item still shows once.
                    newOrderItems.AddRange(unfinishedItems);
                }

                // An empty result still refreshes the page and the second screen, and collapses
                // LoadingMask before it returns.
                if (newOrderItems == null || newOrderItems.Count == 0)
                {
                    UpPagePrestoreItem();
                    if (LoadingMask != null)
                    {
                        LoadingMask.Visibility = Visibility.Collapsed;
                    }
                    DoubleScreenManager.ShowDoubleScreenView();
                    return;
                }
                PrestoreItemModel itemModel = null;
                foreach (var item in newOrderItems)
                {
                    // Each stored item gets a new row model. The source item is kept on the row as
                    // BillPrestoreItem.
                    itemModel = new PrestoreItemModel();
                    itemModel.ItemName = item.v_item_name;

                    // Status 2 and status 1 each prefix the raw item name. The give-back tag then
                    // goes in front of whatever name the row already has, so an item with status 1
                    // of the give-back list type reads "(返单)(新品)" followed by its name. The
                    // Contains checks stop a tag from being added again when the stored name
                    // already has it.
                    if (item.i_status == 2 && !itemModel.ItemName.Contains("(叫菜)"))
                    {
                        itemModel.ItemName = "(叫菜)" + item.v_item_name;
                    }
                    if (item.i_status == 1 && !itemModel.ItemName.Contains("(新品)"))
                    {
                        itemModel.ItemName = "(新品)" + item.v_item_name;
                    }
                    if (item.i_item_list_type == SystemDefaultConstant.DefaultGiveBackItemListTypeCode && !itemModel.ItemName.Contains("(返单)"))
                    {
                        itemModel.ItemName = "(返单)" + itemModel.ItemName;
                    }

                    itemModel.HandNo = item.v_hand_no;
                    itemModel.SpNo = item.v_sp_no;
                    itemModel.ItemTypeName = item.v_item_type_name;
                    itemModel.ItemNo = item.v_item_no;
                    // Example: modify price 88 with member price 0 or null shows 88; with member
                    // price 68 it shows 68.
                    itemModel.ItemModifyPrice = item.f_modify_price.Value;

                    //临时处理，不知道账单预消费表为什么会产生会员价为0的数据
                    if (item.f_member_price != null && item.f_member_price > 0)
                    {
                        itemModel.ItemModifyPrice = item.f_member_price.Value;
                    }

                    itemModel.ItemAmount = item.f_amount.Value;
                    itemModel.ItemTotalPrice = item.f_total_money.Value;
                    // A missing discount shows as 100 and a missing integral as 0.
                    itemModel.ItemDiscount = item.i_discount == null ? 100 : item.i_discount.Value;
                    itemModel.ItemIntegral = item.f_item_integral == null ? 0 : item.f_item_integral.Value;
                    itemModel.OperatorName = item.v_operator_name;

                    if (item.v_salesman_name != null)
                    {
                        itemModel.ItemSalesman = item.v_salesman_name;
                    }

                    if (item.v_mark != null)
                    {
                        itemModel.ItemRemark = item.v_mark;
                    }

                    itemModel.ItemWaiterStatus = item.v_waiter_status;


                    #region 计时商品增加服务时间

                    // Staff numbers and names are joined with no separator, in this fixed order:
                    // non-specified guest, specified guest, overtime, call clock, select clock,
                    // add-bell clock. A role counts only when both its name and its number are
                    // non-null. Example: specified "08"/"X" and overtime "11"/"Y" give number
                    // "0811" and name "XY".
                    string nostr = "";
                    string namestr = "";

                    if (item.v_no_specify_guest_name != null && item.v_no_specify_guest_no != null)
                    {
                        nostr += item.v_no_specify_guest_no;
                        namestr += item.v_no_specify_guest_name;
                    }
                    if (item.v_specify_guest_name != null && item.v_specify_guest_no != null)
                    {
                        nostr += item.v_specify_guest_no;
                        namestr += item.v_specify_guest_name;
                    }
                    if (item.v_overtime_name != null && item.v_overtime_no != null)
                    {
                        nostr += item.v_overtime_no;
                        namestr += item.v_overtime_name;
                    }
                    if (item.v_call_clock_name != null && item.v_call_clock_no != null)
                    {
                        nostr += item.v_call_clock_no;
                        namestr += item.v_call_clock_name;
                    }
                    if (item.v_select_clock_name != null && item.v_select_clock_no != null)
                    {
                        nostr += item.v_select_clock_no;
                        namestr += item.v_select_clock_name;
                    }
                    if (item.v_addbell_clock_name != null && item.v_addbell_clock_no != null)
                    {
                        nostr += item.v_addbell_clock_no;
                        namestr += item.v_addbell_clock_name;
                    }
                    itemModel.ItemWaiterNo = nostr;
                    itemModel.ItemWaiter = namestr;

                    #endregion

                    // Any i_op_status other than 0 marks the row as new.
                    if (item.i_op_status == 0)
                    {
                        itemModel.IsNewPreStorItem = false;
                    }
                    else
                    {
                        itemModel.IsNewPreStorItem = true;
                    }

                    // An item with no order time is shown as a manual entry and always marked new,
                    // whatever its i_op_status.
                    if (item.t_place_order_time == null)
                    {
                        itemModel.PlaceOrderTime = "手工录单";
                        itemModel.IsNewPreStorItem = true;
                    }
                    else
                    {
                        itemModel.PlaceOrderTime = item.t_place_order_time.Value.ToString("yyyy-MM-dd HH:mm:ss");

                    }
                    // A duration text is built only for classify-0 items that have an item pk and
                    // match a server item with a positive i_duration. Every other item shows
                    // "手工录入".
                    if (item.i_item_classify == 0 && item.i_item_pk != null)
                    {
                        var serverItem = CommodityManger.AllServerModels.FirstOrDefault(p => p.pk == item.i_item_pk);

                        if (serverItem != null && serverItem.i_duration > 0)
                        {
                            itemModel.ServicesDuration = item.i_service_duration.Value + "分钟";
                            // i_item_emp_serve 1 gets the other-device suffix, and no staff lookup
                            // is done for it.
                            if (item.i_item_emp_serve == 1)
                            {
                                itemModel.ServicesDuration = item.i_service_duration.Value + "分钟-其他设备";
                            }
                            else
                            {

                                // Without an order time there is no staff lookup, so the plain
                                // minutes are shown.
                                if (item.t_place_order_time == null)
                                {
                                    itemModel.ServicesDuration = item.i_service_duration.Value + "分钟";
                                }
                                else
                                {
                                    // Staff service records are looked up by v_dishes_key, passing
                                    // the order time moved back ten minutes.
                                    var emplist = EmployeeManager.Instance.getEmpServeItemListByGuid(item.v_dishes_key, item.t_place_order_time.Value.AddMinutes(-10));

                                    if (emplist != null && emplist.Count > 0)
                                    {
                                        // Only the first record's status is read. Statuses 0, 1
                                        // and 2 add waiting, in service or finished, and any other
                                        // status keeps the plain minutes set earlier.
                                        if (emplist[0].i_status == 0)
                                        {
                                            itemModel.ServicesDuration = item.i_service_duration.Value + "分钟-待服务";
                                        }
                                        else if (emplist[0].i_status == 1)
                                        {
                                            itemModel.ServicesDuration = item.i_service_duration.Value + "分钟-服务中";
                                        }
                                        else if (emplist[0].i_status == 2)
                                        {
                                            itemModel.ServicesDuration = item.i_service_duration.Value + "分钟-已结单";
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            itemModel.ServicesDuration = "手工录入";
                        }
                    }
                    else
                    {
                        itemModel.ServicesDuration = "手工录入";
                    }

                    // Only i_pay_status 0 reads as unpaid; every other value shows as paid.
                    if (item.i_pay_status == 0)
                    {
                        itemModel.ItemPayStatue = "未付款";
                    }
                    else
                    {
                        itemModel.ItemPayStatue = "已付款";
                    }

                    itemModel.BillPrestoreItem = item;
                    PrestoreItemList.Add(itemModel);
                }

                // Paging is refreshed, then any listener gets the full row list with a null second
                // argument.
                UpPagePrestoreItem();
                if (sellProductModelListDelegate != null)
                {
                    sellProductModelListDelegate(PrestoreItemList, null);
                }
                // When ddBH is set and nothing is selected yet, the row matching bill number ddBH,
                // item name dddMC and item number dddBH is selected again.
                if (!string.IsNullOrEmpty(ddBH))
                {
                    if (PrestoreItemSelect == null)
                    {
                        PrestoreItemSelect = PrestoreItemList.FirstOrDefault(s => s.BillPrestoreItem.v_bills_no.Equals(ddBH) && s.BillPrestoreItem.v_item_name.Equals(dddMC) && s.BillPrestoreItem.v_sp_no.Equals(dddBH));
                    }
                }
                // The non-empty path refreshes the second screen with ShowDoubleScreenAloneView,
                // while the empty path uses ShowDoubleScreenView.
                DoubleScreenManager.ShowDoubleScreenAloneView();
                if (LoadingMask != null)
                {
                    LoadingMask.Visibility = Visibility.Collapsed;
                }
                // With no restored selection, the first row is selected. It stays null only if the
                // list is empty.
                if (PrestoreItemSelect == null)
                {
                    PrestoreItemSelect = PrestoreItemList.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message. Nothing is rethrown, so rows added before the failure stay in the list.
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "查询预消费单记录异常：" + errorMsg, ex);
            }
        }
        #endregion
    }
}

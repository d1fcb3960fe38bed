/*
 * Loads the wristbands being checked out into this control. It fetches the hand list and drops any
 * hand whose bill another cashier station holds in the order or checkout state, and any hand
 * renewing a private room. For each remaining hand it builds one ListHandModel with its items,
 * totals and a PayRemark per item. It then offers package items in a modal window before totals
 * and display are refreshed. loadDataControl drives the flow and calls CalMeanPackageItem midway;
 * both work on SellProductInfoList, and the hosting window closes when no hand is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.HandManagers;

using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using GarviTro;
using ElmeVia.Modules.ItemsManager;
using System.Collections.ObjectModel;
using VeltaVia.Modules.CheckoutManager;
using QuaviNex;
using VeltaVia.Modules.ServiceManager;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
	/// <summary>
	/// Checkout_NewHandProductListUCtrl.xaml 的交互逻辑
	/// </summary>
	public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged
	{
        #region 获取数据
        public void loadDataControl()
        {
            // BeginInvoke only queues OnLoadDataBegin at Background priority; it does not run
            // before the rest of this method.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(OnLoadDataBegin));

            // The current m_handInfoList is passed to the manager and replaced by whatever it
            // returns, so later steps see only the returned list.
            m_handInfoList = VeltaVia.Modules.CheckoutManager.CheckoutManager.Instance().getCheckoutRoomHandList(m_handInfoList);
                

            // With no hands, PlaceOrderIng is set to true and the hosting window closes; if the
            // control has no window, nothing closes but loading still stops.
            if (m_handInfoList == null || m_handInfoList.Count() == 0)
            {
                Window mWindow = Window.GetWindow(this);
                if (mWindow != null)
                {
                    PlaceOrderIng = true;
                    mWindow.Close();
                }
                return;
            }


            // The three lists are cleared before rebuilding so a repeated load does not append
            // duplicate rows.
            SellProductInfoList.Clear();



            m_SelectHandInfoList.Clear();
            m_SellProductInfoModelList.Clear();


            // The group number comes from the first hand only; the empty check above guarantees
            // index 0 exists.
            CheckoutManager.m_handGroupNO = m_handInfoList[0].v_zuhao_no;

            CheckHandConsumptionExistenceData();

            decimal totalMoney = 0.0M;
            decimal miantotalMongey = 0.0M;
            ListHandModel l_m = null;

            List<string> delhandlist = new List<string>();

            // These three lookup lists are fetched once and reused for every item in the loop
            // below.
            List<base_goods_type> l_goods_type_list = GoodsManagement.Instance.GetGoodsTypeModelList();

            List<base_server_item_info> l_item_list = GoodsManagement.Instance.GetServiceItemModelList();

            List<base_goods_info> l_goodinfo_list = GoodsManagement.Instance.GetGoodsModelList();

            // Only the exact string "true" shows the hand number; any other value, including null,
            // shows the name.
            string i_display_hand_noorname = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_display_hand_no_or_name);

            foreach (var item in m_handInfoList)
            {
                // 当前账单
                string l_billno = BillNo;
                // A hand is rejected by the status branches only when a monitor model also exists;
                // otherwise it falls through to the room check.
                var l_state = SiteBillManager.NoticeServerBillStatus(item.v_dd_no, EBillStatus.CheckoutBill);
                if (l_state == EBillStatus.PlaceOrder)
                {
                    var siteModel = SiteBillManager.GetOrderMonitorModel(item.v_dd_no, EBillStatus.PlaceOrder);
                    if (siteModel != null)
                    {
                        string nostr = "";
                        // Any exception while building the lock message is swallowed and replaced
                        // by a generic locked-by-another-station message.
                        try
                        {
                            //申请人【v_name/v_no】收银员没有点击【确认】按钮，请重收银管理页面选中手牌解除锁定！
                            var l_site = SiteBillManager.GetClientSite(l_billno, EBillStatus.PlaceOrder);
                            if (l_site != null)
                            {
                                nostr = "申请人【" + l_site.v_name + "/" + l_site.v_no + "】收银员没有点击【确认】按钮，请重收银管理页面选中手牌解除锁定！";
                            }
                            else
                            {
                                nostr = "收银终端IP[" + siteModel.SiteBillIP + "]收银员没有点击【确认】按钮，请重收银管理页面选中手牌解除锁定！";
                            }
                        }
                        catch
                        {
                            nostr = "[" + item.v_no + "]]手牌被其他收银站[iP]申请结账锁定，无法结账！";
                        }
                        MessageBoxHelper.Warning(nostr, "信息");
                        // Rejected hands are only collected here and removed from m_handInfoList
                        // after the loop, so the list being enumerated is not changed mid-loop.
                        delhandlist.Add(item.v_no);
                        continue;
                    }
                }
                // Same pattern as the PlaceOrder branch, with a message saying someone is already
                // checking out.
                if (l_state == EBillStatus.CheckoutBill)
                {
                    var siteModel = SiteBillManager.GetOrderMonitorModel(item.v_dd_no, EBillStatus.CheckoutBill);
                    if (siteModel != null)
                    {
                        string nostr = "";
                        try
                        {
                            var l_site = SiteBillManager.GetClientSite(l_billno, EBillStatus.PlaceOrder);
                            if (l_site != null)
                            {
                                nostr = "申请人【" + l_site.v_name + "/" + l_site.v_no + "】正在结账！";
                            }
                            else
                            {
                                nostr = "收银终端IP[" + siteModel.SiteBillIP + "]正在结账！";
                            }
                        }
                        catch
                        {
                            nostr = "[" + item.v_no + "]]手牌被其他收银站[iP]申请结账锁定，无法结账！";
                        }
                        MessageBoxHelper.Warning(nostr, "信息");
                        delhandlist.Add(item.v_no);
                        continue;
                    }
                }

                // Wristbands renewing a private room must be settled through the room first.
                // IsGuestRoomCorrelationHand is true only when i_guest_room_pk is set and its room
                // is found, so the cast and guestRoomInfo are used without checks.
                if (CheckoutManager.IsGuestRoomCorrelationHand(item))
                {
                    var guestRoomInfo = RoomInfoManager.Instance.GetRoomInfoModel((int)item.i_guest_room_pk);
                    string errStr = string.Format("手牌[{0}]正在为包房[{1}]续费，请结账包房后再结账手牌",item.v_no,guestRoomInfo.v_no);
                    MessageBoxHelper.Warning(errStr, "信息");
                    delhandlist.Add(item.v_no);
                    continue;
                }
                else
                {
                    // Every accepted hand starts ticked and shows the fixed status text for
                    // unlocked.
                    l_m = new ListHandModel();
                    l_m.IsCheckBox = true;
                    l_m.HandData = item;
                    l_m.HandNameAndNo = i_display_hand_noorname == "true" ? item.v_no : item.v_name;
                    l_m.RoomId = item.v_no;
                    l_m.Status = "已解锁";
                    l_m.UseDuration = HandInfoManager.Instance.SecondToHour((int)item.i_jfsc);
                    l_m.SellProductInfoModelList = new ObservableCollection<SellProductInfoModel>(VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutItem(item));
                    // Only items flagged IsCalcHandFee count; for example items of 30 and 20 give
                    // totalMoney 50.
                    totalMoney = l_m.SellProductInfoModelList.Where(Q => Q.IsCalcHandFee).Sum(S => S.HandFeeTotalMoney);
                    // The zero-item sum is taken over all items, not just the IsCalcHandFee ones,
                    // and subtracted from totalMoney.
                    miantotalMongey = totalMoney - l_m.SellProductInfoModelList.Where(Q => Q.IsZeroItem).Sum(S => S.HandFeeTotalMoney);
                    // Actual spend adds room fee and service fee to the item total, for example 50
                    // + 10 + 5 = 65, then rounds to two decimals; both nullable amounts are read
                    // through Value.
                    l_m.TotalMoney = l_m.SellProductInfoModelList.Where(Q => Q.IsCalcHandFee).Sum(S => S.HandFeeTotalMoney) + item.f_room_money.Value + item.f_fwf_money.Value; //实际消费
                    l_m.TotalMoney = Math.Round(l_m.TotalMoney, 2);
                    l_m.RoomJfMoney = Math.Round((item.f_room_money).Value, 2);
                    l_m.FwfJfMoney = Math.Round((item.f_fwf_money).Value, 2);

                    // The summary text uses the unrounded totalMoney and the unrounded room plus
                    // service fee.
                    l_m.ColorStr = "实际消费:￥" + totalMoney.ToString() + " , " + "免单:￥" + miantotalMongey.ToString() + " , 房费:" + ((item.f_room_money) + (item.f_fwf_money)).Value.ToString();


                    foreach (var ChildItem in l_m.SellProductInfoModelList)
                    {
                        // Items that already carry a PayRemark keep it; only empty ones are
                        // classified here.
                        if (string.IsNullOrEmpty(ChildItem.PayRemark))
                        {
                            var goodtype = l_goods_type_list.Where(Q=>Q.v_no == ChildItem.v_goodscode).FirstOrDefault();
                            // A matching goods type with i_support_mem_card 0 decides at once; an
                            // unmatched type or any other flag value moves on to the prestore
                            // classification.
                            if (goodtype != null && goodtype.i_support_mem_card == 0)
                            {
                                ChildItem.PayRemark = "正常商品酒水:购买商品，此商品屏蔽抹零";
                            }
                            else
                            {
                                // Classification 0 looks the item up among service items,
                                // classification 1 among goods; in both, i_mem_zsmoney 1 gives the
                                // remark that blocks rounding-off, anything else the one that
                                // allows it.
                                if (ChildItem.PrestoreItem != null && ChildItem.PrestoreItem.i_item_classify == 0)
                                {
                                    var serverItem = l_item_list.Where(Q => Q.v_no == ChildItem.PrestoreItem.v_item_no).FirstOrDefault();
                                    if (serverItem != null && serverItem.i_mem_zsmoney == 1)
                                    {
                                        ChildItem.PayRemark = "料理:料理的消费金额，料理的消费金额屏蔽抹零";
                                    }
                                    else
                                    {
                                        ChildItem.PayRemark = "正常商品杂项:使用预存杂项，此商品允许抹零";
                                    }
                                }
                                else if (ChildItem.PrestoreItem != null && ChildItem.PrestoreItem.i_item_classify == 1)
                                {
                                    var goodInfoItem = l_goodinfo_list.Where(Q => Q.v_no == ChildItem.PrestoreItem.v_item_no).FirstOrDefault();
                                    if (goodInfoItem != null && goodInfoItem.i_mem_zsmoney == 1)
                                    {
                                        ChildItem.PayRemark = "料理:料理的消费金额，料理的消费金额屏蔽抹零";
                                    }
                                    else
                                    {
                                        ChildItem.PayRemark = "正常商品杂项:使用预存杂项，此商品允许抹零";
                                    }
                                }
                                else
                                {
                                    // Items with no prestore item, or another classification,
                                    // default to the remark that blocks rounding-off.
                                    ChildItem.PayRemark = "料理:料理的消费金额，料理的消费金额屏蔽抹零";
                                }
                            }
                        }
                    }

                    // Only hands that pass every check reach the displayed list.
                    SellProductInfoList.Add(l_m);
                }
            }

            //在此处加载套餐商品.
            CalMeanPackageItem();


            //移除错误的手牌.
            try
            {
                // Each rejected number removes at most its first matching hand; any exception
                // during removal is ignored.
                foreach (var item in delhandlist)
                {
                    var HandData = m_handInfoList.Where(Q => Q.v_no == item).FirstOrDefault();     //手牌
                    if (HandData != null)
                    {
                        m_handInfoList.Remove(HandData);
                    }
                }
            }
            catch
            {

            }

            // If every hand was rejected, the window closes exactly as in the empty-fetch case.
            if (SellProductInfoList == null || SellProductInfoList.Count() == 0)
            {
                Window mWindow = Window.GetWindow(this);
                if (mWindow != null)
                {
                    PlaceOrderIng = true;
                    mWindow.Close();
                }
                return;
            }

            // Totals and display run after any package dialog has closed, since ShowDialog blocks
            // until then.
            CalTimeMoneyTotalData();
            LoadedDataList();
            
            labHnadNo.Content = loadHandData();
        }
        #endregion

        #region 计算套餐商品信息.
        /// <summary>
        /// 此功能在此处加载套餐商品.
        /// </summary>
        void CalMeanPackageItem()
        {
            // One ListHandModel is collected per accepted hand that has package detail.
            ObservableCollection<ListHandModel> l_collection = new ObservableCollection<ListHandModel>();

            ListHandModel l_m = null;

            List<bill_prestore_item> l_splitItem = null;

            // Only hands accepted by loadDataControl are listed here, so rejected hands never
            // reach the package window.
            foreach (var item in this.SellProductInfoList)
            {
                l_m = new ListHandModel();
                l_m.ConsInfo = "loadid=" + item.HandData.v_no;
                l_m.HandData = item.HandData;
                // RoomId holds the order number here, while rows in the main list hold the hand
                // number.
                l_m.RoomId = item.HandData.v_dd_no;

                // Hands whose items have no package detail are skipped.
                l_splitItem = PackageDataManager.getPackageDetailModel(item.SellProductInfoModelList);

                if (l_splitItem == null || l_splitItem.Count == 0)
                    continue;

                //合并出最终套餐.
                var m_FinalData = PackageDataManager.newMergeItemComboInfo(l_splitItem);

                // The merged result only decides whether the hand is kept; it is not stored.
                if (m_FinalData == null || m_FinalData.Count == 0)
                    continue;

                // The stored list is the unmerged package detail.
                l_m.BillPrestoreItemList = l_splitItem;

                //将此部分数据放入到明细当中,用窗体弹窗.
                l_collection.Add(l_m);
            }

            // With no package data, no window opens and loading continues.
            if (l_collection == null || l_collection.Count == 0)
                return;

            var delgateWnd = new NewCheckOutPackageWindow();

            delgateWnd.m_SellProductInfoList = l_collection;

            // The window is given RefrushListHandModelList as its checkout callback before it
            // opens.
            delgateWnd.delegateSelectCheckout = RefrushListHandModelList;

            // ShowDialog is modal and blocks until the window closes, so loadDataControl resumes
            // afterwards.
            delgateWnd.ShowDialog();
        }
        #endregion
    }
}

/*
 * Handles a member's payment during guest-room checkout. Before paying, it lets the member spend
 * prepaid package time against the bill. HandlePayment runs the package step first:
 * GetCustomerData matches the current commodity list against the member's time balances, and
 * SelectCustomerGoods shows the choice dialog and appends negative-quantity package lines to the
 * room bills. HandlePayment then checks the payment mix, the password, the IC card and optional
 * SMS verification before passing control to CalFromSelectWebUseGuestRoomCheckOut. The methods
 * share the window's m_packageTicketChecked flag, its room and sale lists, and the static
 * CommodityManger.CurrentCommodityList and MemberManager.MemberData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Views.BackgroundViews.MemberManagement;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// GuestRoomCheckOut.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomCheckOut : WindowBase
    {
        // 支付方式
        private void HandlePayment(GarviTro.mem_data memberModel)
        {
            // The setting is compared as a string, so any value other than exactly "0" (including
            // null) skips the package step.
            string str_sean_data_collection = ConfigManager.Instance.GetSettingValueByKey("StringtypeSeandatacollection");

            // The package step runs only when this setting is "0", and only once per window,
            // because m_packageTicketChecked is set after the dialog has been shown.
            if (str_sean_data_collection == "0")
            {
                if(!m_packageTicketChecked)
                {
                    // GetCustomerData reads the member from MemberManager.MemberData, not from
                    // memberModel, so that global must already hold the paying member.
                    List<PackageItemInfo> goodmodelList = GetCustomerData();
                    if (goodmodelList != null && goodmodelList.Count > 0)
                    {
                        // Package lines may already be appended to the bills at this point. If the
                        // user then answers no, they stay, and because the flag is now set, the
                        // next call goes straight past the package dialog.
                        SelectCustomerGoods(goodmodelList);
                        m_packageTicketChecked = true;
                        if (!MessageBoxHelper.ShowQuestion("是否继续支付？", "提示"))
                            return;
                    }
                }         
            }

            // A payment way flagged IsPayOr blocks this path, and the message is shown whether or
            // not package lines were just added above.
            var unPay = CheckOutPaymentWayModelDataSource.ToList().Where(p => p.IsPayOr == true).ToList();
            if (unPay != null && unPay.Count > 0)
            {
                MessageBoxHelper.ShowInformation("客账付款不能和其他付款方式同时使用", "提示");
                return;
            }

            // A false result from the password check ends the payment with no further prompt from
            // this method.
            if (!memberPasswordManager(memberModel))
            {
                return;
            }

            // Only card type 1 needs a successful IC card read; other card types go straight on to
            // the verification checks.
            if (memberModel.i_card_type == 1)
            {
                bool readSuccess = ICCardFunction.ReadInfoFromICCard(true, true);
                if (!readSuccess)
                {
                    return;
                }
            }

            // When this setting is "0" and the member's inlay number equals
            // MemberManager.BuiltCodeNo, SMS verification is skipped entirely.
            var codetatus = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_built_code_no_verify_sms);
            if (codetatus == "0" && MemberManager.BuiltCodeNo == memberModel.v_inlay_no)
            {
                CalFromSelectWebUseGuestRoomCheckOut(memberModel);
                return;
            }

            var isenable = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_verification_code);
            // The SMS window is used only when verification is enabled ("0"), the member's
            // i_send_sms is 0 and a mobile number exists. A member without a mobile number pays
            // through the else branch with no code.
            if (isenable == "0"
                && memberModel.i_send_sms == 0
                && !string.IsNullOrEmpty(memberModel.v_mobile))
            {
                VerificationCodeWindow verificationCodeWindow = new VerificationCodeWindow();
                verificationCodeWindow.memberData = memberModel;
                verificationCodeWindow.ddno = VeltaVia.Modules.CheckoutManager.CheckoutManager.m_OrderDataModel.v_no;
                verificationCodeWindow.Owner = this;
                verificationCodeWindow.ShowDialog();
                // Closing the verification window without success simply returns, so no payment is
                // made.
                if (verificationCodeWindow.isSuccess)
                {
                    CalFromSelectWebUseGuestRoomCheckOut(memberModel);
                }
            }
            else
            {
                CalFromSelectWebUseGuestRoomCheckOut(memberModel);
            }          
            
        }

        /// <summary>
        /// Returns one PackageItemInfo per package time record, keyed by i_good_pk, with UseCount
        /// capped at that record's i_total_time. An empty list means there is nothing to offer, and
        /// HandlePayment then skips the dialog.
        /// </summary>
        private List<PackageItemInfo> GetCustomerData()
        {
            List<PackageItemInfo> lists = new List<PackageItemInfo>();

            // Both early returns give an empty list, never null, so callers can test Count alone.
            if (ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList == null)
                return lists;

            if (MemberManager.MemberData.i_web_shop == 1)
                return lists;

            PackageItemInfo item_1 = null;
            PackageItemInfo item_2 = null;

            // Declared outside the loop but reassigned on every qualifying item, so no value
            // carries over from the previous commodity.
            mem_items_time_data ModelGoodTimeData = null;

            foreach (VallaNia.Models.Model.SellProductInfoModel tag in ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList)
            {
                // Only items whose Status is not 1 or 2, that still have IsDerate set and whose
                // I_item_list_type is not 2 can use package time. SelectCustomerGoods repeats the
                // same filter so the two stay in step.
                if ((tag.Status != 1 && tag.Status != 2 && tag.IsDerate) && tag.I_item_list_type != 2)
                {

                    if (tag.Tickets == 2)
                    {
                        continue;
                    }

                    if (tag.AfterDiscountPrice == 0)
                    {
                        continue;
                    }

                    // The cast to int truncates, so only quantities of -1 or less are skipped
                    // here.
                    if ((int)tag.Quantity < 0)
                    {
                        continue;
                    }

                    // memtimedata1 is the member's time record for this exact product Pk.
                    // ModelGoodTimeData comes from GetModelItemsTimeData, looked up by Pk with 3
                    // for list type 1 and by ItemType with 2 otherwise.
                    mem_items_time_data memtimedata1 = MemberProfileManager.Instance.GetChagerMemTimeData(MemberManager.MemberData.v_no, tag.Pk);
                    if (tag.I_item_list_type == 1)
                    {
                        ModelGoodTimeData = MemberProfileManager.Instance.GetModelItemsTimeData(tag.Pk, MemberManager.MemberData.v_no, 3);
                    }
                    else
                    {
                        ModelGoodTimeData = MemberProfileManager.Instance.GetModelItemsTimeData(tag.ItemType, MemberManager.MemberData.v_no, 2);
                    }

                    // Branch order matters: a list type 1 item with a positive ModelGoodTimeData
                    // balance always uses that record, even if memtimedata1 also has time. The
                    // later branches are reached only when this one fails.
                    if (tag.I_item_list_type == 1 && ModelGoodTimeData != null && ModelGoodTimeData.i_total_time > 0)
                    {
                        // compnode is the entry already built for the same i_good_pk by an earlier
                        // commodity. When it exists, the new item_1 is discarded and the quantity
                        // is merged into compnode instead.
                        var compnode = lists.Where(p => p.Memtimedata.i_good_pk == ModelGoodTimeData.i_good_pk).FirstOrDefault();
                        item_1 = new PackageItemInfo();
                        item_1.Memtimedata = ModelGoodTimeData;
                        // UseCount is min(Quantity, i_total_time): Quantity 5 with 3 hours left
                        // gives 3, and Quantity 2 gives 2.
                        if (tag.Quantity < ModelGoodTimeData.i_total_time)
                        {
                            item_1.UseCount = Convert.ToInt32(tag.Quantity);
                        }
                        else if (tag.Quantity >= ModelGoodTimeData.i_total_time)
                        {
                            item_1.UseCount = ModelGoodTimeData.i_total_time.Value;
                        }
                        if (compnode != null)
                        {
                            // Merged quantities are re-capped: an existing UseCount of 2 plus
                            // Quantity 4 is 6, which is clamped to a balance of 5.
                            compnode.UseCount += Convert.ToInt32(tag.Quantity);
                            if (compnode.UseCount > ModelGoodTimeData.i_total_time)
                            {
                                compnode.UseCount = ModelGoodTimeData.i_total_time.Value;
                            }
                        }
                        else
                        {
                            lists.Add(item_1);
                        }
                    }
                    else if (memtimedata1 != null && memtimedata1.i_total_time > 0 && ModelGoodTimeData == null)
                    {
                        // Branch for a product-specific balance when no ModelGoodTimeData record
                        // was returned at all.
                        var compnode = lists.Where(p => p.Memtimedata.i_good_pk == memtimedata1.i_good_pk).FirstOrDefault();
                        item_1 = new PackageItemInfo();
                        item_1.Memtimedata = memtimedata1;
                        if (tag.Quantity < memtimedata1.i_total_time)
                        {
                            item_1.UseCount = Convert.ToInt32(tag.Quantity);
                        }
                        else if (tag.Quantity >= memtimedata1.i_total_time)
                        {
                            item_1.UseCount = memtimedata1.i_total_time.Value;
                        }
                        if (compnode != null)
                        {
                            compnode.UseCount += Convert.ToInt32(tag.Quantity);
                            if (compnode.UseCount > memtimedata1.i_total_time)
                            {
                                compnode.UseCount = memtimedata1.i_total_time.Value;
                            }
                        }
                        else
                        {
                            lists.Add(item_1);
                        }
                    }
                    else if (memtimedata1 != null && memtimedata1.i_total_time > 0 && ModelGoodTimeData != null && ModelGoodTimeData.i_total_time == 0)
                    {
                        // Branch for a product-specific balance when the ModelGoodTimeData record
                        // exists but holds zero time; it behaves the same as the previous branch.
                        var compnode = lists.Where(p => p.Memtimedata.i_good_pk == memtimedata1.i_good_pk).FirstOrDefault();
                        item_1 = new PackageItemInfo();
                        item_1.Memtimedata = memtimedata1;
                        if (tag.Quantity < memtimedata1.i_total_time)
                        {
                            item_1.UseCount = Convert.ToInt32(tag.Quantity);
                        }
                        else if (tag.Quantity >= memtimedata1.i_total_time)
                        {
                            item_1.UseCount = memtimedata1.i_total_time.Value;
                        }
                        if (compnode != null)
                        {
                            compnode.UseCount += Convert.ToInt32(tag.Quantity);
                            if (compnode.UseCount > memtimedata1.i_total_time)
                            {
                                compnode.UseCount = memtimedata1.i_total_time.Value;
                            }
                        }
                        else
                        {
                            lists.Add(item_1);
                        }
                    }
                    else if (memtimedata1 != null && memtimedata1.i_total_time > 0 && ModelGoodTimeData != null && ModelGoodTimeData.i_total_time > 0)
                    {
                        //增加专属时长
                        var compnode = lists.Where(p => p.Memtimedata.i_good_pk == memtimedata1.i_good_pk).FirstOrDefault();
                        // Branch where both records have time. memtimedata1 is used first, and
                        // ModelGoodTimeData is added only when a merge pushes memtimedata1 past
                        // its cap. On the first occurrence of a good pk, only item_1 is added.
                        item_1 = new PackageItemInfo();
                        item_1.Memtimedata = memtimedata1;
                        if (tag.Quantity < memtimedata1.i_total_time)
                        {
                            item_1.UseCount = Convert.ToInt32(tag.Quantity);
                        }
                        else if (tag.Quantity >= memtimedata1.i_total_time)
                        {
                            item_1.UseCount = memtimedata1.i_total_time.Value;
                        }
                        if (compnode != null)
                        {
                            compnode.UseCount += Convert.ToInt32(tag.Quantity);
                            if (compnode.UseCount > memtimedata1.i_total_time)
                            {
                                compnode.UseCount = memtimedata1.i_total_time.Value;
                                // item_2 is sized from this commodity's full Quantity, capped at
                                // ModelGoodTimeData.i_total_time, not from the amount that
                                // overflowed memtimedata1.
                                var result = lists.Where(p => p.Memtimedata.i_good_pk == ModelGoodTimeData.i_good_pk).FirstOrDefault();
                                item_2 = new PackageItemInfo();
                                item_2.Memtimedata = ModelGoodTimeData;
                                if (tag.Quantity < ModelGoodTimeData.i_total_time)
                                {
                                    item_2.UseCount = Convert.ToInt32(tag.Quantity);
                                }
                                else if (tag.Quantity >= ModelGoodTimeData.i_total_time)
                                {
                                    item_2.UseCount = ModelGoodTimeData.i_total_time.Value;
                                }
                                if (result != null)
                                {
                                    result.UseCount += Convert.ToInt32(tag.Quantity);
                                    if (result.UseCount > ModelGoodTimeData.i_total_time)
                                    {
                                        result.UseCount = ModelGoodTimeData.i_total_time.Value;
                                    }
                                }
                                else
                                {
                                    lists.Add(item_2);
                                }
                            }
                        }
                        else
                        {
                            lists.Add(item_1);
                        }
                    }
                    else if ((memtimedata1 == null || memtimedata1.i_total_time == 0) && ModelGoodTimeData != null && ModelGoodTimeData.i_total_time > 0)
                    {
                        // Branch where the product has no usable own balance (null or zero) but
                        // ModelGoodTimeData has time.
                        var compnode = lists.Where(p => p.Memtimedata.i_good_pk == ModelGoodTimeData.i_good_pk).FirstOrDefault();
                        item_2 = new PackageItemInfo();
                        item_2.Memtimedata = ModelGoodTimeData;
                        if (tag.Quantity < ModelGoodTimeData.i_total_time)
                        {
                            item_2.UseCount = Convert.ToInt32(tag.Quantity);
                        }
                        else if (tag.Quantity >= ModelGoodTimeData.i_total_time)
                        {
                            item_2.UseCount = ModelGoodTimeData.i_total_time.Value;
                        }
                        if (compnode != null)
                        {
                            compnode.UseCount += Convert.ToInt32(tag.Quantity);
                            if (compnode.UseCount > ModelGoodTimeData.i_total_time)
                            {
                                compnode.UseCount = ModelGoodTimeData.i_total_time.Value;
                            }
                        }
                        else
                        {
                            lists.Add(item_2);
                        }
                    }
                }
            }

            // All branches compare against nullable i_total_time; a null total makes the > 0 tests
            // false, so such records never reach a .Value call.
            return lists;
        }

        /// <summary>
        /// 使用套餐
        /// </summary>
        private void SelectCustomerGoods(List<PackageItemInfo> lists)
        {
            // The dialog gets both the candidate list and the live commodity list. Its confirmed
            // selection is read back from the static InformationWindow.memGoodList, not from the
            // lists passed in.
            InformationWindow window = new InformationWindow(lists, ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList);
            window.Owner = this;
            window.ShowDialog();
            if (window.HasConfirmed == true)
            {
                m_goodmodelList = InformationWindow.memGoodList;
                // Keys are i_good_pk values; for a duplicate pk the later entry replaces the
                // earlier. Lookups below probe this one dictionary with both product Pk and
                // ItemType, so the two share one key space.
                Dictionary<int, mem_items_time_data> Dicts = new Dictionary<int, mem_items_time_data>();
                foreach (PackageItemInfo info in m_goodmodelList)
                {
                    if (!Dicts.ContainsKey(info.Memtimedata.i_good_pk.Value))
                    {
                        Dicts.Add(info.Memtimedata.i_good_pk.Value, info.Memtimedata);
                    }
                    else
                    {
                        Dicts[info.Memtimedata.i_good_pk.Value] = info.Memtimedata;
                    }
                }
                
                // Same eligibility filter as GetCustomerData, here read through the
                // i_item_list_type property.
                foreach (var info in ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList)
                {
                    if ((info.Status != 1 && info.Status != 2 && info.IsDerate) && info.i_item_list_type != 2)
                    {
                        if (info.Tickets == 2 || info.AfterDiscountPrice == 0 || (int)info.Quantity < 0)
                        {
                            continue;
                        }
                        bool isPackage = false;
                        mem_items_time_data ModelGoodTimeData = null;
                        // The product's own Pk is tried first. The ItemType key is used only when
                        // that lookup gives nothing or a non-positive balance, and isPackage
                        // records which one matched.
                        if (Dicts.ContainsKey(info.Pk))
                        {
                            ModelGoodTimeData = Dicts[info.Pk];
                        }
                        if (ModelGoodTimeData == null || ModelGoodTimeData.i_total_time <= 0)
                        {
                            if (Dicts.ContainsKey(info.ItemType))
                            {
                                ModelGoodTimeData = Dicts[info.ItemType];
                                isPackage = true;
                            }
                            if (ModelGoodTimeData == null || ModelGoodTimeData.i_total_time <= 0)
                            {
                                continue;
                            }
                        }
                        // addTime is min(Quantity, remaining time): Quantity 4 with 3 hours left
                        // gives 3, and Quantity 2 gives 2.
                        int addTime = 0;
                        if (info.Quantity > ModelGoodTimeData.i_total_time)
                        {
                            addTime = ModelGoodTimeData.i_total_time.Value;
                        }
                        else
                        {
                            addTime = (int)info.Quantity;
                        }
                        var add_merch_bill = new VallaNia.Models.Model.SellProductInfoModel();
                        // A zero-quantity item is skipped here, after the new model is created but
                        // before anything is added or decremented.
                        if (info.Quantity == 0)
                        {
                            continue;
                        }
                        // The package line carries negative quantity and amount so that it offsets
                        // the original charge in the totals.
                        add_merch_bill.Quantity = -1 * addTime;
                        add_merch_bill.Price = info.Price;
                        add_merch_bill.Pk = info.Pk;
                        add_merch_bill.Name = "套餐：" + info.Name;
                        // Worked example: addTime 2, Price 30 and Discount 80 give Quantity -2 and
                        // AfterDiscountPrice -2 * 30 * 80 / 100 = -48.
                        add_merch_bill.AfterDiscountPrice = add_merch_bill.Quantity * info.Price * info.Discount / 100;
                        add_merch_bill.Discount = info.Discount;
                        add_merch_bill.StrDiscount = info.StrDiscount;
                        add_merch_bill.StrHandName = info.StrHandName;
                        add_merch_bill.StrHandNo = info.StrHandNo;
                        add_merch_bill.StrRoomName = info.StrRoomName;
                        add_merch_bill.StrRoomNo = info.StrRoomNo;
                        add_merch_bill.StrType = info.StrType;
                        add_merch_bill.LuoDanTime = info.LuoDanTime;
                        add_merch_bill.StrCommissionStaff = "";
                        add_merch_bill.ItemType = info.ItemType;
                        add_merch_bill.Status = 0;
                        add_merch_bill.Guid = info.Guid;
                        add_merch_bill.guid = info.guid;
                        if (isPackage)
                        {
                            // ccsumstatic is 3 when the time came from the ItemType key and 1 when
                            // it came from the product Pk key.
                            add_merch_bill.ccsumstatic = 3;
                        }
                        else
                        {
                            add_merch_bill.ccsumstatic = 1;
                        }

                        add_merch_bill.IsDerate = false;
                        add_merch_bill.Tickets = info.Tickets;
                        add_merch_bill.SelectAllProductInfo = info.SelectAllProductInfo;
                        // m_isMergedRoomCheckout decides where the package line is added: either to the room
                        // whose name matches the item's room, or to SelectRoomInfo. When no room
                        // is found, nothing is added, but the count below is still decremented.
                        if (m_isMergedRoomCheckout)
                        {
                            // Room matching is by room name. If no room in RoomInfoList has this
                            // name, the line is added nowhere, but the balance below is still
                            // reduced.
                            var roomInfo = RoomInfoList.FirstOrDefault(p => p.RoomInfoModel.v_name == info.StrRoomName);

                            if (roomInfo != null)
                            {
                                roomInfo.SellProductInfoModelList.Add(add_merch_bill);
                                SellProductInfoList.Add(add_merch_bill);
                                if (info.Tickets == 1)
                                {
                                    // FirstOrDefault returns the earliest match, so an original
                                    // line with this Guid placed earlier in the list is found
                                    // ahead of the line just appended, which shares the same Guid.
                                    var ticketNo = SellProductInfoList.FirstOrDefault(p => p.Guid == info.Guid);
                                    if (ticketNo != null)
                                    {
                                        ticketNo.IsDerate = false;
                                    }
                                    // The room-level lookup uses the lowercase guid property,
                                    // which is a separate value from Guid.
                                    var ticketyes = roomInfo.SellProductInfoModelList.FirstOrDefault(p => p.Guid == info.guid);
                                    if (ticketyes != null)
                                    {
                                        ticketyes.IsDerate = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (SelectRoomInfo != null)
                            {
                                SelectRoomInfo.SellProductInfoModelList.Add(add_merch_bill);
                                SellProductInfoList.Add(add_merch_bill);
                                if (info.Tickets == 1)
                                {
                                    var ticketNo = SellProductInfoList.FirstOrDefault(p => p.Guid == info.Guid);
                                    if (ticketNo != null)
                                    {
                                        ticketNo.IsDerate = false;
                                    }
                                    var ticketyes = SelectRoomInfo.SellProductInfoModelList.FirstOrDefault(p => p.Guid == info.guid);
                                    if (ticketyes != null)
                                    {
                                        ticketyes.IsDerate = false;
                                    }
                                }
                            }
                        }
                        // Reducing the shared dictionary entry means later commodities with the
                        // same key get only what is left: with 3 hours, a first item of 2 uses 2,
                        // and a second item of 2 then uses 1.
                        if (isPackage)
                        {
                            Dicts[info.ItemType].i_total_time -= addTime;
                        }
                        else
                        {
                            Dicts[info.Pk].i_total_time -= addTime;
                        }
                    }

                }
            }
            // Totals are recomputed whether or not the dialog was confirmed, so a cancelled dialog
            // still refreshes the checkout amount.
            countCheckOutTotalMoney();
        }
    }
}

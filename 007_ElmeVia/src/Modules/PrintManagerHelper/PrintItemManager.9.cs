/*
 * Builds one printable receipt page from a bill and appends it to a fixed document.
 * FillBillsReceiptPage loads a page layout chosen by print type and sets its width from
 * PaperWidth. It then finds named elements on the page and fills them from the receipt through
 * accessor helpers: header, item lists, amounts, member consumption, remaining services, shop
 * contacts, QR code and protocol-unit details. Front-office and member parameter settings decide
 * which sections are shown or collapsed. The finished page is wrapped in a PageContent and added
 * to the document passed by reference.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using GarviTro;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.PrintManagerHelper
{
    public partial class PrintItemManager
    {
        /// <summary>
        /// 根据账单生成打印页面并加入打印文档
        /// </summary>
        private static void FillBillsReceiptPage(ref FixedDocument document, enumPrint printType, object receipt)
        {
            // Every print type uses the default layout except ConsumptionNotice, which switches to
            // a second layout; both are relative URIs resolved by Application.LoadComponent.
            Uri pageUri = new Uri((string)GetString(12894), UriKind.Relative);
            if (printType == enumPrint.ConsumptionNotice)
            {
                pageUri = new Uri((string)GetString(13074), UriKind.Relative);
            }

            // If the loaded resource is not a FixedPage, the method returns early and the document
            // gets no page for this receipt.
            FixedPage page = Application.LoadComponent(pageUri) as FixedPage;
            if (page == null)
                return;
            // Width follows the configured paper width; height is set only after all content has
            // been filled in.
            page.Width = Convert.ToDouble(PaperWidth);

            //店铺名称
            var shop = GetShop(receipt);
            var shopname = page.FindName((string)GetString(13254)) as TextBlock;
            // A non-empty shop name gets the suffix string appended to it; with no shop or an
            // empty name, only the suffix is shown.
            if (shopname != null)
            {
                if (shop != null && !string.IsNullOrEmpty(GetShopName(shop)))
                    shopname.Text = GetShopName(shop) + (string)GetString(15040);
                else
                    shopname.Text = (string)GetString(15040);
            }

            //客房编号
            var billHead = GetBillHead(receipt);
            // The room panel is made visible only when the bill head has a room name and the
            // room-name print setting is on; otherwise the panel keeps whatever visibility the
            // layout gives it.
            if (!string.IsNullOrEmpty(GetRoomName(billHead)))
            {
                bool roomstrname = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_roomname, "");
                if (roomstrname)
                {
                    var roomPanel = page.FindName((string)GetString(13286)) as WrapPanel;
                    if (roomPanel != null)
                    {
                        roomPanel.Visibility = Visibility.Visible;
                        var roomname = page.FindName((string)GetString(13310)) as TextBlock;
                        if (roomname != null)
                        {
                            roomname.Text = GetRoomName(billHead);
                        }
                    }
                }
            }

            //手牌号
            if (!string.IsNullOrEmpty(GetHandNo(billHead)))
            {
                // Same gating as the room name, but driven by the hand-number setting and the bill
                // head's hand number.
                bool handstrno = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_handno, "");
                if (handstrno)
                {
                    var handPanel = page.FindName((string)GetString(13336)) as WrapPanel;
                    if (handPanel != null)
                    {
                        handPanel.Visibility = Visibility.Visible;
                        var handno = page.FindName((string)GetString(13356)) as TextBlock;
                        if (handno != null)
                        {
                            handno.Text = GetHandNo(billHead);
                        }
                    }
                }
            }

            // Bill number and extra bill info are copied straight from the bill head, with no
            // setting controlling them.
            var billno = page.FindName((string)GetString(13378)) as TextBlock;
            if (billno != null)
            {
                billno.Text = GetBillNo(billHead);
            }

            //操作员
            var operatorname = page.FindName((string)GetString(13422)) as TextBlock;
            if (operatorname != null)
            {
                // The logged-in user takes precedence over the operator stored on the bill head,
                // which is used only when no current user is set.
                if (PublicVariables.CurrentUser != null)
                    operatorname.Text = GetUserName(PublicVariables.CurrentUser);
                else
                    operatorname.Text = GetOperatorName(billHead);
            }

            var printdate = page.FindName((string)GetString(13468)) as TextBlock;
            if (printdate != null)
            {
                // Print time is the local clock at the moment the page is built, not a time stored
                // on the bill, formatted with a format string from GetString.
                printdate.Text = DateTime.Now.ToString((string)GetString(13486));
            }

            var billinfo = page.FindName((string)GetString(13544)) as TextBlock;
            if (billinfo != null)
            {
                billinfo.Text = GetBillExtraInfo(billHead);
            }

            var hidePanel = page.FindName((string)GetString(13586)) as StackPanel;
            // This panel is collapsed for every receipt, regardless of print type or settings.
            hidePanel.Visibility = Visibility.Collapsed;

            // The item lists below need the concrete BillsReceiptModel; a receipt of any other
            // type throws InvalidCastException here, after the header fields are already set.
            var bill = (BillsReceiptModel)receipt;

            //支付方式
            var payments = page.FindName((string)GetString(13620)) as ListBox;
            if (payments != null)
            {
                // Payments are bound as they are, with no empty check and no collapse for this
                // section.
                payments.ItemsSource = bill.BillPayments;
            }

            //套餐
            var packageGrid = page.FindName((string)GetString(13652)) as Grid;
            var packageList = page.FindName((string)GetString(13686)) as ListBox;
            // Each item section (package, goods, server) is bound only when its list is non-null
            // and has entries; otherwise its enclosing grid is collapsed so the section takes no
            // space on the receipt.
            if (bill.BillPackageOrderItems != null && bill.BillPackageOrderItems.Count != 0)
            {
                if (packageList != null)
                    packageList.ItemsSource = bill.BillPackageOrderItems;
            }
            else if (packageGrid != null)
            {
                packageGrid.Visibility = Visibility.Collapsed;
            }

            //商品
            var goodsGrid = page.FindName((string)GetString(13728)) as Grid;
            var goodsList = page.FindName((string)GetString(13758)) as ListBox;
            if (bill.BillGoodsOrderItems != null && bill.BillGoodsOrderItems.Count != 0)
            {
                if (goodsList != null)
                    goodsList.ItemsSource = bill.BillGoodsOrderItems;
            }
            else if (goodsGrid != null)
            {
                goodsGrid.Visibility = Visibility.Collapsed;
            }

            //服务项目
            var serverGrid = page.FindName((string)GetString(13794)) as Grid;
            var serverList = page.FindName((string)GetString(13826)) as ListBox;
            if (bill.BillServerOrderItems != null && bill.BillServerOrderItems.Count != 0)
            {
                if (serverList != null)
                    serverList.ItemsSource = bill.BillServerOrderItems;
            }
            else if (serverGrid != null)
            {
                serverGrid.Visibility = Visibility.Collapsed;
            }

            //金额
            var amount1 = page.FindName((string)GetString(13954)) as TextBlock;
            if (amount1 != null)
            {
                // Total and discount share one prefix string, paid and change share another; each
                // value is shown with its default ToString.
                amount1.Text = (string)GetString(13900) + GetTotalAmount(receipt).ToString();
            }
            var amount2 = page.FindName((string)GetString(13986)) as TextBlock;
            if (amount2 != null)
            {
                amount2.Text = (string)GetString(13944) + GetPaidAmount(receipt).ToString();
            }
            var amount3 = page.FindName((string)GetString(14016)) as TextBlock;
            if (amount3 != null)
            {
                amount3.Text = (string)GetString(13900) + GetDiscountAmount(receipt).ToString();
            }
            var amount4 = page.FindName((string)GetString(14050)) as TextBlock;
            if (amount4 != null)
            {
                amount4.Text = (string)GetString(13944) + GetChangeAmount(receipt).ToString();
            }

            //会员消费信息
            var consumption = (mem_consumption)GetConsumption(receipt);
            // The member block is filled only when the receipt carries a consumption record; a
            // walk-in receipt with a null consumption collapses the whole member grid instead.
            if (consumption != null)
            {
                var memcode = page.FindName((string)GetString(14100)) as TextBlock;
                if (memcode != null)
                {
                    string cardno = (string)GetConsumptionCode(consumption);
                    string hidenumber = (string)GetMemberParamValue(MemberManagerParameterSetting.i_enable_hide_member_number);
                    // Masking keeps the first and last characters around a fixed middle string.
                    // For example, an eight-character number becomes its first char + middle +
                    // last char, and a one-character number yields that character twice.
                    if (hidenumber == (string)GetString(1808) && !string.IsNullOrEmpty(cardno))
                    {
                        //隐藏会员编号，只保留首尾
                        cardno = cardno.FirstOrDefault().ToString() + (string)GetString(14124) + cardno.LastOrDefault().ToString();
                    }
                    // The displayed text comes from FormatConsumptionText, which combines the
                    // consumption detail, two strings and the card number, masked or not.
                    memcode.Text = (string)FormatConsumptionText(GetConsumptionDetail(consumption), GetString(10738), cardno, GetString(5466));
                }

                //本次积分
                bool jifen = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_jifen, "");
                // Points and total points each show their value when present and a placeholder
                // string when null; when their setting is off, the whole row panel is collapsed
                // instead.
                if (jifen)
                {
                    var jifenText = page.FindName((string)GetString(14152)) as TextBlock;
                    if (jifenText != null)
                    {
                        jifenText.Text = consumption.f_jifen.HasValue ? consumption.f_jifen.ToString() : (string)GetString(5394);
                    }
                }
                else
                {
                    var jifenPanel = page.FindName((string)GetString(14134)) as WrapPanel;
                    if (jifenPanel != null)
                        jifenPanel.Visibility = Visibility.Collapsed;
                }

                //总积分
                bool zongji = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totajifen, "");
                if (zongji)
                {
                    var totaljf = page.FindName((string)GetString(14200)) as TextBlock;
                    if (totaljf != null)
                    {
                        totaljf.Text = consumption.f_sum_jifen.HasValue ? consumption.f_sum_jifen.ToString() : (string)GetString(5394);
                    }
                }
                else
                {
                    var totaljfPanel = page.FindName((string)GetString(14172)) as WrapPanel;
                    if (totaljfPanel != null)
                        totaljfPanel.Visibility = Visibility.Collapsed;
                }

                //上次余额
                bool last = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_lastmoney, "");
                if (last)
                {
                    var lastmoney = page.FindName((string)GetString(14256)) as TextBlock;
                    if (lastmoney != null)
                    {
                        // The ?? applies to the sum, so if either f_last_total_money or
                        // f_total_money is null, 0 is printed. For example, 50 and 20 print 70,
                        // while 50 and null print 0.
                        lastmoney.Text = (consumption.f_last_total_money + consumption.f_total_money ?? decimal.Zero).ToString();
                    }
                }
                else
                {
                    var lastmoneyPanel = page.FindName((string)GetString(14230)) as WrapPanel;
                    if (lastmoneyPanel != null)
                        lastmoneyPanel.Visibility = Visibility.Collapsed;
                }

                //本次余额
                bool totalmoney = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totalmoney, "");
                if (totalmoney)
                {
                    var totalmoneyText = page.FindName((string)GetString(14312)) as TextBlock;
                    if (totalmoneyText != null)
                    {
                        // Shows f_last_total_money alone, or 0 when it is null.
                        totalmoneyText.Text = (consumption.f_last_total_money.HasValue ? consumption.f_last_total_money.Value : decimal.Zero).ToString();
                    }
                }
                else
                {
                    var totalmoneyPanel = page.FindName((string)GetString(14284)) as WrapPanel;
                    if (totalmoneyPanel != null)
                        totalmoneyPanel.Visibility = Visibility.Collapsed;
                }
            }
            else//散客
            {
                var memberGrid = page.FindName((string)GetString(14082)) as Grid;
                if (memberGrid != null)
                    memberGrid.Visibility = Visibility.Collapsed;
            }

            //剩余服务
            bool remainserver = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_remaining_server, "");
            // Remaining services need the setting on and at least one entry in
            // MemRemainingModelList; only then is the grid made visible and bound.
            if (remainserver && bill.MemRemainingModelList != null && bill.MemRemainingModelList.Count > 0)
            {
                var remainingGrid = page.FindName((string)GetString(14342)) as Grid;
                if (remainingGrid != null)
                {
                    remainingGrid.Visibility = Visibility.Visible;
                    var remainingList = page.FindName((string)GetString(14376)) as ListBox;
                    remainingList.ItemsSource = bill.MemRemainingModelList;
                }
            }

            //店铺地址和电话
            var shoptelPanel = page.FindName((string)GetString(14424)) as WrapPanel;
            var shopaddrPanel = page.FindName((string)GetString(14448)) as WrapPanel;
            // Each contact row is filled only when the shop exists, its value is non-empty and its
            // print setting is on; any failed condition collapses that row. With no shop, both
            // rows are collapsed.
            if (shop != null)
            {
                bool printshopaddr = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shopaddr, "");
                if (!string.IsNullOrEmpty(GetShopAddress(shop)) && printshopaddr)
                {
                    var ShopAddr = page.FindName((string)GetString(14470)) as TextBlock;
                    if (ShopAddr != null)
                        ShopAddr.Text = GetShopAddress(shop);
                }
                else
                {
                    shopaddrPanel.Visibility = Visibility.Collapsed;
                }

                bool printshoptel = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shoptel, "");
                if (!string.IsNullOrEmpty(GetShopTel(shop)) && printshoptel)
                {
                    var ShopTel = page.FindName((string)GetString(14494)) as TextBlock;
                    if (ShopTel != null)
                        ShopTel.Text = GetShopTel(shop);
                }
                else
                {
                    shoptelPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (shoptelPanel != null)
                    shoptelPanel.Visibility = Visibility.Collapsed;
                if (shopaddrPanel != null)
                    shopaddrPanel.Visibility = Visibility.Collapsed;
            }

            //账单二维码
            if (FrontOfficeParameterSetting.CurrentBillsORCodeImage != null)
            {
                // The QR image comes from a shared static setting, so every receipt built while it
                // is set shows the same image.
                var qrcode = page.FindName((string)GetString(14520)) as Image;
                if (qrcode != null)
                {
                    qrcode.Visibility = Visibility.Visible;
                    qrcode.Source = FrontOfficeParameterSetting.CurrentBillsORCodeImage;
                }
            }

            // Height is a fixed 5000 device-independent units rather than being measured from the
            // filled content, which leaves room for long item lists.
            page.Height = 5000d;

            //协议单位
            if (GetProtocolBill(receipt) != null)
            {
                // The protocol-unit section appears only when the receipt has a protocol bill;
                // GetProtocolBill is called again for each field rather than being stored once.
                var protocolGrid = page.FindName((string)GetString(14552)) as Grid;
                if (protocolGrid != null)
                    protocolGrid.Visibility = Visibility.Visible;
                var protocolname = page.FindName((string)GetString(14568)) as TextBlock;
                if (protocolname != null)
                {
                    protocolname.Text = (string)GetProtocolUnitName(GetProtocolBill(receipt));
                }
                var protocolmoney = page.FindName((string)GetString(14604)) as TextBlock;
                if (protocolmoney != null)
                {
                    protocolmoney.Text = ((mem_protocol_bill)GetProtocolBill(receipt)).f_xy_money.Value.ToString();
                }
            }

            // The page is attached to a new PageContent through IAddChild.AddChild, then added
            // after any pages already in document.Pages, so receipts print in call order.
            PageContent pc = new PageContent();
            ((IAddChild)pc).AddChild(page);
            document.Pages.Add(pc);
        }
    }
}

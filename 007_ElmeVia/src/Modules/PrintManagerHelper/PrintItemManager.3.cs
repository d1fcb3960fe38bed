/*
 * Builds one receipt page from a bill model and appends it to a fixed document for printing.
 * AutowMethod loads a XAML fixed-page template, with a separate template for recharge cards, and
 * sets its width. It then looks up named controls on the page and fills them from the bill model,
 * the front-office print settings and static session state. Each optional row is either filled
 * when its setting is on or has its panel collapsed when off. Item lists are bound as ItemsSource,
 * and their grids are collapsed when the list is empty. The page is added to the document only at
 * the end, so a successful call adds exactly one page.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Xps.Packaging;
using System.Windows.Documents;
using System.Windows;
using ElmeVia.Models.Model;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using System.Printing.IndexedProperties;

namespace ElmeVia.Modules.PrintManagerHelper
{
    public partial class PrintItemManager
    {
        /// <summary>
        /// Fills a template page in place and appends it to document.Pages, so the caller's
        /// document gains the page. Every named control is fetched with an `as` cast, so a name
        /// missing from the template gives null and that step is skipped. RoomDeskModel is read
        /// without a null check, so the caller must supply it.
        /// </summary>
        private void AutowMethod(ref FixedDocument document, STYPECLASS allTypes, BillsReceiptModel BillsReceiptModelDto)
        {
            // FixedPage1 is the default template, and only STYPECLASS.RechargeCard switches to
            // FixedPage2. Both templates must contain the control names used below for those rows
            // to be filled.
            Uri myFixedPagePath = new Uri("Files/FixedPages/FixedPage1.xaml", UriKind.Relative);
            if (allTypes == STYPECLASS.RechargeCard)
            {
                myFixedPagePath = new Uri("Files/FixedPages/FixedPage2.xaml", UriKind.Relative);
            }
            FixedPage myFixedPage = ImportUIElement(myFixedPagePath) as FixedPage;
            // If the template cannot be loaded or its root is not a FixedPage, the method returns
            // before touching document, and no page is added.
            if (myFixedPage == null)
            {
                return;
            }
            // The width comes from the shared PrintPageWidth value and is converted to the double
            // that WPF layout expects. The height is set separately further down.
            myFixedPage.Width = Convert.ToDouble(PrintPageWidth);

            TextBlock f_shop_title = ImportUIElement(myFixedPage, "f_shop_title") as TextBlock;
            if (f_shop_title != null)
            {
                // The store name is used as a prefix to the fixed title text only when a store is
                // attached and its name is non-empty. Otherwise the title is the fixed text alone.
                if (BillsReceiptModelDto.StoreModel != null && !string.IsNullOrEmpty(BillsReceiptModelDto.StoreModel.f_name))
                {
                    f_shop_title.Text = BillsReceiptModelDto.StoreModel.f_name + "消费单";
                }
                else
                {
                    f_shop_title.Text = "消费单";
                }
            }

            // The room row needs both a non-empty desk code and the i_xf_print_roomNo setting. The
            // code only ever sets this panel to Visible, so in every other case it keeps whatever
            // visibility the template gives it.
            if (!string.IsNullOrEmpty(BillsReceiptModelDto.RoomDeskModel.f_desk_code))
            {
                bool is_printRoomNo = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_roomNo);
                if (is_printRoomNo)
                {
                    WrapPanel f_roomNo_panel = ImportUIElement(myFixedPage, "f_roomNo_panel") as WrapPanel;
                    if (f_roomNo_panel != null)
                    {
                        f_roomNo_panel.Visibility = Visibility.Visible;
                        TextBlock f_roomNo = ImportUIElement(myFixedPage, "f_roomNo") as TextBlock;
                        if (f_roomNo != null)
                        {
                            f_roomNo.Text = BillsReceiptModelDto.RoomDeskModel.f_desk_code;
                        }
                    }
                }
            }

            // The hand-number row follows the same rule as the room row: a non-empty f_hand_no and
            // the i_xf_print_handNo setting. Its panel is only ever switched on here.
            if (!string.IsNullOrEmpty(BillsReceiptModelDto.RoomDeskModel.f_hand_no))
            {
                bool is_printHandNo = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_handNo);
                if (is_printHandNo)
                {
                    WrapPanel f_bill_hand_panel = ImportUIElement(myFixedPage, "f_bill_hand_panel") as WrapPanel;
                    if (f_bill_hand_panel != null)
                    {
                        f_bill_hand_panel.Visibility = Visibility.Visible;
                        TextBlock f_hand_no_tx = ImportUIElement(myFixedPage, "f_hand_no_tx") as TextBlock;
                        if (f_hand_no_tx != null)
                        {
                            f_hand_no_tx.Text = BillsReceiptModelDto.RoomDeskModel.f_hand_no;
                        }
                    }
                }
            }

            // From here on, each setting-driven row fills its TextBlock when the setting is on and
            // collapses its wrapping panel when it is off. A collapsed panel takes no space in the
            // layout, so the rows below move up.
            bool is_printBillNo = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_billNo);
            if (is_printBillNo)
            {
                TextBlock f_bill_id_code = ImportUIElement(myFixedPage, "f_bill_id_code") as TextBlock;
                if (f_bill_id_code != null)
                {
                    f_bill_id_code.Text = BillsReceiptModelDto.RoomDeskModel.f_bill_no;
                }
            }
            else
            {
                WrapPanel f_bill_id_panel = ImportUIElement(myFixedPage, "f_bill_id_panel") as WrapPanel;
                if (f_bill_id_panel != null)
                {
                    f_bill_id_panel.Visibility = Visibility.Collapsed;
                }
            }

            bool is_printOperator = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_operator);
            if (is_printOperator)
            {
                TextBlock f_printOperator = ImportUIElement(myFixedPage, "f_printOperator") as TextBlock;
                if (f_printOperator != null)
                {
                    // The logged-in user from PublicVariables takes priority. The operator name
                    // stored on the bill is used only when no current user is set.
                    if (PublicVariables.CurrentUser != null)
                    {
                        f_printOperator.Text = PublicVariables.CurrentUser.UserName;
                    }
                    else
                    {
                        f_printOperator.Text = BillsReceiptModelDto.RoomDeskModel.f_user_name;
                    }
                }
            }
            else
            {
                WrapPanel f_printOperator_panel = ImportUIElement(myFixedPage, "f_printOperator_panel") as WrapPanel;
                if (f_printOperator_panel != null)
                {
                    f_printOperator_panel.Visibility = Visibility.Collapsed;
                }
            }

            bool is_printTime = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_time);
            if (is_printTime)
            {
                TextBlock f_printer_time = ImportUIElement(myFixedPage, "f_printer_time") as TextBlock;
                if (f_printer_time != null)
                {
                    // The time is taken when the page is built, not when the bill was created. The
                    // format string puts the time straight after the day, with no separator
                    // between them.
                    f_printer_time.Text = DateTime.Now.ToString("yyyy-MM-ddHH:mm:ss");
                }
            }
            else
            {
                WrapPanel f_printer_time_panel = ImportUIElement(myFixedPage, "f_printer_time_panel") as WrapPanel;
                if (f_printer_time_panel != null)
                {
                    f_printer_time_panel.Visibility = Visibility.Collapsed;
                }
            }

            bool is_printRemarks = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_remarks);
            if (is_printRemarks)
            {
                // When the setting is on, the bill remarks go into the f_shop_tell1 control.
                // Turning the setting off collapses f_remarks_panel.
                TextBlock f_shop_tell1 = ImportUIElement(myFixedPage, "f_shop_tell1") as TextBlock;
                if (f_shop_tell1 != null)
                {
                    f_shop_tell1.Text = BillsReceiptModelDto.RoomDeskModel.f_remarks;
                }
            }
            else
            {
                WrapPanel f_remarks_panel = ImportUIElement(myFixedPage, "f_remarks_panel") as WrapPanel;
                if (f_remarks_panel != null)
                {
                    f_remarks_panel.Visibility = Visibility.Collapsed;
                }
            }

            // This time-price section is always collapsed on this page, whatever the bill
            // contains.
            StackPanel BillTimePriceItemPanel = ImportUIElement(myFixedPage, "BillTimePriceItemPanel") as StackPanel;
            BillTimePriceItemPanel.Visibility = Visibility.Collapsed;

            ListBox BillPayItemListB = ImportUIElement(myFixedPage, "BillPayItemListBox") as ListBox;
            if (BillPayItemListB != null)
            {
                // The payments list is bound without checking for null or empty, so its section
                // stays visible even when there are no payments.
                BillPayItemListB.ItemsSource = BillsReceiptModelDto.BillPayments;
            }

            Grid BillPackageItemPanel = ImportUIElement(myFixedPage, "BillPackageItemPanel") as Grid;
            ListBox BillPackageItemListB = ImportUIElement(myFixedPage, "BillPackageItemListBox") as ListBox;
            // A package section is bound only when the collection is non-null and has at least one
            // item. For example, a null list or Count() of 0 collapses BillPackageItemPanel
            // instead. The goods and server sections below follow the same rule.
            if (BillsReceiptModelDto.BillPackageOrderItems != null && BillsReceiptModelDto.BillPackageOrderItems.Count() > 0)
            {
                if (BillPackageItemListB != null)
                {
                    BillPackageItemListB.ItemsSource = BillsReceiptModelDto.BillPackageOrderItems;
                }
            }
            else if (BillPackageItemPanel != null)
            {
                BillPackageItemPanel.Visibility = Visibility.Collapsed;
            }

            Grid BillGoodsItemPanel = ImportUIElement(myFixedPage, "BillGoodsItemPanel") as Grid;
            ListBox BillGoodsItemListB = ImportUIElement(myFixedPage, "BillGoodsItemListBox") as ListBox;
            if (BillsReceiptModelDto.BillGoodsOrderItems != null && BillsReceiptModelDto.BillGoodsOrderItems.Count() > 0)
            {
                if (BillGoodsItemListB != null)
                {
                    BillGoodsItemListB.ItemsSource = BillsReceiptModelDto.BillGoodsOrderItems;
                }
            }
            else if (BillGoodsItemPanel != null)
            {
                BillGoodsItemPanel.Visibility = Visibility.Collapsed;
            }

            Grid BillServerItemPanel = ImportUIElement(myFixedPage, "BillServerItemPanel") as Grid;
            ListBox BillServerItemListB = ImportUIElement(myFixedPage, "BillServerItemListBox") as ListBox;
            if (BillsReceiptModelDto.BillServerOrderItems != null && BillsReceiptModelDto.BillServerOrderItems.Count() > 0)
            {
                if (BillServerItemListB != null)
                {
                    BillServerItemListB.ItemsSource = BillsReceiptModelDto.BillServerOrderItems;
                }
            }
            else if (BillServerItemPanel != null)
            {
                BillServerItemPanel.Visibility = Visibility.Collapsed;
            }

            // The money rows always print. The discount, give and round amounts carry a leading
            // minus sign as deductions, while the total, jianmian and paid amounts do not. Each
            // number is shown with its default ToString formatting after the currency sign.
            TextBlock f_succes_money_tx = ImportUIElement(myFixedPage, "f_succes_money_tx") as TextBlock;
            if (f_succes_money_tx != null)
            {
                f_succes_money_tx.Text = "￥" + BillsReceiptModelDto.f_all_money_sum.ToString();
            }
            TextBlock f_discount_money_tx = ImportUIElement(myFixedPage, "f_discount_money_tx") as TextBlock;
            if (f_discount_money_tx != null)
            {
                f_discount_money_tx.Text = "-￥" + BillsReceiptModelDto.f_discount_money.ToString();
            }
            TextBlock f_jianmian_money_tx = ImportUIElement(myFixedPage, "f_jianmian_money_tx") as TextBlock;
            if (f_jianmian_money_tx != null)
            {
                f_jianmian_money_tx.Text = "￥" + BillsReceiptModelDto.f_jianmian_money.ToString();
            }
            TextBlock f_give_money_tx = ImportUIElement(myFixedPage, "f_give_money_tx") as TextBlock;
            if (f_give_money_tx != null)
            {
                f_give_money_tx.Text = "-￥" + BillsReceiptModelDto.f_give_money.ToString();
            }
            TextBlock f_paid_money_tx = ImportUIElement(myFixedPage, "f_paid_money_tx") as TextBlock;
            if (f_paid_money_tx != null)
            {
                f_paid_money_tx.Text = "￥" + BillsReceiptModelDto.f_paid_money.ToString();
            }
            TextBlock f_round_money_tx = ImportUIElement(myFixedPage, "f_round_money_tx") as TextBlock;
            if (f_round_money_tx != null)
            {
                f_round_money_tx.Text = "-￥" + BillsReceiptModelDto.f_round_money.ToString();
            }

            // The member block appears only when the bill carries BillsInfoAndPaymentModel.
            // Otherwise the whole f_member_number_panel grid is collapsed in the else branch.
            if (BillsReceiptModelDto.BillsInfoAndPaymentModel != null)
            {
                // This explicit cast requires the object to be a mem_consumption at run time. An
                // object of any other type throws InvalidCastException.
                mem_consumption consumption = (mem_consumption)BillsReceiptModelDto.BillsInfoAndPaymentModel;

                TextBlock f_member_number_tx = ImportUIElement(myFixedPage, "f_member_number_tx") as TextBlock;
                if (f_member_number_tx != null)
                {
                    string memberCardNo = consumption.f_member_card_no;
                    // Masking applies only when the member setting value is the string "1" and the
                    // card number is non-empty.
                    string hideMemberNumber = MemberManagerParameterSetting.GetParamSettingValue(MemberManagerParameterSetting.i_enable_hide_member_number);
                    if (hideMemberNumber == "1" && !string.IsNullOrEmpty(memberCardNo))
                    {
                        // Only the first and last characters are kept around four asterisks. For
                        // example, "A12345" becomes "A****5", and a one-character number "A"
                        // becomes "A****A" because the first and last characters are the same.
                        memberCardNo = memberCardNo.FirstOrDefault() + "****" + memberCardNo.LastOrDefault();
                    }
                    // The member line reads name(card), for example "Li(A****5)". With masking
                    // off, the full card number appears inside the brackets.
                    f_member_number_tx.Text = consumption.f_member_name + "(" + memberCardNo + ")";
                }

                bool is_printJifen = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_jifen);
                if (is_printJifen)
                {
                    TextBlock f_bill_jifen_tx = ImportUIElement(myFixedPage, "f_bill_jifen_tx") as TextBlock;
                    if (f_bill_jifen_tx != null)
                    {
                        // A null f_jifen prints as "0" instead of an empty string. The
                        // total-points row below uses the same fallback.
                        f_bill_jifen_tx.Text = consumption.f_jifen?.ToString() ?? "0";
                    }
                }
                else
                {
                    WrapPanel f_bill_jifen_panel = ImportUIElement(myFixedPage, "f_bill_jifen_panel") as WrapPanel;
                    if (f_bill_jifen_panel != null)
                    {
                        f_bill_jifen_panel.Visibility = Visibility.Collapsed;
                    }
                }

                bool is_printTotaJifen = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totajifen);
                if (is_printTotaJifen)
                {
                    TextBlock f_bill_last_jifen_tx = ImportUIElement(myFixedPage, "f_bill_last_jifen_tx") as TextBlock;
                    if (f_bill_last_jifen_tx != null)
                    {
                        f_bill_last_jifen_tx.Text = consumption.f_sum_jifen?.ToString() ?? "0";
                    }
                }
                else
                {
                    WrapPanel f_member_jifen_panel = ImportUIElement(myFixedPage, "f_member_jifen_panel") as WrapPanel;
                    if (f_member_jifen_panel != null)
                    {
                        f_member_jifen_panel.Visibility = Visibility.Collapsed;
                    }
                }

                var f_bill_last_money = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_lastmoney);
                if (f_bill_last_money)
                {
                    TextBlock f_bill_last_money_tx = ImportUIElement(myFixedPage, "f_bill_last_money_tx") as TextBlock;
                    if (f_bill_last_money_tx != null)
                    {
                        var f_has = consumption.f_last_total_money;
                        var f_sum = consumption.f_total_money;
                        // Subtraction binds tighter than ??, so this evaluates (f_has - f_sum) ??
                        // 0. For example, 500 and 120 print "380". If either value is null the
                        // difference is null, and "0" is printed.
                        f_bill_last_money_tx.Text = (f_has - f_sum ?? 0).ToString();
                    }
                }
                else
                {
                    WrapPanel f_bill_last_money_panel = ImportUIElement(myFixedPage, "f_bill_last_money_panel") as WrapPanel;
                    if (f_bill_last_money_panel != null)
                    {
                        f_bill_last_money_panel.Visibility = Visibility.Collapsed;
                    }
                }

                var f_bill_total_money = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totalmoney);
                if (f_bill_total_money)
                {
                    TextBlock f_sum_consumer = ImportUIElement(myFixedPage, "f_sum_consumer") as TextBlock;
                    if (f_sum_consumer != null)
                    {
                        // The total-consumer row prints f_last_total_money as it is, with 0 when
                        // it is null. It does not subtract the current bill, unlike the row above.
                        f_sum_consumer.Text = (consumption.f_last_total_money ?? 0).ToString();
                    }
                }
                else
                {
                    WrapPanel f_sum_consumer_panel = ImportUIElement(myFixedPage, "f_sum_consumer_panel") as WrapPanel;
                    if (f_sum_consumer_panel != null)
                    {
                        f_sum_consumer_panel.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                Grid f_member_number_panel = ImportUIElement(myFixedPage, "f_member_number_panel") as Grid;
                if (f_member_number_panel != null)
                {
                    f_member_number_panel.Visibility = Visibility.Collapsed;
                }
            }

            // This row is read through GetParamSettingDefault rather than GetParamSetting. The
            // section also needs a non-empty MemRemainingModelList before its grid is made visible
            // and bound.
            bool is_printServerNumber = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_remaining_server, "");
            if (is_printServerNumber && BillsReceiptModelDto.MemRemainingModelList != null && BillsReceiptModelDto.MemRemainingModelList.Count() > 0)
            {
                Grid BillRemainItemGrid = ImportUIElement(myFixedPage, "BillRemainItemGrid") as Grid;
                if (BillRemainItemGrid != null)
                {
                    BillRemainItemGrid.Visibility = Visibility.Visible;
                    ListBox BillRemainItemListB = ImportUIElement(myFixedPage, "BillRemainItemListBox") as ListBox;
                    BillRemainItemListB.ItemsSource = BillsReceiptModelDto.MemRemainingModelList;
                }
            }

            // Both store panels are fetched once before the branch, because either path may need
            // to collapse them.
            WrapPanel f_shop_tell_panel = ImportUIElement(myFixedPage, "f_shop_tell_panel") as WrapPanel;
            WrapPanel f_shop_address_panel = ImportUIElement(myFixedPage, "f_shop_address_panel") as WrapPanel;
            if (BillsReceiptModelDto.StoreModel != null)
            {
                bool is_printAdress = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_adress);
                // The address row needs a non-empty address and the i_xf_print_adress setting.
                // Failing either check collapses f_shop_address_panel. The telephone row below
                // uses the same rule with f_outlets_contacttel and i_xf_print_tel.
                if (!string.IsNullOrEmpty(BillsReceiptModelDto.StoreModel.f_outlets_address) && is_printAdress)
                {
                    TextBlock f_shop_address = ImportUIElement(myFixedPage, "f_shop_address") as TextBlock;
                    if (f_shop_address != null)
                    {
                        f_shop_address.Text = BillsReceiptModelDto.StoreModel.f_outlets_address;
                    }
                }
                else
                {
                    f_shop_address_panel.Visibility = Visibility.Collapsed;
                }

                bool is_printTel = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_tel);
                if (!string.IsNullOrEmpty(BillsReceiptModelDto.StoreModel.f_outlets_contacttel) && is_printTel)
                {
                    TextBlock f_shop_tell = ImportUIElement(myFixedPage, "f_shop_tell") as TextBlock;
                    if (f_shop_tell != null)
                    {
                        f_shop_tell.Text = BillsReceiptModelDto.StoreModel.f_outlets_contacttel;
                    }
                }
                else
                {
                    f_shop_tell_panel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // With no store attached, both store rows are collapsed, and each panel is
                // null-checked before use.
                if (f_shop_tell_panel != null)
                {
                    f_shop_tell_panel.Visibility = Visibility.Collapsed;
                }
                if (f_shop_address_panel != null)
                {
                    f_shop_address_panel.Visibility = Visibility.Collapsed;
                }
            }

            // The QR image is shared static state on FrontOfficeParameterSetting, so it is the
            // same for every receipt. When it is null the image keeps the template's visibility.
            if (FrontOfficeParameterSetting.CurrentBillsORCodeImage != null)
            {
                Image f_qRCode_Img = ImportUIElement(myFixedPage, "f_qRCode_Img") as Image;
                if (f_qRCode_Img != null)
                {
                    f_qRCode_Img.Visibility = Visibility.Visible;
                    f_qRCode_Img.Source = FrontOfficeParameterSetting.CurrentBillsORCodeImage;
                }
            }

            // The height is fixed at this constant after all content is filled and before the page
            // is wrapped. The width was set earlier from PrintPageWidth.
            myFixedPage.Height = 5000d;

            // The agreement block is shown only when BillsProtocolModel is present. It must be a
            // GarviTro.mem_protocol_bill for these casts to succeed.
            if (BillsReceiptModelDto.BillsProtocolModel != null)
            {
                Grid f_xy_money_panel = ImportUIElement(myFixedPage, "f_xy_money_panel") as Grid;
                if (f_xy_money_panel != null)
                {
                    f_xy_money_panel.Visibility = Visibility.Visible;
                }
                TextBlock f_xy_name_tx = ImportUIElement(myFixedPage, "f_xy_name_tx") as TextBlock;
                if (f_xy_name_tx != null)
                {
                    f_xy_name_tx.Text = ((GarviTro.mem_protocol_bill)BillsReceiptModelDto.BillsProtocolModel).f_xy_name;
                }
                TextBlock f_xy_money_tx = ImportUIElement(myFixedPage, "f_xy_money_tx") as TextBlock;
                if (f_xy_money_tx != null)
                {
                    // The amount is read through Nullable.Value, so f_xy_money must have a value
                    // here. A null amount throws InvalidOperationException.
                    f_xy_money_tx.Text = ((GarviTro.mem_protocol_bill)BillsReceiptModelDto.BillsProtocolModel).f_xy_money.Value.ToString();
                }
            }

            // Wrapping the filled page in a PageContent is how a FixedDocument holds pages. Adding
            // it last means every earlier step has already run on the page that is printed.
            PageContent pageContent = new PageContent();
            pageContent.Child = myFixedPage;
            document.Pages.Add(pageContent);
        }
    }
}

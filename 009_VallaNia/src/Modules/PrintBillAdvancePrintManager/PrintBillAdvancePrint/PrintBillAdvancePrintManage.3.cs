/*
 * Fills one print page from a fixed-page template with the data of a bill object and attaches that
 * page to a FixedDocument. The print type picks the template. CompanyPrintHand then works through
 * a long series of named elements on the page: title, info panels, amount rows, item lists,
 * totals, group rows, guest notes, an image, member data and a remark. Each element is fetched
 * with FindElement and is only touched when the lookup finds it with the expected type. Most
 * sections are shown, filled or collapsed according to print options and whether the bill's value
 * is empty. Nothing reaches the document until the page is complete, so a template that fails to
 * load leaves the document as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using BillCheckPrintModel = VallaNia.Models.Model.BillCheckPrintModel;
using EPrintType = VallaNia.Models.Model.EnumManager.EPrintType;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
    public partial class PrintBillAdvancePrintManage
    {
        /// <summary>
        /// Builds and attaches one page for printItem. printItem is cast directly to
        /// BillCheckPrintModel for the payment flag and the three item lists. Any other type
        /// therefore throws InvalidCastException there, and a null item fails when the flag is
        /// read. isHuizong only appends extra text to the title.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CompanyPrintHand(ref FixedDocument fDocument, EPrintType eType, object printItem, int iPageNumer, bool isHuizong)
        {
            // The template is named by a relative URI. Report_80 swaps in a second template, and
            // every other print type keeps the first one.
            Uri templateUri = new Uri((string)hiwWiO6GCcKP5qkkhvX(6316), UriKind.Relative);
            if (eType == EPrintType.Report_80)
            {
                templateUri = new Uri((string)hiwWiO6GCcKP5qkkhvX(6512), UriKind.Relative);
            }
            // The loaded object is tested with as. A template that does not load as a FixedPage
            // makes the method return before fDocument is touched.
            FixedPage fixedPage = fVYyMr61LRnBan5Iwsp(templateUri) as FixedPage;
            if (fixedPage == null)
            {
                return;
            }
            // GetPrintThickNess is called with wyMch65Bw and 0. Its result is passed with the page
            // to osglA66exbCpcTtPXux before any element is filled.
            osglA66exbCpcTtPXux(fixedPage, VallaNia.Common.PublicInfoManager.GetPrintThickNess(wyMch65Bw, 0));

            // Title order: the bill title when it has text, otherwise a value taken from the first
            // company record. When neither is available, the template's own title text stays.
            TextBlock titleBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(532)) as TextBlock;
            if (titleBlock != null)
            {
                if (!IsNullOrEmptyText(GetBillTitle(printItem)))
                {
                    // Both options are read first because together they decide where the suffix
                    // goes. Both on: the suffix gets its own block and the title is left plain.
                    // Only the first on: the suffix is appended to the title. First off: no suffix
                    // at all, whatever the second option says.
                    bool showTitleSuffix = IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(3896), hiwWiO6GCcKP5qkkhvX(1080));
                    bool suffixOnOwnLine = IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(3952), hiwWiO6GCcKP5qkkhvX(1080));
                    SetText(titleBlock, GetBillTitle(printItem));
                    if (showTitleSuffix && suffixOnOwnLine)
                    {
                        // If the template has no separate suffix block, the suffix is dropped
                        // rather than appended to the title.
                        TextBlock titleSuffixBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4022)) as TextBlock;
                        if (titleSuffixBlock != null)
                        {
                            SetText(titleSuffixBlock, hiwWiO6GCcKP5qkkhvX(4060));
                            SetVisibility(titleSuffixBlock, Visibility.Visible);
                        }
                    }
                    else if (showTitleSuffix)
                    {
                        SetText(titleBlock, ConcatText(GetBillTitle(printItem), hiwWiO6GCcKP5qkkhvX(4060)));
                    }
                }
                else
                {
                    // Fallback when the bill title is empty. Only the first record returned by
                    // getGsxxLBList is used, and an empty list leaves the template title
                    // unchanged.
                    sys_comp_info compInfo = Enumerable.FirstOrDefault<sys_comp_info>((IEnumerable<sys_comp_info>)((CompanyManager)a61dI30sup187hw6ySQ()).getGsxxLBList());
                    if (compInfo != null)
                    {
                        SetText(titleBlock, rO5Be30tHMZ4Cy7sthm(compInfo));
                    }
                }
            }
            // This runs after the title is settled, so the extra text lands last. For example, a
            // title T with an appended suffix S becomes T, then S, then this text.
            if (isHuizong)
            {
                SetText(titleBlock, ConcatText(GetText(titleBlock), hiwWiO6GCcKP5qkkhvX(1594)));
            }

            // This info panel is only ever made visible here, never collapsed. When the value is
            // empty or the option is off, the panel keeps whatever visibility the template gives
            // it.
            if (!IsNullOrEmptyText(DNbWoA0HxbXn7jxPKEn(printItem)) && IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4070), hiwWiO6GCcKP5qkkhvX(1080)))
            {
                WrapPanel firstInfoPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(594)) as WrapPanel;
                if (firstInfoPanel != null)
                {
                    SetVisibility(firstInfoPanel, Visibility.Visible);
                    TextBlock firstInfoBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(618)) as TextBlock;
                    if (firstInfoBlock != null)
                    {
                        SetText(firstInfoBlock, DNbWoA0HxbXn7jxPKEn(printItem));
                    }
                }
            }

            // Unlike the info panels, the booker text is written whenever its block exists. The
            // option only decides whether the whole panel is collapsed.
            WrapPanel bookerPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4474)) as WrapPanel;
            if (bookerPanel != null)
            {
                bool showBooker = IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4504), hiwWiO6GCcKP5qkkhvX(1080));
                TextBlock bookerBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4548)) as TextBlock;
                if (bookerBlock != null)
                {
                    SetText(bookerBlock, BmRDGg0RqWQt4ahVJGi(printItem));
                }
                if (!showBooker)
                {
                    SetVisibility(bookerPanel, Visibility.Collapsed);
                }
            }

            // Same show-only rule as the first info panel: a non-empty value and an enabled option
            // are both required.
            if (!IsNullOrEmptyText(Nxhwv20wltBSaxP28jD(printItem)) && IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4118), hiwWiO6GCcKP5qkkhvX(1080)))
            {
                WrapPanel secondInfoPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(692)) as WrapPanel;
                if (secondInfoPanel != null)
                {
                    SetVisibility(secondInfoPanel, Visibility.Visible);
                    TextBlock secondInfoBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(644)) as TextBlock;
                    if (secondInfoBlock != null)
                    {
                        SetText(secondInfoBlock, Nxhwv20wltBSaxP28jD(printItem));
                    }
                }
            }

            // Same show-only rule again, for the third info panel.
            if (!IsNullOrEmptyText(MVm2Fo078y60F01bRLF(printItem)) && IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4162), hiwWiO6GCcKP5qkkhvX(1080)))
            {
                WrapPanel thirdInfoPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4210)) as WrapPanel;
                if (thirdInfoPanel != null)
                {
                    SetVisibility(thirdInfoPanel, Visibility.Visible);
                    TextBlock thirdInfoBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(666)) as TextBlock;
                    if (thirdInfoBlock != null)
                    {
                        SetText(thirdInfoBlock, MVm2Fo078y60F01bRLF(printItem));
                    }
                }
            }

            // A lifted comparison on int? is false for null, so a null or non-positive room key
            // falls through to the hand key. Example: room null and hand 3 gives true; room 0 and
            // hand null gives false.
            bool hasRoomOrHand = false;
            if (orJVQq0feOYf92LcHMU(printItem) != null)
            {
                int? roomPk = ((bill_order_data)GetOrderData(printItem)).i_room_pk;
                hasRoomOrHand = roomPk > 0;
                if (!hasRoomOrHand)
                {
                    int? handPk = ((bill_order_data)GetOrderData(printItem)).i_hand_pk;
                    hasRoomOrHand = handPk > 0;
                }
            }
            if (hasRoomOrHand && IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4234), hiwWiO6GCcKP5qkkhvX(1080)))
            {
                WrapPanel roomPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4290)) as WrapPanel;
                if (roomPanel != null)
                {
                    SetVisibility(roomPanel, Visibility.Visible);
                    TextBlock roomBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4324)) as TextBlock;
                    // If the panel exists but its text block does not, the panel is collapsed
                    // again rather than shown empty.
                    if (roomBlock != null)
                    {
                        SetText(roomBlock, orJVQq0feOYf92LcHMU(printItem));
                    }
                    else
                    {
                        SetVisibility(roomPanel, Visibility.Collapsed);
                    }
                }
            }

            WrapPanel fourthInfoPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4360)) as WrapPanel;
            if (fourthInfoPanel != null)
            {
                bool showFourthInfo = IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4390), hiwWiO6GCcKP5qkkhvX(1080));
                // The panel is shown only when the value is non-null and the option is on. In
                // every other case it is left as the template has it.
                if (MFaXH40xrJYk1xBlHT7(printItem) != null && showFourthInfo)
                {
                    SetVisibility(fourthInfoPanel, Visibility.Visible);
                    TextBlock fourthInfoBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4442)) as TextBlock;
                    if (fourthInfoBlock != null)
                    {
                        SetText(fourthInfoBlock, MFaXH40xrJYk1xBlHT7(printItem));
                    }
                }
            }

            // Guest text and guest detail are written whenever their blocks exist, with no option
            // check.
            TextBlock guestBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(570)) as TextBlock;
            if (guestBlock != null)
            {
                SetText(guestBlock, B0b3vX02d6yjAIOY7Ll(printItem));
            }
            TextBlock guestDetailBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(1676)) as TextBlock;
            if (guestDetailBlock != null)
            {
                SetText(guestDetailBlock, L40uw80qEVBl2MpT79s(printItem));
            }
            TextBlock orderFirstBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4632)) as TextBlock;
            if (orderFirstBlock != null)
            {
                // Order fields fall back to an empty string when there is no order data, so the
                // template text is cleared even then.
                SetText(orderFirstBlock, GetOrderData(printItem) != null ? KWJbby0I6aioBdbwGML(GetOrderData(printItem)) : "");
            }
            TextBlock printDateBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(1700)) as TextBlock;
            if (printDateBlock != null)
            {
                // The value from E0i8uJ0zrV3pNgMF89R is rendered with the format given by
                // hiwWiO6GCcKP5qkkhvX(1718).
                SetText(printDateBlock, E0i8uJ0zrV3pNgMF89R().ToString((string)hiwWiO6GCcKP5qkkhvX(1718)));
            }
            TextBlock orderSecondBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(732)) as TextBlock;
            if (orderSecondBlock != null)
            {
                SetText(orderSecondBlock, GetOrderData(printItem) != null ? LsN6WUsQQcYppBeRlD7(GetOrderData(printItem)) : "");
            }

            StackPanel paymentPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4678)) as StackPanel;
            // When CheckoutTypeNowPayment is set, the whole payment panel is collapsed and none of
            // the six amount rows is filled or hidden on its own.
            if (((BillCheckPrintModel)printItem).CheckoutTypeNowPayment)
            {
                SetVisibility(paymentPanel, Visibility.Collapsed);
            }
            else
            {
                // Every amount row follows one pattern and needs both its panel and its text
                // block. With the option on, the amount is formatted with the shared number
                // format; with it off, the row is collapsed. If either element is missing, the row
                // is left untouched.
                WrapPanel amountPanel1 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4712)) as WrapPanel;
                TextBlock amountBlock1 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4738)) as TextBlock;
                if (amountBlock1 != null && amountPanel1 != null)
                {
                    if (IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4766), hiwWiO6GCcKP5qkkhvX(1080)))
                    {
                        SetText(amountBlock1, j20puN0iZ66XWbPQKrw(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                    }
                    else
                    {
                        SetVisibility(amountPanel1, Visibility.Collapsed);
                    }
                }

                TextBlock amountBlock2 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4820)) as TextBlock;
                WrapPanel amountPanel2 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4848)) as WrapPanel;
                if (amountBlock2 != null && amountPanel2 != null)
                {
                    if (IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4874), hiwWiO6GCcKP5qkkhvX(1080)))
                    {
                        SetText(amountBlock2, eIXd310lnEC2TNtYmPC(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                    }
                    else
                    {
                        SetVisibility(amountPanel2, Visibility.Collapsed);
                    }
                }

                TextBlock amountBlock3 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4926)) as TextBlock;
                WrapPanel amountPanel3 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(4952)) as WrapPanel;
                if (amountBlock3 != null && amountPanel3 != null)
                {
                    if (IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(4976), hiwWiO6GCcKP5qkkhvX(1080)))
                    {
                        SetText(amountBlock3, eV3wZN0vjnOH8iWR2XL(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                    }
                    else
                    {
                        SetVisibility(amountPanel3, Visibility.Collapsed);
                    }
                }

                TextBlock amountBlock4 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5034)) as TextBlock;
                WrapPanel amountPanel4 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5058)) as WrapPanel;
                if (amountBlock4 != null && amountPanel4 != null)
                {
                    if (IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(5080), hiwWiO6GCcKP5qkkhvX(1080)))
                    {
                        SetText(amountBlock4, P1muGqsVKjvE15O9k6Z(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                    }
                    else
                    {
                        SetVisibility(amountPanel4, Visibility.Collapsed);
                    }
                }

                TextBlock amountBlock5 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5126)) as TextBlock;
                WrapPanel amountPanel5 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5150)) as WrapPanel;
                if (amountBlock5 != null && amountPanel5 != null)
                {
                    if (IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(5172), hiwWiO6GCcKP5qkkhvX(1080)))
                    {
                        SetText(amountBlock5, a7BU4N0Bjt9vnbKXXoa(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                    }
                    else
                    {
                        SetVisibility(amountPanel5, Visibility.Collapsed);
                    }
                }

                TextBlock amountBlock6 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5218)) as TextBlock;
                WrapPanel amountPanel6 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5244)) as WrapPanel;
                if (amountBlock6 != null && amountPanel6 != null)
                {
                    if (IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(5268), hiwWiO6GCcKP5qkkhvX(1080)))
                    {
                        SetText(amountBlock6, PZRiUf0oOMwl9ZbSZNV(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                    }
                    else
                    {
                        SetVisibility(amountPanel6, Visibility.Collapsed);
                    }
                }
            }

            Grid packageGrid = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6708)) as Grid;
            ListBox packageList = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6742)) as ListBox;
            // A null list and a list for which cwDdILsC9HKn1WdFTkm gives zero are handled alike:
            // the section grid is collapsed. Otherwise the list is handed with its ListBox to
            // QiJdya0PDYaeq67pIFQ. A missing ListBox leaves the section visible but unfilled.
            if (((BillCheckPrintModel)printItem).BillPackageInfoList == null || cwDdILsC9HKn1WdFTkm(((BillCheckPrintModel)printItem).BillPackageInfoList) == 0)
            {
                if (packageGrid != null)
                {
                    SetVisibility(packageGrid, Visibility.Collapsed);
                }
            }
            else if (packageList != null)
            {
                QiJdya0PDYaeq67pIFQ(packageList, ((BillCheckPrintModel)printItem).BillPackageInfoList);
            }

            // Same rule as the package section, applied to the goods list.
            Grid goodsGrid = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6784)) as Grid;
            ListBox goodsList = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(1760)) as ListBox;
            if (((BillCheckPrintModel)printItem).BillGoodsInfoList == null || cwDdILsC9HKn1WdFTkm(((BillCheckPrintModel)printItem).BillGoodsInfoList) == 0)
            {
                if (goodsGrid != null)
                {
                    SetVisibility(goodsGrid, Visibility.Collapsed);
                }
            }
            else if (goodsList != null)
            {
                QiJdya0PDYaeq67pIFQ(goodsList, ((BillCheckPrintModel)printItem).BillGoodsInfoList);
            }

            // Same rule again, applied to the serves list.
            Grid servesGrid = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6814)) as Grid;
            ListBox servesList = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6846)) as ListBox;
            if (((BillCheckPrintModel)printItem).BillServesInfoList == null || cwDdILsC9HKn1WdFTkm(((BillCheckPrintModel)printItem).BillServesInfoList) == 0)
            {
                if (servesGrid != null)
                {
                    SetVisibility(servesGrid, Visibility.Collapsed);
                }
            }
            else if (servesList != null)
            {
                QiJdya0PDYaeq67pIFQ(servesList, ((BillCheckPrintModel)printItem).BillServesInfoList);
            }

            // The six total blocks alternate between two prefixes. Blocks one, three and five use
            // the text from hiwWiO6GCcKP5qkkhvX(6916), and two, four and six use the one from
            // 5416. Their values use the default ToString, not the shared number format.
            TextBlock totalBlock1 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6884)) as TextBlock;
            if (totalBlock1 != null)
            {
                SetText(totalBlock1, ConcatText(hiwWiO6GCcKP5qkkhvX(6916), QPxBIMs6Dyq3ZpkpXQ5(printItem).ToString()));
            }
            TextBlock totalBlock2 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6926)) as TextBlock;
            if (totalBlock2 != null)
            {
                SetText(totalBlock2, ConcatText(hiwWiO6GCcKP5qkkhvX(5416), A9B5wHs08rBlpDeC793(printItem).ToString()));
            }

            // The block is hidden only when uD3APF0g5gBF4hoLrg1 returns false and
            // m8MpNisspoMWKHEheGH accepts the setting value. Visibility.Hidden keeps the block's
            // layout space, unlike the Collapsed used elsewhere, so neighbouring elements do not
            // shift.
            bool hideSettingOff = uD3APF0g5gBF4hoLrg1(hiwWiO6GCcKP5qkkhvX(2444), hiwWiO6GCcKP5qkkhvX(1080));
            string settingValue = (string)nd4B3q0bXq90x36F0ZO(hiwWiO6GCcKP5qkkhvX(2488), hiwWiO6GCcKP5qkkhvX(1080));
            if (!hideSettingOff && m8MpNisspoMWKHEheGH(settingValue, hiwWiO6GCcKP5qkkhvX(2606)))
            {
                TextBlock hiddenBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6956)) as TextBlock;
                if (hiddenBlock != null)
                {
                    SetVisibility(hiddenBlock, Visibility.Hidden);
                }
            }

            TextBlock totalBlock3 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6976)) as TextBlock;
            if (totalBlock3 != null)
            {
                SetText(totalBlock3, ConcatText(hiwWiO6GCcKP5qkkhvX(6916), tFVNFjst8kdUvFCXCG7(printItem).ToString()));
            }
            TextBlock totalBlock4 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7010)) as TextBlock;
            if (totalBlock4 != null)
            {
                SetText(totalBlock4, ConcatText(hiwWiO6GCcKP5qkkhvX(5416), KCXki7sOPhTplbYVQYR(printItem).ToString()));
            }
            TextBlock totalBlock5 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7042)) as TextBlock;
            if (totalBlock5 != null)
            {
                SetText(totalBlock5, ConcatText(hiwWiO6GCcKP5qkkhvX(6916), MKkp7NscWhMX9m2aqHj(printItem).ToString()));
            }
            TextBlock totalBlock6 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7078)) as TextBlock;
            if (totalBlock6 != null)
            {
                SetText(totalBlock6, ConcatText(hiwWiO6GCcKP5qkkhvX(5416), AJiAG5sJ9iIWswdwLBR(printItem).ToString()));
            }
            // The prefix block gets the same text that the even-numbered totals use as their
            // prefix.
            TextBlock prefixBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5380)) as TextBlock;
            if (prefixBlock != null)
            {
                SetText(prefixBlock, hiwWiO6GCcKP5qkkhvX(5416));
            }
            // The value blocks use the shared number format from hiwWiO6GCcKP5qkkhvX(894), the
            // same one the amount rows use.
            TextBlock valueBlock1 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5426)) as TextBlock;
            if (valueBlock1 != null)
            {
                SetText(valueBlock1, Cixdfi0rhVjbdLoLP1J(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
            }
            TextBlock valueBlock2 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5452)) as TextBlock;
            if (valueBlock2 != null)
            {
                SetText(valueBlock2, hiwWiO6GCcKP5qkkhvX(894));
                SetText(valueBlock2, ekAXqS0U8nnDqvfw2LE(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
            }
            TextBlock labelBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5474)) as TextBlock;
            if (labelBlock != null)
            {
                SetText(labelBlock, hiwWiO6GCcKP5qkkhvX(5508));
            }
            TextBlock valueBlock3 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5518)) as TextBlock;
            if (valueBlock3 != null)
            {
                SetText(valueBlock3, hiwWiO6GCcKP5qkkhvX(894));
                SetText(valueBlock3, eToM2p0dKG2sciUvh27(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
            }
            // This panel and the next one are collapsed on every call, with no option or value
            // check.
            WrapPanel hiddenPanel1 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5542)) as WrapPanel;
            if (hiddenPanel1 != null)
            {
                SetVisibility(hiddenPanel1, Visibility.Collapsed);
            }
            TextBlock valueBlock4 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7112)) as TextBlock;
            if (valueBlock4 != null)
            {
                SetText(valueBlock4, YlRsBdswuhCm0WPEqXm(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
            }
            WrapPanel hiddenPanel2 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5562)) as WrapPanel;
            if (hiddenPanel2 != null)
            {
                SetVisibility(hiddenPanel2, Visibility.Collapsed);
            }
            TextBlock valueBlock5 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7134)) as TextBlock;
            if (valueBlock5 != null)
            {
                SetText(valueBlock5, wZsytFsjqRqKbGgQFSr(printItem).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
            }

            // The group section depends on re1ugU0ZGr50VAZQd9Y returning non-null. A null
            // collapses the whole group grid, and none of its rows is touched.
            if (re1ugU0ZGr50VAZQd9Y(printItem) == null)
            {
                Grid groupGrid = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5612)) as Grid;
                if (groupGrid != null)
                {
                    SetVisibility(groupGrid, Visibility.Collapsed);
                }
            }
            else
            {
                TextBlock groupNameBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5630)) as TextBlock;
                if (groupNameBlock != null)
                {
                    SetText(groupNameBlock, HhYyk004EESrRI36sBM(re1ugU0ZGr50VAZQd9Y(printItem)));
                }

                // The first four group rows are gated by uD3APF0g5gBF4hoLrg1, and the last two by
                // IsPrintOptionEnabled. In each case an off option collapses the row. An on option
                // fills the row's text block and leaves the row's visibility as the template sets
                // it.
                if (!uD3APF0g5gBF4hoLrg1(hiwWiO6GCcKP5qkkhvX(5654), hiwWiO6GCcKP5qkkhvX(1080)))
                {
                    WrapPanel groupPanel1 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5696)) as WrapPanel;
                    if (groupPanel1 != null)
                    {
                        SetVisibility(groupPanel1, Visibility.Collapsed);
                    }
                }
                else
                {
                    TextBlock groupBlock1 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5714)) as TextBlock;
                    if (groupBlock1 != null)
                    {
                        SetText(groupBlock1, LdWui50EoxKsZ1vYQpU(re1ugU0ZGr50VAZQd9Y(printItem)));
                    }
                }

                if (!uD3APF0g5gBF4hoLrg1(hiwWiO6GCcKP5qkkhvX(5734), hiwWiO6GCcKP5qkkhvX(1080)))
                {
                    WrapPanel groupPanel2 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5784)) as WrapPanel;
                    if (groupPanel2 != null)
                    {
                        SetVisibility(groupPanel2, Visibility.Collapsed);
                    }
                }
                else
                {
                    TextBlock groupBlock2 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5812)) as TextBlock;
                    if (groupBlock2 != null)
                    {
                        SetText(groupBlock2, Ed1GoE03i4svfirZQCW(re1ugU0ZGr50VAZQd9Y(printItem)));
                    }
                }

                if (!uD3APF0g5gBF4hoLrg1(hiwWiO6GCcKP5qkkhvX(5842), hiwWiO6GCcKP5qkkhvX(1080)))
                {
                    WrapPanel groupPanel3 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5892)) as WrapPanel;
                    if (groupPanel3 != null)
                    {
                        SetVisibility(groupPanel3, Visibility.Collapsed);
                    }
                }
                else
                {
                    TextBlock groupBlock3 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5918)) as TextBlock;
                    if (groupBlock3 != null)
                    {
                        // Numeric group values go through the shared number format; text values
                        // are set as they are.
                        SetText(groupBlock3, dfSuap09EG8k93ETY7i(re1ugU0ZGr50VAZQd9Y(printItem)).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                    }
                }

                if (!uD3APF0g5gBF4hoLrg1(hiwWiO6GCcKP5qkkhvX(5946), hiwWiO6GCcKP5qkkhvX(1080)))
                {
                    WrapPanel groupPanel4 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(5998)) as WrapPanel;
                    if (groupPanel4 != null)
                    {
                        SetVisibility(groupPanel4, Visibility.Collapsed);
                    }
                }
                else
                {
                    TextBlock groupBlock4 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(1822)) as TextBlock;
                    if (groupBlock4 != null)
                    {
                        SetText(groupBlock4, RLsYiM0nYH6gUfNtAg5(re1ugU0ZGr50VAZQd9Y(printItem)).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                    }
                }

                if (!IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(7160), hiwWiO6GCcKP5qkkhvX(1080)))
                {
                    WrapPanel groupPanel5 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7212)) as WrapPanel;
                    if (groupPanel5 != null)
                    {
                        SetVisibility(groupPanel5, Visibility.Collapsed);
                    }
                }
                else
                {
                    TextBlock groupBlock5 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7234)) as TextBlock;
                    if (groupBlock5 != null)
                    {
                        SetText(groupBlock5, xM4VZUs7Uhq473XpDM1(re1ugU0ZGr50VAZQd9Y(printItem)));
                    }
                }

                if (!IsPrintOptionEnabled(hiwWiO6GCcKP5qkkhvX(7258), hiwWiO6GCcKP5qkkhvX(1080)))
                {
                    WrapPanel groupPanel6 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7318)) as WrapPanel;
                    if (groupPanel6 != null)
                    {
                        SetVisibility(groupPanel6, Visibility.Collapsed);
                    }
                }
                else
                {
                    // The two label texts are fixed values, and they are only written when this
                    // row is enabled.
                    TextBlock groupLabelBlock1 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7348)) as TextBlock;
                    if (groupLabelBlock1 != null)
                    {
                        SetText(groupLabelBlock1, hiwWiO6GCcKP5qkkhvX(7368));
                    }
                    TextBlock groupLabelBlock2 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7376)) as TextBlock;
                    if (groupLabelBlock2 != null)
                    {
                        SetText(groupLabelBlock2, hiwWiO6GCcKP5qkkhvX(7396));
                    }
                    TextBlock groupBlock6 = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(7406)) as TextBlock;
                    if (groupBlock6 != null)
                    {
                        // When FVvn67sfvnxnRKlopiH matches the group value against the constant, a
                        // replacement text is printed instead of the raw value.
                        if (FVvn67sfvnxnRKlopiH(j135e5skYsUq4aS0fhv(re1ugU0ZGr50VAZQd9Y(printItem)), hiwWiO6GCcKP5qkkhvX(7438)))
                        {
                            SetText(groupBlock6, hiwWiO6GCcKP5qkkhvX(7446));
                        }
                        else
                        {
                            SetText(groupBlock6, j135e5skYsUq4aS0fhv(re1ugU0ZGr50VAZQd9Y(printItem)));
                        }
                    }
                }
            }

            // The guest head and tail rows each collapse when their text is empty or their option
            // is off. Only with text present and the option on is the text written.
            WrapPanel guestHeadPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(986)) as WrapPanel;
            WrapPanel guestTailPanel = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(1010)) as WrapPanel;
            if (guestHeadPanel != null)
            {
                if (IsNullOrEmptyText(L2TtW30aNcU1MkkAhyp(printItem)))
                {
                    SetVisibility(guestHeadPanel, Visibility.Collapsed);
                }
                else if (!uD3APF0g5gBF4hoLrg1(hiwWiO6GCcKP5qkkhvX(1114), hiwWiO6GCcKP5qkkhvX(1080)))
                {
                    SetVisibility(guestHeadPanel, Visibility.Collapsed);
                }
                else
                {
                    TextBlock guestHeadBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(1160)) as TextBlock;
                    if (guestHeadBlock != null)
                    {
                        SetText(guestHeadBlock, L2TtW30aNcU1MkkAhyp(printItem));
                    }
                }
            }
            if (guestTailPanel != null)
            {
                if (IsNullOrEmptyText(cGqR1Y0TrnVrfJgESA5(printItem)))
                {
                    SetVisibility(guestTailPanel, Visibility.Collapsed);
                }
                else if (!uD3APF0g5gBF4hoLrg1(hiwWiO6GCcKP5qkkhvX(1032), hiwWiO6GCcKP5qkkhvX(1080)))
                {
                    SetVisibility(guestTailPanel, Visibility.Collapsed);
                }
                else
                {
                    TextBlock guestTailBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(1090)) as TextBlock;
                    if (guestTailBlock != null)
                    {
                        SetText(guestTailBlock, cGqR1Y0TrnVrfJgESA5(printItem));
                    }
                }
            }

            // This setting is read with RHgZeAmnC as its second argument, unlike the others. Any
            // non-null value, an empty string included, makes the image visible. The value is then
            // passed through vWfK8e0MNdi26Zt8xtw to df6LhX0AF5JpFTMbm9W.
            string imageValue = (string)nd4B3q0bXq90x36F0ZO(hiwWiO6GCcKP5qkkhvX(2994), RHgZeAmnC);
            if (imageValue != null)
            {
                Image image = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6172)) as Image;
                if (image != null)
                {
                    SetVisibility(image, Visibility.Visible);
                    df6LhX0AF5JpFTMbm9W(image, vWfK8e0MNdi26Zt8xtw(imageValue));
                }
            }

            // Called on the page after all sections above are filled and before the member section
            // and remark.
            VwJJC30YloOi58tsExs(fixedPage, 5000d);

            // The member grid is only ever made visible here. Without member data it keeps its
            // template visibility.
            if (h1oMyX0yoapwYFKY8ov(printItem) != null)
            {
                Grid memberGrid = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6204)) as Grid;
                if (memberGrid != null)
                {
                    SetVisibility(memberGrid, Visibility.Visible);
                }
                TextBlock memberBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6220)) as TextBlock;
                if (memberBlock != null)
                {
                    SetText(memberBlock, Lvyp8S0WZ7GUQZvytqa(h1oMyX0yoapwYFKY8ov(printItem)));
                }
                TextBlock memberValueBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6256)) as TextBlock;
                if (memberValueBlock != null)
                {
                    SetText(memberValueBlock, Q30inH0GNbxCYoBaXsa(h1oMyX0yoapwYFKY8ov(printItem)).ToString((string)hiwWiO6GCcKP5qkkhvX(894)));
                }
            }

            TextBlock remarkBlock = FindElement(fixedPage, hiwWiO6GCcKP5qkkhvX(6292)) as TextBlock;
            // The remark is written only when its block exists and the text is non-empty. Every
            // other case goes to the collapse branch.
            if (remarkBlock != null && !IsNullOrEmptyText(M8thWM01eHZlOYcWg5m(printItem)))
            {
                SetText(remarkBlock, M8thWM01eHZlOYcWg5m(printItem));
            }
            else
            {
                SetVisibility(remarkBlock, Visibility.Collapsed);
            }

            // The filled page is wrapped in a new PageContent, and the final call attaches it
            // through fDocument.
            PageContent pageContent = new PageContent();
            ETWukN0edd097yFd0wH(pageContent, fixedPage);
            LopAS70DjHmfHBCXHdq(PwKGL50XYr3te5rdNig(fDocument), pageContent);
        }
    }
}

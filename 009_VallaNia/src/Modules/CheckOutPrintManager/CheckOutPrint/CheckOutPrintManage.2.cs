/*
 * Builds one check-out receipt page and appends it to the FixedDocument passed by reference.
 * StartPrint picks a FixedPage template by check-out state and print type, loads it and sets its
 * margin. It then fills the template's named elements section by section from the print model u:
 * header, order lines, times, amounts, payment and item lists, totals, member rows, footers, logo,
 * QR code, extra charge and remark. Print options and settings decide whether each part is shown,
 * and positive font-size values override the template's sizes. The showQrCode flag is set in the
 * header section and read at the QR step. The page is added to the document only at the end, so an
 * early return or an exception leaves the document unchanged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    public partial class CheckOutPrintManage
    {
        /// <summary>
        /// Fills one template page from u and appends it to o. u is cast straight to
        /// BillCheckPrintModel further down, so any other type throws InvalidCastException partway
        /// through. t picks the template variant and is passed on for per-order printing. s is cast
        /// to string for the margin lookup and also passed on. v picks the margin variant. w must
        /// be positive for i_leave_order to count as checked out. x adds extra text after the
        /// company name.
        /// </summary>
        private static void StartPrint(ref FixedDocument o, object s, EPrintType t, object u, CheckOutPrintSource v, int w, bool x)
        {
            // Starts true and is only ever cleared by the header section below. The QR step near
            // the end reads it, so changing the header rules also changes when a QR code is
            // printed.
            bool showQrCode = true;
            // Relative URI of the XAML template chosen below; it is always assigned before
            // LoadComponent runs.
            Uri pageUri = null;
            int? orderValue;
            // The same check-out test is repeated in several branches below. It always gives the
            // same result within one call because u and w do not change.
            bool isCheckedOut;

            // Template choice
            isCheckedOut = gL2KQImMqhLrIY6stUy(u) != null;
            if (!isCheckedOut)
            {
                // i_leave_order is nullable, so GetValueOrDefault turns null into 0. The cast
                // throws if P9hkkrm1cEq3e0UmdIg(u) is not a bill_order_data.
                orderValue = ((bill_order_data)P9hkkrm1cEq3e0UmdIg(u)).i_leave_order;
                // Examples: i_leave_order 1 with w 2 gives true. i_leave_order 1 with w 0 gives
                // false. A null i_leave_order gives false for any w.
                isCheckedOut = orderValue.GetValueOrDefault() == 1 && w > 0;
            }
            if (isCheckedOut)
            {
                // Checked-out pages start from a base template, which Report_80 and Report_76 each
                // replace with their own. Any other print type keeps the base template.
                pageUri = new Uri((string)u4MslRmZwVf1ZxQkqsr(3484), UriKind.Relative);
                if (t == EPrintType.Report_80)
                    pageUri = new Uri((string)u4MslRmZwVf1ZxQkqsr(3690), UriKind.Relative);
                else if (t == EPrintType.Report_76)
                    pageUri = new Uri((string)u4MslRmZwVf1ZxQkqsr(19422), UriKind.Relative);
            }
            else
            {
                // Pages that are not checked out have only one alternative, for Report_80.
                // Report_76 falls back to the base template here.
                pageUri = new Uri((string)u4MslRmZwVf1ZxQkqsr(6316), UriKind.Relative);
                if (t == EPrintType.Report_80)
                    pageUri = new Uri((string)u4MslRmZwVf1ZxQkqsr(6512), UriKind.Relative);
            }

            // The cast with as yields null if the loaded root is not a FixedPage. In that case the
            // method returns before touching o, so no page is added.
            FixedPage page = LoadComponent(pageUri) as FixedPage;
            if (page == null)
                return;
            // The app source passes 1 and every other source passes 0 to GetPrintThickNess. s is
            // cast directly to string, so a non-string s throws here.
            if (v == CheckOutPrintSource.CheckOutSource_APP)
                SetMargin(page, VallaNia.Common.PublicInfoManager.GetPrintThickNess((string)s, 1));
            else
                SetMargin(page, VallaNia.Common.PublicInfoManager.GetPrintThickNess((string)s, 0));

            // Company header
            TextBlock lb_company = FindElement(page, u4MslRmZwVf1ZxQkqsr(532)) as TextBlock;
            // If the template has no company label, the whole header block is skipped and
            // showQrCode stays true.
            if (lb_company != null)
            {
                // showSubtitle turns the subtitle on. subtitleSeparate moves it from the company
                // line into its own label. Having subtitleSeparate on without showSubtitle shows
                // nothing.
                bool showSubtitle = IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(3896), u4MslRmZwVf1ZxQkqsr(1080));
                bool subtitleSeparate = IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(3952), u4MslRmZwVf1ZxQkqsr(1080));
                // A non-empty name from the model is used as the company line. Otherwise the else
                // branch falls back to the stored company record.
                if (!IsNullOrEmptyText(bTgUi8mzPoYoAGsmHNt(u)))
                {
                    SetText(lb_company, bTgUi8mzPoYoAGsmHNt(u));
                    // Order state 3 gets a fixed subtitle text that does not depend on check-out.
                    // Every other state picks between two texts by check-out.
                    if (y8aFQbNQYoS1Q2eIXvo(P9hkkrm1cEq3e0UmdIg(u)) == 3)
                    {
                        // A separate subtitle label leaves showQrCode untouched. If the template
                        // lacks that label, no subtitle is shown at all.
                        if (showSubtitle && subtitleSeparate)
                        {
                            TextBlock lb_state_subtitle = FindElement(page, u4MslRmZwVf1ZxQkqsr(4022)) as TextBlock;
                            if (lb_state_subtitle != null)
                            {
                                SetText(lb_state_subtitle, u4MslRmZwVf1ZxQkqsr(4050));
                                SetVisibility(lb_state_subtitle, Visibility.Visible);
                            }
                        }
                        else if (showSubtitle)
                        {
                            // An inline subtitle joins the company name and the fixed text through
                            // uUtyunN66dHJs1wTQYY. It also suppresses the QR code for state 3.
                            SetText(lb_company, uUtyunN66dHJs1wTQYY(bTgUi8mzPoYoAGsmHNt(u), u4MslRmZwVf1ZxQkqsr(4050)));
                            showQrCode = false;
                        }
                    }
                    else
                    {
                        // Same separate-or-inline choice as above. The subtitle text comes from
                        // the check-out test rather than being fixed.
                        if (showSubtitle && subtitleSeparate)
                        {
                            TextBlock lb_subtitle = FindElement(page, u4MslRmZwVf1ZxQkqsr(4022)) as TextBlock;
                            if (lb_subtitle != null)
                            {
                                // Recomputed with the same inputs as at the top, so it matches the
                                // template choice made earlier.
                                isCheckedOut = gL2KQImMqhLrIY6stUy(u) != null;
                                if (!isCheckedOut)
                                {
                                    orderValue = ((bill_order_data)P9hkkrm1cEq3e0UmdIg(u)).i_leave_order;
                                    isCheckedOut = orderValue.GetValueOrDefault() == 1 && w > 0;
                                }
                                // Checked-out and open bills get different fixed subtitle texts.
                                // Only the label text differs, not the visibility.
                                if (isCheckedOut)
                                    SetText(lb_subtitle, u4MslRmZwVf1ZxQkqsr(7458));
                                else
                                    SetText(lb_subtitle, u4MslRmZwVf1ZxQkqsr(4060));
                                SetVisibility(lb_subtitle, Visibility.Visible);
                            }
                        }
                        else if (showSubtitle)
                        {
                            // Inline variant for states other than 3. The QR code is kept only for
                            // checked-out bills.
                            isCheckedOut = gL2KQImMqhLrIY6stUy(u) != null;
                            if (!isCheckedOut)
                            {
                                orderValue = ((bill_order_data)P9hkkrm1cEq3e0UmdIg(u)).i_leave_order;
                                isCheckedOut = orderValue.GetValueOrDefault() == 1 && w > 0;
                            }
                            // Example: i_leave_order 1 and w 1 counts as checked out, so the
                            // company line gets one text and the QR code stays on. With w 0 it
                            // gets the other text and the QR code is turned off.
                            if (isCheckedOut)
                            {
                                SetText(lb_company, uUtyunN66dHJs1wTQYY(bTgUi8mzPoYoAGsmHNt(u), u4MslRmZwVf1ZxQkqsr(7458)));
                            }
                            else
                            {
                                SetText(lb_company, uUtyunN66dHJs1wTQYY(bTgUi8mzPoYoAGsmHNt(u), u4MslRmZwVf1ZxQkqsr(4060)));
                                showQrCode = false;
                            }
                        }
                    }
                }
                else
                {
                    // FirstOrDefault returns null on an empty list. The label then keeps its
                    // template text, while the QR rules below still apply.
                    sys_comp_info company = ((CompanyManager)GNmKaUN0UTyTxaqIgev()).getGsxxLBList().FirstOrDefault();
                    if (company != null)
                        SetText(lb_company, crhbQxNsbWaoh6bkdMX(company));
                    // With the fallback company line, state 3 always hides the QR code.
                    if (y8aFQbNQYoS1Q2eIXvo(P9hkkrm1cEq3e0UmdIg(u)) == 3)
                    {
                        showQrCode = false;
                    }
                    else
                    {
                        isCheckedOut = gL2KQImMqhLrIY6stUy(u) != null;
                        if (!isCheckedOut)
                        {
                            orderValue = ((bill_order_data)P9hkkrm1cEq3e0UmdIg(u)).i_leave_order;
                            isCheckedOut = orderValue.GetValueOrDefault() == 1 && w > 0;
                        }
                        // For other states the QR code survives only on checked-out bills. Across
                        // the whole header, the QR code is turned off in four cases: inline
                        // subtitle with state 3, inline subtitle on an open bill, fallback company
                        // with state 3, and fallback company on an open bill.
                        if (!isCheckedOut)
                            showQrCode = false;
                    }
                }
            }
            // Runs after the header is filled because it reads the label's current text through
            // SOJ8QANtQoD0D9aO7qB and appends further text through uUtyunN66dHJs1wTQYY.
            if (x)
            {
                SetText(lb_company, uUtyunN66dHJs1wTQYY(SOJ8QANtQoD0D9aO7qB(lb_company), u4MslRmZwVf1ZxQkqsr(1594)));
            }

            // Three optional header lines follow the same rule. A line is shown only when its
            // model text is non-empty and its print option is on; otherwise its panel keeps the
            // template's visibility.
            if (!IsNullOrEmptyText(ctHcvdNOK4YoKMaXJVK(u)))
            {
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4070), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_line1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(594)) as WrapPanel;
                    if (panel_line1 != null)
                    {
                        SetVisibility(panel_line1, Visibility.Visible);
                        TextBlock lb_line1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(618)) as TextBlock;
                        if (lb_line1 != null)
                        {
                            SetText(lb_line1, ctHcvdNOK4YoKMaXJVK(u));
                            // The YgbsMHNcCh2mTJ0qyKy size applies only when it is positive.
                            // Example: 0 leaves the template size, while 14 sets both the value
                            // and its title to 14.
                            if (mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)) > 0)
                            {
                                SetFontSize(lb_line1, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                                // Only this first line resizes its title label. The second and
                                // third lines below resize only their values.
                                TextBlock lb_line1_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(14700)) as TextBlock;
                                if (lb_line1_title != null)
                                    SetFontSize(lb_line1_title, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                            }
                        }
                    }
                }
            }

            // Same rule as the first line, using the second text, option and panel.
            if (!IsNullOrEmptyText(iTaSbNNweqJLkHt4lZU(u)))
            {
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4118), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_line2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(692)) as WrapPanel;
                    if (panel_line2 != null)
                    {
                        SetVisibility(panel_line2, Visibility.Visible);
                        TextBlock lb_line2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(644)) as TextBlock;
                        if (lb_line2 != null)
                        {
                            SetText(lb_line2, iTaSbNNweqJLkHt4lZU(u));
                            if (mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)) > 0)
                                SetFontSize(lb_line2, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                        }
                    }
                }
            }

            // Same rule for the third line, using its own text, option and panel.
            if (!IsNullOrEmptyText(Lj1tugNjH3KYasHDBi7(u)))
            {
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4162), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_line3 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4210)) as WrapPanel;
                    if (panel_line3 != null)
                    {
                        SetVisibility(panel_line3, Visibility.Visible);
                        TextBlock lb_line3 = FindElement(page, u4MslRmZwVf1ZxQkqsr(666)) as TextBlock;
                        if (lb_line3 != null)
                        {
                            SetText(lb_line3, Lj1tugNjH3KYasHDBi7(u));
                            if (mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)) > 0)
                                SetFontSize(lb_line3, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                        }
                    }
                }
            }

            // Room or hand number
            bool showRoomInfo = false;
            // Room information needs a non-null room text and either a room key or a hand key
            // greater than zero on the order.
            if (JVD41WN76loSc7WixSP(u) != null)
            {
                orderValue = ((bill_order_data)P9hkkrm1cEq3e0UmdIg(u)).i_room_pk;
                // A nullable compared with > is false when it is null. Example: room key null and
                // hand key 5 gives true, while both keys null or 0 gives false.
                if (orderValue > 0)
                {
                    showRoomInfo = true;
                }
                else
                {
                    orderValue = ((bill_order_data)P9hkkrm1cEq3e0UmdIg(u)).i_hand_pk;
                    showRoomInfo = orderValue > 0;
                }
            }
            // The option is checked only after the data test, and the panel is made visible before
            // its label is looked up.
            if (showRoomInfo && IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4234), u4MslRmZwVf1ZxQkqsr(1080)))
            {
                WrapPanel panel_room = FindElement(page, u4MslRmZwVf1ZxQkqsr(4290)) as WrapPanel;
                if (panel_room != null)
                {
                    SetVisibility(panel_room, Visibility.Visible);
                    TextBlock lb_room = FindElement(page, u4MslRmZwVf1ZxQkqsr(4324)) as TextBlock;
                    if (lb_room != null)
                    {
                        SetText(lb_room, JVD41WN76loSc7WixSP(u));
                        if (mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)) > 0)
                        {
                            SetFontSize(lb_room, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                            TextBlock lb_room_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(19628)) as TextBlock;
                            if (lb_room_title != null)
                                SetFontSize(lb_room_title, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                        }
                    }
                    else
                    {
                        // A panel without its value label is collapsed again, so an empty caption
                        // is never printed.
                        SetVisibility(panel_room, Visibility.Collapsed);
                    }
                }
            }

            // Line four is made visible only when its text is non-empty and its option is on. If
            // not, the panel is left as the template defines it rather than collapsed.
            WrapPanel panel_line4 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4360)) as WrapPanel;
            if (panel_line4 != null)
            {
                bool showLine4 = IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4390), u4MslRmZwVf1ZxQkqsr(1080));
                if (!IsNullOrEmptyText(y0Wgi8NkvhSFecrYUqc(u)) && showLine4)
                {
                    SetVisibility(panel_line4, Visibility.Visible);
                    TextBlock lb_line4 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4442)) as TextBlock;
                    if (lb_line4 != null)
                    {
                        SetText(lb_line4, y0Wgi8NkvhSFecrYUqc(u));
                        // Here only the title is resized; the value label keeps its template size.
                        TextBlock lb_line4_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(19674)) as TextBlock;
                        if (lb_line4_title != null && mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)) > 0)
                            SetFontSize(lb_line4_title, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                    }
                }
            }

            // Unlike line four, this line does not check for empty text. The text is always
            // written, and only the option decides whether the panel is collapsed.
            WrapPanel panel_line5 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4474)) as WrapPanel;
            if (panel_line5 != null)
            {
                bool showLine5 = IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4504), u4MslRmZwVf1ZxQkqsr(1080));
                TextBlock lb_line5 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4548)) as TextBlock;
                if (lb_line5 != null)
                {
                    SetText(lb_line5, wXs4kpNfKaHddLOH5u4(u));
                    if (mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)) > 0)
                    {
                        SetFontSize(lb_line5, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                        TextBlock lb_line5_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(19716)) as TextBlock;
                        if (lb_line5_title != null)
                            SetFontSize(lb_line5_title, mBKv2BmgBPcX54BGx1N(YgbsMHNcCh2mTJ0qyKy(u)));
                    }
                }
                // Collapsing happens after the text is set, so turning the option off hides the
                // row whatever the model holds.
                if (!showLine5)
                    SetVisibility(panel_line5, Visibility.Collapsed);
            }

            // The bill number uses the DDyf4mNxnm658YXOmDW size group, the same one as the footers
            // and the remark. The same pw8hsjNRG7LydG8UDM4 value later serves as the key for the
            // QR data.
            TextBlock lb_bill_no = FindElement(page, u4MslRmZwVf1ZxQkqsr(570)) as TextBlock;
            if (lb_bill_no != null)
            {
                if (mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)) > 0)
                {
                    SetFontSize(lb_bill_no, mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)));
                    TextBlock lb_bill_no_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(14966)) as TextBlock;
                    if (lb_bill_no_title != null)
                        SetFontSize(lb_bill_no_title, mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)));
                }
                SetText(lb_bill_no, pw8hsjNRG7LydG8UDM4(u));
            }

            // The value is written whether or not the option is on. The option only controls
            // visibility.
            TextBlock lb_info1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(1676)) as TextBlock;
            if (lb_info1 != null)
            {
                bool showInfo1 = IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(19758), u4MslRmZwVf1ZxQkqsr(1080));
                SetText(lb_info1, GgxU59N2eL64lQZSD8S(u));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                {
                    SetFontSize(lb_info1, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_info1_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(15062)) as TextBlock;
                    if (lb_info1_title != null)
                    {
                        SetFontSize(lb_info1_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                        // The title is collapsed only inside the font-size branch. When the size
                        // is not positive, the title keeps its template visibility even though the
                        // value is hidden.
                        if (!showInfo1)
                            SetVisibility(lb_info1_title, Visibility.Collapsed);
                    }
                }
                // Hides the value label alone; no panel is involved for this row.
                if (!showInfo1)
                    SetVisibility(lb_info1, Visibility.Collapsed);
            }

            TextBlock lb_info2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4632)) as TextBlock;
            if (lb_info2 != null)
            {
                // Same pattern as the first info row, except that the text is written after the
                // sizing.
                bool showInfo2 = IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(19810), u4MslRmZwVf1ZxQkqsr(1080));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                {
                    SetFontSize(lb_info2, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_info2_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(19860)) as TextBlock;
                    if (lb_info2_title != null)
                    {
                        SetFontSize(lb_info2_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                        if (!showInfo2)
                            SetVisibility(lb_info2_title, Visibility.Collapsed);
                    }
                }
                SetText(lb_info2, KlQaCGNI5qEXDXAYFyS(u));
                if (!showInfo2)
                    SetVisibility(lb_info2, Visibility.Collapsed);
            }

            // The creation time takes its size from the DsdwhmNqOyXuaaLXZbT group, like the other
            // info rows.
            TextBlock lb_create_time = FindElement(page, u4MslRmZwVf1ZxQkqsr(19894)) as TextBlock;
            if (lb_create_time != null)
            {
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                {
                    SetFontSize(lb_create_time, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_create_time_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(19918)) as TextBlock;
                    if (lb_create_time_title != null)
                        SetFontSize(lb_create_time_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                }
                // Filled only when a check-out record exists; otherwise the template text stays.
                // t_create_time is read through .Value and formatted with the same format string
                // as the print time below.
                if (gL2KQImMqhLrIY6stUy(u) != null)
                    SetText(lb_create_time, ((bill_checkout_info)gL2KQImMqhLrIY6stUy(u)).t_create_time.Value.ToString((string)u4MslRmZwVf1ZxQkqsr(1718)));
            }

            // The print time comes from QTQoJDNm1Bo9tbqu2g3() at the moment the page is built, not
            // from the model.
            TextBlock lb_print_time = FindElement(page, u4MslRmZwVf1ZxQkqsr(1700)) as TextBlock;
            if (lb_print_time != null)
            {
                SetText(lb_print_time, QTQoJDNm1Bo9tbqu2g3().ToString((string)u4MslRmZwVf1ZxQkqsr(1718)));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                {
                    SetFontSize(lb_print_time, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_print_time_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(19952)) as TextBlock;
                    if (lb_print_time_title != null)
                        SetFontSize(lb_print_time_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                }
            }

            // Third info row. It has no print option, so it is always filled when the label
            // exists.
            TextBlock lb_info3 = FindElement(page, u4MslRmZwVf1ZxQkqsr(732)) as TextBlock;
            if (lb_info3 != null)
            {
                SetText(lb_info3, NpZ6iTNNAKDnCe4oIes(u));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                {
                    SetFontSize(lb_info3, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_info3_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(15236)) as TextBlock;
                    if (lb_info3_title != null)
                        SetFontSize(lb_info3_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                }
            }

            // Amounts
            WrapPanel panel_amount1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4712)) as WrapPanel;
            // Each amount row needs both its label and its panel. If either is missing, the row is
            // left exactly as the template has it.
            TextBlock lb_amount1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4738)) as TextBlock;
            if (lb_amount1 != null && panel_amount1 != null)
            {
                // Option on: the value is formatted and written. Option off: the whole panel is
                // collapsed and the value is not written.
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4766), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    // All amounts, totals and numeric member values share the same format string.
                    SetText(lb_amount1, fx4owONicwB9ylMSrkQ(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                    if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                    {
                        SetFontSize(lb_amount1, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                        TextBlock lb_amount1_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(19990)) as TextBlock;
                        if (lb_amount1_title != null)
                            SetFontSize(lb_amount1_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    }
                }
                else
                {
                    SetVisibility(panel_amount1, Visibility.Collapsed);
                }
            }

            TextBlock lb_amount2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4820)) as TextBlock;
            WrapPanel panel_amount2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4848)) as WrapPanel;
            if (lb_amount2 != null && panel_amount2 != null)
            {
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4874), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    SetText(lb_amount2, RWBv8ZNl67J5LYfe9yw(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                    if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                    {
                        SetFontSize(lb_amount2, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                        TextBlock lb_amount2_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20028)) as TextBlock;
                        if (lb_amount2_title != null)
                            SetFontSize(lb_amount2_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    }
                }
                else
                {
                    SetVisibility(panel_amount2, Visibility.Collapsed);
                }
            }

            TextBlock lb_amount3 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4926)) as TextBlock;
            WrapPanel panel_amount3 = FindElement(page, u4MslRmZwVf1ZxQkqsr(4952)) as WrapPanel;
            if (lb_amount3 != null && panel_amount3 != null)
            {
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(4976), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    SetText(lb_amount3, hAbWcMNvwbiGKmGJf58(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                    if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                    {
                        SetFontSize(lb_amount3, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                        TextBlock lb_amount3_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20066)) as TextBlock;
                        if (lb_amount3_title != null)
                            SetFontSize(lb_amount3_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    }
                }
                else
                {
                    SetVisibility(panel_amount3, Visibility.Collapsed);
                }
            }

            TextBlock lb_amount4 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5034)) as TextBlock;
            WrapPanel panel_amount4 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5058)) as WrapPanel;
            if (lb_amount4 != null && panel_amount4 != null)
            {
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(5080), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    SetText(lb_amount4, klKuiZNhnex6axMrkkh(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                    if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                    {
                        SetFontSize(lb_amount4, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                        TextBlock lb_amount4_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20102)) as TextBlock;
                        if (lb_amount4_title != null)
                            SetFontSize(lb_amount4_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    }
                }
                else
                {
                    SetVisibility(panel_amount4, Visibility.Collapsed);
                }
            }

            TextBlock lb_amount5 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5126)) as TextBlock;
            WrapPanel panel_amount5 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5150)) as WrapPanel;
            if (lb_amount5 != null && panel_amount5 != null)
            {
                // This amount row has no font-size override.
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(5172), u4MslRmZwVf1ZxQkqsr(1080)))
                    SetText(lb_amount5, uh4WA5NpPMMi98JkLwZ(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                else
                    SetVisibility(panel_amount5, Visibility.Collapsed);
            }

            TextBlock lb_amount6 = FindElement(page, u4MslRmZwVf1ZxQkqsr(20136)) as TextBlock;
            WrapPanel panel_amount6 = FindElement(page, u4MslRmZwVf1ZxQkqsr(20168)) as WrapPanel;
            if (lb_amount6 != null && panel_amount6 != null)
            {
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(20198), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    // Sizing before or after the text makes no difference to the printed result.
                    if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                    {
                        SetFontSize(lb_amount6, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                        TextBlock lb_amount6_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20256)) as TextBlock;
                        if (lb_amount6_title != null)
                            SetFontSize(lb_amount6_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    }
                    SetText(lb_amount6, WIEoLANB6Kp1xV5vPFh(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                }
                else
                {
                    SetVisibility(panel_amount6, Visibility.Collapsed);
                }
            }

            TextBlock lb_amount7 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5218)) as TextBlock;
            WrapPanel panel_amount7 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5244)) as WrapPanel;
            if (lb_amount7 != null && panel_amount7 != null)
            {
                if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(5268), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    SetText(lb_amount7, J2CEpxNoO0aBIh0OwJi(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                    if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0)
                    {
                        SetFontSize(lb_amount7, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                        TextBlock lb_amount7_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20298)) as TextBlock;
                        if (lb_amount7_title != null)
                            SetFontSize(lb_amount7_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    }
                }
                else
                {
                    SetVisibility(panel_amount7, Visibility.Collapsed);
                }
            }

            // Payment channels and hand items
            ListBox channel_info = FindElement(page, u4MslRmZwVf1ZxQkqsr(5316)) as ListBox;
            // Payment channel rows are resized through TrneReNK4fDvpQSay8a only when the size is
            // positive and em1TIlNSjgDCup0soGC matches the iq5iBjNPkumSArgju8H value against a
            // fixed string. The totals below use the same double condition.
            if (channel_info != null)
            {
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0 && em1TIlNSjgDCup0soGC(iq5iBjNPkumSArgju8H(u), u4MslRmZwVf1ZxQkqsr(2606)))
                    TrneReNK4fDvpQSay8a(channel_info, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                // The list is bound through krQtV8NLodxV8HZFRiQ whatever the sizing outcome, so
                // the channels print even without a size override.
                krQtV8NLodxV8HZFRiQ(channel_info, ((BillCheckPrintModel)u).BillPayMentInfoList);
            }

            // The item list has no option gate and no font-size override.
            ListBox lb_products = FindElement(page, u4MslRmZwVf1ZxQkqsr(5348)) as ListBox;
            if (lb_products != null)
                krQtV8NLodxV8HZFRiQ(lb_products, ((BillCheckPrintModel)u).BillHandItemInfoList);

            // Totals are always written when their labels exist; only their sizing is conditional.
            TextBlock lb_total1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5426)) as TextBlock;
            if (lb_total1 != null)
            {
                SetText(lb_total1, N8UGavNul0r9ZCYpHSq(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0 && em1TIlNSjgDCup0soGC(iq5iBjNPkumSArgju8H(u), u4MslRmZwVf1ZxQkqsr(2606)))
                {
                    SetFontSize(lb_total1, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_total1_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(5380)) as TextBlock;
                    if (lb_total1_title != null)
                        SetFontSize(lb_total1_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                }
            }

            TextBlock lb_total2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5518)) as TextBlock;
            if (lb_total2 != null)
            {
                SetText(lb_total2, VV0yjgNFnaO5XJPtEfn(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0 && em1TIlNSjgDCup0soGC(iq5iBjNPkumSArgju8H(u), u4MslRmZwVf1ZxQkqsr(2606)))
                {
                    SetFontSize(lb_total2, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_total2_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(5474)) as TextBlock;
                    if (lb_total2_title != null)
                        SetFontSize(lb_total2_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                }
            }

            TextBlock lb_total3 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5452)) as TextBlock;
            if (lb_total3 != null)
            {
                SetText(lb_total3, N9lTjnN8FODkyG06qZN(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0 && em1TIlNSjgDCup0soGC(iq5iBjNPkumSArgju8H(u), u4MslRmZwVf1ZxQkqsr(2606)))
                {
                    SetFontSize(lb_total3, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_total3_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20334)) as TextBlock;
                    if (lb_total3_title != null)
                        SetFontSize(lb_total3_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                }
            }

            TextBlock lb_total4 = FindElement(page, u4MslRmZwVf1ZxQkqsr(7112)) as TextBlock;
            if (lb_total4 != null)
            {
                SetText(lb_total4, gkLtceNrCc3MpnietPC(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0 && em1TIlNSjgDCup0soGC(iq5iBjNPkumSArgju8H(u), u4MslRmZwVf1ZxQkqsr(2606)))
                {
                    SetFontSize(lb_total4, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_total4_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20366)) as TextBlock;
                    if (lb_total4_title != null)
                        SetFontSize(lb_total4_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                }
            }

            TextBlock lb_total5 = FindElement(page, u4MslRmZwVf1ZxQkqsr(7134)) as TextBlock;
            if (lb_total5 != null)
            {
                SetText(lb_total5, FJ2ISnNUMkPurCmq2fw(u).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                if (mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)) > 0 && em1TIlNSjgDCup0soGC(iq5iBjNPkumSArgju8H(u), u4MslRmZwVf1ZxQkqsr(2606)))
                {
                    SetFontSize(lb_total5, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                    TextBlock lb_total5_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20398)) as TextBlock;
                    if (lb_total5_title != null)
                        SetFontSize(lb_total5_title, mBKv2BmgBPcX54BGx1N(DsdwhmNqOyXuaaLXZbT(u)));
                }
            }

            // Member information
            if (OCwJfDNdjskM29GFKY9(u) == null)
            {
                // Without member data the whole member grid is collapsed and none of the member
                // rows below are filled.
                Grid grid_member = FindElement(page, u4MslRmZwVf1ZxQkqsr(5612)) as Grid;
                if (grid_member != null)
                    SetVisibility(grid_member, Visibility.Collapsed);
            }
            else
            {
                // The first member row has no option gate and takes its size from
                // oSh7q8N4yyaiTc3FSvP, like every other member row.
                TextBlock lb_member1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5630)) as TextBlock;
                if (lb_member1 != null)
                {
                    SetText(lb_member1, gCv3ZkNZUKAFkdD4IwP(OCwJfDNdjskM29GFKY9(u)));
                    if (mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)) > 0)
                    {
                        SetFontSize(lb_member1, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                        TextBlock lb_member1_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20434)) as TextBlock;
                        if (lb_member1_title != null)
                            SetFontSize(lb_member1_title, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                    }
                }

                // Member rows 2 to 5 are gated by IsPrintSettingEnabled, and rows 6 and 7 by
                // IsPrintOptionEnabled. When a row is off, its panel is collapsed.
                if (!IsPrintSettingEnabled(u4MslRmZwVf1ZxQkqsr(5654), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_member2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5696)) as WrapPanel;
                    if (panel_member2 != null)
                        SetVisibility(panel_member2, Visibility.Collapsed);
                }
                else
                {
                    TextBlock lb_member2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5714)) as TextBlock;
                    if (lb_member2 != null)
                    {
                        SetText(lb_member2, W8Cgt8NEdjiD9LDlQcy(OCwJfDNdjskM29GFKY9(u)));
                        if (mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)) > 0)
                        {
                            SetFontSize(lb_member2, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                            TextBlock lb_member2_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20468)) as TextBlock;
                            if (lb_member2_title != null)
                                SetFontSize(lb_member2_title, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                        }
                    }
                }

                if (!IsPrintSettingEnabled(u4MslRmZwVf1ZxQkqsr(5734), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_member3 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5784)) as WrapPanel;
                    if (panel_member3 != null)
                        SetVisibility(panel_member3, Visibility.Collapsed);
                }
                else
                {
                    TextBlock lb_member3 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5812)) as TextBlock;
                    if (lb_member3 != null)
                    {
                        SetText(lb_member3, GjIQ5nN3D8jMZrBJ3CS(OCwJfDNdjskM29GFKY9(u)));
                        if (mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)) > 0)
                        {
                            SetFontSize(lb_member3, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                            TextBlock lb_member3_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20498)) as TextBlock;
                            if (lb_member3_title != null)
                                SetFontSize(lb_member3_title, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                        }
                    }
                }

                if (!IsPrintSettingEnabled(u4MslRmZwVf1ZxQkqsr(5842), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_member4 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5892)) as WrapPanel;
                    if (panel_member4 != null)
                        SetVisibility(panel_member4, Visibility.Collapsed);
                }
                else
                {
                    TextBlock lb_member4 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5918)) as TextBlock;
                    if (lb_member4 != null)
                    {
                        // This row and the next are numeric and use the shared amount format
                        // string.
                        SetText(lb_member4, amMqghN9Fl8EY0to4av(OCwJfDNdjskM29GFKY9(u)).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                        if (mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)) > 0)
                        {
                            SetFontSize(lb_member4, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                            TextBlock lb_member4_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20538)) as TextBlock;
                            if (lb_member4_title != null)
                                SetFontSize(lb_member4_title, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                        }
                    }
                }

                if (!IsPrintSettingEnabled(u4MslRmZwVf1ZxQkqsr(5946), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_member5 = FindElement(page, u4MslRmZwVf1ZxQkqsr(5998)) as WrapPanel;
                    if (panel_member5 != null)
                        SetVisibility(panel_member5, Visibility.Collapsed);
                }
                else
                {
                    TextBlock lb_member5 = FindElement(page, u4MslRmZwVf1ZxQkqsr(1822)) as TextBlock;
                    if (lb_member5 != null)
                    {
                        SetText(lb_member5, QwxKZhNnvkJgUwlcF6N(OCwJfDNdjskM29GFKY9(u)).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
                        if (mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)) > 0)
                        {
                            SetFontSize(lb_member5, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                            TextBlock lb_member5_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20576)) as TextBlock;
                            if (lb_member5_title != null)
                                SetFontSize(lb_member5_title, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                        }
                    }
                }

                if (!IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(7160), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_member6 = FindElement(page, u4MslRmZwVf1ZxQkqsr(7212)) as WrapPanel;
                    if (panel_member6 != null)
                        SetVisibility(panel_member6, Visibility.Collapsed);
                }
                else
                {
                    TextBlock lb_member6 = FindElement(page, u4MslRmZwVf1ZxQkqsr(7234)) as TextBlock;
                    if (lb_member6 != null)
                    {
                        // The value is cast to string before display, so a non-string result from
                        // kxVlwmN55peyHJ69yIQ throws here.
                        string memberText = (string)kxVlwmN55peyHJ69yIQ(OCwJfDNdjskM29GFKY9(u));
                        SetText(lb_member6, memberText);
                        if (mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)) > 0)
                        {
                            SetFontSize(lb_member6, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                            TextBlock lb_member6_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20616)) as TextBlock;
                            if (lb_member6_title != null)
                                SetFontSize(lb_member6_title, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                        }
                    }
                }

                if (!IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(7258), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    WrapPanel panel_member7 = FindElement(page, u4MslRmZwVf1ZxQkqsr(7318)) as WrapPanel;
                    if (panel_member7 != null)
                        SetVisibility(panel_member7, Visibility.Collapsed);
                }
                else
                {
                    // The caption and label get fixed texts from the resource lookup, overriding
                    // whatever the template holds.
                    TextBlock lb_member7_caption = FindElement(page, u4MslRmZwVf1ZxQkqsr(7348)) as TextBlock;
                    if (lb_member7_caption != null)
                        SetText(lb_member7_caption, u4MslRmZwVf1ZxQkqsr(7368));
                    TextBlock lb_member7_label = FindElement(page, u4MslRmZwVf1ZxQkqsr(7376)) as TextBlock;
                    if (lb_member7_label != null)
                        SetText(lb_member7_label, u4MslRmZwVf1ZxQkqsr(7396));
                    TextBlock lb_member7 = FindElement(page, u4MslRmZwVf1ZxQkqsr(7406)) as TextBlock;
                    if (lb_member7 != null)
                    {
                        if (mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)) > 0)
                        {
                            SetFontSize(lb_member7, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                            TextBlock lb_member7_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(20650)) as TextBlock;
                            if (lb_member7_title != null)
                                SetFontSize(lb_member7_title, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                        }
                        // When em1TIlNSjgDCup0soGC matches the member value against a fixed
                        // string, a fixed replacement text is printed instead of the raw value.
                        if (em1TIlNSjgDCup0soGC(jdP7vpNaVTx9lE7o0Qw(OCwJfDNdjskM29GFKY9(u)), u4MslRmZwVf1ZxQkqsr(7438)))
                            SetText(lb_member7, u4MslRmZwVf1ZxQkqsr(7446));
                        else
                            SetText(lb_member7, jdP7vpNaVTx9lE7o0Qw(OCwJfDNdjskM29GFKY9(u)));
                    }
                }
            }

            // Remaining times
            if (IsPrintOptionEnabled(u4MslRmZwVf1ZxQkqsr(6026), u4MslRmZwVf1ZxQkqsr(1080))
                && ((BillCheckPrintModel)u).BillRemainTimesInfoList != null
                && cu9OkENTxKGmshdPTAv(((BillCheckPrintModel)u).BillRemainTimesInfoList) > 0)
            {
                // The condition above checks the list for null before counting it, so a null list
                // skips this block without a call to cu9OkENTxKGmshdPTAv. An empty list also keeps
                // the grid hidden.
                Grid grid_times = FindElement(page, u4MslRmZwVf1ZxQkqsr(6090)) as Grid;
                if (grid_times != null)
                {
                    SetVisibility(grid_times, Visibility.Visible);
                    ListBox lbtimes = FindElement(page, u4MslRmZwVf1ZxQkqsr(6124)) as ListBox;
                    // The list is bound through krQtV8NLodxV8HZFRiQ before it is resized, and it
                    // uses the member size group.
                    krQtV8NLodxV8HZFRiQ(lbtimes, ((BillCheckPrintModel)u).BillRemainTimesInfoList);
                    if (mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)) > 0)
                        TrneReNK4fDvpQSay8a(lbtimes, mBKv2BmgBPcX54BGx1N(oSh7q8N4yyaiTc3FSvP(u)));
                }
            }

            // Both footers follow the same three-way rule. Empty text collapses the panel.
            // Non-empty text with the setting on is written. Non-empty text with the setting off
            // collapses the panel.
            WrapPanel panel_footer1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(986)) as WrapPanel;
            WrapPanel panel_footer2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(1010)) as WrapPanel;
            if (panel_footer1 != null)
            {
                if (IsNullOrEmptyText(SYLaUCNbo0j5ci2noiM(u)))
                {
                    SetVisibility(panel_footer1, Visibility.Collapsed);
                }
                else if (IsPrintSettingEnabled(u4MslRmZwVf1ZxQkqsr(1114), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    TextBlock lb_footer1 = FindElement(page, u4MslRmZwVf1ZxQkqsr(1160)) as TextBlock;
                    if (lb_footer1 != null)
                    {
                        // If the footer label is missing, the panel keeps its template visibility
                        // even with the setting on.
                        SetText(lb_footer1, SYLaUCNbo0j5ci2noiM(u));
                        if (mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)) > 0)
                        {
                            SetFontSize(lb_footer1, mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)));
                            TextBlock lb_footer1_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(15426)) as TextBlock;
                            if (lb_footer1_title != null)
                                SetFontSize(lb_footer1_title, mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)));
                        }
                    }
                }
                else
                {
                    SetVisibility(panel_footer1, Visibility.Collapsed);
                }
            }
            // Same rule as the first footer, with its own text, setting and labels.
            if (panel_footer2 != null)
            {
                if (IsNullOrEmptyText(dyhA0HNMD176yVSmd52(u)))
                {
                    SetVisibility(panel_footer2, Visibility.Collapsed);
                }
                else if (IsPrintSettingEnabled(u4MslRmZwVf1ZxQkqsr(1032), u4MslRmZwVf1ZxQkqsr(1080)))
                {
                    TextBlock lb_footer2 = FindElement(page, u4MslRmZwVf1ZxQkqsr(1090)) as TextBlock;
                    if (lb_footer2 != null)
                    {
                        SetText(lb_footer2, dyhA0HNMD176yVSmd52(u));
                        if (mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)) > 0)
                        {
                            SetFontSize(lb_footer2, mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)));
                            TextBlock lb_footer2_title = FindElement(page, u4MslRmZwVf1ZxQkqsr(15306)) as TextBlock;
                            if (lb_footer2_title != null)
                                SetFontSize(lb_footer2_title, mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)));
                        }
                    }
                }
                else
                {
                    SetVisibility(panel_footer2, Visibility.Collapsed);
                }
            }

            // Logo
            string logoPath = (string)WiaC8gm4MLmYIQdXfie(u4MslRmZwVf1ZxQkqsr(2994), E2Gb3vcce6);
            // When sLcbr36ZiP equals the app source, the second lookup replaces the first. Both
            // lookups pass E2Gb3vcce6.
            if (sLcbr36ZiP == CheckOutPrintSource.CheckOutSource_APP)
                logoPath = (string)WiaC8gm4MLmYIQdXfie(u4MslRmZwVf1ZxQkqsr(18712), E2Gb3vcce6);
            // A null path leaves the logo image as the template defines it.
            if (logoPath != null)
            {
                Image logo_image = FindElement(page, u4MslRmZwVf1ZxQkqsr(6172)) as Image;
                if (logo_image != null)
                {
                    SetVisibility(logo_image, Visibility.Visible);
                    // The image source is produced from the path by Mb75xsNAq08ZnT7KW2A.
                    xZc811NYc91xMavmJnF(logo_image, Mb75xsNAq08ZnT7KW2A(logoPath));
                }
            }

            // QR code
            if (showQrCode)
            {
                // All three values are read through ILGppuNyNtxRuOFSFBa with the same second
                // argument used for the print options.
                string qrSettingA = (string)ILGppuNyNtxRuOFSFBa(u4MslRmZwVf1ZxQkqsr(20692), u4MslRmZwVf1ZxQkqsr(1080));
                string qrSettingB = (string)ILGppuNyNtxRuOFSFBa(u4MslRmZwVf1ZxQkqsr(20752), u4MslRmZwVf1ZxQkqsr(1080));
                string qrSettingC = (string)ILGppuNyNtxRuOFSFBa(u4MslRmZwVf1ZxQkqsr(20810), u4MslRmZwVf1ZxQkqsr(1080));
                // Nothing QR-related happens unless both A and B match the same fixed string.
                if (em1TIlNSjgDCup0soGC(qrSettingA, u4MslRmZwVf1ZxQkqsr(2606)) && em1TIlNSjgDCup0soGC(qrSettingB, u4MslRmZwVf1ZxQkqsr(2606)))
                {
                    // When C matches a second fixed string and orderDDs exists, each entry in
                    // orderDDs is handed to UgUFFTNWFSKGWDcUYPm with s and t. No QR code is drawn
                    // on this page in that case.
                    if (em1TIlNSjgDCup0soGC(qrSettingC, u4MslRmZwVf1ZxQkqsr(11238)) && ((BillCheckPrintModel)u).orderDDs != null)
                    {
                        foreach (string orderDD in ((BillCheckPrintModel)u).orderDDs)
                        {
                            // Runs once per entry in list order. An empty orderDDs makes no calls,
                            // and it does not fall through to the single-QR path either.
                            UgUFFTNWFSKGWDcUYPm(s, t, orderDD);
                        }
                    }
                    else
                    {
                        // Single-QR path for the whole bill. It runs when C does not match, or
                        // when orderDDs is null.
                        try
                        {
                            string qrMessage = "";
                            // Uses the same value printed as the bill number.
                            string billKey = (string)pw8hsjNRG7LydG8UDM4(u);
                            // qrMessage is passed by reference but not read afterwards. Empty or
                            // null data leaves the QR image hidden.
                            string qrData = QuaviNex.Core.DataServerHelper.IServer.MakeAccessGateQrData(billKey, ref qrMessage);
                            Image qr_image = FindElement(page, u4MslRmZwVf1ZxQkqsr(16090)) as Image;
                            if (qr_image != null && !IsNullOrEmptyText(qrData))
                            {
                                ZXing.Common.EncodingOptions qrOptions = null;
                                // A writer is built with null options and writes once. That bitmap
                                // is replaced below, before it is displayed.
                                ZXing.BarcodeWriter bd_code = new ZXing.BarcodeWriter();
                                vv5qRUNGU9x87XgdKPx(bd_code, ZXing.BarcodeFormat.QR_CODE);
                                Pg0J3IN1oxBRJKtpAr9(bd_code, qrOptions);
                                System.Drawing.Bitmap qr_pic = bd_code.Write(qrData);

                                // The second options object takes a flag, a fixed string, the
                                // number 1, and two sizes read from qr_image.
                                ZXing.QrCode.QrCodeEncodingOptions options = new ZXing.QrCode.QrCodeEncodingOptions();
                                ReosteNeZt348ofGQex(options, true);
                                DNUNgnNXqURFGxQSkFu(options, u4MslRmZwVf1ZxQkqsr(16120));
                                sAkeDgNDu77nYQ92MB6(options, 1);
                                // The two sizes are truncated by the int cast. Example: 120.7
                                // becomes 120.
                                W6QmxLNzoDK7QpXGejl(options, (int)I7LmriNHCN9yCnX3lIj(qr_image));
                                gfSPZyiVbOBHMYPB4Ot(options, (int)MY87ZKiQoOLh6M1X4ox(qr_image));
                                qrOptions = options;

                                // A fresh writer with the sized options produces the bitmap that
                                // is actually shown.
                                bd_code = new ZXing.BarcodeWriter();
                                vv5qRUNGU9x87XgdKPx(bd_code, ZXing.BarcodeFormat.QR_CODE);
                                Pg0J3IN1oxBRJKtpAr9(bd_code, qrOptions);
                                qr_pic = bd_code.Write(qrData);
                                // The bitmap is converted through hhjssCiCKEHgpgyHNIx before being
                                // set as the image source, and only then is the image made
                                // visible.
                                xZc811NYc91xMavmJnF(qr_image, hhjssCiCKEHgpgyHNIx(qr_pic));
                                SetVisibility(qr_image, Visibility.Visible);

                                // The value label is only made visible; its text comes from the
                                // template.
                                Label value_code = FindElement(page, u4MslRmZwVf1ZxQkqsr(16134)) as Label;
                                if (value_code != null)
                                    SetVisibility(value_code, Visibility.Visible);
                            }
                        }
                        catch (Exception e_qr)
                        {
                            // Any failure in this path propagates to the caller before the page is
                            // appended, so o gets no page for this bill.
                            throw e_qr;
                        }
                    }
                }
            }

            D5UrZPm5hk5acCgje5n(page, 5000d);

            // The extra section is shown only when ymuLSdi6IId8dY8gHMO(u) is non-null. Its grid,
            // name and formatted amount are filled independently, each only when its element
            // exists.
            if (ymuLSdi6IId8dY8gHMO(u) != null)
            {
                Grid grid_extra = FindElement(page, u4MslRmZwVf1ZxQkqsr(6204)) as Grid;
                if (grid_extra != null)
                    SetVisibility(grid_extra, Visibility.Visible);
                TextBlock lb_extra_name = FindElement(page, u4MslRmZwVf1ZxQkqsr(6220)) as TextBlock;
                if (lb_extra_name != null)
                    SetText(lb_extra_name, kyE0oKi0RB9LToxkfiZ(ymuLSdi6IId8dY8gHMO(u)));
                TextBlock lb_extra_amount = FindElement(page, u4MslRmZwVf1ZxQkqsr(6256)) as TextBlock;
                if (lb_extra_amount != null)
                    SetText(lb_extra_amount, KPq5hXisg5scGWuQvTx(ymuLSdi6IId8dY8gHMO(u)).ToString((string)u4MslRmZwVf1ZxQkqsr(894)));
            }

            // The remark is printed only when the setting text is non-empty. Otherwise an existing
            // remark label is collapsed.
            string remarkSetting = (string)WiaC8gm4MLmYIQdXfie(u4MslRmZwVf1ZxQkqsr(3056), u4MslRmZwVf1ZxQkqsr(1080));
            TextBlock lb_checkout_remark = FindElement(page, u4MslRmZwVf1ZxQkqsr(6292)) as TextBlock;
            if (lb_checkout_remark != null && !IsNullOrEmptyText(remarkSetting))
            {
                // The remark takes its size from the DDyf4mNxnm658YXOmDW group, like the bill
                // number and the footers.
                SetText(lb_checkout_remark, LC98xeitOXtYP1MA1Q5(u));
                if (mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)) > 0)
                    SetFontSize(lb_checkout_remark, mBKv2BmgBPcX54BGx1N(DDyf4mNxnm658YXOmDW(u)));
            }
            else if (lb_checkout_remark != null)
            {
                SetVisibility(lb_checkout_remark, Visibility.Collapsed);
            }

            // Wrapping the finished page in a PageContent is the only place the document changes.
            // Each call that reaches this point adds exactly one page.
            PageContent pageContent = new PageContent();
            W4H5XuiO1geaEV6T70v(pageContent, page);
            // The page is added to the collection returned by Bqol7HicquDRyFB0VEN for o, so
            // repeated calls build a multi-page document in call order.
            GwTCd7iJmVHmerSHtnC(Bqol7HicquDRyFB0VEN(o), pageContent);
        }
    }
}

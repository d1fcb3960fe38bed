/*
 * Builds one WPF FixedPage for a checkout receipt and appends it to a FixedDocument.
 * AddCheckOutPage picks a XAML page template by print type and by whether the bill counts as
 * checked out, loads it with Application.LoadComponent, then fills named TextBlocks, WrapPanels,
 * Grids and ListBoxes from a BillCheckPrintModel. Sections that a configuration switch turns off,
 * or that have no data, are collapsed or left as the template has them. Positive font sizes from
 * the model are applied to each value label and, where one is found, its caption. Near the end it
 * may show a picture and either draw a QR code or send order details to PrintOrderDetail, then
 * wraps the page in a PageContent and adds it to the document.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

using static QuaviNex.Core.DataServerHelper;
using VallaNia.Models.Model;
using GarviTro;
using System.Windows.Media.Imaging;
using VallaNia.Common;
using System.Windows.Controls;
using static VallaNia.Models.Model.EnumManager;
using ZXing;
using ZXing.QrCode;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    public partial class CheckOutPrintManage
    {
        /// <summary>
        /// Appends at most one receipt page to doc; only doc.Pages is changed. printModel is cast
        /// to BillCheckPrintModel, so any other type throws InvalidCastException. printerName is
        /// cast to string for the thickness lookup and passed on unchanged to PrintOrderDetail.
        /// orderSeq above zero, together with CurrentOrder or the leave-order flag, lets a bill
        /// without CheckOutInfo be handled as settled. userDefinePrint only adds a marker to the
        /// title. An exception from the QR step leaves the method before the page is added.
        /// </summary>
        private static void AddCheckOutPage(
            ref FixedDocument doc,
            object printerName,
            EPrintType eprintType,
            object printModel,
            CheckOutPrintSource checkoutsource,
            int orderSeq,
            bool userDefinePrint)
        {
            // Every later step reads from this cast model; nothing else in the method touches
            // printModel.
            BillCheckPrintModel model = (BillCheckPrintModel)printModel;
            // Starts true and is cleared only by some title branches below; it is checked again in
            // the picture and QR section to decide whether a QR code or order details are printed.
            bool printQrCode = true;
            Uri pageUri;
            // Settled test for the template choice. Example: CheckOutInfo null, CurrentOrder set,
            // orderSeq 2 takes this branch; the same bill with orderSeq 0 falls through to the two
            // unsettled templates.
            if (model.CheckOutInfo != null || (model.CurrentOrder != null && orderSeq > 0))
            {
                // Report_80 and Report_76 each have their own settled template.
                if (eprintType == EPrintType.Report_80)
                {
                    // Relative resource URI in component form, so LoadComponent resolves it inside
                    // this application's resources.
                    pageUri = new Uri("VallaNia;component/Modules/CheckOutPrintManager/CheckOutPrint/CheckOutPrint80.xaml", UriKind.Relative);
                }
                else if (eprintType == EPrintType.Report_76)
                {
                    pageUri = new Uri("VallaNia;component/Modules/CheckOutPrintManager/CheckOutPrint/CheckOutPrint76.xaml", UriKind.Relative);
                }
                else
                {
                    // Any print type other than Report_80 and Report_76 uses this third settled
                    // template.
                    pageUri = new Uri(DecodeString(20854), UriKind.Relative);
                }
            }
            else
            {
                // Unsettled bills have only two templates: one for Report_80, one for every other
                // type, Report_76 included.
                if (eprintType == EPrintType.Report_80)
                {
                    pageUri = new Uri(DecodeString(6512), UriKind.Relative);
                }
                else
                {
                    pageUri = new Uri(DecodeString(6316), UriKind.Relative);
                }
            }

            // The "as" cast gives null when the loaded root element is not a FixedPage.
            FixedPage page = Application.LoadComponent(pageUri) as FixedPage;
            if (page == null)
            {
                // Returning here adds no page, so doc keeps the pages it already had.
                return;
            }

            #region 基本信息

            // Page margins come from a per-printer lookup; APP-sourced checkouts pass 1 as the
            // second argument, every other source passes 0.
            if (checkoutsource == CheckOutPrintSource.CheckOutSource_APP)
            {
                Print.CommMethod.SetPageThickNess(page, PublicInfoManager.GetPrintThickNess((string)printerName, 1));
            }
            else
            {
                Print.CommMethod.SetPageThickNess(page, PublicInfoManager.GetPrintThickNess((string)printerName, 0));
            }

            // The four sizes are converted once and reused. A result of zero or less means the
            // template's own font size is kept, since every SetFontSize below is guarded by a
            // greater-than-zero test.
            int contentFont = Convert.ToInt32(model.ContentFontSize);
            int headerFont = Convert.ToInt32(model.HeaderFontSize);
            int memberFont = Convert.ToInt32(model.MemberFontSize);
            int footerFont = Convert.ToInt32(model.FooterFontSize);
            // styleMatch gates content-font sizing of the item lists and the totals section; the
            // discount section and header rows apply their fonts without it.
            bool styleMatch = model.PrintStyle == DecodeString(2606);

            // Looked up by its literal name; the title text and optional suffix are built into it
            // below.
            TextBlock titleLabel = page.FindName("lblRestaurantname") as TextBlock;

            if (titleLabel != null)
            {
                // Two shared switches: whether a title suffix is printed at all, and whether it
                // goes on a separate TextBlock instead of being appended to the title.
                bool showTitleSuffix = GetConfigBool(DecodeString(3896), DecodeString(1080));
                bool suffixOnOwnLine = GetConfigBool(DecodeString(3952), DecodeString(1080));

                // With a print title from the model the suffix rules apply; without one the
                // company name is used and only the QR flag is decided.
                if (!string.IsNullOrEmpty(model.PrintTitle))
                {
                    titleLabel.Text = model.PrintTitle;

                    // Order source 3 always gets the same fixed suffix, whatever the settled
                    // state.
                    if (model.OrderData.i_order_source == 3)
                    {
                        // Separate-line mode shows the suffix TextBlock and leaves the title and
                        // printQrCode unchanged.
                        if (showTitleSuffix && suffixOnOwnLine)
                        {
                            TextBlock suffixLabel = page.FindName(DecodeString(4022)) as TextBlock;
                            if (suffixLabel != null)
                            {
                                suffixLabel.Text = DecodeString(4050);
                                suffixLabel.Visibility = Visibility.Visible;
                            }
                        }
                        else if (showTitleSuffix)
                        {
                            // Inline mode appends the suffix to the title and turns the QR code
                            // off for this source.
                            titleLabel.Text = model.PrintTitle + DecodeString(4050);
                            printQrCode = false;
                        }
                    }
                    else
                    {
                        // Other sources pick between two suffix texts by settled state.
                        if (showTitleSuffix && suffixOnOwnLine)
                        {
                            TextBlock suffixLabel = page.FindName(DecodeString(4022)) as TextBlock;
                            if (suffixLabel != null)
                            {
                                // This settled test uses the leave-order flag instead of
                                // CurrentOrder. Example: CheckOutInfo null, i_leave_order 1,
                                // orderSeq 3 takes the first text; orderSeq 0 takes the second.
                                if (model.CheckOutInfo != null || (model.OrderData.i_leave_order == 1 && orderSeq > 0))
                                {
                                    suffixLabel.Text = DecodeString(7458);
                                }
                                else
                                {
                                    suffixLabel.Text = DecodeString(4060);
                                }
                                suffixLabel.Visibility = Visibility.Visible;
                            }
                        }
                        else if (showTitleSuffix)
                        {
                            // Inline variant of the same choice; only the unsettled text also
                            // clears printQrCode, so a settled inline title keeps the QR code.
                            if (model.CheckOutInfo != null || (model.OrderData.i_leave_order == 1 && orderSeq > 0))
                            {
                                titleLabel.Text = model.PrintTitle + DecodeString(7458);
                            }
                            else
                            {
                                titleLabel.Text = model.PrintTitle + DecodeString(4060);
                                printQrCode = false;
                            }
                        }
                    }
                }
                else
                {
                    // Without a print title the QR code is suppressed for source 3 or for an
                    // unsettled bill, regardless of the suffix switches.
                    if (model.OrderData.i_order_source == 3
                        || !(model.CheckOutInfo != null || (model.OrderData.i_leave_order == 1 && orderSeq > 0)))
                    {
                        printQrCode = false;
                    }

                    // Takes the first company record only; when the list is empty the template's
                    // title text stays.
                    GarviTro.sys_comp_info m_Company = GarviTro.BLL.SystemManagement.CompanyManager.Instance().getGsxxLBList().FirstOrDefault();

                    if (m_Company != null)
                    {
                        //公司名称
                        titleLabel.Text = m_Company.s_company_name;
                    }
                }
            }

            // Runs after all title branches, so the marker ends up after any inline suffix.
            if (userDefinePrint)
            {
                titleLabel.Text = titleLabel.Text + DecodeString(1594);
            }

            // Shared locals reused by every section below; each is reassigned by FindName before
            // use, so a value from an earlier section never leaks into a later one when the lookup
            // succeeds.
            TextBlock label;
            TextBlock caption;
            WrapPanel panel;

            // Table row is made visible only when a table name exists and its switch is on;
            // otherwise the panel keeps the visibility set in the template.
            if (!string.IsNullOrEmpty(model.TableName) && GetConfigBool(DecodeString(4070), DecodeString(1080)))
            {
                panel = page.FindName(DecodeString(594)) as WrapPanel;
                if (panel != null)
                {
                    panel.Visibility = Visibility.Visible;
                    label = page.FindName(DecodeString(618)) as TextBlock;
                    if (label != null)
                    {
                        label.Text = model.TableName;
                        // The caption is looked up and resized only when the value label exists
                        // and headerFont is positive; the same pattern repeats for most rows
                        // below.
                        if (headerFont > 0)
                        {
                            SetFontSize(label, headerFont);
                            caption = page.FindName(DecodeString(14700)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, headerFont);
                            }
                        }
                    }
                }
            }

            // Server row: unlike table, region and room, its text is always filled and the panel
            // is collapsed when the switch is off rather than shown when on.
            panel = page.FindName(DecodeString(4474)) as WrapPanel;
            if (panel != null)
            {
                bool showServer = GetConfigBool(DecodeString(4504), DecodeString(1080));
                label = page.FindName(DecodeString(4548)) as TextBlock;
                if (label != null)
                {
                    if (headerFont > 0)
                    {
                        SetFontSize(label, headerFont);
                        caption = page.FindName(DecodeString(19716)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, headerFont);
                        }
                    }
                    // s_operate_name is written even when the row is about to be collapsed.
                    label.Text = model.s_operate_name;
                }
                // Collapsed removes the row from layout, so rows beneath move up.
                if (!showServer)
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }

            // Region row follows the table-row pattern: both a non-empty RegionName and the switch
            // are needed.
            if (!string.IsNullOrEmpty(model.RegionName) && GetConfigBool(DecodeString(4118), DecodeString(1080)))
            {
                panel = page.FindName(DecodeString(692)) as WrapPanel;
                if (panel != null)
                {
                    panel.Visibility = Visibility.Visible;
                    label = page.FindName(DecodeString(644)) as TextBlock;
                    if (label != null)
                    {
                        label.Text = model.RegionName;
                        if (headerFont > 0)
                        {
                            SetFontSize(label, headerFont);
                            caption = page.FindName(DecodeString(14818)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, headerFont);
                            }
                        }
                    }
                }
            }

            // Room row follows the same pattern with RoomName and its own switch.
            if (!string.IsNullOrEmpty(model.RoomName) && GetConfigBool(DecodeString(4162), DecodeString(1080)))
            {
                panel = page.FindName(DecodeString(4210)) as WrapPanel;
                if (panel != null)
                {
                    panel.Visibility = Visibility.Visible;
                    label = page.FindName(DecodeString(666)) as TextBlock;
                    if (label != null)
                    {
                        label.Text = model.RoomName;
                        if (headerFont > 0)
                        {
                            SetFontSize(label, headerFont);
                            caption = page.FindName(DecodeString(14892)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, headerFont);
                            }
                        }
                    }
                }
            }

            //根据收银源头处理，两种情况一种是根据手牌pk取，一种是根据订单pk取
            if ((model.OrderData.i_room_pk > 0 || model.OrderData.i_hand_pk > 0)
                && GetConfigBool(DecodeString(4234), DecodeString(1080)))
            {
                // Hand-card row is attempted when the order has a room key or a hand key above
                // zero and the switch is on; either way the text is model.HandCardNo.
                panel = page.FindName(DecodeString(4290)) as WrapPanel;
                if (panel != null)
                {
                    panel.Visibility = Visibility.Visible;
                    label = page.FindName(DecodeString(4324)) as TextBlock;
                    if (label != null)
                    {
                        label.Text = model.HandCardNo;
                        if (headerFont > 0)
                        {
                            SetFontSize(label, headerFont);
                            caption = page.FindName(DecodeString(19628)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, headerFont);
                            }
                        }
                    }
                    else
                    {
                        // Only this row collapses its panel when the value label is missing, so an
                        // empty row is not shown after being made visible.
                        panel.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // Caller-number row: panel found, switch on and a non-empty CallerNo are all required
            // before it is shown.
            panel = page.FindName(DecodeString(4360)) as WrapPanel;
            if (panel != null
                && GetConfigBool(DecodeString(4390), DecodeString(1080))
                && !string.IsNullOrEmpty(model.CallerNo))
            {
                panel.Visibility = Visibility.Visible;
                label = page.FindName(DecodeString(4442)) as TextBlock;
                if (label != null)
                {
                    label.Text = model.CallerNo;
                    if (headerFont > 0)
                    {
                        SetFontSize(label, headerFont);
                        caption = page.FindName(DecodeString(19674)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, headerFont);
                        }
                    }
                }
            }

            // The bill number row is sized with the footer font, not the header font.
            label = page.FindName(DecodeString(570)) as TextBlock;
            if (label != null)
            {
                if (footerFont > 0)
                {
                    SetFontSize(label, footerFont);
                    caption = page.FindName(DecodeString(14966)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, footerFont);
                    }
                }
                label.Text = model.BillNo;
            }

            // Opening-time row: text is always written, and both the label and, when found in the
            // sizing branch, its caption are collapsed when the switch is off.
            label = page.FindName(DecodeString(1676)) as TextBlock;
            if (label != null)
            {
                bool showOpenTime = GetConfigBool(DecodeString(19758), DecodeString(1080));
                if (headerFont > 0)
                {
                    SetFontSize(label, headerFont);
                    caption = page.FindName(DecodeString(15062)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, headerFont);
                        if (!showOpenTime)
                        {
                            caption.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                label.Text = model.OpenTime;
                if (!showOpenTime)
                {
                    label.Visibility = Visibility.Collapsed;
                }
            }

            // Cashier row uses the same show-or-collapse pattern as the opening time, with its own
            // switch.
            label = page.FindName(DecodeString(4632)) as TextBlock;
            if (label != null)
            {
                bool showCashier = GetConfigBool(DecodeString(19810), DecodeString(1080));
                if (headerFont > 0)
                {
                    SetFontSize(label, headerFont);
                    caption = page.FindName(DecodeString(19860)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, headerFont);
                        if (!showCashier)
                        {
                            caption.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                label.Text = model.CashierName;
                if (!showCashier)
                {
                    label.Visibility = Visibility.Collapsed;
                }
            }

            // Checkout time is read from CheckOutInfo.t_create_time and printed with a 24-hour
            // clock to the minute, without seconds.
            label = page.FindName(DecodeString(19894)) as TextBlock;
            if (label != null)
            {
                if (headerFont > 0)
                {
                    SetFontSize(label, headerFont);
                    caption = page.FindName(DecodeString(19918)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, headerFont);
                    }
                }
                label.Text = model.CheckOutInfo.t_create_time.Value.ToString("yyyy-MM-dd HH:mm");
            }

            // Print time is the local clock at the moment this page is built, in the same format
            // as the checkout time.
            label = page.FindName("lblPrintTime") as TextBlock;
            if (label != null)
            {
                if (headerFont > 0)
                {
                    SetFontSize(label, headerFont);
                    caption = page.FindName(DecodeString(19952)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, headerFont);
                    }
                }
                label.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            }

            // Remark is written as given; an empty remark leaves an empty TextBlock in place.
            label = page.FindName(DecodeString(732)) as TextBlock;
            if (label != null)
            {
                if (headerFont > 0)
                {
                    SetFontSize(label, headerFont);
                    caption = page.FindName(DecodeString(15236)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, headerFont);
                    }
                }
                label.Text = model.Remark;
            }
            #endregion

            #region 折扣和优惠的信息
            // Discount section: each of the six rows needs both its value label and its panel.
            // Switch on: the amount is written with the shared number format and contentFont is
            // applied without checking styleMatch. Switch off: the panel is collapsed. If either
            // control is missing the row is left untouched.
            panel = page.FindName(DecodeString(4712)) as WrapPanel;
            label = page.FindName(DecodeString(4738)) as TextBlock;
            if (label != null && panel != null)
            {
                if (GetConfigBool(DecodeString(4766), DecodeString(1080)))
                {
                    if (contentFont > 0)
                    {
                        SetFontSize(label, contentFont);
                        caption = page.FindName(DecodeString(19990)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, contentFont);
                        }
                    }
                    // DecodeString(894) is the one format string used for every money value on
                    // this page, so changing it changes them all.
                    label.Text = model.GoodsTotal.ToString(DecodeString(894));
                }
                else
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }

            // Same pattern for ServesTotal with its own controls and switch.
            label = page.FindName(DecodeString(4820)) as TextBlock;
            panel = page.FindName(DecodeString(4848)) as WrapPanel;
            if (label != null && panel != null)
            {
                if (GetConfigBool(DecodeString(4874), DecodeString(1080)))
                {
                    if (contentFont > 0)
                    {
                        SetFontSize(label, contentFont);
                        caption = page.FindName(DecodeString(20028)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, contentFont);
                        }
                    }
                    label.Text = model.ServesTotal.ToString(DecodeString(894));
                }
                else
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }

            // Same pattern for RemainGoodsTotal.
            label = page.FindName(DecodeString(4926)) as TextBlock;
            panel = page.FindName(DecodeString(4952)) as WrapPanel;
            if (label != null && panel != null)
            {
                if (GetConfigBool(DecodeString(4976), DecodeString(1080)))
                {
                    if (contentFont > 0)
                    {
                        SetFontSize(label, contentFont);
                        caption = page.FindName(DecodeString(20066)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, contentFont);
                        }
                    }
                    label.Text = model.RemainGoodsTotal.ToString(DecodeString(894));
                }
                else
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }

            // Same pattern for RemainServesTotal.
            label = page.FindName(DecodeString(20136)) as TextBlock;
            panel = page.FindName(DecodeString(20168)) as WrapPanel;
            if (label != null && panel != null)
            {
                if (GetConfigBool(DecodeString(20198), DecodeString(1080)))
                {
                    if (contentFont > 0)
                    {
                        SetFontSize(label, contentFont);
                        caption = page.FindName(DecodeString(20256)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, contentFont);
                        }
                    }
                    label.Text = model.RemainServesTotal.ToString(DecodeString(894));
                }
                else
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }

            // Same pattern for LadderPlayerTotal.
            label = page.FindName(DecodeString(5034)) as TextBlock;
            panel = page.FindName(DecodeString(5058)) as WrapPanel;
            if (label != null && panel != null)
            {
                if (GetConfigBool(DecodeString(5080), DecodeString(1080)))
                {
                    if (contentFont > 0)
                    {
                        SetFontSize(label, contentFont);
                        caption = page.FindName(DecodeString(20102)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, contentFont);
                        }
                    }
                    label.Text = model.LadderPlayerTotal.ToString(DecodeString(894));
                }
                else
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }

            // Same pattern for DiscountTotal.
            label = page.FindName(DecodeString(5126)) as TextBlock;
            panel = page.FindName(DecodeString(5150)) as WrapPanel;
            if (label != null && panel != null)
            {
                if (GetConfigBool(DecodeString(5172), DecodeString(1080)))
                {
                    if (contentFont > 0)
                    {
                        SetFontSize(label, contentFont);
                        caption = page.FindName(DecodeString(21424)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, contentFont);
                        }
                    }
                    label.Text = model.DiscountTotal.ToString(DecodeString(894));
                }
                else
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }

            // Same pattern for ConsumeTotal, the last row of the discount section.
            label = page.FindName(DecodeString(5218)) as TextBlock;
            panel = page.FindName(DecodeString(5244)) as WrapPanel;
            if (label != null && panel != null)
            {
                if (GetConfigBool(DecodeString(5268), DecodeString(1080)))
                {
                    if (contentFont > 0)
                    {
                        SetFontSize(label, contentFont);
                        caption = page.FindName(DecodeString(20298)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, contentFont);
                        }
                    }
                    label.Text = model.ConsumeTotal.ToString(DecodeString(894));
                }
                else
                {
                    panel.Visibility = Visibility.Collapsed;
                }
            }
            #endregion

            #region 阶梯玩家信息
            {
                // Ladder-player list is bound only when its ListBox exists, the list has at least
                // one entry and the switch is on; in every other case its grid is collapsed if
                // found.
                Grid ladderGrid = page.FindName(DecodeString(21458)) as Grid;
                bool showLadder = GetConfigBool(DecodeString(21494), DecodeString(1080));
                ListBox itemsControl = page.FindName("icLadderPlayer") as ListBox;
                if (itemsControl != null
                    && model.BillLadderPlayerList != null
                    && model.BillLadderPlayerList.Count > 0
                    && showLadder)
                {
                    if (contentFont > 0 && styleMatch)
                    {
                        // Font is set before binding, and only when contentFont is positive and
                        // styleMatch holds.
                        SetListFontSize(itemsControl, contentFont);
                    }
                    BindItems(itemsControl, model.BillLadderPlayerList);
                }
                else if (ladderGrid != null)
                {
                    ladderGrid.Visibility = Visibility.Collapsed;
                }
            }
            #endregion

            #region 折扣/支付
            {
                //支付方式
                ListBox itemsControl = page.FindName("icBillPayment") as ListBox;
                // The payment list has no grid to collapse and no emptiness check; it is bound
                // whenever its ListBox is found, even with a null or empty list.
                if (itemsControl != null)
                {
                    if (contentFont > 0 && styleMatch)
                    {
                        SetListFontSize(itemsControl, contentFont);
                    }
                    BindItems(itemsControl, model.BillPayMentInfoList);
                }
            }
            #endregion

            #region 套餐
            {
                // Package list: a null or empty list collapses the grid; otherwise it is bound if
                // the ListBox exists.
                Grid packageGrid = page.FindName(DecodeString(6708)) as Grid;
                ListBox itemsControl = page.FindName("icPackage") as ListBox;
                if (model.BillPackageInfoList == null || model.BillPackageInfoList.Count == 0)
                {
                    if (packageGrid != null)
                    {
                        packageGrid.Visibility = Visibility.Collapsed;
                    }
                }
                else if (itemsControl != null)
                {
                    if (contentFont > 0 && styleMatch)
                    {
                        SetListFontSize(itemsControl, contentFont);
                    }
                    BindItems(itemsControl, model.BillPackageInfoList);
                }
            }
            #endregion

            #region 菜品信息
            {
                // Goods list follows the package pattern with BillGoodsInfoList.
                Grid goodsGrid = page.FindName(DecodeString(6784)) as Grid;
                ListBox itemsControl = page.FindName("icBillGoods") as ListBox;
                if (model.BillGoodsInfoList == null || model.BillGoodsInfoList.Count == 0)
                {
                    if (goodsGrid != null)
                    {
                        goodsGrid.Visibility = Visibility.Collapsed;
                    }
                }
                else if (itemsControl != null)
                {
                    if (contentFont > 0 && styleMatch)
                    {
                        SetListFontSize(itemsControl, contentFont);
                    }
                    BindItems(itemsControl, model.BillGoodsInfoList);
                }
            }
            #endregion

            #region 台位服务信息
            {
                // Serves list follows the same pattern with BillServesInfoList.
                Grid servesGrid = page.FindName(DecodeString(6814)) as Grid;
                ListBox itemsControl = page.FindName("icServesInfo") as ListBox;
                if (model.BillServesInfoList == null || model.BillServesInfoList.Count == 0)
                {
                    if (servesGrid != null)
                    {
                        servesGrid.Visibility = Visibility.Collapsed;
                    }
                }
                else if (itemsControl != null)
                {
                    if (contentFont > 0 && styleMatch)
                    {
                        SetListFontSize(itemsControl, contentFont);
                    }
                    BindItems(itemsControl, model.BillServesInfoList);
                }
            }
            #endregion

            #region 合计
            // Totals section: count labels get a fixed prefix followed by the count, so GoodsCount
            // 3 prints that prefix then "3". All sizing here needs both a positive contentFont and
            // styleMatch.
            label = page.FindName(DecodeString(6884)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                    caption = page.FindName(DecodeString(21590)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, contentFont);
                    }
                }
                label.Text = DecodeString(6916) + model.GoodsCount.ToString();
            }

            // Amount labels get a different fixed prefix plus the formatted amount; only the value
            // label is resized, with no caption lookup.
            label = page.FindName(DecodeString(6926)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                }
                label.Text = DecodeString(5416) + model.GoodsAmount.ToString(DecodeString(894));
            }

            // keepServesCount comes from local configuration and servesStyle from shared
            // configuration. The label is hidden only when keep is off and the style equals the
            // same value styleMatch compares against.
            bool keepServesCount = GetLocalConfigBool(DecodeString(2444), DecodeString(1080));
            string servesStyle = GetConfigValue(DecodeString(2488), DecodeString(1080));
            if (!keepServesCount && servesStyle == DecodeString(2606))
            {
                TextBlock hiddenLabel = page.FindName(DecodeString(6956)) as TextBlock;
                if (hiddenLabel != null)
                {
                    // Hidden, unlike Collapsed, keeps the label's layout space, so the
                    // neighbouring totals do not shift.
                    hiddenLabel.Visibility = Visibility.Hidden;
                }
            }

            // Serves count uses the count prefix, like the goods count.
            label = page.FindName(DecodeString(6976)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                    caption = page.FindName(DecodeString(21620)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, contentFont);
                    }
                }
                label.Text = DecodeString(6916) + model.ServesCount.ToString();
            }

            // Serves amount uses the amount prefix and the shared format.
            label = page.FindName(DecodeString(7010)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                }
                label.Text = DecodeString(5416) + model.ServesAmount.ToString(DecodeString(894));
            }

            // Package count, same pattern as the other counts.
            label = page.FindName(DecodeString(7042)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                    caption = page.FindName(DecodeString(21652)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, contentFont);
                    }
                }
                label.Text = DecodeString(6916) + model.PackageCount.ToString();
            }

            // Package amount, same pattern as the other amounts.
            label = page.FindName(DecodeString(7078)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                }
                label.Text = DecodeString(5416) + model.PackageAmount.ToString(DecodeString(894));
            }

            // Receivable amount is written without a prefix, only the shared format.
            label = page.FindName(DecodeString(5426)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                    caption = page.FindName(DecodeString(5380)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, contentFont);
                    }
                }
                label.Text = model.ReceivableAmount.ToString(DecodeString(894));
            }

            // Paid amount, same pattern as receivable.
            label = page.FindName(DecodeString(5518)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                    caption = page.FindName(DecodeString(5474)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, contentFont);
                    }
                }
                label.Text = model.PaidAmount.ToString(DecodeString(894));
            }

            // Change amount, same pattern.
            label = page.FindName(DecodeString(5452)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                    caption = page.FindName(DecodeString(20334)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, contentFont);
                    }
                }
                label.Text = model.ChangeAmount.ToString(DecodeString(894));
            }

            // Free amount, same pattern.
            label = page.FindName(DecodeString(7112)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                    caption = page.FindName(DecodeString(20366)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, contentFont);
                    }
                }
                label.Text = model.FreeAmount.ToString(DecodeString(894));
            }

            // Rounding amount, the last total on the page.
            label = page.FindName(DecodeString(7134)) as TextBlock;
            if (label != null)
            {
                if (contentFont > 0 && styleMatch)
                {
                    SetFontSize(label, contentFont);
                    caption = page.FindName(DecodeString(20398)) as TextBlock;
                    if (caption != null)
                    {
                        SetFontSize(caption, contentFont);
                    }
                }
                label.Text = model.RoundAmount.ToString(DecodeString(894));
            }
            #endregion

            #region 会员信息
            // No member: the whole member grid is collapsed and none of the member rows below are
            // touched.
            if (model.MemberInfo == null)
            {
                Grid memberGrid = page.FindName(DecodeString(5612)) as Grid;
                if (memberGrid != null)
                {
                    memberGrid.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Member name is always written when a member exists; it has no switch.
                label = page.FindName(DecodeString(5630)) as TextBlock;
                if (label != null)
                {
                    if (memberFont > 0)
                    {
                        SetFontSize(label, memberFont);
                        caption = page.FindName(DecodeString(20434)) as TextBlock;
                        if (caption != null)
                        {
                            SetFontSize(caption, memberFont);
                        }
                    }
                    label.Text = model.MemberInfo.MemberName;
                }

                // Card number, level, points and balance are each governed by a local
                // configuration switch, while phone and card type use shared configuration. A
                // switch that is on fills the label but does not set the panel visible, so the
                // template decides that.
                if (GetLocalConfigBool(DecodeString(5654), DecodeString(1080)))
                {
                    label = page.FindName(DecodeString(5714)) as TextBlock;
                    if (label != null)
                    {
                        if (memberFont > 0)
                        {
                            SetFontSize(label, memberFont);
                            caption = page.FindName(DecodeString(20468)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, memberFont);
                            }
                        }
                        // The else branch collapses the card-number panel instead of writing the
                        // text.
                        label.Text = model.MemberInfo.CardNo;
                    }
                }
                else
                {
                    panel = page.FindName(DecodeString(5696)) as WrapPanel;
                    if (panel != null)
                    {
                        panel.Visibility = Visibility.Collapsed;
                    }
                }

                // Level row follows the same switch-or-collapse pattern.
                if (GetLocalConfigBool(DecodeString(5734), DecodeString(1080)))
                {
                    label = page.FindName(DecodeString(5812)) as TextBlock;
                    if (label != null)
                    {
                        if (memberFont > 0)
                        {
                            SetFontSize(label, memberFont);
                            caption = page.FindName(DecodeString(20498)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, memberFont);
                            }
                        }
                        label.Text = model.MemberInfo.LevelName;
                    }
                }
                else
                {
                    panel = page.FindName(DecodeString(5784)) as WrapPanel;
                    if (panel != null)
                    {
                        panel.Visibility = Visibility.Collapsed;
                    }
                }

                // Points are written with the money format string, like the amounts.
                if (GetLocalConfigBool(DecodeString(5842), DecodeString(1080)))
                {
                    label = page.FindName(DecodeString(5918)) as TextBlock;
                    if (label != null)
                    {
                        if (memberFont > 0)
                        {
                            SetFontSize(label, memberFont);
                            caption = page.FindName(DecodeString(20538)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, memberFont);
                            }
                        }
                        label.Text = model.MemberInfo.Points.ToString(DecodeString(894));
                    }
                }
                else
                {
                    panel = page.FindName(DecodeString(5892)) as WrapPanel;
                    if (panel != null)
                    {
                        panel.Visibility = Visibility.Collapsed;
                    }
                }

                // Balance row, same pattern, also using the money format.
                if (GetLocalConfigBool(DecodeString(5946), DecodeString(1080)))
                {
                    label = page.FindName(DecodeString(1822)) as TextBlock;
                    if (label != null)
                    {
                        if (memberFont > 0)
                        {
                            SetFontSize(label, memberFont);
                            caption = page.FindName(DecodeString(20576)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, memberFont);
                            }
                        }
                        label.Text = model.MemberInfo.Balance.ToString(DecodeString(894));
                    }
                }
                else
                {
                    panel = page.FindName(DecodeString(5998)) as WrapPanel;
                    if (panel != null)
                    {
                        panel.Visibility = Visibility.Collapsed;
                    }
                }

                // Phone row uses a shared configuration switch.
                if (GetConfigBool(DecodeString(7160), DecodeString(1080)))
                {
                    label = page.FindName(DecodeString(7234)) as TextBlock;
                    if (label != null)
                    {
                        if (memberFont > 0)
                        {
                            SetFontSize(label, memberFont);
                            caption = page.FindName(DecodeString(20616)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, memberFont);
                            }
                        }
                        label.Text = model.MemberInfo.Phone;
                    }
                }
                else
                {
                    panel = page.FindName(DecodeString(7212)) as WrapPanel;
                    if (panel != null)
                    {
                        panel.Visibility = Visibility.Collapsed;
                    }
                }

                // Card-type row also writes fixed texts into two other TextBlocks before filling
                // the value label.
                if (GetConfigBool(DecodeString(7258), DecodeString(1080)))
                {
                    label = page.FindName(DecodeString(7348)) as TextBlock;
                    if (label != null)
                    {
                        label.Text = DecodeString(7368);
                    }
                    label = page.FindName(DecodeString(7376)) as TextBlock;
                    if (label != null)
                    {
                        label.Text = DecodeString(7396);
                    }
                    label = page.FindName(DecodeString(7406)) as TextBlock;
                    if (label != null)
                    {
                        if (memberFont > 0)
                        {
                            SetFontSize(label, memberFont);
                            caption = page.FindName(DecodeString(20650)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, memberFont);
                            }
                        }
                        // One particular CardType value is replaced by a fixed display text; any
                        // other value is printed as stored.
                        if (model.MemberInfo.CardType == DecodeString(7438))
                        {
                            label.Text = DecodeString(7446);
                        }
                        else
                        {
                            label.Text = model.MemberInfo.CardType;
                        }
                    }
                }
                else
                {
                    // Switch off collapses the card-type panel; the two fixed texts are then not
                    // written.
                    panel = page.FindName(DecodeString(7318)) as WrapPanel;
                    if (panel != null)
                    {
                        panel.Visibility = Visibility.Collapsed;
                    }
                }
            }
            #endregion

            #region 荐位包房优惠
            // Remaining-times section is made visible only when its switch is on and the list has
            // entries; otherwise the grid and total panel keep the template's visibility.
            if (GetConfigBool(DecodeString(6026), DecodeString(1080))
                && model.BillRemainTimesInfoList != null
                && model.BillRemainTimesInfoList.Count > 0)
            {
                Grid remainGrid = page.FindName(DecodeString(6090)) as Grid;
                if (remainGrid != null)
                {
                    remainGrid.Visibility = Visibility.Visible;
                    ListBox itemsControl = page.FindName("icRemainTimes") as ListBox;
                    // Sized with the member font, not the content font, and without the styleMatch
                    // test.
                    if (memberFont > 0)
                    {
                        SetListFontSize(itemsControl, memberFont);
                    }
                    // Binding happens only when the grid was found, since the list lookup sits
                    // inside that branch.
                    BindItems(itemsControl, model.BillRemainTimesInfoList);
                }

                // The total panel is handled on its own, so it can show even if the grid lookup
                // failed.
                panel = page.FindName(DecodeString(21686)) as WrapPanel;
                if (panel != null)
                {
                    panel.Visibility = Visibility.Visible;
                    label = page.FindName("lblRemainTimesTotal") as TextBlock;
                    if (label != null)
                    {
                        if (memberFont > 0)
                        {
                            SetFontSize(label, memberFont);
                            caption = page.FindName(DecodeString(21764)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, memberFont);
                            }
                        }
                        // Total is the sum of RemainTimes over all entries; entries of 2 and 3
                        // print "5".
                        label.Text = model.BillRemainTimesInfoList.Sum(x => x.RemainTimes).ToString();
                    }
                }
            }
            #endregion

            #region 活动指能优惠
            // Coupon section mirrors the remaining-times section with its own switch, grid and
            // list.
            if (GetConfigBool(DecodeString(21814), DecodeString(1080))
                && model.BillCoupsonAmountInfoList != null
                && model.BillCoupsonAmountInfoList.Count > 0)
            {
                Grid couponGrid = page.FindName(DecodeString(21872)) as Grid;
                if (couponGrid != null)
                {
                    couponGrid.Visibility = Visibility.Visible;
                    ListBox itemsControl = page.FindName("icCoupsonAmount") as ListBox;
                    if (memberFont > 0)
                    {
                        SetListFontSize(itemsControl, memberFont);
                    }
                    // The coupon list is bound with the member font rule used just above.
                    BindItems(itemsControl, model.BillCoupsonAmountInfoList);
                }

                panel = page.FindName(DecodeString(21960)) as WrapPanel;
                if (panel != null)
                {
                    panel.Visibility = Visibility.Visible;
                    label = page.FindName("lblCoupsonAmountTotal") as TextBlock;
                    if (label != null)
                    {
                        if (memberFont > 0)
                        {
                            SetFontSize(label, memberFont);
                            caption = page.FindName(DecodeString(22046)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, memberFont);
                            }
                        }
                        // Total is the sum of CouponTimes over all entries, printed with default
                        // formatting.
                        label.Text = model.BillCoupsonAmountInfoList.Sum(x => x.CouponTimes).ToString();
                    }
                }
            }
            #endregion

            #region 页脚
            // Both footer panels are looked up first, then each is shown or collapsed separately.
            WrapPanel footerNotePanel = page.FindName(DecodeString(986)) as WrapPanel;
            WrapPanel footerAddressPanel = page.FindName(DecodeString(1010)) as WrapPanel;

            if (footerNotePanel != null)
            {
                // The note shows only when the text is non-empty and its local switch is on;
                // either failure collapses the panel.
                if (string.IsNullOrEmpty(model.FooterNote))
                {
                    footerNotePanel.Visibility = Visibility.Collapsed;
                }
                else if (!GetLocalConfigBool(DecodeString(1114), DecodeString(1080)))
                {
                    footerNotePanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // The footer font applies to the note and its caption.
                    label = page.FindName(DecodeString(1160)) as TextBlock;
                    if (label != null)
                    {
                        if (footerFont > 0)
                        {
                            SetFontSize(label, footerFont);
                            caption = page.FindName(DecodeString(15426)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, footerFont);
                            }
                        }
                        label.Text = model.FooterNote;
                    }
                }
            }

            // The address follows the same two-condition rule as the note, with its own local
            // switch.
            if (footerAddressPanel != null)
            {
                if (string.IsNullOrEmpty(model.FooterAddress))
                {
                    footerAddressPanel.Visibility = Visibility.Collapsed;
                }
                else if (!GetLocalConfigBool(DecodeString(1032), DecodeString(1080)))
                {
                    footerAddressPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    label = page.FindName(DecodeString(1090)) as TextBlock;
                    if (label != null)
                    {
                        if (footerFont > 0)
                        {
                            SetFontSize(label, footerFont);
                            caption = page.FindName(DecodeString(15306)) as TextBlock;
                            if (caption != null)
                            {
                                SetFontSize(caption, footerFont);
                            }
                        }
                        label.Text = model.FooterAddress;
                    }
                }
            }
            #endregion

            #region 图片和二维码
            // Picture data comes from shared configuration with _defaultImageConfig as fallback.
            // The APP key is chosen from the class field _checkOutSource, not from the
            // checkoutsource parameter.
            string imageData = GetConfigValue(DecodeString(2994), _defaultImageConfig);
            if (_checkOutSource == CheckOutPrintSource.CheckOutSource_APP)
            {
                imageData = GetConfigValue(DecodeString(18712), _defaultImageConfig);
            }

            // Empty picture data leaves the image as the template has it.
            if (!string.IsNullOrEmpty(imageData))
            {
                Image image = page.FindName(DecodeString(6172)) as Image;
                if (image != null)
                {
                    // Made visible before conversion; a null conversion result leaves the
                    // template's source in place.
                    image.Visibility = Visibility.Visible;
                    BitmapSource imageSource = imageData.ToBitmapSource();
                    try
                    {
                        if (imageSource != null)
                        {
                            image.Source = imageSource;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Skipped whenever a title branch above cleared printQrCode.
            if (printQrCode)
            {
                string qrSwitch = GetLocalConfigValue(DecodeString(20692), DecodeString(1080));
                string qrPrinterSwitch = GetLocalConfigValue(DecodeString(20752), DecodeString(1080));
                string detailMode = GetLocalConfigValue(DecodeString(20810), DecodeString(1080));

                // Both local switches must equal the same value used for styleMatch; the third
                // setting then picks between detail printing and an on-page QR code.
                if (qrSwitch == DecodeString(2606) && qrPrinterSwitch == DecodeString(2606))
                {
                    // Detail mode sends each entry of orderDDs to PrintOrderDetail with the same
                    // printer and print type, one call per entry, and draws no QR code on this
                    // page. A null orderDDs falls through to the QR branch.
                    if (detailMode == DecodeString(11238) && model.orderDDs != null)
                    {
                        foreach (string orderDD in model.orderDDs)
                        {
                            PrintOrderDetail(printerName, eprintType, orderDD);
                        }
                    }
                    else
                    {
                        // Any exception here leaves the method, so this page is never added to
                        // doc.
                        try
                        {
                            // QR payload is built by IServer.MakeAccessGateQrData from the bill
                            // number; errorCode is filled by reference but not read here. An empty
                            // result skips the drawing.
                            string content = model.BillNo;
                            string errorCode = "";
                            string codeStr = IServer.MakeAccessGateQrData(content, ref errorCode);

                            Image imHzymErrorCodeoge = page.FindName("imgHzymErrorCode") as Image;
                            if (imHzymErrorCodeoge != null && !string.IsNullOrEmpty(codeStr))
                            {
                                // ZXing options: no ECI segment, UTF-8 text, a one-module quiet
                                // zone, and a bitmap sized to the template Image's Width and
                                // Height truncated to integers.
                                QrCodeEncodingOptions options = new QrCodeEncodingOptions();
                                options.DisableECI = true;
                                options.CharacterSet = "UTF-8";
                                options.Margin = 1;
                                //生成的图片长宽
                                options.Width = (int)imHzymErrorCodeoge.Width;
                                options.Height = (int)imHzymErrorCodeoge.Height;

                                BarcodeWriter barcodeWriter = new BarcodeWriter();
                                barcodeWriter.Format = BarcodeFormat.QR_CODE;
                                barcodeWriter.Options = options;
                                // Write renders the QR bitmap, which is converted for WPF before
                                // the image and its label are made visible.
                                var bitmap = barcodeWriter.Write(codeStr);
                                imHzymErrorCodeoge.Source = bitmap.ToBitmapSource();
                                imHzymErrorCodeoge.Visibility = Visibility.Visible;

                                Label language = page.FindName("lblHzymErrorCode") as Label;
                                if (language != null)
                                {
                                    language.Visibility = Visibility.Visible;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                }
            }
            #endregion

            // A fixed height of 5000 device-independent units, about 52 inches at 96 per inch, set
            // after the content is filled.
            page.Height = 5000d;

            #region 储值卡信息
            // Stored-value card section: grid shown, card number and balance filled only when
            // CardInfo exists; otherwise the template's state stays.
            if (model.CardInfo != null)
            {
                Grid cardGrid = page.FindName(DecodeString(6204)) as Grid;
                if (cardGrid != null)
                {
                    cardGrid.Visibility = Visibility.Visible;
                }

                label = page.FindName(DecodeString(6220)) as TextBlock;
                if (label != null)
                {
                    label.Text = model.CardInfo.CardNo;
                }

                label = page.FindName(DecodeString(6256)) as TextBlock;
                if (label != null)
                {
                    // Balance uses the shared money format.
                    label.Text = model.CardInfo.Balance.ToString(DecodeString(894));
                }
            }
            #endregion

            // Bottom text is written when the label exists and the text is non-empty, with the
            // footer font when positive; every other case takes the collapse branch.
            label = page.FindName(DecodeString(6292)) as TextBlock;
            if (label != null && !string.IsNullOrEmpty(model.BottomText))
            {
                if (footerFont > 0)
                {
                    SetFontSize(label, footerFont);
                }
                label.Text = model.BottomText;
            }
            else
            {
                label.Visibility = Visibility.Collapsed;
            }

            // The page is added to a PageContent through IAddChild, and that PageContent is
            // appended, so this receipt becomes the last page of doc.
            PageContent pageContent = new System.Windows.Documents.PageContent();
            ((IAddChild)pageContent).AddChild(page);
            doc.Pages.Add(pageContent);
        }
    }

}

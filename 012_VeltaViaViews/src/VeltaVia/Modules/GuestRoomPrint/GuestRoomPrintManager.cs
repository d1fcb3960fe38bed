/*
 * Builds and prints check-in slips and deposit notice slips for guest rooms as WPF fixed
 * documents. Each public entry point posts its work to the application dispatcher at Background
 * priority. It then reads the enable flag, printer name, copy count and paper format from
 * front-office settings and passes the data to a private *PrintDo method. That method sizes a
 * FixedDocument and PrintDialog for the chosen paper width and fills a XAML template page through
 * a *ReportSetContext method. It then queues ActionPdlgPrint once per copy, which finds the print
 * queue and prints on a later dispatcher pass. The static m_PrintName is written by each *PrintDo
 * before the template is filled, because the fill step reads it for the page margins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Modules.GuestRoomPrint
{
    /// <summary>
    /// Has only static members. Every path that touches the shared m_PrintName runs inside work
    /// posted to the application dispatcher.
    /// </summary>
    public class GuestRoomPrintManager
    {
        #region 入住小票打印功能
        /// <summary>
        /// This holds the printer chosen by the most recent *PrintDo call, for its page margins.
        /// Each queued print carries its own printer name to ActionPdlgPrint.
        /// </summary>
        private static string m_PrintName = "";
        /// <summary>
        /// 入住签单打印
        /// </summary>
        /// <param name="RoomInfoTreeLists"></param>
        public static void CheckInPrint(List<base_room_Info> RoomInfoTreeLists)
        {
            // The work runs later on the application dispatcher, so CheckInPrint returns at once.
            // The list is read only when the queued action runs, so changes made to
            // RoomInfoTreeLists before then show up in the print.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(
                () =>
                {
                    //获取的入住小票要打印数量
                    string v_str_check_in_print_bill = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_check_in_print_bill);
                    int i_check_in_print_bill = v_str_check_in_print_bill.ConvertStringToInt();

                    //是否打印小票
                    int bl_check_in_print_bill = 1;//是和否的问题

                    // Only a value of exactly 1 enables check-in slips; 0, 2 or any other value
                    // skips all printing.
                    if (i_check_in_print_bill == 1)
                    {
                        string v_printer_name = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.v_check_in_Name);//打印机名称
                        // Because bl_check_in_print_bill is set to 1 just above, this test turns
                        // on the printer name alone; an empty or missing name prints nothing.
                        if (bl_check_in_print_bill == 1 && !String.IsNullOrEmpty(v_printer_name))//有打印机名称
                        {
                            string i_checkIn_printPageCount = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkin_printpage_count);
                            int i_checkIn_printPage = i_checkIn_printPageCount.ConvertStringToInt();
                            // The page count is the number of copies per room, and 0 or a negative
                            // value prints nothing. For example, with 3 rooms and a count of 2,
                            // six separate documents are built and queued.
                            if (i_checkIn_printPage > 0)//打印页数
                            {
                                foreach (base_room_Info orderRecordInfo in RoomInfoTreeLists)
                                {
                                    //打印页数
                                    for (int i = 0; i < i_checkIn_printPage; i++)
                                    {
                                        GuestRoomPrintManager.EPrintType py_ptype = EPrintType.Report_58;
                                        // The format setting is read again for every copy. Text
                                        // that does not parse leaves i_format at 0 and keeps
                                        // Report_58, as does any value other than 1, 2 or 3. For
                                        // example, "2" gives Report_120, so the 120 template and a
                                        // 120 mm width are used.
                                        string strFormat = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_check_in_format);
                                        if (strFormat != null)
                                        {
                                            int i_format = 0;
                                            int.TryParse(strFormat, out i_format);

                                            if (i_format == 1)
                                            {
                                                py_ptype = EPrintType.Report_80;
                                            }
                                            else if (i_format == 2)
                                            {
                                                py_ptype = EPrintType.Report_120;
                                            }
                                            else if (i_format == 3)
                                            {
                                                py_ptype = EPrintType.Report_A4;
                                            }
                                        }
                                        // Each pass of this loop asks CheckInPrintDo to queue one
                                        // print, so this loop sets the copy count.
                                        GuestRoomPrintManager.CheckInPrintDo(orderRecordInfo, v_printer_name, 1, py_ptype);
                                    }
                                }
                            }
                        }
                    }
                }
                ));
        }

        /// <summary>
        /// 执行签单打印
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <param name="printerName"></param>
        /// <param name="printPage"></param>
        private static void CheckInPrintDo(base_room_Info roomInfo, string printerName, int printPage, EPrintType isPos)
        {
            // Must come before CheckInPrintReportSetContext, which reads m_PrintName to set the
            // page margins.
            m_PrintName = printerName;
            // A new document, viewer and dialog are made on each call, so copies queued from
            // different calls never share a dialog.
            FixedDocument fixedDoc = new FixedDocument();
            DocumentViewer viewer = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();
            if (isPos == EPrintType.Report_58)
            {
                // Widths convert millimetres to WPF device-independent units at 96 per inch: 58 /
                // 25.4 * 96 ≈ 219.2. The paginator, viewer and print ticket all get this same size
                // with a height of 5000.
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 5000);
                viewer.Width = 58 / 25.4 * 96;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(58 / 25.4 * 96, 5000);
            }
            else if (isPos == EPrintType.Report_A4)
            {
                // This branch is 220 / 25.4 * 96 ≈ 831.5 units wide and 3508 high, unlike the 5000
                // height used by the other widths.
                fixedDoc.DocumentPaginator.PageSize = new Size(220 / 25.4 * 96, 3508);
                viewer.Width = 220 / 25.4 * 96;
                viewer.Height = 3508;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(220 / 25.4 * 96, 3508);
            }
            else if (isPos == EPrintType.Report_120)
            {
                fixedDoc.DocumentPaginator.PageSize = new Size(120 / 25.4 * 96, 5000);
                viewer.Width = 120 / 25.4 * 96;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(120 / 25.4 * 96, 5000);
            }
            else
            {
                // Report_80, and any value not matched above, lands here: 80 / 25.4 * 96 ≈ 302.4
                // units.
                fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 5000);
                viewer.Width = 80 / 25.4 * 96;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(80 / 25.4 * 96, 5000);
            }

            // The ref passes the same document the viewer will show, and the call only adds a page
            // to it. If the template does not load as a FixedPage, no page is added and the empty
            // document is still queued.
            CheckInPrintReportSetContext(ref fixedDoc, isPos, roomInfo);
            viewer.Document = fixedDoc;

            // CheckInPrint always passes 1, so each call here queues exactly one print.
            for (int i = 0; i < printPage; i++)
            {
                // The typed delegate lets BeginInvoke pass pdlg, the paginator and printerName as
                // its three arguments. The print runs after the current dispatcher work, not
                // inside this call.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Pdlg_Print(ActionPdlgPrint), pdlg, viewer.Document.DocumentPaginator, printerName);
            }
        }

        /// <summary>
        /// A typed delegate lets Dispatcher.BeginInvoke pass the dialog, paginator and printer name
        /// as arguments.
        /// </summary>
        delegate void Pdlg_Print(PrintDialog pdlg, DocumentPaginator paginator, string printerName);

        /// <summary>
        /// Runs on the dispatcher. If no queue is found for the given name, the copy is dropped
        /// silently, with nothing logged.
        /// </summary>
        private static void ActionPdlgPrint(PrintDialog pdlg, DocumentPaginator paginator, string printerName)
        {
            PrintQueue printQueue = PrintHelper.PrintHelper.GetPrintQueue(printerName);
            if (printQueue != null)
            {
                // The same dialog object is shared by every copy queued from one *PrintDo call,
                // and each copy sets the same queue on it again before printing.
                pdlg.PrintQueue = printQueue;
                // Printing is posted once more, at the default Normal priority, so PrintDocument
                // runs in a later dispatcher pass than the queue lookup.
                Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    try
                    {
                        // Print errors are caught and only logged. The caller never sees them, and
                        // other queued copies still run.
                        pdlg.PrintDocument(paginator, "Print FixedDocument");
                    }
                    catch (TargetInvocationException TE)
                    {
                        // TargetInvocationException and AccessViolationException are caught ahead
                        // of the general Exception, but all three are logged with the same text.
                        LogHelper.WriteInfoLog(typeof(System.Exception),  "入住订单打印出错：" + TE.Message);
                    }
                    catch (AccessViolationException AE)
                    {
                        LogHelper.WriteInfoLog(typeof(System.Exception), "入住订单打印出错：" + AE.Message);
                    }
                    catch (Exception exp)
                    {
                        LogHelper.WriteInfoLog(typeof(System.Exception), "入住订单打印出错：" + exp.Message);
                    }
                }));//end BeginInvoke
            }
        }

        /// <summary>
        /// 设置打印内容
        /// </summary>
        /// <param name="fdoc"></param>
        /// <param name="printWord"></param>
        /// <param name="roomInfo"></param>
        private static void CheckInPrintReportSetContext(ref FixedDocument fdoc, EPrintType printWord, base_room_Info roomInfo)
        {
            // These rows are looked up by the room's order number. The first row supplies the
            // start time, end time and cashier below; with no rows those fields keep the template
            // text.
            List<guest_room_checking_in_info> guestRoomInfoList = GuestRoomManager.Instance.GetDdNoGuestRoomInfoModelList(roomInfo.v_dd_no);
            // Shop info may be null; the address and phone fields below then keep the template's
            // own text.
            sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();

            Uri uri = null;
            // The 58 template is the default, and only Report_80, Report_A4 and Report_120 switch
            // to their own file. For the four enum members, this keeps the template in step with
            // the page width chosen in CheckInPrintDo.
            uri = new Uri("/Modules/PrintHelper/WordTemplate/GuestRoomPrintManager/CheckInOrder58.xaml", UriKind.Relative);
            if (printWord == EPrintType.Report_80)
            {
                uri = new Uri("/Modules/PrintHelper/WordTemplate/GuestRoomPrintManager/CheckInOrder80.xaml", UriKind.Relative);
            }
            else if (printWord == EPrintType.Report_A4)
            {
                uri = new Uri("/Modules/PrintHelper/WordTemplate/GuestRoomPrintManager/CheckInOrderA4.xaml", UriKind.Relative);
            }
            else if (printWord == EPrintType.Report_120)
            {
                uri = new Uri("/Modules/PrintHelper/WordTemplate/GuestRoomPrintManager/CheckInOrder120.xaml", UriKind.Relative);
            }

            // LoadComponent loads the compiled XAML at this relative URI. The as-cast leaves page1
            // null if the root is not a FixedPage, and then nothing is filled or added.
            FixedPage page1 = Application.LoadComponent(uri) as FixedPage;
            if (page1 != null)
            {
                // The margins are taken for the printer that CheckInPrintDo has just stored in
                // m_PrintName.
                page1.Margin = PrintHelper.PrintHelper.GetPrintThickNess(m_PrintName);

                // Each named element is filled only if the template has it, so a template may
                // leave any of them out. tb_First_OrderCode gets the order number v_dd_no and
                // tb_second_OrderCode gets the room's v_no.
                TextBlock tbMenuCode = page1.FindName("tb_First_OrderCode") as TextBlock;
                if (tbMenuCode != null)
                    tbMenuCode.Text = roomInfo.v_dd_no;
                TextBlock tbOrderCode = page1.FindName("tb_second_OrderCode") as TextBlock;
                if (tbOrderCode != null)
                    tbOrderCode.Text = roomInfo.v_no;
                TextBlock lbTotal = page1.FindName("lbTotal") as TextBlock;
                // F2 gives two decimals, so 128.5 shows as 128.50; lbBilledMoney below shows the
                // same value.
                if (lbTotal != null)
                    lbTotal.Text = roomInfo.f_guest_room_money.Value.ToString("F2");
                TextBlock lbStartTime = page1.FindName("StartTime") as TextBlock;
                TextBlock lbEndTime = page1.FindName("EndTime") as TextBlock;
                // The item list is bound only when order rows exist; with none, it keeps whatever
                // the template gives it.
                if (guestRoomInfoList != null && guestRoomInfoList.Count > 0)
                {
                    ListBox lbSaleItem = page1.FindName("lbSaleItem") as ListBox;
                    lbSaleItem.ItemsSource = guestRoomInfoList;
                }
                if (lbStartTime != null && guestRoomInfoList != null && guestRoomInfoList.Count > 0)
                    lbStartTime.Text = guestRoomInfoList[0].t_start_time.Value.ToString("dd日HH点mm分");
                if (lbEndTime != null && guestRoomInfoList != null && guestRoomInfoList.Count > 0)
                    lbEndTime.Text = guestRoomInfoList[0].t_end_time.Value.ToString("dd日HH点mm分");
                //客用金额大写
                string BilledMoneyStr = MoneyToUpper(roomInfo.f_guest_room_money.Value.ToString());
                // The capital-text amount comes from the same money value as lbTotal; for example,
                // 105.5 gives 壹佰零伍圆伍角整.
                TextBlock lbBilledMoneyStr = page1.FindName("lbBilledMoneyStr") as TextBlock;
                if (lbBilledMoneyStr != null)
                    lbBilledMoneyStr.Text = BilledMoneyStr;
                //客用金额小写
                TextBlock lbBilledMoney = page1.FindName("lbBilledMoney") as TextBlock;
                if (lbBilledMoney != null)
                    lbBilledMoney.Text = roomInfo.f_guest_room_money.Value.ToString("F2");

                TextBlock cashier = page1.FindName("tb_cashier") as TextBlock;
                // The cashier is the v_operater of the first order row.
                if (cashier != null && guestRoomInfoList != null && guestRoomInfoList.Count > 0)
                    cashier.Text = guestRoomInfoList[0].v_operater;


                TextBlock tbShopAddress = page1.FindName("tbShopAddress") as TextBlock;
                if (tbShopAddress != null && shopInfo != null)
                {
                    tbShopAddress.Text = shopInfo.v_shop_address;
                }
                TextBlock tbShopTel = page1.FindName("tbShopTel") as TextBlock;
                if (tbShopTel != null && shopInfo != null)
                {
                    tbShopTel.Text = shopInfo.v_shop_telphone;
                }

                // The page is attached to a PageContent through IAddChild, and that PageContent is
                // then added to the document's pages.
                PageContent pageContent1 = new PageContent();
                ((System.Windows.Markup.IAddChild)pageContent1).AddChild(page1);

                fdoc.Pages.Add(pageContent1);
            }
        }

        /// <summary>
        /// 阿拉伯数字转人民币大写函数
        /// </summary>
        /// <param name="LowerMoney"></param>
        /// <returns></returns>
        public static string MoneyToUpper(string LowerMoney)
        {

            string functionReturnValue = null;
            bool IsNegative = false; // 是否是负数
            // The sign is checked on the trimmed text, so an empty or blank string makes Substring
            // throw here. A leading minus is removed and 负 is put in front of the result at the
            // end; for example, -12 gives 负壹拾贰圆整.
            if (LowerMoney.Trim().Substring(0, 1) == "-")
            {
                // 是负数则先转为正数
                LowerMoney = LowerMoney.Trim().Remove(0, 1);
                IsNegative = true;
            }
            string strLower = null;
            string strUpart = null;
            string strUpper = null;
            int iTemp = 0;
            // 保留两位小数 123.489→123.49　　123.4→123.4
            LowerMoney = Math.Round(double.Parse(LowerMoney), 2).ToString();
            if (LowerMoney.IndexOf(".") > 0)
            {
                // A dot at Length - 2 means there is one decimal digit, so a 0 is added.
                if (LowerMoney.IndexOf(".") == LowerMoney.Length - 2)
                {
                    LowerMoney = LowerMoney + "0";
                }
            }
            else
            {
                LowerMoney = LowerMoney + ".00";
            }
            strLower = LowerMoney;
            // The loop walks the text from right to left, with iTemp counting positions from the
            // end. Position 1 is the 分 digit, 2 the 角 digit, 3 the dot and 4 the units digit.
            iTemp = 1;
            strUpper = "";
            while (iTemp <= strLower.Length)
            {
                // Each digit maps to its capital numeral and the dot maps to 圆. Any other
                // character leaves strUpart as it was on the previous pass.
                switch (strLower.Substring(strLower.Length - iTemp, 1))
                {
                    case ".":
                        strUpart = "圆";
                        break;
                    case "0":
                        strUpart = "零";
                        break;
                    case "1":
                        strUpart = "壹";
                        break;
                    case "2":
                        strUpart = "贰";
                        break;
                    case "3":
                        strUpart = "叁";
                        break;
                    case "4":
                        strUpart = "肆";
                        break;
                    case "5":
                        strUpart = "伍";
                        break;
                    case "6":
                        strUpart = "陆";
                        break;
                    case "7":
                        strUpart = "柒";
                        break;
                    case "8":
                        strUpart = "捌";
                        break;
                    case "9":
                        strUpart = "玖";
                        break;
                }

                // The unit then depends on the position: 分 and 角 for the decimals, and nothing for
                // the dot or the units digit. Positions 5 to 8 add 拾, 佰, 仟 and 万, 9 to 12 repeat
                // with 亿 at 12, and 13 to 16 end with 万. From position 17 on, no unit is added.
                switch (iTemp)
                {
                    case 1:
                        strUpart = strUpart + "分";
                        break;
                    case 2:
                        strUpart = strUpart + "角";
                        break;
                    case 3:
                        strUpart = strUpart + "";
                        break;
                    case 4:
                        strUpart = strUpart + "";
                        break;
                    case 5:
                        strUpart = strUpart + "拾";
                        break;
                    case 6:
                        strUpart = strUpart + "佰";
                        break;
                    case 7:
                        strUpart = strUpart + "仟";
                        break;
                    case 8:
                        strUpart = strUpart + "万";
                        break;
                    case 9:
                        strUpart = strUpart + "拾";
                        break;
                    case 10:
                        strUpart = strUpart + "佰";
                        break;
                    case 11:
                        strUpart = strUpart + "仟";
                        break;
                    case 12:
                        strUpart = strUpart + "亿";
                        break;
                    case 13:
                        strUpart = strUpart + "拾";
                        break;
                    case 14:
                        strUpart = strUpart + "佰";
                        break;
                    case 15:
                        strUpart = strUpart + "仟";
                        break;
                    case 16:
                        strUpart = strUpart + "万";
                        break;
                    default:
                        strUpart = strUpart + "";
                        break;
                }
                // Each piece goes in front of the text built so far, so 105.50 builds 壹佰零拾伍圆伍角零分.
                strUpper = strUpart + strUpper;
                iTemp = iTemp + 1;
            }



            // The replacements run in this order to fold zeros. A zero's unit is dropped first,
            // then runs of 零 shrink to one, and a zero 分 (with or without a zero 角) becomes 整. For
            // example, 壹佰零拾伍圆伍角零分 becomes 壹佰零伍圆伍角零分 at this step and 壹佰零伍圆伍角整 at the 零分 step.
            strUpper = strUpper.Replace("零拾", "零");
            strUpper = strUpper.Replace("零佰", "零");
            strUpper = strUpper.Replace("零仟", "零");
            strUpper = strUpper.Replace("零零零", "零");
            strUpper = strUpper.Replace("零零", "零");
            strUpper = strUpper.Replace("零角零分", "整");
            strUpper = strUpper.Replace("零分", "整");
            strUpper = strUpper.Replace("零角", "零");
            strUpper = strUpper.Replace("零亿零万零圆", "亿圆");
            // These rules run after zero runs have shrunk, so they see single zeros. For example,
            // 100000000 builds 壹亿零仟零佰零拾零万零仟零佰零拾零圆零角零分, which folds to 壹亿零万零圆零角零分, then 壹亿零万零圆整,
            // and here becomes 壹亿圆整.
            strUpper = strUpper.Replace("亿零万零圆", "亿圆");
            strUpper = strUpper.Replace("零亿零万", "亿");
            strUpper = strUpper.Replace("零万零圆", "万圆");
            strUpper = strUpper.Replace("零亿", "亿");
            strUpper = strUpper.Replace("零万", "万");
            strUpper = strUpper.Replace("零圆", "圆");
            strUpper = strUpper.Replace("零零", "零");

            // When the integer part is 0, a leading unit or zero is stripped by these checks, one
            // at a time. For example, 0.5 reaches 圆伍角整 and loses the 圆, giving 伍角整.
            if (strUpper.Substring(0, 1) == "圆")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }

            if (strUpper.Substring(0, 1) == "零")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }
            if (strUpper.Substring(0, 1) == "角")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }
            if (strUpper.Substring(0, 1) == "分")
            {
                strUpper = strUpper.Substring(1, strUpper.Length - 1);
            }

            // A zero amount folds from 零圆零角零分 to 零圆整, then to 圆整, then to 整 after the 圆 strip, and
            // is reset to 零圆整 here.
            if (strUpper.Substring(0, 1) == "整")
            {
                strUpper = "零圆整";
            }
            functionReturnValue = strUpper;

            if (IsNegative == true)
            {
                return "负" + functionReturnValue;
            }
            else
            {
                return functionReturnValue;
            }
        }

        #endregion

        #region 通知打印签单打印功能
        /// <summary>
        /// 通知打印签单打印
        /// </summary>
        /// <param name="handModel">手工订单信息</param>
        /// <param name="roomInforModel">房间信息</param>
        /// <param name="depositDataList">订金单信息</param>
        public static void DepositPrint(base_hand_info handModel, base_room_Info roomInforModel, List<bill_deposit_data> depositDataList, sys_shop_reg_info ComplanyInfo, bill_order_data orderData)
        {
            // As in CheckInPrint, the work is posted at Background priority, and the passed models
            // are read only when it runs.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(
                () =>
                {
                    //获取的通知打印小票要打印数量
                    int i_pay_bills_print = 0;
                    // The enable flag comes from the general settings and must parse to exactly 1;
                    // a null or unparsable value leaves 0, and nothing prints.
                    string v_str_pay_bills_print = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_HandDeposit_Print);

                    if (v_str_pay_bills_print != null)
                    {
                        int.TryParse(v_str_pay_bills_print, out i_pay_bills_print);
                    }
                    //是否打印通知打印小票
                    if (i_pay_bills_print == 1)//是和否的问题
                    {
                        int bl_pay_bills_print = 1;
                        // The printer name here comes from the device settings, not from the
                        // general settings used for check-in slips.
                        string v_printer_name = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);//打印机名称
                        if (bl_pay_bills_print == 1 && !String.IsNullOrEmpty(v_printer_name))//有打印机名称
                        {
                            int i_pay_bills_page_count = 0;
                            // This count is passed whole to DepositPrintDo, which builds one
                            // document and queues it that many times. For example, a count of 2
                            // queues two prints of the same page.
                            string v_str_pay_bills_page_count = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_bills_print_amount);
                            if (v_str_pay_bills_page_count != null)
                            {
                                int.TryParse(v_str_pay_bills_page_count, out i_pay_bills_page_count);
                            }

                            if (i_pay_bills_page_count > 0)//打印页数
                            {
                                EPrintType py_ptype = EPrintType.Report_58;
                                // Only format 1 selects the 80 layout. Every other value,
                                // including 2 and 3, keeps Report_58, since the deposit fill step
                                // has only 58 and 80 templates.
                                string strFormat = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_pay_bills_page);
                                if (strFormat != null)
                                {
                                    int i_format = 0;
                                    int.TryParse(strFormat, out i_format);

                                    if (i_format == 1)
                                    {
                                        py_ptype = EPrintType.Report_80;
                                    }
                                }
                                GuestRoomPrintManager.DepositPrintDo(handModel, roomInforModel, depositDataList, v_printer_name, i_pay_bills_page_count, py_ptype, ComplanyInfo, orderData);
                            }
                        }
                    }
                }
                ));
        }

        /// <summary>
        /// 执行通知打印签单打印
        /// </summary>
        /// <param name="handModel"></param>
        /// <param name="printerName"></param>
        /// <param name="printPage"></param>
        /// <param name="isPos"></param>
        private static void DepositPrintDo(base_hand_info handModel, base_room_Info roomInforModel, List<bill_deposit_data> depositDataList, string printerName, int printPage, EPrintType isPos, sys_shop_reg_info ComplanyInfo, bill_order_data orderData)
        {
            // As in CheckInPrintDo, this is set before the fill step reads it for the margins.
            m_PrintName = printerName;
            // The converted list is never null, so the FirstOrDefault and Sum calls in the fill
            // step work on an empty list when no deposits are given.
            List<Depositdata> dataList = ConvertDepositdataLists(depositDataList);

            FixedDocument fixedDoc = new FixedDocument();
            DocumentViewer viewer = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();
            // Only two widths are used here; anything other than Report_58 gets 80 / 25.4 * 96 ≈
            // 302.4 units.
            if (isPos == EPrintType.Report_58)
            {
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 5000);
                viewer.Width = 58 / 25.4 * 96;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(58 / 25.4 * 96, 5000);
            }
            else
            {
                fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 5000);
                viewer.Width = 80 / 25.4 * 96;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(80 / 25.4 * 96, 5000);
            }
            // These two log entries come before and after the content fill, so a log showing the
            // first entry without the second points at the fill step.
            LogHelper.WriteInfoLog(typeof(System.Exception), "通知打印：DepositPrintDo-》1");
            DepositPrintReportSetContext(ref fixedDoc, isPos, handModel, roomInforModel, ComplanyInfo, orderData, dataList);
            viewer.Document = fixedDoc;
            LogHelper.WriteInfoLog(typeof(System.Exception), "通知打印：DepositPrintDo-》2");

            for (int i = 0; i < printPage; i++)
            {
                // Each copy is queued with the same dialog and paginator, and with this call's
                // printer name.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Pdlg_Print(ActionPdlgPrint), pdlg, viewer.Document.DocumentPaginator, printerName);
            }
        }

        /// <summary>
        /// model转换
        /// </summary>
        /// <param name="depositDataList"></param>
        /// <returns></returns>
        private static List<Depositdata> ConvertDepositdataLists(List<bill_deposit_data> depositDataList)
        {
            // Null or empty input returns an empty list. Otherwise, each deposit becomes one
            // Depositdata, in the same order, holding the deposit and its cashier way name as
            // type.
            List<Depositdata> dataList = new List<Depositdata>();
            if (depositDataList != null && depositDataList.Count > 0)
            {
                Depositdata deptData = null;
                foreach (bill_deposit_data depositModel in depositDataList)
                {
                    deptData = new Depositdata();
                    deptData.depositModel = depositModel;
                    deptData.type = depositModel.v_cashier_way_name;
                    dataList.Add(deptData);
                }
            }
            return dataList;
        }

        /// <summary>
        /// Fills the deposit template and adds it as a page of fdoc. A non-null handModel takes the
        /// room and number fields ahead of roomInforModel, and orderData decides both the number
        /// shown and the deposit amount.
        /// </summary>
        private static void DepositPrintReportSetContext(ref FixedDocument fdoc, EPrintType printWord, base_hand_info handModel, base_room_Info roomInforModel, sys_shop_reg_info ComplanyInfo, bill_order_data orderData, List<Depositdata> depositList)
        {
            Uri uri = null;
            uri = new Uri("/Modules/PrintHelper/WordTemplate/GuestRoomPrintManager/PrintDepositOrder58.xaml", UriKind.Relative);
            if (printWord == EPrintType.Report_80)
            {
                uri = new Uri("/Modules/PrintHelper/WordTemplate/GuestRoomPrintManager/PrintDepositOrder80.xaml", UriKind.Relative);
            }
            FixedPage page1 = Application.LoadComponent(uri) as FixedPage;
            if (page1 != null)
            {
                page1.Margin = PrintHelper.PrintHelper.GetPrintThickNess(m_PrintName);

                // The rjOrder grid is hidden and the gdOrder grid is shown in whichever template
                // is loaded; a grid the template lacks is skipped.
                Grid gd_rjorder = page1.FindName("rjOrder") as Grid;
                if (gd_rjorder != null)
                    gd_rjorder.Visibility = System.Windows.Visibility.Collapsed;
                Grid gd_gdorder = page1.FindName("gdOrder") as Grid;
                if (gd_gdorder != null)
                    gd_gdorder.Visibility = System.Windows.Visibility.Visible;

                TextBlock tbMenuCode = page1.FindName("tb_First_OrderCode") as TextBlock;
                if (tbMenuCode != null)
                {
                    // Without an order, the number shown is the v_dd_no of the first deposit. If
                    // there are no deposits, the template text stays.
                    if (orderData == null)
                    {
                        //保存此次添加，虚拟订单
                        Depositdata dp_Model = depositList.FirstOrDefault();
                        if (dp_Model != null && dp_Model.depositModel!=null)
                        {
                            tbMenuCode.Text = dp_Model.depositModel.v_dd_no;
                        }
                    }
                    else
                    {
                        tbMenuCode.Text = orderData.v_no;
                    }
                }

                // A non-null handModel wins even when roomInforModel is also given. The room panel
                // is shown only if the hand order has a room name, and both tb_hand_no and
                // tbOrderCode_2 show the hand order's v_no.
                if (handModel != null)
                {
                    WrapPanel wp_room_no = page1.FindName("WrapPanel_RoomName") as WrapPanel;
                    if (wp_room_no != null)
                    {
                        if (!String.IsNullOrEmpty(handModel.v_room_name))
                        {
                            wp_room_no.Visibility = System.Windows.Visibility.Visible;
                            TextBlock tbOrderCode = page1.FindName("tb_room_no") as TextBlock;
                            if (tbOrderCode != null)
                                tbOrderCode.Text = handModel.v_room_name;
                        }
                    }

                    TextBlock tb_hand_no = page1.FindName("tb_hand_no") as TextBlock;
                    if (tb_hand_no != null)
                        tb_hand_no.Text = handModel.v_no;

                    TextBlock tbOrderCode_2 = page1.FindName("tbOrderCode_2") as TextBlock;
                    if (tbOrderCode_2 != null)
                        tbOrderCode_2.Text = handModel.v_no;
                }
                else if (roomInforModel != null)
                {
                    // With only a room, its v_name fills the room panel and the order-name panel
                    // is collapsed. With neither model, these fields keep the template values.
                    WrapPanel wp_room_no = page1.FindName("WrapPanel_RoomName") as WrapPanel;
                    if (wp_room_no != null)
                    {
                        if (!String.IsNullOrEmpty(roomInforModel.v_name))
                        {
                            wp_room_no.Visibility = System.Windows.Visibility.Visible;
                            TextBlock tbOrderCode = page1.FindName("tb_room_no") as TextBlock;
                            if (tbOrderCode != null)
                                tbOrderCode.Text = roomInforModel.v_name;
                        }
                    }
                    WrapPanel wp_order_no = page1.FindName("WrapPanel_OrderName") as WrapPanel;
                    if (wp_order_no != null)
                        wp_order_no.Visibility = System.Windows.Visibility.Collapsed;
                }

                TextBlock lbPrintTime = page1.FindName("lbPrintTime") as TextBlock;
                // Stamped with the current local time in the current culture's default format.
                if (lbPrintTime != null)
                    lbPrintTime.Text = DateTime.Now.ToString();

                ListBox SaleItem = page1.FindName("SaleItem") as ListBox;
                if (SaleItem != null)
                    SaleItem.ItemsSource = depositList;


                TextBlock tb_deposit_Payment = page1.FindName("tb_deposit_Payment") as TextBlock;
                if (tb_deposit_Payment != null)
                {

                    // Without an order, the amount is the sum of f_deposit_money over every
                    // deposit row. With an order, the order's own deposit money is shown with the
                    // 冲抵 mark, so 200 shows as 200.00(冲抵).
                    if (orderData == null)
                    {
                        tb_deposit_Payment.Text = depositList.Sum(e => e.depositModel.f_deposit_money).Value.ToString("F2");
                    }
                    else
                    {
                        tb_deposit_Payment.Text = orderData.f_deposit_money.Value.ToString("F2") + "(冲抵)";
                    }
                }

                WrapPanel wp_shopNamePanel = page1.FindName("wp_shopNamePanel") as WrapPanel;
                WrapPanel wp_shopAddressPanel = page1.FindName("wp_shopAddressPanel") as WrapPanel;
                //基础信息设置获取（商户信息获取情况）
                if (ComplanyInfo == null)
                {
                    // With no shop info, both shop panels are collapsed and none of the shop
                    // fields are filled.
                    if (wp_shopNamePanel != null)
                    {
                        wp_shopNamePanel.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if (wp_shopAddressPanel != null)
                    {
                        wp_shopAddressPanel.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    //打印商户地址
                    bool IsPrintShopAddress = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shopaddr, "");
                    // The address panel is shown only when the shop has an address and the
                    // i_bills_print_shopaddr setting is on; otherwise it is collapsed.
                    if (String.IsNullOrEmpty(ComplanyInfo.v_shop_address) || !IsPrintShopAddress)
                    {
                        wp_shopAddressPanel.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        TextBlock tbShopAddress = page1.FindName("tbShopAddress") as TextBlock;
                        if (tbShopAddress != null)
                        {
                            tbShopAddress.Text = ComplanyInfo.v_shop_address;
                        }
                    }

                    //打印电话
                    bool IsPrintShopTel = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shoptel, "");
                    // The phone uses the same rule with i_bills_print_shoptel, and when the test
                    // fails it collapses wp_shopNamePanel.
                    if (String.IsNullOrEmpty(ComplanyInfo.v_shop_telphone) || !IsPrintShopTel)
                    {
                        wp_shopNamePanel.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        TextBlock tbShopTel = page1.FindName("tbShopTel") as TextBlock;
                        if (tbShopTel != null)
                        {
                            tbShopTel.Text = ComplanyInfo.v_shop_telphone;
                        }
                    }
                }

                PageContent pageContent1 = new PageContent();
                ((System.Windows.Markup.IAddChild)pageContent1).AddChild(page1);

                fdoc.Pages.Add(pageContent1);
            }
        }
        #endregion

        /// <summary>
        /// 打印纸张类型
        /// </summary>
        public enum EPrintType
        {
            /// <summary>
            /// The numbers match the format codes read from the settings (1 for 80, 2 for 120, 3
            /// for A4). The callers still map codes to members with explicit tests rather than
            /// casting.
            /// </summary>
            Report_58 = 0,
            Report_80 = 1,
            Report_120 = 2,
            Report_A4 = 3
        }
    }
}

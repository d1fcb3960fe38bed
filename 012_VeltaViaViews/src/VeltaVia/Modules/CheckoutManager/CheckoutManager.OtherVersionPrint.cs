// 另一版本的打印辅助：接单/外卖单小票与取鞋二维码页的组装，本程序无处调用（其纸型、页型与填充方法在任何文件中都不存在）。
// 不参与编译。
using System;
using System.Collections.Generic;
using System.Management;
using System.Windows.Controls;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro.Common;
using VeltaVia.Modules.PrintHelper;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using QuaviNex.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using GarviTro.BLL.BossManagerment;
using ElmeVia.Modules.SchedulingManager;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.CheckOutPrint;
using BelleRa;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
using System.ServiceModel;
using VeltaVia.Modules.EmpManage;
using BribeRo;
using System.Runtime.CompilerServices;
using System.Windows.Markup;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// 显示打印预览
        /// </summary>
        /// <param name="fixedDoc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPrintPage(ref FixedDocument fixedDoc, PrintPageType pageType, bill_order_data model, List<base_hand_info> shoeList, base_hand_info handWork)
        {
            // The default receipt layout. An invoice print swaps in a different layout, and every
            // name searched below must exist in both layouts, otherwise that field is quietly
            // skipped.
            var pageURI = new Uri(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446568), UriKind.Relative);
            //开发票类型
            if (pageType == PrintPageType.Invoice)
            {
                pageURI = new Uri(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446726), UriKind.Relative);
            }

            // If the page resource fails to cast to FixedPage, nothing is added to the document
            // and the method returns without any error.
            FixedPage page = Application.LoadComponent(pageURI) as FixedPage;
            if (page != null)
            {
                // The margin is applied before any content is filled in, so all later fields share
                // the same printer offsets.
                page.Margin = PrintHelper.PrintHelper.GetPrintThickNess(x2XpLMilTxh);
                if (page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51462)) is TextBlock billNoText)
                    billNoText.Text = model.v_no;

                if (page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51486)) is TextBlock operatorText)
                    operatorText.Text = model.v_operator_name;

                if (page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446934)) is TextBlock payTimeText)
                    payTimeText.Text = model.t_pay_time.ToString();

                //2020-10-28 更新打印的时候将用到的手牌打印出来
                if (shoeList != null && shoeList.Count > 0)
                {
                    string handno = "";
                    // The grouping key is type id plus type name, but only the name is kept. Two
                    // types that share a name still count as separate groups, which sends the page
                    // to the mixed-type layout.
                    var handTypes = shoeList.GroupBy(t => new { t.i_type, t.v_type_name }).Select(ie => new { ie.Key.v_type_name }).ToList();
                    //如果所有的手牌都是一类型
                    if (handTypes.Count == 1)
                    {
                        var _handtype = handTypes.Select(t => t.v_type_name).FirstOrDefault();
                        // If the only type has an empty name, the whole single-type block is
                        // skipped, so neither the count nor the numbers are printed.
                        if (!string.IsNullOrEmpty(_handtype))
                        {
                            var typeLab = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490662)) as WrapPanel;
                            if (typeLab != null)
                            {
                                typeLab.Visibility = Visibility.Visible;
                                var tlabTxt = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490696)) as TextBlock;
                                if (tlabTxt != null)
                                    tlabTxt.Text = _handtype;
                                var shuliang = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490722)) as TextBlock;
                                if (shuliang != null)
                                    shuliang.Text = shoeList.Count.ToString() + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490750);
                            }

                            var shunumslab = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490756)) as WrapPanel;
                            if (shunumslab != null)
                            {
                                shunumslab.Visibility = Visibility.Visible;
                                foreach (base_hand_info item in shoeList)
                                {
                                    // Each number is followed by a separator. The TrimEnd below
                                    // removes only a trailing full-width comma, so that separator
                                    // must stay a full-width comma or it will be left at the end.
                                    handno += item.v_no + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(311762);
                                }

                                var numstxt = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490776)) as TextBlock;
                                if (numstxt != null)
                                    numstxt.Text = handno.TrimEnd('，');
                            }
                        }
                    }
                    else if (handTypes.Count > 1)
                    {
                        //超过
                        var typeLab = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490798)) as WrapPanel;
                        if (typeLab != null)
                        {
                            typeLab.Visibility = Visibility.Visible;
                            var tlabTxt = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490828)) as TextBlock;
                            if (tlabTxt != null)
                                tlabTxt.Text = shoeList.Count.ToString() + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490856);
                        }

                        // This panel and its text block are the same ones the returned-item
                        // section below looks up. If both a list and a returned item are passed,
                        // that section overwrites this text.
                        var shunumslab = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51420)) as WrapPanel;
                        if (shunumslab != null)
                        {
                            shunumslab.Visibility = Visibility.Visible;
                            foreach (base_hand_info item in shoeList)
                            {
                                handno += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21366) + item.v_type_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21372) + item.v_no + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(311762);
                            }

                            var numstxt = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446970)) as TextBlock;
                            if (numstxt != null)
                                numstxt.Text = handno.TrimEnd('，');
                        }
                    }

                    // The lock model is a global setting read at print time. The QR models add a
                    // code for every tag with no check, while the older ID-card models below add a
                    // barcode only for tags found in the QR dictionary.
                    if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF009ProLock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008QRLock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF003QRLock)
                    {
                        //兼容二维码
                        var _ProQRCodePanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446992)) as StackPanel;
                        if (_ProQRCodePanel != null)
                        {
                            // A code control is added for each tag, so duplicate numbers in the
                            // list print duplicate codes.
                            foreach (base_hand_info item in shoeList)
                            {
                                AddQRCodeControl(_ProQRCodePanel, item.v_no);
                            }

                            // The description is shown even when the list adds no code controls to
                            // the panel.
                            ShowQrcodeDescription(_ProQRCodePanel);
                        }
                    }
                    else if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock_JY
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock_WINER
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF009Lock
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF003Lock
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.T57YALock)
                    {
                        //老的兼容ID卡的
                        var _normalQRCodePanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446992)) as StackPanel;
                        if (_normalQRCodePanel != null)
                        {
                            foreach (base_hand_info item in shoeList)
                            {
                                if (PublicVariables.DicHandShoeQRcode.ContainsKey(item.v_no))
                                {
                                    AddCodeControlByBarcode(_normalQRCodePanel, item.v_no, false);
                                }
                            }

                            // On the older models the description is shown even when no tag number
                            // was found in the dictionary and no barcode was added.
                            ShowCodeDescription(_normalQRCodePanel, false);
                        }
                    }
                }
                //对退物单的打印方式也要改变
                if (handWork != null)
                {
                    //只进行展示，不放入数据库进行管理
                    var handPanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51420)) as WrapPanel;
                    if (handPanel != null)
                    {
                        handPanel.Visibility = Visibility.Visible;
                        if (page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446970)) is TextBlock handText)
                            handText.Text = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21366) + handWork.v_type_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21372) + handWork.v_no;
                    }

                    if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF009ProLock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008QRLock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF003QRLock)
                    {
                        //兼容二维码
                        var _ProQRCodePanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446992)) as StackPanel;
                        if (_ProQRCodePanel != null && PublicVariables.DicHandShoeQRcode.ContainsKey(handWork.v_no))
                        {
                            AddQRCodeControl(_ProQRCodePanel, handWork.v_no);
                            ShowQrcodeDescription(_ProQRCodePanel);
                        }
                    }
                    else if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock_JY
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock_WINER
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF009Lock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF003Lock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.T57YALock)
                    {
                        //老的兼容ID卡的
                        var _normalQRCodePanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446992)) as StackPanel;
                        if (_normalQRCodePanel != null && PublicVariables.DicHandShoeQRcode.ContainsKey(handWork.v_no))
                        {
                            AddCodeControlByBarcode(_normalQRCodePanel, handWork.v_no, false);
                            ShowCodeDescription(_normalQRCodePanel, false);
                        }
                    }
                }
                // The page is wrapped through IAddChild and then added, so one page is appended on
                // each call. The document is passed by ref but is only added to, never replaced.
                var pg = new PageContent();
                ((IAddChild)pg).AddChild(page);
                fixedDoc.Pages.Add(pg);
            }
        }

        private void PrintPosOrder(bill_order_data billOrderData, List<base_hand_info> billHandInfos, base_hand_info noHandInfo, base_hand_type_parameter handTypeModel)
        {
            if (billHandInfos != null && billHandInfos.Count > 0)
            {
                // The list is copied so the deferred print job does not see later changes the
                // caller makes to its own list.
                billHandInfos = new List<base_hand_info>(billHandInfos);
            }
            if (noHandInfo != null)
            {
                // The no-hand record is reloaded by its number, so the print uses the stored model
                // rather than the caller's instance.
                noHandInfo = HandManager.Instance.GetNoHandModel(noHandInfo.v_no);
            }
            // Printing runs later at Background priority, so this method returns before the order
            // is printed or saved.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            { ElmeVia.Modules.PrintManagerHelper.PrintManager.PrintAndSaveOrder(false, false, handTypeModel, billOrderData, billHandInfos, noHandInfo, false, PosOrderType.PosOrderPrint); }));
        }

        /// <summary>
        /// 打印或保存外卖单
        /// </summary>
        /// <param name="billOrderData">账单数据</param>
        /// <param name="billHandInfos">菜品数据</param>
        /// <param name="noHandInfo">无手牌数据</param>
        private void PrintWeShopOrder(bill_order_data billOrderData, List<base_hand_info> billHandInfos, base_hand_info noHandInfo)
        {
            if (billHandInfos != null && billHandInfos.Count > 0)
            {
                billHandInfos = new List<base_hand_info>(billHandInfos);
            }
            if (noHandInfo != null)
            {
                noHandInfo = HandManager.Instance.GetNoHandModel(noHandInfo.v_no);
            }
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            { ElmeVia.Modules.PrintManagerHelper.PrintManager.PrintAndSaveOrder(false, false, billOrderData, billHandInfos, noHandInfo, false, PosOrderType.WeShopOrderPrint); }));
        }

        private void PrintTicketToStoredPrinter(bill_order_data billOrderData, List<base_hand_info> billHandInfos, base_hand_info noHandInfo,
                    string printerName, int printCount, TicketPaperType ticketType)
        {
            x2XpLMilTxh = printerName;
            FixedDocument fixedDocument = new FixedDocument();
            DocumentViewer docViewer = new DocumentViewer();
            PrintDialog pd = new PrintDialog();

            if (ticketType == TicketPaperType.ticketType58)
            {
                // 219.21 is 58 mm at 96 device-independent units per inch (58 / 25.4 × 96); the
                // page size, viewer width and media size must all agree or the ticket is clipped
                // or scaled.
                fixedDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                docViewer.Width = 219.21259842519686;
                docViewer.Height = 5000;
                pd.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                // 302.36 is 80 mm at 96 units per inch (80 / 25.4 × 96). Any ticket type other
                // than 58 mm takes this width.
                fixedDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                docViewer.Width = 302.3622047244095;
                docViewer.Height = 5000;
                pd.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(302.3622047244095, 5000);
            }

            FillTicketDocument(ref fixedDocument, ticketType, billOrderData, billHandInfos, noHandInfo);
            docViewer.Document = fixedDocument;

            for (int i = 0; i < printCount; i++)
            {
                // One dispatcher job is queued per copy, so a printCount of 0 or less prints
                // nothing. All copies share the same PrintDialog and paginator.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new showDelegate(PrintOnStoredPrinter), pd, docViewer.Document.DocumentPaginator, null);
            }
        }

        private void PrintTicketToPrinter(bill_order_data billOrderData, List<base_hand_info> billHandInfos, base_hand_info noHandInfo,
                                    string printerName, int printCount, TicketPaperType ticketType)
        {
            x2XpLMilTxh = printerName;
            FixedDocument fixedDocument = new FixedDocument();
            DocumentViewer docViewer = new DocumentViewer();
            PrintDialog pd = new PrintDialog();

            if (ticketType == TicketPaperType.ticketType58)
            {
                fixedDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                docViewer.Width = 219.21259842519686;
                docViewer.Height = 5000;
                pd.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                fixedDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                docViewer.Width = 302.3622047244095;
                docViewer.Height = 5000;
                pd.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(302.3622047244095, 5000);
            }

            FillTicketDocument(ref fixedDocument, ticketType, billOrderData, billHandInfos, noHandInfo);
            docViewer.Document = fixedDocument;

            for (int i = 0; i < printCount; i++)
            {
                // Each copy resolves its queue by printerName when it runs; a missing queue skips
                // that copy without an error.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new showDelegate(PrintOnPrinter), pd, docViewer.Document.DocumentPaginator, printerName);
            }
        }

        void PrintOnStoredPrinter(PrintDialog pd, DocumentPaginator docp, string printerName)
        {
            // The queue is looked up from x2XpLMilTxh at the time this runs, not from printerName,
            // so the field's value when the job executes decides the printer. If no queue is
            // found, nothing prints and no error is raised.
            PrintQueue printQueue = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintQueue(x2XpLMilTxh);

            if (printQueue != null)
            {
                pd.PrintQueue = printQueue;
                // Printing is queued once more on the dispatcher, so it happens after the queue
                // has been assigned and after this callback returns.
                Application.Current.Dispatcher.BeginInvoke(new Action(()
                    =>
                    {
                        pd.PrintDocument(docp, null);//接单打印
                    }));
            }
        }

        void PrintOnPrinter(PrintDialog pd, DocumentPaginator docp, string printerName)
        {
            PrintQueue printQueue = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintQueue(printerName);
            if (printQueue != null)
            {
                pd.PrintQueue = printQueue;
                Application.Current.Dispatcher.BeginInvoke(new Action(()
                    =>
                    {
                        pd.PrintDocument(docp, null);//接单打印
                    }));
            }
        }
    }
}

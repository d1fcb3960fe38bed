/*
 * Prints a service slip for a room's prestore items on a printer configured for this machine.
 * SendClockTelegraphPrint posts all of its work to the WPF dispatcher, looks up the printer
 * settings for the room and this machine's site, picks the 58 or 80 layout and calls PrintSend.
 * PrintSend sizes a FixedDocument and a PrintDialog, stores the printer name in a static field,
 * has GetPrintFixedDocument fill one page from a XAML template, resolves the queue, and posts one
 * PrintToQueue call per copy. The static field must be set before the page is built, because the
 * page margin is looked up from it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.BaseDataManagement;
using VallaNia.Common;
using VallaNia.Models.Model;
using System.Printing;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;
using GarviTro;
using static VallaNia.Models.Model.EnumManager;

namespace VallaNia.Modules.BellSendClockPrintManager.BellSendClockPrint
{
    /// <summary>
    /// Holds no per-instance state: every member that does work is static, and Instance only hands
    /// back the one object made by the static constructor.
    /// </summary>
    public class BellSendClockTelegraphPrintManager
    {
        public BellSendClockTelegraphPrintManager() { }
        private static BellSendClockTelegraphPrintManager _instance = null;
        public static BellSendClockTelegraphPrintManager Instance { get { return _instance; } }

        static BellSendClockTelegraphPrintManager()
        {
            _instance = new BellSendClockTelegraphPrintManager();
        }
        /// <summary>
        /// Shared by all calls and overwritten by each PrintSend. Because every print runs on the
        /// dispatcher thread, one slip's name is set and read before the next slip starts.
        /// </summary>
        private static string DefaultPrintQueueStr = "";


        /// <summary>
        /// 报钟电文打印
        /// </summary>
        /// <param name="prestoreItemModelList">预存详情</param>
        /// <param name="empStatus">报钟or上钟</param>
        /// <param name="roomModel">房间</param>
        public void SendClockTelegraphPrint(List<bill_prestore_item> prestoreItemModelList, string empStatus,base_room_Info roomModel)
        {
            // The lambda creates WPF objects (FixedDocument, PrintDialog, FixedPage), so it is run
            // through the application dispatcher rather than on the calling thread.
            Action action = () =>
            {
                // This guard is what makes the later prestoreItemModelList[0] reads in
                // GetPrintFixedDocument valid.
                if (roomModel == null || prestoreItemModelList == null || prestoreItemModelList.Count == 0)
                {
                    return;
                }
                string siteNo = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                // Settings are looked up by the room's i_czqy_pk, the site number found from this
                // machine's MAC address, and the value 2. A null result skips printing.
                base_hand_type_parameter printModel = HandManager.Instance.GetMACHandTypeParameterModel(roomModel.i_czqy_pk.Value, siteNo, 2);
                // The 58 layout is the default. Only an i_printer_selsect_page value of 1 switches
                // to the 80 layout; null or any other value keeps 58.
                EPrintType type = EPrintType.Report_58;
                // Printing goes ahead only when i_printer_type is exactly 1 and a printer name is
                // present.
                if (printModel != null && printModel.i_printer_type == 1 && !string.IsNullOrEmpty(printModel.v_printer_name))
                {
                    int? amount = printModel.i_printer_amount;
                    // A null amount reads as 0 through GetValueOrDefault, so a missing count
                    // prints nothing, just like 0 or a negative count.
                    if (amount.GetValueOrDefault() > 0 && amount.HasValue)
                    {
                        bool selectPage = printModel.i_printer_selsect_page.GetValueOrDefault() == 1;
                        if (selectPage)
                        {
                            type = EPrintType.Report_80;
                        }
                        PrintSend(printModel.v_printer_name, amount.Value, type, prestoreItemModelList, empStatus);
                    }
                }
            };
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, action);
        }

        /// <summary>
        /// p is the printer name and p_2 the status text; both are used through "as string", so a
        /// value of any other type becomes null.
        /// </summary>
        private static void PrintSend(object p, int count, EPrintType type, List<bill_prestore_item> prestoreItemModelList, object p_2)
        {
            // The printer name is kept in a static field and read by the margin lookup; the queue
            // is resolved below and set on this slip's dialog before its copies are posted.
            DefaultPrintQueueStr = p as string;
            FixedDocument doc = new FixedDocument();
            DocumentViewer documentViewer = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();
            // The page, the viewer and the print ticket get the same size. The width depends on
            // the layout, and the 5000 height gives a single tall page for the slip.
            if (type == EPrintType.Report_58)
            {
                doc.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                documentViewer.Width = 219.21259842519686;
                documentViewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                doc.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                documentViewer.Width = 302.3622047244095;
                documentViewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            documentViewer.Document = doc;
            // Fills doc with at most one page. doc is passed by ref but is not replaced, and its
            // pages are added in place.
            GetPrintFixedDocument(ref doc, type, prestoreItemModelList, p_2);
            // The queue is resolved only after the page is built. When no queue is found, the
            // built document is dropped and nothing is sent.
            PrintQueue printQueue = GetPrintQueue(DefaultPrintQueueStr);
            if (printQueue == null)
            {
                return;
            }
            pdlg.PrintQueue = printQueue;
            // For example, a count of 3 posts three separate dispatcher items. They share the same
            // dialog and the same paginator, so each copy prints the same single page.
            for (int i = 0; i < count; i++)
			{
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                           new PrintToQueueHandler(PrintToQueue), pdlg,
                                                           documentViewer.Document.DocumentPaginator);
			}
        }

        /// <summary>
        /// Lets PrintToQueue go through the Dispatcher.BeginInvoke overload that takes a delegate
        /// and a list of arguments.
        /// </summary>
        private delegate void PrintToQueueHandler(PrintDialog pdlg, DocumentPaginator paginator);

        private static void PrintToQueue(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The queue was resolved when PrintSend ran and set on this slip's dialog, so later
            // slips do not change where these copies go.
            PrintQueue printQueue = pdlg.PrintQueue;
            if (printQueue != null)
            {
                pdlg.PrintQueue = printQueue;
                // Posts the print as one more dispatcher item, so each copy runs as a separate
                // call on the UI thread after the current work is done.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // The dialog is never shown; PrintDocument sends the paginator straight to
                        // the queue already set on it, using an empty job description.
                        pdlg.PrintDocument(paginator, "");//使用PrintDocument()方法直接打印 即可实现自动打印
                    }
                    catch (Exception ex)
                    {
                        // A failed copy is only logged with its message and is not rethrown, so
                        // copies still waiting in the dispatcher are still tried.
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BellSendClockTelegraphPrintManager),
                                                                     "Error=" + ex.Message);
                    }
                }));
            }
        }



        /// <summary>
        /// 获取打印页
        /// </summary>
        /// <param name="doc">打印文档</param>
        /// <param name="type">纸张类型</param>
        /// <param name="prestoreItemModelList">预存详情</param>
        /// <param name="empstatus">报钟or上钟</param>
        private static void GetPrintFixedDocument(ref FixedDocument doc, EPrintType type, List<bill_prestore_item> prestoreItemModelList, object empstatus)
        {
            //配置打印格式
            Uri uri = null;
            // The 58 mm template is used for every type except Report_80, which swaps in the 80 mm
            // template.
            uri = new Uri("Modules/BellSendClockPrintManager/BellSendClockPrint/BellSendClockTelegraphPrintPage_sc_58mm.xaml", UriKind.Relative);
            if (type == EPrintType.Report_80)
            {
                uri = new Uri("Modules/BellSendClockPrintManager/BellSendClockPrint/BellSendClockTelegraphPrintPage_by_80mm.xaml", UriKind.Relative);
            }


            // If the resource is not a FixedPage, no page is added and doc stays empty.
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage != null)
            {
                // Reads the printer name that PrintSend stored just before this call, so the
                // margin matches the printer this slip goes to.
                fixedPage.Margin = PublicInfoManager.GetPrintThickNess(DefaultPrintQueueStr, 0);
                //设置工号
                TextBlock txtGH = fixedPage.FindName("txtGH") as TextBlock;
                // Each named element is optional: a template without a given TextBlock just skips
                // that field.
                if (txtGH != null)
                {
                    txtGH.Text = prestoreItemModelList[0].v_operator_name;
                }
                //设置房号
                TextBlock txtFH = fixedPage.FindName("txtFH") as TextBlock;
                if (txtFH != null)
                {
                    txtFH.Text = prestoreItemModelList[0].v_room_no;
                }
                TextBlock txtKH = fixedPage.FindName("txtKH") as TextBlock;
                if (txtKH != null)
                {
                    // A null or empty v_sp_no collapses the whole row instead of printing an empty
                    // value.
                    if (string.IsNullOrEmpty(prestoreItemModelList[0].v_sp_no))
                    {
                        txtKH.Visibility = Visibility.Collapsed;//卡号为空是隐藏卡号这一行
                    }
                    else {
                        txtKH.Text = prestoreItemModelList[0].v_sp_no;                      
                    }
                }
                TextBlock txtTime = fixedPage.FindName("txtTime") as TextBlock;
                if (txtTime != null)
                {
                    // Uses the pattern "MM/dd  HH: mm", with two spaces before the hour and a
                    // space after the colon, exactly as written.
                    txtTime.Text = DateTime.Now.ToString("MM/dd  HH: mm");
                }
                //设置状态
                TextBlock txtEmpstatus = fixedPage.FindName("txtEmpstatus") as TextBlock;
                if (txtEmpstatus != null)
                    txtEmpstatus.Text = empstatus as string;
                //设置日期
                TextBlock txtDateTime = fixedPage.FindName("txtDateTime") as TextBlock;
                // DateTime.ToString() with no format follows the current culture, so this line's
                // layout depends on the machine's regional settings.
                if (txtDateTime != null) txtDateTime.Text = "打印时间：" + DateTime.Now.ToString();

                List<BillsReceiptItemModel> billsReceiptItemModelList = new List<BillsReceiptItemModel>();
                
                // Each employee entry overwrites this, so it ends up holding the last non-empty
                // employee number. The groups are read in this order: no_specify, specify,
                // overtime, call_clock, select_clock, addbell, item by item. It stays empty if
                // there is none.
                string number = "";                 //记录员工编号，便于下面从中获取订单编号
                //设置预存详单项
                if ((prestoreItemModelList != null) && (prestoreItemModelList.Count > 0))
                {

                    #region 准备数据

                    

                    foreach (var item in prestoreItemModelList)
                    {
                        //预存详情列表单项中自带表格，遍历生成BillsReceiptItemModel对象，装入集合，打印输出
                        BillsReceiptItemModel billsReceiptItem = new BillsReceiptItemModel();
                        // Status 1 and 2 put "被" in front of the item name; other statuses leave
                        // it unchanged. The name is changed on the caller's own item object.
                        switch (item.i_status)
                        {
                            case 2:
                                item.v_item_name = "被" + item.v_item_name;
                                break;
                            case 1:
                                item.v_item_name = "被" + item.v_item_name;
                                break;
                        }

                        billsReceiptItem.PrestoreItem = item;
                        billsReceiptItem.GuestNames = "";

                        billsReceiptItem.EmpServiceStatusList = new List<EmpServiceStatus>();

                        EmpServiceStatus empServiceStatus = null;
                        // Numbers and names are paired by position after splitting on commas. For
                        // example, numbers "01,,03" with names "A,,C" give entries 01/A and 03/C,
                        // because the empty middle number is skipped. Each entry takes the status
                        // text passed in.
                        if ((item.v_no_specify_guest_no != null) && (item.v_no_specify_guest_name != null))
                        {
                            string[] empNo = item.v_no_specify_guest_no.Split(',');
                            string[] empName = item.v_no_specify_guest_name.Split(',');
                            for (int i = 0; i < empNo.Length; i++)
                            {
                                if (string.IsNullOrEmpty(empNo[i]))
                                {
                                    continue;
                                }
                                else
                                {
                                    empServiceStatus = new EmpServiceStatus();
                                    number = empNo[i];
                                    empServiceStatus.EmpNo = empNo[i];
                                    empServiceStatus.EmpName = empName[i];
                                    empServiceStatus.EmpStatus = empstatus as string;
                                    billsReceiptItem.EmpServiceStatusList.Add(empServiceStatus);
                                }
                            }
                        }
                        // Same pairing as the group above, for the specify number and name fields.
                        if ((item.v_specify_guest_no != null) && (item.v_specify_guest_name != null))
                        {
                            string[] empNo = item.v_specify_guest_no.Split(',');
                            string[] empName = item.v_specify_guest_name.Split(',');

                            for (int i = 0; i < empNo.Length; i++)
                            {
                                if (string.IsNullOrEmpty(empNo[i]))
                                {
                                    continue;
                                }
                                else
                                {
                                    empServiceStatus = new EmpServiceStatus();
                                    number = empNo[i];
                                    empServiceStatus.EmpNo = empNo[i];
                                    empServiceStatus.EmpName = empName[i];
                                    empServiceStatus.EmpStatus = empstatus as string;
                                    billsReceiptItem.EmpServiceStatusList.Add(empServiceStatus);
                                }
                            }
                        }
                        // Same pairing, for the overtime fields.
                        if ((item.v_overtime_no != null) && (item.v_overtime_name != null))
                        {
                            string[] empNo = item.v_overtime_no.Split(',');
                            string[] empName = item.v_overtime_name.Split(',');

                            for (int i = 0; i < empNo.Length; i++)
                            {
                                if (string.IsNullOrEmpty(empNo[i]))
                                {
                                    continue;
                                }
                                else
                                {
                                    empServiceStatus = new EmpServiceStatus();
                                    number = empNo[i];
                                    empServiceStatus.EmpNo = empNo[i];
                                    empServiceStatus.EmpName = empName[i];
                                    empServiceStatus.EmpStatus = empstatus as string;
                                    billsReceiptItem.EmpServiceStatusList.Add(empServiceStatus);
                                }
                            }
                        }

                        // Same pairing, for the call_clock fields.
                        if ((item.v_call_clock_no != null) && (item.v_call_clock_name != null))
                        {
                            string[] empNo = item.v_call_clock_no.Split(',');
                            string[] empName = item.v_call_clock_name.Split(',');

                            for (int i = 0; i < empNo.Length; i++)
                            {
                                if (string.IsNullOrEmpty(empNo[i]))
                                {
                                    continue;
                                } 
                                else
                                {
                                    empServiceStatus = new EmpServiceStatus();
                                    number = empNo[i];
                                    empServiceStatus.EmpNo = empNo[i];
                                    empServiceStatus.EmpName = empName[i];
                                    empServiceStatus.EmpStatus = empstatus as string;
                                    billsReceiptItem.EmpServiceStatusList.Add(empServiceStatus);
                                }
                            }
                        }

                        // Same pairing, for the select_clock fields.
                        if ((item.v_select_clock_no != null) && (item.v_select_clock_name != null))
                        {
                            string[] empNo = item.v_select_clock_no.Split(',');
                            string[] empName = item.v_select_clock_name.Split(',');

                            for (int i = 0; i < empNo.Length; i++)
                            {
                                if (string.IsNullOrEmpty(empNo[i]))
                                {
                                    continue;
                                }
                                else
                                {
                                    empServiceStatus = new EmpServiceStatus();
                                    number = empNo[i];
                                    empServiceStatus.EmpNo = empNo[i];
                                    empServiceStatus.EmpName = empName[i];
                                    empServiceStatus.EmpStatus = empstatus as string;
                                    billsReceiptItem.EmpServiceStatusList.Add(empServiceStatus);
                                }
                            }
                        }

                        // Same pairing, for the addbell fields. All six groups add to the same
                        // EmpServiceStatusList in this order.
                        if ((item.v_addbell_clock_no != null) && (item.v_addbell_clock_name != null))
                        {
                            string[] empNo = item.v_addbell_clock_no.Split(',');
                            string[] empName = item.v_addbell_clock_name.Split(',');

                            for (int i = 0; i < empNo.Length; i++)
                            {
                                if (string.IsNullOrEmpty(empNo[i]))
                                {
                                    continue;
                                } 
                                else
                                {
                                    empServiceStatus = new EmpServiceStatus();
                                    number = empNo[i];
                                    empServiceStatus.EmpNo = empNo[i];
                                    empServiceStatus.EmpName = empName[i];
                                    empServiceStatus.EmpStatus = empstatus as string;
                                    billsReceiptItem.EmpServiceStatusList.Add(empServiceStatus);
                                }
                            }
                        }

                        // The raw comma-separated name strings are appended one after another with
                        // no separator. Null and empty strings add nothing, so the null-only check
                        // here and the IsNullOrEmpty checks below give the same text.
                        if (item.v_no_specify_guest_name != null)
                        {
                            billsReceiptItem.GuestNames += item.v_no_specify_guest_name;
                        }
                        if (!string.IsNullOrEmpty(item.v_specify_guest_name))
                        {
                            billsReceiptItem.GuestNames += item.v_specify_guest_name;
                        }
                        if (!string.IsNullOrEmpty(item.v_overtime_name))
                        {
                            billsReceiptItem.GuestNames += item.v_overtime_name;
                        }
                        if (!string.IsNullOrEmpty(item.v_call_clock_name))
                        {
                            billsReceiptItem.GuestNames += item.v_call_clock_name;
                        }
                        if (!string.IsNullOrEmpty(item.v_select_clock_name))
                        {
                            billsReceiptItem.GuestNames += item.v_select_clock_name;
                        }
                        if (!string.IsNullOrEmpty(item.v_addbell_clock_name))
                        {
                            billsReceiptItem.GuestNames += item.v_addbell_clock_name;
                        }
                        
                        billsReceiptItemModelList.Add(billsReceiptItem);
                    }

                    #endregion
                }
                TextBlock txtSpeEmp = fixedPage.FindName("txtSpeEmp") as TextBlock;
                if (txtSpeEmp != null)
                    txtSpeEmp.Text = "订单编号：" + number + "\r\n员工情况：" + billsReceiptItemModelList[0].GuestNames;

                ListBox listBoxbillsReceiptItem = fixedPage.FindName("CouponCodePrintInfoListBox") as ListBox;
                if (listBoxbillsReceiptItem != null)
                {
                    // The list box shows every item's model, including its EmpServiceStatusList,
                    // through whatever bindings the XAML template defines.
                    listBoxbillsReceiptItem.ItemsSource = billsReceiptItemModelList;
                }
                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(fixedPage);
                doc.Pages.Add(pageContent);
            }
        }

        /// <summary>
        /// 获取打印队列
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        private static PrintQueue GetPrintQueue(string printer)
        {
            return PublicInfoManager.GetPrintQueue(printer);
        }


    }
}

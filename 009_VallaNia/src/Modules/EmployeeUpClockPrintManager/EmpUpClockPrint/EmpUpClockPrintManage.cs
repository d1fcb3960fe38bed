/*
 * Prints service slips for a bill's items and the employees serving them. FrontUpClockPrint queues
 * its work on the WPF dispatcher and reads per-site settings keyed by the value ClientSiteManager
 * returns for this machine's MAC address. It stops unless printing is enabled for the calling
 * path, a printer type is set and the copy count is positive. DoPrint sizes the page and print
 * ticket for 58 or 80 paper, keeps only qualifying items and has Create fill a XAML FixedPage with
 * title, room, hand, waiter, time, per-item employee text and totals. Each copy is then queued as
 * its own dispatcher callback. That callback looks up the print queue from _CurrentPrinteType, the
 * field DoPrint sets before Create also reads it for margins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Printing;
using System.Windows.Resources;

using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.SystemManagement;
using VallaNia.Models.Model;
using VallaNia.Common;
using QuaviNex.Common;
using QuaviNex;
using static VallaNia.Models.Model.EnumManager;

namespace VallaNia.Modules.EmployeeUpClockPrintManager.EmpUpClockPrint
{
    /// <summary>
    /// 上钟条小票管理类
    /// </summary>
    public class EmpUpClockPrintManage
    {
        /// <summary>
        /// 静态实例变量
        /// </summary>
        static EmpUpClockPrintManage _Instance = new EmpUpClockPrintManage();

        
        /// <summary>
        /// 属性
        /// </summary>
        public static EmpUpClockPrintManage Instance
        {
            // Returns the instance built by the static initializer, so callers going through this
            // property share the same _CurrentPrinteType value.
            get { return EmpUpClockPrintManage._Instance; }
        }

        /// <summary>
        /// 当前打印机型号
        /// </summary>
        string _CurrentPrinteType = "";


        //点单经理网络id
        private static string _PosClerkNetId = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

        /// <summary>
        /// 前台打印上钟条,且前台预结时调用的方法，并判断是否只打印菜品项目,同时注意区分预打印和正式打印(打印菜品项目后打单打印机会联动)
        /// </summary>
        /// <param name="ddNo">账单号:对应前台结账的账单号,修改人员打印的账单号</param>
        /// <param name="prestoreList">点单数据实体</param>
        /// <param name="isReprint">是否重新打印</param>
        /// <param name="isOrderPrint">是否点单打印</param>
        public void FrontUpClockPrint(string ddNo, List<bill_prestore_item> prestoreList, bool isReprint = false,bool isOrderPrint = false)
        {
            ///获取当前打印类型
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Everything in this lambda runs later on the UI thread, so FrontUpClockPrint
                // returns before any setting is read, and exceptions thrown here never reach the
                // caller; they are only logged.
                try
                {
                    string frontPrintFlag = PublicInfoManager.GetParamSettingValue("UpClockToSpecifiedPrinter", _PosClerkNetId);
                    string orderPrintFlag = PublicInfoManager.GetParamSettingValue("OrderUpClockToSpecifiedPrinter", _PosClerkNetId);
                    // Only the flag that matches the calling path counts: the front flag when
                    // isOrderPrint is false, the order flag when it is true. For example, a front
                    // flag of "1", an order flag of "0" and isOrderPrint true give false, so
                    // nothing prints.
                    bool needPrint = (frontPrintFlag == "1" && !isOrderPrint) || (orderPrintFlag == "1" && isOrderPrint);
                    if (!needPrint) return;

                    // This string is handed to DoPrint, which stores it for the margin lookup in
                    // Create and the print-queue lookup in the print callback; a null or empty
                    // value stops the whole print here.
                    string printType = PublicInfoManager.GetParamSettingValue("EmpPrintType", _PosClerkNetId);
                    if (string.IsNullOrEmpty(printType)) return;

                    int printNum = 0;
                    string printNumValue = PublicInfoManager.GetParamSettingValue("PrintUpClockNum", _PosClerkNetId);
                    // TryParse leaves printNum at 0 when the setting is not numeric, and a null
                    // setting skips parsing, so a missing, non-numeric, zero or negative copy
                    // count all end the print.
                    if (printNumValue != null) int.TryParse(printNumValue, out printNum);
                    if (printNum <= 0) return;

                    // Paper defaults to 58 width. Only a setting that parses to exactly 1 switches
                    // to 80, so "2", "abc" or a missing value all keep 58.
                    EnumManager.EPrintType paperType = EnumManager.EPrintType.Report_58;
                    string paperTypeValue = PublicInfoManager.GetParamSettingValue("UpClockPaperType", _PosClerkNetId);
                    if (paperTypeValue != null)
                    {
                        int paperTypeNum = 0;
                        int.TryParse(paperTypeValue, out paperTypeNum);
                        if (paperTypeNum == 1) paperType = EnumManager.EPrintType.Report_80;
                    }

                    //执行正式打印
                    DoPrint(ddNo, prestoreList, printType, printNum, paperType, isReprint);
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    // Each of the three handlers writes only the exception message, with
                    // PublicInfoManager as the log source type.
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(PublicInfoManager), ex.Message);
                }
                catch (AccessViolationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(PublicInfoManager), ex.Message);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(PublicInfoManager), ex.Message);
                }
            }));
        }

        /// <summary>
        /// 执行打印功能
        /// </summary>
        /// <param name="ddNo"></param>
        /// <param name="prestoreList"></param>
        /// <param name="printType"></param>
        /// <param name="actualNum"></param>
        /// <param name="paperType"></param>
        /// <param name="isReprint"></param>
        private void DoPrint(string ddNo, List<bill_prestore_item> prestoreList, string printType, int actualNum, EnumManager.EPrintType paperType, bool isReprint)
        {
            // Set on the shared instance before Create runs and before the queued print callbacks
            // run; both read it later to choose margins and the target queue.
            _CurrentPrinteType = printType;

            //新建文档
            FixedDocument document = new FixedDocument();

            // The viewer only carries the finished document to the print loop below; its width and
            // height follow the chosen paper size.
            DocumentViewer viewer = new DocumentViewer();

            //创建打印对话框
            PrintDialog pdlg = new PrintDialog();

            //根据小票类型设置纸张大小
            if (paperType == EnumManager.EPrintType.Report_58)
            {
                //1MM=3.7795275591像素
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                viewer.Width = 219.21259842519686;
                viewer.Height = 5000;
                // The ticket media size uses the same width as the page. With the conversion noted
                // above, 58 × 3.7795275591 ≈ 219.21 and 80 × 3.7795275591 ≈ 302.36, matching the
                // two branches.
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                //1MM=3.7795275591像素
                document.DocumentPaginator.PageSize = new Size(302.36220472440950, 5000);
                viewer.Width = 302.36220472440950;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.36220472440950, 5000);
            }
            //如果是点单无任何菜品项目则不打印
            if (prestoreList == null || prestoreList.Count == 0) return;

            //过滤只有菜品项
            List<bill_prestore_item> filterList = GetFilterList(prestoreList);
            // GetFilterList always returns a list, so this check only catches the case where no
            // item passed the filter, for example when every item has a nonzero i_ydc.
            if (filterList == null || filterList.Count == 0) return;

            //根据打印类型和账号数据实体添加页面
            Create(ddNo, filterList, ref document, paperType, isReprint);

            // Assigned after Create has added its page, so the paginator taken from the viewer in
            // the loop reflects that page.
            viewer.Document = document;

            // Each copy is a separate dispatcher callback sharing one PrintDialog and one
            // paginator. With actualNum 3, three print calls are queued and all of them run after
            // this method has returned.
            for (int i = 0; i < actualNum; i++)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDocumentDelegate(pdlgPrintDocument), pdlg, viewer.Document.DocumentPaginator);
            }
        }
        /// <summary>
        /// Signature that lets Dispatcher.BeginInvoke pass the dialog and paginator to
        /// pdlgPrintDocument as its two arguments.
        /// </summary>
        private delegate void PrintDocumentDelegate(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// Resolves the print queue from _CurrentPrinteType when the callback actually runs. When
        /// no queue is found the copy is skipped without logging, and a failed print is logged so
        /// later queued copies still run.
        /// </summary>
        private void pdlgPrintDocument(PrintDialog pdlg, DocumentPaginator paginator)
        {
            //选择打印机
            PrintQueue pq = PublicInfoManager.GetPrintQueue(_CurrentPrinteType);
            if (pq != null)
            {
                pdlg.PrintQueue = pq;
                try
                {
                    // The empty string is the job description given to the print spooler.
                    pdlg.PrintDocument(paginator, "");
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(PublicInfoManager), ex.Message);
                }
                catch (AccessViolationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(PublicInfoManager), ex.Message);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(PublicInfoManager), ex.Message);
                }
            }
        }

        /// <summary>
        /// 添加小票内容
        /// </summary>
        /// <param name="ddNo"></param>
        /// <param name="list"></param>
        /// <param name="document"></param>
        /// <param name="printType"></param>
        /// <param name="isReprint"></param>
        private void Create(string ddNo, List<bill_prestore_item> list, ref FixedDocument document,
            EnumManager.EPrintType printType, bool isReprint)
        {
            //不同类型小票使用不同的UI界面
            Uri uri = null;
            // The 58 layout is the default; any paper type other than Report_80 uses it.
            uri = new Uri("Modules/EmployeeUpClockPrintManager/EmpUpClockPrint/prView/prView_58.xaml", UriKind.Relative);
            if (printType == EnumManager.EPrintType.Report_80)
            {
                uri = new Uri("Modules/EmployeeUpClockPrintManager/EmpUpClockPrint/prView/prView_80.xaml", UriKind.Relative);
            }

            //构造fixedpage对象并加载xaml文件
            FixedPage fp = Application.LoadComponent(uri) as FixedPage;
            // If the loaded XAML root is not a FixedPage the method returns before adding
            // anything, so the document handed back to DoPrint has no pages.
            if (null == fp) return;

            //设置打印边距
            fp.Margin = PublicInfoManager.GetPrintThickNess(_CurrentPrinteType, 0);

            //标题
            sys_shop_reg_info shopInfo = null;
            TextBlock txtTitle = fp.FindName("txtTitle") as TextBlock;
            if (null != txtTitle)
            {
                // Shop info is loaded only when the title block exists; otherwise shopInfo stays
                // null, which later also collapses the address and phone rows.
                shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
                if (null != shopInfo)
                {
                    // For a shop named "S" the title becomes "S上钟条"; without shop info only the
                    // bare suffix is shown.
                    txtTitle.Text = shopInfo.v_shop_name + "上钟条";
                }
                else
                {
                    txtTitle.Text = "上钟条";
                }
            }

            if (isReprint)
            {
                // A reprint appends its marker to whatever title was set just above.
                txtTitle.Text = txtTitle.Text + "(重打)";
            }

            //加载页面内容
            bill_order_data billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(ddNo);
            // Without a bill record this returns before the page is added to the document.
            if (billOrderDataModel == null) return;

            //加载账单实体后开始绑定
            //加载餐台信息后开始绑定(如果项目配置下面选择具体项,但是账单项目涉及不到这些值则不考虑显示)
            if (null != billOrderDataModel.i_room_pk && (int)billOrderDataModel.i_room_pk > 0)
            {
                //是否显示餐台
                if (PublicInfoManager.GetParamSettingDefault("DisplayRoom", _PosClerkNetId))
                {
                    // The room row becomes visible only when the bill has a positive room key and
                    // DisplayRoom is on; otherwise the row keeps the visibility set in the XAML
                    // template.
                    WrapPanel wpRoom = fp.FindName("wpRoom") as WrapPanel;
                    if (null != wpRoom)
                    {
                        wpRoom.Visibility = Visibility.Visible;
                        TextBlock txtRoom = fp.FindName("txtRoom") as TextBlock;
                        if (null != txtRoom)
                            txtRoom.Text = billOrderDataModel.v_room_name;
                    }
                }
            }

            // Same pattern as the room: the hand number row is shown only for a positive i_hand_pk
            // with DisplayHand on.
            if (null != billOrderDataModel.i_hand_pk && (int)billOrderDataModel.i_hand_pk > 0)
            {
                //手牌
                if (PublicInfoManager.GetParamSettingDefault("DisplayHand", _PosClerkNetId))
                {
                    WrapPanel wpHand = fp.FindName("wpHand") as WrapPanel;
                    if (null != wpHand)
                    {
                        wpHand.Visibility = Visibility.Visible;
                        TextBlock tbHand = fp.FindName("tbHand") as TextBlock;
                        if (null != tbHand)
                            tbHand.Text = billOrderDataModel.v_hand_no;
                    }
                }
            }


            //其他
            if (PublicInfoManager.GetParamSetting("DisplayWaiterNo", _PosClerkNetId))
            {
                TextBlock txtOrder = fp.FindName("txtOrder") as TextBlock;
                // The bill number ddNo fills the order row when DisplayWaiterNo is on; when it is
                // off the whole row is collapsed instead.
                if (null != txtOrder) txtOrder.Text = ddNo;
            }
            else
            {
                WrapPanel DisplayWaiterNoWP = fp.FindName("DisplayWaiterNoWP") as WrapPanel;
                if (null != DisplayWaiterNoWP)
                {
                    DisplayWaiterNoWP.Visibility = Visibility.Collapsed;
                }
            }

            if (PublicInfoManager.GetParamSetting("DisplayWaiter", _PosClerkNetId))
            {
                TextBlock tbWaiter = fp.FindName("tbWaiter") as TextBlock;
                // The waiter name comes from the first item only. DoPrint calls Create only after
                // confirming the filtered list is non-empty, so index 0 exists on that path.
                if (null != tbWaiter) tbWaiter.Text = list[0].v_operator_name;
            }
            else
            {
                WrapPanel WaiterNamePanel = fp.FindName("WaiterNamePanel") as WrapPanel;
                if (null != WaiterNamePanel)
                {
                    WaiterNamePanel.Visibility = Visibility.Collapsed;
                }
            }

            if (PublicInfoManager.GetParamSetting("DisplayOrderDT", _PosClerkNetId))
            {
                TextBlock tbTime = fp.FindName("tbTime") as TextBlock;
                // The time printed is the moment the slip is built, not a time stored on the bill.
                // The leading spaces in the format string appear literally in the output.
                if (null != tbTime) tbTime.Text = DateTime.Now.ToString("   yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                WrapPanel OrderDTPanel = fp.FindName("OrderDTPanel") as WrapPanel;
                if (null != OrderDTPanel)
                {
                    OrderDTPanel.Visibility = Visibility.Collapsed;
                }
            }

            WrapPanel wrapPre_bill = fp.FindName("wrapPreBillType") as WrapPanel;
            if (null != wrapPre_bill)
            {
                // The pre-bill type row is collapsed on every slip built here.
                wrapPre_bill.Visibility = Visibility.Collapsed;
            }

            //员工显示设置
            bool displayEmpNo = PublicInfoManager.GetParamSetting("DisplayEmpNo", _PosClerkNetId);
            // Both settings are read once per page. When displayEmpNo is on and
            // EmpServiceDisplayType is "1", the fullest employee text (serviceInfo) is chosen
            // below.
            string empServiceDisplayType = PublicInfoManager.GetParamSettingValue("EmpServiceDisplayType", _PosClerkNetId);

            //用于显示的集合数据
            List<BillsReceiptItemModel> cashBillDataList = new List<BillsReceiptItemModel>();

            //循环组建集合显示的数据
            if (list != null && list.Count > 0)
            {
                foreach (bill_prestore_item item in list)
                {

                    // Status 2 prefixes 折 and status 1 prefixes 赠. The prefix is written into the
                    // item object itself, which is the same object held in the caller's list.
                    if (item.i_status == 2)
                    {
                        item.v_item_name = "折" + item.v_item_name;
                    }

                    if (item.i_status == 1)
                    {
                        item.v_item_name = "赠" + item.v_item_name;
                    }

                    // One display row per item. EmpServiceStatusList gathers every employee from
                    // the six role groups below, each carrying the item's v_waiter_status.
                    BillsReceiptItemModel model = new BillsReceiptItemModel();
                    model.PrestoreItem = item;
                    model.GuestNames = "";
                    model.EmpServiceStatusList = new List<EmpServiceStatus>();
                    EmpServiceStatus serviceStatus = null;
                    // Three strings are built in parallel: empNoAndName holds employee numbers
                    // with a role tag, empName holds names with the tag, and serviceInfo holds
                    // name:number pairs with the tag.
                    string empNoAndName = "";
                    string empName = "";
                    string serviceInfo = "";


                    // The number and name fields are comma-separated lists matched by index. For
                    // example, numbers "A1,,B2" with names "n1,,n2" produce entries for A1 and B2,
                    // while the empty middle number is skipped.
                    if (item.v_no_specify_guest_no != null && item.v_no_specify_guest_name != null)
                    {
                        string[] noEmpNos = item.v_no_specify_guest_no.Split(new char[] { ',' });
                        string[] noGuests = item.v_no_specify_guest_name.Split(new char[] { ',' });
                        string[] noGuestNames = item.v_no_specify_guest_name.Split(new char[] { ',' });
                        for (int i = 0; i < noEmpNos.Length; i++)
                        {
                            if (string.IsNullOrEmpty(noEmpNos[i])) continue;
                            string noSplitString = "(无)";
                            empName = empName + noGuests[i] + noSplitString + ",";
                            empNoAndName = empNoAndName + noEmpNos[i] + noSplitString + ",";
                            // In this group serviceInfo adds (介) before the group tag: name n1
                            // with number A1 gives "n1:A1(介)(无),".
                            serviceInfo = serviceInfo + noGuestNames[i] + ":" + noEmpNos[i] + "(介)" + noSplitString + ",";
                            serviceStatus = new EmpServiceStatus();
                            serviceStatus.EmpNo = noEmpNos[i];
                            serviceStatus.EmpName = noGuests[i];
                            serviceStatus.EmpStatus = item.v_waiter_status;
                            model.EmpServiceStatusList.Add(serviceStatus);
                        }
                    }

                    // Specified employees are built the same way, with the (指定) tag.
                    if (item.v_specify_guest_no != null && item.v_specify_guest_name != null)
                    {
                        string[] specEmpNos = item.v_specify_guest_no.Split(new char[] { ',' });
                        string[] specNames = item.v_specify_guest_name.Split(new char[] { ',' });
                        for (int i = 0; i < specEmpNos.Length; i++)
                        {
                            if (string.IsNullOrEmpty(specEmpNos[i])) continue;
                            string specSplitString = "(指定)";
                            empName = empName + specNames[i] + specSplitString + ",";
                            empNoAndName = empNoAndName + specEmpNos[i] + specSplitString + ",";
                            serviceInfo = serviceInfo + specNames[i] + ":" + specEmpNos[i] + "(介)" + specSplitString + ",";
                            serviceStatus = new EmpServiceStatus();
                            serviceStatus.EmpNo = specEmpNos[i];
                            serviceStatus.EmpName = specNames[i];
                            serviceStatus.EmpStatus = item.v_waiter_status;
                            model.EmpServiceStatusList.Add(serviceStatus);
                        }
                    }

                    // The overtime, call, select and add-bell groups end each serviceInfo entry
                    // with '\r' rather than ',', so those entries print on separate lines. empName
                    // and empNoAndName still use commas for them.
                    if (item.v_overtime_no != null && item.v_overtime_name != null)
                    {
                        string[] overTimeEmpNos = item.v_overtime_no.Split(new char[] { ',' });
                        string[] overTimeNames = item.v_overtime_name.Split(new char[] { ',' });
                        for (int i = 0; i < overTimeEmpNos.Length; i++)
                        {
                            if (string.IsNullOrEmpty(overTimeEmpNos[i])) continue;

                            empName = empName + overTimeNames[i] + "(加)" + ",";
                            empNoAndName = empNoAndName + overTimeEmpNos[i] + "(加)" + ",";
                            serviceInfo = serviceInfo + overTimeNames[i] + ":" + overTimeEmpNos[i] + "(加)" + "\r";
                            serviceStatus = new EmpServiceStatus();
                            serviceStatus.EmpNo = overTimeEmpNos[i];
                            serviceStatus.EmpName = overTimeNames[i];
                            serviceStatus.EmpStatus = item.v_waiter_status;
                            model.EmpServiceStatusList.Add(serviceStatus);
                        }
                    }



                    // Call group, tagged (叫) in all three strings.
                    if (item.v_call_clock_no != null && item.v_call_clock_name != null)
                    {
                        string[] callEmpNos = item.v_call_clock_no.Split(new char[] { ',' });
                        string[] callNames = item.v_call_clock_name.Split(new char[] { ',' });
                        for (int i = 0; i < callEmpNos.Length; i++)
                        {
                            if (string.IsNullOrEmpty(callEmpNos[i])) continue;

                            empName = empName + callNames[i] + "(叫)" + ",";
                            empNoAndName = empNoAndName + callEmpNos[i] + "(叫)" + ",";
                            serviceInfo = serviceInfo + callNames[i] + ":" + callEmpNos[i] + "(叫)" + "\r";
                            serviceStatus = new EmpServiceStatus();
                            serviceStatus.EmpNo = callEmpNos[i];
                            serviceStatus.EmpName = callNames[i];
                            serviceStatus.EmpStatus = item.v_waiter_status;
                            model.EmpServiceStatusList.Add(serviceStatus);
                        }
                    }


                    // Select group, tagged (选) in all three strings.
                    if (item.v_select_clock_no != null && item.v_select_clock_name != null)
                    {
                        string[] selClockEmpNos = item.v_select_clock_no.Split(new char[] { ',' });
                        string[] selClockNames = item.v_select_clock_name.Split(new char[] { ',' });
                        for (int i = 0; i < selClockEmpNos.Length; i++)
                        {
                            if (string.IsNullOrEmpty(selClockEmpNos[i])) continue;
                            empName = empName + selClockNames[i] + "(选)" + ",";
                            empNoAndName = empNoAndName + selClockEmpNos[i] + "(选)" + ",";
                            serviceInfo = serviceInfo + selClockNames[i] + ":" + selClockEmpNos[i] + "(选)" + "\r";
                            serviceStatus = new EmpServiceStatus();
                            serviceStatus.EmpNo = selClockEmpNos[i];
                            serviceStatus.EmpName = selClockNames[i];
                            serviceStatus.EmpStatus = item.v_waiter_status;
                            model.EmpServiceStatusList.Add(serviceStatus);
                        }
                    }


                    // Add-bell group, tagged (激) in all three strings.
                    if (item.v_addbell_clock_no != null && item.v_addbell_clock_name != null)
                    {
                        string[] addBallEmpNos = item.v_addbell_clock_no.Split(new char[] { ',' });
                        string[] addBallNames = item.v_addbell_clock_name.Split(new char[] { ',' });
                        for (int i = 0; i < addBallEmpNos.Length; i++)
                        {
                            if (string.IsNullOrEmpty(addBallEmpNos[i])) continue;

                            empName = empName + addBallNames[i] + "(激)" + ",";
                            empNoAndName = empNoAndName + addBallEmpNos[i] + "(激)" + ",";
                            serviceInfo = serviceInfo + addBallNames[i] + ":" + addBallEmpNos[i] + "(激)" + "\r";
                            serviceStatus = new EmpServiceStatus();
                            serviceStatus.EmpNo = addBallEmpNos[i];
                            serviceStatus.EmpName = addBallNames[i];
                            serviceStatus.EmpStatus = item.v_waiter_status;
                            model.EmpServiceStatusList.Add(serviceStatus);
                        }
                    }

                    // GuestNames joins each raw name list with the waiter status and ';'. The
                    // no-specify list only needs to be non-null, so an empty string still adds the
                    // status and ';'. The other groups need a non-empty list.
                    if (item.v_no_specify_guest_name != null) model.GuestNames = model.GuestNames + item.v_no_specify_guest_name + item.v_waiter_status + ";";
                    if (!string.IsNullOrEmpty(item.v_specify_guest_name)) model.GuestNames = model.GuestNames + item.v_specify_guest_name + item.v_waiter_status + ";";
                    if (!string.IsNullOrEmpty(item.v_overtime_name)) model.GuestNames = model.GuestNames + item.v_overtime_name + item.v_waiter_status + ";";
                    if (!string.IsNullOrEmpty(item.v_call_clock_name)) model.GuestNames = model.GuestNames + item.v_call_clock_name + item.v_waiter_status + ";";
                    if (!string.IsNullOrEmpty(item.v_select_clock_name)) model.GuestNames = model.GuestNames + item.v_select_clock_name + item.v_waiter_status + ";";
                    if (!string.IsNullOrEmpty(item.v_addbell_clock_name)) model.GuestNames = model.GuestNames + item.v_addbell_clock_name + item.v_waiter_status + ";";



                    // Only trailing commas are removed. A trailing '\r' left by the later groups
                    // stays at the end of serviceInfo.
                    empName = empName.TrimEnd(new char[] { ',' });
                    empNoAndName = empNoAndName.TrimEnd(new char[] { ',' });
                    serviceInfo = serviceInfo.TrimEnd(new char[] { ',' });

                    // When any employee was collected, the salesman is added if present, and the
                    // item's classify value then picks the label. The else branch handles items
                    // that have only a salesman.
                    if (!string.IsNullOrEmpty(empNoAndName))
                    {
                        if (item.i_salesman_pk != null && (int)item.i_salesman_pk > 0)
                        {
                            // The salesman is joined with ',' in the two short strings, but in
                            // serviceInfo it is appended directly after the existing text.
                            empNoAndName = empNoAndName + "," + item.v_salesman_no;
                            empName = empName + "," + item.v_salesman_name;
                            serviceInfo = serviceInfo + item.v_salesman_name + ":"
                                + item.v_salesman_no + "(介)";
                        }

                        // Classify 1 uses the 服务员 label and every other value uses 员工服务. In both:
                        // both settings on gives serviceInfo, only displayEmpNo gives numbers,
                        // only type "1" gives names, and neither leaves EmpServerSalesmanInfo
                        // unset.
                        if (item.i_item_classify == 1)
                        {
                            if (displayEmpNo && empServiceDisplayType == "1")
                            {
                                model.EmpServerSalesmanInfo = "服务员：" + serviceInfo;
                            }
                            else
                            {
                                if (displayEmpNo)
                                {
                                    model.EmpServerSalesmanInfo = "服务员：" + empNoAndName;
                                }
                                else if (empServiceDisplayType == "1")
                                {
                                    model.EmpServerSalesmanInfo = "服务员：" + empName;
                                }
                            }
                        }
                        else
                        {
                            if (displayEmpNo && empServiceDisplayType == "1")
                            {
                                model.EmpServerSalesmanInfo = "员工服务：" + serviceInfo;
                            }
                            else
                            {
                                if (displayEmpNo)
                                {
                                    model.EmpServerSalesmanInfo = "员工服务：" + empNoAndName;
                                }
                                else if (empServiceDisplayType == "1")
                                {
                                    model.EmpServerSalesmanInfo = "员工服务：" + empName;
                                }
                            }
                        }

                    }
                    else
                    {
                        // Items with only a salesman always get the indented 服务员 label, whatever
                        // their classify value. Without a salesman the row gets no employee text
                        // at all.
                        if (item.i_salesman_pk != null && (int)item.i_salesman_pk > 0)
                        {
                            empNoAndName = empNoAndName + "," + item.v_salesman_no;
                            empName = empName + "," + item.v_salesman_name;


                            serviceInfo = serviceInfo + item.v_salesman_name + ":"
                                + item.v_salesman_no + "(介)";

                            if (displayEmpNo && empServiceDisplayType == "1")
                            {
                                model.EmpServerSalesmanInfo = "   服务员：" + serviceInfo;
                            }
                            else
                            {
                                if (displayEmpNo)
                                {
                                    model.EmpServerSalesmanInfo = "   服务员：" + empNoAndName;
                                }
                                else if (empServiceDisplayType == "1")
                                {
                                    model.EmpServerSalesmanInfo = "   服务员：" + empName;
                                }
                            }
                        }
                    }

                    // Every item produces a row, even when no employee text was set on it.
                    cashBillDataList.Add(model);
                }

            }

            //菜品合计
            TextBlock tbCount = fp.FindName("tbCount") as TextBlock;
            // Both totals are summed over all the rows built above. For example, amounts 1 and 2
            // give "数量：3"; the money total works the same way.
            if (null != tbCount) tbCount.Text = "数量：" + cashBillDataList.Sum(o => o.PrestoreItem.f_amount.Value).ToString();

            //金额合计tbSum
            TextBlock tbSum = fp.FindName("tbSum") as TextBlock;
            if (null != tbSum) tbSum.Text = "总计：" + cashBillDataList.Sum(o => o.PrestoreItem.f_total_money.Value).ToString();

            //绑定整个菜品数据
            StackPanel stpItemNO = fp.FindName("stpItemNO") as StackPanel;
            // The item-number panel is collapsed on every slip, as are the operator and employee
            // header grids found just below.
            stpItemNO.Visibility = Visibility.Collapsed;

            Grid gridOpHeader = fp.FindName("gridOpHeader") as Grid;
            if (gridOpHeader != null) gridOpHeader.Visibility = Visibility.Collapsed;
            Grid gridEmpHeader = fp.FindName("gridEmpHeader") as Grid;
            if (gridEmpHeader != null) gridEmpHeader.Visibility = Visibility.Collapsed;
            Grid gridHeader = fp.FindName("gridHeader") as Grid;
            ListBox lbCashBack = fp.FindName("lbCashBack") as ListBox;
            // On the DoPrint path the list is non-empty, so the list box receives the rows and the
            // header grid keeps its template visibility.
            if (list == null || list.Count == 0)
            {
                if (null != gridHeader)
                {
                    gridHeader.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (null != lbCashBack) lbCashBack.ItemsSource = cashBillDataList;
            }

            //尾部底部信息显示
            WrapPanel wrapPanel_Address = fp.FindName("wrapPanel_Address") as WrapPanel;//地址
            WrapPanel wrapPanel_Phone = fp.FindName("wrapPanel_Phone") as WrapPanel;//电话

            // The address and phone rows depend on the shopInfo loaded with the title; when it is
            // null both rows are collapsed.
            if (null == shopInfo)
            {
                if (null != wrapPanel_Address)
                {
                    wrapPanel_Address.Visibility = Visibility.Collapsed;
                }

                if (null != wrapPanel_Phone)
                {
                    wrapPanel_Phone.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // The address row, and the phone row after it, is shown only when the shop field
                // is non-empty and its matching setting is on; otherwise the row is collapsed.
                bool secondlyDisplayShopAddress = PublicInfoManager.GetParamSetting("SecondlyDisplayShopAddress", _PosClerkNetId);
                if (string.IsNullOrEmpty(shopInfo.v_shop_address) || !secondlyDisplayShopAddress)
                {
                    wrapPanel_Address.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock tbx_Address = fp.FindName("txtAddress") as TextBlock;
                    if (null != tbx_Address)
                    {
                        tbx_Address.Text = shopInfo.v_shop_address;
                    }
                }

                bool secondlyDisplayShopPhone = PublicInfoManager.GetParamSetting("SecondlyDisplayShopPhone", _PosClerkNetId);
                if (string.IsNullOrEmpty(shopInfo.v_shop_telphone) || !secondlyDisplayShopPhone)
                {
                    wrapPanel_Phone.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock tbx_Phone = fp.FindName("txtTelphone") as TextBlock;
                    if (null != tbx_Phone)
                    {
                        tbx_Phone.Text = shopInfo.v_shop_telphone;
                    }
                }
            }

            // When PublicInfoManager.CurrentBillsORCodeImage is set, it is shown in imgOderCode;
            // otherwise the image keeps the state set in the XAML template.
            if (null != PublicInfoManager.CurrentBillsORCodeImage)
            {
                System.Windows.Controls.Image imgOderCode = fp.FindName("imgOderCode") as System.Windows.Controls.Image;
                if (null != imgOderCode)
                {
                    imgOderCode.Visibility = Visibility.Visible;
                    imgOderCode.Source = PublicInfoManager.CurrentBillsORCodeImage;
                }
            }

            //添加需要打印的Fix
            PageContent pc = new PageContent();
            ((System.Windows.Markup.IAddChild)(pc)).AddChild(fp);
            // This is the only place a page reaches the document, so each earlier return in Create
            // leaves the document without pages.
            document.Pages.Add(pc);
        }

        /// <summary>
        /// 过滤只有菜品项
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static List<bill_prestore_item> GetFilterList(List<bill_prestore_item> list)
        {
            List<bill_prestore_item> newList = new List<bill_prestore_item>();

            // Always returns a new list, never null; on empty or null input it comes back empty.
            // It holds the same item objects as the input.
            if (list == null || list.Count == 0) return newList;

            foreach (bill_prestore_item item in list)
            {
                // Keeps only items whose i_item_classify and i_ydc are both 0. For example, an
                // item with classify 1 or ydc 1 is dropped.
                if (item.i_item_classify == 0 && item.i_ydc == 0)
                {
                    newList.Add(item);
                }
            }

            return newList;
        }
    }
}

/*
 * Prints a clock-transfer slip for a staff member on a receipt printer, with everything running on
 * the WPF dispatcher. ClockNextPrint queues ClockPrintTask, which reads the room's print settings
 * for this client site. If printing is enabled, PrintFixedDocument builds one FixedDocument from a
 * XAML template (CreateFixedDocument) and queues one PrintDocument call per copy. The steps share
 * two static fields, JJNumber and m_printerString, so each queued call sets them again just before
 * the step that reads them.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Printing;
using static VallaNia.Models.Model.EnumManager;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using VallaNia.Common;

namespace VallaNia.Modules.BellSendClockPrintManager.BellClockNextPrint
{
    public class BellClockNextPrintManager
    {
        /// <summary>
        /// Shared serve state read by CreateFixedDocument's switch; only 0, 1 and 2 change the
        /// template text.
        /// </summary>
        private static int JJNumber = 1;
        /// <summary>
        /// Single eager instance exposed through Instance; the class keeps no per-instance state.
        /// </summary>
        private static BellClockNextPrintManager _bellClockNextPrintManager = new BellClockNextPrintManager();
        private static String m_printerString = "";
        /// <summary>
        /// Resolved once, when the type is first used, from this machine's MAC address. Every later
        /// settings lookup uses this same site number.
        /// </summary>
        private static string ClientSiteNo = (ClientSiteManager.Instance).getSiteNoByMac(GetSystemInfo.GetMacAddress());

        private delegate void del(PrintDialog pdlg, DocumentPaginator paginator);

        public static BellClockNextPrintManager Instance
        {
            get
            {
                return _bellClockNextPrintManager;
            }
        }
        /// <summary>
        /// 内部调钟打印
        /// </summary>
        /// <param name="roomModel">房间信息</param>
        /// <param name="empModel">员工信息 </param>
        /// <param name="prestoreModel">预存信息 </param>
        public void ClockNextPrint(base_room_Info roomModel,emp_staff_info empModel,bill_prestore_item prestoreModel)
        {
            // JJNumber is static and is read later on the dispatcher in CreateFixedDocument, so the
            // value is taken here and set just before this call's print task runs. i_serve_state
            // must have a value, or reading .Value throws.
            int serveState = empModel.i_serve_state.Value;
            // Queued rather than run inline, so the caller returns at once. The lookup and
            // document build happen later on the UI thread, which the WPF objects created there
            // need.
            Application.Current.Dispatcher.BeginInvoke(
                
             DispatcherPriority.Normal,
                new Action(() => { JJNumber = serveState; ClockPrintTask(roomModel, empModel, prestoreModel); })
                                         );

        }

        /// <summary>
        /// Checks in order: a room is given, a settings row exists, printer type is 1, the printer
        /// name is non-empty and the copy count is positive. Any miss ends the task silently.
        /// </summary>
        private void ClockPrintTask(base_room_Info roomModel, emp_staff_info empModel, bill_prestore_item prestoreModel)
        {
            //首先判断是否有钟打印
            if (roomModel != null)
            {
                object objClockNextPrintSet = HandManager.Instance;
                // Looks up settings by the room's i_czqy_pk, this site's number and the fixed
                // value 3. i_czqy_pk must have a value or .Value throws.
                base_hand_type_parameter clockNextPrintSet = (objClockNextPrintSet as HandManager).GetMACHandTypeParameterModel(roomModel.i_czqy_pk.Value, ClientSiteNo, 3);

                //如果设置中设置了打印
                if (clockNextPrintSet != null && clockNextPrintSet.i_printer_type == 1 && (string.IsNullOrEmpty(clockNextPrintSet.v_printer_name) == false))
                {
                    // If the amount is null, the lifted comparison is false and nothing prints.
                    if (clockNextPrintSet.i_printer_amount > 0)
                    {
                        /*获取打印机设置的打印类型58mm或80mm*/
                        EPrintType ePrintType = EPrintType.Report_58;
                        // Only 1 selects the 80 mm layout; any other value, null included, keeps
                        // 58 mm.
                        if (clockNextPrintSet.i_printer_selsect_page == 1)
                        {
                            ePrintType = EPrintType.Report_80;
                        }

                        PrintFixedDocument(clockNextPrintSet.v_printer_name, clockNextPrintSet.i_printer_amount.Value, ePrintType, empModel, prestoreModel);
                    }
                }
            }
        }

        #region 静态方法
        /// <summary>
        /// 按张数打印
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <param name="printCount">打印张数</param>
        /// <param name="ePrintType">打印机类型</param>
        /// <param name="empObj">员工模型</param>
        /// <param name="prestoreObj">预存模型</param>
        private static void PrintFixedDocument(object printerName, int printCount, EPrintType ePrintType, object empObj, object prestoreObj)
        {
            // m_printerString is static and is shared by CreateFixedDocument, for the page margin,
            // and by PrintDocument, for the queue. Each queued copy sets it again to this call's
            // printer just before PrintDocument runs.
            m_printerString = (String)printerName;
            // One document, viewer and dialog serve every copy of this call; only the print calls
            // are repeated.
            FixedDocument fd = new FixedDocument();
            DocumentViewer dv = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();
            Boolean isShowThree = ePrintType == EPrintType.Report_58;

            if (isShowThree)
            {
                if (fd.DocumentPaginator != null)
                {
                    // Width in WPF units of 1/96 inch: 58 mm / 25.4 × 96 ≈ 219.21. The 5000-unit
                    // height is about 1323 mm.
                    fd.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000); //打印机转换
                }
                dv.Width = 219.21259842519686;
                dv.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                if (fd.DocumentPaginator != null)
                {
                    // 80 mm / 25.4 × 96 ≈ 302.36 units, the same conversion as the 58 mm branch.
                    fd.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                }
                dv.Width = 302.3622047244095;
                dv.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            // Attached before CreateFixedDocument fills it. The ref parameter is never reassigned,
            // so the viewer still holds this instance with its added page.
            dv.Document = fd;

            // Runs synchronously here, while m_printerString still holds this call's printer for
            // the margin lookup.
            CreateFixedDocument(ref fd, ePrintType, empObj, prestoreObj);

            for (int i = 0; i < printCount; i++)
            {
                // Each copy is a separate dispatcher item. For printCount 2, two items run
                // PrintDocument on the same paginator, one after another.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() => { m_printerString = (String)printerName; PrintDocument(pdlg, dv.Document.DocumentPaginator); }));
            }
        }

        /// <summary>
        /// 生成FixedDocument对象
        /// </summary>
        /// <param name="fd">返回FixedDocument对象</param>
        /// <param name="ePrintType">打印机类型</param>
        /// <param name="empObj">员工模型</param>
        /// <param name="OtherObj">预存模型</param>
        private static void CreateFixedDocument(ref FixedDocument fd, EPrintType ePrintType, object empObj, object OtherObj)
        {
            //加载模板设置单据内容
            Uri uri = new Uri("Modules/BellSendClockPrintManager/BellClockNextPrint/BellClockNextPrintTemplate.xaml", UriKind.Relative);
            // Only the 80 mm type loads the 80 template; every other type uses the default one.
            if (ePrintType == EPrintType.Report_80)
            {
                uri = new Uri("Modules/BellSendClockPrintManager/BellClockNextPrint/BellClockNextPrintTemplate80.xaml", UriKind.Relative);
            }
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            // A failed cast returns without adding a page, so the queued prints get a document
            // with no pages.
            if (fixedPage == null)
            {
                return;
            }

            sys_shop_reg_info shopInfo = (sys_shop_reg_info)SoftShopManagement.Instance.GetShopInfoModel();
            // The margin depends on the printer chosen in PrintFixedDocument, which must set
            // m_printerString first.
            fixedPage.Margin = PublicInfoManager.GetPrintThickNess(m_printerString, 0);

            emp_staff_info empModel = (emp_staff_info)empObj;//员工模型
            bill_prestore_item model = (bill_prestore_item)OtherObj;//预存模型

            #region 单据设置

            // Each setting check either fills a field or collapses that field's panel, so hidden
            // rows take no space on the slip.
            if (PublicInfoManager.GetParamSetting("$17964", "1080"))
            {
                TextBlock textblock_AmtBill = fixedPage.FindName("TextBlock_AmtBill") as TextBlock;//单据号
                if (textblock_AmtBill != null)
                {
                    textblock_AmtBill.Text = model.v_bills_no;
                }
            }
            else
            {
                WrapPanel billNo_Panel = fixedPage.FindName("BillNo_Panel") as WrapPanel;
                if (billNo_Panel != null)
                {
                    billNo_Panel.Visibility = Visibility.Collapsed;
                }
            }

            if (PublicInfoManager.GetParamSetting("$18002", "1080"))
            {
                TextBlock textBlock_BillRoomName = fixedPage.FindName("TextBlock_BillRoomName") as TextBlock;//"房间号："
                if (textBlock_BillRoomName != null)
                {
                    textBlock_BillRoomName.Text = model.v_room_name;
                }
            }
            else
            {
                WrapPanel roomName_Panel = fixedPage.FindName("BillRoomName_Panel") as WrapPanel;
                if (roomName_Panel != null)
                {
                    roomName_Panel.Visibility = Visibility.Collapsed;
                }
            }

            /****** 底部单据 *********/
            //底部云盘单据
            if (!String.IsNullOrEmpty(model.v_sp_no) && PublicInfoManager.GetParamSetting("$18040", "1080"))
            {
                WrapPanel AmtBill_Panel = fixedPage.FindName("AmtBill_Panel") as WrapPanel;
                if (AmtBill_Panel != null)
                {
                    AmtBill_Panel.Visibility = Visibility.Visible;

                    TextBlock TextBlock_CloudDiskNO = fixedPage.FindName("TextBlock_CloudDiskNO") as TextBlock;
                    if (TextBlock_CloudDiskNO != null)
                    {
                        TextBlock_CloudDiskNO.Text = model.v_sp_no;
                    }
                }
            }
            else
            {
                WrapPanel AmtBill_Panel = fixedPage.FindName("AmtBill_Panel") as WrapPanel;
                if (AmtBill_Panel != null)
                {
                    AmtBill_Panel.Visibility = Visibility.Collapsed;
                }
            }
            /****** 底部单据 end *********/

            if (PublicInfoManager.GetParamSetting("$18078", "1080"))
            {
                TextBlock TextBlock_TechName = fixedPage.FindName("TextBlock_TechName") as TextBlock;
                if (TextBlock_TechName != null)
                {
                    // The staff number and name are joined by a full-width colon, e.g. "12：Name".
                    TextBlock_TechName.Text = empModel.v_no + "：" + empModel.v_name;//员工姓名
                }
            }
            else
            {
                WrapPanel techName_Panel = fixedPage.FindName("TechName_Panel") as WrapPanel;
                if (techName_Panel != null)
                {
                    techName_Panel.Visibility = Visibility.Collapsed;
                }
            }

            // This block and the three after it fill fields unconditionally whenever the template
            // contains them.
            TextBlock TextBlock_AccountTime = fixedPage.FindName("TextBlock_AccountTime") as TextBlock;
            if (TextBlock_AccountTime != null)
            {
                // The text uses the default ToString of the order time, so its format follows the
                // current culture.
                TextBlock_AccountTime.Text = model.t_place_order_time.ToString();   //时间
            }

            TextBlock TextBlock_ProjectName = fixedPage.FindName("TextBlock_ProjectName") as TextBlock;
            if (TextBlock_ProjectName != null)
            {
                TextBlock_ProjectName.Text = model.v_item_name;   //项目名称
            }
            TextBlock TextBlock_AmtMoney = fixedPage.FindName("TextBlock_AmtMoney") as TextBlock;
            if (TextBlock_AmtMoney != null)
            {
                TextBlock_AmtMoney.Text = model.f_amount.ToString();   //项目数量
            }
            TextBlock TextBlock_TotalMoney = fixedPage.FindName("TextBlock_TotalMoney") as TextBlock;
            if (TextBlock_TotalMoney != null)
            {
                TextBlock_TotalMoney.Text = model.f_total_money.ToString();  //项目金额
            }

            TextBlock TextBlock_NO = fixedPage.FindName("TextBlock_NO") as TextBlock;
            if (TextBlock_NO != null)
            {
                // Any value other than 0, 1 or 2 leaves the template's own text in place.
                switch (JJNumber)
                {
                    case 0:
                        TextBlock_NO.Text = "上钟状态0";
                        break;
                    case 1:
                        TextBlock_NO.Text = "上钟状态1";
                        break;
                    case 2:
                        TextBlock_NO.Text = "上钟状态2";
                        break;
                }
            }

            TextBlock TextBlock_PrintTime = fixedPage.FindName("TextBlock_PrintTime") as TextBlock;
            if (TextBlock_PrintTime != null)
            {
                // Taken once while the document is built, so every copy shows the same print time.
                TextBlock_PrintTime.Text = DateTime.Now.ToString();   //打印时间
            }

            //店铺信息
            WrapPanel shopTel_Panel = fixedPage.FindName("ShopTel_Panel") as WrapPanel;
            WrapPanel shopAddress_Panel = fixedPage.FindName("ShopAddress_Panel") as WrapPanel;
            // With no shop record, both contact rows are collapsed together.
            if (shopInfo == null)
            {
                if (shopTel_Panel != null)
                {
                    shopTel_Panel.Visibility = Visibility.Collapsed;
                }
                if (shopAddress_Panel != null)
                {
                    shopAddress_Panel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // The address row needs both a non-empty address and its setting.
                if (String.IsNullOrEmpty(shopInfo.v_shop_address) || !PublicInfoManager.GetParamSetting("$18458", "1080"))
                {
                    shopAddress_Panel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock textBlock_ShopAddress = fixedPage.FindName("TextBlock_ShopAddress") as TextBlock;
                    if (textBlock_ShopAddress != null)
                    {
                        textBlock_ShopAddress.Text = shopInfo.v_shop_address;
                    }
                }

                // Same rule for the phone row: a non-empty number and its own setting.
                if (String.IsNullOrEmpty(shopInfo.v_shop_telphone) || !PublicInfoManager.GetParamSetting("$18506", "1080"))
                {
                    shopTel_Panel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock textBlock_ShopTel = fixedPage.FindName("TextBlock_ShopTel") as TextBlock;
                    if (textBlock_ShopTel != null)
                    {
                        textBlock_ShopTel.Text = shopInfo.v_shop_telphone;
                    }
                }
            }

            // A FixedPage enters a document only through a PageContent, and the child is added
            // through IAddChild.
            PageContent pageContent = new PageContent();
            ((System.Windows.Markup.IAddChild)pageContent).AddChild(fixedPage);

            //将pageContent 添加到FixedDocument中
            fd.Pages.Add(pageContent);

            #endregion
        }

        /// <summary>
        /// 内存中打印
        /// </summary>
        /// <param name="o"></param>
        /// <param name="paginator"></param>
        private static void PrintDocument(Object o, Object paginator)
        {
            PrintDialog pdlg = (PrintDialog)o;
            DocumentPaginator paginator_ = (DocumentPaginator)paginator;

            // The queue is found by the shared printer name. A null queue skips this copy with no
            // log entry.
            PrintQueue queue = (PrintQueue)PublicInfoManager.GetPrintQueue(m_printerString);
            if(queue!=null)
            {
                
                pdlg.PrintQueue = queue;//指定打印机
                // Posted again, so the print itself runs in a later dispatcher pass, after the
                // queue has been assigned.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        pdlg.PrintDocument(paginator_, "ZenrarenPrinter");
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged with its message only; the copy is dropped and
                        // nothing is rethrown to the caller.
                        LogHelper.WriteInfoLog(typeof(BellClockNextPrintManager), "执行了异常:" + ex.Message);
                    }
                }));
            }
        }

        #endregion
    }
}

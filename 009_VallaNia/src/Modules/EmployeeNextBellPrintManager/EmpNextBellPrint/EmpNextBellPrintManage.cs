/*
 * Builds a one-page receipt from a template page and sends it to a configured printer as many
 * times as the settings ask. The public NextBellPrint gathers the bill items on the caller's
 * thread. It then hands off to the WPF dispatcher, which reads the on/off switch, printer name,
 * copy count and paper width. PrintNextBellDocument sizes the page, filters the items, fills the
 * template through SetNextBellPrintFormat and queues one private NextBellPrint call per copy.
 * Those calls and the page margin read the printer name that PrintNextBellDocument stores in the
 * shared v_printer_name field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Printing;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using System.Windows.Threading;
using GarviTro.Common;
using VallaNia.Common;
using VallaNia.Models.Model;
using VallaNia.Modules.CheckOutPrintManager.CheckOutPrint;

namespace VallaNia.Modules.EmployeeNextBellPrintManager.EmpNextBellPrint
{
    /// <summary>
    /// One shared instance, created in the static constructor and reached through Instance, does
    /// the printing; its printer-name field is shared by every call made on it.
    /// </summary>
    public class EmpNextBellPrintManage
    {
        /// <summary>
        /// Created once in the static constructor, so Instance is never null once the type is
        /// initialised.
        /// </summary>
        static EmpNextBellPrintManage emp_print_manager = null;
        /// <summary>
        /// Value returned by getSiteNoByMac for this machine's MAC address, computed once; it is
        /// passed to every GetParamSettingValue lookup in this class.
        /// </summary>
        static string mac;
        /// <summary>
        /// Set by PrintNextBellDocument before the page is built; the queued print callbacks read
        /// it when they run, not when they were queued.
        /// </summary>
        string v_printer_name;

        public static EmpNextBellPrintManage Instance
        {
            get { return EmpNextBellPrintManage.emp_print_manager; }
        }

        /// <summary>
        /// Starts with an empty printer name; PrintNextBellDocument sets the real one before any
        /// page is built.
        /// </summary>
        public EmpNextBellPrintManage()
        {
            v_printer_name = "";
        }

        /// <summary>
        /// Runs once before the first use of the type, so the site lookup happens a single time per
        /// process.
        /// </summary>
        static EmpNextBellPrintManage()
        {
            emp_print_manager = new EmpNextBellPrintManage();
            mac = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
        }

        /// <summary>
        /// Looks up the staff record again by staffData.pk and builds the item list with
        /// prestoreModel first. It then returns at once; the switch checks, page building and
        /// printing all happen later on the dispatcher.
        /// </summary>
        public void NextBellPrint(bill_prestore_item prestoreModel, emp_staff_info staffData, sys_shop_reg_info ComplanyInfo, int status, bool isReprint = false, emp_serve_item serverItem = null)
        {
            emp_staff_info staffInfo = EmployeeManager.Instance.GetEmployeeInfoModel(staffData.pk);
            List<bill_prestore_item> prestoreItemList = new List<bill_prestore_item>();

            var valueData = PublicInfoManager.GetParamSettingValue("WXtwoorthree", mac);
            int num = valueData.ConvertStringToInt();

            // Only a setting value of exactly 1 pulls in the related service items for the same
            // bill; any other value prints just prestoreModel.
            if (num == 1)
            {
                prestoreItemList = ItemsComManager.getDDEmpServePrestoreItem(prestoreModel.v_bills_no, staffData, prestoreModel);
            }

            // Putting the passed item at index 0 makes it the header item, because
            // SetNextBellPrintFormat fills the single-value fields from titleItemList[0].
            prestoreItemList.Insert(0, prestoreModel);

            // The page template and WPF print objects are created inside this callback, so they
            // are built on the application's dispatcher thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
            {
                // A missing or non-numeric setting leaves isEnabled at 0, so printing only goes
                // ahead when the value parses to exactly 1.
                int isEnabled = 0;
                string enabledValue = PublicInfoManager.GetParamSettingValue("<next bell print switch key>", mac);
                if (enabledValue != null)
                {
                    int.TryParse(enabledValue, out isEnabled);
                }
                if (isEnabled != 1)
                {
                    return;
                }

                string printerName = PublicInfoManager.GetParamSettingValue("<next bell printer name key>", mac);
                if (string.IsNullOrEmpty(printerName))
                {
                    return;
                }

                // Number of copies: "3" queues three print calls, while a missing, unparsable,
                // zero or negative value prints nothing.
                int item_count = 0;
                string countValue = PublicInfoManager.GetParamSettingValue("<next bell print count key>", mac);
                if (countValue != null)
                {
                    int.TryParse(countValue, out item_count);
                }
                if (item_count <= 0)
                {
                    return;
                }

                // The narrow layout is the default; only a type setting of 1 switches to the wider
                // layout.
                EnumManager.EPrintType printType = EnumManager.EPrintType.Report_58;
                int printTypeValue = 0;
                string printTypeSetting = PublicInfoManager.GetParamSettingValue("<next bell print type key>", mac);
                if (printTypeSetting != null)
                {
                    int.TryParse(printTypeSetting, out printTypeValue);
                }
                if (printTypeValue == 1)
                {
                    printType = EnumManager.EPrintType.Report_80;
                }

                this.PrintNextBellDocument(prestoreItemList, staffInfo, status, printerName, item_count, printType, ComplanyInfo, isReprint, serverItem);
            }));
        }

        private void PrintNextBellDocument(List<bill_prestore_item> prestorelist, emp_staff_info staffInfo, int status, string printerName, int item_count, EnumManager.EPrintType printType, sys_shop_reg_info ComplanyInfo, bool isReprint, emp_serve_item serverItem)
        {
            this.v_printer_name = printerName;
            FixedDocument printDocument = new FixedDocument();
            DocumentViewer dgdoc = new DocumentViewer();
            PrintDialog pd = new PrintDialog();
            if (printType == EnumManager.EPrintType.Report_58)
            {
                // Converts paper width from millimetres to 96-per-inch device-independent units:
                // 58 / 25.4 * 96 ≈ 219.2, and 80 mm gives ≈ 302.4. The height is fixed at 5000
                // units.
                printDocument.DocumentPaginator.PageSize = new Size((58 / 25.4 * 96), (500 * 10));
                dgdoc.Width = (58 / 25.4 * 96);
                dgdoc.Height = (500 * 10);
                pd.PrintTicket.PageMediaSize = new PageMediaSize((58 / 25.4 * 96), (500 * 10));
            }
            else
            {
                printDocument.DocumentPaginator.PageSize = new Size((80 / 25.4 * 96), (500 * 10));
                dgdoc.Width = (80 / 25.4 * 96);
                dgdoc.Height = (500 * 10);
                pd.PrintTicket.PageMediaSize = new PageMediaSize((80 / 25.4 * 96), (500 * 10));
            }
            // This check comes after sizing, so an empty list returns without queuing any print.
            if (prestorelist == null || prestorelist.Count == 0)
            {
                return;
            }
            // If no item passes the filter, nothing is printed.
            List<bill_prestore_item> titleItemList = GetItemClassifyTitle(prestorelist);
            if (titleItemList == null || titleItemList.Count == 0)
            {
                return;
            }

            // Appends the filled page to printDocument; the viewer only carries the document so
            // that its paginator can be handed to the print calls.
            SetNextBellPrintFormat(ref printDocument, printType, titleItemList, staffInfo, status, ComplanyInfo, isReprint, serverItem);
            dgdoc.Document = printDocument;
            // Each copy is a separate dispatcher call sharing the same PrintDialog and paginator,
            // and each of those calls queues the actual print once more.
            for (int i = 0; i < item_count; i++)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintInvokeDelegate(NextBellPrint), pd, dgdoc.Document.DocumentPaginator);
            }
        }

        /// <summary>
        /// Keeps, in their original order, the items whose i_item_classify and i_ydc are both 0. It
        /// returns an empty list, never null, for null or empty input.
        /// </summary>
        private static List<bill_prestore_item> GetItemClassifyTitle(List<bill_prestore_item> prestorelist)
        {
            List<bill_prestore_item> titleItemList = new List<bill_prestore_item>();
            if (prestorelist == null || prestorelist.Count == 0)
            {
                return titleItemList;
            }
            foreach (bill_prestore_item item in prestorelist)
            {
                if (item.i_item_classify == 0 && item.i_ydc == 0)
                {
                    titleItemList.Add(item);
                }
            }
            return titleItemList;
        }

        /// <summary>
        /// Resolves the print queue from v_printer_name; if it cannot be found, this copy is
        /// silently skipped. Otherwise the queue is set on the shared dialog and the print is
        /// queued on the dispatcher.
        /// </summary>
        private void NextBellPrint(PrintDialog pdlg, DocumentPaginator paginator)
        {
            PrintQueue p = PublicInfoManager.GetPrintQueue(this.v_printer_name);
            if (p == null)
            {
                return;
            }
            pdlg.PrintQueue = p;
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                // Any exception is logged and not rethrown, so a failed copy does not stop the
                // copies queued after it.
                try
                {
                    pdlg.PrintDocument(paginator, "传菜单");
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(EmpNextBellPrintManage), "打印机异常" + ex.Message);
                }
                catch (System.AccessViolationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(EmpNextBellPrintManage), "打印机异常" + ex.Message);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(EmpNextBellPrintManage), "打印机异常" + ex.Message);
                }
            }), new object[0]);
        }

        /// <summary>
        /// Loads the layout for the paper width and fills the header fields from the first filtered
        /// item. Each optional section is shown or hidden by GetParamSetting with a default of "1".
        /// Any items after the first go into the list box. It adds nothing to printDocument when
        /// the template does not load as a FixedPage.
        /// </summary>
        private void SetNextBellPrintFormat(ref FixedDocument printDocument, EnumManager.EPrintType printType, List<bill_prestore_item> titleItemList, emp_staff_info staffInfo, int status, sys_shop_reg_info ComplanyInfo, bool isReprint, emp_serve_item serverItem)
        {
            if (titleItemList == null || titleItemList.Count == 0)
            {
                return;
            }
            Uri uri = null;
            uri = new Uri("<58 mm next bell page>", UriKind.Relative);
            if (printType == EnumManager.EPrintType.Report_80)
            {
                uri = new Uri("<80 mm next bell page>", UriKind.Relative);
            }
            FixedPage page = Application.LoadComponent(uri) as FixedPage;
            if (page == null)
            {
                return;
            }
            // The margin comes from a per-printer setting, so the printer name must already be
            // stored in v_printer_name.
            page.Margin = PublicInfoManager.GetPrintThickNess(this.v_printer_name, 0);

            // Each toggle follows one pattern: when on, the text is filled in; when off, the whole
            // panel is collapsed so its label disappears too.
            bool showBillNo = PublicInfoManager.GetParamSetting("<show bill no key>", "1");
            if (showBillNo)
            {
                TextBlock txtBillNo = page.FindName("<bill no text>") as TextBlock;
                if (txtBillNo != null) txtBillNo.Text = titleItemList[0].v_bills_no;
            }
            else
            {
                WrapPanel billNoPanel = page.FindName("<bill no panel>") as WrapPanel;
                if (billNoPanel != null)
                {
                    billNoPanel.Visibility = Visibility.Collapsed;
                }
            }

            // The reprint mark is appended to the template's own title text rather than replacing
            // it.
            if (isReprint)
            {
                TextBlock txtTitle = page.FindName("<title text>") as TextBlock;
                if (txtTitle != null)
                {
                    txtTitle.Text = txtTitle.Text + "<reprint mark>";
                }
            }

            bool showRoom = PublicInfoManager.GetParamSetting("<show room key>", "1");
            if (showRoom)
            {
                TextBlock txtRoom = page.FindName("<room name text>") as TextBlock;
                if (txtRoom != null) txtRoom.Text = titleItemList[0].v_room_name;
            }
            else
            {
                WrapPanel roomPanel = page.FindName("<room panel>") as WrapPanel;
                if (roomPanel != null)
                {
                    roomPanel.Visibility = Visibility.Collapsed;
                }
            }

            bool showSpNo = PublicInfoManager.GetParamSetting("<show sp no key>", "1");
            // The panel is shown only when the first item has a non-empty v_sp_no and the setting
            // is on; in every other case it is collapsed.
            if (!string.IsNullOrEmpty(titleItemList[0].v_sp_no) && showSpNo)
            {
                WrapPanel spNoPanel = page.FindName("<sp no panel>") as WrapPanel;
                if (spNoPanel != null)
                {
                    spNoPanel.Visibility = Visibility.Visible;
                    TextBlock txtSpNo = page.FindName("<sp no text>") as TextBlock;
                    if (txtSpNo != null) txtSpNo.Text = titleItemList[0].v_sp_no;
                }
            }
            else
            {
                WrapPanel spNoPanel = page.FindName("<sp no panel>") as WrapPanel;
                if (spNoPanel != null)
                {
                    spNoPanel.Visibility = Visibility.Collapsed;
                }
            }

            bool showStaff = PublicInfoManager.GetParamSetting("<show staff key>", "1");
            if (showStaff)
            {
                TextBlock txtStaff = page.FindName("<staff text>") as TextBlock;
                if (txtStaff != null) txtStaff.Text = "<staff prefix>" + staffInfo.v_no + "<staff separator>" + staffInfo.v_name;
            }
            else
            {
                WrapPanel staffPanel = page.FindName("<staff panel>") as WrapPanel;
                if (staffPanel != null)
                {
                    staffPanel.Visibility = Visibility.Collapsed;
                }
            }

            // Uses serverItem.t_sz_time when serverItem is given, else the first item's
            // t_place_order_time. The chosen nullable value must have a value, because .Value is
            // read directly.
            TextBlock txtOrderTime = page.FindName("<order time text>") as TextBlock;
            if (txtOrderTime != null)
            {
                if (serverItem != null)
                {
                    txtOrderTime.Text = serverItem.t_sz_time.Value.ToString("<time format>");
                }
                else
                {
                    txtOrderTime.Text = titleItemList[0].t_place_order_time.Value.ToString("<time format>");
                }
            }

            TextBlock txtItemName = page.FindName("<item name text>") as TextBlock;
            if (txtItemName != null) txtItemName.Text = titleItemList[0].v_item_name;
            TextBlock txtAmount = page.FindName("<amount text>") as TextBlock;
            if (txtAmount != null) txtAmount.Text = titleItemList[0].f_amount.ToString();
            TextBlock txtTotalMoney = page.FindName("<total money text>") as TextBlock;
            if (txtTotalMoney != null) txtTotalMoney.Text = titleItemList[0].f_total_money.ToString();

            TextBlock txtStatus = page.FindName("<status text>") as TextBlock;
            if (txtStatus != null)
            {
                // Only statuses 1 to 6 set the text; any other value leaves the template's default
                // text in place.
                switch (status)
                {
                    case 1:
                        txtStatus.Text = "<status 1>";
                        break;
                    case 2:
                        txtStatus.Text = "<status 2>";
                        break;
                    case 3:
                        txtStatus.Text = "<status 3>";
                        break;
                    case 4:
                        txtStatus.Text = "<status 4>";
                        break;
                    case 5:
                        txtStatus.Text = "<status 5>";
                        break;
                    case 6:
                        txtStatus.Text = "<status 6>";
                        break;
                }
            }

            TextBlock txtPrintTime = page.FindName("<print time text>") as TextBlock;
            if (txtPrintTime != null)
            {
                // With serverItem this shows its t_xz_time in the configured format; without it,
                // the current time in the default DateTime format.
                if (serverItem != null)
                {
                    txtPrintTime.Text = serverItem.t_xz_time.Value.ToString("<time format>");
                }
                else
                {
                    txtPrintTime.Text = DateTime.Now.ToString();
                }
            }

            TextBlock txtDuration = page.FindName("<duration text>") as TextBlock;
            if (txtDuration != null)
            {
                // Duration() makes the difference absolute, so the order of the two times does not
                // matter. For example, 10:00 and 10:25 give 25 minutes before the
                // ConvertObjectToInt conversion.
                if (serverItem != null)
                {
                    TimeSpan startSpan = new TimeSpan(serverItem.t_sz_time.Value.Ticks);
                    TimeSpan endSpan = new TimeSpan(serverItem.t_xz_time.Value.Ticks);
                    TimeSpan duration = startSpan.Subtract(endSpan).Duration();
                    txtDuration.Text = DataExtensions.ConvertObjectToInt(duration.TotalMinutes).ToString() + "<minutes unit>";
                }
                else
                {
                    // Without serverItem, this measures from the order time to now.
                    TimeSpan orderSpan = new TimeSpan(titleItemList[0].t_place_order_time.Value.Ticks);
                    TimeSpan nowSpan = new TimeSpan(DateTime.Now.Ticks);
                    TimeSpan duration = orderSpan.Subtract(nowSpan).Duration();
                    txtDuration.Text = DataExtensions.ConvertObjectToInt(duration.TotalMinutes).ToString() + "<minutes unit>";
                }
            }

            // The first item is already shown in the header, so it is removed and the rest are
            // bound to the list box. This changes the caller's list, and the template must contain
            // these three named elements because they are used without a null check.
            if (titleItemList.Count > 1)
            {
                titleItemList.Remove(titleItemList[0]);
                Grid listTitleGrid = page.FindName("<item list title grid>") as Grid;
                listTitleGrid.Visibility = Visibility.Visible;
                Grid listGrid = page.FindName("<item list grid>") as Grid;
                listGrid.Visibility = Visibility.Visible;
                ListBox itemListBox = page.FindName("<item list box>") as ListBox;
                itemListBox.ItemsSource = titleItemList;
            }

            WrapPanel telphonePanel = page.FindName("<shop telephone panel>") as WrapPanel;
            WrapPanel addressPanel = page.FindName("<shop address panel>") as WrapPanel;
            // Without shop info both panels are hidden. Otherwise each panel appears only when its
            // value is non-empty and its setting is on, and the address and telephone panels must
            // exist in the template.
            if (ComplanyInfo == null)
            {
                if (telphonePanel != null)
                {
                    telphonePanel.Visibility = Visibility.Collapsed;
                }
                if (addressPanel != null)
                {
                    addressPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                bool showAddress = PublicInfoManager.GetParamSetting("<show shop address key>", "1");
                if (string.IsNullOrEmpty(ComplanyInfo.v_shop_address) || !showAddress)
                {
                    addressPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock txtAddress = page.FindName("<shop address text>") as TextBlock;
                    if (txtAddress != null)
                    {
                        txtAddress.Text = ComplanyInfo.v_shop_address;
                    }
                }
                bool showTelphone = PublicInfoManager.GetParamSetting("<show shop telephone key>", "1");
                if (string.IsNullOrEmpty(ComplanyInfo.v_shop_telphone) || !showTelphone)
                {
                    telphonePanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock txtTelphone = page.FindName("<shop telephone text>") as TextBlock;
                    if (txtTelphone != null)
                    {
                        txtTelphone.Text = ComplanyInfo.v_shop_telphone;
                    }
                }
            }

            // The page must be wrapped in PageContent through IAddChild before FixedDocument
            // accepts it; the document ends up with this single page.
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(page);
            printDocument.Pages.Add(pageContent);
        }

        /// <summary>
        /// Matches the private NextBellPrint signature so that it can be queued through
        /// Dispatcher.BeginInvoke with its two arguments.
        /// </summary>
        private delegate void PrintInvokeDelegate(PrintDialog pdlg, DocumentPaginator paginator);
    }
}

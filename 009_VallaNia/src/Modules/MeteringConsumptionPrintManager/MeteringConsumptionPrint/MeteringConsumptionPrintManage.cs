/*
 * Prints a member's timed-recharge receipt on a printer chosen by per-site settings.
 * PrintMeteringConsumption queues its work on the WPF dispatcher and reads the settings that
 * decide whether to print, which printer to use and which paper width, then calls DirectPrint.
 * DirectPrint builds a one-page FixedDocument through InitFixedDocument, which loads a XAML
 * FixedPage and fills its named elements from the model and shop settings. DirectPrint then sizes
 * the page and print ticket and queues DELEGATE_PRINT_INVOKER, which finds the print queue and
 * queues the actual print. The static m_printer_name is set by DirectPrint and read by both later
 * steps.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Controls;
using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using GarviTro.BLL.MemberManagement;
using VallaNia.Common;
using GarviTro.BLL.SystemManagement;

namespace VallaNia.Modules.MeteringConsumptionPrintManager.MeteringConsumptionPrint
{
    /// <summary>
    /// Used through the Instance singleton; the site number that every setting lookup here is keyed
    /// on is fixed once per process.
    /// </summary>
    public class MeteringConsumptionPrintManage
    {
        #region Object
        /// <summary>
        /// 委托
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private delegate void DELEGATE_PRINT(PrintDialog pdlg, DocumentPaginator paginator);
        /// <summary>
        /// 水站编号
        /// </summary>
        private static string m_site_no;
        /// <summary>
        /// 打印机名称
        /// </summary>
        private static string m_printer_name;
        #endregion

        #region Method
        /// <summary>
        /// 静态方法初始化
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static MeteringConsumptionPrintManage()
        {
            // Runs once, before first use of the type, so the site number comes from the machine's
            // MAC address at that moment and later changes to that mapping are not picked up.
            m_instance = new MeteringConsumptionPrintManage();
            m_site_no = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            // Stays empty until DirectPrint sets it; InitFixedDocument and DELEGATE_PRINT_INVOKER
            // read it afterward.
            m_printer_name = string.Empty;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public MeteringConsumptionPrintManage()
        {
        }
        #region Instance
        /// <summary>
        /// 实例化
        /// </summary>
        private static MeteringConsumptionPrintManage m_instance;
        /// <summary>
        /// 实例化
        /// </summary>
        public static MeteringConsumptionPrintManage Instance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return MeteringConsumptionPrintManage.m_instance;
            }
        }
        #endregion
        #region Function
        /// <summary>
        /// 打印指定的会员计时充值记录
        /// </summary>
        /// <param name="m_RechargeTimeModel">计时充值模型对象</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrintMeteringConsumption(RechargeTimeModel m_RechargeTimeModel)
        {
            // Work is queued on the UI dispatcher, so the caller returns at once and the WPF
            // objects below are created on the UI thread; the null model is checked inside the
            // queued work, not before queuing.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (m_RechargeTimeModel == null)
                {
                    return;
                }
                #region 获取是否打印参数
                string v_print_enable = VallaNia.Common.PublicInfoManager.GetParamSettingValue("SiteNo", m_site_no);
                // A null setting stops printing; a value that does not parse leaves v_enable at 0,
                // which also stops printing below, so only text parsing to 1 enables it.
                if (v_print_enable == null)
                {
                    return;
                }
                int v_enable;
                int.TryParse(v_print_enable, out v_enable);
                #endregion
                #region 获取打印机名称
                string v_printer_name = VallaNia.Common.PublicInfoManager.GetParamSettingValue("IP81", m_site_no);
                #endregion
                // Both the enabled flag and a non-empty printer name are needed; e.g. enable "1"
                // with an empty IP81 value prints nothing.
                if (v_enable != 1 || string.IsNullOrEmpty(v_printer_name))
                {
                    return;
                }
                #region 获取打印信息
                // Defaults to the narrow layout; only an IP88 value parsing to 1 selects
                // Report_80, so a missing, unparsable or other value such as 2 keeps Report_58.
                EPrintType v_print_type = EPrintType.Report_58;
                string v_paper_width_value = VallaNia.Common.PublicInfoManager.GetParamSettingValue("IP88", m_site_no);
                if (v_paper_width_value != null)
                {
                    int v_paper_width = 0;
                    int.TryParse(v_paper_width_value, out v_paper_width);
                    if (v_paper_width == 1)
                    {
                        v_print_type = EPrintType.Report_80;
                    }
                }
                #endregion
                #region 打印方法
                // Runs inside the queued action, so DirectPrint and everything it builds also run
                // on the UI thread.
                this.DirectPrint(m_RechargeTimeModel, v_printer_name, 1, v_print_type);
                #endregion
            }));
        }

        /// <summary>
        /// 打印方法
        /// </summary>
        /// <param name="RechargeTimeModel">计时充值模型对象</param>
        /// <param name="PrinterName">打印机名称</param>
        /// <param name="NumberOfCopies">打印份数</param>
        /// <param name="ePrintType">打印类型</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DirectPrint(RechargeTimeModel RechargeTimeModel, string PrinterName, int NumberOfCopies, EPrintType ePrintType)
        {
            // Stored before the document is built because InitFixedDocument reads it for the page
            // margin and the queued invoker reads it to find the print queue; a later print call
            // replaces it.
            m_printer_name = PrinterName;
            if (RechargeTimeModel == null)
            {
                return;
            }
            #region 同时建立自定义文档 FixedDocument 对象，添加 文档数据 现 XAML 资源中
            FixedDocument FixedDoc = new FixedDocument();
            // The viewer is never shown; it only holds the document whose paginator is sent to
            // print.
            DocumentViewer dv = new DocumentViewer();
            // Adds one page to FixedDoc; if the XAML page fails to load, the document stays empty
            // and is still passed on.
            InitFixedDocument(ref FixedDoc, ePrintType, RechargeTimeModel);
            #endregion
            #region PrintDialog 对象的建立, 动态设置纸张大小
            //创建打印对象
            PrintDialog pdlg = new PrintDialog();
            if (ePrintType == EPrintType.Report_58)
            {
                // Sizes are WPF device-independent units of 1/96 inch: 58 mm ÷ 25.4 × 96 ≈ 219.21,
                // and the 80 branch gives 80 ÷ 25.4 × 96 ≈ 302.36; the height 5000 is used for
                // both widths, and paginator, viewer and print ticket all get the same size.
                FixedDoc.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                dv.Width = 219.21259842519686;
                dv.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                FixedDoc.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                dv.Width = 302.3622047244095;
                dv.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            #endregion
            #region 将 文档对象 送到 文档显示器 DocumentViewer
            dv.Document = FixedDoc;
            #endregion
            #region 打印操作
            // This overload passes pdlg as the first argument and the array's single element, the
            // paginator, as the second, matching DELEGATE_PRINT; printing starts only when the
            // dispatcher reaches this item.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DELEGATE_PRINT(DELEGATE_PRINT_INVOKER), pdlg, new object[] { dv.Document.DocumentPaginator });
            #endregion
        }

        /// <summary>
        /// 委托
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DELEGATE_PRINT_INVOKER(PrintDialog pdlg, DocumentPaginator paginator)
        {
            #region 调用委托
            // m_printer_name is read when this runs, not when it was queued; the cast needs the
            // lookup to return a PrintQueue or null, and null ends the print silently.
            PrintQueue pq = (PrintQueue)VallaNia.Common.PublicInfoManager.GetPrintQueue(m_printer_name);
            if (pq == null)
            {
                return;
            }
            pdlg.PrintQueue = pq;
            // Queued once more on the dispatcher at default priority; PrintDocument sends the
            // paginator's pages to the chosen queue under the job name given here.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Every exception is rethrown, so a failed print surfaces on the dispatcher thread
                // as an unhandled exception unless the application handles dispatcher exceptions.
                try
                {
                    pdlg.PrintDocument(paginator, "计时卡十进制打印");
                }
                catch (System.Reflection.TargetInvocationException tie)
                {
                    throw tie;
                }
                catch (AccessViolationException ae)
                {
                    throw ae;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }), new object[0]);
            #endregion
        }

        /// <summary>
        /// 根据输入模型和打印类型初始化小票
        /// </summary>
        /// <param name="FixedDoc">小票数据源</param>
        /// <param name="ePrintType">打印类型</param>
        /// <param name="objInfo">计时充值模型对象</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InitFixedDocument(ref FixedDocument FixedDoc, EPrintType ePrintType, object objInfo)
        {
            // The 58 layout is the default and only Report_80 switches to the 80 XAML; both must
            // define the element names looked up below.
            Uri pageUri = new Uri("Modules/MeteringConsumptionPrintManager/MeteringConsumptionPrint/MeteringConsumptionPrint.xaml", UriKind.Relative);
            if (ePrintType == EPrintType.Report_80)
            {
                pageUri = new Uri("Modules/MeteringConsumptionPrintManager/MeteringConsumptionPrint/MeteringConsumptionPrint80.xaml", UriKind.Relative);
            }
            // LoadComponent builds a new FixedPage from the compiled XAML on each call, so filling
            // it does not touch other receipts; a root that is not a FixedPage gives null and an
            // empty document.
            FixedPage pagi = Application.LoadComponent(pageUri) as FixedPage;
            if (pagi == null)
            {
                return;
            }
            // The margin is looked up per printer, which is why m_printer_name must already be set
            // when this runs.
            pagi.Margin = VallaNia.Common.PublicInfoManager.GetPrintThickNess(m_printer_name, 0);
            //会员基本信息
            RechargeTimeModel RechargeTimeModel = objInfo as RechargeTimeModel;
            #region 店铺名称
            // The shop name is put in front of the text the XAML already holds, e.g. name A and
            // text B gives "A B"; with no shop info the XAML text stays as it is.
            TextBlock v_area_desc_for_text_block = pagi.FindName("v_area_desc") as TextBlock;
            if (v_area_desc_for_text_block != null)
            {
                GarviTro.sys_shop_reg_info v_shop_model = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
                if (v_shop_model != null)
                {
                    v_area_desc_for_text_block.Text = string.Concat(v_shop_model.v_shop_name, " ", v_area_desc_for_text_block.Text);
                }
            }
            #endregion
            #region T02 会员卡号
            TextBlock T02 = pagi.FindName("T02") as TextBlock;
            if (T02 != null)
            {
                string v_card_no = RechargeTimeModel.MemCardNo.ToString();
                // When this lookup returns an empty string, the card number is masked to its first
                // and last characters around four asterisks, e.g. 12345678 becomes 1****8 and a
                // one-character number 7 becomes 7****7.
                string v_hide_card_no = GarviTro.BLL.MemberManagement.MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("SignText", m_site_no);
                if (v_hide_card_no == "" && !string.IsNullOrEmpty(v_card_no))
                {
                    v_card_no = string.Concat(v_card_no.FirstOrDefault().ToString(), "****", v_card_no.LastOrDefault().ToString());
                }
                T02.Text = v_card_no;
            }
            #endregion
            #region T03 会员姓名
            TextBlock T03 = pagi.FindName("T03") as TextBlock;
            if (T03 != null)
            {
                T03.Text = RechargeTimeModel.MemName.ToString();
            }
            #endregion
            #region T04 会员类型
            TextBlock T04 = pagi.FindName("T04") as TextBlock;
            if (T04 != null)
            {
                T04.Text = RechargeTimeModel.MemTypeName;
            }
            #endregion
            #region T05 操作员
            TextBlock T05 = pagi.FindName("T05") as TextBlock;
            if (T05 != null)
            {
                T05.Text = RechargeTimeModel.Operator;
            }
            #endregion
            #region T08 打印时间
            TextBlock T08 = pagi.FindName("T08") as TextBlock;
            if (T08 != null)
            {
                // Shows the local time of printing on a 24-hour clock, not the time of the
                // recharge.
                T08.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            #endregion
            #region T07 备注
            TextBlock T07 = pagi.FindName("T07") as TextBlock;
            if (T07 != null)
            {
                T07.Text = RechargeTimeModel.Remark;
            }
            #endregion
            #region 充值明细
            Grid grid_item = pagi.FindName("gridRechargeTimeItem") as Grid;
            ListBox list_item = pagi.FindName("lbRechargeTimeItem") as ListBox;
            // An absent or empty item list collapses the detail grid; otherwise the list box is
            // bound to the items and shows them as the XAML defines.
            if (RechargeTimeModel.RechargeTimeItemModelList == null || RechargeTimeModel.RechargeTimeItemModelList.Count == 0)
            {
                grid_item.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (list_item != null)
            {
                list_item.ItemsSource = RechargeTimeModel.RechargeTimeItemModelList;
            }
            #endregion
            #region 剩余明细
            // The remaining section is shown only when the setting is on and the list has entries;
            // otherwise the grid keeps the visibility the XAML gives it.
            bool v_show_remaining = VallaNia.Common.PublicInfoManager.GetParamSettingDefault("ShowRemaining", "ParamSetting");
            if (v_show_remaining && RechargeTimeModel.MemRemainingModelList != null && RechargeTimeModel.MemRemainingModelList.Count > 0)
            {
                Grid grid_remaining = pagi.FindName("gridMemRemaining") as Grid;
                if (grid_remaining != null)
                {
                    grid_remaining.Visibility = System.Windows.Visibility.Visible;
                    ListBox list_remaining = pagi.FindName("lbMemRemaining") as ListBox;
                    list_remaining.ItemsSource = RechargeTimeModel.MemRemainingModelList;
                }
            }
            #endregion
            #region 商铺信息
            // Shop info is read again here; without it both the address and telephone panels are
            // collapsed.
            GarviTro.sys_shop_reg_info model = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
            WrapPanel panel_food = pagi.FindName("food") as WrapPanel;
            WrapPanel panel_default = pagi.FindName("default") as WrapPanel;
            if (model == null)
            {
                if (panel_food != null)
                {
                    panel_food.Visibility = System.Windows.Visibility.Collapsed;
                }
                if (panel_default != null)
                {
                    panel_default.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                // The address goes in the "default" panel and needs both a non-empty address and
                // the ShowShopAddress setting; lacking either collapses the panel.
                bool v_show_address = VallaNia.Common.PublicInfoManager.GetParamSetting("ShowShopAddress", "ParamSetting");
                if (string.IsNullOrEmpty(model.v_shop_address) || !v_show_address)
                {
                    panel_default.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    TextBlock txtContent = pagi.FindName("txtContent") as TextBlock;
                    if (txtContent != null)
                    {
                        txtContent.Text = model.v_shop_address;
                    }
                }
                // The telephone follows the same rule, using the "food" panel and T01.
                bool v_show_telphone = VallaNia.Common.PublicInfoManager.GetParamSetting("ShowShopTelphone", "ParamSetting");
                if (string.IsNullOrEmpty(model.v_shop_telphone) || !v_show_telphone)
                {
                    panel_food.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    TextBlock T01 = pagi.FindName("T01") as TextBlock;
                    if (T01 != null)
                    {
                        T01.Text = model.v_shop_telphone;
                    }
                }
            }
            #endregion
            // A FixedPage must be wrapped in PageContent through IAddChild before it can join
            // FixedDoc.Pages; this single page is the whole receipt.
            PageContent p = new PageContent();
            ((IAddChild)p).AddChild(pagi);
            FixedDoc.Pages.Add(p);
        }
        #endregion
        #endregion
    }
}

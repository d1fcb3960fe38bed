/*
 * Prints a receipt for a member points payment or redemption on a receipt printer.
 * PrintIntegralOperation reads per-site settings to decide whether to print, which printer to use
 * and whether the paper is 58 or 80 wide. PrintDocument then sizes a FixedDocument and a
 * PrintDialog. CreatIntegralDocument loads a XAML page template, fills its named text blocks and
 * adds the page to the document. Printing is then queued on the WPF dispatcher in two steps. The
 * static _printName is shared state: PrintDocument sets it, and the margin lookup and the
 * dispatcher callback read it later.
 */
using System;
using System.Printing;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Printing.Interop;
using VallaNia.Common;
using VallaNia.Models.Model;
/// <summary>
/// 会员积分缴费/兑款打印类
/// </summary>
namespace VallaNia.Modules.MemIntegralOperationPrintManager.MemIntegralOperationPrint
{
    /// <summary>
    /// 缴费/兑款打印类
    /// </summary>
    public class MemberIntegralOperationPrintManager
    {
        /// <summary>
        /// Computed once, when the type is initialized, from this machine's MAC address; it keys
        /// all three parameter lookups below.
        /// </summary>
        private static string _siteNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
        /// <summary>
        /// Read after PrintDocument returns, by the queued callbacks, so it holds whichever printer
        /// name was set last.
        /// </summary>
        private static string _printName = "";

        /// <summary>
        /// Indexed directly by i_kind; a null or out-of-range kind leaves the template's text in
        /// place.
        /// </summary>
        private static readonly string[] IntegralKindNames =
        {
            "Kind 0", "Kind 1", "Kind 2", "Kind 3", "Kind 4", "Kind 5",
            "Kind 6", "Kind 7", "Kind 8", "Kind 9", "Kind 10"
        };

        /// <summary>
        /// ╒═════════════════════════════════════════════════════════════════════════════════════════╕
        /// └ 功能简介：打印会员积分业务 ┘
        /// ╘═════════════════════════════════════════════════════════════════════════════════════════╛
        /// </summary>
        /// <param name="jfModel">会员积分实体类</param>
        /// <param name="m_modelMemberInfo">会员信息</param>
        public static void PrintIntegralOperation(GarviTro.mem_integral jfModel, GarviTro.mem_data m_modelMemberInfo)
        {
            if (jfModel == null)
            {
                return;
            }
            // A missing print flag setting ends the call silently without printing.
            string isPrint = GarviTro.BLL.MemberManagement.MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(PublicInfoManager.SS_PRINT_CARD_MOBILE_PARAMETER_ID, _siteNo);
            if (isPrint == null)
            {
                return;
            }
            // int.Parse throws on a non-numeric setting, unlike the paper-size setting below,
            // which uses TryParse.
            int printFlag = int.Parse(isPrint);
            string printName = GarviTro.BLL.MemberManagement.MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(PublicInfoManager.BASE_DEFAULT_RECEIPT_PRINTER_ID, _siteNo);
            // Printing goes ahead only when the flag is exactly 1 and a printer name is
            // configured.
            if (printFlag != 1 || string.IsNullOrEmpty(printName))
            {
                return;
            }

            // The paper width defaults to 58; only a size setting of exactly 1 selects 80, because
            // a missing or unparsable value leaves size at 0.
            EnumManager.EPrintType eType = EnumManager.EPrintType.Report_58;
            string sizeStr = GarviTro.BLL.MemberManagement.MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(PublicInfoManager.SS_PRINT_CARD_CANCLE_PARAMETER_ID, _siteNo);
            if (sizeStr != null)
            {
                int size = 0;
                int.TryParse(sizeStr, out size);
                if (size == 1)
                {
                    eType = EnumManager.EPrintType.Report_80;
                }
            }
            PrintDocument(jfModel, m_modelMemberInfo, printName, eType);
        }

        //打印相关设置
        private static void PrintDocument(object modelJifen, object modelMember, string printName, EnumManager.EPrintType eType)
        {
            _printName = printName;
            if (modelJifen == null)
            {
                return;
            }

            FixedDocument document = new FixedDocument();

            switch (eType)
            {
                case EnumManager.EPrintType.Report_58:
                    // Widths are in WPF units of 1/96 inch: 58 mm × 96 / 25.4 ≈ 219.21 and 80 mm ≈
                    // 302.36. The fixed height of 5000 (about 1323 mm) gives roll paper a tall
                    // page.
                    document.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686, 5000);
                    break;
                default:
                    document.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095, 5000);
                    break;
            }

            DocumentViewer dc = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();
            switch (eType)
            {
                case EnumManager.EPrintType.Report_58:
                    // The print ticket's media size is set to the same size as the document page.
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
                    dc.Height = 5000;
                    dc.Width = 219.21259842519686;
                    break;
                default:
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
                    dc.Height = 5000;
                    dc.Width = 302.3622047244095;
                    break;
            }

            // The template is chosen from the same eType, so page size and layout stay paired. If
            // the template fails to load, the document has no pages but is still sent to print.
            CreatIntegralDocument(ref document, eType, modelJifen, modelMember);

            // The viewer serves only as a holder for the document's paginator; it is never shown.
            dc.Document = document as IDocumentPaginatorSource;
            Action action = () =>
            {
                // BeginInvoke queues the work, so PrintDocument returns before anything is
                // printed.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new VoidAction(MethodToInvoke), pdlg, dc.Document.DocumentPaginator);
            };
            action();
        }

        private delegate void VoidAction(System.Windows.Controls.PrintDialog pdlg, DocumentPaginator paginator);
        private static void MethodToInvoke(System.Windows.Controls.PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The lambda reads _printName when it runs, not when it is created.
            Action act = () => { pdlg.PrintDocument(paginator, _printName); };

            // If no queue is found for the name, nothing is printed and no error is raised.
            PrintQueue pq = PublicInfoManager.GetPrintQueue(_printName);
            if (pq != null)
            {
                pdlg.PrintQueue = pq;
                // Printing is deferred a second time onto the dispatcher, after the queue has been
                // assigned.
                Application.Current.Dispatcher.BeginInvoke(act, null);
            }
        }

        /// <summary>
        /// 生成打印对象
        /// </summary>
        /// <param name="document">FixedDocument</param>
        /// <param name="size">打印类型</param>
        /// <param name="modelJifen">会员积分实体类</param>
        /// <param name="modelMember">会员信息</param>
        private static void CreatIntegralDocument(ref FixedDocument document, EnumManager.EPrintType size, object modelJifen, object modelMember)
        {
            FixedPage fixedPage;
            TextBlock txtCardNo, txtVipName, txtCardType, txtScheme, txtThrowPoint,
                txtJFCount, txtKind, txtExchange, txtMoney, txtBalance,
                txtOperateMan, txtOperateTime, txtJFMark;

            string template;
            switch (size)
            {
                case EnumManager.EPrintType.Report_80:
                    template = "MemberPrint/WINONO2.xaml";
                    break;
                default:
                    template = "MemberPrint/WINONO1.xaml";
                    break;
            }

            Uri uri = new Uri(template, UriKind.Relative);
            // LoadComponent resolves the relative URI against the application's resources; a root
            // that is not a FixedPage ends the build with an empty document.
            fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage == null)
            {
                return;
            }

            // The margins come from the printer named in _printName, which PrintDocument sets
            // before calling this method.
            Thickness thickness = PublicInfoManager.GetPrintThickNess(_printName, 0);
            fixedPage.Margin = thickness;

            // modelJifen must be a mem_integral, or this cast throws InvalidCastException.
            GarviTro.mem_integral jifen = (GarviTro.mem_integral)modelJifen;

            txtCardNo = fixedPage.FindName("txtCardNo") as TextBlock;
            txtVipName = fixedPage.FindName("txtVipName") as TextBlock;
            txtCardType = fixedPage.FindName("txtCardType") as TextBlock;
            txtScheme = fixedPage.FindName("txtScheme") as TextBlock;
            txtThrowPoint = fixedPage.FindName("txtThrowPoint") as TextBlock;
            txtJFCount = fixedPage.FindName("txtJFCount") as TextBlock;
            txtKind = fixedPage.FindName("txtKind") as TextBlock;
            txtExchange = fixedPage.FindName("txtExchange") as TextBlock;
            txtMoney = fixedPage.FindName("txtMoney") as TextBlock;
            txtBalance = fixedPage.FindName("txtBalance") as TextBlock;
            txtOperateMan = fixedPage.FindName("txtOperateMan") as TextBlock;
            txtOperateTime = fixedPage.FindName("txtOperateTime") as TextBlock;
            txtJFMark = fixedPage.FindName("txtJFMark") as TextBlock;

            // Each field is filled only if the template has an element with that name, so either
            // template may leave fields out.
            if (txtCardNo != null)
            {
                txtCardNo.Text = jifen.v_card_no.ToString();
            }
            if (txtVipName != null)
            {
                txtVipName.Text = jifen.v_hy_name.ToString();
            }
            if (txtCardType != null)
            {
                txtCardType.Text = jifen.v_hy_lx_name;
            }
            if (txtScheme != null)
            {
                txtScheme.Text = jifen.v_lp_name;
            }
            if (txtThrowPoint != null)
            {
                txtThrowPoint.Text = jifen.v_djj_name;
            }
            if (txtJFCount != null)
            {
                txtJFCount.Text = jifen.i_djj_amount.Value.ToString("N2");
            }
            if (txtKind != null && jifen.i_kind.HasValue)
            {
                int kind = jifen.i_kind.Value;
                if (kind >= 0 && kind < IntegralKindNames.Length)
                {
                    txtKind.Text = IntegralKindNames[kind];
                }
            }
            if (txtExchange != null && jifen.f_exchange_money.HasValue)
            {
                // "N2" gives group separators and two decimals, e.g. 1234.5 becomes "1,234.50"
                // under an English culture.
                txtExchange.Text = jifen.f_exchange_money.Value.ToString("N2");
            }
            if (txtMoney != null && jifen.f_value.HasValue)
            {
                txtMoney.Text = jifen.f_value.Value.ToString("N2");
            }
            // The balance is the member's total points from the member record, not from the points
            // record.
            if (txtBalance != null && ((GarviTro.mem_data)modelMember).f_total_jifen.HasValue)
            {
                txtBalance.Text = ((GarviTro.mem_data)modelMember).f_total_jifen.Value.ToString("N2");
            }
            if (txtOperateMan != null)
            {
                txtOperateMan.Text = jifen.v_operator_name;
            }
            if (txtOperateTime != null)
            {
                // The time shown is when the receipt is built, not a time stored on the record.
                txtOperateTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            }
            if (txtJFMark != null)
            {
                txtJFMark.Text = jifen.v_mark;
            }

            // FixedDocument.Pages holds PageContent items, so the FixedPage is wrapped through
            // IAddChild before it is added.
            PageContent pageContent = new PageContent();
            (pageContent as IAddChild).AddChild(fixedPage);
            document.Pages.Add(pageContent);
        }
    }
}

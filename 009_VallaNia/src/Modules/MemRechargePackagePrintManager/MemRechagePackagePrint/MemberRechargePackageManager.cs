/*
 * Prints a member recharge package receipt on a receipt printer set up for this site. The public
 * PrintPayment reads per-site settings (enabled flag, printer name, receipt width type, copy
 * count) keyed by a site number found from the machine's MAC address, and returns silently when a
 * required setting is missing. For each copy it fills a one-page FixedDocument from a XAML
 * FixedPage template, sizes it for the chosen width, and queues the print job on the WPF
 * dispatcher. The printer name is kept in the static m_PrintMacName, which is read later by both
 * the margin lookup and the queued print callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Printing;
using VallaNia.Common;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Common;
using GarviTro.BLL.BaseDataManagement;
using EPrintType = VallaNia.Models.Model.EnumManager.EPrintType;
using System.Windows.Resources;
using System.Reflection;
using GarviTro.BLL.SystemManagement;

namespace VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint
{
    /// <summary>
    /// 会员充值（套餐）打印manager
    /// </summary>
    public class MemberRechargePackageManager
    {
        /// <summary>
        /// Created once in the static constructor, so Instance is never null once the type is used.
        /// </summary>
        static MemberRechargePackageManager _instance = null;

        public static MemberRechargePackageManager Instance
        {
            get
            {
                return _instance;
            }
        }

        #region 此模块所在站点编号
        // 站点编号，根据mac地址
        static string m_SiteNo;
        #endregion 此模块所在站点编号

        #region 打印机名称
        // 打印机名称
        static string m_PrintMacName;
        #endregion 打印机名称

        /// <summary>
        /// Matches the two-argument PrintPayment overload; its parameter types are more specific
        /// than that overload's object parameters, which delegate contravariance allows.
        /// </summary>
        private delegate void MyDelegate(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// Entry point: checks the site's printer settings, then builds and queues one receipt per
        /// configured copy.
        /// </summary>
        public void PrintPayment(PackageModel m_PackageModel)
        {
            #region 前规矩：比如model为null就退出，打印机未开启就退出，
            if (m_PackageModel == null)
            {
                return;
            }

            // A null result means the setting is not configured for m_SiteNo, so nothing is
            // printed.
            string printRes = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(System.Windows.Application.Current.Resources["Res_8646"] as string, m_SiteNo);//首先去打印机配置项检查本机是否配置此打印机名称并且打印机是否开启
            if (printRes == null)
            {
                return;
            }
            int _Is_Print = int.Parse(printRes);

            string _PrintMacName = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(System.Windows.Application.Current.Resources["Res_8700"] as string, m_SiteNo);//获取打印机名称

            // Only the value 1 counts as enabled; any other number stops here.
            if (_Is_Print != 1)//打印机是否开启
            {
                return;
            }

            if (string.IsNullOrEmpty(_PrintMacName))
            {
                return;
            }

            #endregion 前规矩：比如model为null就退出，打印机未开启就退出，

            EPrintType _PrintType = EPrintType.Report_58;
            // Defaults to Report_58; only a stored value of 1 selects Report_80, and an
            // unparseable value leaves TryParse at 0, keeping Report_58.
            string _PrintTypeValue = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(System.Windows.Application.Current.Resources["Res_8746"] as string, m_SiteNo);
            if (_PrintTypeValue != null)
            {
                int _TypeNum = 0;
                int.TryParse(_PrintTypeValue, out _TypeNum);
                if (_TypeNum == 1)
                {
                    _PrintType = EPrintType.Report_80;
                }
            }

            //获取要打印的页数
            int _Num = 1;
            string _CopyNum = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(System.Windows.Application.Current.Resources["Res_9488"] as string, m_SiteNo);//打印的份数
            if (_CopyNum == null)
            {
                return;
            }
            // The copy count is parsed on every loop test; 0 or a negative value prints nothing,
            // and a non-numeric value makes int.Parse throw. Example: "2" queues two separate
            // print jobs.
            for (int i = 0; i < int.Parse(_CopyNum); i++)
            {
                PrintPayment(m_PackageModel, _PrintMacName, _Num, _PrintType);
            }
        }

        #region MyRegion
        /// <summary>
        /// Builds the receipt document for one copy and hands printing to the dispatcher; o is the
        /// PackageModel, s the printer name, u the width type.
        /// </summary>
        private static void PrintPayment(object o, object s, int t, EPrintType u)
        {
            FixedDocument fixedDocument;
            DocumentViewer dv1;
            PrintDialog pd;
            bool _Is_Out_Print = false;

            // Must be set before PrintPaymentReport, which uses it for the page margin, and before
            // the queued callback, which uses it to find the print queue.
            m_PrintMacName = (string)s;

            if (o == null)
            {
                return;
            }

            fixedDocument = new FixedDocument();
            dv1 = new DocumentViewer();

            // Passed by ref, but the method only adds a page to the same instance; if the template
            // fails to load, the document stays without pages.
            PrintPaymentReport(ref fixedDocument, u, o);//调取小票打印样式

            pd = new PrintDialog();

            if (u == EPrintType.Report_58)
            {
                _Is_Out_Print = true;
            }

            // The page size, viewer size and print ticket media size are all set to the same width
            // so the printed page matches the layout; Report_58 takes the narrower width, every
            // other type the wider one.
            if (_Is_Out_Print == true)
            {
                fixedDocument.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686, 5000);
                dv1.Width = 219.21259842519686;
                dv1.Height = 5000;
                pd.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                fixedDocument.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095, 5000);
                dv1.Width = 302.3622047244095;
                dv1.Height = 5000;
                pd.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }

            dv1.Document = fixedDocument;

            // Printing is deferred to a later dispatcher turn instead of running inside the
            // caller; the delegate resolves to the two-argument overload.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MyDelegate(PrintPayment), pd, dv1.Document.DocumentPaginator);
        }
        #endregion MyRegion

        #region MyRegion
        /// <summary>
        /// 打印小票
        /// </summary>
        private static void PrintPayment(object o, object s)
        {
            PrintDialog _PrintDialog = (PrintDialog)o;
            DocumentPaginator _Paginator = (DocumentPaginator)s;
            PrintQueue _PrintQueue = (PrintQueue)PublicInfoManager.GetPrintQueue(m_PrintMacName);
            // If no queue matches m_PrintMacName, the job is dropped without notice.
            if (_PrintQueue == null)
            {
                return;
            }
            _PrintDialog.PrintQueue = _PrintQueue;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    _PrintDialog.PrintDocument(_Paginator, (string)Application.Current.Resources["Res_28834"]);
                }
                catch (TargetInvocationException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }), new object[0]);
        }
        #endregion MyRegion

        /// <summary>
        /// 打印小票内容
        /// </summary>
        private static void PrintPaymentReport(ref FixedDocument fixedDocument, EPrintType reportType, object paymentEntity)
        {
            PackageModel _Model = (PackageModel)paymentEntity;
            Uri uri;
            FixedPage page;
            bool _Is_Out_Print = false;

            uri = new Uri((string)Application.Current.Resources["Res_9536"], UriKind.Relative);

            // Unlike the caller, this flag is true for Report_80, which selects the Res_9790
            // template; every other type uses Res_9536.
            if (reportType == EPrintType.Report_80)
            {
                _Is_Out_Print = true;
            }

            if (_Is_Out_Print == true)
            {
                uri = new Uri((string)Application.Current.Resources["Res_9790"], UriKind.Relative);
            }

            // A resource that does not load as a FixedPage gives null, and the document then gets
            // no page.
            page = Application.LoadComponent(uri) as FixedPage;

            if (page == null)
            {
                return;
            }

            page.Margin = PublicInfoManager.GetPrintThickNess(m_PrintMacName, 0);

            TextBlock _ShopName = page.FindName((string)Application.Current.Resources["Res_532"]) as TextBlock;

            // Each field is filled only if the template has an element of that name, so a template
            // may leave fields out.
            if (_ShopName != null)
            {
                GarviTro.sys_shop_reg_info shopRegInfo = (GarviTro.sys_shop_reg_info)SoftShopManagement.Instance.GetShopInfoModel();
                if (shopRegInfo != null)
                {
                    // The shop name and a separator are put before the template's own text; for
                    // example, template text "X" becomes shop name + separator + "X".
                    _ShopName.Text = shopRegInfo.v_shop_name + (string)Application.Current.Resources["Res_8484"] + _ShopName.Text;
                }

                // For a patchwork (reprint-style) model, an extra resource text is added after the
                // title.
                if (_Model.IsPatchwork == true)
                {
                    _ShopName.Text = _ShopName.Text + (string)Application.Current.Resources["Res_1594"];
                }
            }

            TextBlock _MemCardNo = page.FindName((string)Application.Current.Resources["Res_8494"]) as TextBlock;

            if (_MemCardNo != null)
            {
                _MemCardNo.Text = _Model.MemCardNo.ToString();
            }

            TextBlock _MemName = page.FindName((string)Application.Current.Resources["Res_5630"]) as TextBlock;

            if (_MemName != null)
            {
                _MemName.Text = _Model.MemName.ToString();
            }

            TextBlock _MemTypeName = page.FindName((string)Application.Current.Resources["Res_7234"]) as TextBlock;

            if (_MemTypeName != null)
            {
                _MemTypeName.Text = _Model.MemTypeName;
            }

            TextBlock _PayName = page.FindName((string)Application.Current.Resources["Res_1900"]) as TextBlock;

            if (_PayName != null)
            {
                _PayName.Text = _Model.PayName;
            }

            TextBlock _Money = page.FindName((string)Application.Current.Resources["Res_10044"]) as TextBlock;

            if (_Money != null)
            {
                _Money.Text = _Model.Money.ToString((string)Application.Current.Resources["Res_894"]);
            }

            TextBlock _Operator = page.FindName((string)Application.Current.Resources["Res_8590"]) as TextBlock;

            if (_Operator != null)
            {

                _Operator.Text = _Model.Operator;
            }

            TextBlock _Date = page.FindName((string)Application.Current.Resources["Res_8616"]) as TextBlock;

            if (_Date != null)
            {
                // The time printed is when the receipt is built, not a time taken from the model.
                _Date.Text = DateTime.Now.ToString((string)Application.Current.Resources["Res_1718"]);
            }

            TextBlock _Remark = page.FindName((string)Application.Current.Resources["Res_732"]) as TextBlock;

            if (_Remark != null)
            {
                _Remark.Text = _Model.Remark;
            }

            Grid _Grid = page.FindName((string)Application.Current.Resources["Res_6814"]) as Grid;

            //表头体检套餐详情
            ListBox listBox = page.FindName((string)Application.Current.Resources["Res_6846"]) as ListBox;

            //在赋值之前判断套餐信息是否为空
            if (_Model.RechargeTimeItemModelList == null || _Model.RechargeTimeItemModelList.Count == 0)
            {
                _Grid.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                if (listBox != null)
                {
                    listBox.ItemsSource = _Model.RechargeTimeItemModelList;
                }
            }

            // A FixedPage must be wrapped in a PageContent before a FixedDocument can hold it.
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(page);
            fixedDocument.Pages.Add(pageContent);
        }

        public MemberRechargePackageManager()
        {
        }

        /// <summary>
        /// Runs once before first use of the type; every settings lookup in PrintPayment uses the
        /// site number resolved here from the MAC address.
        /// </summary>
        static MemberRechargePackageManager()
        {
            _instance = new MemberRechargePackageManager();

            m_SiteNo = (string)ClientSiteManager.Instance.getSiteNoByMac((string)QuaviNex.Common.GetSystemInfo.GetMacAddress());

            m_PrintMacName = "";
        }
    }
}

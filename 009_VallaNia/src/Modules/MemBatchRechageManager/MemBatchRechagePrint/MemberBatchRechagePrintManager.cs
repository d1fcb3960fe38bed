using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Common;
using VallaNia.Common;
using VallaNia.Models.Model;
using VallaNia.Modules.MemBatchRechageManager.MemBatchRechageView;

namespace VallaNia.Modules.MemBatchRechageManager.MemBatchRechagePrint
{
    /// <summary>
    /// 会员批量充值小票打印（与批量充时长小票共用本机的充值打印设置）
    /// </summary>
    public class MemberBatchRechagePrintManager
    {
        //本机站点编号
        private static string PRINT_MAC_ADDRESS;
        //打印机
        private static string PRINT_ID;

        private delegate void PrintDelegate(PrintDialog pdlg, DocumentPaginator paginator);

        static MemberBatchRechagePrintManager()
        {
            PRINT_MAC_ADDRESS = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            PRINT_ID = string.Empty;
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="param">充值内容</param>
        public static void PrintPayment(MemBatchRechageParam param)
        {
            if (param == null)
                return;

            string value = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("PrintModel", PRINT_MAC_ADDRESS);
            if (value == null)
                return;

            int printModel = int.Parse(value);
            string printName = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("ChargePrintName", PRINT_MAC_ADDRESS);
            if (printModel == 1 && !string.IsNullOrEmpty(printName))
            {
                EnumManager.EPrintType printType = EnumManager.EPrintType.Report_58;
                string value2 = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("ChargePaperType", PRINT_MAC_ADDRESS);
                if (value2 != null)
                {
                    int paperType = 0;
                    int.TryParse(value2, out paperType);
                    if (paperType == 1)
                    {
                        printType = EnumManager.EPrintType.Report_80;
                    }
                }

                string value_copyTimes = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("PrintCopyTimes", PRINT_MAC_ADDRESS);
                if (value_copyTimes != null)
                {
                    for (int i = 0; i < int.Parse(value_copyTimes); i++)
                    {
                        Print(param, printName, printType);
                    }
                }
            }
        }

        private static void Print(MemBatchRechageParam param, string printName, EnumManager.EPrintType printType)
        {
            PRINT_ID = printName;
            double width = printType == EnumManager.EPrintType.Report_58 ? 219.21259842519686 : 302.3622047244095;

            Page view = printType == EnumManager.EPrintType.Report_58 ? (Page)new MemberCharge_58() : new MemberCharge_80();
            TextBlock printDate = view.FindName("PrintDate") as TextBlock;
            if (printDate != null)
            {
                printDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            UIElement content = (UIElement)view.Content;
            view.Content = null;
            FixedPage page = new FixedPage();
            page.Width = width;
            page.Margin = PublicInfoManager.GetPrintThickNess(PRINT_ID, 0);
            page.DataContext = param;
            page.Children.Add(content);

            FixedDocument document = new FixedDocument();
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(page);
            document.Pages.Add(pageContent);
            document.DocumentPaginator.PageSize = new Size(width, 5000);

            PrintDialog pdlg = new PrintDialog();
            pdlg.PrintTicket.PageMediaSize = new PageMediaSize(width, 5000);
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDelegate(DoPrint), pdlg, document.DocumentPaginator);
        }

        private static void DoPrint(PrintDialog pdlg, DocumentPaginator paginator)
        {
            PrintQueue printQueue = PublicInfoManager.GetPrintQueue(PRINT_ID);
            if (printQueue == null)
                return;

            pdlg.PrintQueue = printQueue;
            pdlg.PrintDocument(paginator, "");
        }
    }
}

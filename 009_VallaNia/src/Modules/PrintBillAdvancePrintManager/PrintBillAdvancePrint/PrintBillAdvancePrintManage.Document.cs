using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using VallaNia.Common;
using VallaNia.Models.Model;
using VallaNia.Modules.CheckOutPrintManager.CheckOutPrintView;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
    /// <summary>
    /// Pages and printing for PrintAdvanceBill: the several-hands pre-bill uses the many-hands
    /// checkout page, the single-order pre-bill the advance bill page, each bound to the bill model.
    /// </summary>
    public partial class PrintBillAdvancePrintManage
    {
        /// <summary>
        /// 多手牌预打账单页
        /// </summary>
        private static void PrintBillAdvanceReceiptView(ref FixedDocument document, EnumManager.EPrintType printType, BillCheckPrintModel model, int pageNumber, bool isSummary)
        {
            Page view;
            if (printType == EnumManager.EPrintType.Report_80)
            {
                view = new ManyHandCheckout_80();
            }
            else if (printType == EnumManager.EPrintType.Report_76)
            {
                view = new ManyHandCheckout_76();
            }
            else
            {
                view = new ManyHandCheckout_58();
            }
            AddPage(document, view, model);
        }

        /// <summary>
        /// 单订单预打账单页
        /// </summary>
        private static void PrintBillAdvanceReceiptViews(ref FixedDocument document, EnumManager.EPrintType printType, BillCheckPrintModel model, int pageNumber, bool isSummary)
        {
            Page view = new AdvanceBill_58();
            if (printType != EnumManager.EPrintType.Report_58)
            {
                view = new AdvanceBill_80();
            }
            AddPage(document, view, model);
        }

        private static void AddPage(FixedDocument document, Page view, BillCheckPrintModel model)
        {
            UIElement content = (UIElement)view.Content;
            view.Content = null;
            FixedPage page = new FixedPage();
            page.Width = document.DocumentPaginator.PageSize.Width;
            page.Margin = PublicInfoManager.GetPrintThickNess(ConfigModel.PrinterName, 0);
            page.DataContext = model;
            page.Children.Add(content);
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(page);
            document.Pages.Add(pageContent);
        }

        /// <summary>
        /// 发送到预打账单打印机
        /// </summary>
        private static void PrintPaginator(PrintDialog printDialog, DocumentPaginator paginator)
        {
            PrintQueue printQueue = PublicInfoManager.GetPrintQueue(ConfigModel.PrinterName);
            if (printQueue == null)
            {
                return;
            }
            printDialog.PrintQueue = printQueue;
            printDialog.PrintDocument(paginator, "预打账单" + _billNo);
        }

        private static void EmptyDocument(FixedDocument document)
        {
            foreach (PageContent pageContent in document.Pages)
            {
                pageContent.Child = null;
            }
        }

        private static void EmptyViewer(DocumentViewer viewer)
        {
            viewer.Document = null;
        }
    }
}

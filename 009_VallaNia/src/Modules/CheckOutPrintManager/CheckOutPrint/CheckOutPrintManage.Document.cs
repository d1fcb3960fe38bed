using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro.BLL.FrontSettingManagement;
using VallaNia.Models.Model;
using VallaNia.Modules.CheckOutPrintManager.CheckOutPrintView;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    /// <summary>
    /// Page building and settings for PrintBill: the checkout page of the paper width, bound to the
    /// bill model, is added to the document as one fixed page.
    /// </summary>
    public partial class CheckOutPrintManage
    {
        /// <summary>
        /// 读取前台参数
        /// </summary>
        private static string GetConfigValue(string key, string siteNo)
        {
            return FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(key, siteNo);
        }

        /// <summary>
        /// 账单页
        /// </summary>
        private static void BuildBillCheckDocument(ref FixedDocument document, string printerName, EnumManager.EPrintType ePrintType, BillCheckPrintModel model, EnumManager.CheckOutPrintSource source, int batch, bool isReprint)
        {
            AddCheckoutPage(document, ePrintType, model);
        }

        /// <summary>
        /// 收银小票页
        /// </summary>
        private static void BuildMoneyBillDocument(ref FixedDocument document, string printerName, EnumManager.EPrintType ePrintType, BillCheckPrintModel model, EnumManager.CheckOutPrintSource source, int batch, bool isReprint)
        {
            AddCheckoutPage(document, ePrintType, model);
        }

        private static void AddCheckoutPage(FixedDocument document, EnumManager.EPrintType ePrintType, BillCheckPrintModel model)
        {
            Page view;
            if (ePrintType == EnumManager.EPrintType.Report_80)
            {
                view = new Checkout_80();
            }
            else if (ePrintType == EnumManager.EPrintType.Report_76)
            {
                view = new Checkout_76();
            }
            else
            {
                view = new Checkout_58();
            }
            UIElement content = (UIElement)view.Content;
            view.Content = null;
            FixedPage page = new FixedPage();
            page.Width = view.Width;
            page.DataContext = model;
            page.Children.Add(content);
            PageContent pageContent = new PageContent();
            ((System.Windows.Markup.IAddChild)pageContent).AddChild(page);
            document.Pages.Add(pageContent);
        }

        private static void ReleaseDocument(FixedDocument document)
        {
            foreach (PageContent pageContent in document.Pages)
            {
                pageContent.Child = null;
            }
        }

        private static void ReleaseViewer(DocumentViewer viewer)
        {
            viewer.Document = null;
        }
    }
}

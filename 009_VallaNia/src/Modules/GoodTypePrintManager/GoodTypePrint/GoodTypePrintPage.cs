using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using VallaNia.Common;
using VallaNia.Models.Model;
using VallaNia.Modules.GoodTypePrintManager.GoodTypePrintView;

namespace VallaNia.Modules.GoodTypePrintManager.GoodTypePrint
{
    public partial class GoodTypePrintManage
    {
        /// <summary>
        /// 生成出品单页面：按纸张取 58/80 出品单模板，绑定到该出品类型的单据数据后加入打印文档
        /// </summary>
        private void CreateFixedDocument(ref FixedDocument doc, EnumManager.EPrintType ptm, BillsReceiptModel model, int pageNo)
        {
            Page view = new GoodsOrderPrint_58();
            if (ptm == EnumManager.EPrintType.Report_80)
            {
                view = new GoodsOrderPrint_80();
            }
            // The template's content moves onto a FixedPage, which is what a FixedDocument holds.
            UIElement content = (UIElement)view.Content;
            view.Content = null;
            FixedPage page = new FixedPage();
            page.Width = doc.DocumentPaginator.PageSize.Width;
            page.Margin = PublicInfoManager.GetPrintThickNess(chPrintName, 0);
            page.DataContext = model;
            page.Children.Add(content);
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(page);
            doc.Pages.Add(pageContent);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using VallaNia.Common;
using VallaNia.Models.Model;
using VallaNia.Modules.BeAlonePrintManager.BeAlonePrintView;
using static VallaNia.Models.Model.EnumManager;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint
{
    /// <summary>
    /// The order call ticket's data, page and print call used by starPrint.
    /// </summary>
    public partial class BeAlonePrintManage
    {
        /// <summary>
        /// 本机站点编号
        /// </summary>
        private static string siteNo;

        /// <summary>
        /// 叫号单数据：订单与本次点的项目，按服务、商品、套餐分列
        /// </summary>
        private BillsReceiptModel CreateBillPrintRecordMention(string ddno, List<bill_prestore_item> prestoreItemList, bool isXFRZ)
        {
            bill_order_data billOrder = BillsManager.Instance.GetBillOrderDataModel(ddno);
            if (billOrder == null || prestoreItemList == null || prestoreItemList.Count == 0)
            {
                return null;
            }
            BillsReceiptModel model = new BillsReceiptModel();
            model.BillOrder = billOrder;
            model.OrderItemTime = System.DateTime.Now;
            model.BillServerOrderItems = prestoreItemList.Where(o => o.i_item_classify == 0).Select(o => new BillsReceiptItemModel { PrestoreItem = o }).ToList();
            model.BillGoodsOrderItems = prestoreItemList.Where(o => o.i_item_classify == 1).Select(o => new BillsReceiptItemModel { PrestoreItem = o }).ToList();
            model.BillPackageOrderItems = prestoreItemList.Where(o => o.i_item_classify == 2).Select(o => new BillsReceiptItemModel { PrestoreItem = o }).ToList();
            model.ServerMoney = model.BillServerOrderItems.Sum(o => o.PrestoreItem.f_total_money.GetValueOrDefault());
            model.ServerNumber = model.BillServerOrderItems.Sum(o => o.PrestoreItem.f_amount.GetValueOrDefault());
            model.GoodsMoney = model.BillGoodsOrderItems.Sum(o => o.PrestoreItem.f_total_money.GetValueOrDefault());
            model.GoodsNumber = model.BillGoodsOrderItems.Sum(o => o.PrestoreItem.f_amount.GetValueOrDefault());
            model.PackageMoney = model.BillPackageOrderItems.Sum(o => o.PrestoreItem.f_total_money.GetValueOrDefault());
            model.PackageNumber = model.BillPackageOrderItems.Sum(o => o.PrestoreItem.f_amount.GetValueOrDefault());
            model.TotalMoney = model.ServerMoney + model.GoodsMoney + model.PackageMoney;
            return model;
        }

        /// <summary>
        /// 叫号单页面
        /// </summary>
        private void printDoc(ref FixedDocument document, EPrintType reportType, BillsReceiptModel entity)
        {
            Page view = new OrderPrint_58();
            if (reportType != EPrintType.Report_58)
            {
                view = new OrderPrint_80();
            }
            TextBlock callNo = view.FindName("CallNo") as TextBlock;
            if (callNo != null)
            {
                callNo.Text = strCallNo;
            }
            UIElement content = (UIElement)view.Content;
            view.Content = null;
            FixedPage page = new FixedPage();
            page.Width = document.DocumentPaginator.PageSize.Width;
            page.Margin = PublicInfoManager.GetPrintThickNess(clientName, 0);
            page.DataContext = entity;
            page.Children.Add(content);
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(page);
            document.Pages.Add(pageContent);
        }

        /// <summary>
        /// 发送到打印机
        /// </summary>
        private void PrintCall(object printDialog, object[] args)
        {
            PrintQueue queue = PublicInfoManager.GetPrintQueue(clientName);
            if (queue == null)
            {
                return;
            }
            PrintDialog dialog = (PrintDialog)printDialog;
            dialog.PrintQueue = queue;
            dialog.PrintDocument((DocumentPaginator)args[0], string.Empty);
        }
    }
}

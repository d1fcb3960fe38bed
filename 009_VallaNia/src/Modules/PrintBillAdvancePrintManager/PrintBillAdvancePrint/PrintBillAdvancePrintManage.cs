/*
 * Queues a bill-printing job onto the WPF application dispatcher, where it builds a receipt model
 * and prints it. The public entry point boxes its arguments into objects and then unboxes them
 * when the delegate runs. The print count and print type are read from configuration at that same
 * moment. The model comes from one of two data paths, chosen by isMoneyHandBill. It is laid out
 * into a static FixedDocument shown through a static DocumentViewer, both sized by print type.
 * After printing, both are emptied and set to null, so each job that gets past the model check
 * builds them again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GarviTro;
using VallaNia.Models.Model;
using System.Printing;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
    /// <summary>
    /// 预结单打印管理类
    /// </summary>
    public partial class PrintBillAdvancePrintManage
    {
        private static string _billNo;
        private static FixedDocument _fixedDocument;
        private static DocumentViewer _documentViewer;
        private static string _documentTitle;

        /// <summary>
        /// 打印预结清单
        /// </summary>
        /// <param name="billNo">主帐单编号</param>
        /// <param name="isMoneyHandBill">是否打印交账单 true-打印所有交账单,false-打印预结清单</param>
        /// <param name="handGroupNo">需要打印的交账组号集合，如果为null则打印全部交账信息</param>
        /// <param name="handNos">需要打印的交账编号集合，如果不为null，handGroupNo为null</param>
        /// <param name="memModel">操作员信息</param>
        /// <param name="DiscountsTotal">预结前优惠金额</param>
        /// <param name="IsCheckOut">是否结账</param>
        /// <param name="sellProductInfoList">商品账单信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintBillAdvance(string billNo, bool isMoneyHandBill, List<string> handGroupNo, mem_data memModel, List<string> handNos = null, decimal DiscountsTotal = 0, bool IsCheckOut = false, List<SellProductInfoModel> sellProductInfoList = null)
        {
            // BeginInvoke returns at once, so the caller continues before any data is fetched or
            // printed, and it never learns whether the job succeeded.
            global::System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
            {
                //参数序化
                object billNo1 = billNo;
                object isMoneyHandBill1 = isMoneyHandBill;
                object handGroupNo1 = handGroupNo;
                object handNos1 = handNos;
                object DiscountsTotal1 = DiscountsTotal;
                object IsCheckOut1 = IsCheckOut;
                object memModel1 = memModel;
                object SellProductInfoList1 = sellProductInfoList;

                // The bill number is passed as both the bill to load and the current bill. The
                // configured print count and type are read when the delegate runs, not when
                // PrintBillAdvance was called.
                PrintAdvanceBill(billNo1,
                    billNo1,
                    (bool)isMoneyHandBill1,
                    (List<string>)handGroupNo1,
                    (List<string>)handNos1,
                    (decimal)DiscountsTotal1,
                    (bool)IsCheckOut1,
                    PrintConfigHelper.Instance.GetPrintConfig().PrintCount,
                    ConfigModel.PrintType,
                    (mem_data)memModel1,
                    (List<SellProductInfoModel>)SellProductInfoList1
                    );
            }));
        }

        /// <summary>
        /// 预结清单打印
        /// </summary>
        /// <param name="billNo">帐单编号</param>
        /// <param name="currentBillNo">当前打印的帐单编号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PrintAdvanceBill(object billNo, object currentBillNo,
            bool isMoneyHandBill1,
            List<string> handGroupNo1,
            List<string> handNos1,
            decimal DiscountsTotal1,
            bool IsCheckOut1,
            int _printCount,
            EnumManager.EPrintType printType,
            object memModel1, List<SellProductInfoModel> sellProductInfoList)
        {
            _billNo = (string)currentBillNo;
            //检查数据
            BillCheckPrintModel model;
            // True takes the per-handover path, which is filtered by group numbers and handover
            // numbers. False takes the summary path, which receives neither list.
            if (isMoneyHandBill1)
            {
                //非汇总
                model = PrintBillAdvancePrintGetData.Instance.getAdvanceBillReceiptModel((string)billNo, handGroupNo1, handNos1, DiscountsTotal1, IsCheckOut1, (GarviTro.mem_data)memModel1, sellProductInfoList);
            }
            else
            {
                //汇总
                model = PrintBillAdvancePrintGetData.Instance.getAdvanceBillReceiptModels((string)billNo, DiscountsTotal1, IsCheckOut1, (GarviTro.mem_data)memModel1, sellProductInfoList);
            }
            // With no model, nothing is printed and the static document and viewer are left as
            // they were.
            if (model == null) return;
            //打印预览
            if (_fixedDocument == null)
            {
                _fixedDocument = new FixedDocument();
            }
            if (_documentViewer == null)
            {
                _documentViewer = new DocumentViewer();
            }
            // This dialog is never shown. Only its ticket and print queue are used below.
            PrintDialog printDialog = new PrintDialog();
            //重新设置页面大小
            if (printType == EnumManager.EPrintType.Report_58)
            {
                // The height is 5000 in both branches and only the width depends on print type.
                // The document page, the viewer and the print ticket all get the same size so that
                // layout and output agree.
                _fixedDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                _documentViewer.Width = 219.21259842519686;
                _documentViewer.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                _fixedDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                _documentViewer.Width = 302.3622047244095;
                _documentViewer.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            // The layout method matches the data path chosen above. The document is passed by ref,
            // so the method may replace the static instance.
            if (isMoneyHandBill1)
            {
                //非汇总
                PrintBillAdvanceReceiptView(ref _fixedDocument, printType, model, 1, false);
            }
            else
            {
                PrintBillAdvanceReceiptViews(ref _fixedDocument, printType, model, 1, false);
            }
            _documentViewer.Document = _fixedDocument;

            // With checkout info, each copy is a separate PrintPaginator call. For example, a
            // count of 2 prints twice and a count of 0 prints nothing. Without checkout info,
            // exactly one copy prints whatever the count is.
            if (model.BillCheckOutInfo != null)
            {
                // High quality is set on the queue's default ticket, and only in this branch.
                printDialog.PrintQueue.DefaultPrintTicket.OutputQuality = OutputQuality.High;
                for (var i = 0; i < _printCount; i++)
                {
                    PrintPaginator(printDialog, _documentViewer.Document.DocumentPaginator);
                }
            }
            else
            {
                PrintPaginator(printDialog, _documentViewer.Document.DocumentPaginator);
            }
            // Clearing and nulling the shared document and viewer means the next print starts from
            // new instances instead of carrying over earlier pages.
            EmptyDocument(_fixedDocument);
            _fixedDocument = null;
            EmptyViewer(_documentViewer);
            _documentViewer = null;
            printDialog = null;
        }
    }
}

/*
 * Sends a prepared document to a chosen printer, using static fields shared by every instance of
 * this window class: the printer name, report title and document objects. The print routine looks
 * up the print queue by the stored printer name and prints through the given dialog only when a
 * queue is found. Errors raised while printing are logged rather than thrown.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.SystemManagement;
using VallaNia.Common;
using VallaNia.Models.Model;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
    /// <summary>
    /// 打印预结单管理类
    /// </summary>
    public partial class PrintBillAdvancePrintManage : System.Windows.Window
    {
        #region 私有变量
        //选择打印机的名称
        private static string _printerName = "";

        /// <summary>
        /// Created once when the type is initialized and shared by all windows of this class.
        /// </summary>
        private static FixedDocument _fixedDoc = new FixedDocument();
        private static DocumentViewer _docViewer = new DocumentViewer();
        /// <summary>
        /// Passed to PrintDocument as the print job's description.
        /// </summary>
        private static string _reportTitle;

        /// <summary>
        /// 人民币符号
        /// </summary>
        private static string _rmbFlag;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintBillAdvancePrintManage()
        {
            //初始化信息
            initUI();
        }
        #endregion

        #region 事件处理

        #region 打印
        /// <summary>
        /// NoInlining keeps this method as its own JIT-compiled frame instead of merging it into
        /// callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static void printDocument(PrintDialog printDialog, DocumentPaginator paginator)
        {
            try
            {
                // Any exception from the lookup reaches the outer empty catch, so the call ends
                // without printing or logging.
                PrintQueue printQueue = GetPrintQueue(_printerName);
                // A null queue skips printing entirely, and the dialog's current queue is not used
                // in its place.
                if (printQueue != null)
                {
                    printDialog.PrintQueue = printQueue;
                    try { printDialog.PrintDocument(paginator, "" + _reportTitle); }
                    catch (System.Reflection.TargetInvocationException ex) { LogHelper.GetLogger(typeof(PrintBillAdvancePrintManage)).Error("" + ex.Message); }
                    catch (System.AccessViolationException ex) { LogHelper.GetLogger(typeof(PrintBillAdvancePrintManage)).Error("" + ex.Message); }
                    catch (Exception ex) { LogHelper.GetLogger(typeof(PrintBillAdvancePrintManage)).Error("" + ex.Message); }
                }
            }
            catch
            {
            }
        }
        #endregion
        #endregion
    }
}

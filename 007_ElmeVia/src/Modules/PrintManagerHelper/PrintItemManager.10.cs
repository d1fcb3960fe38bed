/*
 * Sends a paginated document to the print queue that PrintInfoManager returns for KqI6pfNiZv,
 * silently skipping printing when no queue is found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Common;

namespace ElmeVia.Modules.PrintManagerHelper
{
    public partial class PrintItemManager
    {
        public PrintItemManager()
        {
 
        }

        #region Private Functions

        /// <summary>
        /// 设置打印格式
        /// </summary>
        private static void DoDocument(PrintDialog printDialog, DocumentPaginator paginatorSource)
        {
            #region 打印
            System.Printing.PrintQueue printQueue = (System.Printing.PrintQueue)PrintInfoManager.GetPrintQueue(KqI6pfNiZv);
            // A null queue ends the call without printing or reporting anything.
            if (printQueue == null)
            {
                return;
            }

            printDialog.PrintQueue = printQueue;

            // BeginInvoke queues printing on the UI dispatcher, so DoDocument returns before the
            // job is submitted.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    printDialog.PrintDocument(paginatorSource, "所见即所得打印");
                }), new object[0]);
            #endregion

        }
        #endregion
    }
}

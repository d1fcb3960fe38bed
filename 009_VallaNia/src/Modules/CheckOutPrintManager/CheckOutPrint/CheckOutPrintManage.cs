/*
 * Decides from tenant configuration whether and how to print a checkout bill, then lays it out as
 * a WPF fixed document and sends it to a printer. PrintBillCheckInfo reads five settings in turn:
 * print switch, print mode, printer name, copy count and paper type. For the app source it reads
 * each from a separate key, and it stops at the first setting that rules printing out. PrintBill
 * then sizes a document and viewer held in static fields, fills the document through one of two
 * builders, prints it, and clears both fields so the next call starts fresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Printing;
using VallaNia.Models.Model;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{

    public partial class CheckOutPrintManage
    {
        private static String printName;
        private static String receivedPrintName;
        /// <summary>
        /// The document and viewer are shared by static calls. PrintBill creates them if they are
        /// absent and sets them back to null after printing.
        /// </summary>
        private static FixedDocument fd;
        private static DocumentViewer dc;
        private static EnumManager.EPrintType printType;
        private static String tenantCode;

        private static EnumManager.CheckOutPrintSource printSource;


        /// <summary>
        /// 对外公布打印账单的方法
        /// </summary>
        /// <param name="billCheckPrintModel">账单数据集合</param>
        /// <param name="isMoneyBill">是否收银小票 ： true 表示收银小票</param>
        /// <param name="openMoneyBox">是否收银小票打开钱箱： true 表示开钱箱</param>
        /// <param name="batch">打印批次 </param>
        public static void PrintBillCheckInfo(BillCheckPrintModel billCheckPrintModel, bool isMoneyBill, EnumManager.CheckOutPrintSource checkOutPrintSource, bool openMoneyBox = true, int batch = 0, bool isReprint = false, bool isCheckOutPrint = false)
        {
            int printSwitch = 0;
            string sPrintSwitch = GetConfigValue("unreadable_19094", tenantCode);
            // The source is kept in a static field before any early return, so it reflects the
            // latest call even when nothing gets printed.
            printSource = checkOutPrintSource;
            if (checkOutPrintSource == EnumManager.CheckOutPrintSource.CheckOutSource_APP)
            {
                sPrintSwitch = GetConfigValue("unreadable_19132", tenantCode);
            }
            if (sPrintSwitch != null)
            {
                // A value that fails to parse leaves the switch at 0, which means printing stays
                // off.
                int.TryParse(sPrintSwitch, out printSwitch);
            }
            if (isCheckOutPrint)
            {
                printSwitch = 1;
            }
            // A reprint skips the switch check entirely. Any other call needs a switch of exactly
            // 1, set in configuration or forced by isCheckOutPrint.
            if (printSwitch != 1 && !isReprint)
            {
                return;
            }

            string sPrintMode = GetConfigValue("unreadable_19178", tenantCode);
            if (checkOutPrintSource == EnumManager.CheckOutPrintSource.CheckOutSource_APP)
            {
                sPrintMode = GetConfigValue("unreadable_19206", tenantCode);
            }
            if (sPrintMode == null)
            {
                return;
            }
            int printMode = Convert.ToInt32(sPrintMode);

            string printerName = GetConfigValue("unreadable_14090", tenantCode);
            if (checkOutPrintSource == EnumManager.CheckOutPrintSource.CheckOutSource_APP)
            {
                printerName = GetConfigValue("unreadable_19242", tenantCode);
            }
            // A reprint turns mode 0 into 1, so disabled printing still works for reprints. Any
            // other mode value is left as it is and ends the call below.
            if (isReprint && printMode == 0)
            {
                printMode = 1;
            }
            if (printMode != 1 || String.IsNullOrEmpty(printerName))
            {
                return;
            }

            int copies = 0;
            string sCopies = GetConfigValue("unreadable_19282", tenantCode);
            if (checkOutPrintSource == EnumManager.CheckOutPrintSource.CheckOutSource_APP)
            {
                sCopies = GetConfigValue("unreadable_19326", tenantCode);
            }
            if (sCopies != null)
            {
                int.TryParse(sCopies, out copies);
            }
            // A missing, unparsable, zero or negative copy count stops printing before any
            // document is built.
            if (copies <= 0)
            {
                return;
            }

            EnumManager.EPrintType ePrintType = EnumManager.EPrintType.Report_58;
            string sPaperType = GetConfigValue("unreadable_14122", tenantCode);
            if (checkOutPrintSource == EnumManager.CheckOutPrintSource.CheckOutSource_APP)
            {
                sPaperType = GetConfigValue("unreadable_19378", tenantCode);
            }
            // The paper type falls back to Report_58 when the setting is missing or unparsable, or
            // is any value other than 1 or 2. For example, "2" gives Report_76 and "3" gives
            // Report_58.
            if (sPaperType != null)
            {
                int paperType = 0;
                int.TryParse(sPaperType, out paperType);
                if (paperType == 1)
                {
                    ePrintType = EnumManager.EPrintType.Report_80;
                }
                else if (paperType == 2)
                {
                    ePrintType = EnumManager.EPrintType.Report_76;
                }
            }

            PrintBill(billCheckPrintModel, checkOutPrintSource, printerName, copies, ePrintType, isMoneyBill, openMoneyBox, batch, isReprint);
        }

        private static void PrintBill(BillCheckPrintModel billCheckPrintModel, EnumManager.CheckOutPrintSource checkOutPrintSource, string printerName, int copies, EnumManager.EPrintType ePrintType, bool isMoneyBill, bool openMoneyBox = true, int batch = 0, bool isReprint = false)
        {
            System.Windows.Controls.PrintDialog dialog = null;
            // The printer name and paper type are stored in static fields before the null check,
            // so they are updated even when no bill is given.
            receivedPrintName = printerName;
            printType = ePrintType;
            if (billCheckPrintModel == null)
            {
                return;
            }
            if (fd == null)
            {
                fd = new FixedDocument();
            }
            if (dc == null)
            {
                dc = new DocumentViewer();
            }
            dialog = new System.Windows.Controls.PrintDialog();
            // A configured printer that cannot be found leaves the default queue in place.
            PrintQueue queue = VallaNia.Common.PublicInfoManager.GetPrintQueue(printerName);
            if (queue != null)
                dialog.PrintQueue = queue;

            // Only Report_58 uses the narrower width. Report_80 and Report_76 share the wider one.
            // The same width is applied to the paginator, the viewer and the print ticket, with a
            // 5000-unit height.
            if (ePrintType == EnumManager.EPrintType.Report_58)
            {
                fd.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                dc.Width = 219.21259842519686;
                dc.Height = 5000;
                dialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                fd.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                dc.Width = 302.3622047244095;
                dc.Height = 5000;
                dialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }

            if (isMoneyBill)
            {
                // The builders receive the document by ref, so the field may point to a different
                // document once they return. That is why the viewer is bound to fd only after this
                // call.
                BuildMoneyBillDocument(ref fd, printerName, ePrintType, billCheckPrintModel, checkOutPrintSource, batch, isReprint);
            }
            else
            {
                BuildBillCheckDocument(ref fd, printerName, ePrintType, billCheckPrintModel, checkOutPrintSource, batch, isReprint);
            }
            dc.Document = fd;

            // The configured copy count is honoured only when the bill has an order. Without one,
            // exactly one copy is printed.
            if (billCheckPrintModel.BillOrder != null)
            {
                for (int i = 0; i < copies; i++)
                {
                    dialog.PrintDocument(((IDocumentPaginatorSource)dc.Document).DocumentPaginator, "[订单序号]");
                }
            }
            else
            {
                dialog.PrintDocument(((IDocumentPaginatorSource)dc.Document).DocumentPaginator, "[订单序号]");
            }

            // Releasing the document and viewer and then nulling the fields makes the next
            // PrintBill call create new instances rather than reusing pages from this bill.
            ReleaseDocument(fd);
            fd = null;
            ReleaseViewer(dc);
            dc = null;
            dialog = null;
        }
    }
}

/*
 * Prints a pre-settlement bill for an order, but only when the front-office general settings allow
 * it. printPrint reads four settings in turn (the standalone-print flag, the printer name, the
 * copy count and the ticket format) and stops silently as soon as one fails. When all pass, it
 * hands off to InnerPrintBillToPrinter. That method writes a system log entry, builds a receipt
 * model, lays the model into a FixedDocument sized for one of two ticket widths, and queues one
 * background print per copy. The static fields _S_Bills_Order_Ddno and _S_Print_Name are set on
 * this path before the receipt model is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows.Documents;
using GarviTro;
using ElmeVia.Models.Model;

namespace ElmeVia.Modules.PrintManagerHelper
{
    /// <summary>
    /// 打印构件管理器
    /// </summary>
    public partial class PrintItemManager
    {
        #region Singleton

        /// <summary>
        /// 单例对象
        /// </summary>
        private static PrintItemManager _print_item_manager;
        
        /// <summary>
        /// 对外提供单例方法访问
        /// </summary>
        public static PrintItemManager Instance
        {
            get
            {
                return _print_item_manager;
            }

        }

        #endregion

        /// <summary>
        /// 订单号及打印时间信息
        /// </summary>
        private static string _S_Bills_Order_Ddno;

        /// <summary>
        /// 打印机名称
        /// </summary>
        private static string _S_Print_Name;

        public static int i_serve_state;

        private static string _S_Print_Format;

        #region 打印管理方法
        /// <summary>
        /// 预结算单打印
        /// 传入参数只有DengDaiId，单号通过DengDaiId取
        /// 餐厅的参数中心的i_bealone_bill_print等于1时，
        /// 若选择了叫起菜品的菜品后点击预结算时，会直接打印，包括预结单，加单；
        /// 餐厅参数新增一个参数i_bills_print_count，默认为1，用于控制每次打印的张数
        /// </summary>
        /// <param name="ddno">订单号</param>
        /// <param name="prestoreItemList">预结菜品清单</param>
        /// <param name="isXFRZ">是否是印消费日志</param>
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
        public void printPrint(string ddno, List<bill_prestore_item> prestoreItemList, bool isXFRZ = false)
        {

            // Starts at 0, so a missing or unparsable setting leaves printing switched off.
            int i_bealone_bills_print = 0;
            string i_bealone_bills_print_value = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bealone_bills_print);

            if (i_bealone_bills_print_value != null)
            {
                // If parsing fails, TryParse writes 0; for example, "abc" gives 0 and nothing is
                // printed.
                int.TryParse(i_bealone_bills_print_value, out i_bealone_bills_print);
            }

            if (i_bealone_bills_print == 1)
            {
                // Fixed at 1, so the check below depends only on whether a printer name is
                // configured.
                int i_printer_port = 1;
                string strPrintName = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strPrintName);


                if (i_printer_port == 1 && !String.IsNullOrEmpty(strPrintName))
                {

                    // Starts at 0, so a missing setting means no copies and no print.
                    int i_bills_print_count = 0;
                    string i_bills_print_count_value = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_count);

                    if (i_bills_print_count_value != null)
                    {
                        int.TryParse(i_bills_print_count_value, out i_bills_print_count);
                    }

                    // Only a positive count prints; for example, "2" queues two print jobs, while
                    // "0", "-1" or unparsable text print nothing.
                    if (i_bills_print_count > 0)
                    {
                        // Type one is the default; only a setting whose number equals
                        // TicketType2's value switches the format, and any other value keeps type
                        // one.
                        JZBillPrintFormatTypeEnum currentType = JZBillPrintFormatTypeEnum.TicketType1;
                        string i_Printformat = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_Printformat);

                        if (i_Printformat != null)
                        {
                            int printFormatIntValue = 0;
                            int.TryParse(i_Printformat, out printFormatIntValue);

                            if (printFormatIntValue == (int)JZBillPrintFormatTypeEnum.TicketType2)
                            {
                                currentType = JZBillPrintFormatTypeEnum.TicketType2;
                            }
                        }

                        InnerPrintBillToPrinter(ddno, prestoreItemList, strPrintName, isXFRZ, i_bills_print_count, currentType);
                    }

                }
            }


        }
#pragma warning restore S3776 // Cognitive Complexity of methods should not be too high

        /// <summary>
        /// 内部逻辑打印
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="prestoreItemList"></param>
        /// <param name="strPrintName"></param>
        /// <param name="isXFRZ"></param>
        /// <param name="PrintCopyCount"></param>
        /// <param name="currentType"></param>
        private void InnerPrintBillToPrinter(string ddno, List<bill_prestore_item> prestoreItemList, string strPrintName, bool isXFRZ,int PrintCopyCount,JZBillPrintFormatTypeEnum currentType)
        {
            // Logging happens only for a non-null list, but printing below still goes ahead when
            // the list is null.
            if (prestoreItemList != null)
            {
                // The order number and timestamp text is kept in the static field and reused at
                // the end of the log message.
                _S_Bills_Order_Ddno = "订单号：" + ddno + ",打印时间：" + QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(new DateTime?(DateTime.Now), true).ToString();
                StringBuilder sbName = new StringBuilder();
                sbName.Append("本次预结菜品：");
                foreach (var i in prestoreItemList)
                {
                    // Each item adds "name(number),", so items A/1 and B/2 give
                    // "本次预结菜品：A(1),B(2),".
                    sbName.Append(i.v_item_name + "(" + i.v_item_no + "),");
                }
                // Trim(',') strips the trailing comma, giving "…A(1),B(2)"; an empty list leaves
                // only the prefix.
                string foodName = sbName.ToString().Trim(',');
                string operatorText = "餐厅预结打印，订单号码：" + ddno + ",菜品名称：" + foodName + ",打印模板：";

                // The log text names the template type, followed by the printer name and the
                // order/time string.
                if(currentType == JZBillPrintFormatTypeEnum.TicketType1)
                {
                    operatorText = operatorText + "类型一：" + strPrintName + "张," + _S_Bills_Order_Ddno;
                }
                else
                {
                    operatorText = operatorText + "类型二：" + strPrintName + "张," + _S_Bills_Order_Ddno;
                }

                // Records the pre-settlement print in the system log under the given operation
                // code.
                ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("B8040003,预结菜品打印", operatorText, 0);
            }

           


            // The printer name is stored in the static field before the receipt model is built.
            _S_Print_Name = strPrintName;
            // If no model is produced, the method returns with nothing printed, even though the
            // log entry has already been written.
            BillsReceiptModel printModel = _printDataTableHelperInst(ddno, prestoreItemList, isXFRZ);


            if (printModel == null)
            {
                return;
            }

            // Create a FixedDocument
            FixedDocument xpsFixedDocument = new FixedDocument();
            System.Windows.Controls.DocumentViewer viewer = new System.Windows.Controls.DocumentViewer();
            System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();

            // The width and the 5000 height are set the same way on the page size, the viewer and
            // the print ticket, so layout and printed media agree; type two uses the wider value.
            if (currentType == JZBillPrintFormatTypeEnum.TicketType1)
            {
                xpsFixedDocument.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686, 5000);
                viewer.Width = 219.21259842519686;
                viewer.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                xpsFixedDocument.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095, 5000);
                viewer.Width = 302.3622047244095;
                viewer.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(302.3622047244095, 5000);
            }


            // Fills the FixedDocument in place from the model, using the chosen format's layout.
            GenerateFixedDocFromFlowDocAndModel(ref xpsFixedDocument, currentType, printModel);


            viewer.Document = xpsFixedDocument;
            // Each copy is queued as its own Background-priority dispatcher call, so this method
            // returns before any printing happens.
            for (int i = 0; i < PrintCopyCount; i++)
            {
                // Every queued call passes the same PrintDialog and the same document paginator to
                // prtx.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new PrintDataTableDelegate(prtx), printDialog, viewer.Document.DocumentPaginator);
            }
        }

#endregion
    }
}

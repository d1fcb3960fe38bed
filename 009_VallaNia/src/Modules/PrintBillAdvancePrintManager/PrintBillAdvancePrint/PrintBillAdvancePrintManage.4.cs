/*
 * Builds a deferred action that prints a sales receipt only when the print settings allow it. The
 * closure captures the sale data and, when run, checks in order that printing is switched on, that
 * the AdvName setting is 1 and the "彩豆快速充值会员号" setting is non-empty, and that the copy count is
 * positive. It then chooses the paper type and hands everything to PrintSalesReceipt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using VallaNia.Common;
using VallaNia.Models.Model;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
    /// <summary>
    /// 打印管理类
    /// </summary>
    public partial class PrintBillAdvancePrintManage
    {
        private delegate void PrintDocumentDelegate(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// 按参数设置自动打印收银小票
        /// </summary>
        private static Action GetAutoPrintSalesReceiptAction(string qianhaoxxx, bool hasSaveToLocal,
            List<string> billOrderCodes, List<string> cashierSheetCodes, decimal totalAmount, bool isAdvance,
            mem_data memInfo, List<SellProductInfoModel> productsInfo)
        {
            // Settings are read each time the returned action runs, not when it is built, so later
            // setting changes take effect.
            return () =>
            {
                #region 是否开启程序打印

                int isOpenPrint = 0;
                string testIsOpenPrint =
                    PublicInfoManager.GetParamSettingValue(PrintBillAdvancePrintManage.IP,
                        PrintBillAdvancePrintManage.SettingSection);
                if (testIsOpenPrint != null)
                {
                    // A missing or non-numeric value leaves isOpenPrint at 0, because TryParse
                    // writes 0 on failure, so nothing prints.
                    int.TryParse(testIsOpenPrint, out isOpenPrint);
                }

                if (isOpenPrint != 1)
                {
                    return;
                }

                string advName =
                    PublicInfoManager.GetParamSettingValue(PrintBillAdvancePrintManage.AdvName,
                        PrintBillAdvancePrintManage.SettingSection);
                if (advName == null)
                {
                    // An absent AdvName setting ends the action before any conversion is
                    // attempted.
                    return;
                }

                int isAdvName = GarviTro.Common.DataExtensions.ConvertStringToInt(advName);
                string printFrom =
                    PublicInfoManager.GetParamSettingValue("彩豆快速充值会员号",
                        PrintBillAdvancePrintManage.SettingSection);
                // The "彩豆快速充值会员号" value is passed on as the second argument of PrintSalesReceipt,
                // so it must be non-empty.
                if (isAdvName != 1 || string.IsNullOrEmpty(printFrom))
                {
                    return;
                }

                #endregion

                #region 获取需要打印的小票数量

                int printNumber = 0;
                string testPrintNumber =
                    PublicInfoManager.GetParamSettingValue(PrintBillAdvancePrintManage.PrintNumber,
                        PrintBillAdvancePrintManage.SettingSection);
                if (testPrintNumber != null)
                {
                    int.TryParse(testPrintNumber, out printNumber);
                }

                // Zero, negative or unparsable counts print nothing; for example "2" gives two
                // copies.
                if (printNumber <= 0)
                {
                    return;
                }

                #endregion

                // Paper defaults to 58; only a value parsing to exactly 1 under "彩豆商品自动带出" selects
                // 80.
                EnumManager.EPrintType printType = EnumManager.EPrintType.Report_58;
                string productAutomatic =
                    PublicInfoManager.GetParamSettingValue("彩豆商品自动带出",
                        PrintBillAdvancePrintManage.SettingSection);
                if (productAutomatic != null)
                {
                    int isPaper80 = 0;
                    int.TryParse(productAutomatic, out isPaper80);
                    if (isPaper80 == 1)
                    {
                        printType = EnumManager.EPrintType.Report_80;
                    }
                }

                PrintBillAdvancePrintManage.PrintSalesReceipt(qianhaoxxx, printFrom, hasSaveToLocal,
                    billOrderCodes, cashierSheetCodes, totalAmount, isAdvance, printNumber, printType,
                    memInfo, productsInfo);
            };
        }
    }
}

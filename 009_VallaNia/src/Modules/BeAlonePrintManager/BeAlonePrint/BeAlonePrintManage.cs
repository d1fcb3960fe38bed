/*
 * Prints order call-number receipts, on the condition that setting "347" is 1. PrintPrint picks
 * the printer name, copy count and paper width from one of two places. When setting "352" equals
 * "czqy_sell", they come from the per-area hand-type parameters reached through the order's room
 * or hand. Otherwise they come from the global settings "355", "385" and "386". starPrint then
 * logs the items, builds the receipt model and lays out a 58 mm or 80 mm FixedDocument. It queues
 * one PrintCall per copy on the WPF dispatcher. clientName and the static strCallNo are rewritten
 * on every print.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VallaNia.Common;
using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;
using QuaviNex.Log;
using QuaviNex.Common;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint
{
    /// <summary>
    /// 教学楼多点叫号打印通知
    /// </summary>
    public partial class BeAlonePrintManage
    {
        /// <summary>
        /// 工厂全局变量 用于记录唯一实例化  
        /// </summary>
        private static BeAlonePrintManage _instance;


        /// <summary>  
        /// 获取本工厂单实例
        /// </summary>  
        public static BeAlonePrintManage Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// 标签打印模块id
        /// </summary>
        private static string tempPrintManageID = "6491F3C7-9FB7-480A-ADE5-36635758DE29";

        /// <summary>
        /// Set to the printer name in starPrint just before the receipt model is built, so it holds
        /// the printer of the most recent print.
        /// </summary>
        private string clientName = null;
        /// <summary>
        /// Static, so every instance shares the latest call number and each print overwrites it.
        /// </summary>
        private static string strCallNo;
        private static string strShopName;


        /// <summary>
        /// 按参数设置打印订单叫号小票
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="prestoreItemList"></param>
        /// <param name="isXFRZ"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrintPrint(string ddno, List<bill_prestore_item> prestoreItemList, bool isXFRZ = false)
        {

            //app打印开关
            int isAppPrint = 0;
            // A null, non-numeric or other value leaves isAppPrint at 0, and then nothing is
            // printed at all.
            string strAppPrintOpen = PublicInfoManager.GetParamSettingValue("347", tempPrintManageID);
            if (strAppPrintOpen != null)
            {
                int.TryParse(strAppPrintOpen, out isAppPrint);
            }
            if (isAppPrint == 1)
            {
                string printNameApp = PublicInfoManager.GetParamSettingValue("352", tempPrintManageID);
                // Only this exact string selects the per-area configuration; any other value, null
                // included, falls through to the global settings below.
                if (printNameApp == "czqy_sell")
                {
                    var billOrder = BillsManager.Instance.GetBillOrderDataModel(ddno);
                    if (billOrder != null)
                    {
                        base_hand_type_parameter printInfoModel = null;
                        // A room takes precedence over a hand; a null nullable id compares false,
                        // so an order with neither ends with printInfoModel null and returns.
                        if (billOrder.i_room_pk > 0)
                        {
                            var roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(billOrder.i_room_pk.Value);
                            if (roomInfo != null)
                                printInfoModel = HandManager.Instance.GetMACHandTypeParameterModel(roomInfo.i_czqy_pk.Value, tempPrintManageID, 4);
                        }
                        else if (billOrder.i_hand_pk > 0)
                        {
                            var roomInfo = HandManager.Instance.GetHandModel(billOrder.i_hand_pk.Value);
                            if (roomInfo != null)
                                printInfoModel = HandManager.Instance.GetMACHandTypeParameterModel(roomInfo.i_room_area_pk, tempPrintManageID, 4);
                        }
                        if (printInfoModel == null)
                            return;
                        int printType = printInfoModel.i_printer_type.Value;
                        string printName = printInfoModel.v_printer_name;
                        // Only printer type 1 with a non-empty name prints; any other type ends
                        // the call silently.
                        if (printType == 1 && !string.IsNullOrEmpty(printName))
                        {
                            int printAmount = 0;
                            string printAmountStr = printInfoModel.i_printer_amount.Value.ToString();
                            if (printAmountStr != null)
                            {
                                int.TryParse(printAmountStr, out printAmount);
                            }
                            // The configured count is the number of copies; 0 or a negative count
                            // prints nothing.
                            if (printAmount > 0)
                            {
                                // Any page index other than 1 keeps the 58 mm layout, e.g. 0 or 2
                                // both give Report_58.
                                EPrintType reportType = EPrintType.Report_58;
                                string reportTypeStr = printInfoModel.i_printer_selsect_page.Value.ToString();
                                if (reportTypeStr != null)
                                {
                                    int selectPageIndex = 0;
                                    int.TryParse(reportTypeStr, out selectPageIndex);
                                    if (selectPageIndex == 1)
                                        reportType = EPrintType.Report_80;
                                }
                                starPrint(ddno, prestoreItemList, printName, isXFRZ, printAmount, reportType);
                            }
                        }
                    }
                }
                else
                {
                    //基础信息配置
                    int printType = 1;//默认打印机
                    // This branch has no per-area lookup, so every order uses the same globally
                    // configured printer.
                    string printName = PublicInfoManager.GetParamSettingValue("355", tempPrintManageID);//默认打印机名称

                    if (printType == 1 && !string.IsNullOrEmpty(printName))
                    {
                        int printAmount = 0;
                        string printAmountStr = PublicInfoManager.GetParamSettingValue("385", tempPrintManageID);
                        if (printAmountStr != null)
                        {
                            int.TryParse(printAmountStr, out printAmount);
                        }
                        if (printAmount > 0)
                        {
                            EPrintType reportType = EPrintType.Report_58;
                            string reportTypeStr = PublicInfoManager.GetParamSettingValue("386", tempPrintManageID);
                            if (reportTypeStr != null)
                            {
                                int selectPageIndex = 0;
                                int.TryParse(reportTypeStr, out selectPageIndex);
                                if (selectPageIndex == 1)
                                    reportType = EPrintType.Report_80;
                            }
                            // Same copy-count and paper rules as the per-area branch, but read
                            // from settings "385" and "386".
                            starPrint(ddno, prestoreItemList, printName, isXFRZ, printAmount, reportType);
                        }
                    }
                }

            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void starPrint(string ddno, List<bill_prestore_item> prestoreItemList, string printerName, bool isXFRZ, int printAmount, EPrintType reportType)
        {
            // The log entry is written only for a non-null list, but the receipt is still built
            // and printed when the list is null.
            if (prestoreItemList != null)
            {
                // The call number becomes "叫号_", then the order number, an underscore and the
                // current timestamp, so repeated prints of one order still get distinct values.
                strCallNo = "叫号_" + ddno + "_" + TimeStampHelper.CurrentTimeStamp(DateTime.Now, true).ToString();
                StringBuilder tempstrBuilder = new StringBuilder();
                tempstrBuilder.Append("成功菜品：");
                foreach (var tempEntity in prestoreItemList)
                {
                    // Each item contributes its name and its v_item_no under the 价格 label, each
                    // followed by a comma.
                    tempstrBuilder.Append($"{tempEntity.v_item_name},价格{tempEntity.v_item_no},");
                }
                // Trim removes the trailing comma left by the last item.
                var tempLogStr = tempstrBuilder.ToString().Trim(',');

                var tempBjmsg = $"订单号：{ddno},{tempLogStr},";
                // The paper width, printer name and call number are appended so the log records
                // where and how the receipt went.
                tempBjmsg += reportType == EPrintType.Report_58 ? $"58mm型,打印机：{printerName}," + strCallNo : $"80mm型,打印机：{printerName}," + strCallNo;
                SystemLogger.InsertLoggerToSystem("教学楼点餐打印", tempBjmsg, 0);
            }

            clientName = printerName;
            BillsReceiptModel entity = CreateBillPrintRecordMention(ddno, prestoreItemList, isXFRZ);
            // No receipt model means no document is created and no print job is queued.
            if (entity == null)
                return;

            var _FixedDoc = new FixedDocument();
            var _DocViewer = new DocumentViewer();
            PrintDialog pd = new PrintDialog();
            //设置打印纸张大小
            if (reportType == EPrintType.Report_58)
            {
                // 96/25.4 converts millimetres to WPF units of 1/96 inch, so 58 mm ≈ 219.2 units
                // wide; the 5000-unit height (≈1323 mm) leaves room for a long receipt.
                _FixedDoc.DocumentPaginator.PageSize = new Size(58 * (96 / 25.4), 5000);//58mm
                _DocViewer.Width = 58 * (96 / 25.4);
                _DocViewer.Height = 5000;
                pd.PrintTicket.PageMediaSize = new PageMediaSize(58 * (96 / 25.4), 5000);
            }
            else
            {
                // 80 mm ≈ 302.4 units wide; the page, the viewer and the print ticket must all use
                // the same size, or the layout and the printed media differ.
                _FixedDoc.DocumentPaginator.PageSize = new Size(80 * (96 / 25.4), 5000);//80mm
                _DocViewer.Width = 80 * (96 / 25.4);
                _DocViewer.Height = 5000;
                pd.PrintTicket.PageMediaSize = new PageMediaSize(80 * (96 / 25.4), 5000);
            }

            // Fills the already sized document with the receipt content; the page size has to be
            // set before this call.
            printDoc(ref _FixedDoc, reportType, entity);
            _DocViewer.Document = _FixedDoc;

            LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), $"加入打印任务");
            // BeginInvoke only queues the work, so this method returns before anything prints;
            // every copy shares the same PrintDialog and paginator, passed to PrintCall as an
            // object and a one-element array.
            for (int i = 0; i < printAmount; i++)
            {
                //加入叫号打印任务
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                                                    new Action<object, object[]>(PrintCall),
                                                                    pd,
                                                                    (object)new object[1] { _DocViewer.Document.DocumentPaginator });
            }
        }
    }
}

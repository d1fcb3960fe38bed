/*
 * Prints per-goods-type receipts for an order, for normal and for return lines, to printers set up
 * per room area. Each public method gets merged bill models, finds the order's room area through
 * its room record or else its hand record, then reads the print setting for each goods type in
 * that area. Items whose setting is enabled, names a printer and asks for a positive count go to a
 * private executor. The executor lays out one fixed document, with a width picked by print type,
 * and sends it the requested number of times through PrintOnDispatcher on the application
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using System.Windows;
using System.Drawing.Printing;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Models.Model;
using ElmeVia.Models;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.PrintManagerHelper
{
    /// <summary>
    /// 类型单项打印业务
    /// </summary>
    public partial class PrintItemManager
    {
        /// <summary>
        /// 按订单打印类型单
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="prestoreItemList"></param>
        public void GoodTypePrint(string ddno, List<bill_prestore_item> prestoreItemList, bool isXFRZ = false)
        {
            //获得类型单
            List<BillsReceiptModel> merges = GetGoodTypeBillsList(ddno, prestoreItemList, isXFRZ);
            // With nothing to print, the method returns before any order, room or hand lookup.
            if (merges == null || merges.Count == 0)
            {
                return;
            }

            // The order record is used only for its room and hand keys, which lead to the room
            // area that selects the print settings.
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(ddno);
            if (order == null)
            {
                return;
            }

            // A missing room or hand key leaves that record null, and only one of the records has
            // to exist.
            base_room_Info room = order.i_room_pk.HasValue ? RoomInfoManager.Instance.GetRoomInfoModel(order.i_room_pk.Value) : null;
            base_hand_info hand = order.i_hand_pk.HasValue ? HandManager.Instance.GetHandModel(order.i_hand_pk.Value) : null;
            if (room == null && hand == null)
            {
                return;
            }

            base_room_area roomArea = null;
            // When both records exist the room is used. If the room's area is missing the method
            // returns and does not try the hand's area.
            if (room != null)
            {
                roomArea = RoomInfoManager.Instance.GetRoomAreaModel(room.i_czqy_pk.Value);
                if (roomArea == null)
                {
                    return;
                }
            }
            else
            {
                // Without a room, the area key comes straight from the hand record's
                // i_room_area_pk.
                roomArea = RoomInfoManager.Instance.GetRoomAreaModel(hand.i_room_area_pk);
                if (roomArea == null)
                {
                    return;
                }
            }

            // Each merged model is handled on its own, so one order can reach several printers. A
            // type with no goods record or no print setting is skipped and the loop goes on.
            foreach (var item in merges)
            {
                base_goods_type goodType = GoodsManagement.Instance.GetGoodsTypeModel(item.goodTypeNo);
                if (goodType != null)
                {
                    // The setting is keyed by the pair of room area and goods type, so the same
                    // goods type can print differently in different areas.
                    base_good_type_print goodPrintSetModel = GoodTypePrintManagement.Instance.GetGoodTypePrint(roomArea.pk, goodType.pk);
                    if (goodPrintSetModel != null)
                    {
                        // Only the value 1 enables printing; any other value skips this item.
                        int isPrint = goodPrintSetModel.i_is_print.Value;
                        if (isPrint == 1)
                        {
                            string printName = goodPrintSetModel.v_print_name;
                            if (!string.IsNullOrEmpty(printName))
                            {
                                // A count of zero or less skips the item, so a setting that is
                                // enabled but has a zero count prints nothing.
                                int printNum = goodPrintSetModel.i_print_num.Value;
                                if (printNum > 0)
                                {
                                    // Spot is the default and only i_print_type 1 selects
                                    // Automatic. For example, 0 and 2 both print as Spot.
                                    PrintType printType = PrintType.Spot;
                                    int tempType = goodPrintSetModel.i_print_type.Value;
                                    if (tempType == 1)
                                    {
                                        printType = PrintType.Automatic;
                                    }
                                    ExcutePrint(ddno, printName, printNum, printType, item);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 按订单打印退货类型单
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="prestoreList"></param>
        public static void GoodTypeReturnPrint(string ddno, List<bill_prestore_item> prestoreList)
        {
            //获得退货类型单
            List<BillsReceiptModel> merges = GetGoodTypeReturnBillsList(ddno, prestoreList);
            // Follows GoodTypePrint step for step with early continues in place of nesting, but
            // uses the return bill list and ExcuteReturnPrint.
            if (merges == null || merges.Count == 0)
            {
                return;
            }

            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(ddno);
            if (order == null)
            {
                return;
            }

            base_room_Info room = order.i_room_pk.HasValue ? RoomInfoManager.Instance.GetRoomInfoModel(order.i_room_pk.Value) : null;
            base_hand_info hand = order.i_hand_pk.HasValue ? HandManager.Instance.GetHandModel(order.i_hand_pk.Value) : null;
            if (room == null && hand == null)
            {
                return;
            }

            base_room_area roomArea = null;
            if (room != null)
            {
                // The room's area key comes from i_czqy_pk, while the hand path uses
                // i_room_area_pk.
                roomArea = RoomInfoManager.Instance.GetRoomAreaModel(room.i_czqy_pk.Value);
                if (roomArea == null)
                {
                    return;
                }
            }
            else
            {
                roomArea = RoomInfoManager.Instance.GetRoomAreaModel(hand.i_room_area_pk);
                if (roomArea == null)
                {
                    return;
                }
            }

            foreach (var item in merges)
            {
                base_goods_type goodType = GoodsManagement.Instance.GetGoodsTypeModel(item.goodTypeNo);
                if (goodType == null)
                {
                    continue;
                }

                base_good_type_print goodPrintSetModel = GoodTypePrintManagement.Instance.GetGoodTypePrint(roomArea.pk, goodType.pk);
                if (goodPrintSetModel == null || goodPrintSetModel.i_is_print.Value != 1)
                {
                    continue;
                }

                string printName = goodPrintSetModel.v_print_name;
                if (string.IsNullOrEmpty(printName))
                {
                    continue;
                }

                int printNum = goodPrintSetModel.i_print_num.Value;
                if (printNum > 0)
                {
                    // Same mapping as the normal path: 1 gives Automatic, any other value gives
                    // Spot.
                    PrintType printType = goodPrintSetModel.i_print_type.Value == 1 ? PrintType.Automatic : PrintType.Spot;
                    ExcuteReturnPrint(ddno, printName, printNum, printType, item);
                }
            }
        }

        /// <summary>
        /// 执行退货打印任务
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="printName"></param>
        /// <param name="num"></param>
        /// <param name="printType"></param>
        private static void ExcuteReturnPrint(string ddno, string printName, int num, PrintType printType, BillsReceiptModel data)
        {
            if (data == null)
            {
                return;
            }

            FixedDocument document = new FixedDocument();
            DocumentViewer documentViewer = new DocumentViewer();
            System.Windows.Controls.PrintDialog dialog = new System.Windows.Controls.PrintDialog();

            // The width depends only on print type: Spot gets 219.21259842519686 and Automatic
            // gets 302.3622047244095. The same width and the 5000 height go to the paginator, the
            // viewer and the print ticket so that layout and media size agree.
            double pageWidth = printType == PrintType.Spot ? 219.21259842519686 : 302.3622047244095;
            document.DocumentPaginator.PageSize = new Size(pageWidth, 5000);
            documentViewer.Width = pageWidth;
            documentViewer.Height = 5000;
            dialog.PrintTicket.PageMediaSize = new PageMediaSize(pageWidth, 5000);

            // The final argument 1 is the only difference from ExcutePrint's layout call, which
            // passes 0. The document is filled in through the ref parameter.
            CreateReceiptDocument(ref document, printType, data, 1);
            documentViewer.Document = document;

            // The document is built once and the same paginator and dialog are reused for every
            // copy. A num of 3 gives three separate PrintDocument calls.
            int count = 0;
            while (count < num)
            {
                // This Invoke overload passes the dialog as the first argument and the array items
                // as the second and third, which matches PrintOnDispatcher's three object
                // parameters in order.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action<object, object, object>(PrintOnDispatcher), dialog, new object[] { documentViewer.Document.DocumentPaginator, printName });
                count++;
            }
        }

        /// <summary>
        /// 执行打印任务
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="printName"></param>
        /// <param name="num"></param>
        /// <param name="printType"></param>
        private void ExcutePrint(string ddno, string printName, int num, PrintType printType, BillsReceiptModel data)
        {
            if (data == null)
            {
                return;
            }

            FixedDocument document = new FixedDocument();
            DocumentViewer documentViewer = new DocumentViewer();
            System.Windows.Controls.PrintDialog dialog = new System.Windows.Controls.PrintDialog();

            // These are the same widths, height and settings as in the return path, chosen here
            // with an if/else.
            if (printType == PrintType.Spot)
            {
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                documentViewer.Width = 219.21259842519686;
                documentViewer.Height = 5000;
                dialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                document.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                documentViewer.Width = 302.3622047244095;
                documentViewer.Height = 5000;
                dialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }

            // Passes 0 as the last argument, where the return path passes 1.
            CreateReceiptDocument(ref document, printType, data, 0);
            documentViewer.Document = document;

            // A num of zero or less skips the loop, so nothing is printed even though the document
            // was built.
            for (int count = 0; count < num; count++)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action<object, object, object>(PrintOnDispatcher), dialog, new object[] { documentViewer.Document.DocumentPaginator, printName });
            }
        }

        /// <summary>
        /// 在界面线程上打印到指定打印机
        /// </summary>
        /// <param name="currentDialog"></param>
        /// <param name="paginator"></param>
        /// <param name="printName"></param>
        private static void PrintOnDispatcher(object currentDialog, object paginator, object printName)
        {
            // The arguments arrive as objects through the dispatcher delegate and are cast back to
            // the types the two executors pass.
            System.Windows.Controls.PrintDialog dialog = (System.Windows.Controls.PrintDialog)currentDialog;
            DocumentPaginator documentPaginator = (DocumentPaginator)paginator;
            // If the printer name yields no queue, the call ends without an error, so that copy is
            // dropped.
            PrintQueue printQueue = (PrintQueue)GetPrintQueue(printName);
            if (printQueue == null)
            {
                return;
            }

            // The queue is set before printing so the job goes to the named printer and not to the
            // dialog's default queue.
            dialog.PrintQueue = printQueue;
            // The print call is queued again on the application dispatcher and sends the paginator
            // with an empty job description.
            Application.Current.Dispatcher.Invoke(new Action(() => dialog.PrintDocument(documentPaginator, string.Empty)), new object[0]);
        }
    }
}

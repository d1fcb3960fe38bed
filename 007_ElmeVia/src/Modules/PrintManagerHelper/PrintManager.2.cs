/*
 * Prints a timed-billing consumption receipt for one bill number on the printer configured for
 * that ticket type. It first loads the bill and finds the printer, and a missing bill or printer
 * ends the call silently. A single static printer object is shared by all calls. Each call sets
 * the device and copy count, clears the object, appends header, boxed bill details, distinct item
 * names, an optional QR code and a footer, then starts printing. The clear must come before any
 * text is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Documents;
using System.Windows.Controls;



using GarviTro.Common;
using QuaviNex.Common;

namespace ElmeVia.Modules.PrintManagerHelper
{
    /// <summary>
    /// 打印管理
    /// </summary>
    public class PrintManager
    {
        /// <summary>
        /// One instance is reused by every call, so the content from the last print stays in it
        /// until the next clear.
        /// </summary>
        private static VallaNia.ZenrarenScPrinte tzxprintmodel = new VallaNia.ZenrarenScPrinte();

        /// <summary>
        /// 计时计费消费打印
        /// </summary>
        /// <param name="billsNo"></param>
        public static void MeteringConsumptionPrint(string billsNo)
        {
            // A bill number with no order returns before any printer work.
            var billsInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(billsNo);

            if (billsInfo == null)
                return;

            System.Printing.PrintQueue printerDevice = GarviTro.BLL.PrinterManagement.PrintDeviceManager.Instance.GetPrintDeviceByPrintType(
                (int)GarviTro.BLL.PrinterManagement.PrintDeviceManager.PrintSettingType.Checkout,
                (int)GarviTro.BLL.PrinterManagement.PrintDeviceManager.PrintTicketType.billingConsumptionPrintReceipt);

            if (printerDevice == null)
                return;

            //打印机设备
            tzxprintmodel.Printer_device = printerDevice.FullName;
            //多联
            tzxprintmodel.Print_num = 1;
            //初始化打印机参数
            tzxprintmodel.ZenrarenPrintClear();

            //编辑打印机内容
            tzxprintmodel.ZenrarenPrintAddTextEx("ZENRAREN-8888");

            tzxprintmodel.ZenrarenPrintAddTextJustificationCenter();
            //单号
            tzxprintmodel.ZenrarenPrintAddTextEx(string.Format("订单号:{0} ", billsInfo.v_no));
            //日期
            tzxprintmodel.Print_title = "消费清单";
            // The header line shows the bill's start time, formatted by ChineseTime.
            tzxprintmodel.ZenrarenPrintAddTextEx(string.Format("计时计费消费清单 {0} ", QuaviNex.Common.TimeHelper.ChineseTime(billsInfo.t_start_time)));

            tzxprintmodel.ZenrarenPrintAddTextJustificationLeft();

            // Item names are de-duplicated, so a repeated item prints once, with no quantity or
            // price.
            List<string> consumptionListPrint = (from a in ElmeVia.Modules.CheckoutManager.OrderBillManager.GetGoodsItemInfo(billsNo,true)
                                                 select a.v_goods_name).Distinct().ToList();

            // Pads to 20 plus the difference between character count and GetStringWidth. If a
            // 3-character name reports a width of 6, the target length is 17, so 14 spaces are
            // added.
            string roomName = billsInfo.v_room_name.PadRight(20 + (billsInfo.v_room_name.Length - VallaNia.CommonHelper.Commhelper.GetStringWidth(billsInfo.v_room_name)), ' ');

            tzxprintmodel.ZenrarenPrintAddTextEx("╭───────────────────────────────╮");
            // The settlement price comes from the bill's checkout record, not from the order.
            tzxprintmodel.ZenrarenPrintAddTextEx(string.Format("│包间名:{0} 结算价: ￥{1} │", roomName,
                GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillCheckoutInfoModel(billsNo).n_bill_actual_amount.ZENRARENToMoneyDisplay()));
            tzxprintmodel.ZenrarenPrintAddTextEx(string.Format("│开房时间:{0}            │", billsInfo.t_open_room_time.ToString(GarviTro.CommonDbOperationManager.ConstCustomParameters.dateTimePatternGF)));
            tzxprintmodel.ZenrarenPrintAddTextEx(string.Format("│结算时间:{0}            │", billsInfo.t_pay_time.ToString(GarviTro.CommonDbOperationManager.ConstCustomParameters.dateTimePatternGF)));
            tzxprintmodel.ZenrarenPrintAddTextEx(string.Format("│时长会员:{0}           │", billsInfo.v_member_no));
            tzxprintmodel.ZenrarenPrintAddTextEx("├───────────────────────────────┤");
            foreach (var item in consumptionListPrint)
            {
                tzxprintmodel.ZenrarenPrintAddTextEx(string.Format("│{0}│", item.PadRight(20 + (item.Length - VallaNia.CommonHelper.Commhelper.GetStringWidth(item)), ' ')));
            }
            tzxprintmodel.ZenrarenPrintAddTextEx("│                               │");
            tzxprintmodel.ZenrarenPrintAddTextEx("╰───────────────────────────────╯");

            //二维码对接
            string codeinfo;
            /*默认收费二维码*/
            if (GarviTro.BLL.BaseSetting.PrintTicketSettingManager.Instance.GetPrintTicketSettingKeyValue(
                (int)PrintTicketSettingManager.SettingType.print_Ticket_Setting,
                (int)PrintTicketSettingManager.EvaluationType.maset_up_qrcode) == "1")
            {
                codeinfo = PrintTicketSettingManager.Instance.GetPrintTicketSettingKeyValue(
                  (int)PrintTicketSettingManager.SettingType.print_Ticket_Setting,
                  (int)PrintTicketSettingManager.EvaluationType.qr_code);
            }
            else
            {
                codeinfo = PrintTicketSettingManager.Instance.GetPrintTicketSettingKeyValue(
               (int)PrintTicketSettingManager.SettingType.print_Ticket_Setting,
               (int)PrintTicketSettingManager.EvaluationType.check_qrcode);
            }

            // The QR block is printed whenever the chosen setting is anything other than "1",
            // including empty.
            if (codeinfo != "1")
            {
                tzxprintmodel.ZenrarenPrintAddTextJustificationCenter();

                // The QR code encodes the bill number.
                tzxprintmodel.ZenrarenPrintAddEWM(3, 150, billsInfo.v_no);
                tzxprintmodel.ZenrarenPrintAddTextEx("\r\n");
                //生成url
                tzxprintmodel.ZenrarenPrintAddTextEx(string.Format("{0}{1}", System.AppDomain.CurrentDomain.BaseDirectory, "image\\code\\qrcode.png"));
            }

            tzxprintmodel.ZenrarenPrintAddTextJustificationCenter();
            tzxprintmodel.ZenrarenPrintAddTextEx("\r\n");
            tzxprintmodel.ZenrarenPrintAddTextEx("Powered By 示例软件");
            tzxprintmodel.ZenrarenPrintAddTextEx("消费清单");

            // The trailing blank lines add paper feed after the footer.
            tzxprintmodel.ZenrarenPrintAddTextEx("\r\n");
            tzxprintmodel.ZenrarenPrintAddTextEx("\r\n");
            tzxprintmodel.ZenrarenPrintAddTextEx("\r\n");
            tzxprintmodel.ZenrarenPrintAddTextEx("\r\n");

            //打印机开始打印小票
            tzxprintmodel.ZenrarenPrintStartPrint(0);
        }
    }
}

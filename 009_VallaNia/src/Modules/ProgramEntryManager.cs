/*
 * Routes one receipt print request to the print routine that matches its source type.
 * ProgramEntryPrint takes a PrintSourceType and a JSON string. It turns the string into that
 * source's parameter model with JsonHelper.FromJson, and when the result is not null it passes the
 * model's fields to the matching print manager. Most managers are reached through a static
 * Instance, the rest through static methods. Only the checkout case is queued on the WPF
 * dispatcher; every other case prints on the caller's thread before the method returns. Source
 * types with no case are dropped without any error.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GarviTro;
using VallaNia.Models.Model;
using QuaviNex.Common;
using VallaNia.Modules.AddClockPrintManager.AddClockPrint;
using VallaNia.Modules.BackItemPrintManager.BackItemPrint;
using VallaNia.Modules.BathCenterLineUpPrintManager.BathCenterLineUpPrintManage;
using VallaNia.Modules.BeAlonePrintManager.BeAlonePrint;
using VallaNia.Modules.BeOnTheSceneHandPrintManager.BeOnTheSceneHandPrint;
using VallaNia.Modules.BellSendClockPrintManager.BellClockNextPrint;
using VallaNia.Modules.BellSendClockPrintManager.BellGoodsPrint;
using VallaNia.Modules.BellSendClockPrintManager.BellSendClockPrint;
using VallaNia.Modules.BellSendClockPrintManager.BellUpClockPrint;
using VallaNia.Modules.CheckOutPrintManager.CheckOutPrint;
using VallaNia.Modules.EmployeeNextBellPrintManager.EmpNextBellPrint;
using VallaNia.Modules.EmployeeUpClockPrintManager.EmpUpClockPrint;
using VallaNia.Modules.FrontAllWorkBillsClockPrintManager.FrontAllWorkBillsClockPrint;
using VallaNia.Modules.GoodTypePrintManager.GoodTypePrint;
using VallaNia.Modules.MakeUpForPrintManager.MakeUpForPrint;
using VallaNia.Modules.MemBatchRechageManager.MemBatchRechagePrint;
using VallaNia.Modules.MemBatchRechageTimeManager.MemBatchRechageTimePrint;
using VallaNia.Modules.MemCardTransferPrintManager.MemCardTransferPrint;
using VallaNia.Modules.MemIntegralOperationPrintManager.MemIntegralOperationPrint;
using VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint;
using VallaNia.Modules.MemRechageTimePrintManager.MemRechageTimePrint;
using VallaNia.Modules.MemRechagePrintManager.MemRechagePrint;
using VallaNia.Modules.MemRefundPrintManager.MemRefundPrint;
using VallaNia.Modules.MeteringConsumptionPrintManager.MeteringConsumptionPrint;
using VallaNia.Modules.OpenTableDepositPrintManager.OpenTableDepositPrint;
using VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint;
using VallaNia.Modules.TakeHandNoPrintManager.TakeHandNoPrint;
using VallaNia.Modules.TicketInfoPrintManager.TicketInfoPrint;
using VallaNia.Modules.UpdateDepositPrintManager.UpdateDepositPrint;

namespace VallaNia.Modules
{
    /// <summary>
    /// 入口管理
    /// </summary>
    public class ProgramEntryManager
    {
        /// <summary>
        /// 小票打印方法
        /// </summary>
        /// <param name="printSourceType"></param>
        /// <param name="data"></param>
        public static void ProgramEntryPrint(EnumManager.PrintSourceType printSourceType, string data)
        {
            //打印来源分类判定
            switch (printSourceType)
            {
                //结账打印(账单打印)
                case EnumManager.PrintSourceType.CheckOutPrint:
                    // The checkout payload carries the bill model and six settings: money bill,
                    // print source, cash drawer opening, batch, reprint and checkout print. All
                    // seven are passed to PrintBillCheckInfo unchanged and in that order.
                    var checkOutRequestParameter = JsonHelper.FromJson<CheckOutRequestParameter>(data);
                    // When FromJson returns null, nothing is queued or printed and the caller gets
                    // no signal. Every case below that deserializes follows the same skip-on-null
                    // rule.
                    if (checkOutRequestParameter != null)
                    {
                        // The lambda captures the deserialized parameter so the print can run
                        // later on the dispatcher thread, after this method has already returned.
                        Action action = () =>
                        {
                            CheckOutPrintManage.PrintBillCheckInfo(checkOutRequestParameter.billCheckPrintModel, checkOutRequestParameter.isMoneyBill, checkOutRequestParameter.checkOutPrintSource, checkOutRequestParameter.openMoneyBox, checkOutRequestParameter.batch, checkOutRequestParameter.isReprint, checkOutRequestParameter.isCheckOutPrint);
                        };

                        // BeginInvoke only queues the action at Normal priority, so the checkout
                        // receipt prints after ProgramEntryPrint returns. Any exception from
                        // PrintBillCheckInfo is raised on the dispatcher's thread, not to this
                        // method's caller. A running WPF Application is required, because
                        // Application.Current is dereferenced directly.
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, action);
                    }
                    // C# does not allow falling through to the next case, so every section ends in
                    // break.
                    break;
                //会员充值(开卡、充值、换卡) 
                case EnumManager.PrintSourceType.MemberRechage:
                    // All case sections share one local scope inside the switch block, which is
                    // why each local has its own name (jsonmodel1, jsonmodel2 and so on). The type
                    // is fully qualified here, and its four fields go to PrintPayment in the order
                    // listed.
                    MemRechagePrintManager.MemRechagePrint.MemRechageParam jsonmodel1 = JsonHelper.FromJson<MemRechagePrintManager.MemRechagePrint.MemRechageParam>(data);
                    if (jsonmodel1 != null)
                    {
                        // PrintPayment is a static call that runs synchronously on the caller's
                        // thread, unlike the checkout case.
                        MemberPrintManager.PrintPayment(jsonmodel1.czjlModel, jsonmodel1.currentMemberModel, jsonmodel1.cMemQiankuanMoney, jsonmodel1.isPatchwork);
                    }
                    break;
                //会员时间充值
                case EnumManager.PrintSourceType.MemberRechageTime:
                    // RechargeTimeModel is also the payload type for batch time recharge and for
                    // metered consumption. The enum value alone decides which of those three
                    // managers receives it.
                    RechargeTimeModel jsonmodel2 = JsonHelper.FromJson<RechargeTimeModel>(data);
                    if (jsonmodel2 != null)
                    {
                        // This manager is reached through its Instance member, whereas the batch
                        // time recharge below uses a static method on the same model type.
                        MemberPrintTimeManager.Instance.PrintPayment(jsonmodel2);
                    }
                    break;
                //会员按疗程充值
                case EnumManager.PrintSourceType.MemberRechagePackage:
                    // The package recharge payload is passed whole, as the PackageModel itself,
                    // rather than being split into fields.
                    PackageModel jsonmodel3 = JsonHelper.FromJson<PackageModel>(data);
                    if (jsonmodel3 != null)
                    {
                        MemberRechargePackageManager.Instance.PrintPayment(jsonmodel3);
                    }
                    break;
                //会员批量时间充值
                case EnumManager.PrintSourceType.MemberBatchRechageTime:
                    // The same JSON shape as the time recharge case goes to
                    // MemberBatchRechageTimePrintManager instead.
                    RechargeTimeModel jsonmodel4 = JsonHelper.FromJson<RechargeTimeModel>(data);
                    if (jsonmodel4 != null)
                    {
                        MemberBatchRechageTimePrintManager.PrintPayment(jsonmodel4);
                    }
                    break;
                //会员批量充值
                case EnumManager.PrintSourceType.MemberBatchRechage:
                    // The batch recharge parameter object is passed whole rather than being
                    // unpacked.
                    MemBatchRechageParam jsonmodel5 = JsonHelper.FromJson<MemBatchRechageParam>(data);
                    if (jsonmodel5 != null)
                    {
                        MemberBatchRechagePrintManager.PrintPayment(jsonmodel5);
                    }
                    break;
                //会员积分操作
                case EnumManager.PrintSourceType.MemberIntegralOperation:
                    // Two fields of the parameter, jfModel and m_modelMemberInfo, are passed on as
                    // separate arguments.
                    MemberIntegralOperationParam jsonmodel6 = JsonHelper.FromJson<MemberIntegralOperationParam>(data);
                    if (jsonmodel6 != null)
                    {
                        MemberIntegralOperationPrintManager.PrintIntegralOperation(jsonmodel6.jfModel, jsonmodel6.m_modelMemberInfo);
                    }
                    break;
                //单项打印
                case EnumManager.PrintSourceType.BeAlonePrint:
                    // BeAlonePrintParam and GoodTypePrintParam have the same three fields (ddno,
                    // prestoreItemList, isXFRZ) but are separate types. A payload reaches a
                    // manager only through the enum value, not through its shape.
                    BeAlonePrintParam jsonmodel7 = JsonHelper.FromJson<BeAlonePrintParam>(data);
                    if (jsonmodel7 != null)
                    {
                        BeAlonePrintManage.Instance.PrintPrint(jsonmodel7.ddno, jsonmodel7.prestoreItemList, jsonmodel7.isXFRZ);
                    }
                    break;
                //出品单打印
                case EnumManager.PrintSourceType.GoodTypePrint:
                    // Only the model type and the target manager differ from the single-item case
                    // above.
                    GoodTypePrintParam jsonmodel8 = JsonHelper.FromJson<GoodTypePrintParam>(data);
                    if (jsonmodel8 != null)
                    {
                        GoodTypePrintManage.Instance.GoodTypePrint(jsonmodel8.ddno, jsonmodel8.prestoreItemList, jsonmodel8.isXFRZ);
                    }
                    break;
                //员工上钟
                case EnumManager.PrintSourceType.FrontUpClockPrint:
                    // Both flags in this payload, isReprint and isOrderPrint, are passed straight
                    // to FrontUpClockPrint.
                    FrontUpClockPrintParam jsonmodel9 = JsonHelper.FromJson<FrontUpClockPrintParam>(data);
                    if (jsonmodel9 != null)
                    {
                        EmpUpClockPrintManage.Instance.FrontUpClockPrint(jsonmodel9.ddNo, jsonmodel9.prestoreList, jsonmodel9.isReprint, jsonmodel9.isOrderPrint);
                    }
                    break;
                //员工下钟
                case EnumManager.PrintSourceType.FrontNetBellPrint:
                    // Six fields, including staff data, company info, a status value and the
                    // service item, are passed in the order NextBellPrint expects.
                    FrontNetBellPrintParam jsonmodel10 = JsonHelper.FromJson<FrontNetBellPrintParam>(data);
                    if (jsonmodel10 != null)
                    {
                        EmpNextBellPrintManage.Instance.NextBellPrint(jsonmodel10.prestoreModel, jsonmodel10.staffData, jsonmodel10.ComplanyInfo, jsonmodel10.status, jsonmodel10.isReprint, jsonmodel10.serverItem);
                    }
                    break;
                //加钟
                case EnumManager.PrintSourceType.AddClockPrint:
                    // AddClockPrint is static and takes just the prestore item model and the
                    // reprint flag.
                    AddClockPrintParam jsonmodel11 = JsonHelper.FromJson<AddClockPrintParam>(data);
                    if (jsonmodel11 != null)
                    {
                        AddClockPrintManage.AddClockPrint(jsonmodel11.prestoreItemModel, jsonmodel11.isReprint);
                    }
                    break;
                //预打账单
                case EnumManager.PrintSourceType.PrePrintBill:
                    // The type is fully qualified. Its eight fields go to PrintBillAdvance in
                    // order, covering bill number, hand group, member model, discounts total,
                    // checkout flag and the product list.
                    VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint.PrePrintBillParam jsonmodel12 = JsonHelper.FromJson<VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint.PrePrintBillParam>(data);
                    if (jsonmodel12 != null)
                    {
                        PrintBillAdvancePrintManage.PrintBillAdvance(jsonmodel12.billNo, jsonmodel12.isMoneyHandBill, jsonmodel12.handGroupNo, jsonmodel12.memModel, jsonmodel12.handNos, jsonmodel12.DiscountsTotal, jsonmodel12.IsCheckOut, jsonmodel12.sellProductInfoList);
                    }
                    break;
                //后台退项
                case EnumManager.PrintSourceType.BackItemPrint:
                    // This payload is a bare JSON array of bill_prestore_item with no wrapper
                    // object. An empty array still deserializes to a non-null list and is passed
                    // on.
                    List<bill_prestore_item> jsonmodel13 = JsonHelper.FromJson<List<bill_prestore_item>>(data);
                    if (jsonmodel13 != null)
                    {
                        VallaNia.Modules.BackItemPrintManager.BackItemPrint.BackItemPrintManage.BackItemPrint(jsonmodel13);
                    }
                    break;
                //开单押金打印
                case EnumManager.PrintSourceType.OpenTableDepositPrint:
                    // Here the local variable has the same name as its type; after this line, the
                    // name refers to the local throughout this section.
                    var OpenTableDepositPrintParam = JsonHelper.FromJson<OpenTableDepositPrintParam>(data);
                    if (OpenTableDepositPrintParam != null)
                    {
                        // Five fields are passed: room model, shop, input value, selected index
                        // and hand number.
                        OpenTableDepositPrintManage
                            .Instance
                            .OpenDepositPrint(OpenTableDepositPrintParam.m_roomModel, OpenTableDepositPrintParam.shop, OpenTableDepositPrintParam.inputValue,
                            OpenTableDepositPrintParam.selectedIndex, OpenTableDepositPrintParam.handNo);
                    }
                    break;
                //技师押金打印
                case EnumManager.PrintSourceType.SendHandDepositPrint:
                    // The same same-name local pattern as the table deposit case, with the
                    // CashierWayPK field passed last.
                    var SendHandDepositPrintParam = JsonHelper.FromJson<SendHandDepositPrintParam>(data);
                    if (SendHandDepositPrintParam != null)
                    {
                        SendHandDepositPrintManage
                            .Instance
                            .SendHandDepositPrint(SendHandDepositPrintParam.handModel, SendHandDepositPrintParam.money, SendHandDepositPrintParam.ComplanyInfo,
                            SendHandDepositPrintParam.CashierWayPK);
                    }
                    break;
                //电话派钟
                case EnumManager.PrintSourceType.BellSendClockTelegraphPrint:
                    // This payload gives SendClockTelegraphPrint a list of prestore items, an
                    // employee status and a room model.
                    BellSendClockTelegraphPrintParam jsonmodel14 = JsonHelper.FromJson<BellSendClockTelegraphPrintParam>(data);
                    if (jsonmodel14 != null)
                    {
                        BellSendClockTelegraphPrintManager.Instance.SendClockTelegraphPrint(jsonmodel14.prestoreItemModelList, jsonmodel14.empStatus, jsonmodel14.roomModel);
                    }
                    break;
                //电话通知上钟
                case EnumManager.PrintSourceType.BellUpClockPrint:
                    // Bell-notified clock start carries an order number, prestore list, room model
                    // and hand model.
                    BellUpClockPrintParam jsonmodel15 = JsonHelper.FromJson<BellUpClockPrintParam>(data);
                    if (jsonmodel15 != null)
                    {
                        BellUpClockPrintManage.Instance.UpClockPrint(jsonmodel15.ddNo, jsonmodel15.prestoreList, jsonmodel15.roomModel, jsonmodel15.handModel);
                    }
                    break;
                //电话通知下钟
                case EnumManager.PrintSourceType.BellClockNextPrint:
                    // Clock end takes its arguments in the order room, employee, prestore item.
                    BellClockNextPrintParam jsonmodel16 = JsonHelper.FromJson<BellClockNextPrintParam>(data);
                    if (jsonmodel16 != null)
                    {
                        BellClockNextPrintManager.Instance.ClockNextPrint(jsonmodel16.roomModel, jsonmodel16.empModel, jsonmodel16.prestoreModel);
                    }
                    break;
                //电话通知出品
                case EnumManager.PrintSourceType.BellGoodsPrint:
                    // The bell goods payload's room model and prestore list are passed to
                    // GoodsPrintSetting.
                    BellGoodsPrintParam jsonmodel17 = JsonHelper.FromJson<BellGoodsPrintParam>(data);
                    if (jsonmodel17 != null)
                    {
                        BellGoodsPrintManager.Instance.GoodsPrintSetting(jsonmodel17.roomModel, jsonmodel17.PrestoreList);

                    }
                    break;
                //按指定时间段打印技师钟数
                case EnumManager.PrintSourceType.FrontAllWorkBillsClockPrint:
                    // The start and end times of the period are passed as-is; no check here that
                    // start precedes end.
                    FrontAllWorkBillsClockPrintParam jsonmodel118 = JsonHelper.FromJson<FrontAllWorkBillsClockPrintParam>(data);
                    if (jsonmodel118 != null)
                    {
                        FrontAllWorkBillsClockPrintManage.Instance.FrontAllWorkBillsClockPrint(jsonmodel118.startTime, jsonmodel118.endTime, jsonmodel118.staffInfo, jsonmodel118.memData);
                    }
                    break;
                //补登打印 
                case EnumManager.PrintSourceType.MakeUpForPrint:
                    // The make-up print passes seven fields, among them printNum, the deposit list
                    // and the reprint flag.
                    MakeUpForPrintParam jsonmodel9516 = JsonHelper.FromJson<MakeUpForPrintParam>(data);
                    if (jsonmodel9516 != null)
                    {
                        MakeUpForPrintManage.Instance.MakeUpforPrint(jsonmodel9516.handModel, jsonmodel9516.roomInforModel, jsonmodel9516.printNum, jsonmodel9516.complanyInfo, jsonmodel9516.orderModel, jsonmodel9516.depositList, jsonmodel9516.isReprint);
                    }
                    break;
                //押金修改后修改成后打事情
                case EnumManager.PrintSourceType.UpdateDepositPrint:
                    // UpdateDepositPrint receives the hand, room info, deposit data, company info
                    // and order models.
                    UpdateDepositPrintParam jsonmodel984 = JsonHelper.FromJson<UpdateDepositPrintParam>(data);
                    if (jsonmodel984 != null)
                    {
                        UpdateDepositPrintManage.Instance.UpdateDepositPrint(jsonmodel984.handModel, jsonmodel984.roomInforModel, jsonmodel984.depositDataModel, jsonmodel984.ComplanyInfo, jsonmodel984.orderModel);
                    }
                    break;
                //计时消费直接打印时间段
                case EnumManager.PrintSourceType.MeteringConsumptionPrint:
                    // The third use of RechargeTimeModel, routed to the metered consumption
                    // printer.
                    RechargeTimeModel jsonmodel8484 = JsonHelper.FromJson<RechargeTimeModel>(data);
                    if (jsonmodel8484 != null)
                    {
                        MeteringConsumptionPrintManage.Instance.PrintMeteringConsumption(jsonmodel8484);
                    }
                    break;
                //会员转卡打印
                case EnumManager.PrintSourceType.MemCardTransferPrint:
                    // Out and in member data, the transferred money and donated money, and the
                    // current user name are passed in that order.
                    MemCardTransferPrintParam jsonmodel231651 = JsonHelper.FromJson<MemCardTransferPrintParam>(data);
                    if (jsonmodel231651 != null)
                    {
                        MemCardTransferPrintManage.Instance.PrintMemCardTransfer(jsonmodel231651.memberTransferOutData, jsonmodel231651.memberTransferInData, jsonmodel231651.decTransferOutMoney, jsonmodel231651.decTransferOutDonateMoney, jsonmodel231651.currentUserName);
                    }
                    break;
                //点钟单直接打印
                case EnumManager.PrintSourceType.TicketInfoPrint:
                    // The ticket model, its surface record list and the fillPrint flag go to
                    // PrintTicketBill.
                    TicketInfoPrintParam jsonmodel35151 = JsonHelper.FromJson<TicketInfoPrintParam>(data);
                    if (jsonmodel35151 != null)
                    {
                        TicketInfoPrintManage.Instance.PrintTicketBill(jsonmodel35151.ticketInfoModel, jsonmodel35151.TicketRecordSurfaceList, jsonmodel35151.fillPrint);
                    }
                    break;
                //技师到场单打印
                case EnumManager.PrintSourceType.BeOnTheSceneHandPrint:
                    // A list of hand infos and the current user name are printed together as one
                    // arrival slip.
                    BeOnTheSceneHandPrintParam jsonmodel36 = JsonHelper.FromJson<BeOnTheSceneHandPrintParam>(data);
                    if (jsonmodel36 != null)
                    {
                        BeOnTheSceneHandPrintManage.Instance.PrintHandInfo(jsonmodel36.handInfoList, jsonmodel36.CurrentUserName);
                    }
                    break;
                //会员退卡打印
                case EnumManager.PrintSourceType.MemRefundPrint:
                    // The refund amount, member model, current user name and CurrentType are
                    // passed to PrintMemRefund.
                    MemRefundPrintParam jsonmodel35 = JsonHelper.FromJson<MemRefundPrintParam>(data);
                    if (jsonmodel35 != null)
                    {
                        MemRefundPrintManage.Instance.PrintMemRefund(jsonmodel35.money, jsonmodel35.m_memberModel, jsonmodel35.CurrentUserName, jsonmodel35.CurrentType);
                    }
                    break;
                //浴场排队叫号打印
                case EnumManager.PrintSourceType.LineUpPrint:
                    // The type is fully qualified. Only handNo and totalNo from the payload are
                    // used for the queue ticket.
                    VallaNia.Modules.BathCenterLineUpPrintManager.BathCenterLineUpPrintManage.BathCenterLineUpPrintParam jsonmodel55 = JsonHelper.FromJson<VallaNia.Modules.BathCenterLineUpPrintManager.BathCenterLineUpPrintManage.BathCenterLineUpPrintParam>(data);
                    if (jsonmodel55 != null)
                    {
                        BathCenterLineUpPrint.PrintBathCenterLineUp(jsonmodel55.handNo, jsonmodel55.totalNo);
                    }
                    break;
                // This is the only case that neither deserializes nor null-checks. The raw string
                // goes straight to PrintTakeHandNo, which is left to parse and validate it itself.
                case EnumManager.PrintSourceType.TakeHandNoPrint:
                    TakeHandNoPrintManage.PrintTakeHandNo(data);
                    break;
                // Any enum value without a section above is ignored silently: no print, no log and
                // no exception.
                default:
                    break;
            }
        }
    }
}

using static VallaNia.Models.Model.EnumManager;
using VallaNia.Modules;

namespace ElmeVia.Modules.PrintManagerHelper
{
    /// <summary>
    /// Thin static facade over the print module: every method passes its string unchanged to
    /// ProgramEntryManager.ProgramEntryPrint, tagged with its PrintSourceType member (declared in
    /// the same order as the methods here), and holds no state.
    /// </summary>
    public class PrintManager
    {
        /// <summary>
        /// The PrintSourceType value, not the method name, picks which receipt is printed, so each
        /// new method must pair with its own enum member.
        /// </summary>
        public static void PrintBillCheckInfo(string data)
        {
            // No check on data here; what happens with a null or empty string rests with
            // ProgramEntryPrint.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.CheckOutPrint, data);
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="data"></param>
        public static void MemReChagePrint(string data)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MemberRechage, data);
        }

        /// <summary>
        /// 会员充值次卡
        /// </summary>
        /// <param name="m_RechargeTimeModel"></param>
        public static void MemReChageTimePrint(string m_RechargeTimeModel)
        {
            // Receives the payload for timed-card top-ups as a string, despite the model-style
            // parameter name.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MemberRechageTime, m_RechargeTimeModel);
        }

        /// <summary>
        /// 会员充值session
        /// </summary>
        /// <param name="m_PackageModel"></param>
        public static void MemReChagePackagePrint(string m_PackageModel)
        {
            // Tag is MemReChagePackagePrint, which differs from the session wording in the summary
            // above.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MemberRechagePackage, m_PackageModel);

        }

        /// <summary>
        /// 会员批量充值
        /// </summary>
        /// <param name="m_RechargeModel"></param>
        public static void MemBatchRechagePrint(string m_RechargeModel)
        {
            // Sent once for the whole batch; this method does no per-member splitting.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MemberBatchRechage, m_RechargeModel);
        }

        /// <summary>
        /// 会员 批量 充次 打印
        /// </summary>
        /// <param name="m_RechargeTimeModel"></param>
        public static void MemBatchRechageTimePrint(string m_RechargeTimeModel)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MemberBatchRechageTime, m_RechargeTimeModel);
        }
        /// <summary>
        /// 会员积分操作
        /// </summary>
        /// <param name="m_IntegralModel"></param>
        public static void MemberIntegralOperationPrint(string m_IntegralModel)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MemberIntegralOperation, m_IntegralModel);

        }

        /// <summary>
        /// 单独打印
        /// </summary>
        /// <param name="obj"> </param>
        public static void BeAlonePrint(string obj)
        {
            // Tagged BeAlonePrint, kept apart from the regular bill types so the print module can
            // tell them apart.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.BeAlonePrint, obj);
        }

        /// <summary>
        /// 货物类型
        /// </summary>
        /// <param name="obj"> </param>
        public static void GoodTypePrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.GoodTypePrint, obj);
        }
        /// <summary>
        /// 前台 上钟 打印
        /// </summary>
        /// <param name="obj"> </param>
        public static void FrontUpClockPrint(string obj)
        {
            // Front-desk start ticket; the bell-room start goes through BellUpClockPrint with a
            // different tag.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.FrontUpClockPrint, obj);
        }

        /// <summary>
        /// 下钟
        /// </summary>
        /// <param name="obj"></param>
        public static void NextBellPrint(string obj)
        {
            // Front-desk end ticket; the bell-room end uses BellClockNextPrint.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.FrontNetBellPrint, obj);
        }

        /// <summary>
        /// 加钟费
        /// </summary>
        /// <param name="obj"></param>
        public static void AddClockPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.AddClockPrint, obj);
        }

        /// <summary>
        /// 预结消费单
        /// </summary>
        /// <param name="obj"></param>
        public static void PrintBillAdvance(string obj)
        {
            // Pre-settlement bill, tagged separately from the final bill in PrintBillCheckInfo.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.PrePrintBill, obj);
        }

        /// <summary>
        /// 退散房
        /// </summary>
        /// <param name="obj"></param>
        public static void BackItemPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.BackItemPrint, obj);
        }

        /// <summary>
        /// 开台定金
        /// </summary>
        /// <param name="obj"></param>
        public static void OpenTableDepositPrint(string obj)
        {
            // Deposit taken when a table is opened; changing it later goes through
            // UpdateDepositPrint.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.OpenTableDepositPrint, obj);

        }

        /// <summary>
        /// 派单定金
        /// </summary>
        /// <param name="obj"></param>
        public static void SendHandDepositPrint(string obj)
        {
            // Deposit taken when an order is dispatched, tagged apart from the table-opening
            // deposit.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.SendHandDepositPrint, obj);
        }

        /// <summary>
        /// 钟房派单
        /// </summary>
        /// <param name="obj"></param>
        public static void BellSendClockPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.BellSendClockTelegraphPrint, obj);
        }

        /// <summary>
        /// 钟房上钟
        /// </summary>
        /// <param name="obj"></param>
        public static void BellUpClockPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.BellUpClockPrint, obj);
        }

        /// <summary>
        /// 钟房 下 钟 
        /// </summary>
        /// <param name="obj"></param>
        public static void BellClockNextPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.BellClockNextPrint, obj);
        }

        /// <summary>
        /// 钟房 商品 
        /// </summary>
        /// <param name="obj"></param>
        public static void BellGoodsPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.BellGoodsPrint, obj);
        }
        /// <summary>
        /// 前台 上钟 打印
        /// </summary>
        /// <param name="obj"> </param>
        public static void FrontAllWorkBillsClockPrint(string obj)
        {
            // Shares its summary with FrontUpClockPrint but sends a different tag,
            // FrontAllWorkBillsClockPrint.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.FrontAllWorkBillsClockPrint, obj);
        }

        /// <summary>
        /// 补打清单
        /// </summary>
        /// <param name="obj"></param>
        public static void MakeUpForPrint(string obj)
        {
            // Reprint of a list, tagged MakeUpForPrint rather than the original bill type.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MakeUpForPrint, obj);
        }

        /// <summary>
        /// 修改订金
        /// </summary>
        /// <param name="obj"></param>
        public static void UpdateDepositPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.UpdateDepositPrint, obj);

        }

        /// <summary>
        /// 计量消费清单
        /// </summary>
        /// <param name="obj"></param>
        public static void MeteringConsumptionPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MeteringConsumptionPrint, obj);

        }
        /// <summary>
        /// 会员卡转换打印
        /// </summary>
        /// <param name="obj"></param>
        public static void MemCardTransferPrint(string obj)
        {
            // The print module gets the card transfer under its own tag, apart from top-up and
            // refund.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MemCardTransferPrint, obj);

        }

        /// <summary>
        /// 卷票信息打印
        /// </summary>
        /// <param name="obj"></param>
        public static void TicketInfoPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.TicketInfoPrint, obj);

        }
        /// <summary>
        /// 到场 单子 派上
        /// </summary>
        /// <param name="obj"></param>
        public static void BeOnTheSceneHandPrint(string obj)
        {
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.BeOnTheSceneHandPrint, obj);

        }
        /// <summary>
        /// 会员卡退款
        /// </summary>
        /// <param name="obj"></param>
        public static void MemRefundPrint(string obj)
        {
            // Card refund receipt; the shorter BackItemPrint above is tagged for returned items
            // instead.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.MemRefundPrint, obj);

        }

        /// <summary>
        /// 洗浴中心排钟
        /// </summary>
        /// <param name="obj"></param>
        public static void PrintBathCenterLineUp(string obj)
        {
            // Queue list for the bath centre; the string is passed through untouched.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.LineUpPrint, obj);

        }

        /// <summary>
        /// 洗浴中心打印取手牌号
        /// </summary>
        /// <param name="obj"></param>
        public static void PrintTakeHandNo(string obj)
        {
            // Hand-tag number slip; the same passthrough as every other method here, with no
            // formatting done in this class.
            ProgramEntryManager.ProgramEntryPrint(PrintSourceType.TakeHandNoPrint, obj);
        }
    }
}

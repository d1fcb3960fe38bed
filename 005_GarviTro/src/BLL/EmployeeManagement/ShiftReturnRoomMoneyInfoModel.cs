using System.Collections.Generic;

namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// Both lists hold the same row type; neither is created here, so either may be null until the
    /// caller fills it.
    /// </summary>
    public class ShiftReturnRoomMoneyInfoModel
    {

        /// <summary>
        /// 商品列表信息
        /// </summary>
        public List<ShiftRoomMoneyInfo> shiftRoomMoneyInfoList { get; set; }

        /// <summary>
        /// 收银信息列表
        /// </summary>
        public List<ShiftRoomMoneyInfo> shiftRoomGDMoneyInfoList { get; set; }
    }

    /// <summary>
    /// Per-room summary. roomTotalTime is the count in minutes, while totalTime is a free-text note
    /// beside it; keep the two in step when either changes.
    /// </summary>
    public class ShiftRoomMoneyInfo
    {
        /// <summary>
        /// 房间编号
        /// </summary>
        public string roomNo { get; set; }
        /// <summary>
        /// 房间名称
        /// </summary>
        public string roomName { get; set; }
        /// <summary>
        /// 房间信息
        /// </summary>
        public string roomInfo { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        public int totalNum { get; set; }
        /// <summary>
        /// 总分钟
        /// </summary>
        public int roomTotalTime { get; set; }
        /// <summary>
        /// 备注分钟
        /// </summary>
        public string totalTime { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal totalMoney { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal fwfMoney { get; set; }

    }

    /// <summary>
    /// Collects one room's order rows by room key so they can be summed into a ShiftRoomMoneyInfo
    /// row.
    /// </summary>
    public class RoomModelInfo
    {
        /// <summary>
        /// 房间主键
        /// </summary>
        public int roomPk { get; set; }

        /// <summary>
        /// 房间编号
        /// </summary>
        public string roomNo { get; set; }

        /// <summary>
        /// 房间名称
        /// </summary>
        public string roomName { get; set; }

        /// <summary>
        /// 房间明细
        /// </summary>
        public List<bill_order_data> orderList { get; set; }
    }

    /// <summary>
    /// Waived-payment total per order: itemNum counts the items, and mdMoney is the amount not
    /// collected.
    /// </summary>
    public class WaivePaymentModel
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string ddno { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int itemNum { get; set; }
        /// <summary>
        /// 免单钱
        /// </summary>
        public decimal mdMoney { get; set; }
    }

    /// <summary>
    /// Per-player totals for the report; totalTime is in whole minutes.
    /// </summary>
    public class LadderPlayerModel
    {

        /// <summary>
        /// 编号
        /// </summary>
        public string ladderPlayerNo { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string ladderPlayerName { get; set; }
        /// <summary>
        /// 总分钟
        /// </summary>
        public int totalTime { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal totalMoney { get; set; }
    }

    /// <summary>
    /// Raw per-player time-rule rows, keyed by empPk, before they are summed into
    /// LadderPlayerModel.
    /// </summary>
    public class LadderPlayerInfo
    {
        /// <summary>
        /// 会员主键
        /// </summary>
        public int empPk { get; set; }

        /// <summary>
        /// 会员玩梯明细
        /// </summary>
        public List<bill_order_emp_time_rules> empTimeRuleList { get; set; }


    }


    /// <summary>
    /// The payType values are powers of two, so one value may carry several flags, for example 1 |
    /// 8 = 9 for cash on a timed charge; 0 is the account balance and carries no flag bit.
    /// </summary>
    public class ShiftItemModel
    {
        //服务名称
        public string v_name { get; set; }
        //时间
        public decimal i_time { get; set; }
        //实收
        public decimal f_money { get; set; }
        //默认价格
        public decimal f_price { get; set; }
        //收费类型 0->账户余额 1->现金 2->刷卡 4->免单 8->计时 16->超时 32->扣次 64->无限时
        public int payType { get; set; }
        //备注
        public string v_info { get; set; }
        //收费标准
        public string v_key { get; set; }
        //所属套餐的 v_key
        public string v_relevance { get; set; }
    }



}

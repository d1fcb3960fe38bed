/*
 * A passive container for the figures of one shift handover, with no logic of its own. Counts and
 * amounts sit in private fields behind plain get/set properties, and the detail breakdowns are
 * public list fields that the constructor creates empty. Callers fill it by setting properties and
 * adding list entries, then read it back. Nothing is derived, checked or kept in step between
 * members. The partial ShiftManager here declares no members, and ShiftHandInfo holds the per-type
 * rows for shiftHandInfoList.
 */
using System.Collections.Generic;

namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// 员工相关管理 - 交班
    /// </summary>
    public partial class ShiftManager
    {
    }

    /// <summary>
    /// Every scalar starts at its default, 0 or 0m, until a caller sets it. No property recomputes
    /// another, so setting f_zhekou_money leaves f_discounts_sum_money unchanged, and
    /// f_consumption_per_person is not worked out from a total and a head count. Any such figure
    /// has to be calculated before it is stored.
    /// </summary>
    public class ShiftDataModel
    {
        /// <summary>
        /// 消费人数
        /// </summary>
        private int consumptionCount;
        /// <summary>
        /// 人均消费
        /// </summary>
        private decimal consumptionPerPerson;
        /// <summary>
        /// 单均消费
        /// </summary>
        private decimal consumptionPerBill;
        /// <summary>
        /// This is separate from consumptionCount, and the two ints are never compared or
        /// synchronised. Each holds only what its own setter was last given.
        /// </summary>
        private int consumptionPerson;
        /// <summary>
        /// 应收营收
        /// </summary>
        private decimal shouldIncomeMoney;
        /// <summary>
        /// 实收
        /// </summary>
        private decimal shishouMoney;
        /// <summary>
        /// This is set on its own through f_discounts_sum_money. It is not summed from the
        /// individual amount fields below, so keeping it consistent with them is up to whoever
        /// writes the model.
        /// </summary>
        private decimal discountsSumMoney;
        /// <summary>
        /// Backs f_dixiao_money and holds 0m until set.
        /// </summary>
        private decimal dixiaoMoney;
        /// <summary>
        /// 折扣
        /// </summary>
        private decimal zhekouMoney;
        /// <summary>
        /// 优惠
        /// </summary>
        private decimal youhuiMoney;
        /// <summary>
        /// 免单
        /// </summary>
        private decimal miandanMoney;
        /// <summary>
        /// 抹零
        /// </summary>
        private decimal molingMoney;
        /// <summary>
        /// 赠送
        /// </summary>
        private decimal zengsongMoney;
        /// <summary>
        /// 退菜
        /// </summary>
        private decimal tuicaiMoney;

        /// <summary>
        /// The lists are public fields rather than properties, and the constructor assigns each
        /// one. A reader therefore finds an empty list, not null, unless a caller replaces the
        /// reference with null.
        /// </summary>
        public List<ShiftItemModel> shiftCashierWayList;
        public List<ShiftItemModel> shiftSSCashierWayList;
        public List<ShiftItemModel> shiftXSCashierWayList;
        private decimal chongzhiMoney;
        private decimal shichongMoney;
        private decimal czZengsongMoney;
        private int memChargeTimes;
        public List<ShiftItemModel> memRechangeWayList;

        /// <summary>
        /// This holds the same ShiftItemModel type as the other breakdown lists. The model attaches
        /// no rule to its entries and does not tie them to f_deposit_money.
        /// </summary>
        public List<ShiftItemModel> depositPaymentMethod;
        private decimal cashMoney;
        private decimal jmKtRoomMoney;
        private decimal depositMoney;
        private decimal ticketMoney;
        private decimal ladderMoney;

        /// <summary>
        /// Neither list is totalled into any scalar here. A sum over payTotalList does not update a
        /// property, and the entries are kept only as the caller added them.
        /// </summary>
        public List<ShiftItemModel> payTotalList;
        public List<ShiftItemModel> payableTotalMoneyList;
        /// <summary>
        /// 营收统计
        /// </summary>
        public List<ItemTypeModel> itemTypeModelList;

        #region 储值统计
        public List<ShiftItemModel> memTypeList;
        #endregion

        #region 客房储值
        public List<ShiftItemModel> memXfList;
        #endregion

        #region 会员卡支付
        public List<ShiftItemModel> memCardPayList;
        #endregion

        #region 会员用时统计
        public List<ShiftItemModel> memTimeRecordList;
        public List<ShiftItemModel> memTimeInfoRecordList;
        public List<ShiftItemModel> memChargeTimeRecordList;
        #endregion

        #region 虚拟券核销/卡券核销
        public List<ShiftItemModel> couponVerificationList;
        #endregion

        #region 钟牌统计
        /// <summary>
        /// These are per-type rows, while openHandCount, otherCheckCount and otherNoCheckCount are
        /// separate scalars. The model never sums the rows into the scalars, so the two can
        /// disagree if only one side is written.
        /// </summary>
        public List<ShiftHandInfo> shiftHandInfoList;
        private int openHandCount;
        private int otherCheckCount;
        private int otherNoCheckCount;
        #endregion

        public List<ShiftItemModel> shiftRoomTypeNotMoneyList;
        public List<ShiftItemModel> shiftHandTypeNotMoneyList;

        /// <summary>
        /// Allocates all 18 list fields so that callers can call Add on them straight away. Scalars
        /// are left at their defaults, so a freshly built model reports zero for every amount and
        /// count.
        /// </summary>
        public ShiftDataModel()
        {
            shiftCashierWayList = new List<ShiftItemModel>();
            shiftSSCashierWayList = new List<ShiftItemModel>();
            shiftXSCashierWayList = new List<ShiftItemModel>();
            memRechangeWayList = new List<ShiftItemModel>();
            depositPaymentMethod = new List<ShiftItemModel>();
            payTotalList = new List<ShiftItemModel>();
            payableTotalMoneyList = new List<ShiftItemModel>();
            itemTypeModelList = new List<ItemTypeModel>();
            memTypeList = new List<ShiftItemModel>();
            memXfList = new List<ShiftItemModel>();
            memCardPayList = new List<ShiftItemModel>();
            memTimeRecordList = new List<ShiftItemModel>();
            memTimeInfoRecordList = new List<ShiftItemModel>();
            memChargeTimeRecordList = new List<ShiftItemModel>();
            couponVerificationList = new List<ShiftItemModel>();
            shiftHandInfoList = new List<ShiftHandInfo>();
            shiftRoomTypeNotMoneyList = new List<ShiftItemModel>();
            shiftHandTypeNotMoneyList = new List<ShiftItemModel>();
        }

        #region Properties

        /// <summary>
        /// Each property below reads and writes its backing field directly. Negative, zero or any
        /// other value is stored as given.
        /// </summary>
        public int i_consumption_count
        {
            get { return this.consumptionCount; }
            set { this.consumptionCount = value; }
        }

        public decimal f_consumption_per_person
        {
            get { return this.consumptionPerPerson; }
            set { this.consumptionPerPerson = value; }
        }

        public decimal f_consumption_per_bill
        {
            get { return this.consumptionPerBill; }
            set { this.consumptionPerBill = value; }
        }

        public int i_consumption_person
        {
            get { return this.consumptionPerson; }
            set { this.consumptionPerson = value; }
        }

        /// <summary>
        /// This property holds a decimal, so its type follows shouldIncomeMoney rather than the i_
        /// prefix that the int counts also use.
        /// </summary>
        public decimal i_should_income_money
        {
            get { return this.shouldIncomeMoney; }
            set { this.shouldIncomeMoney = value; }
        }

        public decimal f_shishou_money
        {
            get { return this.shishouMoney; }
            set { this.shishouMoney = value; }
        }

        public decimal f_discounts_sum_money
        {
            get { return this.discountsSumMoney; }
            set { this.discountsSumMoney = value; }
        }

        public decimal f_dixiao_money
        {
            get { return this.dixiaoMoney; }
            set { this.dixiaoMoney = value; }
        }

        public decimal f_zhekou_money
        {
            get { return this.zhekouMoney; }
            set { this.zhekouMoney = value; }
        }

        public decimal f_youhui_money
        {
            get { return this.youhuiMoney; }
            set { this.youhuiMoney = value; }
        }

        public decimal f_miandan_money
        {
            get { return this.miandanMoney; }
            set { this.miandanMoney = value; }
        }

        public decimal f_moling_money
        {
            get { return this.molingMoney; }
            set { this.molingMoney = value; }
        }

        public decimal f_zengsong_money
        {
            get { return this.zengsongMoney; }
            set { this.zengsongMoney = value; }
        }

        public decimal f_tuicai_money
        {
            get { return this.tuicaiMoney; }
            set { this.tuicaiMoney = value; }
        }

        /// <summary>
        /// f_chongzhi_money, f_shichong_money and f_cz_zengsong_money are three independent
        /// amounts. No relation between them is computed or enforced here.
        /// </summary>
        public decimal f_chongzhi_money
        {
            get { return this.chongzhiMoney; }
            set { this.chongzhiMoney = value; }
        }

        public decimal f_shichong_money
        {
            get { return this.shichongMoney; }
            set { this.shichongMoney = value; }
        }

        public decimal f_cz_zengsong_money
        {
            get { return this.czZengsongMoney; }
            set { this.czZengsongMoney = value; }
        }

        /// <summary>
        /// An int count stored beside the recharge amounts, so it is not derived from
        /// memRechangeWayList.Count.
        /// </summary>
        public int i_mem_charge_times
        {
            get { return this.memChargeTimes; }
            set { this.memChargeTimes = value; }
        }

        public decimal f_cash_money
        {
            get { return this.cashMoney; }
            set { this.cashMoney = value; }
        }

        public decimal f_jm_kt_room_money
        {
            get { return this.jmKtRoomMoney; }
            set { this.jmKtRoomMoney = value; }
        }

        public decimal f_deposit_money
        {
            get { return this.depositMoney; }
            set { this.depositMoney = value; }
        }

        /// <summary>
        /// This is the accessor for ticketMoney; code must use the property name exactly as spelled
        /// here.
        /// </summary>
        public decimal f_ticket_monry
        {
            get { return this.ticketMoney; }
            set { this.ticketMoney = value; }
        }

        public decimal f_ladder_money
        {
            get { return this.ladderMoney; }
            set { this.ladderMoney = value; }
        }

        /// <summary>
        /// These three use camelCase names unlike the prefixed properties above. They expose
        /// openHandCount, otherCheckCount and otherNoCheckCount.
        /// </summary>
        public int openHandTotal
        {
            get { return this.openHandCount; }
            set { this.openHandCount = value; }
        }

        public int otherCheckTotal
        {
            get { return this.otherCheckCount; }
            set { this.otherCheckCount = value; }
        }

        public int otherNoCheckTotal
        {
            get { return this.otherNoCheckCount; }
            set { this.otherNoCheckCount = value; }
        }

        #endregion
    }
    /// <summary>
    /// One row of the per-type statistics held in ShiftDataModel.shiftHandInfoList: a type key, its
    /// name and three counts. Nothing requires handCheckTotal plus handNoCheckTotal to equal
    /// handTotal. For example, a row set to 5, 3 and 1 is stored as given.
    /// </summary>
    public class ShiftHandInfo
    {
        private int typePk;

        private string typeName;

        private int total;

        private int checkTotal;

        private int noCheckTotal;

        /// <summary>
        /// An int key for the type, 0 until set. Rows with the same key are not merged or rejected
        /// anywhere in this class.
        /// </summary>
        public int handTypePk
        {
            get
            {
                return this.typePk;
            }
            set
            {
                this.typePk = value;
            }
        }

        /// <summary>
        /// The name is null until assigned, because the string field has no initialiser.
        /// </summary>
        public string handTypeName
        {
            get
            {
                return this.typeName;
            }
            set
            {
                this.typeName = value;
            }
        }

        public int handTotal
        {
            get
            {
                return this.total;
            }
            set
            {
                this.total = value;
            }
        }

        public int handCheckTotal
        {
            get
            {
                return this.checkTotal;
            }
            set
            {
                this.checkTotal = value;
            }
        }

        public int handNoCheckTotal
        {
            get
            {
                return this.noCheckTotal;
            }
            set
            {
                this.noCheckTotal = value;
            }
        }

    }
}

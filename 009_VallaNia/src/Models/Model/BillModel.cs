using System.Collections.Generic;

namespace VallaNia.Models.Model
{
    /// <summary>
    /// 交易的支付方式，例如：扫码支付，现金支付GG等等
    /// </summary>
    public class BillPayMentInfoModel
    {
        /// <summary>
        /// 买家的支付名称
        /// </summary>
        public string PayMentName { get; set; }
        /// <summary>
        /// 买家支付的钱
        /// </summary>
        public decimal PayMentMoney { get; set; }

        /// <summary>
        /// The paid amount defaults to 0 and the payment name to null.
        /// </summary>
        public BillPayMentInfoModel()
        {

        }
    }
    /// <summary>
    /// 会员信息
    /// </summary>
    public class BillMemInfoModel
    {
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string MemName { get; set; }
        /// <summary>
        /// 会员类型,方便批量打印的时候做区分
        /// </summary>
        public string MemTypeName { get; set; }
        /// <summary>
        /// 当前会员折扣
        /// </summary>
        public string MemDiscount { get; set; }
        /// <summary>
        /// 积分: 本次交易积分
        /// </summary>
        public string MemPoint { get; set; }
        /// <summary>
        /// 当前会员剩余总积分：累加之前的所有的积分
        /// </summary>
        public string MemTotalPoint { get; set; }
        /// <summary>
        /// 会员储值余额：剩余的钱
        /// </summary>
        public decimal MemLastMoney { get; set; }
        /// <summary>
        ///会员消费总金额：消费的总金额
        /// </summary>
        public decimal MemTotalMoney { get; set; }
        
        /// <summary>
        /// Nothing is set here. The string fields such as discount and points stay null, and the
        /// two money balances start at 0 until they are filled.
        /// </summary>
        public BillMemInfoModel()
        {

        }
    }

    /// <summary>
    /// 剩余次数
    /// </summary>
    public class BillRemainTimesInfoModel
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 服务的剩余次数
        /// </summary>
        public int ItemTotalTime { get; set; }
        /// <summary>
        /// ItemTotalTime starts at 0, which reads the same as having no sessions left. A caller
        /// must set it explicitly.
        /// </summary>
        public BillRemainTimesInfoModel()
        {

        }
    }
    /// <summary>
    /// 买家赊账
    /// </summary>
    public class BuyerBuyingCreditInfoModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string BuyerBuyingCreditName { set; get; }
        /// <summary>
        /// 买家赊账的总额
        /// </summary>
        public decimal BuyerBuyingCreditMoney { set; get; }
        /// <summary>
        /// The credit amount defaults to 0 and the name to null until they are assigned.
        /// </summary>
        public BuyerBuyingCreditInfoModel()
        {

        }
    }
    /// <summary>
    /// 开单的具体收银接单员的开单信息
    /// </summary>
    public class BillItemClass
    {
        /// <summary>
        /// 收银员编号
        /// </summary>
        public string handNo { get; set; }
        /// <summary>
        /// 收银员名称
        /// </summary>
        public string handName { get; set; }
        /// <summary>
        /// 收银员接单具体的出售信息
        /// </summary>
        public List<SellProductInfoModel> SellProductInfoModelList { get; set; }
        /// <summary>
        /// The constructor does not create SellProductInfoModelList, so it stays null until a
        /// caller assigns it. Anyone who loops over a cashier's items must set the list first or
        /// check it for null.
        /// </summary>
        public BillItemClass()
        {

        }
    }
}

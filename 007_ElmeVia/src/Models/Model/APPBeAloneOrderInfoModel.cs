using System.Collections.Generic;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 独立点单订单商品类
    /// </summary>
    public class APPBeAloneOrderInfoModel
    {
        /// <summary>
        /// Every field defaults to an empty string rather than null, so an order built without some
        /// values still reads back as empty strings; orderItems is the exception and stays null
        /// until a list is assigned.
        /// </summary>
        public string ccode = "";
        public string scode = "";
        public string no = "";
        public string roomNo = "";
        public string roomName = "";
        /// <summary>
        /// Null here means no items were set, which differs from an empty list; check before
        /// iterating.
        /// </summary>
        public List<APPBeAloneOrderInfoItemModel> orderItems = null;
    }
    /// <summary>
    /// 独立点单订单商品Item类
    /// </summary>
    public class APPBeAloneOrderInfoItemModel
    {
        public string addClockFlag = ""; //是否加钟
        public string addbellClockEmpName = ""; //加钟人
        public string addbellClockEmpNo = ""; //加钟号码
        /// <summary>
        /// Money, price and time fields are all strings, so any arithmetic or date comparison must
        /// parse them first and handle empty or malformed text.
        /// </summary>
        public string amount = ""; //金额
        public string callClockEmpName = "";  //点钟人
        public string callClockEmpNo = ""; //点钟人
        public string createTime = ""; //开台时间
        public string daleiName = ""; //上架分类名
        public string daleiNo = ""; //上架分类号
        public string goodsName = ""; //商品名
        public string goodsNo = ""; //商品号
        public string goodsType = "";
        public string clockType = "";
        public string lzRule = ""; //提成金额
        public string memberPrice = ""; //会员价
        public string noSpecifyEmpName = "";//不确认指点人名
        public string noSpecifyEmpNo = ""; //不确认指点号
        public string oSource = ""; //来源
        public string orderNo = ""; //账单编号
        public string overtimeEmpName = ""; //超时提成人
        public string overtimeEmpNo = ""; //超时提成人编号
        /// <summary>
        /// The status is kept as a string code, not an enum, so callers compare against the literal
        /// values "0" to "3" listed here, and any other text matches none of them.
        /// </summary>
        public string payStatus = ""; //付款状态（0-未付款1-已付款2-已取消3-已退款）
        public string placeNo = ""; //下单人
        public string placeOrderTime = ""; //下单时间
        public string itemKey = ""; //item key
        public string price = ""; //价格
        public string remark = ""; //备注
        public string returnAmount = "";//退款金额
        public string salesmanMoney = ""; //业务员有效营业额
        public string selectClockEmpName = ""; //选钟指点人名
        public string selectClockEmpNo = ""; //选钟指点号
        public string serviceDuration = ""; //server时长
        public string specifyEmpName = ""; //指点人姓名
        public string specifyEmpNo = ""; //指点人编号
        public string specs = ""; //规格
        public string status = ""; //状态
        public string tcName = ""; //套餐名
        public string tcNo = ""; //套餐编号
        public string tcKey = ""; //套餐key
        public string totalMoney = ""; //总金额
        public string unitName = ""; //单位
        public string updateTime = ""; //更新时间
        public string yxName = ""; //营销活动名称
        public string yxNo = ""; //yinx编号
        public string zhekou = ""; //折扣
        public string zkMoney = ""; //折扣金额
    }
}

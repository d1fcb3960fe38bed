/*
 * Holds one checkout as sent from the web server: scalar fields for the bill, room, staff and
 * money, plus one bill summary object and lists of goods, payment, member consume, recharge,
 * integral and commission rows. Every scalar is a string, including amounts, times and counts, so
 * any arithmetic needs the reader to parse first. Fields with an initializer start as "" or "0";
 * the rest, and every nested object and list, stay null until set, so readers must check before
 * use.
 */
using System.Collections.Generic;

namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// web服务端结账传入的结构体
    /// </summary>
    public class WebChectoutInfoParam
    {
        public string ccode;//账单号
        public string no;//房间编号
        public string status = "";//"1":"已结账",2:已回收,3:已撤单 -1:已挂账
        public string money;//结账金额
        public string payTime;//结账时间
        public string roomName;//房间名
        public string roomNo;//房间编号
        public string handNo;//手牌号
        public string remark;//备注
        public string serviceNo;//客服工号
        public string serviceName;//客服名
        public string lshNo;//注册号
        public string jfsc;//总计分
        public string jzName;//总服务员
        public string jzNo;//总服务员
        public string fjz;//副服务员
        public string fjzNo;//副服务员
        public string fjzName;//副服务员
        public string roomMoney;//包房费
        public string spMoney;//商品部份费用
        public string fwfMoney;//服务费部分
        public string jfgzName;//积分规则名
        public string jbPk;//调用结账接口判断积分扣除积分规则用，取roomtype（1,2,4,8）
        public string jbName;//经办人名
        public string jb;//工牌号
        public string people;//人数
        public string otherNo;
        public string payStatus;
        public string ktTime;
        /// <summary>
        /// Each list below is null unless assigned, so a reader has to treat a missing list apart
        /// from an empty one.
        /// </summary>
        public List<WebChectoutInfoParamOrderGoodsDetail> orderGoodsDetail;
        public List<WebChectoutInfoParamOrderPayDetail> orderPayDetail;
        public WebChectoutInfoParamOrderBillDetail orderBillDetail;
        public List<WebChectoutInfoParamMemConsumeDetail> memConsumeDetail;
        public List<WebChectoutInfoParamMemRechargeDetail> memRechargeDetail;
        public List<WebChectoutInfoParamMemIntegralDetail> memIntegralDetail;
        public List<WebChectoutInfoParamEmpCommissionDetail> empCommissionDetail;
        /// <summary>
        /// From here to the end every field has an initializer, so an unsent value reads as empty
        /// text or "0" rather than null.
        /// </summary>
        public string paymentModel = "";
        public string dxcMoney = "0";//代销送商品金额
        public string dxMoney = "0";//代销商品金额
        public string plMoney = "0";
        public string handName = "";
        public string memberCard = "";
        public string memberNo = "";
        public string memberName = "";
        public string webJbNo = "";
        public string webJbName = "";
        public string isLeaveRoom = "";//0.未离开 1.服务器确认客人离开
        public string originalNo = "";//原始账单号，转房间用
        public string ktRoomMoney = "0";//订房台位费
        public string mfjMoney = "";//面罚金金额
    }
}

/*
 * Gathers what opening or continuing a table needs into one parameter object: room, staff, timing
 * rule, member, linked hands, extra items and payment data.
 */
using System.Collections.Generic;
using GarviTro;

namespace ElmeVia.Models.Model.MethodParameterClass
{
    public class StartOpenTableClass
    {
        /// <summary>
        /// Reference fields like this start null; only strMark, strBillNo and strYdBillNo start as
        /// empty strings.
        /// </summary>
        public base_room_Info roomInfo;        //桌位信息
        public emp_staff_info yxEmpModel;    //员工模型

        public base_time_rules timeRulesModel; //计时规则

        public List<base_hand_info> handLists;              //带钟关联到的所有帐钟列表

        public mem_data member;          //会员
        public string strMark = "";           //备注信息（开台，续台，带入已有钟）

        public string strBillNo = "";        //合并账单续台使用参数账单号

        /// <summary>
        /// Decimals default to 0, so an unset staff fee or deposit reads as zero.
        /// </summary>
        public decimal staffMoney;        //员工台费

        public base_server_item_info serverItemModel;   //服务项目，适用于续台

        public base_goods_info goodsItemModel;          //商品项目，适用于续台

        public sale_package_data packageItemModel;          //套餐，适用于续台

        public decimal depositMoney;        //会员储值金额，用于开台时直接使用会员储值开台，将会员储值一次性抵消部分或全部费用

        public base_cashier_way paymentMethod;      //真实支付方式，用于记录线上支付方式的真实来源

        public List<bill_order_emp_time_rules> empTimeRuleList;             //选中的计时规则钟列表

        /// <summary>
        /// These ints default to 0 when the caller leaves them unset.
        /// </summary>
        public int i_tzjfsc;            //通宵跨分时点

        public int ztjf;                     //是否卓台分时

        public int gbdk;                     //关闭抵扣

        public string strYdBillNo = "";         //选台指定账单号----选台中

        /// <summary>
        /// 订钟员工二维码参数--扫码开台二维码接收---员工模型
        /// </summary>
        public emp_staff_info ktEmpModel;
    }
}

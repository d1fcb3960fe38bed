using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 收银字典表参数类
    /// </summary>
    public class CashierParam
    {
        /// <summary>
        /// All members are public string fields, not properties, so serializers that only bind
        /// properties will skip them.
        /// </summary>
        public String id;                //编号
        public String no;                //付款编码
        public String scode;             //助记码
        public String fksx;              //属性编码
        public String sortNumber;        //排序编码
        /// <summary>
        /// An empty value means every payment method is restricted; several codes are separated by
        /// the full-width semicolon, not the ASCII one.
        /// </summary>
        public String qydjqDk;           //受限使用电子券抵扣的收银方式编码，多个付款方式编码使用全角分号分开，空表示所有付款方式均受限制
        public String shishouMomey;      //是否参与实收统计
        public String paymentType;       //付款方式
        public String shortcutKey;       //是否显示收银快捷键
        public String defaultPay;        //是否默认选中
        public String memRecharge;       //是否支持会员圈存
        public String disableFlag;       //禁用标识
        public String name;              //付款名称(支付方式名称)
        public String getIntegralFlag;   //获得积分标识
        /// <summary>
        /// Both this and the next field are strings, so amounts must be parsed before any
        /// arithmetic.
        /// </summary>
        public String djqMoney;          //默认填充付款折算金额
        public String djqUseSsMoney;     //默认填充付款实收金额
        public String version;           //版本信息
        public String onlineVerify;      //是否核销电子券
        public String meituanVerify;     //是否核销美团电子券
        public String depositPay;        //定点是否可以用
        public String gzPay;             //挂账付款
    }
}

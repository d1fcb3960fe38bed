namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// One staff commission line per sale for the checkout web service. Rates, amounts, quantities,
    /// flags and the creation time are all held as text and must be formatted by the caller.
    /// </summary>
    public class WebChectoutInfoParamEmpCommissionDetail
    {
        /// <summary>
        /// 商户号
        /// </summary>
        public string scode;
        /// <summary>
        /// 系统号
        /// </summary>
        public string ccode;
        /// <summary>
        /// 员工号
        /// </summary>
        public string empNo;
        /// <summary>
        /// 员工姓名
        /// </summary>
        public string empName;
        /// <summary>
        /// 操作类型标识
        /// </summary>
        public string operationType;
        /// <summary>
        /// 提成方式 按产品/按单据/按金额
        /// </summary>
        public string commissionWay;
        /// <summary>
        /// 提成方式 会员提成/散客提成
        /// </summary>
        public string commissionType;
        /// <summary>
        /// 商品类型
        /// </summary>
        public string goodType;
        /// <summary>
        /// 扣除成本
        /// </summary>
        public string deductCost;
        /// <summary>
        /// 提成比例
        /// </summary>
        public string commissionRate;
        /// <summary>
        /// 提成比例金额
        /// </summary>
        public string commissionRateMoney;
        /// <summary>
        /// 提成金额
        /// </summary>
        public string commissionMoney;
        /// <summary>
        /// 折扣后金额
        /// </summary>
        public string money;
        /// <summary>
        /// 折扣金额
        /// </summary>
        public string discountAmount;
        /// <summary>
        /// 删除标记
        /// </summary>
        public string deleteFlag;
        /// <summary>
        /// 单据号
        /// </summary>
        public string ddNo;
        /// <summary>
        /// 实际付款金额
        /// </summary>
        public string goodsMoney;
        /// <summary>
        /// 实际数量
        /// </summary>
        public string goodsAmount;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string goodsName;
        /// <summary>
        /// 商品编号
        /// </summary>
        public string goodsNo;
        /// <summary>
        /// Primary key
        /// </summary>
        public string jbPk;
        /// <summary>
        /// 经办类型名称
        /// </summary>
        public string jbName;
        /// <summary>
        /// 会员类型编号
        /// </summary>
        public string memTypeNo;
        /// <summary>
        /// 会员类型名称
        /// </summary>
        public string memTypeName;
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string memName;
        /// <summary>
        /// 会员号
        /// </summary>
        public string memNo;
        /// <summary>
        /// 员工职务名称
        /// </summary>
        public string dutyName;
        /// <summary>
        /// 员工职务编号
        /// </summary>
        public string dutyNo;
        /// <summary>
        /// 提成种类
        /// </summary>
        public string commissionKind;
        /// <summary>
        /// 商品实际总金额
        /// </summary>
        public string goodsTotalMoney;
        /// <summary>
        /// 商品类型编号
        /// </summary>
        public string itemTypeNo;
        /// <summary>
        /// 关联类型
        /// </summary>
        public string correlateType;
        /// <summary>
        /// 关联号
        /// </summary>
        public string correlateId;
        /// <summary>
        /// 加钟标识
        /// </summary>
        public string addClockFlag;
        /// <summary>
        /// 服务操作单个结账的情况 1是 0否
        /// </summary>
        public string handNo;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime;
        /// <summary>
        /// 操作人账号
        /// </summary>
        public string optAccountId;
        /// <summary>
        /// 操作人名称
        /// </summary>
        public string optName;
        /// <summary>
        /// 明细流水码
        /// </summary>
        public string itemKey;

        /// <summary>
        /// Every one of the fields starts as an empty string, never null, so a record sent with
        /// only some fields assigned still has a value in each.
        /// </summary>
        public WebChectoutInfoParamEmpCommissionDetail()
        {
            scode = "";
            ccode = "";
            empNo = "";
            empName = "";
            operationType = "";
            commissionWay = "";
            commissionType = "";
            goodType = "";
            deductCost = "";
            // Rate and amount fields start empty rather than zero, so any calculation over them
            // has to handle an empty string before parsing.
            commissionRate = "";
            commissionRateMoney = "";
            commissionMoney = "";
            money = "";
            discountAmount = "";
            // The delete mark starts empty rather than holding a set value, so code reading it
            // must decide how to treat an empty mark.
            deleteFlag = "";
            ddNo = "";
            goodsMoney = "";
            goodsAmount = "";
            goodsName = "";
            goodsNo = "";
            jbPk = "";
            jbName = "";
            memTypeNo = "";
            memTypeName = "";
            memName = "";
            memNo = "";
            dutyName = "";
            dutyNo = "";
            commissionKind = "";
            goodsTotalMoney = "";
            itemTypeNo = "";
            correlateType = "";
            correlateId = "";
            addClockFlag = "";
            // Per the field's note this should be 1 or 0 once set; it starts empty, so code
            // testing it must handle a third, empty state.
            handNo = "";
            createTime = "";
            optAccountId = "";
            optName = "";
            // The detail serial code starts empty; code that uses it to match lines must allow for
            // an empty value.
            itemKey = "";
        }
    }
}

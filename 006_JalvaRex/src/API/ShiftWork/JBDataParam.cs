namespace JalvaRex.API.ShiftWork
{
    /// <summary>
    /// 交班数据参数
    /// </summary>
    public class JBDataParam
    {
        /// <summary>
        /// 实收金额
        /// </summary>
        public string ssMoney = "";

        /// <summary>
        /// 应收金额
        /// </summary>
        public string ysMoney = "";

        /// <summary>
        /// 优惠金额
        /// </summary>
        public string yhMoney = "";

        /// <summary>
        /// 服务费
        /// </summary>
        public string serviceMoney = "";


        /// <summary>
        /// 赠菜费
        /// </summary>
        public string zlMoney = "";

        /// <summary>
        /// 折扣金额
        /// </summary>
        public string zkMoney = "";

        /// <summary>
        /// 抹零金额
        /// </summary>
        public string mdMoney = "";

        /// <summary>
        /// 赠送金额
        /// </summary>
        public string zsMoney = "";

        /// <summary>
        /// 免零金额
        /// </summary>
        public string mlMoney = "";

        /// <summary>
        /// 抵消差
        /// </summary>
        public string dxcMoney = "";

        /// <summary>
        /// 出售酒费
        /// </summary>
        public string csjfMoney = "";

        /// <summary>
        /// 服务费
        /// </summary>
        public string fwfMoney = "";

        /// <summary>
        /// 茶位（台位）费
        /// </summary>
        public string tcMoney = "";

        /// <summary>
        /// 续酒费
        /// </summary>
        public string xjMoney = "";

        /// <summary>
        /// 开始时间（YYYY-MM-DD HH:MM）
        /// </summary>
        public string startTime = "";

        /// <summary>
        /// 结束时间（YYYY-MM-DD HH:MM）
        /// </summary>
        public string endTime = "";

        /// <summary>
        /// 上一班期初现金
        /// </summary>
        public string syAmount = "";

        /// <summary>
        /// 麦租送金额
        /// </summary>
        public string mzsMoney = "";

        /// <summary>
        /// 麦收存金额
        /// </summary>
        public string mscMoney = "";

        /// <summary>
        /// 麦存账金额
        /// </summary>
        public string mczMoney = "";

        /// <summary>
        /// 便餐金额
        /// </summary>
        public string byjMoney = "";
    }
}

namespace GarviTro.Models
{
    /// <summary>
    /// 员工钟单记录
    /// </summary>
    public static class EmpServeRecord
    {
        /// <summary>
        /// 钟单类型（EmpMcbManager.AddEmpServeItem 的 status：0派工，1上钟，2下钟，3换钟）
        /// </summary>
        public enum OperationType
        {
            BillServe = 2           //结账服务：下钟
        }
    }

    /// <summary>
    /// 员工提成记录
    /// </summary>
    public static class EmpCommissionRecord
    {
        /// <summary>
        /// emp_commission_record.i_operation_type：0办卡，1充值，2项目提成，3推荐提成，4开单，5开房；
        /// 盈亏与计时提成没有报表分类，取值在其后
        /// </summary>
        public enum OperationType
        {
            BillCommissionAdd = 2,  //项目提成
            BillSalerIntroAdd = 3,  //推荐提成
            BillOpterProfitLoss = 6,//经手人盈亏
            BillSalesProfitLoss = 7,//销售员盈亏
            BillServiceTimeAdd = 8  //计时提成
        }
    }
}

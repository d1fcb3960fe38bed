namespace GarviTro.Data
{
    /// <summary>
    /// 提成记录的来源与子类型（emp_commission_record.v_commiss_type / v_commiss_sub_type）
    /// </summary>
    public static class csEnum
    {
        /// <summary>
        /// 提成来源类型
        /// </summary>
        public enum EmpCommissionOrigType
        {
            台钟点钟服务
        }

        /// <summary>
        /// 提成子类型
        /// </summary>
        public enum CommSubType
        {
            固定公式资产分钟设置计算
        }
    }
}

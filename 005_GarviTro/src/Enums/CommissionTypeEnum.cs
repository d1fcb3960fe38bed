namespace GarviTro.Enums
{
    /// <summary>
    /// 提成类型 (emp_commission_record.i_commission_type): 10 for 点钟台 records (i_operation_type 3),
    /// 11 for 开架 and 续钟 records (i_operation_type 0 and 1).
    /// </summary>
    public enum CommissionTypeEnum
    {
        中医开具卡 = 10,
        会员卡销售 = 11
    }

    /// <summary>
    /// 提成类型 (emp_commission_record.i_commission_type) of records with i_operation_type 3,
    /// the same 10 the other commission windows write for them.
    /// </summary>
    public enum EmpCommissionTypeEnum
    {
        DeductibleEmpCommission = 10
    }

    /// <summary>
    /// 提成方式 (emp_commission_record.i_commission_way): 1 fixed amount (0 is by rate).
    /// </summary>
    public enum EmpCommissionWayEnum
    {
        FixedValue = 1
    }
}

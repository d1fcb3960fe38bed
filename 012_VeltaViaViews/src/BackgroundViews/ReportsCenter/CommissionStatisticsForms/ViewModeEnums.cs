namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// 收款账户类型 (emp_commission_record.f_accounts_type)
    /// </summary>
    public enum AccountsTypes
    {
        现金,
        银行卡,
        微信,
        支付宝,
        POS机,
        阿里巴巴
    }

    /// <summary>
    /// 提成来源 (emp_commission_record.pk_type)
    /// </summary>
    public enum EmComType
    {
        GuestRoomCommission
    }

    /// <summary>
    /// 提成业务类型 (emp_commission_record.i_business_type)
    /// </summary>
    public enum EmCommissionType
    {
        Room,
        Commodity,
        Recharge,
        ExtendDurationItems,
        BuyMenber
    }

    /// <summary>
    /// 提成付款类型 (emp_commission_record.pk_type)
    /// </summary>
    public enum EnumPaymentType
    {
        IndividualEmployeeCommission
    }

    /// <summary>
    /// 提成状态 (emp_commission_record.c_status)
    /// </summary>
    public enum EnumEmpCommissionState
    {
        PositiveType
    }

    /// <summary>
    /// 提成种类 (emp_commission_record.v_id_type, as the number text)
    /// </summary>
    public enum enCommissionType
    {
        Salesman
    }
}

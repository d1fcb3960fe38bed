namespace GarviTro.Common
{
    /// <summary>
    /// 会员卡种类的充值操作（mem_recharge_record.i_operation_type）。本版本的充值记录不写这些卡种，
    /// 取值与 MemberOperationType（-1 到 25）互不相同。
    /// </summary>
    public enum EMemOperType
    {
        MEM_OPER_CZ = 101,
        MEM_OPER_JF = 102,
        MEM_OPER_ZH = 103,
        MEM_OPER_CB = 104,
        MEM_OPER_TC = 105
    }
}

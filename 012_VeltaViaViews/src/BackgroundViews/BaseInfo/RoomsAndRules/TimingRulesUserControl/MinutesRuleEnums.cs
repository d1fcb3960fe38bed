namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// 是否（规则表里的开关列：1 是，0 否）
    /// </summary>
    public enum enum_whether
    {
        否 = 0,
        是 = 1
    }

    /// <summary>
    /// 计费规则类型 i_jfgz_type（0 小时，1 段计费，2 包场，3 分时段，4 分钟）
    /// </summary>
    public enum enum_RoomBillingType
    {
        分钟收费计费规则 = 4
    }

    /// <summary>
    /// 服务费类型 i_fwf_lx（0 每满M分钟收费N元，1 每小时）
    /// </summary>
    public enum enum_fwfType
    {
        每满M收费N元 = 0,
        每小时 = 1
    }

    /// <summary>
    /// 超出计费类型 i_cc_lx（0 每满N分钟收费M元，1 每N分钟）
    /// </summary>
    public enum enum_CcType
    {
        每满N分钟收费M元计算 = 0,
        每N分钟 = 1
    }
}

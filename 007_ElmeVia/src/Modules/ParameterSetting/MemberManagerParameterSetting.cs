namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary> 会员管理参数设置 </summary>
    public partial class MemberManagerParameterSetting
    { 
    }
}

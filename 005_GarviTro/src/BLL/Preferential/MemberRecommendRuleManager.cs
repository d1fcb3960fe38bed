namespace GarviTro.BLL.Preferential
{
    /// <summary>
    /// 会员推荐规则管理; SmsGroupSendManager writes its error log under this type.
    /// </summary>
    public class MemberRecommendRuleManager
    {
    }
}

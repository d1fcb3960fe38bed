// Names of the member print settings (read by MemberParameterSettingManager per site); each key
// carries its own name as its text.
namespace GarviTro
{
    public static class CommonFunction
    {
        public const string JCC_ShopNo = "JCC_ShopNo";
        public const string JCP_MemberFun_ShowMemcard = "JCP_MemberFun_ShowMemcard";
        public const string JCP_Member_PrintRechargeNum = "JCP_Member_PrintRechargeNum";
        public const string JCP_Member_PrintRechargeReport = "JCP_Member_PrintRechargeReport";
    }
}

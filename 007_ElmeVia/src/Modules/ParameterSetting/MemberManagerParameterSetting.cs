namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary> 会员管理参数设置 </summary>
    public partial class MemberManagerParameterSetting
    { 
        /// <summary>
        /// 会员参数缓存（键 → 值）
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> m_memberSettingCache = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// 初始化会员管理参数。程序里没有会员参数的默认值清单（参数键是隐藏字符串），
        /// 所以不写默认值，只把数据库里的会员参数重新读入缓存。
        /// </summary>
        public static void InitAllMemberManagerSettingToDatabase()
        {
            UpdateMemberManagerParameterSettingFromDatabase();
        }

        /// <summary>
        /// 会员报表是否开放（会员管理面板按这些开关打开对应报表）
        /// </summary>
        public static bool Open_Filter_MemberSignReport;
        public static bool Open_Filter_MemberChargeReport;
        public static bool Open_Filter_MemberHandleCardReport;
        public static bool Open_Filter_MemberConsumptionsSummaryReport;
        public static bool Open_Filter_MemberConsumptionsDetailsReport;
        public static bool Open_Filter_MemberContinuedOperationReport;
        public static bool Open_Filter_MemberConsumptionTimes;
        public static bool Open_Filter_MemberPackageReport;
        public static bool Open_Filter_MemberBalanceReport;
        public static bool Open_Filter_MemberCardReCommendReport;
        public static bool Open_Filter_MemberProtocolSummaryReport;
        public static bool Open_Filter_MemberProtocolDetailsReport;
        public static bool Open_Filter_MemberOffsetReport;
        public static bool Open_Filter_MemberRedChargeReport;
    }
}

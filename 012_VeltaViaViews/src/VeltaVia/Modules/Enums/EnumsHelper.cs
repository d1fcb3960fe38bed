namespace VeltaVia.Modules.Enums
{
    /// <summary>
    /// These enums are typed options for the navigation bar, member statistics and entry mode. Code
    /// that stores or compares their numeric values depends on the declaration order.
    /// </summary>
    public class EnumsHelper
    {
        /// <summary>
        /// One value exists for each top-level navigation button. Inserting a member shifts the
        /// numbers of every later one.
        /// </summary>
        public enum NavBarBtnType
        {
            /// <summary>
            /// 首页
            /// </summary>
            IndexBtn,
            /// <summary>
            /// 资料
            /// </summary>
            BaseDataBtn,
            /// <summary>
            /// 员工
            /// </summary>
            StaffBtn,
            /// <summary>
            /// 会员
            /// </summary>
            MemberBtn,
            /// <summary>
            /// 积分
            /// </summary>
            PointsBtn,
            /// <summary>
            /// 营销
            /// </summary>
            MarketingBtn,
            /// <summary>
            /// 进销存
            /// </summary>
            InventoryBtn,
            /// <summary>
            /// 前台
            /// </summary>
            FrontBtn,
            /// <summary>
            /// 财务
            /// </summary>
            FinanceBtn,
            /// <summary>
            /// 系统
            /// </summary>
            SysBtn,
            /// <summary>
            /// 云参数
            /// </summary>
            CloudParamBtn
        }
        /// <summary>
        /// 会员统计一级按钮
        /// </summary>
        public enum StatisticsBtnType
        {
            /// <summary>
            /// 会员数量统计
            /// </summary>
            MemberCountControlType,
            /// <summary>
            /// 会员充值统计
            /// </summary>
            MemberRechartControlType,
            /// <summary>
            /// 会员消费统计
            /// </summary>
            MemberConsControlType,
            /// <summary>
            /// 会员消费次数统计
            /// </summary>
            MemberConsTimesType
        }
        /// <summary>
        /// This records the mode an operator came from, either front room or guest room, so code
        /// using it can choose the matching behaviour.
        /// </summary>
        public enum HandManagerFrom
        {
            /// <summary>
            /// 从前台模式中来
            /// </summary>
            FromFrontRoomMode,
            /// <summary>
            /// 从住房模式中来
            /// </summary>
            FromGuestRoomMode
        }

        /// <summary>
        /// 数字的显示单位，说明文字即单位
        /// </summary>
        public enum NumberFormat
        {
            [System.ComponentModel.Description("万")]
            WAN
        }

        /// <summary>
        /// 取枚举值上 Description 特性的文字；没有时返回枚举名
        /// </summary>
        public static class NetEnumHelper
        {
            public static string DescriptionAttr(System.Enum value)
            {
                System.Reflection.FieldInfo field = value.GetType().GetField(value.ToString());
                System.ComponentModel.DescriptionAttribute attribute = field == null ? null
                    : (System.ComponentModel.DescriptionAttribute)System.Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
                return attribute == null ? value.ToString() : attribute.Description;
            }
        }
    }
}

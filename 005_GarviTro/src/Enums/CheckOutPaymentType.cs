using System.ComponentModel;

namespace GarviTro._enum
{
    /// <summary>
    /// 结账收银方式（描述为收银方式编码 v_no）
    /// </summary>
    public enum CheckOutPaymentType
    {
        /// <summary>
        /// 导入会员记录的收银方式；没有内置编码，取其名称作编码
        /// </summary>
        [Description("ImportMemberRecord")]
        ImportMemberRecord
    }
}

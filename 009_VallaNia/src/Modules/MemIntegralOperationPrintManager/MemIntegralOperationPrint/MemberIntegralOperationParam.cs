using GarviTro;

namespace VallaNia.Modules.MemIntegralOperationPrintManager.MemIntegralOperationPrint
{
    /// <summary>
    /// 会员积分操作参数
    /// </summary>
    public class MemberIntegralOperationParam
    {
        /// <summary>
        /// 会员积分操作模型类
        /// </summary>
        public mem_integral jfModel { get; set; }

        /// <summary>
        /// 积分操作的会员的模型类
        /// </summary>
        public mem_data m_modelMemberInfo { get; set; }
    }
}

/*
 * Holds the values a member card print needs as plain settable properties: the transfer amount,
 * the member record, the cashier's name and an integer type.
 */
namespace VallaNia.Modules.MemRefundPrintManager.MemRefundPrint
{
    public class MemRefundPrintParam
    {

        /// <summary>
        /// 转账金额
        /// </summary>
        public decimal money { get; set; }
        /// <summary>
        /// 会员实体信息
        /// </summary>
        public GarviTro.mem_data m_memberModel { get; set; }
        /// <summary>
        /// 收款员
        /// </summary>
        public string CurrentUserName { get; set; }
        public int CurrentType { get; set; }
    }
}

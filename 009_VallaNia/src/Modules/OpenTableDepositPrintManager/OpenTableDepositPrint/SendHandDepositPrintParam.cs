/*
 * Plain data holder for hand deposit printing, with four settable properties and no logic; nothing
 * here checks or defaults the values.
 */
namespace VallaNia.Modules.OpenTableDepositPrintManager.OpenTableDepositPrint
{
    /// <summary>
    /// 班长交款打印参数封装类
    /// </summary>
    public class SendHandDepositPrintParam
    {
        public GarviTro.base_hand_info handModel { get; set; }
        /// <summary>
        /// Reads as 0 when not set, because decimal is a value type.
        /// </summary>
        public decimal money { get; set; }
        public GarviTro.sys_shop_reg_info ComplanyInfo { get; set; }
        /// <summary>
        /// 打印机涂径， 58小票打印机， 80小票打印机
        /// </summary>
        public int CashierWayPK { get; set; }
    }
}

/*
 * Groups five records into one object that is passed along as a single value; nothing here
 * validates them, so each property stays null until a caller assigns it.
 */
using GarviTro;

namespace VallaNia.Modules.UpdateDepositPrintManager.UpdateDepositPrint
{
    /// <summary>
    /// 转存打印业务所需的参数
    /// </summary>
    public class UpdateDepositPrintParam
    {
        public base_hand_info handModel { get; set; }//经办人
        public base_room_Info roomInforModel { get; set; }
        public bill_deposit_data depositDataModel { get; set; }
        public sys_shop_reg_info ComplanyInfo { get; set; }
        public bill_order_data orderModel { get; set; }
    }
}

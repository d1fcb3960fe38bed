/*
 * A plain property bag with two mem_data records, two decimal amounts and a user name; it has no
 * logic or validation.
 */
using System;
using GarviTro;

namespace VallaNia.Modules.MemCardTransferPrintManager.MemCardTransferPrint
{
    /// <summary>
    /// 会员卡转账打印数据参数类
    /// </summary>
    public class MemCardTransferPrintParam
    {
        public mem_data memberTransferOutData { get; set; }

        public mem_data memberTransferInData { get; set; }

        public decimal decTransferOutMoney { get; set; }

        public decimal decTransferOutDonateMoney { get; set; }

        public String currentUserName { get; set; }

        /// <summary>
        /// Leaves each property at its default value, so callers must assign all of them.
        /// </summary>
        public MemCardTransferPrintParam()
        {
        }
    }
}

/*
 * Plain data holder for bill details: bill number, flags, group and hand-number lists, a member
 * record, a decimal total and sold-product records. It has no logic or validation, so each
 * property stays null, false or zero until a caller sets it.
 */
using System.Collections.Generic;
using GarviTro;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
    public class PrePrintBillParam
    {
        /// <summary>
        /// 账单编号
        /// </summary>
        public string billNo { get; set; }

        /// <summary>
        /// 是否是储值账单
        /// </summary>
        public bool isMoneyHandBill { get; set; }

        /// <summary>
        /// 组别
        /// </summary>
        public List<string> handGroupNo { get; set; }

        /// <summary>
        /// 会员基本信息
        /// </summary>
        public mem_data memModel { get; set; }

        /// <summary>
        /// 手牌号
        /// </summary>
        public List<string> handNos { get; set; }

        /// <summary>
        /// 退款套餐数量
        /// </summary>
        public decimal DiscountsTotal { get; set; }

        public bool IsCheckOut { get; set; }

        /// <summary>
        /// Like the other lists, this starts as null, so readers should check it before iterating.
        /// </summary>
        public List<VallaNia.Models.Model.SellProductInfoModel> sellProductInfoList { get; set; }
    }
}

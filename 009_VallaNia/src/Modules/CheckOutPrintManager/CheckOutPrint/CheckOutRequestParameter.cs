using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    /// <summary>
    /// 账单打印需要的字段
    /// </summary>
    public class CheckOutRequestParameter
    {
        /// <summary>
        /// 结算所需账单数据集Model
        /// </summary>
        public BillCheckPrintModel billCheckPrintModel { get; set; }

        /// <summary>
        /// 是否为抹零后金额
        /// </summary>
        public bool isMoneyBill { get; set; }

        /// <summary>
        /// 结账请求来源
        /// </summary>
        public CheckOutPrintSource checkOutPrintSource { get; set; }
        /// <summary>
        /// 是否打开钱箱
        /// </summary>
        public bool openMoneyBox { get; set; }

        /// <summary>
        /// 结账请求账单计数
        /// </summary>
        public int batch { get; set; }
        /// <summary>
        /// 是否为重复打印
        /// </summary>
        public bool isReprint { get; set; }

        /// <summary>
        /// 是否为结账打印
        /// </summary>
        public bool isCheckOutPrint { get; set; }


    }
}

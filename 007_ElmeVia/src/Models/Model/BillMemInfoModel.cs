/*
 * Plain data holder with auto-properties and no OnPropertyChanged calls. Discount and point values
 * are strings, while the two money values are decimals, so only those are numeric.
 */
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 消费记录关联会员
    /// </summary>
    public class BillMemInfoModel
    {
        public string MemName { get; set; }
        public string MemTypeName { get; set; }
        public string MemDiscount { get; set; }
        public string MemPoint { get; set; }
        public string MemTotalPoint { get; set; }
        public decimal MemLastMoney { get; set; }
        public decimal MemTotalMoney { get; set; }
    }
}

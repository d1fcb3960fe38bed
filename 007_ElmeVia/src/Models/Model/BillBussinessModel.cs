/*
 * Plain data models for showing a bill. A bill groups goods, service and package items, each with
 * its own totals and a WPF Visibility flag. Each item carries its order or prestore record, its
 * display figures and its staff. Ladder and payment records hold display strings or a name and an
 * amount. No property computes or checks anything, so totals, visibility and lists stay consistent
 * only if the code filling them keeps them so.
 */
using GarviTro;
using System.Collections.Generic;


namespace ElmeVia.Models.Model
{
    /// <summary>
    /// All three item lists use the same BillItemInfoModel type, so an item's category is known
    /// only from the list holding it; every list is null until assigned.
    /// </summary>
    public class BillHandItemInfoModel
    {
        /// <summary>
        /// 账单单号
        /// </summary>
        public string handNo { get; set; }

        /// <summary>
        /// 账单账单商品消费列表，memberbillboardgoods_consume表
        /// </summary>
        public List<BillItemInfoModel> BillHandItemGoodInfoList { get; set; }

        /// <summary>
        /// 账单账单服务消费列表，memberbillboardservice_consume表
        /// </summary>
        public List<BillItemInfoModel> BillHandItemServeInfoList { get; set; }

        /// <summary>
        /// 套餐列表，memberbillboardpackage_consume表
        /// </summary>
        public List<BillItemInfoModel> BillHandItemPackageInfoList {
            get;
            set;
        }

        /// <summary>
        /// 账单项目显示字体大小
        /// </summary>
        public double ShowItemFontSize { get; set; }

        /// <summary>
        /// 套餐总计：套餐数量综合
        /// </summary>
        public decimal PackageMoeny { get; set; }

        /// <summary>
        /// Decimal quantity paired with PackageMoeny; the goods and service pairs below follow the
        /// same shape.
        /// </summary>
        public decimal PackageNumber { get; set; }

        /// <summary>
        /// 商品总计
        /// </summary>
        public decimal GoodsMoney { get; set; }

        public decimal GoodsNumber { get; set; }

        /// <summary>
        /// 服务员总计
        /// </summary>
        public decimal ServerMoney { get; set; }

        public decimal ServerNumber { get; set; }

        //总计
        public decimal TotalMoney { get; set; }

        /// <summary>
        /// WPF Visibility defaults to Visible, its zero value, so each group shows unless it is set
        /// to Collapsed or Hidden.
        /// </summary>
        public System.Windows.Visibility GoodVisible { get; set; }

        public System.Windows.Visibility ServeVisble { get; set; }

        public System.Windows.Visibility PackageVisble { get; set; }

        public System.Windows.Visibility TotalMoneyVisble { get; set; }
    }

    #region 未结账阶段数据展示

    /// <summary>
    /// 台球排位计算
    /// </summary>
    public class BillLadderPlayer
    {
        /// <summary>
        ///  台球室类型，排位信息：排位号-技师名
        /// </summary>
        public string ladderPlayerInfo { get; set; }

            

        /// <summary>
        /// 台球室排位中技师服务计时
        /// </summary>
        public string ladderPlayerTimer { get; set; }

        /// <summary>
        /// 排位开始时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 排位结束时间
        /// </summary>
        public string endTime { get; set; }

        /// <summary>
        /// 排位已计算消费金额(未结算前)
        /// </summary>
        public string ladderPlayerMoney { get; set; }
    }

    #endregion

    /// <summary>
    /// 账单账单项信息-商品/套餐/服务
    /// </summary>
    public class BillItemInfoModel
    {
        //账单项信息
        public bill_order_item BillItemInfo { get; set; }

        /// <summary>
        /// Either record may be null; the model does not say which one applies to an item.
        /// </summary>
        public bill_prestore_item BillPrestoreItem { get; set; }

        public string ItemName { get; set; }

        public decimal ItemNumber { get; set; }

        public decimal ItemPrice { get; set; }

        /// <summary>
        /// Per the note, price 30 and number 2 less a 5 discount gives 55; the setter stores
        /// whatever it is given.
        /// </summary>
        public decimal ItemTotalMoney { get; set; }//商品：价格*数量-折扣

        public string GuestNames { get; set; }

        public string EmpServerSalesmanInfo { get; set; }

        public List<BillItemStaffInfoModel> ItemStaffInfoList { get; set; }

        public string ItemRemark { get; set; }//备注
    }

    public class BillItemStaffInfoModel
    {
        public string StaffNo { get; set; }

        public string StaffName { get; set; }

        //钟数
        public int ClockType { get; set; }

        //钟数string
        public string ClockTypeName { get; set; }

    }

    /// <summary>
    /// Money is a decimal, so amounts keep exact cents.
    /// </summary>
    public class BillPayMentInfoModel
    {
        public string PayMentName { get; set; }

        public decimal PayMentMoney { get; set; }
    }
}

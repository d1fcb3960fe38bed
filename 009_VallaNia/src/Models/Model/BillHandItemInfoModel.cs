using System.Collections.Generic;
using System.Windows;

namespace VallaNia.Models.Model
{
    /// <summary>
    /// 出单打印时的打印信息
    /// </summary>
    public class BillHandItemInfoModel
    {
        /// <summary>
        /// 调牌号
        /// </summary>
        public string handNo { get; set; }
        /// <summary>
        /// 调牌名
        /// </summary>
        public string handName { get; set; }
        /// <summary>
        /// 商品信息
        /// </summary>
        public List<BillItemInfoModel> BillHandItemGoodInfoList { get; set; }
        /// <summary>
        /// 服务信息
        /// </summary>
        public List<BillItemInfoModel> BillHandItemServeInfoList { get; set; }
        /// <summary>
        /// 套餐信息
        /// </summary>
        public List<BillItemInfoModel> BillHandItemPackageInfoList { get; set; }
        /// <summary>
        /// 文字大小
        /// </summary>
        public double ShowItemFontSize { get; set; }
        /// <summary>
        /// 套餐金额
        /// </summary>
        public decimal PackageMoeny { get; set; }
        /// <summary>
        /// 套餐数量
        /// </summary>
        public decimal PackageNumber { get; set; }
        /// <summary>
        /// 商品金额
        /// </summary>
        public decimal GoodsMoney { get; set; }
        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal GoodsNumber { get; set; }
        /// <summary>
        /// 服务金额
        /// </summary>
        public decimal ServerMoney { get; set; }
        /// <summary>
        /// 服务数量
        /// </summary>
        public decimal ServerNumber { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalMoney { get; set; }
       
        /// <summary>
        /// 商品布局位置  若不打印商品，则高度是0
        /// </summary>
        public Visibility GoodVisible { get; set; }
        /// <summary>
        /// 服务布局位置  若不打印服务，则高度是0
        /// </summary>
        public Visibility ServeVisble { get; set; }
        /// <summary>
        /// 套餐布局位置  若不打印套餐，则高度是0
        /// </summary>
        public Visibility PackageVisble { get; set; }
        /// <summary>
        /// 总计布局位置  若不打印总计，则高度是0
        /// </summary>
        public Visibility TotalMoneyVisble { get; set; }
    }
}

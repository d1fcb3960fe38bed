namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 商品销售统计模型
    /// </summary>
    public class GoodsConsumerRankModel
    {
        /// <summary>
        /// 商品编码
        /// </summary>
        public int GoodsPk { get; set; }
        /// <summary>
        /// 商品编号
        /// </summary>
        public string GoodsNo { get; set; }
        /// <summary>
        /// 商品名
        /// </summary>
        public string GoodsName { get; set; }
        /// <summary>
        /// 商品类型编码
        /// </summary>
        public int GoodsTypePk { get; set; }
        /// <summary>
        /// 商品类型
        /// </summary>
        public string GoodsTypeName { get; set; }
        /// <summary>
        /// 商品价格
        /// </summary>
        public decimal GoodsPrice { get; set; }
        /// <summary>
        /// 商品消费数量
        /// </summary>
        public decimal GoodsConsumerAmount { get; set; }
        /// <summary>
        /// 商品消费总额
        /// </summary>
        public decimal GoodsConsumerMoney { get; set; }
    }
}

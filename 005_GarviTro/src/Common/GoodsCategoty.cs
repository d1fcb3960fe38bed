namespace GarviTro.Common
{
    /// <summary>
    /// 商品大类（base_goods_type.i_type）：0 服务项目，1 商品
    /// </summary>
    public enum GoodsCategoty
    {
        Service = 0,
        Goods = 1
    }
}

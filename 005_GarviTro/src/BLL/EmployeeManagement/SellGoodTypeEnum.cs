namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// 销售商品类型 (bill_order_item.i_goods_type): 1 a product sold, 3 a gift.
    /// </summary>
    public enum SellGoodTypeEnum
    {
        ShangPin = 1,
        ZengPin = 3
    }
}

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    /// <summary>
    /// 消费项目的出单类型（bill_prestore_item.i_chuda_type）：转菜写入 8，与 ItemsComManager 的转菜一致
    /// </summary>
    public enum ChuDaType
    {
        CHUDA = 8
    }

    /// <summary>
    /// 消费项目的付款状态（bill_prestore_item.i_pay_status）：0 未付
    /// </summary>
    public enum PayType
    {
        Unpaid = 0
    }
}

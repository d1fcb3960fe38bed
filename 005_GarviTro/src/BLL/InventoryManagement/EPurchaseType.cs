namespace GarviTro.BLL.InventoryManagement
{
    public enum EPurchaseType
    {
        InputOrderType,   //入库
        ReturnOrderType,  //退库
        /// <summary>
        /// Use and damaged are in the opposite order to EInvRecordsType, so values don't map
        /// across.
        /// </summary>
        UseOrderType,     //消耗
        DamagedOrderType  //报损
    }
}

namespace GarviTro.BLL.InventoryManagement
{
    public enum EInvRecordsType
    {
        /// <summary>
        /// Numbered from 0 in order; add new kinds at the end so stored values keep their meaning.
        /// </summary>
        InputType,   //入库
        ReturnType,  //退库
        DamagedType, //报损
        UseType,     //消耗
        InventoryType, //盘点
        TransferType,  //调拨商品出库
        GiveType,       //赠送商品出库
        ReAuditType     //复合商品加工
    }
}

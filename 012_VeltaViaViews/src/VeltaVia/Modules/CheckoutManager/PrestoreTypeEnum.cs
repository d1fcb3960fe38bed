namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// 预存项目的种类（bill_prestore_item.i_prestore_type；0 为普通项目）
    /// </summary>
    public enum PrestoreTypeEnum
    {
        /// <summary>
        /// 员工赠送项目
        /// </summary>
        EmployeeGift = 1
    }
}

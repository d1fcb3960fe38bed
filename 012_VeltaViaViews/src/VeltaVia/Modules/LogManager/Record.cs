namespace VeltaVia.Modules.LogManager
{
    /// <summary>
    /// 记录每次会员卖酒加积分
    /// </summary>
    internal class Record
    {
        /// <summary>
        /// 记录会员卖酒加调整积分
        /// </summary>
        /// <param name="record_scene">记录场景</param>
        /// <param name="manager_type">管理类型</param>
        /// <param name="bill_no">订单编号</param>
        public static void RecordVipSaleTiaoZhengAcitityInvCheckBillNo(string record_scene, VeltaVia.Modules.ManagerType manager_type, string bill_no)
        {
        }

    }
}

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    ///     时间充值记录数据库操作
    /// </summary>
    public partial class MemberProfileManager
    {
        /// <summary>
        ///     添加; the saved record carries its new pk afterwards.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddRechargeTimeRecord(mem_recharge_time_record model)
        {
            var result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_recharge_time_record.Add(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }
    }
}

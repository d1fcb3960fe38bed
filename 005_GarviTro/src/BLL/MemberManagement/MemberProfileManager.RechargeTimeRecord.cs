using System.Linq;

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

        /// <summary>
        ///     删除
        /// </summary>
        public bool DeleteRechargeTimeRecord(int pk)
        {
            var result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var model = db.mem_recharge_time_record.FirstOrDefault(e => e.pk == pk);
                if (model != null)
                {
                    db.mem_recharge_time_record.Remove(model);
                    result = db.SaveChanges() > 0;
                }
            }
            return result;
        }

        /// <summary>
        ///     修改
        /// </summary>
        public bool UpdateRechargeTimeRecord(mem_recharge_time_record model)
        {
            var result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }
    }
}

using System.Linq;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        /// <summary>
        ///     按主键获取时间充值记录
        /// </summary>
        public mem_recharge_time_record GetModelRechargeTimeRecord(int pk)
        {
            mem_recharge_time_record result = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                result = db.mem_recharge_time_record.FirstOrDefault(c => c.pk == pk);
            }
            return result;
        }
    }
}

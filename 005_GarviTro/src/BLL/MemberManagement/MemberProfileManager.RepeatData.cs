using System.Linq;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    ///     重复会员资料
    /// </summary>
    public partial class MemberProfileManager
    {
        /// <summary>
        ///     True when another member record carries the same non-empty mobile number.
        /// </summary>
        private bool GetEmailMobilephone(mem_data model)
        {
            if (string.IsNullOrEmpty(model.v_mobile))
            {
                return false;
            }
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                return db.mem_data.Any(m => m.v_mobile == model.v_mobile && m.pk != model.pk);
            }
        }
    }
}

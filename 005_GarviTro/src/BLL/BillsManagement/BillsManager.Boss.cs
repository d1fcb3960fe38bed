using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 老板端上传用：全部未结账的预存流水（i_pay_status 为 0），调用方再按订单号分组
        /// </summary>
        public List<bill_prestore_item> GetBossPrestoreItemList()
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.i_pay_status == 0).OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }
    }
}

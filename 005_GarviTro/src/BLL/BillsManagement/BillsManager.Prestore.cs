using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 按订单号获取预存流水（账单条目）
        /// </summary>
        /// <param name="ddNo">订单号</param>
        /// <param name="isExcludeReturn">是否排除已退条目（i_status 为 1）</param>
        /// <returns></returns>
        public List<bill_prestore_item> GetPrestoreItemsDDModel(string ddNo, bool isExcludeReturn = false)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var query = db.bill_prestore_item.Where(item => item.v_bills_no == ddNo);
                if (isExcludeReturn)
                {
                    query = query.Where(item => item.i_status != 1);
                }
                modelList = query.OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 下单时间段内的服务项目预存流水
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<bill_prestore_item> GetXDPrestoreServerItemModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.i_item_classify == 0
                    && item.t_place_order_time >= startTime && item.t_place_order_time <= endTime)
                    .OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 下单时间段内的商品预存流水
        /// </summary>
        public List<bill_prestore_item> GetXDPrestoreGoodsItemModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.i_item_classify == 1
                    && item.t_place_order_time >= startTime && item.t_place_order_time <= endTime)
                    .OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 全部未结账的预存流水（i_pay_status 为 0）
        /// </summary>
        public List<bill_prestore_item> GetPrestoreItemModelList()
        {
            return GetBossPrestoreItemList();
        }

        /// <summary>
        /// 按操作状态获取预存流水（1 为服务中）
        /// </summary>
        public List<bill_prestore_item> GetPrestoreItemModelList(int opStatus)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.i_op_status == opStatus).OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        public List<bill_prestore_item> GetPrestoreItemModelListByOpStatus(int opStatus)
        {
            return GetPrestoreItemModelList(opStatus);
        }

        /// <summary>
        /// 下单时间段内的全部预存流水
        /// </summary>
        public List<bill_prestore_item> GetPrestoreItemModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.t_place_order_time >= startTime && item.t_place_order_time <= endTime)
                    .OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }
    }
}

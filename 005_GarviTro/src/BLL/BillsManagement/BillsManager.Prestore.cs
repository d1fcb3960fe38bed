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
            return GetXDPrestoreItemList(0, startTime, endTime);
        }

        /// <summary>
        /// 下单时间段内的商品预存流水
        /// </summary>
        public List<bill_prestore_item> GetXDPrestoreGoodsItemModelList(DateTime startTime, DateTime endTime)
        {
            return GetXDPrestoreItemList(1, startTime, endTime);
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

        /// <summary>
        /// 下单时间段内的全部预存流水
        /// </summary>
        public List<bill_prestore_item> GetPrestoreItemModelList(DateTime startTime, DateTime endTime)
        {
            return GetXDPrestoreItemList(null, startTime, endTime);
        }

        /// <summary>
        /// 下单时间段内的预存流水，classify 为空时不分商品与服务
        /// </summary>
        private List<bill_prestore_item> GetXDPrestoreItemList(int? classify, DateTime startTime, DateTime endTime)
        {
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var query = db.bill_prestore_item.Where(item => item.t_place_order_time >= startTime && item.t_place_order_time <= endTime);
                if (classify.HasValue)
                {
                    query = query.Where(item => item.i_item_classify == classify.Value);
                }
                return query.OrderBy(item => item.pk).ToList();
            }
        }

        /// <summary>
        /// 订单的超时加钟预存流水（i_item_list_type 为 7）
        /// </summary>
        public List<bill_prestore_item> GetPrestoreItemsDDModelForOberTimeItem(string ddNo)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.v_bills_no == ddNo && item.i_item_list_type == "7")
                    .OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 订单中按结账状态的预存流水
        /// </summary>
        /// <param name="ddNo">订单号</param>
        /// <param name="payStatus">结账状态（0 未结账）</param>
        public List<bill_prestore_item> GetPrestoreItemsPayDDModel(string ddNo, int payStatus)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.v_bills_no == ddNo && item.i_pay_status == payStatus)
                    .OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 套餐的营业品项目（v_relevance_key 为套餐主体的 v_dishes_key）
        /// </summary>
        public List<bill_prestore_item> GetPrestoreItemsTaoCanModel(string dishesKey)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.v_relevance_key == dishesKey)
                    .OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 房间内手牌账单（i_status 为 0 或 1 的订单）的预存流水
        /// </summary>
        /// <param name="roomPk">房间 pk</param>
        /// <param name="isExcludeReturn">是否排除已退条目（i_status 为 1）</param>
        public List<bill_prestore_item> GetoomHandPrestoreItemModelList(int roomPk, bool isExcludeReturn)
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                var ddnos = db.bill_order_data.Where(a => a.i_room_pk == roomPk && (a.i_status == 1 || a.i_status == 0)).Select(a => a.v_no);
                var query = db.bill_prestore_item.Where(item => ddnos.Contains(item.v_bills_no));
                if (isExcludeReturn)
                {
                    query = query.Where(item => item.i_status != 1);
                }
                modelList = query.OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 全部未结账的服务项目预存流水
        /// </summary>
        public List<bill_prestore_item> GetPrestoreServerItemModelList()
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.i_item_classify == 0 && item.i_pay_status == 0)
                    .OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 待语音播报的已下单预存流水（i_voice_broadcast 为 0，未退）
        /// </summary>
        public List<bill_prestore_item> GetVoicePrestoreItemList()
        {
            List<bill_prestore_item> modelList = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.bill_prestore_item.Where(item => item.i_voice_broadcast == 0 && item.i_op_status == 1 && item.i_status != 1)
                    .OrderBy(item => item.pk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 根据账单号获取下单批次值（已有最大 i_ldpc 加一）
        /// </summary>
        public int getLDPCBatch(string ddNo)
        {
            int i = 0;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                i = db.bill_prestore_item.Where(item => item.v_bills_no == ddNo).Max(item => item.i_ldpc) ?? 0;
            }
            return ++i;
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 商品未结账（i_pay_status 为 0）且未退（i_status 不为 1）的预存数量，库存计算时从现存量中扣除
        /// </summary>
        /// <param name="goodsPk">商品 pk（i_item_classify 为 1 的 i_item_pk）</param>
        public decimal GetNoCheckoutPrestoreItemList(int goodsPk)
        {
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                return db.bill_prestore_item.Where(item => item.i_item_classify == 1 && item.i_item_pk == goodsPk
                    && item.i_pay_status == 0 && item.i_status != 1)
                    .Sum(item => item.f_amount) ?? 0m;
            }
        }

        /// <summary>
        /// 多个商品的未结账预存数量，键为商品 pk；没有未结账记录的商品不在字典中
        /// </summary>
        public Dictionary<int, decimal> GetNoCheckoutPrestoreItemList(List<int> goodsPks)
        {
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                return db.bill_prestore_item.Where(item => item.i_item_classify == 1 && item.i_item_pk.HasValue
                    && goodsPks.Contains(item.i_item_pk.Value) && item.i_pay_status == 0 && item.i_status != 1)
                    .GroupBy(item => item.i_item_pk.Value)
                    .ToDictionary(g => g.Key, g => g.Sum(item => item.f_amount) ?? 0m);
            }
        }

        /// <summary>
        /// 某商品或服务项目（按 pk 与编号）的未结账预存数量
        /// </summary>
        public decimal GetNoCheckoutPrestoreItemList(int itemPk, string itemNo)
        {
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                return db.bill_prestore_item.Where(item => item.i_item_pk == itemPk && item.v_item_no == itemNo
                    && item.i_pay_status == 0 && item.i_status != 1)
                    .Sum(item => item.f_amount) ?? 0m;
            }
        }

        /// <summary>
        /// 全部预存流水
        /// </summary>
        public List<bill_prestore_item> GetPrestoreItemList()
        {
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                return db.bill_prestore_item.OrderBy(item => item.pk).ToList();
            }
        }

        /// <summary>
        /// 账单商品销量调整：sign 小于 0 时账单的商品明细（i_goods_type 为 1）记为已退，不再计入已售数量；
        /// 大于 0 时恢复为未退
        /// </summary>
        /// <param name="bill">账单</param>
        /// <param name="sign">-1 冲销，1 恢复</param>
        public bool UpdateBillGoodsPORSales(bill_order_data bill, int sign)
        {
            if (bill == null || string.IsNullOrEmpty(bill.v_no))
                return false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                List<bill_order_item> items = db.bill_order_item.Where(p => p.v_bill_no == bill.v_no && p.i_goods_type == 1).ToList();
                foreach (bill_order_item item in items)
                {
                    item.i_return_status = sign < 0 ? 1 : 0;
                }
                return db.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 清理账单的商品/项目订单明细（bill_order_item）
        /// </summary>
        /// <param name="bill">账单</param>
        public bool ClearBillGcoItemOrderDetail(bill_order_data bill)
        {
            if (bill == null || string.IsNullOrEmpty(bill.v_no))
                return false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                List<bill_order_item> items = db.bill_order_item.Where(p => p.v_bill_no == bill.v_no).ToList();
                db.bill_order_item.RemoveRange(items);
                return db.SaveChanges() > 0;
            }
        }
    }
}

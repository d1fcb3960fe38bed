/*
 * Performs insert, update, delete and full-list operations on item price scheme rows. Each method
 * opens its own zenraren_vip_proEntitiesConn context and disposes it before returning, so entities
 * passed in or returned are not tracked afterwards. The write methods report success only when
 * SaveChanges writes at least one entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 项目收费方案管理
    /// </summary>
    public partial class PriceSchemeManager
    {
        /// <summary>
        /// 添加项目收费方案
        /// </summary>
        public bool addPriceScheme(base_item_price_scheme model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn connVip = new zenraren_vip_proEntitiesConn())
            {
                connVip.base_item_price_scheme.Add(model);
                // SaveChanges returns the number of entries written, so one inserted row gives 1
                // and the method returns true.
                flag = connVip.SaveChanges() > 0;
            }
            return flag;
        }
        /// <summary>
        /// 更新项目收费方案
        /// </summary>
        public bool UpdatePriceScheme(base_item_price_scheme model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn connVip = new zenraren_vip_proEntitiesConn())
            {
                connVip.base_item_price_scheme.Attach(model);
                // Attach alone leaves the entity Unchanged, so nothing would be saved; marking it
                // Modified writes every mapped column from model to the row with the same key.
                connVip.Entry(model).State = System.Data.Entity.EntityState.Modified;
                flag = connVip.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 删除项目收费方案
        /// </summary>
        public bool DeletePriceScheme(int pk)
        {
            bool flag = false;
            base_item_price_scheme model = null;
            using (zenraren_vip_proEntitiesConn connVip = new zenraren_vip_proEntitiesConn())
            {
                model = connVip.base_item_price_scheme.FirstOrDefault(id => id.pk == pk);
                if (model == null)
                {
                    // If no row has this pk, the method returns false without calling SaveChanges,
                    // and the using block still disposes the context.
                    return false;
                }
                connVip.base_item_price_scheme.Remove(model);
                flag = connVip.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 获取项目收费方案列表
        /// </summary>
        public List<base_item_price_scheme> getPriceSchemeList()
        {
            List<base_item_price_scheme> itemPriceSchemesList = null;
            using (zenraren_vip_proEntitiesConn connVip = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table with no filter, and ToList runs the query before the
                // context is disposed.
                itemPriceSchemesList = connVip.base_item_price_scheme.ToList();
            }
            return itemPriceSchemesList;
        }
    }
}

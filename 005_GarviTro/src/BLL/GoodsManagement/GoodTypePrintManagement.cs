/*
 * Provides add, update, delete and lookup of good-type print records through an Entity Framework
 * context, with each call opening and disposing its own context so no tracked entities outlive a
 * method. The lookup filters by room area, good type and a site value resolved from this machine's
 * MAC address, so two clients can get different records for the same pair. Callers reach it
 * through one shared instance.
 */
using System.Data.Entity.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BaseDataManagement;
namespace GarviTro.BLL.GoodsManagement
{
    public class GoodTypePrintManagement
    {
        /// <summary>
        /// Created eagerly when the type is first used; the class keeps no other state, so sharing
        /// it carries nothing between calls.
        /// </summary>
        static GoodTypePrintManagement instance=new GoodTypePrintManagement();
        public static GoodTypePrintManagement Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// 添加商品分类打印
        /// </summary>
        /// <param name="model">商品分类打印实体</param>
        public bool AddGoodTypePrint(base_good_type_print model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                entity.base_good_type_print.Add(model);
                // SaveChanges returns the count of rows written, so true means the insert affected
                // at least one row.
                flag = entity.SaveChanges() > 0;
            }
            return flag;
        }
        /// <summary>
        /// 更改商品分类打印
        /// </summary>
        /// <param name="model">商品分类打印实体</param>
        public bool UpdateGoodTypePrint(base_good_type_print model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking Modified writes every property, so the model must
                // carry its key and full values; if no row matches the key, SaveChanges throws a
                // concurrency exception instead of returning false.
                entity.base_good_type_print.Attach(model);
                entity.Entry(model).State = System.Data.Entity.EntityState.Modified;
                flag = entity.SaveChanges() > 0;
            }
            return flag;
        }
        /// <summary>
        /// 删除商品分类打印内容
        /// </summary>
        /// <param name="pk">商品分类打印PK</param>
        public bool DelGoodTypePrint(int pk)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                base_good_type_print goodTypePrint = entity.base_good_type_print.FirstOrDefault(item => item.pk == pk);
                if (goodTypePrint == null)
                {
                    // Returning here still disposes the context, because the return is inside the
                    // using block.
                    return false;
                }
                entity.base_good_type_print.Remove(goodTypePrint);
                flag = entity.SaveChanges()>0;
            }
            return flag;
        }
        /// <summary>
        /// 获取商品分类对应的打印内容
        /// </summary>
        /// <param name="roomAreaPk">包房区域PK</param>
        /// <param name="goodTypePk">商品分类PK</param>
        public base_good_type_print GetGoodTypePrint(int roomAreaPk, int goodTypePk)
        {
            base_good_type_print goodTypePrint = null;
            // Resolved before the context opens; the result is matched against v_mac_address
            // below.
            string strLocalAddress = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // If several rows match all three values, FirstOrDefault returns one of them,
                    // with no ordering applied.
                    goodTypePrint = entity.base_good_type_print.FirstOrDefault(item => item.i_room_area_pk == (roomAreaPk) && item.i_good_type_pk == (goodTypePk) && item.v_mac_address == strLocalAddress);
                    if (goodTypePrint == null)
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return goodTypePrint;
        }
    }
}

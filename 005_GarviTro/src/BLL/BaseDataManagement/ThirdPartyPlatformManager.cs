/*
 * Provides create, read, update and delete access to coupon records in the base_coupons_info set
 * through the zenraren_vip_proEntitiesConn Entity Framework context, served from one shared
 * instance. Every method opens its own context in a using block and disposes it before returning,
 * so no tracking or data carries over from one call to the next. Entities returned by lookups come
 * from a context that is already disposed. Failures differ by method: add, update and delete let
 * exceptions reach the caller, while the two list methods swallow them and return null.
 */
namespace GarviTro.BLL.BaseDataManagement
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    public class ThirdPartyPlatformManager
    {
        /// <summary>
        /// Created by the static initializer; the class keeps no fields besides this, so callers
        /// can share the one instance.
        /// </summary>
        private static ThirdPartyPlatformManager instance = new ThirdPartyPlatformManager();
        public static ThirdPartyPlatformManager Instance
        {
            get { return instance; }
        }


        #region 优惠券信息增删改查

        /// <summary>
        /// 添加优惠券信息
        /// </summary>
        /// <param name="model">优惠券实体</param>
        /// <returns>int</returns>
        public int AddCouponsInfo(base_coupons_info model)
        {
            // A new context per call means the added entity is tracked only until this method
            // returns.
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    db.base_coupons_info.Add(model);
                    db.SaveChanges();
                    // If the key is database-generated, SaveChanges writes the new value back into
                    // model, so pk here is the inserted row's key.
                    return model.pk;
                }
                catch (Exception)
                {

                    throw;
                }


            }
        }

        /// <summary>
        /// 添加优惠券信息，返回是否成功
        /// </summary>
        /// <param name="model">优惠券实体</param>
        /// <returns>bool</returns>
        public bool AddCouponsInfoToFlag(base_coupons_info model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    db.base_coupons_info.Add(model);
                    // SaveChanges returns the count of written state entries, so one added row
                    // gives 1 and true; a database error throws instead of returning false.
                    result = db.SaveChanges() > 0;
                    return result;
                }
                catch (Exception)
                {

                    throw;
                }


            }

        }

        /// <summary>
        /// 修改优惠券信息
        /// </summary>
        /// <param name="model">优惠券实体</param>
        /// <returns>bool</returns>
        public bool UpdateCouponsInfo(base_coupons_info model)
        {
            // A null model returns false without opening a context.
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entity Modified makes the save update every
                // mapped column of the row with this pk. Any field the caller left at its default
                // overwrites the stored value. If no row has that pk, SaveChanges throws a
                // concurrency exception rather than returning false.
                db.base_coupons_info.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                result = db.SaveChanges() > 0;
                return result;
            }
        }

        /// <summary>
        /// 删除优惠券信息
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>bool</returns>
        public bool DeleteCouponsInfo(int pk)
        {
            bool result = false;
            base_coupons_info bm = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs an entity tracked by this context;
                // an unknown pk returns false and deletes nothing.
                bm = db.base_coupons_info.FirstOrDefault(p => p.pk == pk);
                if (bm == null)
                {
                    return false;
                }
                db.base_coupons_info.Remove(bm);
                result = db.SaveChanges() > 0;
                return result;
            }
        }

        /// <summary>
        /// 根据主键获取优惠券信息
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>优惠券实体</returns>
        public base_coupons_info GetCouponsInfoModel(int pk)
        {
            base_coupons_info bm = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The result is the matching row or null; both branches below return bm as is.
                bm = db.base_coupons_info.FirstOrDefault(p => p.pk == pk);
                if (bm == null)
                {
                    return null;
                }
                else
                {
                    return bm;
                }
            }
        }

        /// <summary>
        /// 根据webID获取优惠券信息（所有，无论已生成还是未生成）
        /// </summary>
        /// <param name="webId">电子券webID</param>
        /// <returns>优惠券实体</returns>
        public base_coupons_info GetWebIdToCouponsInfoModel(int webId)
        {
            base_coupons_info bm = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // If several rows share i_web_id, FirstOrDefault has no ordering, so which one
                // comes back is not fixed.
                bm = db.base_coupons_info.FirstOrDefault(p => p.i_web_id == webId);
                if (bm == null)
                {
                    return null;
                }
                else
                {
                    return bm;
                }
            }
        }


        /// <summary>
        /// 获取优惠券信息列表
        /// </summary>
        /// <returns>List类型的结果集</returns>
        public List<base_coupons_info> GetCouponsInfoModelList()
        {

            List<base_coupons_info> lstModel = null;
            try
            {
                // Any exception leaves lstModel null, so callers get null on failure but an empty
                // list when the set has no rows.
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    lstModel = db.base_coupons_info.ToList();
                }
            }
            catch (Exception)
            {

            }
            return lstModel;

        }


        /// <summary>
        /// 获取指定关联类型及对应编号的优惠券列表
        /// </summary>
        /// <param name="type">关联类型</param>
        /// <param name="no">关联类型对应的编号</param>
        /// <returns>List类型的结果集</returns>
        public List<base_coupons_info> GetCouponsGLPXList(int type, string no)
        {

            List<base_coupons_info> lstModel = null;
            try
            {
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    // Both the relation type and the item code must match; no match gives an empty
                    // list, not null.
                    lstModel = db.base_coupons_info.Where(p => p.i_relation_type == type && p.v_item_code == no).ToList();
                }
            }
            catch (Exception)
            {

            }
            return lstModel;

        }

        /// <summary>
        /// 根据抖音SKU，获取优惠券产品信息
        /// </summary>
        /// <param name="v_sku_douyin_id">抖音SKU</param>
        /// <param name="i_zxhx">附加查询条件，小于0时忽略</param>
        /// <returns>优惠券实体</returns>
        public base_coupons_info getjstcModelByDouYinID(string v_sku_douyin_id, int i_zxhx = -1)
        {
            base_coupons_info bm = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only values of 0 or more add the i_dy_zxhx filter. For example, i_zxhx = 2 finds
                // the first row with this SKU and i_dy_zxhx 2, while the default -1 or any
                // negative value matches on the SKU alone.
                if (i_zxhx > -1)
                {
                    bm = db.base_coupons_info.FirstOrDefault(p => p.v_sku_douyin_id == v_sku_douyin_id && p.i_dy_zxhx == i_zxhx);
                }
                else
                {
                    bm = db.base_coupons_info.FirstOrDefault(p => p.v_sku_douyin_id == v_sku_douyin_id);
                }
                if (bm == null)
                {
                    return null;
                }
                else
                {
                    return bm;
                }
            }
        }

        /// <summary>
        /// 根据美团SKU，获取优惠券产品信息
        /// </summary>
        /// <param name="v_sku_meituan_id">美团SKU</param>
        /// <param name="i_zxhx">附加查询条件，小于0时忽略</param>
        /// <returns>优惠券实体</returns>
        public base_coupons_info getjstcModelByMeiTuanID(string v_sku_meituan_id, int i_zxhx = -1)
        {
            base_coupons_info bm = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Same rule as the Douyin lookup, but the filter is i_mt_zxhx: a negative i_zxhx
                // matches on the Meituan SKU alone.
                if (i_zxhx > -1)
                {
                    bm = db.base_coupons_info.FirstOrDefault(p => p.v_sku_meituan_id == v_sku_meituan_id && p.i_mt_zxhx == i_zxhx);
                }
                else
                {
                    bm = db.base_coupons_info.FirstOrDefault(p => p.v_sku_meituan_id == v_sku_meituan_id);
                }
                if (bm == null)
                {
                    return null;
                }
                else
                {
                    return bm;
                }
            }
        }

        /// <summary>
        /// 根据关联对象编号，获取优惠券产品信息
        /// </summary>
        /// <param name="v_item_code">关联对象编号</param>
        /// <param name="i_relation_type">关联类型</param>
        /// <returns>优惠券实体</returns>
        public base_coupons_info getModelByGlNo(string v_item_code, int i_relation_type)
        {
            base_coupons_info bm = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {

                // Uses the same two conditions as GetCouponsGLPXList but returns only the first
                // matching row, or null when none matches.
                bm = db.base_coupons_info.FirstOrDefault(p => p.v_item_code == v_item_code && p.i_relation_type == i_relation_type);

                if (bm == null)
                {
                    return null;
                }
                else
                {
                    return bm;
                }
            }
        }

        #endregion
    }
}

/*
 * Provides data access for goods, goods categories, units, unit-conversion relations, suppliers
 * and service items, all reached through one shared instance. Most methods open a fresh
 * zenraren_vip_proEntitiesConn context, run one query or one SaveChanges, and dispose it, so the
 * entities they return are detached. Later edits reach the database only through the Update
 * methods, which re-attach an entity and mark every column modified. Categories are stored flat,
 * with v_parent_no holding the parent's v_no; GetSons and GetSonList walk that tree so the list
 * queries can gather a category together with its descendants. The "max number" helpers derive new
 * codes by taking the highest existing v_no and adding one, while modifyDataServerItemValue writes
 * raw SQL to two schemas instead of using the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Collections;
using System.Data.Common;
using MySql.Data.MySqlClient;
using GarviTro.Common;

namespace GarviTro.BLL.GoodsManagement
{
    public class GoodsManagement
    {
        #region 单例
        /// <summary>
        /// Set once by the static constructor and never reassigned, so Instance is non-null from
        /// its first read on.
        /// </summary>
        private static GoodsManagement instance;
        public static GoodsManagement Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// The CLR runs this type initializer once, before the first access to Instance, which
        /// creates the shared object.
        /// </summary>
        static GoodsManagement()
        {
            instance = new GoodsManagement();
        }
        #endregion
        #region 商品管理

        /// <summary>
        /// 新增商品信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddGoods(base_goods_info model)
        {
            // The entity is inserted as given, and a positive row count from SaveChanges is the
            // only success signal. Any database or validation exception propagates to the caller
            // instead of producing false.
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.base_goods_info.Add(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        public int AddGoodsPk(base_goods_info model)
        {
            // This returns the key instead of a flag. It relies on SaveChanges writing the
            // store-generated pk back into model, so the value read after the context is disposed
            // is the new row's key; a failed insert throws before any value is returned.
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.base_goods_info.Add(model);
                dbentity.SaveChanges();
            }
            return model.pk;
        }
        /// <summary>
        /// 获取商品最大排序序号
        /// </summary>
        /// <returns></returns>
        public int GetGoodMaxPxxh()
        {
            int arr = 0;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Max is evaluated in SQL over the nullable i_pxxh column. The table needs at
                // least one row with a non-null i_pxxh, because a null Max makes reading Value
                // throw.
                arr = dbentity.base_goods_info.Max(t => t.i_pxxh).Value;
            }
            return arr;
        }
        /// <summary>
        /// 编辑商品信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateGoods(base_goods_info model)
        {
            // A null model returns false before any context is created.
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Attach plus EntityState.Modified makes SaveChanges issue an UPDATE of every
                // mapped column, keyed by pk, without reading the row first. The caller must pass
                // a fully populated entity, since any property left at its default is written as
                // that default; when no row has that pk, EF raises a concurrency exception rather
                // than returning false.
                dbentity.base_goods_info.Attach(model);
                dbentity.Entry(model).State = EntityState.Modified;
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除商品信息
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteGoods(int pk)
        {
            bool result = false;
            base_goods_info model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // The unit relations and the goods row are removed under one explicit transaction,
                // so either both disappear or neither does.
                using (var r = dbentity.Database.BeginTransaction())
                {
                    try
                    {
                        model = dbentity.base_goods_info.FirstOrDefault(t => t.pk == pk);
                        if (model == null)
                        {
                            // Returning here leaves the using blocks and disposes the uncommitted
                            // transaction. Nothing has been changed yet, so the answer is simply
                            // false.
                            return false;
                        }
                        List<base_goods_unit_relation> item_lists = dbentity.base_goods_unit_relation.Where(t => t.i_info_pk == model.pk).ToList();
                        // Relations whose i_info_pk points at this goods are queued for deletion
                        // before the goods row, and the single SaveChanges below sends all the
                        // deletes together. For a goods with three relations it reports 4 affected
                        // rows, so result becomes true.
                        dbentity.base_goods_unit_relation.RemoveRange(item_lists);
                        dbentity.base_goods_info.Remove(model);
                        result = dbentity.SaveChanges() > 0;
                        r.Commit();
                    }
                    catch
                    {
                        // The exception is discarded after the rollback, so a failed delete
                        // returns the same false as a missing pk.
                        r.Rollback();
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// 判断货品是否被引用
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool HasUseGoodsInfo(int pk)
        {
            // Looks for the goods pk in inventory-check, purchase-storage and transfer item rows,
            // in that order, and returns true at the first hit. False means none of the three
            // tables references it.
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                //盘点
                if (dbentity.inv_inventory_check_item.Where(t => t.i_goods == pk).FirstOrDefault() != null)
                {
                    return true;
                }
                //采购入库
                if (dbentity.inv_purchase_stor_item.Where(t => t.i_goods_pk == pk).FirstOrDefault() != null)
                {
                    return true;
                }
                //调拨
                if (dbentity.inv_transfer_item.Where(t => t.i_goods == pk).FirstOrDefault() != null)
                {
                    return true;
                }
            }
            return result;
        }
        /// <summary>
        /// 获取商品实体根据序列号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_goods_info GetGoodsModel(int pk)
        {
            base_goods_info model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // An unknown pk yields null rather than an exception, and the returned entity is
                // detached once the context is disposed.
                model = dbentity.base_goods_info.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取商品最大编号
        /// </summary>
        /// <returns></returns>
        public string GetGoodsMaxNo()
        {
            // "1001" is the result when the goods table is empty.
            string no = "1001";
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Every goods row is loaded and ordered in memory by
                // DataExtensions.ConvertObjectToInt(v_no), a call that Entity Framework could not
                // translate to SQL.
                var goods_info = dbentity.base_goods_info.ToList().OrderByDescending(t => DataExtensions.ConvertObjectToInt(t.v_no)).FirstOrDefault();
                if (goods_info != null)
                {
                    // The top code is parsed with int.TryParse and incremented, so "1050" gives
                    // "1051". A top code that does not parse becomes 0 and gives "1".
                    int no_num; int.TryParse(goods_info.v_no, out no_num);
                    no = (no_num + 1).ToString();
                }
            }
            return no;
        }
        /// <summary>
        /// 获取商品实体根据编号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_goods_info GetGoodsNoModel(string vNo)
        {
            base_goods_info model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Matches v_no exactly. When several rows share a number, whichever row the
                // database returns first is used.
                model = dbentity.base_goods_info.FirstOrDefault(t => t.v_no == vNo);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取商品所有信息
        /// </summary>
        /// <returns></returns>
        public List<base_goods_info> GetGoodsModelList()
        {
            List<base_goods_info> list = null;

            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole goods table; an empty table gives an empty list, not null.
                list = dbentity.base_goods_info.ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据商品类型、单位类型获取商品集合
        /// </summary>
        /// <param name="typePK"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public List<base_goods_info> GetGoodsItemList(int typePK, string typeName)
        {
            List<base_goods_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Both the type pk and the type name copied onto the goods row must match. A row
                // whose stored v_type_name differs from typeName is left out even when i_type_pk
                // matches.
                list = dbentity.base_goods_info.Where(t => t.i_type_pk == typePK && t.v_type_name == typeName).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据单位类型获取商品集合
        /// </summary>
        /// <param name="typePK"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public List<base_goods_info> GetGoodsItemSToUnitList(int unitPK, string unitName)
        {
            List<base_goods_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // The same two-field match as GetGoodsItemList, applied to i_unit_pk and the
                // stored v_unit_name.
                list = dbentity.base_goods_info.Where(t => t.i_unit_pk == unitPK && t.v_unit_name == unitName).ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据商品序号获取商品信息列表
        /// </summary>
        /// <param name="goods">有warehouse_relation=1的标识，并且有库存的数据</param>
        /// <returns></returns>
        public List<base_goods_info> GetInvGoodsModelList(List<int> goods)
        {
            List<base_goods_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // The ids are copied to an array so Contains can be translated into an SQL IN
                // list, and goods must not be null. Only rows with i_manage_inv equal to 1 are
                // kept, and ids with no matching row are ignored.
                int[] goodsArray = goods.ToArray();
                var le = dbentity.base_goods_info.Where(g => goodsArray.Contains(g.pk) && g.i_manage_inv == 1);
                if (le != null)
                {
                    list = le.ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 根据大类型获取商品集合
        /// </summary>
        /// <param name="typepk"></param>
        /// <returns></returns>
        public List<base_goods_info> GetGoodsModelList(int typepk)
        {
            List<base_goods_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                list = dbentity.base_goods_info.Where(t => t.i_type_pk == typepk).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据类型编号获取类型下商品集合
        /// </summary>
        /// <param name="v_no"></param>
        /// <returns></returns>
        public List<base_goods_info> GetGoodsModelList(string v_no, string searchTxt = "")//匹配编号和名称
        {
            List<base_goods_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Collects the pk of the i_type 1 category with this v_no, plus the pks of its
                // descendants. When no category matches, types stays empty and the queries below
                // return an empty list, not all goods.
                List<int> types = new List<int>();
                var one_type = dbentity.base_goods_type.Where(t => t.v_no == v_no && t.i_type == 1).FirstOrDefault();
                if (one_type != null)
                {
                    types.Add(one_type.pk);
                    // The whole category table is loaded once, so GetSons can walk the tree in
                    // memory instead of issuing a query per level.
                    List<base_goods_type> all_lists = dbentity.base_goods_type.ToList();
                    var child_lists = GetSons(all_lists, one_type.v_no,1);// 获取对应节点下的所有子节点对象集合
                    if (child_lists != null && child_lists.Count > 0)
                    {
                        foreach (var item in child_lists)
                        {
                            // GetSons yields each direct child twice, and this check keeps every
                            // pk once. Descendants below the direct children are included whatever
                            // their i_type.
                            if (!types.Contains(item.pk))
                            {
                                types.Add(item.pk);
                            }
                        }
                    }
                }
                int[] typeArray = types.ToArray();
                if (!string.IsNullOrEmpty(searchTxt))
                {
                    // searchTxt is matched as a substring (SQL LIKE) against name, short code or
                    // number, within the collected categories. With "12", a goods numbered "1012"
                    // and one named with "12" both match.
                    list = dbentity.base_goods_info.Where(t => typeArray.Contains(t.i_type_pk) && (t.v_name.Contains(searchTxt) || t.v_short_code.Contains(searchTxt) || t.v_no.Contains(searchTxt))).ToList();
                }
                else
                {
                    list = dbentity.base_goods_info.Where(t => typeArray.Contains(t.i_type_pk)).ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取商品版本信息
        /// </summary>
        /// <returns></returns>
        public List<base_goods_info> GetGoodsInfoModelListWebVersion()
        {
            List<base_goods_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // The first Select runs in SQL and fetches only i_version, pk, v_no and v_name.
                // The second Select builds base_goods_info objects in memory, because LINQ to
                // Entities does not allow constructing a mapped entity type inside a query, and
                // every other property stays at its default.
                list = dbentity.base_goods_info.Select(t => new { t.i_version, t.pk, t.v_no, t.v_name }).ToList().Select(e => new base_goods_info { i_version = e.i_version, pk = e.pk, v_no = e.v_no, v_name = e.v_name }).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据商品名称、商品价格获取商品信息
        /// </summary>
        /// <param name="v_name"></param>
        /// <param name="goodsPrice"></param>
        /// <returns></returns>
        public base_goods_info GetGoodsModel(string v_name, decimal goodsPrice)
        {
            base_goods_info model = null;

            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Name and retail price must both match as decimals, so 12.50 equals 12.5, but any
                // real price difference yields null.
                model = dbentity.base_goods_info.FirstOrDefault(t => t.v_name == v_name && t.f_retail_price == goodsPrice);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        #endregion

        #region 商品类别
        /// <summary>
        /// 新增商品分类信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddGoodsType(base_goods_type model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // A plain insert; no check for an existing v_no with the same i_type is made here.
                dbentity.base_goods_type.Add(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 编辑商品分类信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateGoodsType(base_goods_type model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same full-row overwrite as UpdateGoods, so fields such as i_sort_num
                // and v_parent_no are written from model exactly as passed.
                dbentity.base_goods_type.Attach(model);
                dbentity.Entry(model).State = EntityState.Modified;
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除商品分类信息
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteGoodsType(int pk)
        {
            bool result = false;
            base_goods_type model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Only this category row is removed. Child categories whose v_parent_no holds its
                // v_no, and goods or service items carrying its pk, are left as they are.
                model = dbentity.base_goods_type.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return false;
                }
                dbentity.base_goods_type.Remove(model);
                result = dbentity.SaveChanges() > 0;
            }

            return result;
        }
        /// <summary>
        /// 获取商品分类信息实体根据序列号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_goods_type GetGoodsTypeModel(int pk)
        {
            base_goods_type model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // An unknown pk yields null; any database exception is rethrown to the caller.
                    model = dbentity.base_goods_type.FirstOrDefault(t => t.pk == pk);
                    if (model == null)
                    {
                        return null;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取商品分类信息实体根据商品分类编号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_goods_type GetGoodsTypeModel(string goodTypeNo)
        {
            base_goods_type model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    model = dbentity.base_goods_type.FirstOrDefault(t => t.v_no == goodTypeNo);
                    if (model == null)
                    {
                        return null;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            return model;
        }
        /// <summary>
        ///  获取商品分类信息实体根据商品分类编号和获取商品分类信息实体
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_goods_type GetGoodsTypeModel(string goodTypeNo, int type)
        {
            base_goods_type model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Narrows the number lookup to a single i_type, matching how GetSons and
                    // GetGoodsTypeIdList separate category trees by i_type.
                    model = dbentity.base_goods_type.FirstOrDefault(t => t.v_no == goodTypeNo && t.i_type == type);
                    if (model == null)
                    {
                        return null;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取绑定树节点数据
        /// </summary>
        /// <returns></returns>
        public List<base_goods_type> GetGoodsTypeModelList()
        {
            List<base_goods_type> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // The whole category table is returned in i_sort_num order; GetTypeModelList below
                // applies the same order restricted to one i_type.
                list = dbentity.base_goods_type.OrderBy(t => t.i_sort_num).ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取绑定树节点数据(去根节点)
        /// </summary>
        /// <returns></returns>
        public List<base_goods_type> GetTypeModelList(int type)
        {
            List<base_goods_type> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                list = dbentity.base_goods_type.OrderBy(t => t.i_sort_num).Where(t => t.i_type == type).ToList();
            }
            return list;
        }
        /// <summary>
        ///根据商品大类型获取下级中分类信息
        /// </summary>
        /// <returns></returns>
        public List<base_goods_type> GetGoodTypeModelList(int type)
        {
            List<base_goods_type> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Rows whose v_parent_no is "0" are excluded, so only categories with some other
                // parent code are returned for this i_type.
                list = dbentity.base_goods_type.OrderBy(t => t.i_sort_num).Where(t => t.i_type == type && t.v_parent_no != "0").ToList();
            }
            return list;
        }
        /// <summary>
        ///根据商品大类型和上级代码获取商品分类信息
        /// </summary>
        /// <returns></returns>
        public List<base_goods_type> GetParentNoTypeModelList(string parent_no, int i_type)
        {
            List<base_goods_type> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Returns only the direct children of parent_no within i_type, not deeper
                // descendants. GetGoodsTypeIdList is the method that walks the whole subtree.
                list = dbentity.base_goods_type.Where(t => t.v_parent_no == parent_no && t.i_type == i_type).OrderBy(t => t.i_sort_num).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据商品编号和类型获取商品类型编号集合
        /// </summary>
        /// <param name="v_no"></param>
        /// <param name="i_type"></param>
        /// <returns></returns>
        public List<int> GetGoodsTypeIdList(string v_no, int i_type)
        {
            List<int> list = new List<int>();
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // When several categories share the number and i_type, the first in i_sort_num
                // order is chosen, and its pk leads the returned list.
                var one_type = dbentity.base_goods_type.OrderBy(t => t.i_sort_num).Where(t => t.v_no == v_no && t.i_type == i_type).FirstOrDefault();
                if (one_type != null)
                {
                    list.Add(one_type.pk);
                    List<base_goods_type> all_lists = dbentity.base_goods_type.OrderBy(t => t.i_sort_num).ToList();
                    // GetSons yields the direct children, filtered by i_type, followed by every
                    // descendant from GetSonList, and the Contains check removes the repeats. For
                    // category 1001 with children 1002 and 1003 and grandchild 1004, the list
                    // holds their pks in the order 1001, 1002, 1003, 1004.
                    var child_nos = GetSons(all_lists, one_type.v_no, i_type);// 获取对应节点下的所有子节点对象集合
                    foreach (var item in child_nos)
                    {
                        if (!list.Contains(item.pk))
                        {
                            list.Add(item.pk);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 获取绑定树节点数据（不包含收款类型）
        /// </summary>
        /// <returns></returns>
        public List<base_goods_type> GetGoodsTypeModelListNoAllType()
        {
            List<base_goods_type> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // The same exclusion of v_parent_no "0" as GetGoodTypeModelList, applied across
                // every i_type.
                list = dbentity.base_goods_type.OrderBy(t => t.i_sort_num).Where(t => t.v_parent_no != "0").ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取绑定树节点数据版本信息
        /// </summary>
        /// <returns></returns>
        public List<base_goods_type> GetGoodsTypeModelListWebVersion(int type)
        {
            List<base_goods_type> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same two-step projection as the goods version list, restricted to this
                // i_type and to rows whose v_parent_no is not "0", and carries i_type as well.
                list = dbentity.base_goods_type.Where(t => t.i_type == type && t.v_parent_no != "0").Select(t => new { t.i_version, t.i_type, t.pk, t.v_no, t.v_name }).ToList().Select(e => new base_goods_type { i_version = e.i_version, i_type = e.i_type, pk = e.pk, v_no = e.v_no, v_name = e.v_name }).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据商品分类类型获取商品分类最大编号
        /// </summary>
        /// <param name="i_type_pk"></param>
        /// <param name="v_typeno"></param>
        /// <returns></returns>
        public string MaxGetGoodsTypeNo(int i_type)
        {
            // An empty string is the result whenever anything throws, because the catch below
            // discards the exception.
            string arr = "";
            try
            {
                List<base_goods_type> list = null;
                using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
                {
                    list = dbentity.base_goods_type.Where(t => t.i_type == i_type).ToList();
                    if (list != null && list.Count > 0)
                    {
                        // Rows of this i_type are loaded and ordered in memory by
                        // v_no.ConvertStringToInt(). The top code is parsed and incremented, so
                        // "2010" gives "2011", and a top code that does not parse gives "1".
                        var m = list.OrderByDescending(t => t.v_no.ConvertStringToInt()).FirstOrDefault();
                        int no; int.TryParse(m.v_no, out no);
                        arr = (no + 1).ToString();
                    }
                    else
                    {
                        // When the type has no rows, i_type 0 starts at "2002" and any other
                        // i_type starts at "1002".
                        if (i_type == 0)
                        {
                            arr = 2002.ToString();
                        }
                        else
                        {
                            arr = 1002.ToString();
                        }
                    }
                }
            }
            catch
            {
            }

            return arr;

        }
        #endregion
        #region 商品单位
        /// <summary>
        /// 新增商品单位表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddGoodsUnit(base_goods_unit model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.base_goods_unit.Add(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 编辑商品单位表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateGoodsUnit(base_goods_unit model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.base_goods_unit.Attach(model);
                dbentity.Entry(model).State = EntityState.Modified;
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除商品单位表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteGoodsUnit(int pk)
        {
            bool result = false;
            base_goods_unit model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // No reference check is made before deleting; HasGoodsUnitData performs that check
                // separately.
                model = dbentity.base_goods_unit.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return false;
                }
                dbentity.base_goods_unit.Remove(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 判断单位是否被引用
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool HasGoodsUnitData(int pk)
        {
            bool result = false;
            // Looks for the unit pk in goods i_unit_pk and in the i_input_unit of purchase-storage
            // and transfer items, returning true at the first match.
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                //商品信息
                if (dbentity.base_goods_info.Where(t => t.i_unit_pk == pk).FirstOrDefault() != null)
                {
                    return true;
                }
                //采购入库
                if (dbentity.inv_purchase_stor_item.Where(t => t.i_input_unit == pk).FirstOrDefault() != null)
                {
                    return true;
                }
                //调拨
                if (dbentity.inv_transfer_item.Where(t => t.i_input_unit == pk).FirstOrDefault() != null)
                {
                    return true;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取商品单位信息实体根据序列号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_goods_unit GetGoodsUnitModel(int pk)
        {
            base_goods_unit model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                model = dbentity.base_goods_unit.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 根据单位编号查找
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public base_goods_unit GetGoodsUnitModelByNo(string no)
        {
            base_goods_unit model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Looks up by v_no; null when no unit has that number.
                model = dbentity.base_goods_unit.FirstOrDefault(t => t.v_no == no);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取商品单位表所有数据
        /// </summary>
        /// <returns></returns>
        public List<base_goods_unit> GetGoodsUnitModelList()
        {
            List<base_goods_unit> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                list = dbentity.base_goods_unit.ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取商品单位表所有数据版本信息
        /// </summary>
        /// <returns></returns>
        public List<base_goods_unit> GetGoodsUnitModelListWebVersion()
        {
            List<base_goods_unit> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Fetches only version, pk, number and name in SQL, then builds detached
                // base_goods_unit objects in memory.
                list = dbentity.base_goods_unit.Select(t => new { t.i_version, t.pk, t.v_no, t.v_name }).ToList().Select(e => new base_goods_unit { i_version = e.i_version, pk = e.pk, v_no = e.v_no, v_name = e.v_name }).ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取最大单位编号
        /// </summary>
        /// <param name="f_no"></param>
        /// <returns></returns>
        public string MaxGetUnitNo()
        {
            string arr = "";
            try
            {
                List<base_goods_unit> list = null;
                using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
                {
                    list = dbentity.base_goods_unit.ToList();
                    if (list != null && list.Count > 0)
                    {
                        // Uses the same in-memory ordering and increment as the category numbers,
                        // so "1009" gives "1010". An empty table gives "1000", and any exception
                        // gives "".
                        var m = list.OrderByDescending(t => t.v_no.ConvertStringToInt()).FirstOrDefault();
                        int no; int.TryParse(m.v_no, out no);
                        arr = (no + 1).ToString();
                    }
                    else
                    {
                        arr = 1000.ToString();
                    }
                }
            }
            catch
            {
            }

            return arr;

        }
        #endregion
        #region 商品单位换算及属性关系
        /// <summary>
        /// 新增商品单位换算
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddGoodsUnitRelation(base_goods_unit_relation model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.base_goods_unit_relation.Add(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 新增更新商品单位换算
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddOrUpdateGoodsUnitRelation(List<base_goods_unit_relation> relationList, base_goods_info goodsInfo)
        {
            // Saves a goods row and its unit relations as one unit of work. The goods row goes
            // first because a new goods has its pk only after SaveChanges, and that pk is then
            // stamped into each relation.
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                using (var r = dbentity.Database.BeginTransaction())
                {
                    try
                    {
                        //商品信息
                        if (goodsInfo.pk == 0)
                        {
                            dbentity.base_goods_info.Add(goodsInfo);
                            dbentity.SaveChanges();
                        }
                        else
                        {
                            dbentity.base_goods_info.Attach(goodsInfo);
                            dbentity.Entry(goodsInfo).State = EntityState.Modified;
                            dbentity.SaveChanges();
                        }
                        //商品属性关系
                        if (relationList != null && relationList.Count > 0)
                        {
                            // Each relation is saved right away with its own SaveChanges inside
                            // the shared transaction, so nothing is permanent until Commit.
                            // Relations of this goods that are absent from relationList are
                            // neither changed nor deleted.
                            foreach (var item in relationList)
                            {
                                item.i_info_pk = goodsInfo.pk;
                                if (item.pk == 0)
                                {
                                    dbentity.base_goods_unit_relation.Add(item);
                                    dbentity.SaveChanges();
                                }
                                else
                                {
                                    dbentity.base_goods_unit_relation.Attach(item);
                                    dbentity.Entry(item).State = EntityState.Modified;
                                    dbentity.SaveChanges();
                                }
                            }
                        }
                        r.Commit();
                        result = true;
                    }
                    catch
                    {
                        // A null goodsInfo or any failed insert or update lands here. The rollback
                        // undoes every earlier SaveChanges, including the goods row, and the
                        // method returns false.
                        r.Rollback();
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 编辑商品单位换算
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateGoodsUnitRelation(base_goods_unit_relation model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same full-row overwrite by pk as UpdateGoods, so i_info_pk must already
                // hold the owning goods pk.
                dbentity.base_goods_unit_relation.Attach(model);
                dbentity.Entry(model).State = EntityState.Modified;
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除商品单位换算
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteGoodsUnitRelation(int pk)
        {
            bool result = false;
            base_goods_unit_relation model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // An unknown pk returns false; otherwise only this single relation row is deleted.
                model = dbentity.base_goods_unit_relation.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return false;
                }
                dbentity.base_goods_unit_relation.Remove(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 获取商品单位换算实体根据序列号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_goods_unit_relation GetGoodsUnitRelationModel(int pk)
        {
            base_goods_unit_relation model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                model = dbentity.base_goods_unit_relation.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取所有商品单位换算
        /// </summary>
        /// <returns></returns>
        public List<base_goods_unit_relation> GetGoodsUnitRelationModelList()
        {
            List<base_goods_unit_relation> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                list = dbentity.base_goods_unit_relation.ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取商品单位换算集合根据商品序列号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public List<base_goods_unit_relation> GetGoodsUnitRelationModelList(int goods_pk)
        {
            List<base_goods_unit_relation> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Returns every relation whose i_info_pk equals goods_pk, or an empty list when
                // there are none.
                list = dbentity.base_goods_unit_relation.Where(t => t.i_info_pk == goods_pk).ToList();
            }
            return list;
        }
        #endregion
        #region 供应商
        /// <summary>
        /// 新增供应商
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddSupplierInfo(inv_supplier_info model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.inv_supplier_info.Add(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 编辑供应商
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateSupplierInfo(inv_supplier_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.inv_supplier_info.Attach(model);
                dbentity.Entry(model).State = EntityState.Modified;
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除供应商
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteSupplierInfo(int pk)
        {
            bool result = false;
            inv_supplier_info model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // An unknown pk returns false, and no other table is checked for references before
                // the delete.
                model = dbentity.inv_supplier_info.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return false;
                }
                dbentity.inv_supplier_info.Remove(model);
                result = dbentity.SaveChanges() > 0;
            }

            return result;
        }
        /// <summary>
        /// 获取供应商实体根据序列号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public inv_supplier_info GetSupplierInfoModel(int pk)
        {
            inv_supplier_info model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                model = dbentity.inv_supplier_info.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取供应商集合
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public List<inv_supplier_info> GetSupplierInfoList()
        {
            List<inv_supplier_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Loads every supplier row unfiltered and unordered.
                list = dbentity.inv_supplier_info.ToList();

            }
            return list;
        }
        #endregion
        #region 服务管理
        /// <summary>
        /// 新增服务项目
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddServiceItem(base_server_item_info model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.base_server_item_info.Add(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 编辑服务项目
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateServiceItem(base_server_item_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                dbentity.base_server_item_info.Attach(model);
                dbentity.Entry(model).State = EntityState.Modified;
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除服务项目
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteServiceItem(int pk)
        {
            bool result = false;
            base_server_item_info model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // An unknown pk returns false; otherwise the service item is removed on its own.
                model = dbentity.base_server_item_info.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return false;
                }
                dbentity.base_server_item_info.Remove(model);
                result = dbentity.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 获取服务项目实体根据序列号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_server_item_info GetServiceItemModel(int pk)
        {
            base_server_item_info model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                model = dbentity.base_server_item_info.FirstOrDefault(t => t.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取服务项目最大编号
        /// </summary>
        /// <returns></returns>
        public string GetServiceItemMaxNo()
        {
            // Unlike MaxGetServerItemNo, this returns the highest existing v_no itself rather than
            // the next one, and the scan includes the item numbered Define.SERVER_ITEM_DEFAULT_NO.
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // The rows are loaded first and ordered in memory, since Entity Framework cannot
                // translate ConvertStringToInt.
                var model = dbentity.base_server_item_info.ToList()
                    .OrderByDescending(t => t.v_no.ConvertStringToInt())
                    .FirstOrDefault();
                   
                if (model == null)
                {
                    // An empty table yields "2000".
                    return "2000";
                }
                return model.v_no;
            }

        }
        /// <summary>
        /// 获取服务项目最大排序号
        /// </summary>
        /// <returns></returns>
        public int GetMaxPxxh()
        {
            int MaxPxxh = 0;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                var tempList = dbentity.base_server_item_info;
                // Count runs as an SQL COUNT. An empty table returns 0 here, so Max is never
                // evaluated over no rows, where its null result would make reading Value throw.
                if (tempList == null || tempList.Count() < 1)
                    return MaxPxxh;

                MaxPxxh = dbentity.base_server_item_info.Max(t => t.i_pxxh).Value;
            }
            return MaxPxxh;
        }
        /// <summary>
        /// 获取服务项目实体根据编号
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_server_item_info GetServiceItemNoModel(string vNo)
        {
            base_server_item_info model = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                model = dbentity.base_server_item_info.FirstOrDefault(t => t.v_no == vNo);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 获取服务项目实体，默认单位、类型
        /// </summary>
        /// <returns></returns>
        public base_server_item_info GetEmptyServerItem()
        {
            // The default item is looked up by its fixed number first, so repeated calls reuse one
            // row instead of inserting another.
            base_server_item_info model = GetServiceItemNoModel(Define.SERVER_ITEM_DEFAULT_NO);
            if (model != null)
            {
                return model;
            }
            base_goods_type serverType = null;
            base_goods_unit unit = null;
            // Candidate categories are the i_type 0 rows in i_sort_num order. The first one with
            // i_small_items equal to 0 is used, and the first unit in the unit table supplies the
            // unit fields.
            List<base_goods_type> serverTypes = GetTypeModelList(0);
            if (serverTypes != null)
            {
                serverType = serverTypes.Where(s => s.i_small_items == 0).FirstOrDefault();
                unit = this.GetGoodsUnitModelList().FirstOrDefault();
            }
            if (serverType == null)
            {
                // Without such a category, nothing is inserted and null is returned.
                return null;
            }
            // The new item is filled from the chosen category and unit and stamped with the
            // current local time.
            model = new base_server_item_info();
            model.v_no = Define.SERVER_ITEM_DEFAULT_NO;
            model.v_name = Define.SERVER_ITEM_DEFAULT_NAME;
            model.i_type_pk = serverType.i_type.Value;
            model.i_employee_amount = 1;
            model.i_item_in_bells = 1;
            model.i_synchronous_bzq = 0;
            model.i_unit_pk = unit.pk;
            model.t_createtime = DateTime.Now;
            model.v_type_name = serverType.v_name;
            model.v_type_no = serverType.v_no;
            model.v_unit_name = unit.v_name;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // After the insert, SaveChanges writes store-generated values back into model, so
                // the caller receives the saved row.
                dbentity.base_server_item_info.Add(model);
                dbentity.SaveChanges();
            }
            return model;
        }
        /// <summary>
        /// 获取服务项目表所有信息
        /// </summary>
        /// <returns></returns>
        public List<base_server_item_info> GetServiceItemModelList()
        {
            List<base_server_item_info> list = null;
            try
            {
                using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
                {
                    // The default item is excluded. Any exception is swallowed and leaves list
                    // null, so callers can receive null as well as an empty list.
                    list = dbentity.base_server_item_info.Where(t=>t.v_no != Define.SERVER_ITEM_DEFAULT_NO).ToList();
                }
            }
            catch
            {
            }
            return list;
        }
        /// <summary>
        /// 根据绑定服务类型获取对应服务信息
        /// </summary>
        /// <param name="typeNo"></param>
        /// <returns></returns>
        public List<base_server_item_info> GetServiceItemModelList(string typeNo)
        {
            List<base_server_item_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Filters only by the stored v_type_no; it neither excludes the default item nor
                // descends into child categories.
                list = dbentity.base_server_item_info.Where(t => t.v_type_no == typeNo).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据商品类型、单位类型获取商品集合
        /// </summary>
        /// <param name="typePK"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public List<base_server_item_info> GetServiceItemList(int typePK, string typeName)
        {
            List<base_server_item_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                list = dbentity.base_server_item_info.Where(t => t.i_type_pk == typePK && t.v_type_name == typeName).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据单位类型获取商品集合
        /// </summary>
        /// <param name="typePK"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public List<base_server_item_info> GetServiceItemToUnitList(int unitPK, string unitName)
        {
            List<base_server_item_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                list = dbentity.base_server_item_info.Where(t => t.i_unit_pk == unitPK && t.v_unit_name == unitName).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据员工角色工种规则序号获取服务/商品信息
        /// </summary>
        /// <param name="rule_pk"></param>
        /// <returns></returns>
        public List<base_server_item_info> GetServiceItemModelList(int rule_pk)
        {
            List<base_server_item_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // Matches i_work_role against rule_pk and leaves the default item out.
                list = dbentity.base_server_item_info.Where(t => t.i_work_role == rule_pk && t.v_no != Define.SERVER_ITEM_DEFAULT_NO).ToList();
            }
            return list;
        }
        /// <summary>
        /// 根据类型编号获取类型下服务集合
        /// </summary>
        /// <param name="v_no"></param>
        /// <returns></returns>
        public List<base_server_item_info> GetServerItemModelList(string v_no)
        {
            List<base_server_item_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                List<int> types = new List<int>();
                // Collects the same subtree as the goods search, but over i_type 0 categories; an
                // unknown v_no gives an empty list. Results are ordered by i_pxxh, with the
                // default item removed.
                var one_type = dbentity.base_goods_type.Where(t => t.v_no == v_no && t.i_type == 0).FirstOrDefault();
                if (one_type != null)
                {
                    types.Add(one_type.pk);
                    List<base_goods_type> all_lists = dbentity.base_goods_type.ToList();
                    var child_lists = GetSons(all_lists, one_type.v_no, 0);// 获取对应节点下的所有子节点对象集合
                    if (child_lists != null && child_lists.Count > 0)
                    {
                        foreach (var item in child_lists)
                        {
                            if (!types.Contains(item.pk))
                            {
                                types.Add(item.pk);
                            }
                        }
                    }
                }
                int[] typeArray = types.ToArray();
                list = dbentity.base_server_item_info.Where(t => typeArray.Contains(t.i_type_pk)).OrderBy(t => t.i_pxxh).Where(t => t.v_no != Define.SERVER_ITEM_DEFAULT_NO).ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取商品服务版本信息
        /// </summary>
        /// <returns></returns>
        public List<base_server_item_info> GetServerItemModelListWebVersion()
        {
            List<base_server_item_info> list = null;
            using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
            {
                // The default item is filtered out in SQL before the four-field projection.
                var le = dbentity.base_server_item_info.Where(t => t.v_no != Define.SERVER_ITEM_DEFAULT_NO);
                list = le.Select(t => new { t.i_version, t.pk, t.v_no, t.v_name }).ToList().Select(e => new base_server_item_info { i_version = e.i_version, pk = e.pk, v_no = e.v_no, v_name = e.v_name }).ToList();
            }
            return list;
        }
       public int modifyDataServerItemValue(string Name,int pk)
        {
            try
            {
                 
                // The update goes through GarviTro.Common.MySqlHelper as raw statements rather
                // than through the entity context.
                GarviTro.Common.MySqlHelper mySqlHelper = new GarviTro.Common.MySqlHelper();
                using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
                {
                    // Name is escaped with MySql.Data.MySqlClient.MySqlHelper.EscapeString before
                    // it is placed inside single quotes, and a null Name sets the column to an
                    // empty string. pk is an int written with ToString.
                    string safeName = MySql.Data.MySqlClient.MySqlHelper.EscapeString(Name ?? string.Empty);
                    
                    string sqL = "UPDATE base_server_item_info set v_name = '" + safeName + "' where pk =" + pk.ToString();
                    mySqlHelper.ExecuteSql(sqL);

                    // The same change is applied to the row with this pk in the zenraren_new_bdjc
                    // schema.
                    sqL = "UPDATE zenraren_new_bdjc.base_server_item_info set v_name = '" + safeName + "' where pk =" + pk.ToString();
                    mySqlHelper.ExecuteSql(sqL);

                    return mySqlHelper.ExecuteSql(sqL);
                }
                
            }
            catch (Exception)
            {

                 
            }
            // 0 is returned when any exception is caught. A statement that already ran before the
            // exception is not undone.
            return 0;
        }
        /// <summary>
        /// 获取服务项目最大编号
        /// </summary>
        /// <returns></returns>
        public string MaxGetServerItemNo()
        {
            // The default item is excluded so its number never becomes the base. "2015" gives
            // "2016", an empty table gives "2000", and any exception gives "".
            string arr = "";
            try
            {
                List<base_server_item_info> list = null;
                using (zenraren_vip_proEntitiesConn dbentity = new zenraren_vip_proEntitiesConn())
                {
                    list = dbentity.base_server_item_info.Where(t => t.v_no != Define.SERVER_ITEM_DEFAULT_NO).ToList();
                    if (list != null && list.Count > 0)
                    {
                        var m = list.OrderByDescending(t => t.v_no.ConvertStringToInt()).FirstOrDefault();
                        int no; int.TryParse(m.v_no, out no);
                        arr = (no + 1).ToString();
                    }
                    else
                    {
                        arr = 2000.ToString();
                    }
                }
            }
            catch
            {
            }

            return arr;

        }
        #endregion
        #region 其他方法

        // 递归获取所有子节点
        private List<base_goods_type> GetSons(IList<base_goods_type> list, string f_no, int i_type)
        {
            // Returns the direct children of f_no restricted to i_type, followed by GetSonList's
            // full descendant list, which has no i_type filter. The direct children therefore
            // appear in both parts, and the callers remove the repeats.
            return list.Where(p => p.v_parent_no == f_no && p.i_type == i_type).ToList().Concat(GetSonList(list, f_no)).ToList();
        }
        // 递归获取所有子节点
        private List<base_goods_type> GetSonList(IList<base_goods_type> list, string f_no)
        {
            // The direct children come first, then each child's own recursive result in turn. For
            // parent P with children A and B, where A has child C, the result is A, B, C; the
            // v_parent_no links must not form a cycle, or the recursion never ends.
            var r = list.Where(p => p.v_parent_no == f_no).ToList();
            return r.Concat(r.ToList().SelectMany(t => GetSonList(list, t.v_no))).ToList();
        }
        #endregion
    }
}

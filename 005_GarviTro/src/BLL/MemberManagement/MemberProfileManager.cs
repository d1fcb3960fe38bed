/*
 * Manages member-type records and maps member-card kind labels to numeric codes through one shared
 * instance. Each data method opens its own entity context in a using block, then reads or changes
 * rows and saves before the context is disposed. Entities that come back are therefore no longer
 * tracked by any context. lxUpdate re-attaches such an entity to write it back. DeleteType queues
 * removal of a type and of rows in other sets tied to its number or pk, then commits them with one
 * SaveChanges call.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        //列表的值
        public static string[] m_strMemberCardKind = { "优惠卡", "储值卡" };
        

        //会员卡类型
        public const string MemberCardKind_youhui = "优惠卡";
        public const string MemberCardKind_chuzhi = "储值卡";
        public const string MemberCardKind_guazhang = "挂账卡";
        /// <summary>
        /// 积分转入余额时充值记录的 i_pay_kind（不与现有付款方式编号重复）
        /// </summary>
        public const int PAYKIND_JIFEN_COL = 16;

        /// <summary>
        /// Maps a card-kind label to its code: 优惠卡 gives 0, 储值卡 gives 1 and 挂账卡 gives 2. Any other
        /// string, null included, matches no case and keeps the starting value 0.
        /// </summary>
        public static int MemberCardKindFromString(string strKardStatus)
        {
            int strRet = 0;
            switch (strKardStatus)
            {
                case MemberCardKind_youhui:
                    strRet = 0;
                    break;
                case MemberCardKind_chuzhi:
                    strRet = 1;
                    break;

                case MemberCardKind_guazhang:
                    strRet = 2;
                    break;
            }
            return strRet;
        }

        //static
        private static MemberProfileManager instance = new MemberProfileManager();
        /// <summary>
        /// Returns the single instance created during static initialization, so every caller shares
        /// it.
        /// </summary>
        public static MemberProfileManager Instance
        {
            get
            {
                return instance;
            }
        }

        #region   增加
        /// <summary>
        ///  增加 会员类型 信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool lxAdd(mem_type model)
        {
            bool reback = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn()) 
            {
                conn.mem_type.Add(model);
                // SaveChanges returns the number of state entries written, so true means the
                // insert reached the database.
                reback = conn.SaveChanges() > 0;
            }

            return reback;
        }
        #endregion

        #region  //修改  更新
        public bool lxUpdate(mem_type model)
        {
            if (model == null)
                return false;

            bool reback = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn()) 
            {
                // Attaching the detached entity and marking it Modified makes the save update
                // every mapped column of the row with the same key, using the values the caller
                // supplied.
                conn.mem_type.Attach(model);
                conn.Entry(model).State = System.Data.Entity.EntityState.Modified;

                reback = conn.SaveChanges() > 0;
            }

            return reback;
        }
        #endregion

        #region  //删除
        public bool lxDelete(int pk)
        {
            bool reback = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded into this same context so that Remove acts on an entity it
                // tracks.
                var item = conn.mem_type.FirstOrDefault(o => o.pk == pk);
                conn.mem_type.Remove(item);

                reback = conn.SaveChanges() > 0;
            }

            return reback;
        }
        #endregion

        #region   查询所有的数据
        /// <summary>
        /// 查询所有的数据
        /// </summary>
        /// <returns></returns>
        public List<mem_type> GetAllLxModelList()
        {

            List<mem_type> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn()) 
            {
                // Only rows whose i_delete is 0 are returned; GetAllAndDeleteLxModelList below
                // returns every row regardless of that flag.
                list = conn.mem_type.Where(o=>o.i_delete == 0).ToList();
            }
            return list;
        }
        #endregion

        #region   查询 全部  包含删除掉的

        public List<mem_type> GetAllAndDeleteLxModelList() 
        {
            List<mem_type> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn()) 
            {
                list = conn.mem_type.ToList();
            }
            return list;
        }
        #endregion

        #region     查询 指定的 类型信息
        public mem_type getLxModel(string vlxNo)
        {
            // A null or empty number returns null without opening a context.
            if (vlxNo == null || vlxNo.Length == 0)
                return null;

            mem_type retMod = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn()) 
            {
                retMod = conn.mem_type.FirstOrDefault(o => o.v_no == vlxNo);
            }
            return retMod;
        }
        #endregion

        #region    取得  最大PK 值
        public string GetValidMaxPK() 
        {
            string amPk = "";
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn()) 
            {
                // Returns the v_no of the row with the highest pk, not the pk itself, or an empty
                // string when the set has no rows. For example, with rows pk 3 and pk 7, it
                // returns the v_no of pk 7.
                int countnum = conn.mem_type.ToList().Count;
                if (countnum > 0)
                {
                    var itemMax = conn.mem_type.OrderByDescending(o => o.pk).ToList();
                    amPk = itemMax.FirstOrDefault().v_no;
                }
            }
            return amPk;
        }
        #endregion

        #region    删除 会员类型
        public bool DeleteType(string no)
        {
            bool reback = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The type is found by its number; its pk is needed later to find the coupon rules
                // attached to it.
                var n_model = conn.mem_type.FirstOrDefault(o => o.v_no == no);
                conn.mem_type.Remove(n_model);

                // Members of this type are removed, and their card numbers are gathered to find
                // card-linked rows.
                var item = conn.mem_data.Where(o => o.v_hy_lx_no == no).ToList();
                if (item != null)
                {
                    conn.mem_data.RemoveRange(item);

                    // An exception while gathering or removing card-linked rows is caught and
                    // ignored. The type and member removals already queued still go to
                    // SaveChanges.
                    try
                    {
                        var idArraylist = item.Select(o => o.v_mem_card_no).ToList();

                        //积分兑换数据
                        var item_time = conn.mem_items_time_data.Where(o => idArraylist.Contains(o.v_card_no)).ToList();
                        if (item_time != null)
                        {
                            conn.mem_items_time_data.RemoveRange(item_time);
                        }

                        //会员优惠卷
                        var item_dis = conn.mem_discount_coupon.Where(o => idArraylist.Contains(o.v_mem_card_no)).ToList();
                        if (item_dis != null)
                        {
                            conn.mem_discount_coupon.RemoveRange(item_dis);
                        }

                    }
                    catch (Exception)
                    {

                    }

                }

                // Only the first integration rule with this number is removed.
                var integration_rule = conn.mem_integration_rule.FirstOrDefault(o => o.v_hy_lx_no == no);
                if (integration_rule != null)
                {
                    conn.mem_integration_rule.Remove(integration_rule);
                }

                var given_rules = conn.mem_given_rules.Where(o => o.v_hy_lx_no == no).ToList();
                if (given_rules != null)
                {
                    conn.mem_given_rules.RemoveRange(given_rules);
                }

                var gift_item = conn.mem_gift_item.Where(o => o.v_hy_lx_no == no).ToList();
                if (gift_item != null)
                {
                    conn.mem_gift_item.RemoveRange(gift_item);
                }

                var gift_item_rule = conn.mem_gift_item_rule.Where(o => o.v_hy_lx_no == no).ToList();
                if (gift_item_rule != null)
                {
                    conn.mem_gift_item_rule.RemoveRange(gift_item_rule);
                }

                // For each coupon rule of the type, its detail rows are queued for removal before
                // the rules themselves.
                var discount_coupon = conn.mem_type_discount_coupon.Where(o => o.i_mem_type_pk == n_model.pk).ToList();
                if (discount_coupon != null)
                {
                    foreach (var item2 in discount_coupon)
                    {
                        var itemDetial = conn.mem_type_discount_coupon_detail.Where(o => o.i_discount_coupon_rule_pk == item2.pk).ToList();
                        if (itemDetial != null)
                        {
                            conn.mem_type_discount_coupon_detail.RemoveRange(itemDetial);
                        }
                    }

                    conn.mem_type_discount_coupon.RemoveRange(discount_coupon);
                }

                // All removals queued above are committed in this one call. The result is true if
                // any row was deleted.
                reback = conn.SaveChanges() > 0;
            }
            return reback;
        }
        #endregion
    }
}

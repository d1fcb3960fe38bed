/*
 * Reads and writes three tables through Entity Framework: the per-card-type
 * mem_goodtype_integration_rule rows, the mem_given_rules rows that match a recharge amount, and
 * mem_manage_operation records. Each method creates its own zenraren_vip_proEntitiesConn, runs one
 * query or one change, saves it and disposes the context, so no state is shared and calls can come
 * in any order. Entities that are returned are fully loaded before the context is disposed.
 * Boolean results are true only when SaveChanges reports at least one affected row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        /// <summary>
        /// 会员卡类型设置-删除商品积分规则
        /// </summary>
        public bool lxCplbgzDelete(int pk)
        {
            bool b = false;
            mem_goodtype_integration_rule model = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // The row is looked up by primary key first because Remove needs an entity tracked
                // by this same context; a missing pk returns false with nothing written.
                model = bc.mem_goodtype_integration_rule.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return false;
                }
                bc.mem_goodtype_integration_rule.Remove(model);
                // SaveChanges returns the number of rows it changed, so one deleted row gives 1
                // and true.
                b = bc.SaveChanges() > 0;
            }
            return b;
        }


        /// <summary>
        /// 会员卡类型设置-得到商品积分规则
        /// </summary>
        public List<mem_goodtype_integration_rule> getAllLxCplbgzModelList(string vNo)
        {

            List<mem_goodtype_integration_rule> list = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open, so the caller can
                // enumerate the result after disposal; no match gives an empty list.
                list = bc.mem_goodtype_integration_rule.Where(c => c.v_hy_lx_no == vNo).ToList();

            }
            return list;
        }


        /// <summary>
        /// 会员卡类型设置-根据类型得到商品积分规则
        /// </summary>
        public mem_goodtype_integration_rule getLxCplbgzModelByDlNo(string vLxNo, string cpdlNo)
        {

            mem_goodtype_integration_rule model = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // No ordering is applied, so if several rows share this v_hy_lx_no and v_cpdl_no
                // pair, the database decides which one is returned; no match gives null.
                model = bc.mem_goodtype_integration_rule.FirstOrDefault(c => c.v_hy_lx_no == vLxNo && c.v_cpdl_no == cpdlNo);
            }
            return model;
        }


        /// <summary>
        /// 会员卡类型设置-根据系列得到商品积分规则
        /// </summary>
        public mem_goodtype_integration_rule getLxCplbgzModelByXlNo(string vLxNo, string xlNo)
        {

            mem_goodtype_integration_rule model = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // Same lookup as the one above, but keyed on v_cpxl_no instead of v_cpdl_no.
                model = bc.mem_goodtype_integration_rule.FirstOrDefault(c => c.v_hy_lx_no == vLxNo && c.v_cpxl_no == xlNo);
            }
            return model;
        }


        /// <summary>
        /// 根据单号删除会员积分规则
        /// </summary>
        public bool DeleteGoodsJiFen(string no)
        {

            bool b = false;
            List<mem_goodtype_integration_rule> list = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // ToList yields an empty list when nothing matches, so RemoveRange removes
                // nothing, SaveChanges returns 0 and the method returns false.
                list = bc.mem_goodtype_integration_rule.Where(c => c.v_hy_lx_no == no).ToList();
                if (list == null)
                {
                    return false;
                }
                bc.mem_goodtype_integration_rule.RemoveRange(list);
                b = bc.SaveChanges() > 0;
            }
            return b;
        }



        /// <summary>
        /// 会员卡类型设置-新增充值赠送规则
        /// </summary>
        public bool lxCzzsgzAdd(mem_given_rules model)
        {

            bool b = false;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // The model is inserted exactly as given, and exceptions from Add or SaveChanges
                // are not caught here.
                bc.mem_given_rules.Add(model);
                b = bc.SaveChanges() > 0;
            }
            return b;
        }



        /// <summary>
        /// 会员卡类型设置-修改充值赠送规则
        /// </summary>
        public bool lxCzzsgzUpdate(mem_given_rules model)
        {
            if (model == null)
            {
                return false;
            }
            bool b = false;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // Attach followed by setting the state to Modified makes the UPDATE write every
                // column from the model, keyed on its pk. Fields the caller left at their defaults
                // overwrite stored values, and a pk with no row makes SaveChanges throw instead of
                // returning false.
                bc.mem_given_rules.Attach(model);
                bc.Entry(model).State = EntityState.Modified;
                b = bc.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 会员卡类型设置-删除充值赠送规则
        /// </summary>
        public bool lxCzzsgzDelete(int pk)
        {

            bool b = false;
            mem_given_rules model = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // Found by pk and tracked by this context before Remove; an unknown pk returns
                // false.
                model = bc.mem_given_rules.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return false;
                }
                bc.mem_given_rules.Remove(model);
                b = bc.SaveChanges() > 0;
            }
            return b;
        }



        /// <summary>
        /// 会员卡类型设置-得到充值赠送规则
        /// </summary>
        public mem_given_rules GetlxCzzsGzModel(int pk)
        {

            mem_given_rules model = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {

                // An absent row returns null, which is the same as the final return value.
                model = bc.mem_given_rules.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }




        /// <summary>
        /// 会员卡类型设置-卡类得到充值赠送规则
        /// </summary>
        public mem_given_rules getLxCzzsgzModel(string vNo, decimal money)
        {

            mem_given_rules model = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // Both range ends are inclusive: a rule with f_start_money 100 and f_end_money 500
                // matches money 100, 300 and 500 but not 500.01. If ranges overlap, no ordering
                // picks between them.
                model = bc.mem_given_rules.FirstOrDefault(c => c.v_hy_lx_no == vNo && c.f_start_money <= money && c.f_end_money >= money);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }


        /// <summary>
        /// 会员卡类型设置-得到充值赠送规则
        /// </summary>
        public List<mem_given_rules> GetCzZsgzModelList()
        {

            List<mem_given_rules> list = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // Loads the rules of every card type, with no filter.
                list = bc.mem_given_rules.ToList();
            }
            return list;
        }




        /// <summary>
        /// 会员卡类型设置-卡类得到充值赠送规则
        /// </summary>
        public List<mem_given_rules> getLxCzzsgzModelList(string vNo)
        {

            List<mem_given_rules> list = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // Every rule for one card type, materialized before the context closes.
                list = bc.mem_given_rules.Where(c => c.v_hy_lx_no == vNo).ToList();
            }
            return list;
        }


        /// <summary>
        /// 会员卡类型设置-根据单号删除充值赠送规则
        /// </summary>
        public bool DeleteGiveData(string no)
        {
            bool b = false;
            List<mem_given_rules> list = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // If no rows match, the list is empty, nothing is deleted and the method returns
                // false.
                list = bc.mem_given_rules.Where(c => c.v_hy_lx_no == no).ToList();
                bc.mem_given_rules.RemoveRange(list);
                b = bc.SaveChanges() > 0;
            }
            return b;
        }


        /// <summary>
        /// 新增会员卡充值类型
        /// </summary>
        public bool hykCzAdd(mem_manage_operation model)
        {

            bool b = false;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    if (model != null)
                    {
                        if (model.v_mark != null)
                        {
                            // A v_mark of 300 characters keeps its first 250, and one of exactly
                            // 250 is kept unchanged, so the stored value never exceeds 250
                            // characters.
                            if (model.v_mark.Length >= 250)
                            {
                                model.v_mark = model.v_mark.Substring(0, 250);
                            }
                        }
                    }
                    // Every exception from Add or SaveChanges, including one caused by a null
                    // model, is swallowed here, and the caller then sees false.
                    bc.mem_manage_operation.Add(model);
                    b = bc.SaveChanges() > 0;
                }
                catch
                {
                }
            }
            return b;
        }

        /// <summary>
        /// 修改会员卡充值类型
        /// </summary>
        public bool hykCzUpdate(mem_manage_operation model)
        {
            if (model == null)
            {
                return false;
            }
            bool b = false;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // As in lxCzzsgzUpdate, every column is overwritten from the model, matched by pk.
                bc.mem_manage_operation.Attach(model);
                bc.Entry(model).State = EntityState.Modified;
                b = bc.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 删除会员卡充值类型
        /// </summary>
        public bool hykCzDelete(int pk)
        {

            bool b = false;
            mem_manage_operation model = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same lookup-then-remove pattern as the other deletes, and an unknown pk
                // returns false.
                model = bc.mem_manage_operation.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return false;
                }
                bc.mem_manage_operation.Remove(model);
                b = bc.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 获取会员卡充值类型模型对象
        /// </summary>
        public mem_manage_operation GetModelHykcz(int pk)
        {

            mem_manage_operation model = null;
            using (zenraren_vip_proEntitiesConn bc = new zenraren_vip_proEntitiesConn())
            {
                // Returns null for an unknown pk; otherwise the entity is returned detached once
                // the context is disposed.
                model = bc.mem_manage_operation.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
    }
}

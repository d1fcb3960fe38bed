/*
 * Entity Framework reads and writes for gift items, gift rules, integration rules and goods-type
 * integration rules, all within one partial class. Each method opens its own context, runs one
 * query or one SaveChanges, and disposes the context before returning. Returned entities are no
 * longer tracked, so edits to them persist only when passed back to an update method. No
 * transaction spans methods, so clearing a gift rule and clearing its gift items are separate
 * saves that can succeed or fail independently.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {

        /// <summary>
        /// Returns every gift item whose i_gift_rule_pk equals pk. ToList yields an empty list
        /// rather than null when nothing matches.
        /// </summary>
        public List<mem_gift_item> getzspxModelListByRulePK(int pk)
        {
            List<mem_gift_item> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open; a deferred query
                // enumerated after the using block would hit a disposed context.
                modelList = dbContext.mem_gift_item.Where(c => c.i_gift_rule_pk == pk).ToList();
            }
            return modelList;
        }


        /// <summary>
        /// Loads each matching gift item and then removes them all in one SaveChanges, which issues
        /// one delete per loaded row.
        /// </summary>
        public bool DeleteGiveDataPx(int rulePk)
        {
            bool isSuccess = false;
            List<mem_gift_item> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                modelList = dbContext.mem_gift_item.Where(c => c.i_gift_rule_pk == rulePk).ToList();
                dbContext.mem_gift_item.RemoveRange(modelList);
                // SaveChanges returns the affected row count. For example, 3 items removed gives 3
                // and true, while no matching items gives 0 and false, so false can mean "nothing
                // to delete" as well as failure.
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }
        
        /// <summary>
        /// Same bulk removal as DeleteGiveDataPx, but it selects gift items by v_hy_lx_no instead
        /// of by rule key.
        /// </summary>
        public bool DeleteGiftItemData(string no)
        {
            bool isSuccess = false;
            List<mem_gift_item> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                modelList = dbContext.mem_gift_item.Where(c => c.v_hy_lx_no == no).ToList();
                dbContext.mem_gift_item.RemoveRange(modelList);
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }

        /// <summary>
        /// Inserts a gift rule and returns its pk; an exception from SaveChanges propagates to the
        /// caller.
        /// </summary>
        public int giveRuleAdd(mem_gift_item_rule model)
        {
            int Id = 0;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                dbContext.mem_gift_item_rule.Add(model);
                dbContext.SaveChanges();
                // pk is read after SaveChanges, so a key set by the database during the insert is
                // what gets returned.
                Id = model.pk;
            }
            return Id;
        }

        public bool giveRuleUpdate(mem_gift_item_rule model)
        {
            // A null model short-circuits to false without opening a context.
            if (model == null)
            {
                return false;
            }
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Attach plus the Modified state marks every property as changed, so the whole row
                // is overwritten with the model's values, including any the caller left at
                // defaults. If no row has that key, EF reports a concurrency exception instead of
                // returning false.
                dbContext.mem_gift_item_rule.Attach(model);
                dbContext.Entry(model).State = EntityState.Modified;
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }

        public bool giveRuleDelete(int pk)
        {
            bool isSuccess = false;
            mem_gift_item_rule model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Looks the row up first because Remove needs a tracked entity.
                model = dbContext.mem_gift_item_rule.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    // Returning inside the using block still disposes the context.
                    return false;
                }
                dbContext.mem_gift_item_rule.Remove(model);
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }

        /// <summary>
        /// Returns the rule with this pk, or null when none exists.
        /// </summary>
        public mem_gift_item_rule giveRuleGetModel(int pk)
        {
            mem_gift_item_rule model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                model = dbContext.mem_gift_item_rule.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }


        /// <summary>
        /// Loads the entire mem_gift_item_rule table into memory with no filter or ordering.
        /// </summary>
        public List<mem_gift_item_rule> giveRuleGetModelList()
        {
            List<mem_gift_item_rule> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                modelList = dbContext.mem_gift_item_rule.ToList();
            }
            return modelList;
        }

        public List<mem_gift_item_rule> giveRuleGetModelListbyMemNo(string memNo)
        {
            List<mem_gift_item_rule> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // An empty list means no rules are stored under that v_hy_lx_no.
                modelList = dbContext.mem_gift_item_rule.Where(c => c.v_hy_lx_no == memNo).ToList();
            }
            return modelList;
        }


        /// <summary>
        /// Picks a rule for the member type whose money range contains the amount, with both ends
        /// inclusive.
        /// </summary>
        public mem_gift_item_rule giveRuleGetModelbyMemNoAndMoney(string memTypeNo, decimal money)
        {
            mem_gift_item_rule model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // For a rule with f_ks_money 100 and f_js_money 500, an amount of 500 matches but
                // 500.01 does not. If ranges overlap, FirstOrDefault without OrderBy does not fix
                // which rule is returned, and null comes back when no range fits.
                model = dbContext.mem_gift_item_rule.FirstOrDefault(c => c.v_hy_lx_no == memTypeNo
                        && (c.f_ks_money <= money && c.f_js_money >= money));
            }
            return model;
        }



        /// <summary>
        /// Removes only the gift rules for this v_hy_lx_no. Their mem_gift_item rows stay until
        /// DeleteGiftItemData or DeleteGiveDataPx clears them.
        /// </summary>
        public bool DeleteGiftItemRuleData(string no)
        {
            bool isSuccess = false;
            List<mem_gift_item_rule> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                modelList = dbContext.mem_gift_item_rule.Where(c => c.v_hy_lx_no == no).ToList();
                dbContext.mem_gift_item_rule.RemoveRange(modelList);
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }
    }





    #region 积分规则...

    public partial class MemberProfileManager
    {
        /// <summary>
        /// 积分规则(新增)
        /// </summary>
        /// <param name="model">Model</param>
        /// <returns>bool</returns>
        public bool lxAddTimeRules(mem_integration_rule model)
        {
            // Unlike giveRuleAdd, this reports only whether rows were written and does not return
            // the new key. The caller can still read it from model after the call.
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                dbContext.mem_integration_rule.Add(model);
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }

        /// <summary>
        /// 积分规则(修改)
        /// </summary>
        /// <param name="model">Model</param>
        /// <returns>bool</returns>
        public bool lxUpdateTimeRules(mem_integration_rule model)
        {
            if (model == null)
            {
                return false;
            }
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Overwrites every column of the matching integration rule, with the same
                // whole-row and missing-row behaviour as giveRuleUpdate.
                dbContext.mem_integration_rule.Attach(model);
                dbContext.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }

        /// <summary>
        /// 积分换取规则(单条删除)
        /// </summary>
        /// <param name="pk">PK</param>
        /// <returns>bool</returns>
        public bool lxJfgzDelete(int pk)
        {
            bool isSuccess = false;
            mem_integration_rule model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // A missing pk returns false before any delete is attempted.
                model = dbContext.mem_integration_rule.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return false;
                }
                dbContext.mem_integration_rule.Remove(model);
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }

        /// <summary>
        /// 积分规则(积分规则Model)
        /// </summary>
        /// <param name="pk">PK</param>
        /// <returns>积分规则Model</returns>
        public mem_integration_rule GetJfGzModel(int pk)
        {
            mem_integration_rule model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // The entity comes back detached from the disposed context.
                model = dbContext.mem_integration_rule.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }


        /// <summary>
        /// 积分规则(积分规则Model集合)
        /// </summary>
        /// <returns>积分规则Model集合</returns>
        public List<mem_integration_rule> GetModelListJfGz()
        {
            List<mem_integration_rule> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Loads all integration rules unfiltered.
                modelList = dbContext.mem_integration_rule.ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 积分规则(积分规则Model)
        /// </summary>
        /// <param name="vNo">vNo</param>
        /// <returns>积分规则Model</returns>
        public mem_integration_rule getLxJfgzModel(string vNo)
        {
            mem_integration_rule model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Takes the first integration rule with this v_hy_lx_no. If several exist, which
                // one is returned is not fixed because no ordering is applied.
                model = dbContext.mem_integration_rule.FirstOrDefault(c => c.v_hy_lx_no == vNo);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 积分规则(清空)
        /// </summary>
        /// <param name="no">NO</param>
        /// <returns>bool</returns>
        public bool DeleteJfGz(string no)
        {
            bool isSuccess = false;
            List<mem_integration_rule> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Removes every integration rule for this v_hy_lx_no; it returns false when none
                // existed.
                modelList = dbContext.mem_integration_rule.Where(c => c.v_hy_lx_no == no).ToList();
                dbContext.mem_integration_rule.RemoveRange(modelList);
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }
        
    }
    #endregion




    #region 消费累积规则...

    public partial class MemberProfileManager
    {
        /// <summary>
        /// 消费累积规则(新增)
        /// </summary>
        /// <param name="model">Model</param>
        /// <returns>bool</returns>
        public bool lxCplbgzAdd(mem_goodtype_integration_rule model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Returns true when the insert wrote at least one row; the new key is available on
                // model afterwards.
                dbContext.mem_goodtype_integration_rule.Add(model);
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }

        /// <summary>
        /// 消费累积规则(修改)
        /// </summary>
        /// <param name="model">Model</param>
        /// <returns>bool</returns>
        public bool lxCplbgzUpdate(mem_goodtype_integration_rule model)
        {
            if (model == null)
            {
                return false;
            }
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Replaces all columns of the goods-type rule row keyed by the model. A key with
                // no row raises a concurrency exception rather than returning false.
                dbContext.mem_goodtype_integration_rule.Attach(model);
                dbContext.Entry(model).State = System.Data.Entity.EntityState.Modified;
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }
    }
    #endregion
}

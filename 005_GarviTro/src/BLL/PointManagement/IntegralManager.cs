/*
 * Provides Entity Framework data access for a member points module, covering gift redemption
 * records, point movement records and member sign-in records, plus a lookup that turns a point
 * operation code into a display name. Every data method opens its own database context in a using
 * block, runs one query or one SaveChanges, and disposes the context before returning, so no
 * context or tracked entity is shared between calls. Writes return true only when SaveChanges
 * affects at least one row. List reads run their query with ToList while the context is still
 * open, and the entities they return are no longer tracked once it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data.Entity;
using System.Data;

namespace GarviTro.BLL.PointManagement
{
    /// <summary>
    /// 会员积分表
    /// </summary>
    public class IntegralManager
    {
        /// <summary>
        /// Created once by the static field initializer and exposed through Instance. The class
        /// keeps no other fields, so calls made through this shared object share no state with one
        /// another.
        /// </summary>
        private static IntegralManager instance = new IntegralManager();
        public static IntegralManager Instance
        {
            get
            {
                return instance;
            }
        }



        #region 积分礼品兑换记录表
        //向实体类的数据表插入数据实例
        public bool AddIntegralGifts(mem_manage_gift model)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                dbContext.mem_manage_gift.Add(model);
                // SaveChanges returns the number of rows written, so true means the insert went
                // through.
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }
        //更新实体类的数据表数据实例
        public bool UpdateIntegralGifts(mem_manage_gift model)
        {
            // A null model returns false before any context is created.
            if (model == null) return false;
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Attach starts tracking the caller's object as unchanged in the fresh context.
                // Setting the state to Modified then makes SaveChanges update every mapped column,
                // matched on the primary key. The caller must pass a fully filled entity, because
                // any property left at its default overwrites the stored value. A key that matches
                // no row makes SaveChanges throw a concurrency exception rather than return false.
                dbContext.mem_manage_gift.Attach(model);
                dbContext.Entry(model).State = EntityState.Modified;
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }
        //删除实体类的数据表数据实例
        public bool DeleteIntegralGifts(int pk)
        {
            bool isSuccess = false;
            mem_manage_gift modelDel = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity. An unknown pk
                // returns false without calling SaveChanges, so a successful delete takes two
                // database round trips.
                modelDel = dbContext.mem_manage_gift.FirstOrDefault(t => t.pk == pk);
                if (modelDel == null) return false;
                dbContext.mem_manage_gift.Remove(modelDel);
                isSuccess = dbContext.SaveChanges() > 0;
            }
            return isSuccess;
        }
        //获取实体类的数据表数据实例
        public mem_manage_gift GetIntegralGiftsModel(int pk)
        {
            mem_manage_gift model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no gift row has this key. The returned entity is detached, so
                // edits to it are saved only by passing it to UpdateIntegralGifts.
                model = dbContext.mem_manage_gift.FirstOrDefault(t => t.pk == pk);
                if (model == null) return null;
            }
            return model;
        }
        //获取积分兑换礼品记录表总体数据行数据集
        public List<mem_manage_gift> GetIntegralGiftsModelList()
        {
            List<mem_manage_gift> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                var query = dbContext.mem_manage_gift;
                // Loads the whole table into memory, with no filter or paging.
                modelList = query.ToList();
            }
            return modelList;
        }
        #endregion


        #region  会员积分表(出入明细表)（主表）
        /// <summary>
        /// 添加会员积分记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool hyJfAdd(mem_integral model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                dbContext.mem_integral.Add(model);
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// 更新会员积分记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool hyJfUpdate(mem_integral model)
        {
            if (model == null) return false;
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Same attach-and-mark-modified pattern as UpdateIntegralGifts, so every column is
                // rewritten from the model, matched by its pk.
                dbContext.mem_integral.Attach(model);
                dbContext.Entry(model).State = EntityState.Modified;
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// 删除会员积分记录 根据pk
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool hyJfDelete(int pk)
        {
            bool result = false;
            mem_integral modelDel = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Loaded first so Remove has a tracked entity. An unknown pk returns false.
                modelDel = dbContext.mem_integral.FirstOrDefault(t => t.pk == pk);
                if (modelDel == null) return false;
                dbContext.mem_integral.Remove(modelDel);
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// 删除会员积分记录
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public bool hyJfDeleteByNo(string no)
        {
            bool result = false;
            List<mem_integral> modelDel = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Collects every point record of one member number. When none match, the list is
                // empty, RemoveRange removes nothing, SaveChanges returns 0 and the method returns
                // false. When rows do match, all of them are deleted in a single SaveChanges call.
                modelDel = dbContext.mem_integral.Where(t => t.v_hy_no == no).ToList();
                if (modelDel == null) return false;
                dbContext.mem_integral.RemoveRange(modelDel);
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }


        /// <summary>
        /// 删除会员积分记录 BY 会员编号和单据号
        /// </summary>
        /// <param name="hyNo"></param>
        /// <param name="ddNo"></param>
        /// <returns></returns>
        public bool hyJfDeleteByDDNoAndHyNo(string hyNo, string ddNo)
        {
            bool result = false;
            List<mem_integral> modelDel = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Both conditions must hold. With hyNo "A" and ddNo "B", a row for member A on
                // order C stays, and only rows of member A on order B are loaded and removed.
                modelDel = dbContext.mem_integral.Where(t => t.v_hy_no == hyNo && t.v_dd_no == ddNo).ToList();
                if (modelDel == null) return false;
                dbContext.mem_integral.RemoveRange(modelDel);
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// 获取会员积分对象集合（根据v_hy_no）
        /// </summary>
        /// <param name="v_hy_no"></param>
        /// <returns></returns>
        public List<mem_integral> getJfModelListByHyNo(string v_hy_no)
        {
            List<mem_integral> model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Returns an empty list, not null, when the member has no point records.
                model = dbContext.mem_integral.Where(t => t.v_hy_no == v_hy_no).ToList();
            }

            return model;
        }

        /// <summary>
        /// 获取单个实体对象
        /// </summary>
        /// <returns></returns>
        public mem_integral GetIntegralModel(int pk)
        {
            mem_integral model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {

                model = dbContext.mem_integral.FirstOrDefault(t => t.pk == pk);
                if (model == null) return null;
            }
            return model;
        }

        /// <summary>
        /// 获取单个实体对象
        /// </summary>
        /// <returns></returns>
        public mem_integral GetIntegralModel(string ddno)
        {
            mem_integral model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {

                // Matches on the order number rather than the key. No ordering is applied, so when
                // several point records share an order number, the database decides which one
                // comes back. Returns null when none match.
                model = dbContext.mem_integral.FirstOrDefault(t => t.v_dd_no == ddno);
                if (model == null) return null;
            }
            return model;
        }



        /// <summary>
        /// 获取积分记录表总体数据行数据集
        /// </summary>
        /// <returns></returns>
        public List<mem_integral> GetIntegralModelList()
        {
            List<mem_integral> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                var query = dbContext.mem_integral;
                // Loads every point record into memory.
                modelList = query.ToList();
            }
            return modelList;
        }
        #endregion


        #region  会员签到记录
        /// <summary>
        /// 添加一条数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddSignInRecord(mem_signin_record model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                dbContext.mem_signin_record.Add(model);
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateSignInRecord(mem_signin_record model)
        {
            if (model == null) return false;
            bool result = false;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Same full-row update pattern as UpdateIntegralGifts.
                dbContext.mem_signin_record.Attach(model);
                dbContext.Entry(model).State = EntityState.Modified;
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// 删除一条数据 根据pk
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteSignInRecord(int pk)
        {
            bool result = false;
            mem_signin_record modelDel = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // An unknown pk returns false before SaveChanges.
                modelDel = dbContext.mem_signin_record.FirstOrDefault(t => t.pk == pk);
                if (modelDel == null) return false;
                dbContext.mem_signin_record.Remove(modelDel);
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// 删除数据 根据会员编号
        /// </summary>
        /// <param name="no">会员编号</param>
        /// <returns></returns>
        public bool hySignInDeleteByNo(string no)
        {
            bool result = false;
            List<mem_signin_record> modelDel = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Behaves like hyJfDeleteByNo: no matches gives false, and all matches are removed
                // in one save.
                modelDel = dbContext.mem_signin_record.Where(t => t.v_hy_no == no).ToList();
                if (modelDel == null) return false;
                dbContext.mem_signin_record.RemoveRange(modelDel);
                result = dbContext.SaveChanges() > 0;
            }

            return result;
        }

        /// <summary>
        /// 查询明细记录
        /// </summary>
        /// <returns></returns>
        public mem_signin_record GetSignInRecordModel(int pk)
        {
            mem_signin_record model = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                model = dbContext.mem_signin_record.FirstOrDefault(t => t.pk == pk);
                if (model == null) return null;
            }
            return model;
        }

        /// <summary>
        /// 查询明细记录总数据集
        /// </summary>
        /// <returns></returns>
        public List<mem_signin_record> GetSignInRecordModelList()
        {
            List<mem_signin_record> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                var query = dbContext.mem_signin_record;
                modelList = query.ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 获取会员签到记录 by MemNo 
        /// </summary>
        /// <param name="memNo"></param>
        /// <returns></returns>
        public List<mem_signin_record> GetSignInRecordModelListByMemNo(string memNo)
        {
            List<mem_signin_record> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Returns an empty list when the member has no sign-ins.
                var query = dbContext.mem_signin_record.Where(t => t.v_hy_no == memNo);
                modelList = query.ToList();
            }
            return modelList;
        }
        /// <summary>
        /// 是否已签到
        /// </summary>
        /// <param name="memData"></param>
        /// <returns></returns>
        public bool IsSignInToday(mem_data memData)
        {
            bool result = false;
            // The window runs from local midnight today up to one second before now, with both
            // ends included. For a call at 09:30:00 it covers 00:00:00 through 09:29:59.
            DateTime startTime = DateTime.Now.Date;
            DateTime endTime = DateTime.Now.AddSeconds(-1);
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // The query is translated to SQL, so rows whose nullable t_create_time holds no
                // value fail the comparison and are excluded. The member is matched by the v_no of
                // the given mem_data.
                var query = dbContext.mem_signin_record.Where(t => t.t_create_time.Value >= startTime && t.t_create_time.Value <= endTime
               && t.v_hy_no == memData.v_no);
                List<mem_signin_record> modelList = query.ToList();
                // Every matching row is loaded, but one or more is enough for the method to return
                // true.
                if(modelList != null && modelList.Count>0)
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// 查询会员签到记录
        /// </summary>
        /// <returns></returns>
        public List<mem_signin_record> GetSignInRecordModelListByDateTime(DateTime start, DateTime end,string search)
        {

            List<mem_signin_record> modelList = null;
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                // Both time bounds are exclusive, so a record stamped exactly at start or at end
                // is left out. A row also has to contain the search text somewhere in its card
                // number, member number or member name, since Contains becomes a substring test.
                // For example, search "123" matches card "A1234".
                var query = dbContext.mem_signin_record.Where(t => t.t_create_time > start &&
                          t.t_create_time < end && (t.v_card_no.Contains(search)
                          || t.v_hy_no.Contains(search) || t.v_hy_name.Contains(search)) );
                modelList = query.ToList();
            }
            return modelList;
        }
        #endregion  会员签到记录


        #region  获取会员积分操作类型
        /// <summary>
        /// 获取会员积分操作类型的名称
        /// </summary>
        /// <param name="opType"></param>
        /// <returns></returns>
        public string getMemberIntegralOperatorTypeName(int opType)
        {
            // Any code other than 1 to 7 keeps this unknown-type label.
            string result = "未知类型";
            switch (opType)
            {
                // Codes 1, 2 and 3 fall through to one label, so consumption, reversal and return
                // records all display as consumption. For example, opType 2 returns the same text
                // as opType 1.
                case 1:
                case 2:
                case 3://消费、冲正、退货
                    result = "消费";
                    break;
                case 4://手动添加
                    result = "手动添加";
                    break;
                case 5://手动扣减
                    result = "手动扣减";
                    break;
                case 6://会员营销
                    result = "会员营销";
                    break;
                case 7://签到
                    result = "签到";
                    break;
                default:
                    break;
            }
            return result;
        }
        #endregion
    }







}

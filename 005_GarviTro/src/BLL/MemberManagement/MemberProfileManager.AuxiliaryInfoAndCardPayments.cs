/*
 * Provides Entity Framework reads and writes for four member-related tables: recharge package
 * records looked up by correlated key, auxiliary information, card payment records and market
 * staff records. Every method opens its own zenraren_vip_proEntitiesConn context in a using block,
 * does one query or one change, and disposes it, so calls share no state and returned entities are
 * no longer tracked by any context. Writes report success as SaveChanges affecting at least one
 * row, and database errors surface as exceptions rather than false. Deletes first load the row and
 * return false when none matches, single lookups return null on no match, and list queries return
 * a materialized list. Updates take an entity whose key is already set, such as one returned by a
 * lookup here, attach it to a fresh context and mark every column modified.
 */
using System.Data;
using System.Linq;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using QuaviNex;
using System.Data.Entity;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    /// ********************
    /// * 会员资料管理类 * *
    /// ********************
    /// </summary>
    public partial class MemberProfileManager
    {
        #region 会员储值(充值赠送)   (mem_recharge_package_record)
        /// <summary>
        /// 根据会员充值主表的主键值查询会员储值(充值赠送)表(mem_recharge_package_record)的信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_recharge_package_record> GetModelListRechargePackageCorrelatePkDetail(int correlatePk)
        {
            //定义会员储值(充值赠送)表(mem_recharge_package_record)实体列表 
            List<mem_recharge_package_record> listModels = null;

            // A new context is created for this call alone and disposed when the block ends, so
            // the returned entities are detached.
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Querying the DbSet directly means the filter below is run by the database, and
                // ToList executes it while the context is still open.
                DbSet<mem_recharge_package_record> query = context.mem_recharge_package_record;

                //添加数据源
                listModels = query.Where(f => f.i_correlate_pk == correlatePk).ToList();
            }

            // An empty list, not null, comes back when no row has the given i_correlate_pk, since
            // ToList always yields a list.
            return listModels;
        }
        #endregion

        #region 辅助资料表(mem_auxiliary_information)


        /// <summary>
        /// 添加一条辅助资料表(mem_auxiliary_information)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddAuxiliaryInformation(mem_auxiliary_information model)
        {
            //true :插入成功 false:插入失败
            bool flag = false;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the passed entity as Added; unlike the update methods, a null model is
                // not screened out here and reaches Add as is.
                context.mem_auxiliary_information.Add(model);
                // SaveChanges returns the number of rows written, so one inserted row gives true;
                // a database error propagates as an exception instead of producing false.
                flag = (context.SaveChanges() > 0) ? true : false;
            }

            return flag;
        }


        /// <summary>
        /// 更新一条辅助资料表(mem_auxiliary_information)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateAuxiliaryInformation(mem_auxiliary_information model)
        {

            // A null model returns false before any context is opened.
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Attach makes the context track the entity as Unchanged and identify its row by
                // key value, so the key must already be set: a model with pk 12 targets row 12.
                context.mem_auxiliary_information.Attach(model);
                // Marking it Modified makes SaveChanges write every mapped column from the model,
                // so fields left at default values overwrite what is stored rather than being
                // skipped.
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                // Greater than zero means the row matching the model's key was written.
                if (context.SaveChanges() > 0)
                {
                    flag = true;
                }
            }

            return flag;
        }


        /// <summary>
        /// 删除一条辅助资料表(mem_auxiliary_information)记录
        /// 根据pk值进行删除
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteAuxiliaryInformation(int pk)
        {
            //true :删除成功 false:删除失败
            bool flag = false;
            // Deleting needs a tracked entity, so the row is first loaded by primary key; this
            // costs a SELECT before the DELETE.
            mem_auxiliary_information auxiliaryInformationModel = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                DbSet<mem_auxiliary_information> query = context.mem_auxiliary_information;

                auxiliaryInformationModel = query.FirstOrDefault(s => s.pk == pk);

                // No row with this pk gives false without calling SaveChanges; returning from
                // inside using still disposes the context.
                if (auxiliaryInformationModel == null)
                {
                    return false;
                }
                // Remove marks the loaded entity Deleted; the DELETE itself is sent by SaveChanges
                // on the next line.
                context.mem_auxiliary_information.Remove(auxiliaryInformationModel);
                flag = (context.SaveChanges() > 0) ? true : false;
            }

            return flag;
        }


        /// <summary>
        /// 根据会员卡编号查询辅助资料表(mem_auxiliary_information)的信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_auxiliary_information GetAuxiliaryInformationModel(string v_card_no)
        {
            mem_auxiliary_information auxiliaryInformationModel = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault below gives the first row whose v_card_no equals the argument, or
                // null; with several rows sharing a card number, which one comes back is not fixed
                // because no ordering is given.
                DbSet<mem_auxiliary_information> query = context.mem_auxiliary_information;

                //添加数据源
                auxiliaryInformationModel = query.FirstOrDefault(s => s.v_card_no == v_card_no);
                // This early return yields the same null the final return would; either way the
                // context is disposed before the caller gets the entity.
                if (auxiliaryInformationModel == null)
                {
                    return null;
                }
            }

            return auxiliaryInformationModel;
        }

        /// <summary>
        /// 查询辅助资料表(mem_auxiliary_information)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_auxiliary_information> GetAuxiliaryInformationModelList()
        {
            //定义辅助资料表(mem_auxiliary_information)实体列表 
            List<mem_auxiliary_information> listModels = null;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Loads every row of the table into memory in one query; an empty table yields an
                // empty list.
                DbSet<mem_auxiliary_information> query = context.mem_auxiliary_information;

                //添加数据源
                listModels = query.ToList();
            }

            return listModels;
        }

        #endregion

        #region 会员卡收款记录  (mem_handlecard_pay_record)


        /// <summary>
        /// 添加一条会员卡收款记录(mem_handlecard_pay_record)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddCardPayRecord(mem_handlecard_pay_record model)
        {
            //true :插入成功 false:插入失败
            bool flag = false;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Same insert pattern as the auxiliary record: one Added entity, one INSERT when
                // SaveChanges runs.
                context.mem_handlecard_pay_record.Add(model);
                flag = (context.SaveChanges() > 0) ? true : false;
            }

            return flag;
        }


        /// <summary>
        /// 更新一条会员卡收款记录(mem_handlecard_pay_record)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateCardPayRecord(mem_handlecard_pay_record model)
        {

            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Attach followed by Modified writes all columns of the row whose pk matches the
                // model, as in the auxiliary update.
                context.mem_handlecard_pay_record.Attach(model);
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                if (context.SaveChanges() > 0)
                {
                    flag = true;
                }
            }

            return flag;
        }


        /// <summary>
        /// 删除一条会员卡收款记录(mem_handlecard_pay_record)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteCardPayRecord(int pk)
        {
            //true :删除成功 false:删除失败
            bool flag = false;
            mem_handlecard_pay_record cardPayRecordModel = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                DbSet<mem_handlecard_pay_record> query = context.mem_handlecard_pay_record;

                // Loads the record by primary key so Remove has a tracked entity to delete.
                cardPayRecordModel = query.FirstOrDefault(s => s.pk == pk);

                // An unknown pk returns false with nothing written.
                if (cardPayRecordModel == null)
                {
                    return false;
                }
                context.mem_handlecard_pay_record.Remove(cardPayRecordModel);
                flag = (context.SaveChanges() > 0) ? true : false;
            }

            return flag;
        }

        /// <summary>
        /// 根据会员编号代删除一条会员卡收款记录(mem_handlecard_pay_record)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteCardPayRecord(string memNo)
        {
            //true :删除成功 false:删除失败
            bool flag = false;
            mem_handlecard_pay_record cardPayRecordModel = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                DbSet<mem_handlecard_pay_record> query = context.mem_handlecard_pay_record;

                // Matches on v_hy_no; only the first matching row is removed, so when a member
                // number has several payment records one call deletes one of them, with no
                // ordering deciding which.
                cardPayRecordModel = query.FirstOrDefault(s => s.v_hy_no == memNo);

                if (cardPayRecordModel == null)
                {
                    // No record for this member number gives false.
                    return false;
                }
                context.mem_handlecard_pay_record.Remove(cardPayRecordModel);
                flag = (context.SaveChanges() > 0) ? true : false;
            }

            return flag;
        }

        /// <summary>
        /// 根据会员编号查询会员卡收款记录(mem_handlecard_pay_record)的信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_handlecard_pay_record GetMemCardPayRecord(string mem_no)
        {
            mem_handlecard_pay_record modelRecord = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // The lookup below matches on v_hy_no and returns the first match or null, with no
                // ordering when a member number has more than one record.
                DbSet<mem_handlecard_pay_record> query = context.mem_handlecard_pay_record;

                //添加数据源
                modelRecord = query.FirstOrDefault(s => s.v_hy_no == mem_no);

                if (modelRecord == null)
                {
                    return null;
                }
            }

            return modelRecord;
        }

        /// <summary>
        /// 根据主键查询会员卡收款记录(mem_handlecard_pay_record)的信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_handlecard_pay_record GetCardPayRecordModel(int pk)
        {
            mem_handlecard_pay_record cardPayRecordModel = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Looks up by primary key, so at most one row can match and null means the pk is
                // unknown.
                DbSet<mem_handlecard_pay_record> query = context.mem_handlecard_pay_record;

                //添加数据源
                cardPayRecordModel = query.FirstOrDefault(s => s.pk == pk);
                if (cardPayRecordModel == null)
                {
                    return null;
                }
            }

            return cardPayRecordModel;
        }


        /// <summary>
        /// 查询会员卡收款记录(mem_handlecard_pay_record)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_handlecard_pay_record> GetCardPayRecordModelList()
        {
            //定义会员卡收款记录(mem_handlecard_pay_record)实体列表 
            List<mem_handlecard_pay_record> cardPayRecordModelList = null;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Returns every payment record in the order the database produces, which SQL
                // leaves unspecified without an ORDER BY.
                DbSet<mem_handlecard_pay_record> query = context.mem_handlecard_pay_record;

                //添加数据源
                cardPayRecordModelList = query.ToList();
            }

            return cardPayRecordModelList;
        }

        /// <summary>
        /// 查询会员卡收款记录(mem_handlecard_pay_record)记录 按主键降序排序
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_handlecard_pay_record> GetDESCardPayRecordModelList()
        {
            //定义会员卡收款记录(mem_handlecard_pay_record)实体列表 
            List<mem_handlecard_pay_record> cardPayRecordModelList = null;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // OrderByDescending on pk is translated into the SQL, so the highest pk comes
                // first: stored pks 3, 7 and 5 come back as 7, 5, 3.
                DbSet<mem_handlecard_pay_record> query = context.mem_handlecard_pay_record;

                //添加数据源
                cardPayRecordModelList = query.OrderByDescending(p => p.pk).ToList();
            }

            return cardPayRecordModelList;
        }

        /// <summary>
        /// 根据班次主键查询会员卡收款记录(mem_handlecard_pay_record)记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_handlecard_pay_record> GetCardPayRecordModelList(int shiftPk)
        {
            //定义会员卡收款记录(mem_handlecard_pay_record)实体列表 
            List<mem_handlecard_pay_record> cardPayRecordModelList = null;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Keeps rows whose i_jb_pk equals shiftPk; a value with no records gives an empty
                // list.
                DbSet<mem_handlecard_pay_record> query = context.mem_handlecard_pay_record;

                //添加数据源
                cardPayRecordModelList = query.Where(f => f.i_jb_pk == shiftPk).ToList();
            }

            return cardPayRecordModelList;
        }

        #endregion

        #region 会员市场人员表(mem_market_staff_record)    
        /// <summary>
        /// 添加市场人员记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool addMarletStaffRecord(mem_market_staff_record model)
        {
            //true :插入成功 false:插入失败
            bool flag = false;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Inserts a market staff record the same way as the other add methods.
                context.mem_market_staff_record.Add(model);
                // The == true comparison leaves the result unchanged: true exactly when
                // SaveChanges reports at least one written row.
                flag = (context.SaveChanges() > 0) == true ? true : false;
            }

            return flag;
        }

        /// <summary>
        /// 删除市场人员记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool deleteMarletStaffRecord(int pk)
        {
            //true :删除成功 false:删除失败
            bool flag = false;
            mem_market_staff_record marletStaffRecordModel = null;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Loads the record by pk so it can be removed as a tracked entity.
                DbSet<mem_market_staff_record> query = context.mem_market_staff_record;
                //添加数据源
                marletStaffRecordModel = query.FirstOrDefault(s => s.pk == pk);

                // An unknown pk returns false.
                if (marletStaffRecordModel == null)
                {
                    return false;
                }

                context.mem_market_staff_record.Remove(marletStaffRecordModel);
                flag = (context.SaveChanges() > 0) ? true : false;
            }

            return flag;
        }

        /// <summary>
        /// 更新市场人员记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool updateMarletStaffRecord(mem_market_staff_record model)
        {

            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Same Attach-then-Modified pattern: all columns of the row with the model's pk
                // are overwritten from the model.
                context.mem_market_staff_record.Attach(model);
                context.Entry(model).State = System.Data.Entity.EntityState.Modified;
                if (context.SaveChanges() > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// 根据主键查询市场人员记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_market_staff_record GetMarletStaffRecord(int pk)
        {
            mem_market_staff_record modelRecord = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Where followed by FirstOrDefault() behaves the same as FirstOrDefault with the
                // predicate; a pk matches at most one row.
                DbSet<mem_market_staff_record> query = context.mem_market_staff_record;

                //添加数据源
                modelRecord = query.Where(s => s.pk == pk).FirstOrDefault();

                if (modelRecord == null)
                {
                    return null;
                }
            }

            return modelRecord;
        }

        /// <summary>
        /// 根据会员编号查询市场人员记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_market_staff_record GetMarletStaffRecord(string v_no)
        {
            mem_market_staff_record modelRecord = null;
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Matches v_mem_no against v_no; if several staff records share that value, the
                // first one the database returns is used.
                DbSet<mem_market_staff_record> query = context.mem_market_staff_record;

                //添加数据源
                modelRecord = query.Where(s => s.v_mem_no == v_no).FirstOrDefault();

                if (modelRecord == null)
                {
                    return null;
                }
            }

            return modelRecord;
        }

        /// <summary>
        /// 查询市场人员记录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_market_staff_record> GetMarletStaffRecordList()
        {
            //定义会员业务员表实体列表 
            List<mem_market_staff_record> listModels = null;

            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole market staff table into a list, empty when the table has no
                // rows.
                DbSet<mem_market_staff_record> query = context.mem_market_staff_record;

                //添加数据源
                listModels = query.ToList();
            }

            return listModels;
        }
        #endregion
    }
}

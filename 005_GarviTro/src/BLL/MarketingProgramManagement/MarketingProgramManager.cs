/*
 * Provides create, read, update and delete access to the marketing tables: discount schemes and
 * details, marketing packages and details, coupon restrictions, coupon quantity controls, coupon
 * use records, plan breaks and their details, and member type control schemes. Every method opens
 * its own zenraren_vip_proEntitiesConn in a using block and disposes it before returning. No
 * context, tracked entity or transaction is shared between calls, and each call commits on its
 * own. Getters return detached entities, and the update methods attach such an object again and
 * mark it modified. Only the four multi-step deletes use a transaction, and they log and roll back
 * failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using System.Linq.Expressions;
using System.Data.Common;
using System.Data.Entity;


namespace GarviTro.BLL.MarketingProgramManagement
{
    /// <summary>
    /// 营销方案管理类
    /// </summary>
    public class MarketingProgramManager
    {
        /// <summary>
        /// Created once when the type is first used and handed out by Instance. It holds no state,
        /// because every method builds and disposes its own context, so callers sharing it share no
        /// data through it. The class declares no constructor, so the implicit public one also lets
        /// code create further instances, which behave the same.
        /// </summary>
        private static MarketingProgramManager instance = new MarketingProgramManager();
        /// <summary>
        /// 获取营销方案管理实例（单例）
        /// </summary>
        /// <value>实例</value>
        public static MarketingProgramManager Instance
        {
            get { return instance; }
        }

        #region 一、折扣方案主表
        /// <summary>
        /// 功能：向数据库表[sale_discount_package]插入一条数据
        /// </summary>
        /// <param name="model">Model，插入的实体</param>
        /// <returns>bool</returns>
        public bool FaAdd(sale_discount_package model)
        {
            bool success = false;
            // SaveChanges returns the number of rows written, so one inserted row gives 1 and the
            // method reports true. The insert commits as soon as SaveChanges returns because no
            // transaction is opened here. Database errors reach the caller as exceptions rather
            // than as false.
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_discount_package.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 功能：向数据库表[sale_discount_package]更新一条数据
        /// </summary>
        /// <param name="model">Model，更新的实体</param>
        /// <returns>bool</returns>
        public bool FaUpdate(sale_discount_package model)
        {
            // A null model returns false before any context is created.
            if (model == null)
            {
                return false;
            }

            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Attach puts the object into this new context by its key, and setting the state
                // to Modified marks every property as changed. The UPDATE therefore writes all
                // columns from the model, and a field left at its default overwrites the stored
                // value. Load the row with getFaLBModel and edit that object to keep other columns
                // intact. If no row has the model's key, the update affects 0 rows and Entity
                // Framework throws DbUpdateConcurrencyException instead of returning false.
                entities.sale_discount_package.Attach(model);
                entities.Entry<sale_discount_package>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 功能：向数据库表[sale_discount_package]根据pk删除一条数据
        /// </summary>
        /// <param name="pk">int，pk</param>
        /// <returns>bool</returns>
        public bool FaDelete(int pk)
        {
            bool success = false;
            sale_discount_package model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // The row is read first so that Remove gets an entity tracked by this context. An
                // unknown pk returns false without reaching SaveChanges, and returning from inside
                // the using block still disposes the context.
                model = entities.sale_discount_package.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }

                entities.sale_discount_package.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 获取单据扣率方案主表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sale_discount_package getFaLBModel(int pk)
        {
            sale_discount_package model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null when nothing matches, and that null is what the
                // caller receives. The returned object stays readable after the context is
                // disposed, but it is detached, so edits reach the database only through FaUpdate.
                model = entities.sale_discount_package.FirstOrDefault(m => m.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取单据扣率方案主表
        /// </summary>
        /// <param name="strNo">方案编号</param>
        /// <returns></returns>
        public sale_discount_package getFaLBModel(string strNo)
        {
            sale_discount_package model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // The lookup uses the scheme number v_no instead of the key. No ordering is
                // applied, so if several rows shared a v_no the database would decide which one
                // comes back.
                model = entities.sale_discount_package.FirstOrDefault(m => m.v_no == strNo);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取折扣方案列表数据
        /// </summary>
        /// <returns></returns>
        public List<sale_discount_package> getFaLBList()
        {
            List<sale_discount_package> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Loads every row with all columns. An empty table gives an empty list, not null.
                temp = entities.sale_discount_package.ToList();
            }

            return temp;
        }

        /// <summary>
        /// 获取折扣方案列表数据
        /// </summary>
        /// <returns></returns>
        public List<sale_discount_package> getFaLBWebVersionList()
        {
            List<sale_discount_package> listTemp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // LINQ to Entities cannot project into a mapped entity type inside a query. So the
                // query first selects an anonymous type with only i_version, pk, v_no and v_name
                // and runs it with the first ToList. It then builds sale_discount_package objects
                // in memory. Every other property on these objects holds its type's default, so
                // passing one of them to FaUpdate would write those defaults into the row.
                listTemp = entities.sale_discount_package.Select(m => new { i_version = m.i_version, pk = m.pk, v_no = m.v_no, v_name = m.v_name }).ToList().Select(i => new sale_discount_package { i_version = i.i_version, pk = i.pk, v_no = i.v_no, v_name = i.v_name }).ToList();
            }

            return listTemp;
        }

        /// <summary>
        /// 获取自动折扣方案主表数据
        /// </summary>
        /// <param name="no">排除的方案编号</param>
        /// <returns></returns>
        public sale_discount_package getAutoZkfaModel(string no)
        {
            sale_discount_package model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Finds a scheme flagged with i_discount_use_flag equal to 1 whose number differs
                // from no, so the scheme named by no is left out of the match. No ordering is
                // applied, so with several flagged rows the database picks one; with none, null is
                // returned.
                model = entities.sale_discount_package.FirstOrDefault(m => m.i_discount_use_flag == 1 && m.v_no != no);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取自动折扣方案主表数据
        /// </summary>
        /// <returns></returns>
        public sale_discount_package getAutoZkfaModel()
        {
            sale_discount_package model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same flag test without an exclusion. It returns some scheme with
                // i_discount_use_flag equal to 1, or null when none is flagged.
                model = entities.sale_discount_package.FirstOrDefault(m => m.i_discount_use_flag == 1);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 是否存在方案
        /// </summary>
        /// <param name="strNo">方案编号</param>
        /// <returns></returns>
        public bool isExistFA(string strNo)
        {
            bool bRes = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Existence is judged only by v_no. The first matching row is fetched and
                // discarded, and any match makes the result true.
                var modelTemp = entities.sale_discount_package.FirstOrDefault(m => m.v_no == strNo);

                if (modelTemp != null)
                {
                    bRes = true;
                }
            }

            return bRes;
        }

        #endregion

        #region 二、折扣方案明细表
        /// <summary>
        /// 删除折扣方案
        /// </summary>
        /// <param name="selectModel">折扣方案</param>
        /// <returns></returns>
        public bool DeleteDiscountPackage(sale_discount_package selectModel)
        {
            bool success = false;

            // Deletes the detail rows and the header of one discount scheme within a single
            // transaction on this context. Details are matched through selectModel.v_no and the
            // header through selectModel.pk, so both fields must belong to the same scheme. A
            // model whose v_no differs from the stored header's would remove that other number's
            // details.
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                using (DbContextTransaction dbt = entities.Database.BeginTransaction())
                {
                    try
                    {
                        // The details are loaded into memory first because BulkDelete takes the
                        // entity list. An empty list means no detail rows are removed.
                        List<sale_discount_package_detail> dpdList = entities.sale_discount_package_detail.Where(m => m.v_discount_scheme_no == selectModel.v_no).ToList();
                        
                        entities.BulkDelete<sale_discount_package_detail>(dpdList);
                        
                        // The header is looked up again in this context instead of removing
                        // selectModel directly, because selectModel is not tracked by this new
                        // context. A missing header is skipped and does not stop the method.
                        sale_discount_package dModel = entities.sale_discount_package.Where(m => m.pk == selectModel.pk).FirstOrDefault();
                        if (dModel != null)
                        {
                            entities.sale_discount_package.Remove(dModel);

                        }

                        // success comes from the SaveChanges count, which covers the tracked
                        // header removal. With no header found and nothing else tracked, the count
                        // is 0 and the result is false.
                        success = entities.SaveChanges() > 0;
                        dbt.Commit();

                    }
                    catch (Exception ex)
                    {
                        // The inner exception's message is preferred because Entity Framework
                        // wraps database errors one level down. The full exception is logged and
                        // the transaction is rolled back. The caller gets the value of success
                        // rather than an exception, so a failure before SaveChanges leaves the
                        // result false.
                        string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "The data is failed to delete, Because " + message, ex);
                        dbt.Rollback();
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_discount_package_detail]插入一条数据
        /// </summary>
        /// <param name="model">Model，插入的实体</param>
        /// <returns>bool</returns>
        public bool MxAdd(sale_discount_package_detail model)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same single-row insert pattern as FaAdd, but for detail rows. Each call
                // commits separately, so adding a scheme's details one at a time is not atomic.
                entities.sale_discount_package_detail.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_discount_package_detail]更新一条数据
        /// </summary>
        /// <param name="model">Model，更新的实体</param>
        /// <returns>bool</returns>
        public bool MxUpdate(sale_discount_package_detail model)
        {
            // Returns false for null. Otherwise it attaches the model and marks every column
            // modified, so the model must carry all column values, not only the changed ones.
            if (model == null)
            {
                return false;
            }


            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_discount_package_detail.Attach(model);
                entities.Entry<sale_discount_package_detail>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_discount_package_detail]根据pk删除一条数据
        /// </summary>
        /// <param name="pk">int，pk</param>
        /// <returns>bool</returns>
        public bool MxDelete(int pk)
        {
            bool success = false;
            sale_discount_package_detail model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Deletes by detail key only, and the owning scheme header is untouched. An
                // unknown pk returns false without saving.
                model = entities.sale_discount_package_detail.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }

                entities.sale_discount_package_detail.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }


        /// <summary>
        /// 查询单据扣率方案明细表
        /// </summary>
        /// <param name="discount_scheme_no">折扣方案编号</param>
        /// <returns></returns>
        public List<sale_discount_package_detail> getMxLBList(string discount_scheme_no)
        {
            List<sale_discount_package_detail> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the details whose v_discount_scheme_no equals the given scheme number,
                // the same link that DeleteDiscountPackage follows. No match gives an empty list.
                temp = entities.sale_discount_package_detail.Where(m => m.v_discount_scheme_no == discount_scheme_no).ToList();
            }

            return temp;
        }

        /// <summary>
        /// 获取折扣方案明细列表数据
        /// </summary>
        /// <returns></returns>
        public List<sale_discount_package_detail> getDiscountDetailList()
        {
            List<sale_discount_package_detail> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Loads every detail row of every scheme, with no filter.
                temp = entities.sale_discount_package_detail.ToList();
            }

            return temp;
        }
        #endregion

        #region 三、营销方案明细及组合表

        #region 1、营销方案主表
        /// <summary>
        /// 删除折扣方案明细
        /// </summary>
        /// <param name="selectModel">折扣方案</param>
        /// <returns></returns>
        public bool DeletePackageDetalData(sale_discount_package selectModel)
        {
            bool success = false;

            // Removes only the detail rows of a discount scheme and leaves its
            // sale_discount_package header, unlike DeleteDiscountPackage. selectModel must be
            // non-null with v_no set. A null model throws inside the try, which logs the error,
            // rolls back and returns false.
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                using (DbContextTransaction dbt = entities.Database.BeginTransaction())
                {
                    try
                    {
                        List<sale_discount_package_detail> dpdList = entities.sale_discount_package_detail.Where(m => m.v_discount_scheme_no == selectModel.v_no).ToList();

                        entities.BulkDelete<sale_discount_package_detail>(dpdList);

                        // No change is tracked here, so the result of SaveChanges is not used.
                        // The method reports true when detail rows were found and deleted.
                        entities.SaveChanges();
                        dbt.Commit();
                        success = dpdList.Count > 0;

                    }
                    catch (Exception ex)
                    {
                        // Any failure, including one from BulkDelete, is logged and rolled back,
                        // and the method returns false. success is assigned only after Commit has
                        // returned.
                        string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "The data is failed to delete, Because " + message, ex);
                        dbt.Rollback();
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_package_data]插入一条数据
        /// </summary>
        /// <param name="model">Model，插入的实体</param>
        /// <returns>bool</returns>
        public bool AddPackageData(sale_package_data model)
        {
            // Inserts one marketing package header. Its detail rows are added separately through
            // AddPackageDetail, each in its own commit.
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_package_data.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }


        /// <summary>
        /// 向数据库表[sale_package_data]更新一条数据
        /// </summary>
        /// <param name="model">Model，更新的实体</param>
        /// <returns>bool</returns>
        public bool UpdatePackageData(sale_package_data model)
        {
            // Null returns false. The attach-and-mark-modified update writes every column, so a
            // row from GetPackageDataWebVersionList, which fills only four fields, would reset the
            // rest to defaults.
            if (model == null)
            {
                return false;
            }


            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_package_data.Attach(model);
                entities.Entry<sale_package_data>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_package_data]根据pk删除一条数据
        /// </summary>
        /// <param name="pk">int，pk</param>
        /// <returns>bool</returns>
        public bool DeletePackageData(int pk)
        {
            bool success = false;
            sale_package_data model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Removes only the header, by key. Its sale_package_detail rows, linked by
                // v_package_no, remain unless removed with DeleteSalePacageDetial or
                // DeletePacageDetial.
                model = entities.sale_package_data.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }

                entities.sale_package_data.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 根据pk获取营销方案数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sale_package_data GetPackageDataModel(int pk)
        {
            sale_package_data model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the header by key, or null. The object is detached once the context is
                // disposed.
                model = entities.sale_package_data.FirstOrDefault(m => m.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 根据v_no获取营销方案model
        /// </summary>
        /// <param name="v_no">营销方案编号</param>
        /// <returns></returns>
        public sale_package_data GetPackageDataModel(string v_no)
        {
            sale_package_data model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Looks up the header by v_no, the value that its detail rows hold in
                // v_package_no.
                model = entities.sale_package_data.FirstOrDefault(m => m.v_no == v_no);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        #region 营销方案列表加载数据

        /// <summary>
        /// 获取营销活动方案列表数据
        /// </summary>
        /// <returns></returns>
        public List<sale_package_data> GetPackageDataModelList()
        {
            List<sale_package_data> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns all headers, whatever their combination-time value. An empty table gives
                // an empty list.
                temp = entities.sale_package_data.ToList();
            }

            return temp;
        }

        #endregion

        /// <summary>
        /// 获取营销活动方案列表数据
        /// </summary>
        /// <param name="combinationtime"></param>
        /// <returns></returns>
        public List<sale_package_data> GetPackageDataModelList(int combinationtime)
        {
            List<sale_package_data> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Keeps only headers whose i_combination_time_Package equals combinationtime. A
                // value with no rows gives an empty list.
                temp = entities.sale_package_data.Where(m => m.i_combination_time_Package == combinationtime).ToList();
            }

            return temp;
        }

        /// <summary>
        /// 获取营销活动方案列表数据
        /// </summary>
        /// <param name="combinationtime"></param>
        /// <returns></returns>
        public List<sale_package_data> GetPackageDataWebVersionList(int combinationtime)
        {
            List<sale_package_data> listTemp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Filters by combination time in the database, then projects to an anonymous type
                // so only four columns are read. This step is needed because LINQ to Entities
                // cannot construct the mapped entity type inside a query.
                var query = entities.sale_package_data.Where(m => m.i_combination_time_Package == combinationtime)
                    .Select(m => new { i_version = m.i_version, pk = m.pk, v_no = m.v_no, v_name = m.v_name }).ToList();
                // The entities are built in memory after the query has run. Every property other
                // than i_version, pk, v_no and v_name keeps its default.
                listTemp = query.Select(i => new sale_package_data { i_version = i.i_version, pk = i.pk, v_no = i.v_no, v_name = i.v_name }).ToList();
            }

            return listTemp;
        }

        #endregion

        #region 2、营销方案明细表
        /// <summary>
        /// 向数据库表[sale_package_detail]插入一条数据
        /// </summary>
        /// <param name="model">Model，插入的实体</param>
        /// <returns>bool</returns>
        public bool AddPackageDetail(sale_package_detail model)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one detail row. Its v_package_no ties it to a header's v_no, and this
                // method does not verify that the header exists.
                entities.sale_package_detail.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_package_detail]更新一条数据
        /// </summary>
        /// <param name="model">Model，更新的实体</param>
        /// <returns>bool</returns>
        public bool UpdatePackageDetail(sale_package_detail model)
        {
            // Null gives false. Otherwise every column is overwritten from the model.
            if (model == null)
            {
                return false;
            }


            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_package_detail.Attach(model);
                entities.Entry<sale_package_detail>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_package_detail]根据pk删除一条数据
        /// </summary>
        /// <param name="pk">int，pk</param>
        /// <returns>bool</returns>
        public bool DeletePackageDetail(int pk)
        {
            bool success = false;
            sale_package_detail model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Deletes one detail by key. A missing pk returns false before SaveChanges.
                model = entities.sale_package_detail.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }

                entities.sale_package_detail.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 根据pk获取营销方案明细数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sale_package_detail GetPackageDetailModel(int pk)
        {
            sale_package_detail model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the detail by key, or null.
                model = entities.sale_package_detail.FirstOrDefault(m => m.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取营销方案明细列表数据
        /// </summary>
        /// <param name="packageNo">方案编号</param>
        /// <returns></returns>
        public List<sale_package_detail> GetPackageDetailModelListByPackageNo(string packageNo)
        {
            List<sale_package_detail> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the details of one package, matched on v_package_no. No match gives an
                // empty list.
                temp = entities.sale_package_detail.Where(m => m.v_package_no == packageNo).ToList();
            }

            return temp;
        }

        /// <summary>
        /// 获取营销方案明细列表数据
        /// </summary>
        /// <returns></returns>
        public List<sale_package_detail> GetPackageDetailModelList()
        {
            List<sale_package_detail> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns every detail row of every package.
                temp = entities.sale_package_detail.ToList();
            }

            return temp;
        }
        #endregion

        /// <summary>
        /// 删除营销方案明细 及 方案
        /// </summary>
        /// <param name="selectModel"></param>
        /// <returns></returns>
        public bool DeletePacageDetial(sale_package_data selectModel)
        {
            // Deletes one package's details by v_package_no and then its header by pk, within one
            // transaction. Failures are logged and rolled back rather than thrown to the caller.
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                using (DbContextTransaction dbt = entities.Database.BeginTransaction())
                {
                    try
                    {
                        List<sale_package_detail> detailList = entities.sale_package_detail.Where(m => m.v_package_no == selectModel.v_no).ToList();
                        entities.BulkDelete<sale_package_detail>(detailList);

                        // The header is reloaded by pk in this context because selectModel is not
                        // tracked here. A missing header is skipped, and the detail deletion still
                        // goes ahead.
                        sale_package_data dModel = entities.sale_package_data.Where(m => m.pk == selectModel.pk).FirstOrDefault();
                        if (dModel != null)
                        {
                            entities.sale_package_data.Remove(dModel);

                        }

                        // SaveChanges saves the tracked header removal, and its count is not used.
                        entities.SaveChanges();
                        dbt.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The innermost available message goes into the log text, and the whole
                        // exception is logged alongside it before the rollback.
                        string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "The data is failed to delete, Because " + message, ex);

                        dbt.Rollback();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 删除营销方案明细
        /// </summary>
        /// <param name="selectModel"></param>
        /// <returns></returns>
        public bool DeleteSalePacageDetial(sale_package_data selectModel)
        {
            // Deletes only the package's detail rows inside a transaction and keeps the
            // sale_package_data header. Errors are logged and rolled back rather than thrown.
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {

                using (DbContextTransaction dbt = entities.Database.BeginTransaction())
                {
                    try
                    {
                        List<sale_package_detail> detailList = entities.sale_package_detail.Where(m => m.v_package_no == selectModel.v_no).ToList();
                        entities.BulkDelete<sale_package_detail>(detailList);

                        entities.SaveChanges();
                        dbt.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The error is logged with the same message format as the other
                        // transactional deletes, then the transaction is rolled back.
                        string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "The data is failed to delete, Because " + message, ex);

                        dbt.Rollback();
                    }
                }
                
            }
            return true;
        }

        /// <summary>
        /// 获取营销方案明细数据
        /// </summary>
        /// <param name="packageNo">方案编号</param>
        /// <param name="goodPK">商品pk</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public sale_package_detail GetPackageDetailModel(string packageNo,int goodPK, int type)
        {
            sale_package_detail model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Matches on package number, goods key and i_type together. It returns the first
                // match when several rows share all three, or null when none does.
                model = entities.sale_package_detail.FirstOrDefault(m => m.v_package_no == packageNo && m.i_good_pk == goodPK&&m.i_type == type);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }


        /// <summary>
        /// 获取营销方案明细数据
        /// </summary>
        /// <param name="goodPK">商品pk</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public sale_package_detail GetPackageDetailModel(int goodPK, int type)
        {
            sale_package_detail model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Without a package number, this searches every package. If the same goods key and
                // type appear in two packages, the query does not determine which detail comes
                // back.
                model = entities.sale_package_detail.FirstOrDefault(m => m.i_good_pk == goodPK && m.i_type == type);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }
        #endregion

        #region 四、赠送及抵现券限制表

        #region 1、折扣方案赠送及抵现券单表
        /// <summary>
        /// 向数据库表[sale_coupons_astrict]插入一条数据
        /// </summary>
        /// <param name="model">Model，插入的实体</param>
        /// <returns>bool</returns>
        public bool AddCouponsAstrict(sale_coupons_astrict model)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one restriction row. Rows belong to a scheme through i_syfs_pk, the key
                // that the batch delete and list methods below filter on.
                entities.sale_coupons_astrict.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_coupons_astrict]更新一条数据
        /// </summary>
        /// <param name="model">Model，更新的实体</param>
        /// <returns>bool</returns>
        public bool UpdateCouponsAstrict(sale_coupons_astrict model)
        {
            // Null returns false. Otherwise the attached model overwrites every column.
            if (model == null)
            {
                return false;
            }


            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_coupons_astrict.Attach(model);
                entities.Entry<sale_coupons_astrict>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_coupons_astrict]根据pk删除一条数据
        /// </summary>
        /// <param name="pk">int，pk</param>
        /// <returns>bool</returns>
        public bool DeleteCouponsAstrict(int pk)
        {
            bool success = false;
            sale_coupons_astrict model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Removes one row by its own key, unlike the batch deletes, which match on
                // i_syfs_pk.
                model = entities.sale_coupons_astrict.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }

                entities.sale_coupons_astrict.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_coupons_astrict]根据i_syfs_pk批量删除多条数据
        /// </summary>
        /// <param name="pk">int，i_syfs_pk</param>
        /// <returns>bool</returns>
        public bool DeleteBatchCouponsAstrict(int pk)
        {
            bool success = false;
            List<sale_coupons_astrict> model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Loads all rows whose i_syfs_pk equals pk and removes them in one SaveChanges.
                // With no matching rows the list is empty, RemoveRange does nothing, SaveChanges
                // returns 0 and the result is false. With three matching rows, three deletes are
                // written and the result is true.
                model = entities.sale_coupons_astrict.Where(m => m.i_syfs_pk == pk).ToList();
                if (model == null)
                {
                    return false;
                }
                entities.sale_coupons_astrict.RemoveRange(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 获取赠送及抵现券限制表信息模型
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sale_coupons_astrict GetCouponsAstrictModel(int pk)
        {
            sale_coupons_astrict model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the restriction row by key, or null.
                model = entities.sale_coupons_astrict.FirstOrDefault(m => m.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取赠送及抵现券限制表信息模型
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="goodNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public sale_coupons_astrict GetCouponsAstrictModelBySyfsPkAndGoodNoAndType(int pk, string goodNo, int type)
        {
            sale_coupons_astrict model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Matches the scheme pk, the goods number v_goods_no and the goods type
                // i_good_type. It returns the first match or null.
                model = entities.sale_coupons_astrict.FirstOrDefault(m => m.i_syfs_pk == pk && m.v_goods_no == goodNo && m.i_good_type == type);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取赠送及抵现券限制表信息模型
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="typeNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public sale_coupons_astrict GetCouponsAstrictModelBySyfsPkAndTypeNoAndType(int pk, string typeNo, int type)
        {
            sale_coupons_astrict model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Does the same for a category entry by matching i_syfs_pk, v_type_no and i_type.
                // i_type is a different column from the i_good_type used by the goods lookup
                // above.
                model = entities.sale_coupons_astrict.FirstOrDefault(m => m.i_syfs_pk == pk && m.v_type_no == typeNo && m.i_type == type);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }


        /// <summary>
        ///  获取优免方案赠送及抵现券限制数据列表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public List<sale_coupons_astrict> GetCouponsAstrictModelList(int pk)
        {
            List<sale_coupons_astrict> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns all restriction rows of one scheme by i_syfs_pk, or an empty list when
                // there are none.
                temp = entities.sale_coupons_astrict.Where(m => m.i_syfs_pk == pk).ToList();
            }

            return temp;
        }

        /// <summary>
        /// 获取优免方案赠送及抵现券限制数据列表
        /// </summary>
        /// <returns></returns>
        public List<sale_coupons_astrict> GetCouponsAstrictModelList()
        {
            List<sale_coupons_astrict> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns every restriction row of every scheme.
                temp = entities.sale_coupons_astrict.ToList();
            }

            return temp;
        }


        /// <summary>
        /// 删除折扣方案赠送及抵现券单表数据
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool DeleteCouponsAstrictBySyfsPKandCategory(int pk, int category)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Narrows the batch delete to one i_category within the scheme, so rows of other
                // categories under the same i_syfs_pk remain. When nothing matches, the list is
                // empty, no changes are saved and the result is false.
                List<sale_coupons_astrict> model = entities.sale_coupons_astrict.Where(m => m.i_category == category && m.i_syfs_pk == pk).ToList();
                if (model == null)
                {
                    return false;
                }

                entities.sale_coupons_astrict.RemoveRange(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 删除折扣方案赠送及抵现券单表数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteCouponsAstrictBySyfsPKandCategory(int pk)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // This overload takes no category and removes every row of the scheme, using the
                // same filter as DeleteBatchCouponsAstrict.
                List<sale_coupons_astrict> model = entities.sale_coupons_astrict.Where(m => m.i_syfs_pk == pk).ToList();
                if (model == null)
                {
                    return false;
                }

                entities.sale_coupons_astrict.RemoveRange(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 判断是菜单否存在
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool isExistSyflModelBySyfsPKAndCpxlPK(int pk, int category)
        {
            bool bRes = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // The category argument is compared with i_type_pk, not with i_category. The list
                // is materialized only to test whether it has any element. The result is true when
                // at least one row has that i_syfs_pk and i_type_pk.
                List<sale_coupons_astrict> model = entities.sale_coupons_astrict.Where(m => m.i_type_pk == category && m.i_syfs_pk == pk).ToList();
                if (model == null || model.Count == 0)
                {
                    return false;
                }

                bRes = true;
            }

            return bRes;
        }

        /// <summary>
        /// 判断是菜单否存在
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="goodNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool isExistSyflModelBySyfsPKAndCpzlPK(int pk, string goodNo, int type)
        {
            bool bRes = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns true when a row exists with this scheme pk, goods number and goods type.
                // These are the same three fields that
                // GetCouponsAstrictModelBySyfsPkAndGoodNoAndType matches.
                var model = entities.sale_coupons_astrict.FirstOrDefault(m => m.i_syfs_pk == pk && m.v_goods_no == goodNo && m.i_good_type == type);
                if (model == null)
                {
                    return false;
                }

                bRes = true;
            }

            return bRes;
        }
        #endregion


        #region 2、活动方案赠送券增量控制数据表

        /// <summary>
        /// 活动方案赠送券增量控制数据表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddCouponsQuantityControl(sale_coupons_quantity_control model)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one quantity control row and returns true when one row is written.
                entities.sale_coupons_quantity_control.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///更新活动方案赠送券增量控制数据表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateCouponsQuantityControl(sale_coupons_quantity_control model)
        {
            // Null returns false. Otherwise every column is written from the model.
            if (model == null)
            {
                return false;
            }

            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_coupons_quantity_control.Attach(model);
                entities.Entry<sale_coupons_quantity_control>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///  活动方案赠送券增量控制数据表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteCouponsQuantityControl(int pk)
        {
            bool success = false;
            sale_coupons_quantity_control model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Deletes by key, and returns false when the key is unknown.
                model = entities.sale_coupons_quantity_control.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }
                entities.sale_coupons_quantity_control.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///  活动方案赠送券增量控制数据表
        /// </summary>
        /// <param name="coupons_pk"></param>
        /// <returns></returns>
        public sale_coupons_quantity_control GetCouponsQuantityControlModelBySyfsPk(int coupons_pk)
        {
            sale_coupons_quantity_control model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // The filter is on i_coupons_pk, and the first matching row is returned, or null.
                model = entities.sale_coupons_quantity_control.FirstOrDefault(m => m.i_coupons_pk == coupons_pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        ///  活动方案赠送券增量控制数据表
        /// </summary>
        /// <returns></returns>
        public List<sale_coupons_quantity_control> GetCouponsQuantityControlModelList()
        {
            List<sale_coupons_quantity_control> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns every quantity control row.
                temp = entities.sale_coupons_quantity_control.ToList();
            }

            return temp;
        }
        #endregion

        #region 3、折扣券使用数据记录表

        /// <summary>
        /// 折扣券使用数据记录表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddCouponsRecord(sale_coupons_use_record model)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one coupon use record in its own commit.
                entities.sale_coupons_use_record.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///更新折扣券使用数据记录表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateCouponsRecord(sale_coupons_use_record model)
        {
            // Null returns false. Otherwise the attached record overwrites every column.
            if (model == null)
            {
                return false;
            }

            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_coupons_use_record.Attach(model);
                entities.Entry<sale_coupons_use_record>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///  折扣券使用数据记录表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteCouponsRecord(int pk)
        {
            bool success = false;
            sale_coupons_use_record model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Deletes one record by key, and returns false when no record has that key.
                model = entities.sale_coupons_use_record.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }
                entities.sale_coupons_use_record.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }


        /// <summary>
        ///  折扣券使用数据记录表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sale_coupons_use_record GetCouponsRecordModel(int pk)
        {
            sale_coupons_use_record model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the record by key, or null.
                model = entities.sale_coupons_use_record.FirstOrDefault(m => m.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        ///  折扣券使用数据记录表
        /// </summary>
        /// <returns></returns>
        public List<sale_coupons_use_record> GetCouponsRecordModelList()
        {
            List<sale_coupons_use_record> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns all use records with no filter, so the result grows with the table.
                temp = entities.sale_coupons_use_record.ToList();
            }

            return temp;
        }
        #endregion

        #endregion

        #region 五、营销方案分段表

        #region 1、营销方案分段表

        /// <summary>
        /// 营销方案分段表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddPlanBreak(sale_plan_breaks model)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one plan break row. Its v_no is not generated here; GetPlanBreakMaxNo
                // below derives the next number from the stored ones.
                entities.sale_plan_breaks.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///  营销方案分段表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdatePlanBreak(sale_plan_breaks model)
        {
            // Null returns false. Otherwise every column is written from the model.
            if (model == null)
            {
                return false;
            }


            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_plan_breaks.Attach(model);
                entities.Entry<sale_plan_breaks>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///  营销方案分段表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeletePlanBreak(int pk)
        {
            bool success = false;
            sale_plan_breaks model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Deletes one plan break by key. Its sale_plan_breaks_detail rows, linked by
                // i_plan_break_pk, are not touched.
                model = entities.sale_plan_breaks.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }
                entities.sale_plan_breaks.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///  营销方案分段表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sale_plan_breaks GetPlanBreakModel(int pk)
        {
            sale_plan_breaks model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the plan break by key, or null.
                model = entities.sale_plan_breaks.FirstOrDefault(m => m.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 营销方案分段表
        /// </summary>
        /// <returns></returns>
        public List<sale_plan_breaks> GetPlanBreakModelList()
        {
            List<sale_plan_breaks> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns every plan break, effective or not.
                temp = entities.sale_plan_breaks.ToList();
            }

            return temp;
        }

        /// <summary>
        /// 分段档次适用情况数据列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="memTypePK"></param>
        /// <returns></returns>
        public List<sale_plan_breaks> GetPlanBreakTakeEffectList(int type, int memTypePK)
        {
            List<sale_plan_breaks> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Keeps only rows with i_take_effect equal to 1 whose break type and member type
                // key both match. For example, type 2 and memTypePK 7 return the effective type-2
                // breaks for member type 7, or an empty list.
                temp = entities.sale_plan_breaks.Where(m => m.i_take_effect == 1 && m.i_break_type == type && m.i_mem_type_pk == memTypePK).ToList();
            }

            return temp;
        }

        /// <summary>
        /// 获取营销方案分段表的下一个编号
        /// </summary>
        /// <returns></returns>
        public string GetPlanBreakMaxNo()
        {
            // This is the default plan number. It is returned when the table is empty or when the
            // highest stored number does not parse as an Int64 or parses to 0.
            string strRes = "20130716001";
            long rowCount;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {


                // The highest v_no comes from a descending string sort in the database, not a
                // numeric one. Among "999" and "1000", "999" sorts higher because '9' follows '1'.
                // The query runs twice: once to test for a row and once to read it.
                if (entities.sale_plan_breaks.OrderByDescending(m => m.v_no).FirstOrDefault() != null)
                {
                    strRes = entities.sale_plan_breaks.OrderByDescending(m => m.v_no).FirstOrDefault().v_no;
                }
            }

            rowCount = 0;
            // Only a value that parses as an Int64 and is not 0 is incremented. For example,
            // "1005" becomes "1006". Any other value falls back to the default.
            Int64.TryParse(strRes, out rowCount);
            if (rowCount == 0)
            {
                strRes = "20130716001";
            }
            else
            {
                // The number is incremented numerically and then turned back into text, so leading
                // zeros are lost. For example, "0099" parses to 99 and becomes "100".
                strRes = (rowCount + 1).ToString();
            }

            return strRes;
        }
        #endregion

        #region 2、营销方案分段表明细

        /// <summary>
        /// 向数据库表[sale_plan_breaks_detail]插入一条数据
        /// </summary>
        /// <param name="model">Model，插入的实体</param>
        /// <returns>bool</returns>
        public bool AddPlanBreakDetail(sale_plan_breaks_detail model)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one break detail, which links to its break through i_plan_break_pk.
                entities.sale_plan_breaks_detail.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_plan_breaks_detail]更新一条数据
        /// </summary>
        /// <param name="model">Model，更新的实体</param>
        /// <returns>bool</returns>
        public bool UpdatePlanBreakDetail(sale_plan_breaks_detail model)
        {
            // Null returns false. Otherwise every column is overwritten from the model.
            if (model == null)
            {
                return false;
            }


            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.sale_plan_breaks_detail.Attach(model);
                entities.Entry<sale_plan_breaks_detail>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 向数据库表[sale_plan_breaks_detail]根据pk删除一条数据
        /// </summary>
        /// <param name="pk">int，pk</param>
        /// <returns>bool</returns>
        public bool DeletePlanBreakDetail(int pk)
        {
            bool success = false;
            sale_plan_breaks_detail model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Deletes one detail by key, and returns false when it is missing.
                model = entities.sale_plan_breaks_detail.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }

                entities.sale_plan_breaks_detail.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 根据pk获取营销方案分段表明细
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sale_plan_breaks_detail GetPlanBreakDetailModel(int pk)
        {
            sale_plan_breaks_detail model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the break detail by key, or null.
                model = entities.sale_plan_breaks_detail.FirstOrDefault(m => m.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取营销方案分段表明细列表
        /// </summary>
        /// <returns></returns>
        public List<sale_plan_breaks_detail> GetPlanBreakDetailModelList()
        {
            List<sale_plan_breaks_detail> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns every break detail of every break.
                temp = entities.sale_plan_breaks_detail.ToList();
            }

            return temp;
        }

        /// <summary>
        /// 根据分段表pk获取营销方案分段表明细列表
        /// </summary>
        /// <param name="pk">i_plan_break_pk</param>
        /// <returns></returns>
        public List<sale_plan_breaks_detail> GetPlanBreakDetailModelList(int pk)
        {
            List<sale_plan_breaks_detail> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Returns the details of one break, matched on i_plan_break_pk, or an empty list
                // when it has none.
                temp = entities.sale_plan_breaks_detail.Where(m => m.i_plan_break_pk == pk).ToList();
            }

            return temp;
        }
        #endregion

        #endregion

        #region 六、会员类型控制方案表
        /// <summary>
        ///会员类型控制方案表明细
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddMemTypeControlScheme(mem_type_control_scheme model)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one member type control row, committed on its own.
                entities.mem_type_control_scheme.Add(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }


        /// <summary>
        /// 向数据库表[mem_type_control_scheme]更新一条数据
        /// </summary>
        /// <param name="model">Model，更新的实体</param>
        /// <returns>bool</returns>
        public bool UpdateMemTypeControlScheme(mem_type_control_scheme model)
        {
            // Null returns false. Otherwise every column of the row is written from the model.
            if (model == null)
            {
                return false;
            }


            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                entities.mem_type_control_scheme.Attach(model);
                entities.Entry<mem_type_control_scheme>(model).State = EntityState.Modified;
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        ///获取会员类型控制方案
        /// </summary>
        /// <param name="typeNo">会员类型编号</param>
        /// <returns></returns>
        public List<mem_type_control_scheme> GetMemTypeControlSchemeModelList(string typeNo)
        {
            List<mem_type_control_scheme> temp = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Unlike the other readers, this one catches failures. A query error yields null,
                // while a type number with no rows yields an empty list, so callers must handle
                // both cases.
                try
                {
                    temp = entities.mem_type_control_scheme.Where(m => m.v_type_no == typeNo).ToList();
                }
                catch (Exception)
                {
                    temp = null;
                }              
            }

            return temp;
        }



        #region 根据i_syfl和typeNo删除会员类型控制方案表
        /// <summary>
        /// 根据pk删除会员类型控制方案
        /// </summary>
        /// <param name="pk">pk</param>
        /// <returns></returns>
        public bool DeleteMemTypeControlScheme(int pk)
        {
            bool success = false;
            mem_type_control_scheme model = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Deletes one control row by key, and returns false when it is absent.
                model = entities.mem_type_control_scheme.FirstOrDefault(m => m.pk == pk);

                if (model == null)
                {
                    return false;
                }

                entities.mem_type_control_scheme.Remove(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }

        /// <summary>
        /// 根据类型编号和i_syfl删除会员类型控制方案
        /// </summary>
        /// <param name="typeNo">类型编号</param>
        /// <param name="i_syfl">i_syfl</param>
        /// <returns></returns>
        public bool DeleteMemTypeControlSchemeList(string typeNo,int i_syfl)
        {
            bool success = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Removes every row for this member type number and i_syfl in one SaveChanges. No
                // match gives 0 changes and false; two matches give true after two deletes.
                List<mem_type_control_scheme> model = entities.mem_type_control_scheme.Where(m => m.i_syfl == i_syfl&&m.v_type_no==typeNo).ToList();

                if (model == null)
                {
                    return false;
                }

                entities.mem_type_control_scheme.RemoveRange(model);
                success = entities.SaveChanges() > 0;
            }

            return success;
        }
        #endregion

        #region 根据v_type_no和i_syfl i_category获取数据

        /// <summary>
        /// 是菜单否存在
        /// </summary>
        /// <param name="lxNo">会员类型编号</param>
        /// <param name="no">编号</param>
        /// <param name="i_item_type">项目类型</param>
        /// <param name="i_syfl">i_syfl</param>
        /// <returns></returns>
        public bool isExistSyflModelByLxNoAndCpxlNo(string lxNo, string no, int i_item_type,int i_syfl)
        {
            bool bRes = false;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // First tries an exact match on i_syfl, the member type number, the item number
                // v_no and the item type.
                mem_type_control_scheme model = entities.mem_type_control_scheme.FirstOrDefault(m => m.i_syfl == i_syfl && m.v_type_no == lxNo && m.v_no == no && m.i_item_type == i_item_type);
                if (model == null&&i_syfl==0&&i_item_type==2) //老版本营销方案没有数据
                {
                    // The fallback runs only when the exact match failed, i_syfl is 0 and
                    // i_item_type is 2, and it drops the v_no condition. For example, with lxNo
                    // "A" and no "X", suppose no row has "X" but one "Y" row exists for "A" under
                    // i_syfl 0 and item type 2. The result is then still true.
                    model = entities.mem_type_control_scheme.FirstOrDefault(m => m.i_syfl== i_syfl && m.v_type_no == lxNo && m.i_item_type == i_item_type);
                }

                if (model!=null)
                {
                    bRes = true;
                }
            }

            return bRes;
        }
        #endregion

        #endregion
    }
}

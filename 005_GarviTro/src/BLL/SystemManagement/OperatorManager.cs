/*
 * Provides create, read, update and delete operations for operator records (sys_oper_info) and
 * their discount-control rows (sys_oper_dis_control) through an Entity Framework context. Callers
 * reach it through the shared Instance. Every method opens its own context, runs one query or one
 * SaveChanges, and disposes the context before returning, so no state is shared between calls.
 * Returned entities are no longer tracked, which is why the update methods attach them to a fresh
 * context. Write methods return true only when SaveChanges reports at least one affected row.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    /// 员工管理功能类
    /// </summary>
    public class OperatorManager
    {
        /// <summary>
        /// Created once, when the class is first used. The class has no other fields, so callers
        /// sharing it carry no per-call state.
        /// </summary>
        private static OperatorManager instance = new OperatorManager();

        public static OperatorManager Instance
        {
            get { return OperatorManager.instance; }
        }

        #region 员工信息 / Begin
        /// <summary>
        /// 添加员工对象
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddOperatorModel(sys_oper_info model)
        {
            bool blRes = false;

            // The context lives only for this call. A SaveChanges count above zero is what makes
            // the result true.
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.sys_oper_info.Add(model);

                blRes = db.SaveChanges() > 0;
            }

            return blRes;
        }

        /// <summary>
        /// 更新员工对象
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateOperatorModel(sys_oper_info model)
        {
            if (null == model)
            {
                return false;
            }

            bool blRes = false;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching to a fresh context and marking the whole entity Modified writes every
                // mapped column from the passed object, so fields the caller left unset overwrite
                // the stored values. The key must match an existing row; if none matches, Entity
                // Framework treats the zero-row update as a concurrency failure and throws instead
                // of returning false.
                db.sys_oper_info.Attach(model);

                db.Entry<sys_oper_info>(model).State = System.Data.Entity.EntityState.Modified;

                blRes = db.SaveChanges() > 0;
            }

            return blRes;
        }

        /// <summary>
        /// 删除员工对象
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteOperatorModel(int pk)
        {
            bool blRes = false;

            sys_oper_info model = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity. A key with no row
                // returns false before any delete is attempted.
                model = db.sys_oper_info.FirstOrDefault(item => item.pk == pk);

                if (null == model)
                {
                    return false;
                }

                db.sys_oper_info.Remove(model);

                blRes = db.SaveChanges() > 0;
            }

            return blRes;
        }

        /// <summary>
        /// 获取员工对象
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public sys_oper_info GetOperatorModel(int pk)
        {
            sys_oper_info model = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this key.
                model = db.sys_oper_info.FirstOrDefault(item => item.pk == pk);

                if (null == model)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 根据员工号查找员工
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public sys_oper_info GetOperatorModel(string no)
        {
            sys_oper_info model = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // If several rows share the same v_no, the first one the database returns is used.
                // No ordering is applied, so which one is not fixed.
                model = db.sys_oper_info.FirstOrDefault(item => item.v_no == no);

                if (null == model)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取员工列表
        /// </summary>
        /// <returns></returns>
        public List<sys_oper_info> GetOperatorModelList()
        {
            List<sys_oper_info> modelList = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open. The caller gets an empty
                // list, not null, when the table has no rows.
                modelList = db.sys_oper_info.ToList();
            }

            return modelList;
        }

        /// <summary>
        /// 获取属于部门的所有员工
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public List<sys_oper_info> GetDepartmentAllOperInfoModelLists(int pk)
        {
            List<sys_oper_info> modelList = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Filters on i_xzbm_pk, so pk here is the department key, not an operator key.
                modelList = db.sys_oper_info.Where(item => item.i_xzbm_pk == pk).ToList();
            }

            return modelList;
        }

        /// <summary>
        /// 获取折扣列表
        /// </summary>
        /// <returns></returns>
        public List<sys_oper_dis_control> GetDiscountModelList()
        {
            List<sys_oper_dis_control> modelList = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelList = db.sys_oper_dis_control.ToList();
            }

            return modelList;
        }

        public bool YgzkAdd(sys_oper_dis_control model)
        {
            bool blRes = false;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.sys_oper_dis_control.Add(model);

                blRes = db.SaveChanges() > 0;
            }

            return blRes;
        }

        public bool YgzkUpdate(sys_oper_dis_control model)
        {
            if (null == model)
            {
                return false;
            }

            bool blRes = false;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Same full-row overwrite as UpdateOperatorModel, applied to a discount-control
                // row.
                db.sys_oper_dis_control.Attach(model);

                db.Entry<sys_oper_dis_control>(model).State = System.Data.Entity.EntityState.Modified;

                blRes = db.SaveChanges() > 0;
            }

            return blRes;
        }

        public bool YgzkDelete(int pk)
        {
            bool blRes = false;

            sys_oper_dis_control model = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // A missing key returns false without calling SaveChanges.
                model = db.sys_oper_dis_control.FirstOrDefault(item => item.pk == pk);

                if (null == model)
                {
                    return false;
                }

                db.sys_oper_dis_control.Remove(model);

                blRes = db.SaveChanges() > 0;
            }

            return blRes;
        }

        public bool DeleteByUserPK(int u_pk)
        {
            bool blRes = false;


            List<sys_oper_dis_control> modelList = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {

                // Every discount row whose i_yg_pk equals the operator key is removed in one
                // SaveChanges. ToList gives an empty list rather than null when nothing matches.
                // For an operator with no discount rows, SaveChanges then affects 0 rows and the
                // method returns false.
                modelList = db.sys_oper_dis_control.Where(item => item.i_yg_pk == u_pk).ToList();

                if (null == modelList)
                {
                    return false;
                }

                db.sys_oper_dis_control.RemoveRange(modelList);

                blRes = db.SaveChanges() > 0;
            }

            return blRes;
        }

        public sys_oper_dis_control GetUserZKByUserPK(int user_pk)
        {
            sys_oper_dis_control model = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Only one discount row is returned even if the operator has several. Without
                // ordering, which one is not fixed.
                model = db.sys_oper_dis_control.FirstOrDefault(item => item.i_yg_pk == user_pk);

                if (null == model)
                {
                    return null;
                }
            }

            return model;
        }

        #endregion
    }
}

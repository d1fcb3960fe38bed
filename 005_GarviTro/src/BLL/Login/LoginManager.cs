/*
 * Keeps account lookups and the session's logged-in account behind one shared instance. Each data
 * method opens its own database context, runs one query or save, and disposes the context before
 * returning. The account objects it returns are therefore no longer tracked. A successful call to
 * GetLoginModel(u_no, pwd) stores the matched account in currentUser, and the getLoginer methods
 * then read from it. Until that happens, those getters return empty strings or 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.Login
{
    /// <summary>
    /// 登录管理类
    /// </summary>
    public class LoginManager
    {
        /// <summary>
        /// 实例
        /// </summary>
        private static LoginManager instance = new LoginManager();
        /// <summary>
        /// 实例
        /// </summary>
        public static LoginManager Instance {
            // The instance is created once, when the type is initialized, so every caller shares
            // it and shares the one currentUser field.
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// 当前登录的用户
        /// </summary>
        private base_user_account currentUser = null;

        /// <summary>
        /// 休假员工重置为在岗状态：类型 0、状态 1，休假开始时间取休假结束时间
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool ChangeEmployeeOnDutyResetState(emp_staff_info model)
        {
            // A null model returns false before any field is changed or any employee update is
            // attempted.
            if (model == null)
            {
                return false;
            }
            model.i_type = 0;
            model.i_status = 1;
            // The leave start time is set equal to the leave end time, so the stored leave period
            // becomes zero-length.
            model.t_qj_ks_time = model.t_qj_js_time;
            // The result comes entirely from the employee manager's update, so false here can mean
            // that update reported no change.
            return EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfo(model);
        }

        /// <summary>
        /// 添加账号
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddAccount(base_user_account model)
        {
            bool result = false;
            // Each call uses a new context that is disposed at the end of the block, so nothing
            // stays tracked between calls.
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.base_user_account.Add(model);
                // SaveChanges returns the number of rows written, so true means at least one row
                // was inserted.
                result = conn.SaveChanges() >0 ;
            }
            return result;
        }

        /// <summary>
        /// 得到账号列表
        /// </summary>
        /// <returns></returns>
        public List<base_user_account> GetAccountModelList()
        {
            List<base_user_account> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // This loads every row of the account table, including any root account, with no
                // filter and no ordering.
                list = conn.base_user_account.ToList();
            }
            return list;
        }

        /// <summary>
        /// 验证密码,此版本根据账号密码类登录
        /// </summary>
        /// <param name="u_no"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public base_user_account GetLoginModel(string u_no, string pwd)
        {
            base_user_account curentLogin = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Both account number and password must match exactly. The first match is taken,
                // and null is returned when nothing matches.
                curentLogin = conn.base_user_account.FirstOrDefault(item => item.v_no == u_no && item.v_password == pwd);
            }
            if (curentLogin != null)
            {
                // Only a successful match replaces currentUser. A failed attempt leaves any
                // earlier login in place.
                this.currentUser = curentLogin;
            }
            return curentLogin;
        }
        /// <summary>
        /// This runs the same query as GetLoginModel but never sets currentUser, so credentials can
        /// be checked without changing the session.
        /// </summary>
        public base_user_account GetLoginsModel(string u_no, string pwd)
        {
            base_user_account curentLogin = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                curentLogin = conn.base_user_account.FirstOrDefault(item => item.v_no == u_no && item.v_password == pwd);
            }
        
            return curentLogin;
        }
        /// <summary>
        /// 根据账号得到用户
        /// </summary>
        /// <param name="u_no"></param>
        /// <returns></returns>
        public base_user_account GetLoginModel(string u_no)
        {
            base_user_account curentLogin = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Matching is on account number only, and the first row found is returned, or null
                // when there is none.
                curentLogin = conn.base_user_account.FirstOrDefault(item => item.v_no == u_no);
            }
            return curentLogin;
        }
        /// <summary>
        /// 获取当前登录的名称
        /// </summary>
        /// <returns></returns>
        public string getLoginerUserName()
        {
            // Until a successful login has been recorded, the name is an empty string rather than
            // null.
            if (currentUser != null)
            {
                return currentUser.v_name;
            }

            return "";
        }

        /// <summary>
        /// 获取当前登录的账号名称
        /// </summary>
        /// <returns></returns>
        public string getLoginerUserNo()
        {
            if (currentUser != null)
            {
                return currentUser.v_no;
            }

            return "";
        }

        /// <summary>
        /// 获取当前登录的账号PK
        /// </summary>
        /// <returns></returns>
        public int getLoginerUserPK()
        {
            // The value 0 stands for nobody logged in, so callers cannot tell it apart from a real
            // row whose key is 0.
            if (currentUser != null)
            {
                return currentUser.pk;
            }

            return 0;
        }

        public int getLoginerOperatorPK()
        {
            if (currentUser != null)
            {
                // Once someone is logged in, a missing operator key is reported as 1. With no
                // login the method returns 0. For example, a logged-in account with i_operator_pk
                // null gives 1, and one with 7 gives 7.
                if (currentUser.i_operator_pk == null)
                {
                    return 1;
                }
                else
                {
                    return currentUser.i_operator_pk.Value;
                }
            }
            return 0;
        }

        /// <summary>
        /// 得到默认用户
        /// </summary>
        /// <returns></returns>
        public base_user_account GetDefultUserModel()
        {
            base_user_account model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // With no ordering, this returns whichever row the store yields first, or null
                // when the table is empty.
                model = conn.base_user_account.FirstOrDefault();
            }
            return model;
        }

        /// <summary>
        /// 根据PK得到用户
        /// </summary>
        /// <returns></returns>
        public base_user_account GetDefultUserModel(int pk)
        {
            base_user_account model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The result is null when no account has this key.
                model = conn.base_user_account.Where(item => item.pk == pk).FirstOrDefault();
            }
            return model;
        }
        /// <summary>
        /// 通过用户PK得到账号
        /// </summary>
        /// <param name="operator_pk"></param>
        /// <returns></returns>
        public base_user_account GetModelByUserPK(int operator_pk)
        {
            base_user_account model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Accounts are matched by the linked operator key, and only the first match is
                // returned.
                model = conn.base_user_account.Where(item => item.i_operator_pk == operator_pk).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 得到账号集
        /// </summary>
        /// <returns></returns>
        public List<base_user_account> GetModelList()
        {
            List<base_user_account> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Accounts whose number is exactly "root" are left out. The comparison is done by
                // the database query.
                list = conn.base_user_account.Where(item => item.v_no != "root").ToList();
                if (list == null)
                {
                    return null;
                }
            }
            return list;
        }

        /// <summary>
        /// 更新账号
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateAccount(base_user_account model)
        {
            if (model == null)
                return false;
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the detached model and marking it Modified makes SaveChanges write
                // every mapped column. The model must carry the key of an existing row.
                conn.base_user_account.Attach(model);
                conn.Entry<base_user_account>(model).State = System.Data.Entity.EntityState.Modified;
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 通过用户PK删除账号
        /// </summary>
        /// <param name="operator_pk"></param>
        /// <returns></returns>
        public bool DeleteAccountByUserPK(int operator_pk)
        {
            bool result = false;
            base_user_account model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Only the first account linked to the operator key is removed. If none exists,
                // the method returns false and nothing is saved.
                model = conn.base_user_account.Where(item => item.i_operator_pk == operator_pk).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
                conn.base_user_account.Remove(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

    }
}

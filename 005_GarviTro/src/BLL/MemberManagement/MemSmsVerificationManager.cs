/*
 * Reads and writes mem_coms_sms_info rows through the shared Instance, opening a new
 * zenraren_vip_proEntitiesConn context for each call and disposing it before returning. Add,
 * update and delete report success when SaveChanges affects at least one row. The lookup and the
 * check both pick the newest row by t_create for a given v_mem_no and v_dd_no whose i_state is 0
 * and whose t_expired lies after the current time. A successful check sets i_state to 1, so the
 * same code cannot pass twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.MemberManagement
{
    /// <summary>
    /// 会员短信验证类
    /// </summary>
    public class MemSmsVerificationManager
    {
        private static MemSmsVerificationManager instance;
        public static MemSmsVerificationManager Instance
        {
            get { return MemSmsVerificationManager.instance; }
        }

        /// <summary>
        /// The static constructor runs once, before Instance is first read, so Instance is never
        /// null.
        /// </summary>
        static MemSmsVerificationManager()
        {
            instance = new MemSmsVerificationManager();
        }

        /// <summary>
        /// 添加会员短信验证信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddModel(mem_coms_sms_info model)
        {
            bool bflag = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_coms_sms_info.Add(model);
                bflag = db.SaveChanges() > 0;
            }
            return bflag;
        }
        /// <summary>
        /// 更新会员短信验证信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateModel(mem_coms_sms_info model)
        {
            if (model == null)
            {
                return false;
            }

            bool bflag = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the entity and marking all of it Modified writes every mapped column.
                // The caller must pass a fully populated row with its pk set, or properties left
                // at their defaults overwrite the stored values.
                db.mem_coms_sms_info.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                bflag = db.SaveChanges() > 0;
            }
            return bflag;
        }

        /// <summary>
        /// 删除会员短信验证信息
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>返回结果</returns>
        public bool DeleteModel(int pk)
        {
            bool bflag = false;
            mem_coms_sms_info model = null;

            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity. An unknown pk
                // returns false without a delete.
                model = db.mem_coms_sms_info.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }

                db.mem_coms_sms_info.Remove(model);
                bflag = db.SaveChanges() > 0;
            }
            return bflag;
        }

        public mem_coms_sms_info GetMemComsSMSInfo(string v_hy_no, string v_dd)
        {
            mem_coms_sms_info model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Yields null when no pending, unexpired row matches. The returned entity belongs
                // to a context that is already disposed.
                model = db.mem_coms_sms_info
                    .OrderByDescending(m => m.t_create)
                    .FirstOrDefault(m => m.v_dd_no == v_dd
                     && m.v_mem_no == v_hy_no
                     && m.i_state == 0
                     && m.t_expired.Value > DateTime.Now);

                if (model != null)
                {
                    return model;
                }
            }
            return model;
        }

        public bool CheckSmsComsVeriCode(string v_hy_no, string v_dd, string vCode)
        {
            bool bflag = false;
            mem_coms_sms_info model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                model = db
                    .mem_coms_sms_info
                    .OrderByDescending(m => m.t_create)
                    .FirstOrDefault(m => m.v_dd_no == v_dd
                     && m.v_mem_no == v_hy_no
                     && m.i_state == 0
                     && m.t_expired.Value > DateTime.Now);

                // The code comparison runs in memory and is ordinal and case-sensitive. Only the
                // newest pending row is tested, so if codes are sent at 10:00 and 10:05, entering
                // the 10:00 code fails.
                if (model != null && model.v_veri_code == vCode)
                {
                    model.i_state = 1;
                    db.mem_coms_sms_info.Attach(model);

                    db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                    bflag = db.SaveChanges() > 0;
                }
            }
            return bflag;
        }
    }
}

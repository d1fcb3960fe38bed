/*
 * Reads and writes staff rows in the emp_staff_info table for callers that reach it through the
 * shared Instance singleton. Every method opens its own short-lived entity context and disposes it
 * before returning, so returned entities are detached and updates must attach them again. Writes
 * go either through Entity Framework change tracking (add, attach-and-modify, remove) or through
 * parameterised MySQL UPDATE statements that set a fixed column list. Lookups match by pk, staff
 * number, job card, card account or item guid, and several of them load the whole table and
 * compare normalised strings in memory. Two methods turn i_state_type, i_status, i_type and
 * t_alone_time into an EmpStatus value through the same ordered rule chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.Entity;
using MySql.Data.MySqlClient;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
        /// <summary>
        /// Created once during type initialisation and handed out by Instance, so all callers share
        /// this one object.
        /// </summary>
        private static EmployeeManager instance = new EmployeeManager();
        public static EmployeeManager Instance
        {
            get
            {
                return EmployeeManager.instance;
            }
        }

        /// <summary>
        /// 新增员工\车间角色人员信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddEmployeeInfo(emp_staff_info model)
        {
            bool result = false;
            // Add marks the model for insertion, and SaveChanges returns the number of rows
            // written, so any positive count means success; database errors surface as exceptions
            // rather than as false.
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                zenrarenDalContext.emp_staff_info.Add(model);
                result = (zenrarenDalContext.SaveChanges() > 0);
            }
            return result;
        }

        /// <summary>
        /// 修改员工\车间角色人员信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateEmployeeInfo(emp_staff_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the model and then flagging the whole entity as Modified makes
                // SaveChanges write every mapped column, keyed on model.pk, so any property the
                // caller left at its default overwrites the stored value.
                zenrarenDalContext.emp_staff_info.Attach(model);
                zenrarenDalContext.Entry(model).State = EntityState.Modified;
                result = (zenrarenDalContext.SaveChanges() > 0);
            }
            return result;
        }
        public bool UpdateEmployeeInfoNoStatus(emp_staff_info model)
        {
            bool result = false;
            if (model == null)
            {
                return false;
            }
            try
            {
                // The current row is read first, in a separate context, only to take its stored
                // i_status. That value is copied onto the caller's model, so the caller's object
                // is changed and the status column is rewritten with its present value instead of
                // the incoming one.
                var t_model = GetEmployeeInfoModel(model.pk);
                using (var zenrarenDalContext = new zenraren_vip_proEntitiesConn())
                {
                    // When no row has this pk, the incoming i_status is left as it is.
                    if (t_model != null)
                    {
                        model.i_status = t_model.i_status;
                    }
                    zenrarenDalContext.emp_staff_info.Attach(model);
                    zenrarenDalContext.Entry(model).State = EntityState.Modified;
                    result = (zenrarenDalContext.SaveChanges() > 0);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the update itself, is logged with the method
                // name and swallowed, so callers only see false.
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(EmployeeManager), "UpdateEmployeeInfoNoStatus:" + ex.Message, ex);
            }
            return result;
        }



        public bool UpdateWebEmployeeInfo(emp_staff_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {

                // Raw SQL touches only the row with the given pk. The result is true only when
                // at least one row changed.
                String sql = @"UPDATE emp_staff_info SET  v_no=@v_no,v_name=@v_name,i_gender=@i_gender,i_type=@i_type,i_status=@i_status,i_state_type=@i_state_type,
                                                         t_datetime_birth=@t_datetime_birth,v_mobile_telephone=@v_mobile_telephone,v_id_number=@v_id_number,v_job_card=@v_job_card,
                                                         v_dwell_address=@v_dwell_address,t_datetime_entry=@t_datetime_entry,i_department_pk=@i_department_pk,v_department_name=@v_department_name,
                                                         i_duty_pk=@i_duty_pk,v_duty_name=@v_duty_name,f_base_pay=@f_base_pay,i_version=@i_version,i_bz_flag=@i_bz_flag,
                                                         i_js_flag=@i_js_flag,i_txy_flag=@i_txy_flag,v_item_guid=@v_item_guid,i_sort_number=@i_sort_number,
                                                         i_app_enable=@i_app_enable WHERE pk=@pk";
                // Parameters are bound by name, so their order here need not follow the column
                // order in the SQL. Properties outside the SET list, such as v_card_account and
                // t_alone_time, are not written.
                var mysqlParameter = new[]{
                        new  MySqlParameter("@v_no",model.v_no),
                        new  MySqlParameter("@v_name",model.v_name),
                        new  MySqlParameter("@i_gender",model.i_gender),
                        new  MySqlParameter("@i_state_type",model.i_state_type),
                        new  MySqlParameter("@t_datetime_birth",model.t_datetime_birth),
                        new  MySqlParameter("@v_mobile_telephone",model.v_mobile_telephone),
                        new  MySqlParameter("@v_id_number",model.v_id_number),
                        new  MySqlParameter("@v_job_card",model.v_job_card),
                        new  MySqlParameter("@v_dwell_address",model.v_dwell_address),
                        new  MySqlParameter("@t_datetime_entry",model.t_datetime_entry),
                        new  MySqlParameter("@i_department_pk",model.i_department_pk),
                        new  MySqlParameter("@v_department_name",model.v_department_name),
                        new  MySqlParameter("@i_duty_pk",model.i_duty_pk),
                        new  MySqlParameter("@v_duty_name",model.v_duty_name),
                        new  MySqlParameter("@f_base_pay",model.f_base_pay),
                        new  MySqlParameter("@i_version",model.i_version),
                        new  MySqlParameter("@i_bz_flag",model.i_bz_flag),
                        new  MySqlParameter("@i_js_flag",model.i_js_flag),
                        new  MySqlParameter("@i_txy_flag",model.i_txy_flag),
                        new  MySqlParameter("@i_sort_number",model.i_sort_number),
                        new  MySqlParameter("@i_app_enable",model.i_app_enable),
                        new  MySqlParameter("@i_type",model.i_type),
                        new  MySqlParameter("@i_status",model.i_status),
                        new  MySqlParameter("@v_item_guid",model.v_item_guid),
                        new  MySqlParameter("@pk",model.pk)
                };
                if (zenrarenDalContext.Database.ExecuteSqlCommand(sql, mysqlParameter) > 0)
                {
                    result = true;
                }
            }
            return result;
        }



        /// <summary>
        /// 员工编号
        /// </summary>
        /// <param name="staff_pk"></param>
        /// <param name="v_job_isn"></param>
        /// <returns></returns>
        public bool UpdateEmployeeJobNo(int staff_pk, string v_job_isn)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                // Only v_job_card is changed, by raw SQL, so no entity has to be loaded; an
                // unknown staff_pk yields false.
                String sql = "UPDATE emp_staff_info SET v_job_card =@v_job_card WHERE pk= @pk";
                if (zenrarenDalContext.Database.ExecuteSqlCommand(sql, new[] { new MySqlParameter("@v_job_card", v_job_isn), new MySqlParameter("@pk", staff_pk) }) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 删除员工\车间角色人员信息
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteEmployeeInfo(int pk)
        {
            bool result = false;
            emp_staff_info model = null;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first so that Remove has a tracked entity. A missing pk
                // returns false from inside the using block, which still disposes the context.
                model = zenrarenDalContext.emp_staff_info.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return false;
                }
                zenrarenDalContext.emp_staff_info.Remove(model);
                result = (zenrarenDalContext.SaveChanges() > 0);
            }
            return result;
        }



        /// <summary>
        /// 根据PK获取员工\车间角色人员信息
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public emp_staff_info GetEmployeeInfoModel(int pk)
        {
            emp_staff_info model = null;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null for an unknown pk. The entity is returned after its
                // context is disposed, so callers such as UpdateEmployeeInfoNoStatus receive a
                // detached entity.
                model = zenrarenDalContext.emp_staff_info.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }


        /// <summary>
        /// 根据NO获取员工\车间角色人员信息
        /// </summary>
        /// <param name="v_no"></param>
        /// <returns></returns>
        public emp_staff_info GetEmployeeInfoVNoModel(string v_no)
        {
            emp_staff_info model = null;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                // Matches v_no exactly as the database compares it, with none of the leading-zero
                // handling used by GetNoEmployeeCaedInfoModel.
                model = zenrarenDalContext.emp_staff_info.FirstOrDefault(m => m.v_no == v_no);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }


        /// <summary>
        /// 根据NO获取员工\车间角色人员信息
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public emp_staff_info GetNoEmployeeInfoModel(string no)
        {
            emp_staff_info model = null;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                // Same query as GetEmployeeInfoVNoModel; when v_no repeats, only the first
                // matching row is returned.
                model = zenrarenDalContext.emp_staff_info.FirstOrDefault(m => m.v_no == no);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }


        /// <summary>
        /// 根据工号获取员工卡号and获取员工\车间角色人员信息
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public emp_staff_info GetNoEmployeeCaedInfoModel(string no)
        {
            if (string.IsNullOrEmpty(no))
            {
                return null;
            }
            emp_staff_info model = null;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // The whole table is loaded, and both sides are padded with leading zeros to
                    // at least four characters, so "12" matches "0012". PadLeft never shortens a
                    // string, so "00012" stays five long and does not match "12". A null v_no
                    // becomes "0000" and so matches an input of "0" or "0000".
                    model = zenrarenDalContext.emp_staff_info.ToList().FirstOrDefault(m => (m.v_no ?? "").PadLeft(4, '0') == (no ?? "").PadLeft(4, '0'));
                }
                catch (Exception)
                {
                    // If the padded search throws, the search is repeated with leading zeros
                    // stripped from both sides, where "00012" and "12" do match; an exception
                    // raised here propagates to the caller.
                    model = zenrarenDalContext.emp_staff_info.ToList().FirstOrDefault(m => (m.v_no ?? "").TrimStart('0') == (no ?? "").TrimStart('0'));
                }
            }

            return model;
        }


        /// <summary>
        /// 根据工号获取员工卡号and获取员工\车间角色人员信息
        /// </summary>
        /// <param name="job_card"></param>
        /// <returns></returns>
        public emp_staff_info GetEmployeeInfoModel(string job_card)
        {
            if (string.IsNullOrEmpty(job_card))
            {
                return null;
            }
            emp_staff_info model = null;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Leading zeros are stripped on both sides, so "0012" and "12" both reduce to
                    // "12". An input made only of zeros reduces to "" and then matches the first
                    // row whose v_job_card is null, empty or all zeros. Any exception, including a
                    // failed table load, returns null.
                    model = zenrarenDalContext.emp_staff_info.ToList().FirstOrDefault(m => (m.v_job_card ?? "").TrimStart('0') == (job_card ?? "").TrimStart('0'));
                }
                catch (Exception)
                {
                    model = null;
                }
            }
            return model;
        }



        /// <summary>
        /// 根据工卡获取员工卡号and获取员工\车间角色人员信息
        /// </summary>
        /// <param name="job_card"></param>
        /// <returns></returns>
        public emp_staff_info GetEmployeeInfoForCardNo(string job_card)
        {
            if (string.IsNullOrEmpty(job_card))
            {
                return null;
            }
            emp_staff_info model = null;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    if (!string.IsNullOrEmpty(job_card))
                    {
                        long jobId;
                        if (long.TryParse(job_card, out jobId))
                        {
                            // The card account is compared in memory with leading zeros removed
                            // from both sides, so an input of "00012345" matches a stored "12345".
                            model = zenrarenDalContext.emp_staff_info.ToList().FirstOrDefault(m => (m.v_card_account ?? "").TrimStart('0') == (job_card ?? "").TrimStart('0'));
                        }
                        else
                        {
                            model = zenrarenDalContext.emp_staff_info.ToList().FirstOrDefault(m => (m.v_card_account ?? "").TrimStart('0') == (job_card ?? "").TrimStart('0'));
                        }
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        // The input is tried against v_no, with the same zero stripping, only when
                        // the card-account search throws; a second failure yields null.
                        model = zenrarenDalContext.emp_staff_info.ToList().FirstOrDefault(m => (m.v_no ?? "").TrimStart('0') == (job_card ?? "").TrimStart('0'));
                    }
                    catch
                    {
                        model = null;
                    }
                }
            }
            return model;
        }



        /// <summary>
        /// 根据GUID获取员工卡号and获取员工\车间角色人员信息
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public emp_staff_info GetEmployeeInfoModelForItemGuid(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return null;
            }
            emp_staff_info model = null;
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Both sides are lower-cased, so a guid matches whatever its letter case. Rows
                    // with a null v_item_guid compare as "" and cannot match the non-empty guid
                    // that reaches this point.
                    model = zenrarenDalContext.emp_staff_info.ToList().FirstOrDefault(m => ((m.v_item_guid ?? "").ToLower() == guid.ToLower()));
                }
                catch (Exception)
                {
                    model = null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取人员状态（添加自用状态）
        /// </summary>
        /// <param name="pk">员工主键ID</param>
        /// <returns>返回员工状态下标</returns>
        public int GetEmployeeCaedInfoModelStatus(int pk)
        {
            // EmpNull is the fallback for an unknown pk and for any field combination that no rule
            // below covers, for example i_status 1 with i_type 2, or i_status 4.
            var result = EmpStatus.EmpNull;
            emp_staff_info emp_staff_info_model = null;
            using (var zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                emp_staff_info_model = zenrarenDalContext.emp_staff_info.FirstOrDefault(m => m.pk == pk);
                if (emp_staff_info_model != null)
                {
                    // Rules are tried in order and the first hit returns, so i_state_type 1 wins
                    // over every i_status value.
                    if (emp_staff_info_model.i_state_type == 1)
                    {
                        result = EmpStatus.EmpLiZhi;
                        return (int)result;
                    }
                    // For i_type 1 with i_status 0 or 1, a null t_alone_time gives EmpPaiGongZhong
                    // and a set one gives EmpShiYong. For example, i_status 0 with i_type 1 and
                    // t_alone_time set gives EmpShiYong.
                    if (emp_staff_info_model.i_status == 0 && emp_staff_info_model.i_type == 1)
                    {
                        if (emp_staff_info_model.t_alone_time == null)
                        {
                            result = EmpStatus.EmpPaiGongZhong;
                            return (int)result;
                        }
                        result = EmpStatus.EmpShiYong;
                        return (int)result;
                    }
                    // Reached only when the i_type 1 rule above did not match, so i_status 0 with
                    // any other i_type gives EmpXiaBan.
                    if (emp_staff_info_model.i_status == 0)
                    {
                        result = EmpStatus.EmpXiaBan;
                        return (int)result;
                    }
                    if (emp_staff_info_model.i_status == 1 && emp_staff_info_model.i_type == 0)
                    {
                        result = EmpStatus.EmpKongXian;
                        return (int)result;
                    }
                    if (emp_staff_info_model.i_status == 1 && emp_staff_info_model.i_type == 1)
                    {
                        if (emp_staff_info_model.t_alone_time == null)
                        {
                            result = EmpStatus.EmpPaiGongZhong;
                            return (int)result;
                        }
                        result = EmpStatus.EmpShiYong;
                        return (int)result;
                    }
                    else if (emp_staff_info_model.i_status == 2)
                    {
                        result = EmpStatus.EmpXiuXi;
                        return (int)result;
                    }
                    else if (emp_staff_info_model.i_status == 3)
                    {
                        // Unlike the other branches, this one does not return at once; control
                        // falls through to the final return, which gives the same value.
                        result = EmpStatus.EmpQingJia;
                    }
                }
            }
            return (int)result;
        }

        /// <summary>
        /// 获取员工状态（没有自用状态）
        /// </summary>
        /// <returns>Dictionary类型员工状态</returns>
        public Dictionary<int, EmpStatus> GetEmployeeModelStatus()
        {
            var emp_status = EmpStatus.EmpNull;
            Dictionary<int, EmpStatus> dic_status_emp = new Dictionary<int, EmpStatus>();
            using (var zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                // The full table is read once, and each row is classified with the same ordered
                // rules as GetEmployeeCaedInfoModelStatus, written here as an else-if chain
                // instead of early returns.
                var list_emp_staff = zenrarenDalContext.emp_staff_info.ToList();
                foreach (var item in list_emp_staff)
                {
                    // Reset for each row, so a row that matches no rule gets EmpNull rather than
                    // the previous row's status.
                    emp_status = EmpStatus.EmpNull;
                    if (item.i_state_type == 1)
                    {
                        emp_status = EmpStatus.EmpLiZhi;
                    }
                    else if (item.i_status == 0 && item.i_type == 1)
                    {
                        if (item.t_alone_time == null)
                        {
                            emp_status = EmpStatus.EmpPaiGongZhong;
                        }
                        else
                        {
                            emp_status = EmpStatus.EmpShiYong;
                        }
                    }
                    else if (item.i_status == 0)
                    {
                        emp_status = EmpStatus.EmpXiaBan;
                    }
                    else if (item.i_status == 1 && item.i_type == 0)
                    {
                        emp_status = EmpStatus.EmpKongXian;
                    }
                    else if (item.i_status == 1 && item.i_type == 1)
                    {
                        if (item.t_alone_time == null)
                        {
                            emp_status = EmpStatus.EmpPaiGongZhong;
                        }
                        else
                        {
                            emp_status = EmpStatus.EmpShiYong;
                        }
                    }
                    else if (item.i_status == 2)
                    {
                        emp_status = EmpStatus.EmpXiuXi;
                    }
                    else if (item.i_status == 3)
                    {
                        emp_status = EmpStatus.EmpQingJia;
                    }
                    // The guard keeps the first status seen for a pk and skips later duplicates,
                    // instead of letting Dictionary.Add throw.
                    if (!dic_status_emp.ContainsKey(item.pk))
                    {
                        dic_status_emp.Add(item.pk, emp_status);
                    }
                }
            }
            return dic_status_emp;
        }



        /// <summary>
        /// 验证是否重复
        /// </summary>
        /// <param name="jb_card"></param>
        /// <returns></returns>
        public bool EmployeeJobCardExits(string jb_card)
        {
            using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
            {
                // Existence follows GetEmployeeInfoModel(string), so leading zeros are ignored:
                // "12" counts as existing when some row holds "0012". A null or empty card, or a
                // lookup that throws, reports false.
                if (GetEmployeeInfoModel(jb_card) == null)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 获取所有有效员工信息
        /// </summary>
        /// <returns></returns>
        public List<emp_staff_info> GetEmployeeInfoModelList()
        {
            List<emp_staff_info> list_emp_staff_model = null;
            try
            {
                using (zenraren_vip_proEntitiesConn zenrarenDalContext = new zenraren_vip_proEntitiesConn())
                {
                    // Rows with i_state_type 1 are left out, and the rest are ordered by
                    // i_sort_number in the query itself.
                    list_emp_staff_model = zenrarenDalContext.emp_staff_info.Where(m => m.i_state_type != 1).OrderBy(m => m.i_sort_number).ToList();
                }
            }
            catch
            {
            }
            // Any exception is swallowed and leaves the list null, so callers must tell a failure
            // (null) apart from no matching rows (an empty list).
            return list_emp_staff_model;
        }


    }//方法类尾

}//namespace

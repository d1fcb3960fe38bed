/*
 * Reads staff rows from the emp_staff_info table and returns them as lists. Each method opens its
 * own entity context in a using block and keeps only rows whose i_state_type is 0. Each query is
 * sorted by i_sort_number ascending and materialized with ToList before the context is disposed.
 * The methods share no state and can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using GarviTro.Common;

namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// 人员管理
    /// </summary>
    public partial class EmployeeManager
    {
        /// <summary>
        /// 根据部门获取所有花名册人员信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_staff_info> GetDepartmentEmployeeInfos(int i_depk, int i_gender = -1)
        {
            List<emp_staff_info> emplistmodel = null;
            // The query runs inside this block through ToList, so the entities are already loaded
            // when the context is disposed at the end of the block.
            using (zenraren_vip_proEntitiesConn dc = new zenraren_vip_proEntitiesConn())
            {
                // An i_depk of zero or less drops the department filter, so i_depk 0 with i_gender
                // -1 returns every row with state 0.
                if (i_depk > 0)
                {
                    // Only -1 means no gender filter; any other value, including other negatives,
                    // is matched by equality against i_gender.
                    if (i_gender == -1)
                    {
                        emplistmodel = (from em in dc.emp_staff_info
                                        where em.i_department_pk == i_depk && em.i_state_type == 0
                                        orderby em.i_sort_number ascending
                                        select em).ToList<emp_staff_info>();
                    }
                    else
                    {
                        emplistmodel = (from em in dc.emp_staff_info
                                        where em.i_department_pk == i_depk && em.i_state_type == 0 && em.i_gender == i_gender
                                        orderby em.i_sort_number ascending
                                        select em).ToList<emp_staff_info>();
                    }
                }
                else
                {
                    if (i_gender == -1)
                    {
                        emplistmodel = (from em in dc.emp_staff_info
                                        where em.i_state_type == 0
                                        orderby em.i_sort_number ascending
                                        select em).ToList<emp_staff_info>();
                    }
                    else
                    {
                        emplistmodel = (from em in dc.emp_staff_info
                                        where em.i_state_type == 0 && em.i_gender == i_gender
                                        orderby em.i_sort_number ascending
                                        select em).ToList<emp_staff_info>();
                    }
                }
            }

            // Every branch assigns the result of ToList, so the returned list can be empty but is
            // not left at its initial null.
            return emplistmodel;
        }


        /// <summary>
        /// 获取教职工人员列表
        /// </summary>
        /// <param name="pk">0，代表按部门获取，非0代表按职务获取</param>
        /// <param name="depList">部门</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_staff_info> GetEmployeeInfoModelLists(int pk, string[] depList)
        {
            // A null depList returns null, while an empty array falls through and returns an empty
            // list, so callers see two different "nothing" results.
            if (depList == null)
            {
                return null;
            }
            List<emp_staff_info> emplist = new List<emp_staff_info>();
            List<emp_staff_info> emplistmodel = null;
            using (zenraren_vip_proEntitiesConn dc = new zenraren_vip_proEntitiesConn())
            {
                // A pk of 0 filters by department only; a nonzero pk also requires i_duty_pk to
                // equal pk.
                if (pk == 0)
                {
                    if (depList.Length != 0)
                    {
                        for (int i = 0; i < depList.Length; i++)
                        {
                            // Each entry runs its own database query, and the results are appended
                            // in depList order. Each department's block is sorted on its own, so
                            // the combined list is not sorted as a whole. Repeated entries add
                            // rows again: ["3","3"] returns department 3's staff twice.
                            int depPk = DataExtensions.ConvertStringToInt(depList[i]);

                            emplistmodel = (from em in dc.emp_staff_info
                                            where em.i_department_pk == depPk && em.i_state_type == 0
                                            orderby em.i_sort_number ascending
                                            select em).ToList<emp_staff_info>();
                            // ToList does not return null, so in practice this check only skips
                            // empty results.
                            if (emplistmodel != null && emplistmodel.Count > 0)
                            {
                                emplist.AddRange(emplistmodel);
                            }
                        }
                    }
                }
                else
                {
                    if (depList.Length != 0)
                    {
                        for (int i = 0; i < depList.Length; i++)
                        {
                            // Same per-entry conversion, query and append order as the
                            // department-only branch, with the added duty filter.
                            var depPk = DataExtensions.ConvertStringToInt(depList[i]); 

                            emplistmodel = (from em in dc.emp_staff_info
                                            where em.i_department_pk == depPk
                                            && em.i_duty_pk == pk
                                            && em.i_state_type == 0
                                            orderby em.i_sort_number ascending
                                            select em).ToList<emp_staff_info>();
                            if (emplistmodel != null && emplistmodel.Count > 0)
                            {
                                emplist.AddRange(emplistmodel);
                            }
                        }
                    }
                }
            }

            // The result holds the rows for each department in turn and is empty when depList has
            // no entries or no rows match.
            return emplist;
        }

        /// <summary>
        /// 获取分管部长人员列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_staff_info> GetEmployeeMinisterModelLists()
        {
            List<emp_staff_info> emplistmodel = null;
            using (zenraren_vip_proEntitiesConn dc = new zenraren_vip_proEntitiesConn())
            {
                // The department is not restricted here; any state-0 row with i_bz_flag equal to 1
                // is returned.
                emplistmodel = (from em in dc.emp_staff_info
                                where em.i_state_type == 0 && em.i_bz_flag == 1
                                orderby em.i_sort_number ascending
                                select em).ToList<emp_staff_info>();
            }

            return emplistmodel;
        }
    }
}

/*
 * Reads staff rows from emp_staff_info and returns them as lists or single entities. Each method
 * opens its own zenraren_vip_proEntitiesConn context in a using block and materializes the result
 * with ToList or FirstOrDefault before that context is disposed. Filters combine the flag columns
 * i_js_flag or i_txy_flag, i_state_type equal to 0, and an optional duty or department key. Lists
 * come back ordered by i_sort_number, and the methods share no state.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
        /// <summary>
        /// 获取技师信息列表
        /// </summary>
        public List<emp_staff_info> GetJSEmployeeInfoModelLists(int pk = 0)
        {
            // Both branches assign a ToList result, so when nothing matches the caller gets an
            // empty list rather than null.
            List<emp_staff_info> lstEmployeeModel = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // A pk of 0 or less drops the duty filter and returns every row with i_js_flag 1
                // and i_state_type 0; with pk = 3, only rows whose i_duty_pk is 3 are kept.
                if (pk > 0)
                {
                    lstEmployeeModel = (from row in db.emp_staff_info where row.i_js_flag == 1&&row.i_state_type==0 && row.i_duty_pk == pk select row).OrderBy(O => O.i_sort_number).ToList();
                }
                else
                {
                    lstEmployeeModel = (from row in db.emp_staff_info where row.i_js_flag == 1 && row.i_state_type == 0 select row).OrderBy(O => O.i_sort_number).ToList();
                }
            }
            return lstEmployeeModel;
        }
        public List<emp_staff_info> GetEmployeeInfoModelsListByGuid(string v_prestore_item_key)
        {
            List<emp_staff_info> lstEmpEmployeeInfo = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // The non-null check on the column means that passing null returns an empty list
                // instead of rows with no key.
                lstEmpEmployeeInfo = (from row in conn.emp_staff_info
                                      where row.v_prestore_item_key != null && row.v_prestore_item_key == v_prestore_item_key
                                      orderby row.i_sort_number
                                      select row).ToList();
            }
            return lstEmpEmployeeInfo;
        }
        /// <summary>
        /// 获取技师信息列表
        /// </summary>
        public List<emp_staff_info> GetJSDepartmentEmployeeInfoModelLists(int pk = 0)
        {
            List<emp_staff_info> lstEmployeeModel = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // This follows the same rule as the duty variant above, but filters on
                // i_department_pk when pk is positive.
                if (pk > 0)
                {
                    lstEmployeeModel = (from row in db.emp_staff_info where row.i_js_flag == 1&&row.i_state_type==0 && row.i_department_pk == pk select row).OrderBy(O => O.i_sort_number).ToList();
                }
                else
                {
                    lstEmployeeModel = (from row in db.emp_staff_info where row.i_js_flag == 1 && row.i_state_type == 0 select row).OrderBy(O => O.i_sort_number).ToList();
                }
            }
            return lstEmployeeModel;
        }
        /// <summary>
        /// 获取员工信息列表
        /// </summary>
        public List<emp_staff_info> GetYXEmployeeInfoModelLists()
        {
            List<emp_staff_info> lstYXEmployee = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                lstYXEmployee = (from row in db.emp_staff_info where row.i_txy_flag == 1 && row.i_state_type == 0 select row).OrderBy(O => O.i_sort_number).ToList();
            }
            return lstYXEmployee;
        }
        /// <summary>
        /// 获取员工信息
        /// </summary>
        public emp_staff_info GetYXEmployeeInfoModel(int pk)
        {
            emp_staff_info model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this pk or the row fails the flag or state test, so
                // callers must check for null.
                model = db.emp_staff_info.FirstOrDefault(O => O.i_txy_flag == 1 && O.i_state_type == 0&&O.pk==pk);
            }
            return model;
        }


        /// <summary>
        /// 获取员工信息列表
        /// </summary>
        public List<emp_staff_info> GetAllEmployeeInfoModelLists(int pk)
        {
            List<emp_staff_info> lstEmployee = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // No flag or state filter applies here, so a pk of 0 or less returns the whole
                // table in sort order.
                if (pk > 0)
                {
                    lstEmployee = (from row in db.emp_staff_info where row.i_duty_pk == pk select row).OrderBy(O => O.i_sort_number).ToList();
                }
                else
                {
                    lstEmployee = db.emp_staff_info.OrderBy(O => O.i_sort_number).ToList();
                }
            }
            return lstEmployee;
        }
    }
}

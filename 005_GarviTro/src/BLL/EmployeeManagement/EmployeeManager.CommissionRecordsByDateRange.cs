/*
 * Loads commission records created within an inclusive date range, filtered to one operation type
 * and one goods type, as a list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using GarviTro.Common;
namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {

        public List<emp_commission_record> GetEmpComsRecordModelList(DateTime startdt, DateTime enddt)
        {
            List<emp_commission_record> list = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive, so a record stamped exactly at enddt is returned.
                var res = from g in conn.emp_commission_record
                          where g.t_create_time >= startdt && g.t_create_time <= enddt && g.i_operation_type == 2
                          && g.i_good_type == 0
                          select g;

                if (res != null)
                {
                    // ToList runs the query here, before the using block disposes the context.
                    list = res.ToList();
                }
            }
            return list;
        }
    }
}

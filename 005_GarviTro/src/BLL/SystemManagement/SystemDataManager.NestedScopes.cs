/*
 * Private holder classes for SystemDataManager that carry values in public fields: an inventory
 * check record, a member number with a time-data test, or a start and end date.
 */
using System;
using MySql.Data.MySqlClient;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    /// 系统数据查询
    /// </summary>
    public partial class SystemDataManager
    {
        private sealed class QueryScope
        {
        }

        private sealed class InventoryCheckScope
        {
            public inv_inventory_check item;
        }

        private sealed class InventoryCheckItemScope
        {
            public inv_inventory_check item;
        }

        private sealed class MemberTimeDataFilter
        {
            public string v_no;

            /// <summary>
            /// True only when the record's v_hy_no equals v_no exactly and i_total_time is set; a
            /// matching record with no total time gives false.
            /// </summary>
            internal bool HasTotalTime(mem_items_time_data d)
            {
                if (d.v_hy_no == v_no)
                {
                    return d.i_total_time.HasValue;
                }
                return false;
            }
        }

        private sealed class DateRangeScope
        {
            public DateTime start;

            public DateTime end;
        }
    }
}

/*
 * Runs an endless loop that calls MergeCount every five seconds, guarded by a static flag so later
 * calls return at once. A nested matcher holds one staff record and one project, and supplies
 * filters for waiting projects: by assigned staff, by serve gender when no staff is assigned, or
 * by item.
 */
using System;
using System.Threading.Tasks;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class DispatchSequenceManager
    {
        public static async Task ShowAsync()
        {
            if (isMergeLoopStarted)
            {
                return;
            }
            isMergeLoopStarted = true;
            while (true)
            {
                try
                {
                    // Any exception from a merge pass is swallowed, so one failure does not end
                    // the loop.
                    MergeCount();
                }
                catch { }
                await Task.Delay(5000);
            }
        }

        private sealed class ProjectStaffMatcher
        {
            public GarviTro.emp_staff_info staff;
            public ElmeVia.Models.Model.WaitForClockProject project;

            internal bool MatchesExcludingGender2(ElmeVia.Models.Model.WaitForClockProject f)
            {
                if (f.EmpStaffModels == null)
                {
                    // With no staff assigned, the project matches unless its item's serve gender
                    // is 2. An assigned project matches only when its staff pk equals the held
                    // staff's pk.
                    return f.ItemModel.i_item_emp_serve_gender != 2;
                }
                return f.EmpStaffModels.pk == staff.pk;
            }

            internal bool MatchesExcludingGender1(ElmeVia.Models.Model.WaitForClockProject f)
            {
                if (f.EmpStaffModels == null)
                {
                    return f.ItemModel.i_item_emp_serve_gender != 1;
                }
                return f.EmpStaffModels.pk == staff.pk;
            }

            internal bool IsSameItem(ElmeVia.Models.Model.WaitForClockProject f)
            {
                // Compares item pk against the held project's item, not object identity.
                return f.ItemModel.pk == project.ItemModel.pk;
            }
        }
    }
}

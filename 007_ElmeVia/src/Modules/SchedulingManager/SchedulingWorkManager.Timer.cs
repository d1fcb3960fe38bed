/*
 * Loads the auto-sort work data on each call and swallows any exception that the load throws.
 */
using System;
using System.Windows;
using System.Threading.Tasks;

namespace ElmeVia.Modules.SchedulingManager
{
    public partial class SchedulingWorkManager
    {
        private static async void SchedulingTimer_Tick()
        {
            try
            {
                LoadAutoSortWorkData();
                // The load above runs synchronously; only this delay makes the method yield.
                await Task.Delay(1);
            }
            catch
            {
            }
        }
    }
}

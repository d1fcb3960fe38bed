/*
 * Refreshes the dispatch sequence without blocking the caller by running two static loaders one
 * after the other inside a single thread-pool task.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Windows;
using System.Windows.Media.Media3D;
using GarviTro;
using ElmeVia.Models.Model;
using ElmeVia.Modules.SchedulingManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class DispatchSequenceManager
    {
        /// <summary>
        /// 后台数据重刷逻辑 - 刷新排钟序列数据
        /// </summary>
        public async void Re_BuildInfo()
        {
            // Control returns to the caller at this await, and the rest of the method resumes once
            // both loads have finished.
            await RefreshDispatchSequenceAsync();
        }

        /// <summary>
        /// 重刷一次排钟序列：待钟项目列表，再员工上钟列表（同 RefreshClockProjectOrderList 的一轮）
        /// </summary>
        private static System.Threading.Tasks.Task RefreshDispatchSequenceAsync()
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                // Runs first, and loadEmpList starts only after this call returns.
                loeadWaitForClockProject();
                loadEmpList();
            });
        }
    }
}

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
            // Because this method is async void, callers cannot await it and continue before the
            // refresh finishes; an exception thrown by the awaited refresh is raised on the
            // captured context instead of being returned to the caller.
            await RefreshDispatchSequenceAsync();
        }
    }
}

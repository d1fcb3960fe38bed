using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq.Dynamic;
using System.Windows;
using System.Windows.Media.Media3D;
using TZXDBModel.Dao;
using GarviTro;
using ElmeVia.Interface;
using ElmeVia.Models.Model;
using ElmeVia.Models.TableModel;
using ElmeVia.Models.ViewModel;
using ElmeVia.Modules.ControlManager;
using ElmeVia.Modules.SaveManager;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Utils;
using ElmeVia.Utils.Helpers;
using ElmeVia.Utils.HttpCore;
using QuaviNex.Utils;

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

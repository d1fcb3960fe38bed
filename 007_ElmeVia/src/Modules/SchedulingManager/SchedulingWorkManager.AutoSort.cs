/*
 * Refreshes the auto-rotation staff lists: a zero state flag empties both work lists, while any
 * other value loads extra work data, fetches the work list data and then runs the sort step.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ElmeVia.Modules.SchedulingManager
{
    /// <summary>
    /// 技师排班管理器父类
    /// <para>
    ///     1.提供自动排序的功能【客源员工自动轮巡接客】</para>
    /// </summary>
    public partial class SchedulingWorkManager
    {
        #region 核心查询数据库功能块
        /// <summary>
        /// 异步加载出勤员工信息【获取所有当前时间需要工作的员工】
        /// 员工时间轮排制的，请使用这个功能完成
        /// </summary>
        public static async void LoadAutoSortWorkData()
        {
            try
            {
                InitParameter();
                if (m_i_staff_autosort_staff_state == 0)
                {
                    //获取工作列表
                    m_workList.Clear();
                    m_trueWorkList.Clear();
                }
                else
                {
                    LoadWorkElseData();//这里上传员工信息到服务器
                    GetWorkListData();
                    SortWordNumberData();
                    // All three helpers run synchronously on the caller's thread; this
                    // one-millisecond delay only makes the method yield once at its end.
                    await Task.Delay(1);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}

using System.Threading.Tasks;

namespace ElmeVia.Common
{
    /// <summary>
    /// 刷新任务栏通知区域，去掉已结束进程留下的图标（报钟器守护程序重启前后调用）。
    /// 这里没有 Windows 外壳的通知区域，所以没有要刷新的图标。
    /// </summary>
    public static class TaskBarUtil
    {
        public static Task RefreshAsync()
        {
            return Task.CompletedTask;
        }
    }
}

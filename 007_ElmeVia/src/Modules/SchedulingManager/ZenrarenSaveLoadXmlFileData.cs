using System;

namespace ElmeVia.Modules.SchedulingManager
{
    /// <summary>
    /// 排钟工作数据（钟号绑定标志）与 LED 显示刷新事件
    /// </summary>
    public static class ZenrarenSaveLoadXmlFileData
    {
        /// <summary>
        /// 排钟工作数据
        /// </summary>
        public static SchedulingWorkData workData = new SchedulingWorkData();

        /// <summary>
        /// LED 显示刷新事件：注册了 LED 显示时才设置，排钟刷新后调用
        /// </summary>
        public static Action m_event_LED;
    }

    public class SchedulingWorkData
    {
        /// <summary>
        /// 是否绑定钟号（0-不绑定）
        /// </summary>
        public int m_i_bind_work_number = 0;
    }
}

namespace IxdaVio.Model
{
    /// <summary>
    /// Settings for one gate controller; RefreshTime is held as text, so the five-second minimum is
    /// never checked here.
    /// </summary>
    public class ControlDevice
    {
        /// <summary>
        /// 控制器SN号（广播消息需要）
        /// </summary>
        public string ControlSN { get; set; }


        /// <summary>
        /// 控制的门禁（广播消息需要）
        /// </summary>
        public int GateIndex { get; set; }


        /// <summary>
        /// 门体感磁状态读取刷新时间，单位：秒，0 表示不刷新，最小 5 秒（获取门禁状态结果通知需要）
        /// </summary>
        public string RefreshTime { get; set; }

    }
}

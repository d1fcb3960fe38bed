using System;

namespace IxdaVio.Model
{
    /// <summary>
    /// MsgTime defaults to the local time when the object is built, so a record filled without a
    /// time shows its creation time, not the swipe time. Efficient is text, not a bool.
    /// </summary>
    public class SwipeCardModelInfo
    {
        /// <summary>
        /// 控制器SN号
        /// </summary>
        public string DeviceNo { get; set; }


        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo { get; set; }


        /// <summary>
        /// 刷卡出入站的门禁号
        /// </summary>
        public string GateNo { get; set; }


        /// <summary>
        /// 回调中的刷卡模式
        /// </summary>
        public int SwipeMode { get; set; }


        /// <summary>
        /// 信息时间（yyyy-MM-dd HH:mm:ss）
        /// </summary>

        public DateTime MsgTime { get; set; } = DateTime.Now;


        /// <summary>
        /// 刷卡出站人员描述
        /// </summary>
        public string Description { get; set; }


        /// <summary>
        /// 是否生效
        /// </summary>
        public string Efficient { get; set; }
    }
}

using System;

namespace IxdaVio.Model
{
    public class GateCardInfo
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
        /// 门禁号
        /// </summary>
        public string GateNo { get; set; }


        /// <summary>
        /// 刷卡方向
        /// －1=服务器未设置进出 0=进门 1=出门
        /// </summary>
        public int SwipeMode { get; set; }


        /// <summary>
        /// Has no default, so an unset value stays DateTime.MinValue, unlike SwipeCardModelInfo,
        /// whose MsgTime takes the local time at construction.
        /// </summary>
        public DateTime MsgTime { get; set; }
    }
}

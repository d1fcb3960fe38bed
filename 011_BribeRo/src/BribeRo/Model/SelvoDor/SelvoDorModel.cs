using System;

namespace BribeRo.Model.SelvoDor
{
    /// <summary>
    /// 通用返回消息结果体
    /// </summary>
    public class BellResultMsg
    {
        /// <summary>
        /// 业务返回成功失败代码
        /// </summary>
        public string BellMessage;
        /// <summary>
        /// 文本播报窗口显示信息
        /// </summary>
        public string ReslutTextMessage;
        /// <summary>
        /// 音频播报消息内容
        /// </summary>
        public string ReslutSoundMessage;
        /// <summary>
        /// 是否更新文本播报窗口
        /// </summary>
        public bool UpdateMainScreen;
    }

    /// <summary>
    /// 传给Bell的消息体
    /// </summary>
    public class BellMainScreenInfoMsg
    {
        /// <summary>
        /// Bell的设备编号识别码
        /// </summary>
        public string DeviceNo;
        /// <summary>
        /// Bell主界面显示信息
        /// </summary>
        public string MainScreenInfo;
        /// <summary>
        /// Bell的灯带显示信息
        /// </summary>
        public string LightStripInfo;
    }

    /// <summary>
    /// 消息发送列表消息实体
    /// </summary>
    public class BellMsgInfo
    {
        /// <summary>
        /// 消息Id
        /// </summary>
        public string MsgId;
        /// <summary>
        /// 消息发送标识
        /// </summary>
        public bool SendFlag;
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MsgContent;
        /// <summary>
        /// 消息时间
        /// </summary>
        public DateTime MsgTime = DateTime.Now;
        /// <summary>
        /// 消息长度
        /// </summary>
        public int MsgLen;
    }
}

namespace VeltaVia.Modules.StaticVariables
{
    /// <summary>
    /// This class holds static single-slot handler hooks. Assigning one with = replaces the
    /// previous handler, and a hook left null must be checked before it is called.
    /// </summary>
    public class PublicDelegate
    {
        /// <summary>
        /// 读取智能储物柜事件的代理
        /// </summary>
        public delegate void ReadSmartLockEventDelegate(string lockCode);

        /// <summary>
        /// 读取智能储物柜的钥匙结束事件
        /// </summary>
        public static ReadSmartLockEventDelegate ReadSmartLockCompletedEvent = null;

        /// <summary>
        /// 设置当前选中手牌信息代理
        /// </summary>
        /// <param name="handNo"></param>
        public delegate void SetSelectHandInfoEventDelegate(string handNo);

        /// <summary>
        /// 当前设置选中手牌信息事件
        /// </summary>
        public static SetSelectHandInfoEventDelegate SetSelectHandInfoEvent = null;


        /// <summary>
        /// 设置当前选中包房信息代理
        /// </summary>
        /// <param name="handNo"></param>
        public delegate void SetSelectRoomEventDelegate(string handNo);

        /// <summary>
        /// 当前设置选中手牌信息包房
        /// </summary>
        public static SetSelectRoomEventDelegate SetSelectRoomEvent = null;
    }
}

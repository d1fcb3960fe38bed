// Stand-in for the passage-gate controller SDK (TzxMdzAPI), which is not here. It holds only what
// the program uses: the gate-mode codes that the passage-gate screen passes as the int operateType
// of the local service's ManualOperateGate.
namespace TzxMdzAPI
{
    public class TzxMdzController
    {
        /// <summary>
        /// 闸机手动操作模式
        /// </summary>
        public static class TzxMdzStatus
        {
            /// <summary>恢复正常（按规则通行）</summary>
            public const int TzxModeReturnNormal = 0;

            /// <summary>常开</summary>
            public const int TzxModeNormalOpen = 1;

            /// <summary>关闭</summary>
            public const int TzxModeFree = 2;
        }
    }
}

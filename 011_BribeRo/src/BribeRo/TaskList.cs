/*
 * Holds twelve public boolean flags that callers set directly, and Clear resets every one of them
 * to false.
 */
using System.Runtime.CompilerServices;

namespace BribeRo
{
    public class TaskList
    {
        /// <summary>
        /// Bool fields start false, so a new instance holds the same state as one just cleared.
        /// </summary>
        public bool bIF8DLParam;
        public bool bIF8DLWelcom;
        public bool bIF8DLPoPosal;
        public bool bIF8DLMoShiMain;
        public bool bIF8DLMoShiSub;
        public bool bIF8DLShangPinMain;
        public bool bIF8DLShangPinSub;
        public bool bIF8DLJiShiType;
        public bool TimerLevelEnabled;
        public bool bIF8DLService;
        public bool bIF8DLFreeShangPin;
        public bool bIF8DLRoomName;

        /// <summary>
        /// NoInlining keeps Clear a separate call instead of letting the JIT inline its body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            this.bIF8DLParam = false;
            this.bIF8DLWelcom = false;
            this.bIF8DLPoPosal = false;
            this.bIF8DLMoShiMain = false;
            this.bIF8DLMoShiSub = false;
            this.bIF8DLShangPinMain = false;
            this.bIF8DLShangPinSub = false;
            this.bIF8DLJiShiType = false;
            this.TimerLevelEnabled = false;
            this.bIF8DLService = false;
            this.bIF8DLFreeShangPin = false;
            this.bIF8DLRoomName = false;
        }
    }
}

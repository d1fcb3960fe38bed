using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace QuaviNex.Core
{
    #region 调用API常用方法集合
    /// <summary>
    /// Win32 API
    /// </summary>
    public class Win32API
    {
        /// <summary>
        /// WM_COPYDATA 消息数据结构
        /// </summary>
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// Field order must match the Win32 COPYDATASTRUCT layout: dwData, then cbData, then
            /// the data pointer.
            /// </summary>
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// lpData is marshalled as an ANSI string, so cbData counts the bytes of that
            /// conversion, not .NET characters.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// 自定义消息参数
        /// </summary>
        public struct My_lParam
        {
            /// <summary>
            /// Passed only by reference, so the receiver gets a pointer to a marshalled copy, not
            /// the managed struct.
            /// </summary>
            public Int32 i;
            public string s;
        }

        /// <summary>
        /// <see cref="ShellExecute"/>
        /// </summary>
        public enum ShowCommands : int
        {
            /// <summary>
            /// Hides the window and activates another window.
            /// </summary>
            SW_HIDE = 0,
            /// <summary>
            /// Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
            /// </summary>
            SW_SHOWNORMAL = 1,
            /// <summary>
            /// Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
            /// </summary>
            SW_NORMAL = 1,
            /// <summary>
            /// Activates the window and displays it as a minimized window.
            /// </summary>
            SW_SHOWMINIMIZED = 2,
            /// <summary>
            /// Activates the window and displays itas a maximized window.
            /// </summary>       
            SW_SHOWMAXIMIZED = 3,
            /// <summary>
            /// Maximizes the specified window.
            /// </summary>
            SW_MAXIMIZE = 3,
            /// <summary>
            /// Displays a window in its most recent size and position. This value is similar to the SW_SHOWNORMAL, except the window is not actived.
            /// </summary>
            SW_SHOWNOACTIVATE = 4,
            /// <summary>
            /// Activates the window and displays it in its current size and position. 
            /// </summary>
            SW_SHOW = 5,
            /// <summary>
            /// Minimizes the specified window and activates the next top-level window in the Z order.
            /// </summary>
            SW_MINIMIZE = 6,
            /// <summary>
            /// Displays the window as a minimized window. This value is similar to the SW_SHOWMINIMIZED, except the window is not activated.
            /// </summary>
            SW_SHOWMINNOACTIVE = 7,
            /// <summary>
            /// Displays the window in its current size and position. This value is similar to the SW_SHOW, except the window is not activated.
            /// </summary>
            SW_SHOWNA = 8,
            /// <summary>
            /// Activates and displays the window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when restoring a minimized window.
            /// </summary>
            SW_RESTORE = 9,
            /// <summary>
            /// Sets the show state based on the SW_* value specified in the STARTUPINFO structure passed to the CreateProcess function by the program that started the application.
            /// </summary> 
            SW_SHOWDEFAULT = 10,
            /// <summary>
            /// <b>Windows 2000/XP:</b> Minimizes a window, even if the thread that owns the window is hung. This flag should only be used when minimizing windows from a different thread.
            /// </summary>
            SW_FORCEMINIMIZE = 11,
            /// <summary>
            /// Aliases share values: SW_NORMAL with SW_SHOWNORMAL at 1, SW_MAXIMIZE with
            /// SW_SHOWMAXIMIZED at 3, and SW_MAX with SW_FORCEMINIMIZE at 11. Turning a value back
            /// into a name may give either alias.
            /// </summary>
            SW_MAX = 11,
        }

        #region 查找管理
        
        /// <summary>
        /// 查找窗口
        /// </summary>
        /// <param name="lpClassName"></param>
        /// <param name="lpWindowName"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// 查找窗口
        /// </summary>
        /// <param name="hwndParent"></param>
        /// <param name="hwndChildAfter"></param>
        /// <param name="lpClassName"></param>
        /// <param name="lpWindowName"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "FindWindowEx")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpClassName, string lpWindowName);

        /// <summary>
        /// 将指定窗口设为前台窗口
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// 发送系统消息
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        /// <summary>
        /// SendMessage waits until the target window has handled the message, so the marshalled
        /// copy behind lParam stays valid for that handling.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref My_lParam lParam);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// 投递消息
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "PostMessage")]
        public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("User32.dll", EntryPoint = "PostMessage")]
        public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, ref My_lParam lParam);
        [DllImport("User32.dll", EntryPoint = "PostMessage")]
        public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);
        

        /// <summary>
        /// 打开指定文档
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lpOperation"></param>
        /// <param name="lpFile"></param>
        /// <param name="lpParameters"></param>
        /// <param name="nShowCmd"></param>
        /// <returns></returns>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);
        #endregion

        /// <summary>
        /// the EXECUTION_STATE flags for SetThreadExecutionState.
        /// the actual enum value is the COMBINATION of one or more of the following flags.
        /// </summary>
        [Flags]
        private enum EXECUTION_STATE : uint
        {
            /// <summary>
            /// Informs the system that the state being set should remain in effect until the next call that uses <see cref="ES_CONTINUOUS"/> and one of the other state flags is cleared.
            /// </summary>
            ES_CONTINUOUS = 0x80000000,

            /// <summary>
            /// Forces the display to be on by resetting the display idle timer.
            /// </summary>
            ES_DISPLAY_REQUIRED = 0x00000002,

            /// <summary>
            /// Forces the system to be in the working state by resetting the system idle timer.
            /// </summary>
            ES_SYSTEM_REQUIRED = 0x00000001,

            /// <summary>
            /// This value is not supported.
            /// </summary>
            [Obsolete("This value is not supported.")]
            ES_USER_PRESENT = 0x00000004
        }

        /// <summary>
        /// Returns the previous execution state, or zero on failure. The wrappers below discard it.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "SetThreadExecutionState")]
        private static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE p0);

        /// <summary>
        /// 阻止系统进入睡眠（可选保持屏幕开启），直到下次调用 <see cref="RestoreForCurrentThread"/>。
        /// </summary>
        /// <param name="keepDisplayOn">是否需要保持屏幕开启</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PreventForCurrentThread(Boolean keepDisplayOn = true)
        {
            // Any exception from the native call is swallowed, so a failed call leaves sleep
            // behaviour unchanged without notice.
            try
            {
                // With keepDisplayOn the flags are 0x80000003, otherwise 0x80000001. ES_CONTINUOUS
                // keeps them in force until another ES_CONTINUOUS call. The setting belongs to the
                // calling thread, so RestoreForCurrentThread must run on that same thread.
                SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS | (keepDisplayOn ? EXECUTION_STATE.ES_DISPLAY_REQUIRED | EXECUTION_STATE.ES_SYSTEM_REQUIRED : EXECUTION_STATE.ES_SYSTEM_REQUIRED));
            }
            catch { }
        }

        /// <summary>
        /// 恢复系统默认的空闲睡眠行为。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RestoreForCurrentThread()
        {
            // ES_CONTINUOUS alone (0x80000000) clears the display and system requirements set
            // before. Unlike PreventForCurrentThread, an exception here reaches the caller.
            SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS);
        }

        /// <summary>
        /// 重置一次系统空闲计时器，不进入持续模式。
        /// </summary>
        /// <param name="keepDisplayOn">是否需要保持屏幕开启</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetIdle(Boolean keepDisplayOn = true)
        {
            // Without ES_CONTINUOUS the flags (0x3 or 0x1) only reset the idle timers once. The
            // call must be repeated within the idle timeout to keep the machine awake.
            SetThreadExecutionState(keepDisplayOn ? EXECUTION_STATE.ES_DISPLAY_REQUIRED | EXECUTION_STATE.ES_SYSTEM_REQUIRED : EXECUTION_STATE.ES_SYSTEM_REQUIRED);
        }
    }
    #endregion
}

/*
 * Reads the screen cursor position through Win32 and switches the WinForms cursor between the wait
 * and default shapes, with ShowDefaultCursor undoing ShowWaitCursor.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace QuaviNex.Common
{
    public class CCursor
    {
        /// <summary>
        /// Fills the point with screen coordinates.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern long GetCursorPos(ref Point lpPoint); //获得鼠标位置

        /// <summary>
        /// 显示等待鼠标
        /// </summary>
        public static void ShowWaitCursor()
        {
            //设置光标为等待光标
            Cursor.Current = Cursors.WaitCursor;
            // Show keeps the cursor visible if it had been hidden.
            Cursor.Show();
        }

        /// <summary>
        /// 显示默认鼠标
        /// </summary>
        public static void ShowDefaultCursor()
        {
            //设置光标为默认光标
            Cursor.Current = Cursors.Default;
            Cursor.Show();
        }
    }
}

/*
 * Static helpers, called from a KeyPress handler, that block unwanted characters by marking the
 * event as handled.
 */
using System.Windows.Forms;

namespace QuaviNex.Common
{
    public class KeyboardInputFunction
    {
        /// <summary>
        /// 限制文本框输入数字
        /// </summary>
        /// <param name="e"></param>
        public static void textBoxInputDigit(KeyPressEventArgs e)
        {
            // Character code 8 is backspace and is let through so the user can still delete; any
            // other non-digit is swallowed.
            if (e.KeyChar != 8 && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 限制文本框输入字母
        /// </summary>
        /// <param name="e"></param>
        public static void textBoxInputLetter(KeyPressEventArgs e)
        {
            if (e.KeyChar != 8 && !char.IsLetter(e.KeyChar))
            {
                e.Handled = true;
            }
        }
    }
}

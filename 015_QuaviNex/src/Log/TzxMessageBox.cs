using System.Windows.Forms;

namespace QuaviNex.Log
{
    /// <summary>
    /// Message boxes that also leave the message in the log.
    /// </summary>
    public static class TzxMessageBox
    {
        public static void ShowErrorMessageBox(string msg, string caption)
        {
            LogHelper.WriteErrorLog(typeof(TzxMessageBox), caption + ":" + msg);
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarningMessageBox(string msg, string caption)
        {
            LogHelper.WriteWarningLog(typeof(TzxMessageBox), caption + ":" + msg, null);
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// True when the user answers Yes.
        /// </summary>
        public static bool ShowQuestionMessageBox(string msg, string caption)
        {
            LogHelper.WriteInfoLog(typeof(TzxMessageBox), caption + ":" + msg);
            return MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}

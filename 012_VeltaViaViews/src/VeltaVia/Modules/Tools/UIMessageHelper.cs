/*
 * Shows modal alert dialogs owned by the current window and turns the user's choice into a bool or
 * an int code. Most entry points first pass the text through ReplaceRoomTerms, which swaps table
 * wording for room wording in certain software versions. ShowChoice, ShowChoiceByType and
 * ShowRepeatConnectionMessage show text unchanged. ShowToolTip uses a separate view owned by
 * CurrentShowWindow rather than CurrentWindow.
 */
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FunctionViews;
namespace VeltaVia.Modules.Tools
{
    internal class UIMessageHelper
    {
        private static bool isShowingMessage;
        public static bool ShowConfirm(string content, string title = "系统提示")
        {
            content = ReplaceRoomTerms(content);
            MessageAlert messageAlert = new MessageAlert(1, "系统提示", content)
            {
                Owner = PublicVariables.CurrentWindow
            };
            messageAlert.ShowDialog();
            // ShowConfirm and ShowQuestion build the same dialog with first argument 1 and report
            // whether the yes button closed it.
            return messageAlert.YesBtnSelected;
        }
        public static void ShowMessage(string content, string title = "系统提示")
        {
            content = ReplaceRoomTerms(content);
            MessageAlert messageAlert = new MessageAlert(0, "系统提示", content)
            {
                Owner = PublicVariables.CurrentWindow
            };
            messageAlert.ShowDialog();
        }
        public static void ShowRepeatConnectionMessage()
        {
            MessageAlert messageAlert = new MessageAlert(0, "系统提示", "随行数据库重复连接")
            {
                Owner = PublicVariables.CurrentWindow
            };
            messageAlert.ShowDialog();
        }
        public static void ShowMessageIfNotEmpty(string content, string title = "系统提示")
        {
            // Null or empty content shows nothing and leaves isShowingMessage untouched.
            if (!string.IsNullOrEmpty(content))
            {
                // Marks that this helper's dialog is open; the flag is cleared once the dialog
                // returns.
                isShowingMessage = true;
                content = ReplaceRoomTerms(content);
                MessageAlert messageAlert = new MessageAlert(0, "系统提示", content)
                {
                    Owner = PublicVariables.CurrentWindow
                };
                messageAlert.ShowDialog();
                isShowingMessage = false;
            }
        }
        public static bool ShowQuestion(string content, string title = "系统提示")
        {
            content = ReplaceRoomTerms(content);
            MessageAlert messageAlert = new MessageAlert(1, "系统提示", content)
            {
                Owner = PublicVariables.CurrentWindow
            };
            messageAlert.ShowDialog();
            return messageAlert.YesBtnSelected;
        }
        public static int ShowChoice(string content, string title = "系统提示")
        {
            int result = 0;
            MessageAlert messageAlert = new MessageAlert(1, "系统提示", content)
            {
                Owner = PublicVariables.CurrentWindow
            };
            messageAlert.ShowDialog();
            // Yes maps to 0; otherwise RedirtClosed decides between 1 when false and 2 when true,
            // so callers get three outcomes from one dialog.
            if (messageAlert.YesBtnSelected)
            {
                result = 0;
            }
            else if (!messageAlert.RedirtClosed)
            {
                result = 1;
            }
            else
            {
                result = 2;
            }
            return result;
        }
        private static string ReplaceRoomTerms(string text)
        {
            string result = text;
            // Only the three listed versions get room wording; every other version returns the
            // text as given.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.VipSoftVersionList:
                case GarviTro.VersionManager.SoftVersionType.FrontDeskSoftVersionList:
                case GarviTro.VersionManager.SoftVersionType.ClubHouseSoftVersionList:
                    // These are plain substring replacements, so a term inside a longer phrase
                    // changes too: for example 开台失败 becomes 开房失败.
                    result = result.Replace("台位", "房间");
                    result = result.Replace("桌台", "房间");
                    result = result.Replace("台号", "房号");
                    result = result.Replace("开台", "开房");
                    result = result.Replace("销台", "退房");
                    result = result.Replace("台费", "房费");
                    result = result.Replace("销台", "退房");
                    break;
            }
            return result;
        }
        public static int ShowChoiceByType(string content, int eType, string title = "系统提示")
        {
            int result = 0;
            // The code mapping matches ShowChoice, but here the caller picks the dialog's first
            // constructor argument instead of the fixed 1.
            MessageAlert messageAlert = new MessageAlert(eType, "系统提示", content)
            {
                Owner = PublicVariables.CurrentWindow
            };
            messageAlert.ShowDialog();
            if (messageAlert.YesBtnSelected)
            {
                result = 0;
            }
            else if (!messageAlert.RedirtClosed)
            {
                result = 1;
            }
            else
            {
                result = 2;
            }
            return result;
        }
        public static void ShowToolTip(string ToolTipStr)
        {
            TooTipView tooTipView = new TooTipView(ToolTipStr)
            {
                Owner = PublicVariables.CurrentShowWindow
            };
            tooTipView.ShowDialog();
        }
    }
}

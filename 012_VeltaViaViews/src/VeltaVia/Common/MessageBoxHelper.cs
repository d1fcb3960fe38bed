using System.Windows;
using FenteTia.MessageBoxs;

namespace VeltaVia
{
    /// <summary>
    /// 提示框：程序各处的提示、警告、错误和询问都经此显示，由 FenteTia 的 ZenrarenMessageBox 弹出。
    /// 询问类返回 true 表示用户按了确定或是；其余返回 true 表示已确认。
    /// </summary>
    public class MessageBoxHelper
    {
        /// <summary>以实例方式调用的提示（按文本键显示）</summary>
        public static KeyedMessageBox Instance { get; } = new KeyedMessageBox();

        public static bool Show(string message)
        {
            return ZenrarenMessageBox.Show(message);
        }

        public static bool Show(string message, string caption)
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool Show(string message, string caption, MessageBoxButton button)
        {
            return ZenrarenMessageBox.Show(message, caption, button);
        }

        public static bool Alert(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool AlertTzx(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool BigTipWarning(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool Confirm(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ConfirmPsDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ConfirmToInformation(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ConfirmTzx(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool CreateInfoMsgBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool CreateQuestionMsgBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool DialogResult(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool DiaLogResultShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool DisPlayMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool DisplayWarningMessages(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool Error(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool error(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ErrorBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ErrorMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ErrorMessageAjust(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool Exclaim(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ExecuteWithHarvey(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ExecuteWithYesNo(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool GetDefaultInstance(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool GetStringByKey(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool GetUiMessageByBaseUiMessageDataId(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool GetUiMessageByUiMessageBaseDataKey(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool INFO(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool Info(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool InfoMessageAjust(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool Information(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MessageBoxShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MessageBoxShowError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool MessageBoxShowSuccess(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MessageBoxShowSure(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool MessageBoxShowYesNo(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool MessageBoxWarning(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool MessageBoxYesOrNo(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool MessageNotifyShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MessageShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MessageTipDialogWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MessageToBoxTishi(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool Msg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MsgBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MsgboxError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool MsgboxInformation(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool MsgboxQuestion(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool mShowError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool mShowQuestion(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool MyShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool NoticeMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool OK(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool OpenMsgBoxWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool OpenWarningDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool PopDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool PopShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool Promote(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool PromptBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool promptMessageInfo(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool PromptUser(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool Question(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool SetMainMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowAffirmMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowAlarmMessageEx(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowAlert(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowAndAutoHide(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowAsk(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowAskDialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowAskingDialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowAskOkMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowAsync(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowBoolDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowChoice(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowConfirm(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool showConfirm(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowConfirmDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowConfirmDialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowConfirmMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowConfirmMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowConfirmMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowConfirmMsgDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowConfirmWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowDefault(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowDeleteAsk(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool showDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowDialogAnimation(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowDialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowDialogMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowDialogResult(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowDialogYesOrNo(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowErr(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowErrMsgBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowErrorDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowErrorDialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowErrorMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowErrorMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowErrorTip(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowException(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool showHintDlg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowHintMessageOK(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowHintWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowHRMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowInfo(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowInfoMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowInfoMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowInformation(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool showInformationMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowInformationMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowInformationMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowInformationOk(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowLoseMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMesage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool showMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageBoxConfirm(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowMessageBoxDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageBoxError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool showMessageBoxForMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageBoxInfo(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageBoxQuestion(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowMessageBoxView(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageBoxWarning(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowMessageBoxWarring(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageBoxWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageBoxWindowDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageConfirm(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowMessageDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageDialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageOK(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageTooltip(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMsgTipFail(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowMsgWarning(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowMyMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowNotice(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowNotificationDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowOkMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowOKMsgBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowOnlyError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowOptionMsgBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowPrompt(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowPromptDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowPromptMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowPromptMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowPromptWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowPsDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowQueryMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowQuesstion(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowQuestion(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool showQuestionDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowQuestionDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowQuestionMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowQuestionMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowQuestionTip(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowSelectMsgBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowSingleMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowSingleWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowSucceedMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowSuccess(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowSuccessDialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowSuccessMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowSuccessPrompt(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowSureCancelDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowTableWarning(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowTimerDialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTip(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTipAutoColseAcrossDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTipMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTipMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTipMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTips(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTipsWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTipWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowTishi(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool showTzxMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool showTzxMessageBoxYesNo(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowWaringMsgBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowWarning(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowWarningDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowWarningMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool showWarningMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowWarningMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowWarningMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowWarnning(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowYesNo(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowYesNoAndTipMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowYesNoAndTips(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowYesOrNoMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowYewuWarningMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowYseOrNoMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool Success(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool SureOrCancle(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool Threeselect(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool Time_Show(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool Tip(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool TipInfo(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool TipMessageShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool TopAlertMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool TzxConfirm(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool TzxInformation(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool TzxMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool TzxMsgBoxShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool TzxWarningInformation(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool Warning(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool WARNING(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool xxErrorDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool xxQuestionDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool xxWarningDialog(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowHintNoCancle(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool PMag(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool PopInformationWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowAskMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowPopWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowHint(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMsgBoxError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowMsgBoxInformation(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowShortTipsWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowWarningBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ZenrarenMessageBoxWaringOk(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool information(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMsgWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessageUpdate(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowAndPrompt(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool WarnShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool AlertMessge(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ConfirmBoxQuestion(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool MessageBoxShowInfo(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool LoadingFormatBusyHide(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        /// <summary>YesNo 为询问，按“是”返回 true</summary>
        public static bool ShowMessageBoxWindowDialog(string message, WindowType windowType)
        {
            if (windowType == WindowType.YesNo)
            {
                return ZenrarenMessageBox.ShowQuestion(message);
            }
            return ZenrarenMessageBox.Show(message);
        }

        public enum WindowType
        {
            OK,
            YesNo
        }

        public static bool ShowWarnMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ShowWarn(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool ZenrarenInfoWindow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowErrorMsg(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowMessagerError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool ShowInfoMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool Confirmation(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        /// <summary>Ask 为询问，按“是”返回 true；Warning 为警告</summary>
        public static bool Show(string message, PXMessageType messageType)
        {
            if (messageType == PXMessageType.Ask)
            {
                return ZenrarenMessageBox.ShowQuestion(message);
            }
            return ZenrarenMessageBox.ShowWarning(message);
        }

        public enum PXMessageType
        {
            Warning,
            Ask
        }

        /// <summary>无参数时显示默认的成功提示</summary>
        public static bool ShowSuccessDialogBox()
        {
            return ZenrarenMessageBox.Show("操作成功");
        }

        public static bool WindowWarn(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool WindowQuestion(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool KMsgxQuery(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowWarning(message, caption);
        }

        public static bool KMsgxError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        public static bool YMsgbox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool Show(string message, MessageBoxButton button)
        {
            return ZenrarenMessageBox.Show(message, "", button);
        }

        /// <summary>Ask 为询问，按“是”返回 true</summary>
        public static bool ShowDialogResult(string message, PXMessageType messageType)
        {
            return Show(message, messageType);
        }

        public static bool ShowGrowl(string token, string message)
        {
            return ZenrarenMessageBox.Show(message);
        }

        public static bool ShowNoticeNoCloseWindow(string message, MsgButtons buttons)
        {
            return ZenrarenMessageBox.Show(message);
        }

        /// <summary>提示框，按钮由 button 定；返回所按的按钮</summary>
        public static MessageBoxResult ShowTipMessageBox(string message, MessageBoxButton button)
        {
            if (button == MessageBoxButton.OK)
            {
                ZenrarenMessageBox.Show(message);
                return MessageBoxResult.OK;
            }
            return ZenrarenMessageBox.Show(message, "", button) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }

        public static bool Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return ZenrarenMessageBox.Show(message, caption, button);
        }

        /// <summary>按类型提示；QUESTION 为询问，按“是”返回 true</summary>
        public static bool ShowMessage(string message, MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.QUESTION:
                    return ZenrarenMessageBox.ShowQuestion(message);
                case MessageType.FAIL:
                    return ZenrarenMessageBox.ShowError(message);
                case MessageType.Warning:
                case MessageType.Warming:
                case MessageType.warning:
                    return ZenrarenMessageBox.ShowWarning(message);
                default:
                    return ZenrarenMessageBox.Show(message);
            }
        }

        public static bool ShowMessage(string message, string caption, MessageType messageType)
        {
            return ShowMessage(message, messageType);
        }

        /// <summary>Ask 为询问，按“是”返回 true；Error 为错误提示</summary>
        public static bool ShowPromptDialog(string message, PromptInfoType promptInfoType)
        {
            if (promptInfoType == PromptInfoType.Ask)
            {
                return ZenrarenMessageBox.ShowQuestion(message);
            }
            return ZenrarenMessageBox.ShowError(message);
        }

        public static bool Alert(string message, AlertType alertType)
        {
            return ZenrarenMessageBox.Show(message);
        }

        public static bool Show(string message, MsgType msgType)
        {
            return ZenrarenMessageBox.ShowWarning(message);
        }

        public enum MsgType
        {
            Warn,
            Hint
        }

        public static bool ShowMsgAlert(string message)
        {
            return ZenrarenMessageBox.ShowWarning(message);
        }

        public static bool ShowHRMsg(string message, MsgType msgType)
        {
            if (msgType == MsgType.Hint)
            {
                return ZenrarenMessageBox.Show(message);
            }
            return ZenrarenMessageBox.ShowWarning(message);
        }

        public static bool ShowMessagesWithFallingGif(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool ShowMessboxError(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        /// <summary>下一个提示框的所有者窗口</summary>
        public static Window Owner { get; set; }

        public static bool PromptDialog(string message, Window owner = null)
        {
            return ZenrarenMessageBox.Show(message);
        }

        public static bool WarningPromptDialog(string message, Window owner)
        {
            return ZenrarenMessageBox.ShowWarning(message);
        }

        /// <summary>询问，按“是”返回 true</summary>
        public static bool QUES(string message, Window owner)
        {
            return ZenrarenMessageBox.ShowQuestion(message);
        }

        public static bool ShowWaitWindow(string message)
        {
            return ZenrarenMessageBox.Show(message);
        }

        public static bool NewMessageBoxShow(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        /// <summary>询问，按“是”返回 true</summary>
        public static bool DialogBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        /// <summary>先设置提示文字再显示：TipInfo(x => x.Message = "...").ShowMessageBox(Constants.WARNING)</summary>
        public static TipInfoBox TipInfo(System.Action<TipInfoBox> setup)
        {
            TipInfoBox box = new TipInfoBox();
            setup?.Invoke(box);
            return box;
        }

        public static bool MyShow(string message, string caption, MessageType messageType)
        {
            return ShowMessage(message, messageType);
        }

        /// <summary>询问：按“是”返回 0，其余返回 1</summary>
        public static int ShowQuestion(string message, int kind, string caption)
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption) ? 0 : 1;
        }

        public static bool ShowDialogYesOrNo(string message, string caption, Size size)
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        public static bool ShowDialog(string message, string caption, Size size)
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        /// <summary>
        /// 以设置方式组装的提示
        /// </summary>
        public class TipInfoBox
        {
            public string Message { get; set; }

            /// <summary>kind 为 Constants.WARNING 时为警告；按钮为 OKCancel/YesNo 时为询问，按确定返回 true</summary>
            public bool ShowMessageBox(string kind, MessageBoxButton button = MessageBoxButton.OK)
            {
                if (button != MessageBoxButton.OK)
                {
                    return ZenrarenMessageBox.Show(Message, "", button);
                }
                if (kind == Constants.WARNING)
                {
                    return ZenrarenMessageBox.ShowWarning(Message);
                }
                return ZenrarenMessageBox.Show(Message);
            }
        }

        /// <summary>提示；第二个参数为真时提示框自行关闭，这里同样显示提示</summary>
        public static bool ShowInfo(string message, bool autoClose)
        {
            return ZenrarenMessageBox.Show(message);
        }

        public static bool PrompMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool DeBugMessageBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowError(message, caption);
        }

        /// <summary>询问，按“是”返回 true</summary>
        public static bool DeBugMessageQuestionBox(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        /// <summary>按整数文本编号取提示（编号文本不解码）</summary>
        public static UiMessage GetUiMessageByBaseUiMessageDataId(int id)
        {
            return new UiMessage { Text = StringTable.Get(id) };
        }

        /// <summary>按所有类中的键名取提示，文本为键名本身</summary>
        public static UiMessage GetUiMessageByUiMessageBaseDataKey(System.Type owner, string key)
        {
            return new UiMessage { Text = key };
        }

        /// <summary>
        /// 取到的提示：ShowMessage 以询问框显示，按“是”返回 true
        /// </summary>
        public class UiMessage
        {
            public string Text { get; set; }

            public bool ShowMessage()
            {
                return ZenrarenMessageBox.ShowQuestion(Text);
            }
        }

        public static bool PopInfoMessage(string message, string caption = "")
        {
            return ZenrarenMessageBox.Show(message, caption);
        }

        public static bool OkOrNO(string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        /// <summary>询问框：按“是/确定”返回 Yes（或 OK），否则返回 No</summary>
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult, int option)
        {
            if (ZenrarenMessageBox.Show(message, caption, button))
            {
                return button == MessageBoxButton.OK || button == MessageBoxButton.OKCancel ? MessageBoxResult.OK : MessageBoxResult.Yes;
            }
            return button == MessageBoxButton.OKCancel ? MessageBoxResult.Cancel : MessageBoxResult.No;
        }

        public class KeyedMessageBox
        {
            public bool Show(string message, string caption, int option)
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool Info(string message, string caption = "")
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool Show(string message, string caption = "")
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool ShowConfirm(string message, string caption = "")
            {
                return ZenrarenMessageBox.ShowQuestion(message, caption);
            }

            public bool ShowInfo(string message, string caption = "")
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool ShowInformationMsg(string message, string caption = "")
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool ShowMessage(string message, string caption = "")
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool ShowMessageBox(string message, string caption = "")
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool ShowNotice(string message, string caption = "")
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool ShowOKCanelMessage(string message, string caption = "")
            {
                return ZenrarenMessageBox.ShowQuestion(message, caption);
            }

            public bool ShowQuestion(string message, string caption = "")
            {
                return ZenrarenMessageBox.ShowQuestion(message, caption);
            }

            public bool ShowWarning(string message, string caption = "")
            {
                return ZenrarenMessageBox.ShowWarning(message, caption);
            }

            public bool ShowWarningMessage(string message, string caption = "")
            {
                return ZenrarenMessageBox.ShowWarning(message, caption);
            }

            public bool VipShow(string message, string caption = "")
            {
                return ZenrarenMessageBox.Show(message, caption);
            }

            public bool WaringMessageBox(string message, string caption = "")
            {
                return ZenrarenMessageBox.ShowWarning(message, caption);
            }

            public bool Warning(string message, string caption = "")
            {
                return ZenrarenMessageBox.ShowWarning(message, caption);
            }
        }
    }

    /// <summary>
    /// 按所按按钮判断是否确认
    /// </summary>
    public static class ConfirmAction
    {
        public enum ButtonListFalg
        {
            isYesNo,
            isOkCancel
        }

        /// <summary>是/否框按“是”、确定/取消框按“确定”时为 true</summary>
        public static bool isConfirmed(MessageBoxResult result, ButtonListFalg buttons)
        {
            return buttons == ButtonListFalg.isYesNo ? result == MessageBoxResult.Yes : result == MessageBoxResult.OK;
        }
    }

    /// <summary>
    /// 以字符串扩展方式调用的提示框
    /// </summary>
    public static class MessageBoxExtensions
    {
        public static void TipTextBox(this string message, string caption = "")
        {
            ZenrarenMessageBox.Show(message, caption);
        }

        /// <summary>按“确定”返回 true</summary>
        public static bool MyConfirmMessageBox(this string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }

        /// <summary>按“取消”返回 false</summary>
        public static bool AskCancel(this string message, string caption = "")
        {
            return ZenrarenMessageBox.ShowQuestion(message, caption);
        }
    }

    /// <summary>
    /// 提示框（Text、Title 后 Show）
    /// </summary>
    public class AutoClosingMessageBox
    {
        public string Text { get; set; }

        public string Title { get; set; }

        public void Show()
        {
            ZenrarenMessageBox.Show(Text, Title);
        }
    }

    /// <summary>
    /// 状态提示
    /// </summary>
    public class StatusWindow
    {
        public void TransitStatus(string message, int seconds)
        {
            ZenrarenMessageBox.Show(message);
        }
    }

    /// <summary>提示的类型</summary>
    public enum MessageType
    {
        Warning,
        Warming,
        warning,
        Success,
        HINT,
        prompt,
        QUESTION,
        FAIL
    }

    public enum PromptInfoType
    {
        Ask,
        Error
    }

    public enum AlertType
    {
        Infomation
    }

    public enum MsgButtons
    {
        OK
    }

    public static class GrowlInfoBar
    {
        public const string DefaultTokenName = "DefaultTokenName";
    }
}

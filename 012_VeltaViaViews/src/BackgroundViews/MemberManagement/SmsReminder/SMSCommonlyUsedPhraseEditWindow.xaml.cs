/*
 * Edits an existing SMS common phrase or creates a new one, chosen by whether
 * m_currentSMSCommonlyUsedPhrase is set before the window loads. On load, the window fills the
 * type combo with four fixed entries and copies any existing record into the fields. It then binds
 * the parameter list and attaches the length counter. Double-clicking a parameter appends its code
 * to the content. Save either writes back only the changed fields or builds a new record, logs the
 * operation under the current user and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder {
    /// <summary>
    /// SMSCommonlyUsedPhraseEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SMSCommonlyUsedPhraseEditWindow : WindowBase {
        /// <summary>
        /// 当前编辑的实体
        /// </summary>
        public mem_sms_common_text m_currentSMSCommonlyUsedPhrase = null;

        public SMSCommonlyUsedPhraseEditWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// The combo must be filled before BuildSmsCYValue runs, because setting SelectedIndex on
        /// an empty combo would not select the stored type.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            ReBuildSMSCommonTitleTypeCbx();

            // A non-null record means edit mode, and focus goes to the content; otherwise a new
            // phrase is being created, and focus goes to the title.
            if (m_currentSMSCommonlyUsedPhrase != null) {
                this.Title = "短信常用语 —— 【编辑】";
                zenrarenTextBoxExSMSContent.Focus();
                //赋值
                BuildSmsCYValue();
            } else {
                this.Title = "短信常用语 —— 【新建】";
                zenrarenTextBoxExSMSTitle.Focus();
                // New phrases default to the first type, so an untouched combo saves as i_type 1.
                cbxSMSTitleType.SelectedIndex = 0;
            }
            BuildSMSParameter();
            // The handler is attached only after the content has been assigned, so loading an
            // existing text does not update the length label; it changes on the user's later
            // edits.
            zenrarenTextBoxExSMSContent.TextChanged += zenrarenTextBoxEx_TextChanged;
        }

        /// <summary>
        /// 重新加载短信标题类型的内容
        /// </summary>
        private void ReBuildSMSCommonTitleTypeCbx() {
            try {
                // The item order defines the stored type: the item index plus one is written to
                // i_type, so reordering these lines changes what saved values mean.
                cbxSMSTitleType.Items.Add("营销");
                cbxSMSTitleType.Items.Add("祝福");
                cbxSMSTitleType.Items.Add("客情");
                cbxSMSTitleType.Items.Add("其他");
            } catch (Exception ex) {
                string filename = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "异常，下拉框添加失败，其异常文字信息：" + filename, ex);
            }
        }

        /// <summary>
        /// 赋值短信标题类型的内容
        /// </summary>
        private void BuildSmsCYValue() {
            try {
                // Guards direct calls; Window_Loaded only calls this when a record is present.
                if (m_currentSMSCommonlyUsedPhrase == null) {
                    return;
                }
                this.zenrarenTextBoxExSMSTitle.Text = m_currentSMSCommonlyUsedPhrase.v_title;
                this.zenrarenTextBoxExSMSContent.Text = m_currentSMSCommonlyUsedPhrase.v_content;
                // i_type is stored 1-based while the combo index is 0-based, so type 1 maps to the
                // first item ("营销") and type 4 to the fourth; Save adds the 1 back.
                this.cbxSMSTitleType.SelectedIndex = (int)m_currentSMSCommonlyUsedPhrase.i_type-1;
            } catch (Exception ex) {
                string filename = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "异常，赋值短信常用语标题类型失败，其异常文字信息：" + filename, ex);
            }

        }

        /// <summary>
        /// 重新加载短信参数列表
        /// </summary>
        private void BuildSMSParameter() {
            // Each mem_sms_parameter shown here supplies a v_code that double-clicking inserts
            // into the content.
            List<mem_sms_parameter> list = SmsGroupSendManager.Instance.getAllSmsCsModelList();
            this.listViewSMSParameter.ItemsSource = list;
        }

        private void listViewSMSParameter_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // Does nothing unless a row is actually selected when the double-click arrives.
            if (listViewSMSParameter.SelectedItems != null && listViewSMSParameter.SelectedItems.Count > 0 && listViewSMSParameter.SelectedItems != null) {
                mem_sms_parameter model = (mem_sms_parameter)listViewSMSParameter.SelectedItem;
                zenrarenTextBoxExSMSContent.Focus();
                // The code is appended to the end of the text, not at the caret, e.g. "Dear " plus
                // the code gives "Dear " followed by that code.
                zenrarenTextBoxExSMSContent.Text = zenrarenTextBoxExSMSContent.Text + model.v_code;
            }
        }

        #region 事件
        void zenrarenTextBoxEx_TextChanged(object sender, TextChangedEventArgs e) {
            if (zenrarenTextBoxExSMSContent.InputValue != null) {
                // The count is the length of InputValue, and the label is left unchanged while
                // InputValue is null.
                labelSendCardWordNumber.Content = (string.Format("字长：{0}", zenrarenTextBoxExSMSContent.InputValue.Length));
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e) {
            // In edit mode, each field is compared and only differing ones are copied into the
            // record. If nothing differs, no update or log entry is written, and the window just
            // closes.
            if (m_currentSMSCommonlyUsedPhrase != null) {
                bool isUpdate = false;
                if (zenrarenTextBoxExSMSTitle.InputValue != m_currentSMSCommonlyUsedPhrase.v_title) {
                    isUpdate = true;
                    m_currentSMSCommonlyUsedPhrase.v_title = zenrarenTextBoxExSMSTitle.InputValue;
                }
                if (zenrarenTextBoxExSMSContent.InputValue != m_currentSMSCommonlyUsedPhrase.v_content) {
                    isUpdate = true;
                    m_currentSMSCommonlyUsedPhrase.v_content = zenrarenTextBoxExSMSContent.InputValue;
                }
                // The comparison is made in 0-based terms, e.g. index 2 against i_type 3 counts as
                // unchanged.
                if (cbxSMSTitleType.SelectedIndex != m_currentSMSCommonlyUsedPhrase.i_type - 1) {
                    isUpdate = true;
                    m_currentSMSCommonlyUsedPhrase.i_type = cbxSMSTitleType.SelectedIndex + 1;
                }
                if (isUpdate) {
                    SmsGroupSendManager.Instance.smsCydyUpdate(m_currentSMSCommonlyUsedPhrase);
                    var filename = string.Format("员工【{0}】【{1}】修改短信常用语：标题：【{2}】，内容：【{3}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_currentSMSCommonlyUsedPhrase.v_title, m_currentSMSCommonlyUsedPhrase.v_content);
                    SystemLogger.InsertLoggerToSystem("[修改短信常用语]", filename, 0);
                }
            } else {
                // In create mode, the new record is stamped with the current user's name and pk
                // and the local time before being added.
                mem_sms_common_text model = new mem_sms_common_text();
                model.v_title = zenrarenTextBoxExSMSTitle.InputValue;
                model.v_content = zenrarenTextBoxExSMSContent.InputValue;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                // For example, choosing "祝福" (index 1) stores i_type 2.
                model.i_type = cbxSMSTitleType.SelectedIndex + 1;
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                model.t_create_time = DateTime.Now;
                SmsGroupSendManager.Instance.smsCydyAdd(model);
                var filename = string.Format("员工【{0}】【{1}】新增短信常用语：标题：【{2}】，内容：【{3}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_title, model.v_content);
                SystemLogger.InsertLoggerToSystem("[修改短信常用语]", filename, 0);
            }
            // Reached in both branches, so the window closes after any save without setting a
            // dialog result.
            this.Close();
        }
        #endregion
    }
}

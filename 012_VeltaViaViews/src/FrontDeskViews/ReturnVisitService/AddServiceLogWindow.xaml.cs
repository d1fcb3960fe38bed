/*
 * A window that records a service given to a member and can schedule a next return visit. A
 * non-null recordModel switches both load and save into edit mode; otherwise a new record is built
 * from memModel and the current operator. The checkbox drives two things: the saved i_log_type (1
 * when checked, 0 otherwise) and whether the return-visit date picker is shown. Save first runs
 * DataIsVerify. On any validation or save failure the window stays open, and it closes only after
 * a successful add or update.
 */
namespace VeltaVia.Views.FrontDeskViews.ReturnVisitService
{
    using System;
    using System.Windows;
    using FenteTia.Template;
    using GarviTro;
    using GarviTro.BLL.ReturnVisitServiceManager;
    using VeltaVia.Modules.StaticVariables;

    /// <summary>
    /// AddServiceLogWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddServiceLogWindow : WindowBase
    {
        /// <summary>
        /// When non-null, the window edits this record in place instead of creating one. Load and
        /// save both test it to pick the mode.
        /// </summary>
        public mem_server_record_log recordModel;
        /// <summary>
        /// 会员信息（会员）
        /// </summary>
        public mem_data memModel;

        public AddServiceLogWindow()
        {
            this.recordModel = null;
            this.memModel = null;

            this.InitializeComponent();
        }

        #region  事件

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs before any model is touched, so a rejected form changes nothing and
            // the window stays open.
            if (!this.DataIsVerify())
            {
                return;
            }
            if (this.recordModel != null)
            {
                this.recordModel.t_server_time = this.dtpServiceDate.SelectedDateTime;
                // IsChecked is a nullable bool; comparing with true maps both unchecked and
                // indeterminate to 0.
                this.recordModel.i_log_type = this.cbCheckEnable.IsChecked == true ? 1 : 0;
                // The picker value is stored even when the box is unchecked. Validation only
                // demands a date when it is checked.
                this.recordModel.t_last_server_time = this.dtpReturnVisitDate.SelectedDateTime;
                this.recordModel.v_server_item = this.textBoxNursingProject.Text;
                this.recordModel.v_mark = this.textBoxRemarks.Text;
                this.recordModel.v_server_feel = this.textBoxNursingFeeling.Text;
                bool isYes = ReturnVisitServiceLog.Instance.UpdateReturnVisitService(this.recordModel);
                if (isYes)
                {
                    MessageBoxHelper.ShowDialog("修改成功！", "提示");
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowDialog("修改失败！", "提示");
                }
            }
            else
            {
                // Add mode: every field is filled from the form, memModel and the current user,
                // and the read flag starts at 0.
                mem_server_record_log model = new mem_server_record_log();
                model.i_log_type = this.cbCheckEnable.IsChecked == true ? 1 : 0;
                model.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                model.i_read_flag = 0;
                model.t_last_server_time = this.dtpReturnVisitDate.SelectedDateTime;
                model.t_server_time = this.dtpServiceDate.SelectedDateTime;
                // memModel is dereferenced without a check, so the caller must set it whenever
                // recordModel is null.
                model.v_hy_name = this.memModel.v_name;
                model.v_hy_no = this.memModel.v_no;
                model.v_hy_type_name = this.memModel.v_hy_lx_name;
                model.v_hy_type_no = this.memModel.v_hy_lx_no;
                model.v_mark = this.textBoxRemarks.Text;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                model.v_server_feel = this.textBoxNursingFeeling.Text;
                model.v_server_item = this.textBoxNursingProject.Text;
                model.v_telephone = this.memModel.v_telephone;

                bool isYes = ReturnVisitServiceLog.Instance.AddReturnVisitService(model);
                // Closing only on success keeps the entered data available if the add fails.
                if (isYes)
                {
                    MessageBoxHelper.ShowDialog("添加成功！", "提示");
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowDialog("添加失败！", "提示");
                }
            }
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        /// <returns></returns>
        private bool DataIsVerify()
        {
            // Checks run in form order, and the first failure shows its message and stops; a
            // missing service date is reported before anything else.
            if (this.dtpServiceDate.SelectedDateTime == null)
            {
                MessageBoxHelper.ShowDialog("请选择服务日期", "提示");
                return false;
            }
            // The return-visit date is required only when a next visit is being scheduled.
            if (this.cbCheckEnable.IsChecked == true)
            {
                if (this.dtpReturnVisitDate.SelectedDateTime == null)
                {
                    MessageBoxHelper.ShowDialog("请选择回访日期", "提示");
                    return false;
                }
            }
            // IsNullOrEmpty lets whitespace through, so a service item of only spaces passes.
            if (string.IsNullOrEmpty(this.textBoxNursingProject.Text))
            {
                MessageBoxHelper.ShowDialog("请填写服务项目", "提示");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinLoadedInfo(object sender, RoutedEventArgs e)
        {
            // Edit mode copies the stored values into the form.
            if (this.recordModel != null)
            {
                this.dtpServiceDate.SelectedDateTime = this.recordModel.t_server_time;
                // Only a log type of exactly 1 ticks the box; 0 or any other value leaves it
                // unchecked.
                this.cbCheckEnable.IsChecked = this.recordModel.i_log_type == 1 ? true : false;
                if (this.cbCheckEnable.IsChecked == true)
                {
                    this.dtpReturnVisitDate.SelectedDateTime = this.recordModel.t_last_server_time;
                }
                else
                {
                    // With no scheduled visit the picker is hidden and keeps its default value,
                    // which save will still write back.
                    this.dtpReturnVisitDate.Visibility = Visibility.Collapsed;
                }

                this.textBoxNursingProject.Text = this.recordModel.v_server_item;
                this.textBoxRemarks.Text = this.recordModel.v_mark;
                this.textBoxNursingFeeling.Text = this.recordModel.v_server_feel;
            }
            else
            {
                // New record defaults: service today, next visit scheduled, and the visit date at
                // the same time one day later.
                this.dtpServiceDate.SelectedDateTime = System.DateTime.Now;
                this.cbCheckEnable.IsChecked = true;
                this.dtpReturnVisitDate.SelectedDateTime = System.DateTime.Now.AddDays(1);
            }
        }

        /// <summary>
        /// 下次回访被选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbCheckEnable_Checked(object sender, RoutedEventArgs e)
        {
            // Showing the picker again reveals whatever date it last held.
            this.dtpReturnVisitDate.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 下次回访取消选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbCheckEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hiding does not clear the date, so a later re-check shows the previous value.
            this.dtpReturnVisitDate.Visibility = Visibility.Collapsed;
        }
    }
}

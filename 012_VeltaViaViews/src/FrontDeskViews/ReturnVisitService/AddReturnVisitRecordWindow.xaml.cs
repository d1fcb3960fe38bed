/*
 * A window that either adds a new return-visit record for a member or edits an existing one. The
 * caller sets the public fields after constructing it and before it loads. IsFollowUpReminder
 * picks the mode. In edit mode the save handler writes the content and date back into recordModel.
 * In add mode it builds a new record from memModel and the current operator. The load handler
 * fills the date picker and text box from recordModel, or defaults the date to one day ahead.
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
    /// AddReturnVisitRecordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddReturnVisitRecordWindow : WindowBase
    {
        /// <summary>
        /// 会员信息（会员）
        /// </summary>
        public mem_data memModel;

        /// <summary>
        /// Existing record to edit. Save writes to it without a null check whenever
        /// IsFollowUpReminder is true, so it must be set in that mode.
        /// </summary>
        public mem_server_record_log recordModel;
        /// <summary>
        /// True selects update of recordModel on save; false creates a new record from memModel.
        /// </summary>
        public bool IsFollowUpReminder;

        /// <summary>
        /// Fields start empty so the caller can fill them after construction and before the window
        /// loads.
        /// </summary>
        public AddReturnVisitRecordWindow()
        {
            this.memModel = null;
            this.recordModel = null;
            this.IsFollowUpReminder = false;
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
            bool isYes = false;
            if (this.IsFollowUpReminder)
            {
                this.recordModel.v_server_item = this.textBoxReturnVisitContent.Text;
                this.recordModel.t_last_server_time = this.dtpReturnVisit.SelectedDateTime;
                // Only the visit content and the next-visit time are overwritten; all other fields
                // of the loaded record are saved as they were.
                isYes = ReturnVisitServiceLog.Instance.UpdateReturnVisitService(this.recordModel);
            }
            else
            {
                mem_server_record_log model = new mem_server_record_log();
                // Type 1 matches the checked "next return visit" state used by
                // AddServiceLogWindow, so records made here count as scheduled visits.
                model.i_log_type = 1;
                model.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                // New records always start with read flag 0.
                model.i_read_flag = 0;
                model.t_last_server_time = this.dtpReturnVisit.SelectedDateTime;
                // memModel is dereferenced here, so it must be set whenever IsFollowUpReminder is
                // false.
                model.v_hy_name = this.memModel.v_name;
                model.v_hy_no = this.memModel.v_no;
                model.v_hy_type_name = this.memModel.v_hy_lx_name;
                model.v_hy_type_no = this.memModel.v_hy_lx_no;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                model.v_server_item = this.textBoxReturnVisitContent.Text;
                model.v_telephone = this.memModel.v_telephone;

                isYes = ReturnVisitServiceLog.Instance.AddReturnVisitService(model);
            }

            // The window closes only on success, so a failed save leaves the user's input in place
            // for another try.
            if (isYes)
            {
                MessageBoxHelper.ShowDialog("保存成功！", "提示");
                this.Close();
            }
            else
            {
                MessageBoxHelper.ShowDialog("保存失败！", "提示");
            }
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
            // Both conditions must hold; follow-up mode with a null record falls through to the
            // default date instead.
            if (this.IsFollowUpReminder && this.recordModel != null)
            {
                this.dtpReturnVisit.SelectedDateTime = this.recordModel.t_last_server_time;
                this.textBoxReturnVisitContent.Text = this.recordModel.v_server_item;
            }
            else
            {
                // Defaults the next visit to the same clock time one day later.
                this.dtpReturnVisit.SelectedDateTime = System.DateTime.Now.AddDays(1);
            }
        }
    }
}

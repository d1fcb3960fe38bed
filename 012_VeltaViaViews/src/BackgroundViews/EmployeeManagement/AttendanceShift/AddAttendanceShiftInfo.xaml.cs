/*
 * A WPF dialog that both adds and edits one attendance shift record. It runs in add mode while
 * AttendanceShiftModel is null; a caller switches it to edit mode by setting that field after
 * construction and before the window loads, because the constructor resets it to null. On load,
 * the combo boxes are filled and all shifts are fetched from AttendanceShiftManager; in edit mode
 * the controls are then filled from the record. The save click checks the name and the work times,
 * and then Comm either builds a new record or writes into the existing one, saves it, logs on
 * success and closes. The selected index of the conversion-type combo decides which extra panels
 * show and which control supplies i_change_shifts_day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift
{
    /// <summary>
    /// AddAttendanceShiftInfo.xaml 的交互逻辑
    /// </summary>
    public partial class AddAttendanceShiftInfo : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 修改的对象
        /// </summary>
        public GarviTro.base_attendance_shift AttendanceShiftModel;

        /// <summary>
        /// 是否操作成功
        /// </summary>
        bool IsPower = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AddAttendanceShiftInfo()
        {
            InitializeComponent();

            // A freshly built window starts in add mode until the caller assigns a record.
            this.AttendanceShiftModel = null;
            this.IsPower = false;
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        private void ZenrarenWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region 控件加载

                // Each item's position is the stored code: Comm saves SelectedIndex as
                // i_term_validity, and edit mode selects by that index. So 0 is the first entry
                // and 6 the last, and reordering these lines changes what saved values mean.
                this.cmbTermValidity.Items.Add("一天");
                this.cmbTermValidity.Items.Add("一周");
                this.cmbTermValidity.Items.Add("半个月");
                this.cmbTermValidity.Items.Add("一个月");
                this.cmbTermValidity.Items.Add("二个月");
                this.cmbTermValidity.Items.Add("三个月");
                this.cmbTermValidity.Items.Add("六个月");
                this.cmbTermValidity.SelectedIndex = 0;
                // Positions 0–3 here are the i_change_shifts_type codes. The switches in Comm and
                // cmbConversionType_SelectionChanged branch on this index, so the order must stay
                // in step with them.
                this.cmbConversionType.Items.Add("只能由非倒班排班");
                this.cmbConversionType.Items.Add("只能变换成绑定的倒班方式");
                this.cmbConversionType.Items.Add("只能变换成倒班组任意班次");
                this.cmbConversionType.Items.Add("可以变换成倒班组内任意倒班方式");
                this.cmbConversionType.SelectedIndex = 0;
                // The list starts with Sunday, so Sunday is index 0 and Saturday index 6. That
                // index is saved as i_change_shifts_day for conversion type 2.
                this.cmbWeekType.Items.Add("周日");
                this.cmbWeekType.Items.Add("周一");
                this.cmbWeekType.Items.Add("周二");
                this.cmbWeekType.Items.Add("周三");
                this.cmbWeekType.Items.Add("周四");
                this.cmbWeekType.Items.Add("周五");
                this.cmbWeekType.Items.Add("周六");
                this.cmbWeekType.SelectedIndex = 0;

                // The loop runs for i = 0 to 28 and adds the boxed integers 1 to 29. Because edit
                // mode selects through SelectedValue, a stored month day outside 1–29 matches no
                // item.
                for (int i = 0; i < 29; i++)
                {
                    this.cmbMonthDay.Items.Add(i + 1);
                }
                this.cmbMonthDay.SelectedIndex = 0;

                // The conversion-target combo is bound to every shift. Index 0 is selected only
                // when the list is non-empty, so an empty list leaves nothing selected.
                List<GarviTro.base_attendance_shift> listr = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllCouponsModelList();
                this.cmbTransformationRelations.ItemsSource = listr;
                if (listr != null && listr.Count > 0)
                {
                    this.cmbTransformationRelations.SelectedIndex = 0;
                }

                #endregion

                if (this.AttendanceShiftModel == null)//添加
                {
                    // Today's date is formatted with a fixed clock time and parsed back, so a new
                    // shift defaults to 08:30–17:30 on the current date.
                    this.dtpStartWorkTime.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 08:30"));
                    this.dtpAfterWorkTime.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 17:30"));
                }
                else//修改
                {
                    this.txtFrequencyName.Text = this.AttendanceShiftModel.v_name;
                    // Stored codes go straight into SelectedIndex. For example, i_term_validity 3
                    // selects the fourth validity entry, and i_change_shifts_type 2 selects the
                    // third conversion type. These nullable fields are read through .Value, so if
                    // one is empty the catch below logs the exception and the controls not yet
                    // filled keep their defaults.
                    this.cmbTermValidity.SelectedIndex = this.AttendanceShiftModel.i_term_validity.Value;
                    this.CheckBoxsCrossDay.IsChecked = this.AttendanceShiftModel.i_cross_day == 1 ? true : false;
                    this.CheckBoxsAdvance.IsChecked = this.AttendanceShiftModel.i_attendance_advance == 1 ? true : false;
                    this.CheckBoxsAcreditcard.IsChecked = this.AttendanceShiftModel.i_attendance_acreditcard == 1 ? true : false;
                    this.CheckBoxsAutomaticAfterwork.IsChecked = this.AttendanceShiftModel.i_automatic_afterwork == 1 ? true : false;
                    this.dtpStartWorkTime.SelectedDateTime = this.AttendanceShiftModel.t_start_work_time.Value;
                    this.dtpAfterWorkTime.SelectedDateTime = this.AttendanceShiftModel.t_after_work_time.Value;
                    this.cmbConversionType.SelectedIndex = this.AttendanceShiftModel.i_change_shifts_type.Value;
                    // The meaning of i_change_shifts_day depends on the type. Type 1 is a day
                    // count shown as text, type 2 a weekday index, and type 3 a month-day value.
                    // Type 0 fills none of these controls.
                    switch (this.AttendanceShiftModel.i_change_shifts_type)
                    {
                        case 1:
                            this.txtDay.Text = this.AttendanceShiftModel.i_change_shifts_day.ToString();
                            break;
                        case 2:
                            this.cmbWeekType.SelectedIndex = (int)this.AttendanceShiftModel.i_change_shifts_day;
                            break;
                        case 3:
                            this.cmbMonthDay.SelectedValue = this.AttendanceShiftModel.i_change_shifts_day;
                            break;
                    }
                    if (listr != null && listr.Count > 0)
                    {
                        // The shift being edited is removed so it cannot be chosen as its own
                        // conversion target. Setting ItemsSource to null first makes the combo
                        // re-read the changed list. Index 0 is selected as a fallback before the
                        // stored target pk is applied through SelectedValue.
                        GarviTro.base_attendance_shift model = listr.FirstOrDefault(m => { return m.pk == this.AttendanceShiftModel.pk; });
                        listr.Remove(model);
                        this.cmbTransformationRelations.ItemsSource = null;
                        this.cmbTransformationRelations.ItemsSource = listr;
                        if (listr.Count > 0)
                        {
                            this.cmbTransformationRelations.SelectedIndex = 0;
                        }
                        this.cmbTransformationRelations.SelectedValue = this.AttendanceShiftModel.i_change_shifts_pk;
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one. The window stays
                // open with whatever was filled before the failure.
                string strError = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "添加修改考勤班次信息错误：" + strError, ex);
            }
        }

        /// <summary>
        /// 添加修改
        /// </summary>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The name is trimmed for this emptiness check and for the duplicate checks below, but
            // Comm saves the untrimmed text.
            if (string.IsNullOrEmpty(this.txtFrequencyName.Text.Trim()))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入考勤班次名称！", "提示");
                return;
            }

            // Only TimeOfDay is compared, so the dates held by the pickers play no part. Example:
            // 22:00 to 06:00 with cross-day unticked is rejected, and so are equal start and end
            // times. 22:00 to 06:00 with cross-day ticked passes.
            if (this.CheckBoxsCrossDay.IsChecked == false && this.dtpAfterWorkTime.SelectedDateTime.TimeOfDay <= this.dtpStartWorkTime.SelectedDateTime.TimeOfDay)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("上班时间大于下班时间，时间设置错误，如果此班次跨天，请选择跨天！", "提示");
                return;
            }
            // Whenever the end is later than the start, the cross-day box is cleared even if the
            // user ticked it. For example, 08:30–17:30 always saves i_cross_day as 0, so the flag
            // survives only when the end is at or before the start.
            if (this.dtpAfterWorkTime.SelectedDateTime.TimeOfDay > this.dtpStartWorkTime.SelectedDateTime.TimeOfDay)
            {
                this.CheckBoxsCrossDay.IsChecked = false;
            }

            // A fresh list is fetched for the name check, and names are compared with exact string
            // equality. In edit mode the record's own entry is removed first, so keeping an
            // unchanged name is not reported as a duplicate.
            List<GarviTro.base_attendance_shift> listr = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllCouponsModelList();
            if (this.AttendanceShiftModel == null)
            {
                var model = listr.FirstOrDefault(m => { return m.v_name == this.txtFrequencyName.Text.Trim(); });
                if (model != null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前考勤名称已存在，请更换考勤班次名称！", "提示");
                    return;
                }
            }
            else
            {
                var model = listr.FirstOrDefault(m => { return m.pk == this.AttendanceShiftModel.pk; });
                listr.Remove(model);
                var models = listr.FirstOrDefault(m => { return m.v_name == this.txtFrequencyName.Text.Trim(); });
                if (models != null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前考勤名称已存在，请更换考勤班次名称！", "提示");
                    return;
                }
            }
            // Reached only after the name, time and duplicate checks have all passed.
            this.Comm();
        }

        /// <summary>
        /// 提交
        /// </summary>
        private void Comm()
        {
            if (this.AttendanceShiftModel == null)
            {
                // Add mode builds a new record from the controls and stamps it with the current
                // time and the logged-in user from PublicVariables.
                GarviTro.base_attendance_shift model = new GarviTro.base_attendance_shift();
                model.v_name = this.txtFrequencyName.Text;
                model.t_start_work_time = this.dtpStartWorkTime.SelectedDateTime;
                model.t_after_work_time = this.dtpAfterWorkTime.SelectedDateTime;
                model.i_term_validity = this.cmbTermValidity.SelectedIndex;
                model.i_cross_day = this.CheckBoxsCrossDay.IsChecked == true ? 1 : 0;
                model.i_automatic_afterwork = this.CheckBoxsAutomaticAfterwork.IsChecked == true ? 1 : 0;
                model.i_attendance_advance = this.CheckBoxsAdvance.IsChecked == true ? 1 : 0;
                model.i_attendance_acreditcard = this.CheckBoxsAcreditcard.IsChecked == true ? 1 : 0;
                model.t_create_time = DateTime.Now;
                model.i_operate_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                model.v_operate_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                // The target pk is read from the combo first. Type 0 then sets both the day and
                // the target pk to 0, so a non-converting shift stores no conversion data.
                model.i_change_shifts_pk = GarviTro.Common.DataExtensions.ConvertObjectToInt(this.cmbTransformationRelations.SelectedValue);
                model.i_change_shifts_type = this.cmbConversionType.SelectedIndex;
                switch (this.cmbConversionType.SelectedIndex)
                {
                    case 0:
                        model.i_change_shifts_day = 0;
                        model.i_change_shifts_pk = 0;
                        break;
                    case 1:
                        // For type 1, the day count comes from the free-text box, so it is
                        // converted from whatever the user typed.
                        model.i_change_shifts_day = GarviTro.Common.DataExtensions.ConvertStringToInt(this.txtDay.Text);
                        break;
                    case 2:
                        model.i_change_shifts_day = this.cmbWeekType.SelectedIndex;
                        break;
                    case 3:
                        model.i_change_shifts_day = GarviTro.Common.DataExtensions.ConvertObjectToInt(this.cmbMonthDay.SelectedValue);
                        break;
                }
                // If the add fails, the failure message is shown and the window stays open, so the
                // user can change the input and save again.
                this.IsPower = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.AddAttendanceShift(model);
                if (this.IsPower == true)
                {
                    string content = string.Format("操作人：{0}（{1}）添加了 考勤班次 信息：名称：{2}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, model.v_name);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("其他", content,0);

                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("考勤班次信息添加成功！", "提示");
                    this.Close();
                }
                else
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("考勤班次信息添加失败！", "提示");
                }
            }
            else
            {
                // Edit mode changes the object held in AttendanceShiftModel in place, before the
                // update result is known. The fields therefore stay changed even when the update
                // reports failure.
                this.AttendanceShiftModel.v_name = this.txtFrequencyName.Text;
                this.AttendanceShiftModel.t_start_work_time = this.dtpStartWorkTime.SelectedDateTime;
                this.AttendanceShiftModel.t_after_work_time = this.dtpAfterWorkTime.SelectedDateTime;
                this.AttendanceShiftModel.i_term_validity = this.cmbTermValidity.SelectedIndex;
                this.AttendanceShiftModel.i_cross_day = this.CheckBoxsCrossDay.IsChecked == true ? 1 : 0;
                this.AttendanceShiftModel.i_automatic_afterwork = this.CheckBoxsAutomaticAfterwork.IsChecked == true ? 1 : 0;
                this.AttendanceShiftModel.i_attendance_advance = this.CheckBoxsAdvance.IsChecked == true ? 1 : 0;
                this.AttendanceShiftModel.i_attendance_acreditcard = this.CheckBoxsAcreditcard.IsChecked == true ? 1 : 0;
                this.AttendanceShiftModel.t_create_time = DateTime.Now;
                this.AttendanceShiftModel.i_operate_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                this.AttendanceShiftModel.v_operate_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                this.AttendanceShiftModel.i_change_shifts_pk = GarviTro.Common.DataExtensions.ConvertObjectToInt(this.cmbTransformationRelations.SelectedValue);
                this.AttendanceShiftModel.i_change_shifts_type = this.cmbConversionType.SelectedIndex;
                // The day source follows the same index mapping as the add branch and the panel
                // switch below.
                switch (this.cmbConversionType.SelectedIndex)
                {
                    case 1:
                        this.AttendanceShiftModel.i_change_shifts_day = GarviTro.Common.DataExtensions.ConvertStringToInt(this.txtDay.Text);
                        this.AttendanceShiftModel.t_create_time = DateTime.Now;
                        break;
                    case 2:
                        this.AttendanceShiftModel.i_change_shifts_day = this.cmbWeekType.SelectedIndex;
                        this.AttendanceShiftModel.t_create_time = DateTime.Now;
                        break;
                    case 3:
                        this.AttendanceShiftModel.i_change_shifts_day = GarviTro.Common.DataExtensions.ConvertObjectToInt(this.cmbMonthDay.SelectedValue);
                        this.AttendanceShiftModel.t_create_time = DateTime.Now;
                        break;
                }
                // After the update, every user assignment linked to this shift's pk gets the
                // possibly new name copied into v_attendance_name. This step runs before IsPower
                // is checked.
                this.IsPower = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.UpdateAttendanceShift(this.AttendanceShiftModel);
                var models = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList(this.AttendanceShiftModel.pk);
                if (models != null && models.Count > 0)
                {
                    foreach (var item in models)
                    {
                        item.v_attendance_name = this.AttendanceShiftModel.v_name;
                        GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.UpdateAttendanceShiftUser(item);
                    }
                }
                // Only a successful update writes the system log entry and closes the window.
                // Otherwise the dialog stays open.
                if (this.IsPower == true)
                {
                    string content = string.Format("操作人：{0}（{1}）编辑了 考勤班次 信息：名称：{2}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, this.AttendanceShiftModel.v_name);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("其他", content,0);

                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("考勤班次信息编辑成功！", "提示");
                    this.Close();
                }
                else
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("考勤课别信息编辑失败！", "提示");
                }
            }
        }

        /// <summary>
        /// 班次转换
        /// </summary>
        private void cmbConversionType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Each case sets all four panels, so nothing shown for an earlier type stays visible.
            // Type 0 hides everything, and types 1–3 show the conversion-target panel plus, in
            // turn, the day count, weekday or month-day panel. An index of -1 matches no case and
            // leaves the panels as they were.
            switch (this.cmbConversionType.SelectedIndex)
            {
                case 0:
                    this.wpDays.Visibility = Visibility.Collapsed;
                    this.wpWeekType.Visibility = Visibility.Collapsed;
                    this.wpMonthDay.Visibility = Visibility.Collapsed;
                    this.wpTransformationRelations.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    this.wpDays.Visibility = Visibility.Visible;
                    this.wpTransformationRelations.Visibility = Visibility.Visible;
                    this.wpWeekType.Visibility = Visibility.Collapsed;
                    this.wpMonthDay.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    this.wpDays.Visibility = Visibility.Collapsed;
                    this.wpWeekType.Visibility = Visibility.Visible;
                    this.wpTransformationRelations.Visibility = Visibility.Visible;
                    this.wpMonthDay.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    this.wpDays.Visibility = Visibility.Collapsed;
                    this.wpWeekType.Visibility = Visibility.Collapsed;
                    this.wpMonthDay.Visibility = Visibility.Visible;
                    this.wpTransformationRelations.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}

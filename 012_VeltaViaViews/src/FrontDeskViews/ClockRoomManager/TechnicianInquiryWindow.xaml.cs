/*
 * Looks up a technician by the text in the search box and fills a set of labels with that person's
 * details, clock status, attendance shift, current service item, room, hand tag, service duration
 * and a time value. Each search first blanks every label through ResetAllControls, so a failed or
 * partial lookup never leaves the previous technician's values showing. The lookups run as a
 * chain: the staff record, then the attendance shift by the staff pk, then the service item by the
 * staff's prestore item key, and each later step runs only when the earlier record was found. When
 * the window loads with EmpStaffModel set, that staff number is placed in the search box and the
 * same search runs at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// 技师查询
    /// </summary>
    public partial class TechnicianInquiryWindow : WindowBase
    {
        /// <summary>
        /// 需要查询的录入信息
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;

        /// <summary>
        /// 技师查询构造函数
        /// </summary>
        public TechnicianInquiryWindow()
        {
            InitializeComponent(); 
        }

        #region - - - - - - 委托 - - - - - -

        /// <summary>
        /// 搜索框内容已修改
        /// </summary>
        private void SearchBox_TextChanged(object sender, SearchEventArgs e)
        {
            // Clearing comes before the empty check, so an empty search also wipes the previous
            // result.
            ResetAllControls();
            var searchStr = this.zenrarenTextBoxExSearch.Text.Trim();
            // The text is trimmed first, so a box holding only spaces counts as empty and shows
            // the prompt without logging or querying.
            if (string.IsNullOrEmpty(searchStr))
            {
                MessageBoxHelper.Show("搜索内容不为空", "提示");
                return;
            }

            // Only non-empty searches are logged, and the entry is written before the lookup, so
            // searches that find nothing are logged too.
            string logContent = string.Format(@"{0}-{1} 点击了搜索，搜素内容【{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, searchStr);
            SystemLogger.InsertLoggerToSystem("搜索", logContent, 0);

            //根据搜索条件查询该员工
            emp_staff_info staffModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(searchStr);
            // When no staff record matches, every label stays blank and no message is shown.
            if (staffModel != null)
            {
                this.labName.Content = staffModel.v_name;      //姓名
                this.labNo.Content = staffModel.v_no;           //编号
                this.labTel.Content = staffModel.v_mobile_telephone;       //电话
                //上钟状态
                if (staffModel.i_status.HasValue)
                {
                    // Codes 2 and 3 both show the same text; any other code leaves the status
                    // label blank, as ResetAllControls set it.
                    switch (staffModel.i_status.Value)
                    {
                        case 0:
                            this.labStatus.Content = "空钟";
                            break;
                        case 1:
                            this.labStatus.Content = "闲钟";
                            break;
                        case 2:
                            this.labStatus.Content = "点钟";
                            break;
                        case 3:
                            this.labStatus.Content = "点钟";
                            break;
                    }
                }

                //上班考勤状态
                var model = AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(staffModel.pk);
                // With no attendance shift for this staff pk, the attendance label stays blank.
                if (model != null)
                {
                    this.labAttendance.Content = model.v_attendance_name;
                }

                //获取技师所属服务
                if (staffModel.v_prestore_item_key != null)
                {
                    // The key is checked only for null, so an empty key is still passed to the
                    // lookup.
                    var serverModel = BillsManager.Instance.GetPrestoreItemModel(staffModel.v_prestore_item_key);
                    if (serverModel != null)
                    {
                        this.labServerType.Content = serverModel.v_item_type_name;         //服务类型
                        this.labServerName.Content = serverModel.v_item_name;              //服务项目
                        //房间
                        if (!string.IsNullOrEmpty(serverModel.v_room_name) && !string.IsNullOrEmpty(serverModel.v_room_no))
                        {
                            this.labRoomName.Content = serverModel.v_room_no + " ( " + serverModel.v_room_name + " )";
                        }
                        else if (string.IsNullOrEmpty(serverModel.v_room_name) && !string.IsNullOrEmpty(serverModel.v_room_no))
                        {
                            this.labRoomName.Content = serverModel.v_room_no;
                        }
                        else if (!string.IsNullOrEmpty(serverModel.v_room_name) && string.IsNullOrEmpty(serverModel.v_room_no))
                        {
                            this.labRoomName.Content = serverModel.v_room_name;
                        }
                        //手牌
                        if (!string.IsNullOrEmpty(serverModel.v_sp_name) && !string.IsNullOrEmpty(serverModel.v_sp_no))
                        {
                            this.labHandName.Content = serverModel.v_sp_no + " ( " + serverModel.v_sp_name + " )";
                        }
                        else if (string.IsNullOrEmpty(serverModel.v_sp_name) && !string.IsNullOrEmpty(serverModel.v_sp_no))
                        {
                            this.labHandName.Content = serverModel.v_sp_no;
                        }
                        else if (!string.IsNullOrEmpty(serverModel.v_sp_name) && string.IsNullOrEmpty(serverModel.v_sp_no))
                        {
                            this.labHandName.Content = serverModel.v_sp_name;
                        }
                        // The duration is shown as the raw value with no unit or formatting.
                        this.labServerTime.Content = serverModel.i_service_duration;         //外出时长

                        //加钟时间
                        if (staffModel.t_alone_time.HasValue)
                        {
                            // The escaped colons are literal separators, giving output such as
                            // 14:05:09.
                            this.labUpClockTime.Content = staffModel.t_alone_time.Value.ToString(@"HH\:mm\:ss");
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 重置控件
        /// </summary>
        private void ResetAllControls()
        {
            // Every label that SearchBox_TextChanged fills is emptied here; any label added to the
            // search must also be reset here, or it would keep the previous technician's value.
            this.labName.Content = "";       //姓名
            this.labNo.Content = "";         //编号
            this.labTel.Content = "";        //电话
            this.labStatus.Content = "";     //上钟状态
            this.labAttendance.Content = ""; //上班状态
            this.labRoomName.Content = "";   //所在房间
            this.labServerType.Content = ""; //服务类型
            this.labServerName.Content = ""; //服务项目
            this.labHandName.Content = "";   //手牌
            this.labUpClockTime.Content = "";//加钟时间
            this.labServerTime.Content = ""; //外出时长
        }

        #region - - - - - - 事件 - - - - - -

        /// <summary>
        /// 窗体初始化完成时触发
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.zenrarenTextBoxExSearch.GetFocus();

            // EmpStaffModel must be assigned before the window loads, and its StaffModel is read
            // without a null check.
            if (EmpStaffModel != null)
            {
                this.zenrarenTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
                // Null sender and arguments are accepted because the handler uses neither of them.
                this.SearchBox_TextChanged(null, null);
            }
        }

        #endregion
    }
}

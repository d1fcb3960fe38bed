/*
 * A window that creates a run of room records from a start and end number. The constructor hides a
 * version-specific panel. On load, the window fills the room type and area lists, closing itself
 * if either is empty, and resets the inputs to defaults. The ti_Click handler checks the inputs
 * with CheckControls and builds a zero-padded number format from the start number. It skips
 * numbers that match a filter, stops at the first number that already exists, and saves each room
 * locally and through the web service. m_IsRefresh and m_roomType let the opener read the outcome
 * and preselect a room type.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.VersionManager;
using QuaviNex.Common;
using GarviTro.Common;
using QuaviNex.Log;
using VeltaVia.Modules.LogManager;
using System.Windows.Controls;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    public partial class RoomInfoBatchAdd : FenteTia.Template.WindowBase
    {
        #region properies
        private List<base_room_type> _roomTypeLists;
        /// <summary>
        /// The setter raises the change notice so the bound room type combo refreshes, since
        /// DataContext is this window.
        /// </summary>
        public List<base_room_type> RoomTypeLists
        {
            get { return _roomTypeLists; }
            set { _roomTypeLists = value; this.OnPropertyChanged("RoomTypeLists"); }
        }

        List<base_room_area> _roomAreaLists;
        /// <summary>
        /// Bound the same way as RoomTypeLists and filled once on load.
        /// </summary>
        public List<base_room_area> RoomAreaLists
        {
            get { return _roomAreaLists; }
            set { _roomAreaLists = value; this.OnPropertyChanged("RoomAreaLists"); }
        }

        /// <summary>
        /// Public flag read after the window is used: ti_Click sets it after each saved room and
        /// again when a batch reaches the success message.
        /// </summary>
        public bool m_IsRefresh;

        /// <summary>
        /// Optional room type to preselect; it must be set before the window loads to affect the
        /// combo and the timing rule text.
        /// </summary>
        public base_room_type m_roomType;
        #endregion

        #region member

        /// <summary>
        /// Collects every room saved in this window; entries are only ever added.
        /// </summary>
        List<base_room_Info> roomInfoList;

        #endregion

        #region construction
        public RoomInfoBatchAdd()
        {
            m_IsRefresh = false;
            roomInfoList = new List<base_room_Info>();
            this.InitializeComponent();
            // DataContext must point at this window before loading so the RoomTypeLists and
            // RoomAreaLists bindings resolve.
            this.DataContext = this;
            // Runs after InitializeComponent because it changes WrapPanelSdtx, which exists only
            // once the XAML is built.
            InitializeAccessRight();
        }
        #endregion


        #region Function
        void RoomInfoBatchAdd_Loaded(object sender, RoutedEventArgs e)
        {
            // Data goes first so the combos have items before the inputs are reset.
            InitializeDatas();
            InitializeControls();
        }
        /// <summary>
        /// Resets the inputs to defaults: name prefix "房", 2 people, room money 0, minimum-charge
        /// money 8. Exceptions are logged and not rethrown.
        /// </summary>
        void InitializeControls()
        {
            try
            {
                this.txtNoPrefix.Text = "";
                this.txtNamePrefix.Text = "房";
                this.txtStartNo.Text = "";
                this.txtEndNo.Text = "";
                this.txtPeopleNumber.Text = "2";
                this.txtRoomMoney.Text = "0";
                this.txtFiltrationNumber.Text = "";
                this.cbUseMinCharge.IsChecked = false;
                this.cbDisable.IsChecked = false;
                this.cbDiscount.IsChecked = false;
                this.cbUseClearStatus.IsChecked = false;
                this.txtMinChargeTime.Text = "0";
                this.txtMinChargeMoney.Text = "8";
                this.txtClearTime.Text = "0";
                if (m_roomType != null)
                {
                    this.txtTimeRule.Text = m_roomType.v_mr_jfgz_name;
                }
            }
            catch (Exception ex)
            {
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomInfoBatchAdd), "程序出错" + error, ex);
            }
        }
        /// <summary>
        /// Loads room types, then areas. If either comes back null or empty, it shows a message,
        /// closes the window and returns, so areas are not loaded when there are no types.
        /// </summary>
        void InitializeDatas()
        {
            try
            {
                this.RoomTypeLists = RoomInfoManager.Instance.GetRoomTypeModelList();
                if (this.RoomTypeLists != null && this.RoomTypeLists.Count > 0)
                {
                    // Index 0 is selected first so the combo has a selection, then replaced by
                    // m_roomType's pk when one was given.
                    this.cmbRoomType.SelectedIndex = 0;
                    if (m_roomType != null)
                    {
                        this.cmbRoomType.SelectedValue = m_roomType.pk;
                    }
                }
                else
                {
                    MessageBoxHelper.ShowMessage("没有可选择的房态", "提示");
                    this.Close();
                    return;
                }
                this.RoomAreaLists = RoomInfoManager.Instance.GetRoomAreaModelList();
                if (this.RoomAreaLists != null && this.RoomAreaLists.Count > 0)
                {
                    this.cmbRoomArea.SelectedIndex = 0;
                }
                else
                {
                    MessageBoxHelper.ShowMessage("没有可选择的房区", "提示");
                    this.Close();
                    return;
                }
            }
            catch (Exception ex)
            {
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomInfoBatchAdd), "初始化数据时出错：" + error, ex);
            }
        }

        void ti_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckControls())
            {
                return;
            }
            string prefex = this.txtNamePrefix.Text.Trim();
            string noprefex = this.txtNoPrefix.Text.Trim();
            int startno = ToolsFunction.stringToInt(this.txtStartNo.Text.Trim());
            int endno = ToolsFunction.stringToInt(this.txtEndNo.Text.Trim());
            // The end must be strictly greater than the start, so a one-room range such as 101 to
            // 101 is refused here.
            if (endno <= startno)
            {
                MessageBoxHelper.ShowMessage("结束编号必须大于开始编号", "提示");
                return;
            }
            base_room_Info newModel = null;
            string roomNo = null;
            string format = null;
            // Builds one zero per character of the start text, so the start's width sets the
            // minimum padding. For example, "001" gives "000" and the pattern "{0:000}", turning 1
            // into "001" and 12 into "012", while 1000 stays "1000". format starts null, and
            // appending "0" to null yields "0".
            for (int i = 0; i < this.txtStartNo.Text.Trim().Length; i++)
            {
                format += "0";
            }

            // With number prefix "A" and start "01", the pattern is "{0}{1:00}", producing "A01"
            // through "A10" for the range 1 to 10.
            if (noprefex.Length > 0)
            {
                format = "{0}{1:" + format + "}";
            }
            else
            {
                format = "{0:" + format + "}";
            }

            // Filter pieces come from splitting on commas and are used untrimmed, so a space after
            // a comma becomes part of the next piece.
            string[] filtrations = null;
            string fNumber = this.txtFiltrationNumber.Text.Trim();
            if (!string.IsNullOrEmpty(fNumber))
            {
                filtrations = fNumber.Split(',');
            }

            // The range includes both ends.
            for (int i = startno; i <= endno; i++)
            {
                newModel = new base_room_Info();
                if (noprefex.Length > 0)
                {
                    roomNo = string.Format(format, (object)noprefex, i);
                }
                else
                {
                    roomNo = string.Format(format, i);
                }
                // A number is skipped when the full room number, prefix included, contains any
                // piece. For example, filter "4" skips 104, 114 and 140 through 149.
                if (filtrations != null && filtrations.Length > 0)
                {
                    bool isWillFilter = false;
                    foreach (var filtration in filtrations)
                    {
                        if (roomNo.Contains(filtration))
                        {
                            isWillFilter = true;
                            break;
                        }
                    }
                    if (isWillFilter)
                    {
                        continue;
                    }
                }
                // Checked one number at a time. On the first existing number, the method returns;
                // rooms saved earlier in this batch stay saved, and no success message or system
                // log is written.
                if (RoomInfoManager.Instance.isExistCzzlByNo(roomNo))
                {
                    MessageBoxHelper.ShowMessage(string.Format("房间编号[{0}]记录已经存在！请检查后再次操作！", roomNo), "提示");
                    return;
                }
                newModel.t_create_time = DateTime.Now;
                // The display name is the name prefix plus the room number, for example "房" +
                // "101" gives "房101".
                newModel.v_name = string.Format("{0}{1}", prefex, roomNo);
                newModel.v_no = roomNo;
                newModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                newModel.i_number_people = ToolsFunction.stringToInt(this.txtPeopleNumber.Text.Trim());
                newModel.f_mr_kt_room_money = Convert.ToDecimal(this.txtRoomMoney.InputValue);
                newModel.f_mfj_money = this.textboxMfjMoney.InputValue;
                newModel.f_kt_room_money = 0;
                // The sort order is derived from the room number string.
                newModel.i_pxxh = newModel.v_no.ConvertStringToInt();
                // The type and area keys come from the combos' SelectedValue, which the XAML binds
                // to the records' keys.
                newModel.i_czlx_pk = Convert.ToInt32(this.cmbRoomType.SelectedValue.ToString());
                newModel.i_czqy_pk = Convert.ToInt32(this.cmbRoomArea.SelectedValue.ToString());
                newModel.i_disable = this.cbDisable.IsChecked.GetValueOrDefault() ? 1 : 0;
                newModel.i_kt_fjf_discount = this.cbDiscount.IsChecked.GetValueOrDefault() ? 1 : 0;
                newModel.i_zc_ftsdts = this.cbUseSdtx.IsChecked.GetValueOrDefault() ? 1 : 0;
                // The default timing rule is copied from the chosen room type when that type is
                // found; otherwise those two fields stay unset.
                base_room_type selectedRoomType = RoomInfoManager.Instance.GetRoomTypeModel(newModel.i_czlx_pk.Value);
                if (selectedRoomType != null)
                {
                    newModel.i_mr_jfgz_pk = selectedRoomType.i_mr_jfgz_pk;
                    newModel.v_mr_jfgz_name = selectedRoomType.v_mr_jfgz_name;
                }
                newModel.i_op_type = 0;
                newModel.i_op_status = 0;
                newModel.i_temp = 0;
                newModel.i_delete = 0;
                newModel.i_ztsc = 0;
                newModel.i_ztjf = 0;
                newModel.f_cwf_cz_money = 0;
                newModel.f_cwf_people_money = 0;
                newModel.f_dd_money = 0;
                newModel.f_guest_room_money = 0;
                newModel.f_fwf_money = 0;
                newModel.f_room_money = 0;
                newModel.f_sp_money = 0;
                newModel.i_qingsao = this.cbUseClearStatus.IsChecked.GetValueOrDefault() ? 1 : 0;
                newModel.i_qingsao_time = (int)this.txtClearTime.InputValue;
                newModel.i_jfjz = this.cbCashDown.IsChecked.GetValueOrDefault() ? 1 : 0;
                // Inverted mapping: a checked minimum-charge box stores 0 and an unchecked one
                // stores 1.
                newModel.i_zdxf = this.cbUseMinCharge.IsChecked.GetValueOrDefault() ? 0 : 1;
                newModel.f_zdxf_money = this.txtMinChargeMoney.InputValue;
                newModel.i_status = 0;
                // The local save comes first, then the web service is told the new room number,
                // then the room is recorded in roomInfoList.
                RoomInfoManager.Instance.AddRoomInfo(newModel);
                WebServiceManager.Instance.AddRoomInfo(newModel.v_no);
                roomInfoList.Add(newModel);
                this.m_IsRefresh = true;
            }

            MessageBoxHelper.ShowMessage("批量添加成功", "提示");
            // Type and area are read from the last model built; every room in the batch uses the
            // same combo values. Because endno exceeds startno, the loop runs at least once, so
            // newModel is set.
            string xml = string.Format("操作员{0}({1})批量添加房间，房间类型：{2}，房间区域：{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
            newModel.i_czlx_pk, newModel.i_czqy_pk);
            SystemLogger.InsertLoggerToSystem("基础资料", xml, 0);
            this.m_IsRefresh = true;

        }
        //检查文本框
        private bool CheckControls()
        {
            // Start and end must be non-empty. After that, the first character of the number
            // prefix, or of the start number when there is no prefix, is read as a digit and must
            // not be 0.
            if (this.txtStartNo.Text.Trim().Length == 0)
            {
                MessageBoxHelper.ShowMessage("开始编号不能为空", "提示");
                return false;
            }
            if (this.txtEndNo.Text.Trim().Length == 0)
            {
                MessageBoxHelper.ShowMessage("结束编号不能为空", "提示");
                return false;
            }
            if (this.txtNoPrefix.Text.Trim().Length == 0)
            {
                if (int.Parse(this.txtStartNo.Text.Substring(0, 1)) == 0)
                {
                    MessageBoxHelper.ShowMessage("编号第一位不能以0开头", "提示");
                    return false;
                }
            }
            else
            {
                if (int.Parse(this.txtNoPrefix.Text.Substring(0, 1)) == 0)
                {
                    MessageBoxHelper.ShowMessage("前缀的第一位不能是“0”开头，请检查！", "提示");
                    return false;
                }
                // The room type, area and people-count checks sit inside this branch, so they run
                // only when a number prefix is given.
                if (this.cmbRoomType.Items.Count == 0)
                {
                    MessageBoxHelper.ShowMessage("没有可选择的房态", "提示");
                    return false;
                }
                if (this.cmbRoomArea.Items.Count == 0)
                {
                    MessageBoxHelper.ShowMessage("没有可选择的房区", "提示");
                    return false;
                }

                if (txtPeopleNumber.InputValue <= 0)
                {
                    MessageBoxHelper.ShowMessage("标准人数必须大于0！", "提示");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 根据界面上的输入，校正ROOMINFO的值。
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <returns></returns>
        private base_room_Info ModifyTheInputsToModels(base_room_Info roomInfo)
        {
            // Copies the current inputs onto the given room and returns the same instance,
            // stamping a new create time.
            roomInfo.i_number_people = Convert.ToInt32(this.txtPeopleNumber.InputValue);
            roomInfo.i_czlx_pk = Convert.ToInt32(this.cmbRoomType.SelectedValue);
            // As in ti_Click, the timing rule comes from the chosen room type when it is found.
            base_room_type selectedRoomType = RoomInfoManager.Instance.GetRoomTypeModel(roomInfo.i_czlx_pk.Value);
            if (selectedRoomType != null)
            {
                roomInfo.i_jfgz_pk = selectedRoomType.i_mr_jfgz_pk;
                roomInfo.v_mr_jfgz_name = selectedRoomType.v_mr_jfgz_name;
            }
            roomInfo.i_czqy_pk = Convert.ToInt32(this.cmbRoomArea.SelectedValue);
            roomInfo.i_zdxf = this.cbUseMinCharge.IsChecked.GetValueOrDefault() ? 0 : 1;
            roomInfo.i_disable = this.cbDisable.IsChecked.GetValueOrDefault() ? 1 : 0;
            roomInfo.i_kt_fjf_discount = this.cbDiscount.IsChecked.GetValueOrDefault() ? 1 : 0;
            roomInfo.i_qingsao = this.cbUseClearStatus.IsChecked.GetValueOrDefault() ? 1 : 0;
            // The minimum-charge free minutes are taken from txtMinChargeTime.
            roomInfo.i_zdxf_free_min = Convert.ToInt32(this.txtMinChargeTime.InputValue);
            roomInfo.f_zdxf_money = Convert.ToDecimal(this.txtMinChargeMoney.InputValue);
            roomInfo.i_qingsao_time = Convert.ToInt32(this.txtClearTime.InputValue.ToString());
            roomInfo.t_create_time = DateTime.Now;
            return roomInfo;
        }
        private void cbUseMinCharge_Click(object sender, RoutedEventArgs e)
        {
            // The minimum-charge inputs are visible only while the box is checked; Collapsed also
            // frees their layout space.
            if (cbUseMinCharge.IsChecked.GetValueOrDefault())
            {
                wrapMinCharge.Visibility = Visibility.Visible;
            }
            else
            {
                wrapMinCharge.Visibility = Visibility.Collapsed;
            }
        }
        private void cbUseClearStatus_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as cbUseMinCharge_Click, applied to the cleaning-status inputs.
            if (cbUseClearStatus.IsChecked.GetValueOrDefault())
            {
                wrapClearStatus.Visibility = Visibility.Visible;
            }
            else
            {
                wrapClearStatus.Visibility = Visibility.Collapsed;
            }
        }
        private void cmbRoomType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the timing rule text in step with the chosen type; the text is left unchanged
            // if no type is found for the key.
            int selectedFangtai = Convert.ToInt32(cmbRoomType.SelectedValue.ToString());
            base_room_type selectedRoomType = RoomInfoManager.Instance.GetRoomTypeModel(selectedFangtai);
            if (selectedRoomType != null)
            {
                txtTimeRule.Text = selectedRoomType.v_mr_jfgz_name;
            }
        }
        /// <summary>
        /// 初始化访问权限
        /// </summary>
        private void InitializeAccessRight()
        {
            try
            {
                // The panel is hidden by default and shown only for the TZXKTV version; the other
                // listed versions and any unlisted version leave it hidden.
                WrapPanelSdtx.Visibility = System.Windows.Visibility.Collapsed;
                switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.TZXCOMMON:
                    case SoftVersionType.TZXSTANDARD:
                    case SoftVersionType.TZXSTANDARDPLUS:
                    case SoftVersionType.TZXNETBAR:
                    case SoftVersionType.TZXTZX:
                        break;
                    case SoftVersionType.TZXKTV:
                        WrapPanelSdtx.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
            catch (Exception ex)
            {
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomInfoBatchAdd), "程序出错" + error, ex);
            }
        }
        #endregion


    }
}

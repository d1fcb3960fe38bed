/*
 * A WPF window that adds a new room record or edits an existing one, chosen by whether m_RoomInfo
 * is null when the window loads. The constructor binds the window to itself as DataContext and
 * sets the private-image panel's visibility, and the Loaded handler then fills the room type and
 * area lists before putting either defaults or the record's values into the controls. On save,
 * CheckEmptyValue gates the work, GetRoomIngoData copies the control values into an entity, and
 * RoomInfoManager adds or updates it, followed by a web service notice and a system log entry.
 * After any successful save m_IsRefresh becomes true. A successful add keeps the window open for
 * the next room, while a successful edit closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using GarviTro.VersionManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    /// <summary>
    /// RoomInfoEdit.xaml 的交互逻辑
    /// </summary>
    public partial class RoomInfoEdit : WindowBase
    {
        #region ==定义变量==

        //房间类型集合
        private List<base_room_type> _RoomTypeLists = null;

        //房间类型集合
        public List<base_room_type> RoomTypeLists
        {
            // Returns the list that the room type combo shows; it is null until InitRoomType runs.
            get { return _RoomTypeLists; }
            set
            {
                // The change notice raised after the assignment is what lets bindings through the
                // DataContext, which is set to this window, pick up a newly loaded list.
                _RoomTypeLists = value;
                OnPropertyChanged("RoomTypeLists");
            }
        }


        //选择的房间类型数据
        private base_room_type _SelectRoomTypeData = null;

        //选择的房间类型数据
        public base_room_type SelectRoomTypeData
        {
            get { return _SelectRoomTypeData; }
            set
            {
                // Setting this raises a change notice too; in add mode InitData reads it to show
                // the chosen type's billing rule name.
                _SelectRoomTypeData = value;
                OnPropertyChanged("SelectRoomTypeData");
            }
        }

        //房间区域集合
        private List<base_room_area> _RoomAreaLists = null;

        //房间区域集合
        public List<base_room_area> RoomAreaLists
        {
            get { return _RoomAreaLists; }
            set
            {
                // Assigned once in InitRoomType; if it is empty or null, that method closes the
                // window before InitData can use it.
                _RoomAreaLists = value;
                OnPropertyChanged("RoomAreaLists");
            }
        }


        //房间信息
        public base_room_Info m_RoomInfo;

        //是否刷新
        public bool m_IsRefresh;

        //选择的房间类型
        public base_room_type m_RoomType;

        #endregion

        #region ==构造函数==

        /// <summary>
        /// 构造函数
        /// </summary>
        public RoomInfoEdit()
        {
            // The three caller-facing fields are reset before the controls are built, so an add is
            // the default unless the caller sets m_RoomInfo before the window loads.
            m_RoomInfo = null;
            m_IsRefresh = false;
            m_RoomType = null;
            InitializeComponent();
            // Binding the window to itself lets the XAML reach RoomTypeLists, RoomAreaLists and
            // SelectRoomTypeData by name.
            this.DataContext = this;
            // Runs after InitializeComponent because WrapPanelSdtx only exists once the XAML has
            // been built.
            InitSdtxControl();
        }

        #endregion

        #region ==控件事件==

        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void winRoomInfoEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // InitRoomType must run first: InitData selects combo values by key in edit mode, and
            // that only works once the lists hold items.
            InitRoomType();
            InitData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            try
            {
                // A null record means add mode; any record the caller supplied is shown and then
                // updated in place.
                if (m_RoomInfo == null)//添加
                {
                    txtNo.IsReadOnly = false;
                    txtNo.Text = RoomInfoManager.Instance.GetRoomInfoMaxNo();
                    txtName.Text = "";
                    // New rooms start at two people, which passes the people check in
                    // CheckEmptyValue, since that check rejects zero or less.
                    txtPeopleNumber.Text = "2";
                    txtSortNo.Text = DataExtensions.ConvertStringToInt(txtNo.Text).ToString();
                    cbUseMinCharge.IsChecked = false;
                    cbDisable.IsChecked = false;
                    cbDiscount.IsChecked = false;
                    cbUseClearStatus.IsChecked = false;
                    cbCashDown.IsChecked = false;
                    txtMinChargeTime.Text = "0";
                    txtMinChargeMoney.Text = "0.00";
                    txtClearTime.Text = "0";
                    txtRoomMoney.Text = "0";
                    textboxMfjMoney.Text = "0";
                    if (null != SelectRoomTypeData)
                    {
                        txtTimeRule.Text = SelectRoomTypeData.v_mr_jfgz_name;
                    }
                }
                else
                {
                    txtNo.Text = m_RoomInfo.v_no;
                    txtName.Text = m_RoomInfo.v_name;
                    txtPeopleNumber.Text = m_RoomInfo.i_number_people.ToString();
                    txtSortNo.Text = m_RoomInfo.i_pxxh.ToString();
                    cmbRoomType.SelectedValue = m_RoomInfo.i_czlx_pk;
                    cmbRoomArea.SelectedValue = m_RoomInfo.i_czqy_pk;
                    // Flags are stored as integers, and only 1 counts as checked; 0 or any other
                    // value leaves the box unchecked.
                    cbCashDown.IsChecked = m_RoomInfo.i_jfjz == 1;
                    cbUseMinCharge.IsChecked = m_RoomInfo.i_zdxf == 1;
                    // The minimum-charge panel is only made visible here; when the flag is off,
                    // the panel keeps whatever visibility the XAML gives it.
                    if (cbUseMinCharge.IsChecked == true)
                    {
                        wrapMinCharge.Visibility = Visibility.Visible;
                    }
                    cbDisable.IsChecked = m_RoomInfo.i_disable == 1;
                    cbDiscount.IsChecked = m_RoomInfo.i_kt_fjf_discount == 1;
                    cbUseClearStatus.IsChecked = m_RoomInfo.i_qingsao == 1;
                    txtMinChargeTime.Text = m_RoomInfo.i_zdxf_free_min.ToString();
                    txtMinChargeMoney.Text = m_RoomInfo.f_zdxf_money.ToString();
                    txtClearTime.Text = m_RoomInfo.i_qingsao_time.ToString();
                    txtTimeRule.Text = m_RoomInfo.v_mr_jfgz_name;
                    txtEquipmentNo.Text = m_RoomInfo.v_lamp_facility_no;
                    txtSwitchNo.Text = m_RoomInfo.v_lamp_switch_no;
                    // These money fields are nullable; a null is shown as zero so the remaining
                    // fields are still filled.
                    txtRoomMoney.Text = m_RoomInfo.f_mr_kt_room_money.GetValueOrDefault().ToString("0.00");
                    textboxMfjMoney.Text = m_RoomInfo.f_mfj_money.GetValueOrDefault().ToString("0.00");
                    cbUseSdtx.IsChecked = m_RoomInfo.i_zc_ftsdts == 1;//私定图像控件

                }

            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, since it usually
                // holds the more specific cause; the full exception is passed along as well.
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomInfoEdit), "初始化房间信息添加或编辑窗体数据出错,原因:" + errorMsg, ex);
            }
        }

        /// <summary>
        /// 初始化房间类型界面
        /// </summary>
        private void InitRoomType()
        {
            try
            {
                //房间类型
                RoomTypeLists = RoomInfoManager.Instance.GetRoomTypeModelList();
                if (RoomTypeLists != null && RoomTypeLists.Count > 0)//初始化房间类型控件
                {
                    // The first type is selected first, and then the caller's m_RoomType, if any,
                    // replaces it by key; either selection raises SelectionChanged, which updates
                    // the rule name text.
                    cmbRoomType.SelectedIndex = 0;
                    if (m_RoomType != null)
                    {
                        cmbRoomType.SelectedValue = m_RoomType.pk;
                    }
                }
                else
                {
                    MessageBoxHelper.Instance.Show("异常:房间类型数据为空,请检查");
                    // With no room types the window closes here, and the return skips the area
                    // lookup.
                    base.Close();
                    return;
                }

                //所属区域
                RoomAreaLists = RoomInfoManager.Instance.GetRoomAreaModelList();
                if (RoomAreaLists != null && RoomAreaLists.Count > 0)//初始化所属区域控件
                {
                    // The first area is the default; in edit mode InitData later selects the
                    // record's own area by key.
                    cmbRoomArea.SelectedIndex = 0;
                }
                else
                {
                    MessageBoxHelper.Instance.Show("异常:房间所属区域数据为空,请检查");
                    base.Close();
                    return;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomInfoEdit), "初始化房间信息添加或编辑窗体房间类型界面出错,原因:" + errorMsg, ex);
            }
        }
        #endregion

        #region ==保存事件==


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written, sent or logged unless every check in CheckEmptyValue passes.
            if (!CheckEmptyValue())
            {
                return;
            }

            if (m_RoomInfo == null)//添加
            {
                #region ==添加==

                base_room_Info roomInfo = new base_room_Info();
                // Because m_RoomInfo is null here, GetRoomIngoData also fills in the add-only
                // fields, including the room number and creation time.
                roomInfo = GetRoomIngoData(roomInfo);
                bool result = RoomInfoManager.Instance.AddRoomInfo(roomInfo);
                if (result)
                {
                    // The web service is told about the new room number only after the local add
                    // has succeeded.
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddRoomInfo(roomInfo.v_no);
                    MessageBoxHelper.Instance.Show("恭喜,添加房间成功！");
                    //记录日志
                    string logInfo = string.Format("操作员【{0}】-【{1}】在房间信息列表中添加了一个房间名称为【{2}】-【{3}】！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, roomInfo.v_name, roomInfo.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.BaseDataSet, logInfo, 0);

                    // The window stays open for the next entry, and only the number, name and sort
                    // number are reset; every other field keeps its value, so consecutive rooms
                    // can share settings.
                    m_IsRefresh = true;

                    txtNo.Text = RoomInfoManager.Instance.GetRoomInfoMaxNo();
                    txtName.Text = "";
                    txtSortNo.Text = DataExtensions.ConvertStringToInt(txtNo.Text).ToString();
                }

                #endregion
            }
            else//编辑
            {
                #region ==编辑==

                // The caller's own record object has its fields overwritten before the update
                // runs, so if the update fails, that object still holds the edited values while
                // the window stays open.
                m_RoomInfo = GetRoomIngoData(m_RoomInfo);
                bool result = RoomInfoManager.Instance.UpdateRoomInfo(m_RoomInfo);
                if (result)
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateRoomInfo(m_RoomInfo.v_no);
                    MessageBoxHelper.Instance.Show("恭喜,编辑房间成功！");
                    //记录日志
                    string logInfo = string.Format("操作员【{0}】-【{1}】在房间信息列表中编辑了一个房间名称为【{2}】-【{3}】！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_RoomInfo.v_name, m_RoomInfo.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.BaseDataSet, logInfo, 0);

                    //关闭编辑窗体
                    m_IsRefresh = true;
                    // The window closes only after a successful update; a failed update leaves it
                    // open for another attempt.
                    base.Close();
                }

                #endregion
            }
        }


        #endregion

        #region ==检查数据==

        /// <summary>
        /// 检查数据
        /// </summary>
        /// <returns></returns>
        private bool CheckEmptyValue()
        {
            //是否空检查
            if (string.IsNullOrEmpty(txtNo.Text.Trim()))
            {
                MessageBoxHelper.Instance.Show("请输入房间编号！");
                return false;
            }

            //房间号是否存在
            if (RoomInfoManager.Instance.IsExistRoomInfoNo(txtNo.Text.Trim()) && m_RoomInfo == null)
            {
                MessageBoxHelper.Instance.Show("该房间号已经存在,请修改为其他房间号码！");
                return false;
            }

            //是否空检查
            if (string.IsNullOrEmpty(txtName.Text.Trim()))
            {
                MessageBoxHelper.Instance.Show("请输入房间名称！");
                return false;
            }

            //房间类型数据判断
            if (cmbRoomType.Items.Count == 0)
            {
                MessageBoxHelper.Instance.Show("房间类型数据不存在,请先添加房间类型数据");
                return false;
            }

            //房间区域数据判断
            if (cmbRoomArea.Items.Count == 0)
            {
                MessageBoxHelper.Instance.Show("房间区域数据不存在,请先添加房间区域数据");
                return false;
            }

            //房间人数
            if (txtPeopleNumber.InputValue <= 0)
            {
                MessageBoxHelper.Instance.Show("请输入房间人数");
                return false;
            }

            return true;
        }

        #endregion

        #region ==获取数据==

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="dataEntity">数据对象</param>
        /// <returns>获取完成后的最终数据</returns>
        private base_room_Info GetRoomIngoData(base_room_Info dataEntity)
        {
            dataEntity.v_name = txtName.Text.Trim();
            dataEntity.i_number_people = Convert.ToInt32(txtPeopleNumber.InputValue);
            dataEntity.i_pxxh = Convert.ToInt32(txtSortNo.InputValue);
            // The combo's SelectedValue is the room type key, and the billing rule is then copied
            // from that type, so a room always takes its type's current rule when it is saved.
            dataEntity.i_czlx_pk = Convert.ToInt32(cmbRoomType.SelectedValue);
            //计费规则
            base_room_type roomtypeModel = RoomInfoManager.Instance.GetRoomTypeModel(dataEntity.i_czlx_pk.Value);
            // If the type cannot be found, the entity keeps whatever billing rule it already had.
            if (roomtypeModel != null)
            {
                dataEntity.i_mr_jfgz_pk = roomtypeModel.i_mr_jfgz_pk;
                dataEntity.v_mr_jfgz_name = roomtypeModel.v_mr_jfgz_name;
            }

            dataEntity.i_operator_pk = PublicVariables.CurrentUser.pk;
            dataEntity.i_czqy_pk = Convert.ToInt32(cmbRoomArea.SelectedValue);
            dataEntity.i_zdxf = cbUseMinCharge.IsChecked == true ? 1 : 0;
            dataEntity.i_disable = cbDisable.IsChecked == true ? 1 : 0;
            dataEntity.i_kt_fjf_discount = cbDiscount.IsChecked == true ? 1 : 0;
            dataEntity.i_qingsao = cbUseClearStatus.IsChecked == true ? 1 : 0;
            dataEntity.i_zdxf_free_min = Convert.ToInt32(txtMinChargeTime.InputValue);
            dataEntity.f_zdxf_money = Convert.ToDecimal(txtMinChargeMoney.InputValue);
            dataEntity.i_qingsao_time = Convert.ToInt32(txtClearTime.InputValue.ToString());
            // A blank switch or equipment box leaves the entity's existing value unchanged instead
            // of clearing it.
            if (!string.IsNullOrEmpty(txtSwitchNo.Text.Trim()))
            {
                dataEntity.v_lamp_switch_no = txtSwitchNo.InputValue.ToString();
            }
            if (!string.IsNullOrEmpty(txtEquipmentNo.Text.Trim()))
            {
                dataEntity.v_lamp_facility_no = txtEquipmentNo.InputValue.ToString();
            }

            dataEntity.f_mr_kt_room_money = Convert.ToDecimal(txtRoomMoney.InputValue);
            // Unlike the other amounts, this value is assigned directly from the box without a
            // Convert call.
            dataEntity.f_mfj_money = textboxMfjMoney.InputValue;
            dataEntity.i_zc_ftsdts = cbUseSdtx.IsChecked == true ? 1 : 0;
            dataEntity.i_jfjz = cbCashDown.IsChecked == true ? 1 : 0;
            //以下只有添加的时候才初始化
            if (m_RoomInfo == null)
            {
                dataEntity.i_op_status = 0;
                dataEntity.i_op_type = 0;
                dataEntity.i_temp = 0;
                dataEntity.i_status = 0;
                dataEntity.v_no = txtNo.Text;
                dataEntity.t_create_time = DateTime.Now;
                dataEntity.i_delete = 0;
                dataEntity.i_ztsc = 0;
                dataEntity.i_ztjf = 0;
                dataEntity.f_cwf_cz_money = 0;
                dataEntity.f_cwf_people_money = 0;
                dataEntity.f_dd_money = 0;
                dataEntity.f_guest_room_money = 0;
                dataEntity.f_fwf_money = 0;
                dataEntity.f_room_money = 0;
                dataEntity.f_sp_money = 0;
                dataEntity.f_kt_room_money = 0;

            }
            return dataEntity;
        }

        #endregion

        #region ==最低消费==

        private void cbUseMinCharge_Click(object sender, RoutedEventArgs e)
        {
            // Shows the minimum-charge inputs only while the option is checked, matching what
            // InitData does when it loads a record.
            if (cbUseMinCharge.IsChecked == true)
            {
                wrapMinCharge.Visibility = Visibility.Visible;
            }
            else
            {
                wrapMinCharge.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region ==清扫状态==

        private void cbUseClearStatus_Click(object sender, RoutedEventArgs e)
        {
            // Checking the box leaves the panel's visibility as it is; only unchecking it
            // collapses the clear-status inputs.
            if (cbUseClearStatus.IsChecked == true)
            {

            }
            else
            {
                wrapClearStatus.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region ==房间类型修改事件==


        /// <summary>
        /// 房间类型选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbRoomType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //计费规则
            int roomTypePk = Convert.ToInt32(cmbRoomType.SelectedValue.ToString());
            // This only changes the displayed rule name; the rule is written to the record in
            // GetRoomIngoData when the room is saved.
            base_room_type roomtypeModel = RoomInfoManager.Instance.GetRoomTypeModel(roomTypePk);
            if (roomtypeModel != null)
            {
                txtTimeRule.Text = roomtypeModel.v_mr_jfgz_name;
            }
        }

        #endregion

        #region ==编号改变自动改变排序号==

        private void txtNo_LostFocus(object sender, RoutedEventArgs e)
        {
            // Recomputed each time the number box loses focus, so editing the number from "105" to
            // "210" changes the sort number to 210, replacing any sort number typed by hand.
            txtSortNo.Text = DataExtensions.ConvertStringToInt(txtNo.Text).ToString();
        }

        #endregion

        #region==私定图像控件==

        /// <summary>
        /// 初始化私定图像控件
        /// </summary>
        private void InitSdtxControl()
        {
            try
            {
                // The image option is hidden by default and shown only for the valnoria version;
                // the other listed versions and any unlisted ones leave it hidden.
                WrapPanelSdtx.Visibility = Visibility.Collapsed;//默认隐藏私定图像房间
                // The listed versions other than valnoria fall through to the break, so they keep
                // the collapsed state set just above.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.lorvania:
                    case SoftVersionType.welvinex:
                    case SoftVersionType.syvovo:
                    case SoftVersionType.valnonia:
                    case SoftVersionType.garrilin:
                        break;
                    case SoftVersionType.valnoria:
                        WrapPanelSdtx.Visibility = Visibility.Visible;
                        break;
                }
            }
            catch (Exception ex)
            {
                // If the version lookup throws, the error is logged and the panel stays collapsed,
                // because that was set before the switch.
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomInfoEdit), "初始化房间信息添加或编辑窗体房间类型界面出错,原因:" + errorMsg, ex);
            }
        }

        #endregion
    }
}

/*
 * Backs a settings dialog for one passage gate, where the operator picks how the gate checks
 * entrants: by member card, by hand tag or by QR code. On load it copies the stored values from
 * SelectPassageGateModel.MdzDeviceInfo into the controls and builds two grids of per-member-type
 * rows. The member-type list must be built first, because the duration list reuses its records.
 * Each grid row is written to storage as soon as a cell loses focus or a service item is picked.
 * The Save button writes only the device-level fields, pushes them to the web service, logs the
 * change and stores the once-open-door parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using GarviTro.Common;
using GarviTro.BLL.GoodsManagement;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Modules.WebManager;
using ElmeVia;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.ComboBoxs;
using ElmeVia.Modules.CheckoutManager;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate
{
    /// <summary>
    /// PassageGateSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PassageGateSettingWindow : WindowBase
    {
        #region --构造
        /// <summary>
        /// The caller must assign this before the window loads, because the Loaded handler and Save
        /// read it without a null check. Its MdzDeviceInfo is edited in place, and MdzInfo.v_id
        /// supplies the gate id in the log text.
        /// </summary>
        public PassageGateInfoModel SelectPassageGateModel;

        /// <summary>
        /// 已选服务项目编号
        /// </summary>
        private string m_selectServiceItemNos;

        /// <summary>
        /// 会员类型参数集合
        /// </summary>
        private ObservableCollection<MdzDevicInfoMem> _MdzDevicInfoMemList;

        /// <summary>
        /// 会员类型参数集合
        /// </summary>
        public ObservableCollection<MdzDevicInfoMem> MdzDevicInfoMemList
        {
            // Both grid lists are bound through these properties, and the setter raises a change
            // notice so a replaced collection reaches the view.
            get { return _MdzDevicInfoMemList; }
            set
            {
                _MdzDevicInfoMemList = value;
                OnPropertyChanged("MdzDevicInfoMemList");
            }
        }

        /// <summary>
        /// 会员时长参数集合
        /// </summary>
        private ObservableCollection<MdzDevicInfoMem> _MdzDevicInfoMemTimeList;


        /// <summary>
        /// 会员时长参数集合
        /// </summary>
        public ObservableCollection<MdzDevicInfoMem> MdzDevicInfoMemTimeList
        {
            get { return _MdzDevicInfoMemTimeList; }
            set
            {
                _MdzDevicInfoMemTimeList = value;
                OnPropertyChanged("MdzDevicInfoMemTimeList");
            }
        }

        /// <summary>
        /// Hand tag types for the combo box. The Loaded handler inserts a blank entry with pk 0 at
        /// index 0.
        /// </summary>
        private List<base_hand_type> _TypeDatas;

        public List<base_hand_type> TypeDatas
        {
            get { return _TypeDatas; }
            set
            {
                _TypeDatas = value;
                OnPropertyChanged("TypeDatas");
            }
        }

        /// <summary>
        /// Set during load by matching i_hand_type against TypeDatas. It is null when no entry has
        /// that pk, and Save then refuses hand-tag mode.
        /// </summary>
        private base_hand_type _SelectHandType;

        public base_hand_type SelectHandType
        {
            get { return _SelectHandType; }
            set
            {
                _SelectHandType = value;
                OnPropertyChanged("SelectHandType");
            }
        }

        /// <summary>
        /// 当前选中的参数信息
        /// </summary>
        private MdzDevicInfoMem _SelectPassageGateInfoModel;


        /// <summary>
        /// 当前选中的参数信息
        /// </summary>
        public MdzDevicInfoMem SelectPassageGateInfoModel
        {
            // Row selected in the member-type grid. The LostFocus handler for that grid saves this
            // row.
            get { return _SelectPassageGateInfoModel; }
            set
            {
                _SelectPassageGateInfoModel = value;
                OnPropertyChanged("SelectPassageGateInfoModel");
            }
        }

        /// <summary>
        /// 当前选中的参数信息
        /// </summary>
        private MdzDevicInfoMem _SelectPassageGateInfoTimeModel;


        /// <summary>
        /// 当前选中的参数信息
        /// </summary>
        public MdzDevicInfoMem SelectPassageGateInfoTimeModel
        {
            // Row selected in the member-duration grid. Its LostFocus handler and the service
            // combo handler save this row.
            get { return _SelectPassageGateInfoTimeModel; }
            set
            {
                _SelectPassageGateInfoTimeModel = value;
                OnPropertyChanged("SelectPassageGateInfoTimeModel");
            }
        }


        /// <summary>
        /// The collections and the empty key list are set up before InitializeComponent, so
        /// bindings created there find non-null collections.
        /// </summary>
        public PassageGateSettingWindow()
        {
            MdzDevicInfoMemList = new ObservableCollection<MdzDevicInfoMem>();

            MdzDevicInfoMemTimeList = new ObservableCollection<MdzDevicInfoMem>();

            m_selectServiceItemNos = "";

            InitializeComponent();
        }
        #endregion

        #region --事件
        /// <summary>
        /// 窗体初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //会员类型
            cmbPassageGateType.Items.Add("按卡类型");

            // The order of these three items is the stored i_member_type code: 0 card type, 1
            // member type, 2 member duration. The same indices drive the grid visibility in both
            // SelectionChanged and RadioButtonVip_Checked.
            cmbPassageGateType.Items.Add("按会员类型");

            cmbPassageGateType.Items.Add("按会员时长");

            // Setting the index here fires cmbPassageGateType_SelectionChanged. It also comes
            // before the radio buttons are set, so RadioButtonVip_Checked reads the stored index
            // when it shows a grid.
            cmbPassageGateType.SelectedIndex = (int)SelectPassageGateModel.MdzDeviceInfo.i_member_type;

            TypeDatas = HandManager.Instance.GetHandTypeModelList();

            // A null result becomes an empty list, so the insert below and the pk lookup still
            // work.
            if (TypeDatas == null)
            {
                TypeDatas = new List<base_hand_type>();
            }

            // A blank entry with pk 0 always heads the list. A stored i_hand_type of 0 therefore
            // selects this blank entry rather than null.
            base_hand_type model = new base_hand_type();

            model.pk = 0;
            model.v_name = "";
            TypeDatas.Insert(0, model);

            // The current marketing period is the default date range. The stored start and end
            // times further down override these values when they are present.
            dtMarketingStart.SelectedDateTime = Convert.ToDateTime(ElmeVia.Modules.StaticVariables.PublicVariables.CurrentMarketingTimeStart);

            dtMarketingEnd.SelectedDateTime = Convert.ToDateTime(ElmeVia.Modules.StaticVariables.PublicVariables.CurrentMarketingTimeEnd);

            // Setting IsChecked fires each button's Checked handler, which lays out the panels for
            // that mode. Only values 0, 1 and 2 check a button; any other stored value leaves all
            // three unchecked.
            RadioButtonVip.IsChecked = SelectPassageGateModel.MdzDeviceInfo.i_pay_card_type == 0;

            RadioButtonHand.IsChecked = SelectPassageGateModel.MdzDeviceInfo.i_pay_card_type == 1;

            RadioButtonQRCode.IsChecked = SelectPassageGateModel.MdzDeviceInfo.i_pay_card_type == 2;

            // i_server_times uses 0 for a single opening and 1 for repeated openings. Checking
            // RadioButtonOnce also shows the once-open-door check box through its Checked handler.
            RadioButtonOnce.IsChecked = SelectPassageGateModel.MdzDeviceInfo.i_server_times == 0;

            RadioButtonRepeatedly.IsChecked = SelectPassageGateModel.MdzDeviceInfo.i_server_times == 1;

            zenrarenCheckBoxHour.IsChecked = SelectPassageGateModel.MdzDeviceInfo.i_binding_hours == 1;

            SelectHandType = TypeDatas.FirstOrDefault(item => item.pk == SelectPassageGateModel.MdzDeviceInfo.i_hand_type);

            if (SelectPassageGateModel.MdzDeviceInfo.t_start_time != null)
            {
                dtMarketingStart.SelectedDateTime = SelectPassageGateModel.MdzDeviceInfo.t_start_time.Value;
            }

            if (SelectPassageGateModel.MdzDeviceInfo.t_end_time != null)
            {
                dtMarketingEnd.SelectedDateTime = SelectPassageGateModel.MdzDeviceInfo.t_end_time.Value;
            }
            // The item cache is loaded before loeadServeInfo, which looks up each stored key to
            // show its name.
            CommodityManger.LoadItemsInfo(true, false);

            m_selectServiceItemNos = SelectPassageGateModel.MdzDeviceInfo.v_hand_service_pk;

            loeadServeInfo();


            // The order matters: loadAllMemTime looks for a matching row in MdzDevicInfoMemList,
            // so that list must be filled first.
            loadAllMemType();

            loadAllMemTime();

            // The once-open-door flag is read by parameter key alone, with no device key, so it is
            // one value for all gates. "0" checks the box; any other value, including null, leaves
            // it unchecked.
            string OnceOpenDoor = DeviceParamenterSettingManager.Instance.GetJccsValueByKey(DeviceParamenterSetting.i_open_door_once);

            if (OnceOpenDoor == "0")
            {
                zenrarenCheckBoxOnce.IsChecked = true;
            }
            else
            {
                zenrarenCheckBoxOnce.IsChecked = false;
            }
        }

        /// <summary>
        /// 加载所有会员等级
        /// </summary>
        private void loadAllMemType()
        {
            // Builds one row per member type for the member-type grid. A stored record for this
            // type and device is used when one exists. Otherwise a new unsaved record is built
            // with amount 0 and stamped with the current operator and time. Nothing is written
            // here; the LostFocus handler decides later whether to add the row or update it.
            List<mem_type> list = MemberProfileManager.Instance.GetAllLxModelList();

            if (list != null && list.Count > 0)
            {
                MdzDevicInfoMem model;
                foreach (mem_type item in list)
                {
                    model = new MdzDevicInfoMem();

                    model.MemTypeModel = item;

                    base_mdz_device_info_mem infoMem = AccessGateManager.Instance.GetMdzInfoDeviceMemTypeSetInfo(item.pk, SelectPassageGateModel.MdzDeviceInfo.pk);

                    if (infoMem != null)
                    {
                        model.MdzInfoModel = infoMem;
                    }
                    else
                    {
                        base_mdz_device_info_mem _model = new base_mdz_device_info_mem();
                        _model.f_member_money = 0;

                        _model.i_mdz_device_pk = SelectPassageGateModel.MdzDeviceInfo.pk;

                        _model.i_mem_type_pk = item.pk;

                        _model.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;

                        _model.t_create_time = DateTime.Now;

                        _model.v_mem_type_no = item.v_no;

                        _model.v_operator = PublicVariables.CurrentUser.v_name;

                        model.MdzInfoModel = _model;
                    }

                    MdzDevicInfoMemList.Add(model);
                }
            }
        }

        /// <summary>
        /// 加载所有客户优惠类别
        /// </summary>
        private void loadAllMemTime()
        {
            // Builds the member-duration grid with one row per member type, each carrying the full
            // service item list for its combo box. The record is taken from the member-type row
            // with the same pk, so edits in either grid change the same object. The record is only
            // fetched from storage when no such row exists.
            List<mem_type> list = MemberProfileManager.Instance.GetAllLxModelList();

            if (list != null && list.Count > 0)
            {
                List<base_server_item_info> CleanItems = GoodsManagement.Instance.GetServiceItemModelList();
                // A null service list becomes empty, so the FirstOrDefault below returns null
                // instead of failing.
                if (CleanItems == null)
                {
                    CleanItems = new List<base_server_item_info>();
                }
                MdzDevicInfoMem model;

                foreach (mem_type item in list)
                {
                    model = new MdzDevicInfoMem();

                    model.MemTypeModel = item;

                    model.ServerList = CleanItems;

                    MdzDevicInfoMem typeRow = MdzDevicInfoMemList.FirstOrDefault(m => m.MemTypeModel != null && m.MemTypeModel.pk == item.pk);

                    base_mdz_device_info_mem infomodel = typeRow != null ? typeRow.MdzInfoModel : AccessGateManager.Instance.GetMdzInfoDeviceMemTypeSetInfo(item.pk, SelectPassageGateModel.MdzDeviceInfo.pk);

                    if (infomodel != null)
                    {
                        model.MdzInfoModel = infomodel;

                        // Preselects the combo box with the service item whose pk matches the
                        // stored i_server_item_pk. If no item matches, ServerModel stays null and
                        // the combo box shows nothing.
                        model.ServerModel = model.ServerList.FirstOrDefault(e => e.pk == infomodel.i_server_item_pk);
                    }
                    else
                    {
                        base_mdz_device_info_mem _model = new base_mdz_device_info_mem();
                        _model.f_member_money = 0;
                        _model.i_mdz_device_pk = SelectPassageGateModel.MdzDeviceInfo.pk;

                        _model.i_mem_type_pk = item.pk;

                        _model.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;

                        _model.t_create_time = DateTime.Now;

                        _model.v_mem_type_no = item.v_no;

                        _model.v_operator = PublicVariables.CurrentUser.v_name;

                        model.MdzInfoModel = _model;
                    }

                    MdzDevicInfoMemTimeList.Add(model);
                }
            }

        }

        /// <summary>
        /// 按卡类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonVip_Checked(object sender, RoutedEventArgs e)
        {
            // The null check skips the layout when this event fires before these named elements
            // exist. Card mode shows the member-type selector, hides every hand-tag panel, and
            // shows only the grid for the current combo index.
            if (wpVipType != null && wpHandType != null)
            {
                wpVipType.Visibility = Visibility.Visible;

                wpHandType.Visibility = Visibility.Collapsed;

                wpHandTypes.Visibility = Visibility.Collapsed;

                if (cmbPassageGateType.SelectedIndex == 1)
                {
                    wpGridMemeType.Visibility = Visibility.Visible;

                    wpGridMemTime.Visibility = Visibility.Collapsed;
                }
                else if (cmbPassageGateType.SelectedIndex == 2)
                {
                    wpGridMemTime.Visibility = Visibility.Visible;

                    wpGridMemeType.Visibility = Visibility.Collapsed;
                }
                else
                {
                    wpGridMemeType.Visibility = Visibility.Collapsed;

                    wpGridMemTime.Visibility = Visibility.Collapsed;
                }

                wpServerTime.Visibility = Visibility.Collapsed;

                wpServerTimes.Visibility = Visibility.Collapsed;

                wpHours.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 手牌 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonHand_Checked(object sender, RoutedEventArgs e)
        {
            // Hand-tag mode shows the hand type, service item, open-count and hours panels, and
            // hides the member-type selector and both grids.
            wpHandType.Visibility = Visibility.Visible;

            wpHandTypes.Visibility = Visibility.Visible;

            wpServerTime.Visibility = Visibility.Visible;

            wpServerTimes.Visibility = Visibility.Visible;

            wpHours.Visibility = Visibility.Visible;


            wpVipType.Visibility = Visibility.Collapsed;
            wpGridMemeType.Visibility = Visibility.Collapsed;
            wpGridMemTime.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 选择服务项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSelectServes_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the item cache, then opens the selection dialog with the current key list so
            // the current picks show as already selected.
            CommodityManger.LoadItemsInfo(true, false);

            FastPostingWindow zenrarenSelectItems = new FastPostingWindow();

            zenrarenSelectItems.Owner = PublicVariables.CurrentWindow;

            zenrarenSelectItems.m_selectItemNo = m_selectServiceItemNos;

            zenrarenSelectItems.m_ComeType = FastPostingWindow.ComeType.XuanZeFuWu;

            zenrarenSelectItems.Title = zenrarenSelectItems.WindowTitle = "选择服务项目";

            zenrarenSelectItems.ShowDialog();

            // The key list is rebuilt only when the dialog reports a save. A save with nothing
            // selected clears the list and the shown names. Entries whose product is not a
            // base_server_item_info are left out.
            if (zenrarenSelectItems.saveFlag)
            {
                m_selectServiceItemNos = "";

                if (zenrarenSelectItems.selectAllProductInfos != null && zenrarenSelectItems.selectAllProductInfos.Count > 0)
                {

                    foreach (SelectAllProductInfoModel productInfo in zenrarenSelectItems.selectAllProductInfos)
                    {
                        base_server_item_info tempserverinfo = productInfo.ServerModel.Productinfo as base_server_item_info;

                        if (tempserverinfo != null)
                        {

                            m_selectServiceItemNos += tempserverinfo.pk.ToString() + ",";
                        }
                    }
                }

                loeadServeInfo();
            }
        }

        /// <summary>
        /// 加载名称
        /// </summary>
        public void loeadServeInfo()
        {
            // Turns the comma-separated key list into a comma-separated name list for the
            // read-only text box. For example, "3,7," splits into "3", "7" and a trailing empty
            // entry. Each entry is looked up, and any entry that returns no item is skipped, which
            // gives "NameA,NameB,". An empty list shows an empty box.
            string text = "";

            if (!string.IsNullOrEmpty(m_selectServiceItemNos))
            {
                base_server_item_info tempModel = null;

                string[] temp = m_selectServiceItemNos.Split(',');

                foreach (string tempstr in temp)
                {
                    tempModel = GoodsManagement.Instance.GetServiceItemModel(DataExtensions.ConvertStringToInt(tempstr));

                    if (tempModel != null)
                    {
                        text += (tempModel.v_name + ",");
                    }
                }
            }

            TextBoxServeInfo.Text = text;
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Card mode gives 0 and every other case gives 1, and QR code then overrides that with
            // 2. This value is written to the model before validation, so it stays on the
            // in-memory model even if the hand-tag check below returns early.
            SelectPassageGateModel.MdzDeviceInfo.i_pay_card_type = RadioButtonVip.IsChecked.GetValueOrDefault() ? 0 : 1;

            if (RadioButtonQRCode.IsChecked.GetValueOrDefault())
            {
                SelectPassageGateModel.MdzDeviceInfo.i_pay_card_type = 2;
            }

            string LogStr = "";


            // Card mode stores the combo index as i_member_type. The hand-tag fields keep their
            // earlier values.
            if (RadioButtonVip.IsChecked.GetValueOrDefault())
            {
                SelectPassageGateModel.MdzDeviceInfo.i_member_type = cmbPassageGateType.SelectedIndex;


                LogStr = string.Format("操作员【{0}】【{1}】修改【{2}】通道的扫卡控制成功，扫卡方式为：【{3}】。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectPassageGateModel.MdzInfo.v_id, cmbPassageGateType.Text);
            }
            else if (RadioButtonHand.IsChecked.GetValueOrDefault())
            {
                // Hand-tag mode needs a hand type. When it is missing the handler returns before
                // anything is stored or logged, and the window stays open. The blank pk 0 entry
                // passes this check and is saved as i_hand_type 0.
                if (SelectHandType == null)
                {
                    MessageBoxHelper.ShowMessagerError("请选择手牌类型");
                    return;
                }

                // Only hand-tag mode writes the service keys, open count, hours flag, date range
                // and hand type.
                SelectPassageGateModel.MdzDeviceInfo.v_hand_service_pk = m_selectServiceItemNos;

                SelectPassageGateModel.MdzDeviceInfo.i_server_times = RadioButtonOnce.IsChecked.GetValueOrDefault() ? 0 : 1;

                SelectPassageGateModel.MdzDeviceInfo.i_binding_hours = zenrarenCheckBoxHour.IsChecked.GetValueOrDefault() ? 1 : 0;

                SelectPassageGateModel.MdzDeviceInfo.t_start_time = dtMarketingStart.SelectedDateTime;

                SelectPassageGateModel.MdzDeviceInfo.t_end_time = dtMarketingEnd.SelectedDateTime;

                SelectPassageGateModel.MdzDeviceInfo.i_hand_type = SelectHandType.pk;


                LogStr = string.Format("操作员【{0}】【{1}】修改【{2}】通道的扫卡控制成功，扫卡方式为：【手牌】，服务项目为：【{3}】。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectPassageGateModel.MdzInfo.v_id, TextBoxServeInfo.Text);
            }
            else if (RadioButtonQRCode.IsChecked.GetValueOrDefault())
            {
                LogStr = string.Format("操作员【{0}】【{1}】修改【{2}】通道的扫卡控制成功，扫卡方式为：【扫码】。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectPassageGateModel.MdzInfo.v_id);
            }

            // The device record is updated first, then the web service is notified with the device
            // pk as a string, and then the change is logged. If no radio button is checked, LogStr
            // is still empty at this point.
            AccessGateManager.Instance.UpdateMdzInfoDeviceSet(SelectPassageGateModel.MdzDeviceInfo);

            WebServiceManager.Instance.UpdateDoorMdzSysParamsHardware(SelectPassageGateModel.MdzDeviceInfo.pk.ToString());

            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.one, LogStr, 0);

            // The once-open-door box is saved as "0" when checked and "1" otherwise, the same
            // coding the Loaded handler reads. It is saved in every mode, whether or not the box
            // is visible.
            string OpenDoorType = "1";

            if (zenrarenCheckBoxOnce.IsChecked.GetValueOrDefault())
            {
                OpenDoorType = "0";
            }

            DeviceParamenterSettingManager.Instance.SetJccsValue(DeviceParamenterSetting.i_open_door_once, OpenDoorType);

            Close();
        }

        /// <summary>
        /// 扫码方式为会员类型时，会员类型选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPassageGateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 shows the member-type grid, index 2 shows the member-duration grid, and
            // index 0 (card type) shows neither. The same mapping is used in
            // RadioButtonVip_Checked.
            if (cmbPassageGateType.SelectedIndex == 1)
            {
                wpGridMemeType.Visibility = Visibility.Visible;

                wpGridMemTime.Visibility = Visibility.Collapsed;
            }
            else if (cmbPassageGateType.SelectedIndex == 2)
            {

                wpGridMemeType.Visibility = Visibility.Collapsed;

                wpGridMemTime.Visibility = Visibility.Visible;
            }
            else
            {
                wpGridMemeType.Visibility = Visibility.Collapsed;

                wpGridMemTime.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 保存更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void decimalTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Saves the selected member-type row as soon as its amount box loses focus, separately
            // from the Save button, so closing the window without saving keeps these edits. Events
            // from any other kind of sender are ignored.
            ZenrarenDecmalTextBoxEx curcombox = sender as ZenrarenDecmalTextBoxEx;

            if (curcombox == null)
                return;

            if (SelectPassageGateInfoModel == null)
            {
                return;
            }

            // Decides between insert and update by looking up the record by its own pk. A null
            // result means it was never stored, so it is added; otherwise the edited object is
            // written back.
            base_mdz_device_info_mem mm = AccessGateManager.Instance.GetMdzInfoDeviceMemTypeSetModel(SelectPassageGateInfoModel.MdzInfoModel.pk);

            if (mm != null)
            {
                AccessGateManager.Instance.UpdateMdzInfoDeviceMemTypeSet(SelectPassageGateInfoModel.MdzInfoModel);
            }
            else
            {
                AccessGateManager.Instance.AddMdzInfoDeviceMemTypeSet(SelectPassageGateInfoModel.MdzInfoModel);
            }
        }

        /// <summary>
        /// 保存更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void decimalTextBox_LostFocus_1(object sender, RoutedEventArgs e)
        {
            // Same save-on-focus-loss rule for the member-duration grid. It does nothing when no
            // row is selected.
            ZenrarenDecmalTextBoxEx curcombox = sender as ZenrarenDecmalTextBoxEx;

            if (curcombox == null)
                return;

            if (SelectPassageGateInfoTimeModel == null)
            {
                return;
            }

            // Same insert-or-update choice as the member type grid, but for the duration grid's
            // selected row. Both grids share one object for the same member type and device.
            base_mdz_device_info_mem mm = AccessGateManager.Instance.GetMdzInfoDeviceMemTypeSetModel(SelectPassageGateInfoTimeModel.MdzInfoModel.pk);

            if (mm != null)
            {
                AccessGateManager.Instance.UpdateMdzInfoDeviceMemTypeSet(SelectPassageGateInfoTimeModel.MdzInfoModel);
            }
            else
            {
                AccessGateManager.Instance.AddMdzInfoDeviceMemTypeSet(SelectPassageGateInfoTimeModel.MdzInfoModel);
            }
        }

        /// <summary>
        /// 按扫码，隐藏手牌及会员类型设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonQRCode_Checked(object sender, RoutedEventArgs e)
        {
            // QR-code mode hides every panel for hand tags and for member types, so only the
            // pay-type choice stays visible.
            wpHandType.Visibility = Visibility.Collapsed;

            wpHandTypes.Visibility = Visibility.Collapsed;

            wpServerTime.Visibility = Visibility.Collapsed;

            wpServerTimes.Visibility = Visibility.Collapsed;

            wpHours.Visibility = Visibility.Collapsed;


            wpVipType.Visibility = Visibility.Collapsed;
            wpGridMemeType.Visibility = Visibility.Collapsed;
            wpGridMemTime.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 单次开闸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonOnce_Checked(object sender, RoutedEventArgs e)
        {
            // The once-open-door box applies only to single opening. The null check skips the call
            // when the event fires before the box exists.
            if (zenrarenCheckBoxOnce != null)
            {
                zenrarenCheckBoxOnce.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 多次开闸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonOnce_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the box's layout space, so the row does not shift
            // when the open count changes.
            if (zenrarenCheckBoxOnce != null)
            {
                zenrarenCheckBoxOnce.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 选择服务项目后保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchComboBoxEx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs when a duration row's service item changes. Nothing is saved without a selected
            // row and a chosen item.
            if (SelectPassageGateInfoTimeModel == null || SelectPassageGateInfoTimeModel.ServerModel == null)
            {
                return;
            }
            // Both branches copy the item's pk and name into the record. A record already in
            // storage is updated, and one that is not is added, using the same lookup as the
            // LostFocus handlers.
            base_mdz_device_info_mem infoMem = AccessGateManager.Instance.GetMdzInfoDeviceMemTypeSetModel(SelectPassageGateInfoTimeModel.MdzInfoModel.pk);

            if (infoMem != null)
            {
                // When the combo box selection is cleared, ServerModel is null and the handler
                // returns above. It only runs after a selected row exists.
                SelectPassageGateInfoTimeModel.MdzInfoModel.i_server_item_pk = SelectPassageGateInfoTimeModel.ServerModel.pk;

                SelectPassageGateInfoTimeModel.MdzInfoModel.v_server_item_name = SelectPassageGateInfoTimeModel.ServerModel.v_name;

                AccessGateManager.Instance.UpdateMdzInfoDeviceMemTypeSet(SelectPassageGateInfoTimeModel.MdzInfoModel);
            }
            else
            {
                // The first time a service is picked for an unsaved row, the record is inserted
                // here, along with its amount and the operator stamp set when the row was built.
                SelectPassageGateInfoTimeModel.MdzInfoModel.i_server_item_pk = SelectPassageGateInfoTimeModel.ServerModel.pk;

                SelectPassageGateInfoTimeModel.MdzInfoModel.v_server_item_name = SelectPassageGateInfoTimeModel.ServerModel.v_name;

                AccessGateManager.Instance.AddMdzInfoDeviceMemTypeSet(SelectPassageGateInfoTimeModel.MdzInfoModel);
            }
        }
        #endregion
    }
}

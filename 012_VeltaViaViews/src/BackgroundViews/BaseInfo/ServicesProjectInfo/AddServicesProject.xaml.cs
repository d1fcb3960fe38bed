/*
 * Runs a WPF dialog that creates a new service item or edits an existing one. The constructor
 * decides the mode: a non-null _modelModify means edit, and _typeNo can preselect a type by
 * number. Window_Loaded fills the role, type and unit lists and the default field values, then
 * either proposes the next item and sort numbers or copies the stored item into the controls, and
 * applies version-specific layout last. The save handler validates the input, writes every control
 * into a base_server_item_info, persists it, notifies the web service manager and writes a system
 * log entry. In edit mode, each commission mode combo and value box re-reads the stored item and
 * logs any value that differs from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.UnitInfo;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.ServerRulesManagment;
using GarviTro.Common;
using ElmeVia.Modules.SchedulingManager;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.ResourceManager;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo
{
    /// <summary>
    /// AddServicesProject.xaml 的交互逻辑
    /// </summary>
    public partial class AddServicesProject : WindowBase
        {
            // 询问是否给技师分配新项目的提示文本键（原文本不在源码中，存放它自己的名字）
            private readonly string title = "title";

        #region 项目类型相关
        /// <summary>
        /// 项目类型列表
        /// </summary>
        private List<base_goods_type> _typeDatas;
        /// <summary>
        /// List bound to the type combo. LoadBaseInfoData fills it with the type list minus entries
        /// whose v_parent_no is "0". Assigning a new list through this setter is what refreshes the
        /// binding.
        /// </summary>
        public List<base_goods_type> TypeDatas
        {
            get { return _typeDatas; }
            set
            {
                _typeDatas = value;
                // Raised after the field is stored so bindings read the new list. Adding to or
                // removing from the existing list in place raises nothing.
                OnPropertyChanged("TypeDatas");
            }
        }
        #endregion
        #region 项目单位相关
        /// <summary>
        ///项目单位列表
        /// </summary>
        private List<base_goods_unit> _unitDatas;
        /// <summary>
        /// Unit list bound to ComboBoxUnit. It is loaded in LoadBaseInfoData and reloaded after the
        /// unit maintenance dialog closes in butUnit_Click.
        /// </summary>
        public List<base_goods_unit> UnitDatas
        {
            get { return _unitDatas; }
            set
            {
                _unitDatas = value;
                OnPropertyChanged("UnitDatas");
            }
        }
        #endregion
        #region 下拉项目
        /// <summary>
        /// 下拉项目类型
        /// </summary>
        private base_goods_type _selectTypeItem;
        /// <summary>
        /// Currently selected type. Save refuses to continue while this is null, and copies its pk,
        /// v_no and v_name into the item.
        /// </summary>
        public base_goods_type SelectTypeItem
        {
            get { return _selectTypeItem; }
            set
            {
                _selectTypeItem = value;
                OnPropertyChanged("SelectTypeItem");
            }
        }
        #endregion
        #region 下拉项目单位
        /// <summary>
        /// 下拉项目单位
        /// </summary>
        private base_goods_unit _selectUnitItem;
        /// <summary>
        /// Currently selected unit. Save refuses to continue while this is null, and copies its pk
        /// and v_name into the item.
        /// </summary>
        public base_goods_unit SelectUnitItem
        {
            get { return _selectUnitItem; }
            set
            {
                _selectUnitItem = value;
                OnPropertyChanged("SelectUnitItem");
            }
        }
        #endregion
        #region 选择默认角色成员
        /// <summary>
        /// After LoadBaseServerRolesData runs, this list always starts with the placeholder role
        /// whose pk is 0, followed by the roles returned by the rules manager.
        /// </summary>
        private List<base_server_work_role> _workRoleDatas;
        public List<base_server_work_role> WorkRoleDatas
        {
            get { return _workRoleDatas; }
            set
            {
                _workRoleDatas = value;
                OnPropertyChanged("WorkRoleDatas");
            }
        }
        #endregion
        #region 角色成员
        /// <summary>
        /// 角色成员
        /// </summary>
        private base_server_work_role _selectWorkRoleItem;
        /// <summary>
        /// Selected default work role. Save copies its pk and v_nmae into i_work_role and
        /// v_work_role_name only when it is not null. The pk 0 placeholder is saved as role 0.
        /// </summary>
        public base_server_work_role SelectWorkRoleItem
        {
            get { return _selectWorkRoleItem; }
            set
            {
                _selectWorkRoleItem = value;
                OnPropertyChanged("SelectWorkRoleItem");
            }
        }
        #endregion

        //默认数据
        private string _no = "";
        /// <summary>
        /// 传来的假如时有值，就是编辑
        /// </summary>
        private base_server_item_info _modelModify = null;
        /// <summary>
        /// 理发馆也进来了，判断是什么样的版本
        /// </summary>
        private string _typeNo = null;
        #region 构造函数
        /// <summary>
        /// Every other constructor chains here. DataContext is set to the window itself so the
        /// bindings resolve against the list and selection properties above.
        /// </summary>
        public AddServicesProject()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        /// <summary>
        /// 带类别编号
        /// </summary>
        /// <param name="type_vo"></param>
        public AddServicesProject(string type_vo)
            : this()
        {
            // Only LoadBaseInfoData reads this. It selects the type whose v_no equals it and falls
            // back to the first type when none matches.
            _typeNo = type_vo;
        }
        public AddServicesProject(base_server_item_info entity)
            : this()
        {
            // Keeping the entity switches every later step into edit mode: load copies its values,
            // save updates this same object, and the change handlers log differences against its
            // stored copy.
            _modelModify = entity;
        }
        #endregion

        /// <summary>
        /// Order matters here. Roles load first because loadDataModify looks up WorkRoleDatas.
        /// LoadBaseInfoData writes defaults (prices "0", combos at index 0, nine employee counts)
        /// that loadDataModify then overwrites with stored values.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadBaseServerRolesData();
            LoadBaseInfoData();
            if (_modelModify == null)
            {
                // In add mode the item number is the highest existing numeric number plus one.
                // LoadMaxNo writes it into textboxNo.
                LoadMaxNo();
                //计算排序号
                int maxPxxh = GoodsManagement.Instance.GetMaxPxxh();
                this.textBoxpxxh.Text = (maxPxxh + 1).ToString();
            }
            else //编辑时加载数据  保存时执行修改方法
            {
                // The number is locked in edit mode, although save still writes textboxNo.Text
                // back into v_no.
                this.textboxNo.IsReadOnly = true;
                loadDataModify();
                ///修改时判断
                string paramValue = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
                if (paramValue != "1")
                {
                    this.tcInfoGrid.IsEnabled = false;
                }
            }
            textboxName.Focus();
            // Runs after all values are loaded, so it only hides, relabels or resizes controls
            // that already hold their data. It never clears them.
            initModifyPriceRight();
        }
        #region 加载数据
        /// <summary>
        /// 加载基础数据
        /// </summary>
        private void LoadBaseInfoData()
        {
            //类型
            TypeDatas = GoodsManagement.Instance.GetTypeModelList(0).Where(e => e.v_parent_no != "0").ToList();
            // Type selection rules. Without _typeNo, add mode takes the first type and edit mode
            // takes the type whose pk equals the item's i_type_pk. With _typeNo, the type is
            // matched by v_no. An empty list leaves SelectTypeItem untouched.
            if (TypeDatas != null && TypeDatas.Count > 0)
            {
                if (string.IsNullOrEmpty(this._typeNo))
                {
                    if (this._modelModify == null)
                    {
                        SelectTypeItem = TypeDatas.FirstOrDefault();
                    }
                    else
                    {
                        // FirstOrDefault gives null when the stored type pk is not in the filtered
                        // list. Save then stops with the choose-a-type warning until one is
                        // picked.
                        SelectTypeItem = TypeDatas.Where(e => e.pk == _modelModify.i_type_pk).FirstOrDefault();
                    }
                }
                else//理发馆带过来类型
                {
                    // Match on the type number passed to the constructor. The fallback below keeps
                    // a selection when that number is not among the loaded types.
                    SelectTypeItem = (from ty in TypeDatas
                                      where ty.v_no == this._typeNo
                                      select ty).FirstOrDefault();
                    if(SelectTypeItem == null)
                    {
                        SelectTypeItem = TypeDatas.FirstOrDefault();
                    }
                }
            }
            //单位
            UnitDatas = GoodsManagement.Instance.GetGoodsUnitModelList();
            // Units follow the same rule as types. Add mode picks the first unit, and edit mode
            // matches i_unit_pk, which can leave the selection null.
            if (UnitDatas != null && UnitDatas.Count > 0)
            {
                if (this._modelModify == null)
                {
                    SelectUnitItem = UnitDatas.FirstOrDefault();
                }
                else
                {
                    SelectUnitItem = UnitDatas.Where(e => e.pk == _modelModify.i_unit_pk).FirstOrDefault();
                }
            }
            //选下钟作钟人数
            ComboBoxSelectEmpAmount.Items.Add("0");
            // Nine entries "0" to "8" are appended, so each item's index equals its digit. Running
            // this method a second time would append another nine.
            ComboBoxSelectEmpAmount.Items.Add("1");
            ComboBoxSelectEmpAmount.Items.Add("2");
            ComboBoxSelectEmpAmount.Items.Add("3");
            ComboBoxSelectEmpAmount.Items.Add("4");
            ComboBoxSelectEmpAmount.Items.Add("5");
            ComboBoxSelectEmpAmount.Items.Add("6");
            ComboBoxSelectEmpAmount.Items.Add("7");
            ComboBoxSelectEmpAmount.Items.Add("8");
            // Index 8 is the text "8". ShowOrHideByVersion may move it to 0 right after, and in
            // edit mode loadDataModify replaces it from i_employee_amount.
            ComboBoxSelectEmpAmount.SelectedIndex = 8;
            //默认值
            this.textboxCostPrice.Text = "0";
            // Default price texts for a new item. In edit mode loadDataModify overwrites them from
            // the stored prices.
            this.textboxMemPrice1.Text = "0";
            this.textboxRetailPrice.Text = "0";
            this.textBoxSortCode.Text = "";
            //默认下拉
            this.comboBoxfzdk.SelectedIndex = 0;
            this.comboboxzdk.SelectedIndex = 0;
            this.comboboxOvertime.SelectedIndex = 0;
            this.ComboWorkBoxItem.SelectedIndex = 0;

            // Called at the end so the version default for the employee count replaces the index 8
            // set above.
            ShowOrHideByVersion();            
        }
        /// <summary>
        /// 根据版本不同，显示或者隐藏
        /// </summary>
        private void ShowOrHideByVersion()
        {
            // Barber and hairdresser versions keep index 8, and foot technician, KTV and All
            // switch to index 0. Any other version keeps the index 8 already selected.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.BarberHairdressingShop:
                case GarviTro.VersionManager.SoftVersionType.HairDresser:
                    this.ComboBoxSelectEmpAmount.SelectedIndex = 8;
                    break;
                case GarviTro.VersionManager.SoftVersionType.FootTechnician:
                case GarviTro.VersionManager.SoftVersionType.KTVPackageRoom:
                case GarviTro.VersionManager.SoftVersionType.All:
                    this.ComboBoxSelectEmpAmount.SelectedIndex = 0;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 项目编号
        /// </summary>
        private void LoadMaxNo()
        {
            // Add mode: take the stored item with the largest numeric v_no and add one, so numbers
            // "7", "12" and "9" give "13". A non-numeric top number parses to 0 and gives "1".
            // With no items, _no keeps its earlier value, initially "".
            if (_modelModify == null)
            {
                base_server_item_info model = GoodsManagement.Instance.GetServiceItemModelList().OrderByDescending(e => e.v_no.ConvertStringToInt()).FirstOrDefault();
                if (model != null)
                {
                    int max = 0;
                    int.TryParse(model.v_no, out max);
                    _no = (max + 1).ToString();
                }
                // Runs again after each successful add, so the box always shows the next free
                // number for the following entry.
                textboxNo.Text = _no;
            }
            else
            {
                // Edit mode simply echoes the stored number into both _no and the number box.
                _no = _modelModify.v_no;
                textboxNo.Text = _modelModify.v_no;
            }
        }
        /// <summary>
        /// 编辑项目属性
        /// </summary>
        public void loadDataModify()
        {
            List<base_server_work_role> workRoleAllDatas = RulesManager.Instance.GetReservationInfoModelList();
            // Calls LoadMaxNo while _modelModify is set, so it takes the edit branch and shows the
            // stored number.
            LoadMaxNo();
            this.textboxName.Text = _modelModify.v_name;
            // Written after the name because changing textboxName raises textBox1_TextChanged,
            // which overwrites the short code with a generated one. This order keeps the stored
            // code.
            this.textBoxSortCode.Text = _modelModify.v_short_code;
            this.textBoxbarCode.Text = _modelModify.v_barcode;
            this.ComboBoxItem.Text = _modelModify.v_type_name;
            this.ComboBoxUnit.Text = _modelModify.v_unit_name;
            this.textboxRetailPrice.Text = _modelModify.f_retail_price.ToString();
            this.textboxCostPrice.Text = _modelModify.f_purchase_price.ToString();
            // Flags are stored as 1/0 integers. Only 1 checks the box, and any other value leaves
            // it unchecked.
            checkboxCost.IsChecked = _modelModify.i_purchase_type == 1;
            this.textboxMemPrice1.Text = _modelModify.f_mem_price1.ToString();
            this.textboxMemPrice2.Text = _modelModify.f_mem_price2.ToString();
            this.textboxMemPrice3.Text = _modelModify.f_mem_price3.ToString();
            checkboxCostPremise.IsChecked = _modelModify.i_cost_premise == 1;
            checkboxDerateTickets.IsChecked = _modelModify.i_derate_tickets_flag == 1;
            this.textboxTXYTC.Text = _modelModify.f_txy_tc_money.ToString();
            checkboxModifyTc.IsChecked = _modelModify.i_txy_tc_modify == 1;
            checkBoxEditPrice.IsChecked = _modelModify.i_edit_price_sale == 1;
            checkBoxTebate.IsChecked = _modelModify.i_rebate_sale == 1;
            this.textboxDuration.Text = _modelModify.i_duration.ToString();
            this.textboxRemark.Text = _modelModify.v_remark;
            checkboxSelectTechnician.IsChecked = _modelModify.i_select_emp == 1;
            textBoxpxxh.Text = _modelModify.i_pxxh.ToString();
            ZenrarenCheckBoxDaoshiTX.IsChecked = _modelModify.i_kq_dstx == 1;
            ZenrarenCheckBoxVoiceRemind.IsChecked = _modelModify.i_kq_yybb == 1;
            // i_dstx_time must hold a value here. Calling .Value on an empty nullable throws
            // InvalidOperationException, and so does the f_addbell_price line below.
            txtRemindTime.Text = (_modelModify.i_dstx_time).Value.ToString();
            checkboxParticipateinBell.IsChecked = _modelModify.i_item_in_bells == 1;
            checkboxSynchronousBZQ.IsChecked = _modelModify.i_synchronous_bzq == 1;
            checkboxMemZsMoney.IsChecked = _modelModify.i_mem_zsmoney == 1;
            checkboxZuiDiXiaoFei.IsChecked = _modelModify.i_zdxf == 1;
            this.textBoxAddDuration.Text = _modelModify.i_add_bell_duration.ToString();
            this.textBoxAddBellPrice.Text = _modelModify.f_addbell_price.Value.ToString();
            // Stored count n selects index n - 1 and save writes index + 1. For example, stored 3
            // selects index 2 and saves back as 3. Stored 0 selects index 8, which saves as 9.
            if (_modelModify.i_employee_amount == 0)
            {
                this.ComboBoxSelectEmpAmount.SelectedIndex = 8;
            }
            else
            {
                this.ComboBoxSelectEmpAmount.SelectedIndex = (int)_modelModify.i_employee_amount - 1;
            }
            // Role 0 leaves the placeholder selected by LoadBaseServerRolesData. A pk that is not
            // in the list sets SelectWorkRoleItem to null, and save then leaves the stored role
            // fields unchanged.
            if (_modelModify.i_work_role != 0)
            {
                if (this.WorkRoleDatas != null)
                {
                    this.SelectWorkRoleItem = WorkRoleDatas.Where(e => e.pk == _modelModify.i_work_role).FirstOrDefault();
                    this.ComboWorkBoxItem.SelectedItem = this.SelectWorkRoleItem;
                }
            }

            // Each commission block uses the same mapping: stored type 0 selects index 0 and shows
            // the money label, and any other value selects index 1 and shows the rate label. The
            // value text is set after the index because the combo's SelectionChanged handler
            // resets the box to "0".
            if (_modelModify.i_fzdktc_type == 0)
            {
                comboBoxfzdk.SelectedIndex = 0;
                labfzdkMoney.Visibility = Visibility.Visible;
                labfzdkRate.Visibility = Visibility.Collapsed;
            }
            else
            {
                comboBoxfzdk.SelectedIndex = 1;
                labfzdkMoney.Visibility = Visibility.Collapsed;
                labfzdkRate.Visibility = Visibility.Visible;
            }
            // Must follow the index change above. Otherwise the handler's reset to "0" would
            // replace the stored per-minute commission value.
            this.textboxfzdk.Text = _modelModify.f_fzdktc_params.ToString();

            // Per-clock commission, same 0/other mapping, with the value written after the index
            // for the same reason.
            if (_modelModify.i_zdktc_type == 0)
            {
                comboboxzdk.SelectedIndex = 0;
                labzdkMoney.Visibility = Visibility.Visible;
                labzdkRate.Visibility = Visibility.Collapsed;
            }
            else
            {
                comboboxzdk.SelectedIndex = 1;
                labzdkMoney.Visibility = Visibility.Collapsed;
                labzdkRate.Visibility = Visibility.Visible;
            }
            this.textboxzdk.Text = _modelModify.f_zdktc_params.ToString();

            // Overtime (add-clock) commission, same mapping and ordering, backed by
            // i_overtime_tc_type and f_overtime_params.
            if (_modelModify.i_overtime_tc_type == 0)
            {
                comboboxOvertime.SelectedIndex = 0;
                labOvertimeMoney.Visibility = Visibility.Visible;
                labOvertimeRate.Visibility = Visibility.Collapsed;
            }
            else
            {
                comboboxOvertime.SelectedIndex = 1;
                labOvertimeMoney.Visibility = Visibility.Collapsed;
                labOvertimeRate.Visibility = Visibility.Visible;
            }
            this.textboxOvertime.Text = _modelModify.f_overtime_params.ToString();

            // Call-clock commission, same mapping and ordering, backed by i_call_type and
            // f_call_params.
            if (_modelModify.i_call_type == 0)
            {
                comboboxCallClock.SelectedIndex = 0;
                labCallClockMoney.Visibility = Visibility.Visible;
                labCallClockRate.Visibility = Visibility.Collapsed;
            }
            else
            {
                comboboxCallClock.SelectedIndex = 1;
                labCallClockMoney.Visibility = Visibility.Collapsed;
                labCallClockRate.Visibility = Visibility.Visible;
            }
            this.textboxCallClock.Text = _modelModify.f_call_params.ToString();

            // Select-clock commission, same mapping and ordering, backed by i_select_type and
            // f_select_params.
            if (_modelModify.i_select_type == 0)
            {
                comboboxClockSelect.SelectedIndex = 0;
                labClockSelectMoney.Visibility = Visibility.Visible;
                labClockSelectRate.Visibility = Visibility.Collapsed;
            }
            else
            {
                comboboxClockSelect.SelectedIndex = 1;
                labClockSelectMoney.Visibility = Visibility.Collapsed;
                labClockSelectRate.Visibility = Visibility.Visible;
            }
            this.textboxClockSelect.Text = _modelModify.f_select_params.ToString();

            // Parallel add-bell commission, same mapping and ordering, backed by i_addbell_type
            // and f_addbell_params.
            if (_modelModify.i_addbell_type == 0)
            {
                comboboxClockAddBell.SelectedIndex = 0;
                labClockAddBellMoney.Visibility = Visibility.Visible;
                labClockAddBellRate.Visibility = Visibility.Collapsed;
            }
            else
            {
                comboboxClockAddBell.SelectedIndex = 1;
                labClockAddBellMoney.Visibility = Visibility.Collapsed;
                labClockAddBellRate.Visibility = Visibility.Visible;
            }
            this.textboxClockAddBell.Text = _modelModify.f_addbell_params.ToString();
        } 
        /// <summary>
        /// 加载角色
        /// </summary>
        private void LoadBaseServerRolesData()
        {
            // Builds the role list with a placeholder first. The placeholder has pk 0 and the
            // "--不设置--" name. It becomes the only entry when the manager returns null or an empty
            // list, and is inserted at index 0 otherwise.
            List<base_server_work_role> workRoleAllDatas = RulesManager.Instance.GetReservationInfoModelList();
            base_server_work_role model = new base_server_work_role();
            model.pk = 0;
            model.v_nmae = "--不设置--";
            if (workRoleAllDatas == null || workRoleAllDatas.Count == 0)
            {
                workRoleAllDatas = new List<base_server_work_role>();
                workRoleAllDatas.Add(model);
            }
            else
            {
                workRoleAllDatas.Insert(0, model);
            }
            // Written to the backing field, so no SelectWorkRoleItem change notification is
            // raised. The WorkRoleDatas assignment below then raises its own.
            _selectWorkRoleItem = workRoleAllDatas.FirstOrDefault();
            WorkRoleDatas = workRoleAllDatas;
        }
        #endregion

        #region 保存
        /// <summary>
        /// Checks run in a fixed order: name present, name free of special characters, unit chosen,
        /// type chosen. The first failure shows a warning and returns without saving anything.
        /// </summary>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Trim makes a name of only spaces count as empty. The special-character check below
            // runs on the untrimmed text.
            if (string.IsNullOrEmpty(textboxName.Text.Trim()))
            {
                MessageBoxHelper.ShowWarning("名称不可为空！");
                return;
            }
            if (this.textboxName.Text.IsSpecialChar())
            {
                MessageBoxHelper.ShowWarning("名称不可含有特殊字符！");
                this.textboxName.SelectAll();
                this.textboxName.Focus();
                return;
            }
            if (SelectUnitItem == null)
            {
                MessageBoxHelper.ShowWarning("请选择项目单位！");
                return;
            }
            if (SelectTypeItem == null)
            {
                MessageBoxHelper.ShowWarning("请选择项目类型！");
                return;
            }
            // Barber and hairdresser versions hide the add-duration panel in initModifyPriceRight.
            // Its box is filled from the duration box here so i_add_bell_duration matches
            // i_duration.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.BarberHairdressingShop:
                case GarviTro.VersionManager.SoftVersionType.HairDresser:
                    this.textBoxAddDuration.Text = this.textboxDuration.Text;
                    break;
                default:
                    break;
            }
            if (_modelModify == null)
            {
                #region 添加操作
                // If another item already has this number (for example, one saved since the form
                // opened), the box is replaced with the number from MaxGetServerItemNo before the
                // model is built.
                base_server_item_info modelExist = GoodsManagement.Instance.GetServiceItemNoModel(this.textboxNo.Text);
                if (modelExist != null)
                {
                    //存在就加 +1
                    this.textboxNo.Text = GoodsManagement.Instance.MaxGetServerItemNo();
                }
                base_server_item_info model = new base_server_item_info();
                model.v_no = this.textboxNo.Text;
                model.v_name = this.textboxName.InputValue;
                model.v_short_code = this.textBoxSortCode.InputValue;
                model.v_barcode = this.textBoxbarCode.InputValue;
                model.i_type_pk = SelectTypeItem.pk;
                model.v_type_no = SelectTypeItem.v_no;
                model.v_type_name = SelectTypeItem.v_name;
                model.i_unit_pk = SelectUnitItem.pk;
                model.v_unit_name = SelectUnitItem.v_name;
                model.f_retail_price = this.textboxRetailPrice.InputValue;
                model.f_purchase_price = this.textboxCostPrice.InputValue;
                // IsChecked is a nullable bool. Comparing with true maps both false and null to 0.
                model.i_purchase_type = this.checkboxCost.IsChecked == true ? 1 : 0;
                model.f_mem_price1 = this.textboxMemPrice1.InputValue;
                model.f_mem_price2 = this.textboxMemPrice2.InputValue;
                model.f_mem_price3 = this.textboxMemPrice3.InputValue;
                model.i_cost_premise = this.checkboxCostPremise.IsChecked == true ? 1 : 0;
                model.i_derate_tickets_flag = this.checkboxDerateTickets.IsChecked == true ? 1 : 0;
                // The decimal InputValue is cast to int, which drops the fraction toward zero:
                // 45.9 becomes 45. A value beyond the int range throws OverflowException.
                model.i_duration = (int)this.textboxDuration.InputValue;
                model.i_add_bell_duration = (int)this.textBoxAddDuration.InputValue;
                model.v_remark = this.textboxRemark.InputValue;
                //按分钟计提
                model.i_fzdktc_type = this.comboBoxfzdk.SelectedIndex;
                model.f_fzdktc_params = this.textboxfzdk.InputValue;
                //兼职的提成
                model.f_txy_tc_money = this.textboxTXYTC.InputValue;
                model.i_txy_tc_modify = this.checkboxModifyTc.IsChecked == true ? 1 : 0; ;
                model.i_edit_price_sale = this.checkBoxEditPrice.IsChecked == true ? 1 : 0;
                model.i_rebate_sale = this.checkBoxTebate.IsChecked == true ? 1 : 0;
                //按钟点计提
                model.i_zdktc_type = this.comboboxzdk.SelectedIndex;
                model.f_zdktc_params = this.textboxzdk.InputValue;
                //加钟计提
                model.i_overtime_tc_type = this.comboboxOvertime.SelectedIndex;
                model.f_overtime_params = this.textboxOvertime.InputValue;
                //中钟计提
                model.i_call_type = this.comboboxCallClock.SelectedIndex;
                model.f_call_params = this.textboxCallClock.InputValue;
                //选下钟计提
                model.i_select_type = this.comboboxClockSelect.SelectedIndex;
                model.f_select_params = this.textboxClockSelect.InputValue;
                //加钟并行提成
                model.i_addbell_type = this.comboboxClockAddBell.SelectedIndex;
                model.f_addbell_params = this.textboxClockAddBell.InputValue;
                model.f_addbell_price = this.textBoxAddBellPrice.InputValue;
                model.i_select_emp = this.checkboxSelectTechnician.IsChecked == true ? 1 : 0;
                model.i_pxxh = (int)this.textBoxpxxh.InputValue;
                // The count is stored as index + 1, so the text "2" at index 2 saves as 3.
                // loadDataModify reverses this by subtracting one.
                model.i_employee_amount = this.ComboBoxSelectEmpAmount.SelectedIndex + 1;
                // With no role selected, i_work_role and v_work_role_name keep the new model's
                // defaults.
                if (this.SelectWorkRoleItem != null)
                {
                    model.i_work_role = this.SelectWorkRoleItem.pk;
                    model.v_work_role_name = this.SelectWorkRoleItem.v_nmae;
                }

                model.i_kq_dstx = this.ZenrarenCheckBoxDaoshiTX.IsChecked == true ? 1 : 0;
                model.i_kq_yybb = this.ZenrarenCheckBoxVoiceRemind.IsChecked == true ? 1 : 0;
                // Convert.ToInt32 rounds a decimal to the nearest integer, with halves going to
                // the even neighbour: 2.5 gives 2 and 3.5 gives 4. The (int) casts above truncate
                // instead.
                model.i_dstx_time = Convert.ToInt32(this.txtRemindTime.InputValue);
                model.i_synchronous_bzq = this.checkboxSynchronousBZQ.IsChecked == true ? 1 : 0;

                model.i_item_in_bells = this.checkboxParticipateinBell.IsChecked == true ? 1 : 0;
                model.i_zdxf = this.checkboxZuiDiXiaoFei.IsChecked == true ? 1 : 0;
                model.i_mem_zsmoney = this.checkboxMemZsMoney.IsChecked == true ? 1 : 0;
                //添加项目
                model.i_operater_pk = PublicVariables.CurrentUser.pk;
                model.t_createtime = DateTime.Now;
                model.v_operater = PublicVariables.CurrentUser.v_name;
                // Follow-up steps run only when the add reports success: web notify, success
                // message, staff assignment prompt, log, then clearing the form for the next
                // entry.
                bool bl = GoodsManagement.Instance.AddServiceItem(model);
                if (bl)
                {
                    WebServiceManager.Instance.AddServiceInfo(model.v_no);
                    MessageBoxHelper.Success("保存成功");
                    // Runs after the success message and may show its own yes/no prompt. The item
                    // is already stored whatever the answer.
                    AddServiceStaff(model);
                    string log = string.Format("操作人:{0}【{1}】新增一条{2}【{3}】日志", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name, model.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                    // The window stays open after an add. Name and short code are cleared, and the
                    // number is re-queried so the next entry gets a fresh one. Other fields keep
                    // their values.
                    this.textboxName.Text = "";
                    this.textBoxSortCode.Text = "";
                    LoadMaxNo();//重新加载编号
                }
                else
                {
                    // On failure the form keeps every entered value, so the user can retry.
                    MessageBoxHelper.Error("保存失败");
                    return;
                }
                #endregion 添加操作
            }
            else
            {
                #region 修改操作
                // Writes straight into the object given to the constructor. Those in-memory
                // changes remain even if the update below reports failure.
                _modelModify.v_no = this.textboxNo.Text;
                // The edit branch reads .Text for name, short code, barcode and remark, while the
                // add branch reads InputValue for the same fields.
                _modelModify.v_name = this.textboxName.Text;
                _modelModify.v_short_code = this.textBoxSortCode.Text;
                _modelModify.v_barcode = this.textBoxbarCode.Text;
                _modelModify.i_type_pk = SelectTypeItem.pk;
                _modelModify.v_type_no = SelectTypeItem.v_no;
                _modelModify.v_type_name = SelectTypeItem.v_name;
                _modelModify.v_unit_name = SelectUnitItem.v_name;
                _modelModify.i_unit_pk = SelectUnitItem.pk;
                _modelModify.f_retail_price = this.textboxRetailPrice.InputValue;
                _modelModify.f_purchase_price = this.textboxCostPrice.InputValue;
                _modelModify.i_purchase_type = this.checkboxCost.IsChecked == true ? 1 : 0;
                _modelModify.f_mem_price1 = this.textboxMemPrice1.InputValue;
                _modelModify.f_mem_price2 = this.textboxMemPrice2.InputValue;
                _modelModify.f_mem_price3 = this.textboxMemPrice3.InputValue;
                _modelModify.i_cost_premise = this.checkboxCostPremise.IsChecked == true ? 1 : 0;
                _modelModify.i_derate_tickets_flag = this.checkboxDerateTickets.IsChecked == true ? 1 : 0;
                _modelModify.i_duration = (int)this.textboxDuration.InputValue;
                _modelModify.i_add_bell_duration = (int)this.textBoxAddDuration.InputValue;
                _modelModify.v_remark = this.textboxRemark.Text;
                _modelModify.i_fzdktc_type = this.comboBoxfzdk.SelectedIndex;
                _modelModify.f_fzdktc_params = this.textboxfzdk.InputValue;
                //兼职的提成
                _modelModify.f_txy_tc_money = this.textboxTXYTC.InputValue;
                _modelModify.i_txy_tc_modify = this.checkboxModifyTc.IsChecked == true ? 1 : 0; ;
                _modelModify.i_edit_price_sale = this.checkBoxEditPrice.IsChecked == true ? 1 : 0;
                _modelModify.i_rebate_sale = this.checkBoxTebate.IsChecked == true ? 1 : 0;

                _modelModify.i_zdktc_type = this.comboboxzdk.SelectedIndex;
                _modelModify.f_zdktc_params = this.textboxzdk.InputValue;
                //加钟计提
                _modelModify.i_overtime_tc_type = this.comboboxOvertime.SelectedIndex;
                _modelModify.f_overtime_params = this.textboxOvertime.InputValue;
                //中钟计提
                _modelModify.i_call_type = this.comboboxCallClock.SelectedIndex;
                _modelModify.f_call_params = this.textboxCallClock.InputValue;
                //选下钟计提
                _modelModify.i_select_type = this.comboboxClockSelect.SelectedIndex;
                _modelModify.f_select_params = this.textboxClockSelect.InputValue;
                //加钟并行提成
                _modelModify.i_addbell_type = this.comboboxClockAddBell.SelectedIndex;
                _modelModify.f_addbell_params = this.textboxClockAddBell.InputValue;
                _modelModify.f_addbell_price = this.textBoxAddBellPrice.InputValue;
                if (this.SelectWorkRoleItem != null)
                {
                    _modelModify.i_work_role = this.SelectWorkRoleItem.pk;
                    _modelModify.v_work_role_name = this.SelectWorkRoleItem.v_nmae;
                }
                _modelModify.i_select_emp = this.checkboxSelectTechnician.IsChecked == true ? 1 : 0;
                _modelModify.i_pxxh = (int)this.textBoxpxxh.InputValue;
                _modelModify.i_kq_dstx = this.ZenrarenCheckBoxDaoshiTX.IsChecked == true ? 1 : 0;
                _modelModify.i_kq_yybb = this.ZenrarenCheckBoxVoiceRemind.IsChecked == true ? 1 : 0;
                _modelModify.i_dstx_time = Convert.ToInt32(this.txtRemindTime.InputValue);
                _modelModify.i_synchronous_bzq = this.checkboxSynchronousBZQ.IsChecked == true ? 1 : 0;

                _modelModify.i_item_in_bells = this.checkboxParticipateinBell.IsChecked == true ? 1 : 0;
                //下钟作钟人数
                _modelModify.i_employee_amount = this.ComboBoxSelectEmpAmount.SelectedIndex + 1;
                _modelModify.i_zdxf = this.checkboxZuiDiXiaoFei.IsChecked == true ? 1 : 0;
                _modelModify.i_mem_zsmoney = this.checkboxMemZsMoney.IsChecked == true ? 1 : 0;
                //修改项目
                bool bl = GoodsManagement.Instance.UpdateServiceItem(_modelModify);
                if (bl)
                {
                    WebServiceManager.Instance.UpdateServiceInfo(_modelModify.v_no);
                    GoodsManagement.Instance.modifyDataServerItemValue(_modelModify.v_name, _modelModify.pk);
                    MessageBoxHelper.Success("修改成功");
                    string log = string.Format("操作人:{0}【{1}】修改一条{2}【{3}】日志", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _modelModify.v_name, _modelModify.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.Error("修改失败");
                    return;
                }
                #endregion
            }
        }
        /// <summary>
        /// Offers to link the newly added item to every employee. It returns early when the clock
        /// setting is off, when there are no employees, when the item cannot be re-read by number,
        /// or when the user declines.
        /// </summary>
        private void AddServiceStaff(base_server_item_info itemModel)
        {
            //表示没有开启上钟，那么就没有再需要添加，上钟受控于哪个开关
            bool enabled = SchedulingWorkManager.loadOpenClockRoomParament();
            if (!enabled) return;
            List<emp_staff_info> empModels = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
            if (empModels == null || empModels.Count == 0) return;

            // Re-reads the saved item by v_no so the links use the pk of the stored record.
            itemModel = GoodsManagement.Instance.GetServiceItemNoModel(itemModel.v_no);
            if (itemModel == null) return;

            // The prompt text comes from the language lookup keyed by the title field.
            // ShowDialog's result is used directly as a yes/no bool.
            var result = MessageBoxHelper.ShowDialog(LanauageManager.GetStringByKey(this.title, "TWo"));
            // Any answer other than yes skips the assignment; the item itself is already
            // saved.
            if(!result)
            {
                return;
            }
            // Creates one link record and one "项目服务" log entry per employee, all stamped with the
            // current user and time.
            foreach (emp_staff_info empModel in empModels)
            {
                base_attendance_staff_server staffModel = new base_attendance_staff_server();
                staffModel.i_staff_pk = empModel.pk;
                staffModel.i_server_pk = itemModel.pk;
                staffModel.i_operate_pk = PublicVariables.CurrentUser.pk;
                staffModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                staffModel.t_create_time = DateTime.Now;
                AttendanceShiftManager.Instance.AddStaffServerModel(staffModel);
                string logInfo = string.Format("操作人:{0}【{1}】将【{2}】【{3}】添加至【{4}】【{5}】项目服务", 
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                    empModel.v_name,
                    empModel.v_no,
                    itemModel.v_name, itemModel.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("项目服务", logInfo);
            }
        }
        #endregion

        #region 编辑项目时的编辑记录
        /// <summary>
        /// 名称改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Regenerates the short code from the name's spelling code on every name change,
            // replacing whatever the user typed in the short-code box.
            string str = PinYinLogogramToString.GetSpellCode(this.textboxName.InputValue);
            this.textBoxSortCode.Text = str;
        }
        /// <summary>
        /// 提成方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxfzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The rate mode limits the value box to 100 and allows decimals. The money mode
            // removes the limit and uses the Number input type.
            int rateMax = 100;
            // The label field is still null while the XAML is being loaded, and selection changes
            // made during that time stop here.
            if (labfzdkRate == null)
            {
                return;
            }
            string log = "";
            if (comboBoxfzdk.SelectedIndex == 0)
            {
                labfzdkMoney.Visibility = Visibility.Visible;
                labfzdkRate.Visibility = Visibility.Collapsed;
                textboxfzdk.Max = null;
                textboxfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Number;
            }
            else
            {
                labfzdkMoney.Visibility = Visibility.Collapsed;
                labfzdkRate.Visibility = Visibility.Visible;
                textboxfzdk.Max = rateMax;
                textboxfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decimal;
            }
            // Every mode switch resets the value to "0", in both add and edit mode, because an old
            // amount is not meaningful under the other mode.
            textboxfzdk.Text = "0";
            if (_modelModify == null)
            {
                return;
            }
            // In edit mode, the stored item is fetched fresh and compared with the new index. A
            // log is written only when they differ, so switching back to the stored mode writes
            // nothing.
            base_server_item_info model = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (comboBoxfzdk.SelectedIndex == 0)
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_fzdktc_type != comboBoxfzdk.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】按分钟计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1", 
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no, 
                    textboxName.Text, 
                    LanauageManager.GetStringByKey(this.labfzdkRate.Name, "labRate"),
                    LanauageManager.GetStringByKey(this.labfzdkRate.Name, "labRate"),
                    LanauageManager.GetStringByKey(this.labfzdkRate.Name, "labRate"),
                    LanauageManager.GetStringByKey(this.labfzdkMoney.Name, "labMoney"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
                return;
            }
            else
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_fzdktc_type != comboBoxfzdk.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】按分钟计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labfzdkRate.Name, "labRate"),
                    LanauageManager.GetStringByKey(this.labfzdkMoney.Name, "labMoney"),
                    LanauageManager.GetStringByKey(this.labfzdkRate.Name, "labRate"),
                    LanauageManager.GetStringByKey(this.labfzdkRate.Name, "labRate"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// Edit mode only. Each time the per-minute value box loses focus while its value differs
        /// from the stored f_fzdktc_params, an entry is logged. With stored 10 and typed 12,
        /// leaving the box twice writes two entries.
        /// </summary>
        private void textboxfzdk_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_modelModify == null)
            {
                return;
            }
            var result = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (result != null)
            {
                if (result.f_fzdktc_params != textboxfzdk.InputValue)
                {
                    string log = string.Format("操作员:{0}【{1}】在修改项目【{2}】的按分钟计提的【{3}】由【{4}】修改为【{5}】",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        textboxName.Text,
                        LanauageManager.GetStringByKey(this.labfzdkRate.Name, "labRate"),
                        result.f_fzdktc_params,
                        LanauageManager.GetStringByKey(this.labfzdkRate.Name, "labRate"),
                        textboxfzdk.InputValue);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 按钟提程方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Per-clock commission mode switch, the same as the per-minute handler: cap 100 with
            // decimals for rate, no cap for money, reset to "0", and a log only when it differs
            // from the stored i_zdktc_type.
            int rateMax = 100;
            // Guards against the call during XAML loading, before labzdkRate is assigned.
            if (labzdkRate == null)
            {
                return;
            }
            string log = "";
            if (comboboxzdk.SelectedIndex == 0)
            {
                labzdkMoney.Visibility = Visibility.Visible;
                labzdkRate.Visibility = Visibility.Collapsed;
                textboxzdk.Max = null;
                textboxzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Number;
            }
            else
            {
                labzdkMoney.Visibility = Visibility.Collapsed;
                labzdkRate.Visibility = Visibility.Visible;
                textboxzdk.Max = rateMax;
                textboxzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decimal;
            }
            textboxzdk.Text = "0";
            if (_modelModify == null)
            {
                return;
            }
            // The stored item is re-read on every switch, so the comparison is always against the
            // saved mode rather than the previous selection.
            base_server_item_info model = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (comboboxzdk.SelectedIndex == 0)
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_zdktc_type != comboboxzdk.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】按钟提成方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labzdkRate.Name, "labRate"),
                    LanauageManager.GetStringByKey(this.labzdkRate.Name, "labRate"),
                    LanauageManager.GetStringByKey(this.labzdkRate.Name, "labMoney"),
                    LanauageManager.GetStringByKey(this.labzdkMoney.Name, "labMoney"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
                return;
            }
            else//加钟提成方式
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_zdktc_type != comboboxzdk.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】按钟提成方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labzdkRate.Name, "labRate"),
                    LanauageManager.GetStringByKey(this.labzdkMoney.Name, "labMoney"),
                    LanauageManager.GetStringByKey(this.labzdkRate.Name, "labMoney"),
                    LanauageManager.GetStringByKey(this.labzdkRate.Name, "labRate"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// Edit mode only. Logs whenever the per-clock value differs from the stored f_zdktc_params
        /// when focus leaves, once per focus loss.
        /// </summary>
        private void textboxzdk_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_modelModify == null)
            {
                return;
            }
            var result = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (result != null)
            {
                if (result.f_zdktc_params != textboxzdk.InputValue)
                {
                    string log = string.Format("操作员:{0}【{1}】在修改项目【{2}】的按钟提成的【{3}】由【{4}】修改为【{5}】", 
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        textboxName.Text,
                        LanauageManager.GetStringByKey(this.labzdkRate.Name, "labMoney"),
                        result.f_zdktc_params, 
                        LanauageManager.GetStringByKey(this.labzdkRate.Name, "labMoney"),
                        textboxzdk.InputValue);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 加钟提成更改方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxOvertime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Overtime commission mode switch with the same pattern, compared against the stored
            // i_overtime_tc_type.
            int rateMax = 100;
            if (labOvertimeRate == null)
            {
                return;
            }
            string log = "";
            if (comboboxOvertime.SelectedIndex == 0)
            {
                labOvertimeMoney.Visibility = Visibility.Visible;
                labOvertimeRate.Visibility = Visibility.Collapsed;
                textboxOvertime.Max = null;
                textboxOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Number;
            }
            else
            {
                labOvertimeMoney.Visibility = Visibility.Collapsed;
                labOvertimeRate.Visibility = Visibility.Visible;
                textboxOvertime.Max = rateMax;
                textboxOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decimal;
            }
            // Resets the overtime value on every switch. In edit mode, loadDataModify writes the
            // stored value after selecting the index.
            textboxOvertime.Text = "0";
            if (_modelModify == null)
            {
                return;
            }
            base_server_item_info model = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (comboboxOvertime.SelectedIndex == 0)
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_overtime_tc_type != comboboxOvertime.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】加钟计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labOvertimeRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labOvertimeRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labOvertimeRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labOvertimeMoney.Name, "labMoney"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
                return;
            }
            else//加钟提成方式
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_overtime_tc_type != comboboxOvertime.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】加钟计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labOvertimeRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labOvertimeMoney.Name, "labMoney"),
                    LanauageManager.GetStringByKey(this.labOvertimeRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labOvertimeRate.Name, "labMoneyPost"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 加钟提点设置框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textboxOvertime_LostFocus(object sender, RoutedEventArgs e)
        {
            // Edit mode only. Compares the overtime box with the stored f_overtime_params on each
            // focus loss and logs when they differ.
            if (_modelModify == null)
            {
                return;
            }
            var result = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (result != null)
            {
                if (result.f_overtime_params != textboxOvertime.InputValue)
                {
                    string log = string.Format("操作员:{0}【{1}】在修改项目【{2}】的加钟提成的【{3}】由【{4}】修改为【{5}】",
                                   PublicVariables.CurrentUser.v_name,
                                   PublicVariables.CurrentUser.v_no,
                                   textboxName.Text,
                                   LanauageManager.GetStringByKey(this.labOvertimeRate.Name, "labMoneyPost"),
                                   result.f_overtime_params,
                                   LanauageManager.GetStringByKey(this.labOvertimeRate.Name, "labMoneyPost"),
                                   textboxOvertime.InputValue);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 提成计提更改方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxCallClock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Call-clock commission mode switch with the same pattern, compared against the stored
            // i_call_type.
            int rateMax = 100;
            if (labCallClockRate == null)
            {
                return;
            }
            string log = "";
            if (comboboxCallClock.SelectedIndex == 0)
            {
                labCallClockMoney.Visibility = Visibility.Visible;
                labCallClockRate.Visibility = Visibility.Collapsed;
                textboxCallClock.Max = null;
                textboxCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Number;
            }
            else
            {
                labCallClockMoney.Visibility = Visibility.Collapsed;
                labCallClockRate.Visibility = Visibility.Visible;
                textboxCallClock.Max = rateMax;
                textboxCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decimal;
            }
            textboxCallClock.Text = "0";
            if (_modelModify == null)
            {
                return;
            }
            // Fetches the stored item again. A null result ends the handler without logging.
            base_server_item_info model = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (comboboxCallClock.SelectedIndex == 0)
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_call_type != comboboxCallClock.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】中钟计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labCallClockRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labCallClockRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labCallClockRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labCallClockMoney.Name, "labMoney"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
                return;
            }
            else//加钟提成方式
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_call_type != comboboxCallClock.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】中钟计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labCallClockRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labCallClockMoney.Name, "labMoney"),
                    LanauageManager.GetStringByKey(this.labCallClockRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labCallClockRate.Name, "labMoneyPost"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 中钟计提提点部分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textboxCallClock_LostFocus(object sender, RoutedEventArgs e)
        {
            // Edit mode only. Logs a change of the call-clock value against the stored
            // f_call_params each time focus leaves while they differ.
            if (_modelModify == null)
            {
                return;
            }
            var result = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (result != null)
            {
                if (result.f_call_params != textboxCallClock.InputValue)
                {
                    string log = string.Format("操作员:{0}【{1}】在修改项目【{2}】的中钟计提的【{3}】由【{4}】修改为【{5}】",
                                  PublicVariables.CurrentUser.v_name,
                                  PublicVariables.CurrentUser.v_no,
                                  textboxName.Text,
                                  LanauageManager.GetStringByKey(this.labCallClockRate.Name, "labMoneyPost"),
                       result.f_call_params,
                       LanauageManager.GetStringByKey(this.labCallClockRate.Name, "labMoneyPost"),
                       textboxCallClock.InputValue);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 选下钟提成方式设置框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxClockSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Select-clock commission mode switch with the same pattern, compared against the
            // stored i_select_type.
            int rateMax = 100;
            if (labClockSelectRate == null)
            {
                return;
            }
            string log = "";
            if (comboboxClockSelect.SelectedIndex == 0)
            {
                labClockSelectMoney.Visibility = Visibility.Visible;
                labClockSelectRate.Visibility = Visibility.Collapsed;
                textboxClockSelect.Max = null;
                textboxClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Number;
            }
            else
            {
                labClockSelectMoney.Visibility = Visibility.Collapsed;
                labClockSelectRate.Visibility = Visibility.Visible;
                textboxClockSelect.Max = rateMax;
                textboxClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decimal;
            }
            // Switching modes always zeroes the select-clock value before any edit-mode
            // comparison.
            textboxClockSelect.Text = "0";
            if (_modelModify == null)
            {
                return;
            }
            base_server_item_info model = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (comboboxClockSelect.SelectedIndex == 0)
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_select_type != comboboxClockSelect.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】选下钟计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labClockSelectRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockSelectRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockSelectRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockSelectMoney.Name, "labMoney"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
                return;
            }
            else//加钟提成方式
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_select_type != comboboxClockSelect.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】选下钟计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labClockSelectRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockSelectMoney.Name, "labMoney"),
                    LanauageManager.GetStringByKey(this.labClockSelectRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockSelectRate.Name, "labMoneyPost"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 选下钟计提设置提点部分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textboxClockSelect_LostFocus(object sender, RoutedEventArgs e)
        {
            // Edit mode only. Logs a change of the select-clock value against the stored
            // f_select_params on each focus loss while they differ.
            if (_modelModify == null)
            {
                return;
            }
            var result = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (result != null)
            {
                if (result.f_select_params != textboxClockSelect.InputValue)
                {
                    string log = string.Format("操作员:{0}【{1}】在修改项目【{2}】的选下钟提成的【{3}】由【{4}】修改为【{5}】", 
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        textboxName.Text, 
                        LanauageManager.GetStringByKey(this.labClockSelectRate.Name, "labMoneyPost"),
                        result.f_select_params,
                        LanauageManager.GetStringByKey(this.labClockSelectRate.Name, "labMoneyPost"),
                        textboxClockSelect.InputValue);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 加钟并行计提方式设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxClockAddBell_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Parallel add-bell commission mode switch with the same pattern, compared against the
            // stored i_addbell_type.
            int rateMax = 100;
            if (labClockAddBellRate == null)
            {
                return;
            }
            string log = "";
            if (comboboxClockAddBell.SelectedIndex == 0)
            {
                labClockAddBellMoney.Visibility = Visibility.Visible;
                labClockAddBellRate.Visibility = Visibility.Collapsed;
                textboxClockAddBell.Max = null;
                textboxClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Number;
            }
            else
            {
                labClockAddBellMoney.Visibility = Visibility.Collapsed;
                labClockAddBellRate.Visibility = Visibility.Visible;
                textboxClockAddBell.Max = rateMax;
                textboxClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decimal;
            }
            textboxClockAddBell.Text = "0";
            if (_modelModify == null)
            {
                return;
            }
            // The stored item is read fresh, as in the other switches. A null result ends the
            // handler without logging.
            base_server_item_info model = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (comboboxClockAddBell.SelectedIndex == 0)
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_addbell_type != comboboxClockAddBell.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】加钟并行提成计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labClockAddBellRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockAddBellRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockAddBellRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockAddBellMoney.Name, "labMoney"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
                return;
            }
            else//加钟提成方式
            {
                if (model == null)
                {
                    return;
                }
                if (model.i_addbell_type != comboboxClockAddBell.SelectedIndex)
                {
                    log = string.Format("操作员:{0}【{1}】修改项目【{2}】加钟并行提成计提方式由【{3}】改为【{4}】,提成设置由【{5}】:1改为【{6}】:1",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    textboxName.Text,
                    LanauageManager.GetStringByKey(this.labClockAddBellRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockAddBellMoney.Name, "labMoney"),
                    LanauageManager.GetStringByKey(this.labClockAddBellRate.Name, "labMoneyPost"),
                    LanauageManager.GetStringByKey(this.labClockAddBellRate.Name, "labMoneyPost"));
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        /// <summary>
        /// 加钟并行提成部分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textboxClockAddBell_LostFocus(object sender, RoutedEventArgs e)
        {
            // Edit mode only. Logs a change of the add-bell value against the stored
            // f_addbell_params on each focus loss while they differ.
            if (_modelModify == null)
            {
                return;
            }
            var result = GoodsManagement.Instance.GetServiceItemModel(_modelModify.pk);
            if (result != null)
            {
                if (result.f_addbell_params != textboxClockAddBell.InputValue)
                {
                    string log = string.Format("操作员:{0}【{1}】在修改项目【{2}】的加钟并行提成的【{3}】由【{4}】修改为【{5}】", 
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no, 
                        textboxName.Text, 
                        LanauageManager.GetStringByKey(this.labClockAddBellRate.Name, "labMoneyPost"),
                       result.f_addbell_params,
                        LanauageManager.GetStringByKey(this.labClockAddBellRate.Name, "labMoneyPost"),
                        textboxClockAddBell.InputValue);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("基础信息-项目服务", log);
                }
            }
        }
        #endregion
        /// <summary>
        /// 零售价离开时，加钟价格为空则取零售价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textboxRetailPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            // Copies the retail price into the add-bell price only when retail is non-zero and
            // add-bell is still zero. Retail 98 with add-bell 0 gives 98, and an add-bell of 50 is
            // kept.
            if (textboxRetailPrice.InputValue != 0)
            {
                if (textBoxAddBellPrice.InputValue == 0)
                {
                    textBoxAddBellPrice.Text = textboxRetailPrice.Text;
                }
            }
        }
        /// <summary>
        /// 打开项目单位界面。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void butUnit_Click(object sender, RoutedEventArgs e)
        {
            // The unit dialog is modal, so the reload below runs only after it closes and sees any
            // units added there.
            Unit u = new Unit();
            u.Owner = this;
            u.ShowDialog();

            UnitDatas = GoodsManagement.Instance.GetGoodsUnitModelList();
            // Reloading always selects the first unit, replacing whatever unit was chosen before
            // the dialog opened.
            ComboBoxUnit.SelectedIndex = 0;
        }
        /// <summary>
        /// 会员价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MemPrice_Click(object sender, RoutedEventArgs e)
        {
            // Passes member prices 2 and 3 into the dialog. Its delegate hands the result back
            // through selectedModel.
            MemPrice t = new MemPrice();
            t.Owner = this;
            t.MemPriceTwo = textboxMemPrice2.InputValue;
            t.MemPriceThree = textboxMemPrice3.InputValue;
            t.selectedMoneyDelegate += new MemPrice.SelectedDishesInfoDataGridViewRowDelegate(selectedModel);
            t.ShowDialog();
        }

        public void selectedModel(List<decimal> Lists)
        {
            // Index 0 goes to member price 2 and index 1 to member price 3. A list with fewer than
            // two entries throws ArgumentOutOfRangeException.
            textboxMemPrice2.InputValue = Lists[0];
            textboxMemPrice3.InputValue = Lists[1];
        }

        /// <summary>
        /// Toggling the cost checkbox clears the cost box. Checked limits it to 100 with decimals,
        /// and unchecked removes the limit and uses the Number input type. Save stores the state in
        /// i_purchase_type.
        /// </summary>
        private void checkboxCost_Click(object sender, RoutedEventArgs e)
        {
            int rateMax = 100;
            if (textboxCostPrice == null)
            {
                return;
            }
            textboxCostPrice.Text = null;
            // Click is raised by user toggles. Setting IsChecked in code, as loadDataModify does,
            // does not raise it, and an indeterminate state matches neither branch.
            if (checkboxCost.IsChecked == true)
            {
                textboxCostPrice.Max = rateMax;
                textboxCostPrice.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decimal;
            }
            else if (checkboxCost.IsChecked == false)
            {
                textboxCostPrice.Max = null;
                textboxCostPrice.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Number;
            }
        }
        /// <summary>
        /// 根据版本判断
        /// </summary>
        private void initModifyPriceRight()
        {
            // Version-specific layout. Barber, hairdresser and shower hide the staffing and
            // add-bell controls and relabel duration. Foot, KTV and All hide the cost fields and
            // show the three clock commission panels. Any other version keeps the layout as
            // loaded.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.BarberHairdressingShop:
                    this.ComboBoxSelectEmpAmount.Visibility = Visibility.Collapsed;
                    this.WrapPanelSelectEmpAmount.Visibility = Visibility.Collapsed;
                    this.checkboxSelectTechnician.Content = "选员工为主技";
                    this.checkboxParticipateinBell.Visibility = Visibility.Collapsed;
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    this.checkboxParticipateinBell.Visibility = Visibility.Collapsed;
                    // Hiding the add-duration panel here matches the save handler, which copies
                    // the duration into it for barber and hairdresser versions.
                    this.WrapPanelAddDuration.Visibility = Visibility.Collapsed;
                    this.WrapPanelAddPrice.Visibility = Visibility.Collapsed;
                    this.LabelsDuration.Content = "用时:";
                    break;
                case GarviTro.VersionManager.SoftVersionType.HairDresser:
                    this.ComboBoxSelectEmpAmount.Visibility = Visibility.Collapsed;
                    this.WrapPanelSelectEmpAmount.Visibility = Visibility.Collapsed;
                    this.checkboxSelectTechnician.Content = "选员工为主技";
                    this.checkboxParticipateinBell.Visibility = Visibility.Collapsed;
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    this.gridServerAndSound.Visibility = Visibility.Collapsed;
                    this.checkboxParticipateinBell.Visibility = Visibility.Collapsed;
                    this.WrapPanelAddDuration.Visibility = Visibility.Collapsed;
                    this.WrapPanelAddPrice.Visibility = Visibility.Collapsed;
                    this.LabelsDuration.Content = "用时:";
                    this.checkboxZuiDiXiaoFei.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.FootTechnician:
                case GarviTro.VersionManager.SoftVersionType.KTVPackageRoom:
                case GarviTro.VersionManager.SoftVersionType.All:
                    this.WrapPanelChenBenJia.Visibility = Visibility.Collapsed;
                    this.checkboxCostPremise.Visibility = Visibility.Collapsed;
                    wpCallClock.Visibility = Visibility.Visible;
                    wpSelectClock.Visibility = Visibility.Visible;
                    wpAddBellClock.Visibility = Visibility.Visible;
                    break;
                case GarviTro.VersionManager.SoftVersionType.Shower:
                    this.wpPaiBan.Visibility = Visibility.Collapsed;
                    this.WrapPanelSelectEmpAmount.Visibility = Visibility.Collapsed;
                    this.checkboxSelectTechnician.Content = "选员工为主技";
                    this.checkboxParticipateinBell.Visibility = Visibility.Collapsed;
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    this.checkboxDerateTickets.Visibility = Visibility.Collapsed;
                    this.WrapPanelAddDuration.Visibility = Visibility.Collapsed;
                    this.WrapPanelAddPrice.Visibility = Visibility.Collapsed;
                    this.LabelsDuration.Content = "用时:";
                    this.checkboxZuiDiXiaoFei.Visibility = Visibility.Collapsed;
                    // Only the shower version changes the window size, setting the height to 700.
                    this.Height = 700;
                    break;
            }
        }
    }
}

/*
 * Lets the user edit the front-desk staff display and clock settings kept as device settings, and
 * reorder each service's staff work queue on the server. WindowBase_Loaded first applies edition
 * rules through LoadParameterInfo. It then reads each stored key into both a control and a
 * baseline field. SaveDateToDB, run by the save button, writes the keys whose control value
 * differs from that baseline, plus two keys it writes every time. If any compared key changed, it
 * refreshes the main window's staff list. On the auto-sort tab, queues are fetched asynchronously
 * and rebuilt on the UI thread by GetCurrentUserWorkCallback. A map from service pk to grid row
 * restores the staff grid selection after each move or reset. A counter shared by the clock
 * display check box handlers limits those boxes to four checked at once.
 */
namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// class StaffStateSettingWindow 
    /// 员工状态设置UI
    /// </summary>
    public partial class StaffStateSettingWindow : FenteTia.Template.WindowBase
    {
        #region 字段

        /// <summary>
        /// Starts as an empty instance rather than null. Code that reads SelectedServerModelInfo.pk
        /// before any queue fetch therefore gets that instance's default pk instead of failing.
        /// </summary>
        private ServerModelInfo _selectedServerModelInfo = new ServerModelInfo();
        /// <summary>
        /// Row index of the staff grid. It is kept current by grid selection changes and by the
        /// move buttons. The SelectedServerModelInfo setter stores it as the first remembered row
        /// for a service pk it has not seen before.
        /// </summary>
        private int _empModelIndex = 0;
        /// <summary>
        /// Maps a service pk to the staff grid row to reselect after the queues are reloaded. An
        /// entry is added only once per pk, by the SelectedServerModelInfo setter. The move buttons
        /// overwrite entries that already exist and never add new ones.
        /// </summary>
        private Dictionary<int, int> _selectedServerWorkSaveIndexDic = new Dictionary<int, int>();
        /// <summary>
        /// Services shown on the auto-sort tab. GetCurrentUserWorkCallback clears and refills this
        /// same instance rather than assigning a new collection, so existing bindings keep watching
        /// it.
        /// </summary>
        private ObservableCollection<ServerModelInfo> _workServerModelDataSource = new ObservableCollection<ServerModelInfo>();
        /// <summary>
        /// Staff queue of the selected service. A new collection is built from the service's list
        /// each time SelectedServerModelInfo is set to a non-null value.
        /// </summary>
        private ObservableCollection<QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel> _serverStaffWorkModel = new ObservableCollection<QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel>();
        /// <summary>
        /// The fields from here down hold each setting's value as read in WindowBase_Loaded.
        /// SaveDateToDB compares the controls against them and writes a key only when it differs,
        /// then updates the field. When a key is not stored, the size and font fields keep these
        /// starting values: 70 high, 110 wide and font size 12. The same 110 by 70 is used by the
        /// restore button.
        /// </summary>
        private int _i_staff_area_size_height = 70;
        private int _i_staff_area_size_width = 110;
        private int _i_staff_font_size = 12;
        private int _i_staff_automatic_managementopen_state = 0;
        private int _i_enable_accumulate_item_time = 0;
        private int _i_enable_add_clock_accumulate_time = 0;
        private int _i_BoyGril = 0;
        private int _i_StaffDis = 0;
        private int _i_StaffNoDis = 0;
        private int _i_StaffNumType = 0;
        private int _i_show_staff_name = 0;
        private int _i_show_staff_no = 0;
        private int _i_StaffTypeShow = 0;
        private int _i_show_staff_kx = 0;
        private int _i_show_staff_pg = 0;
        private int _i_show_staff_sz = 0;
        private int _i_show_staff_xb = 0;
        private int _i_show_staff_xj = 0;
        private int _i_show_staff_xx = 0;
        private int _i_show_lun_clock = 0;
        private int _i_show_dian_clock = 0;
        private int _i_show_jia_ban = 0;
        private int _i_show_call_clock = 0;
        private int _i_show_select_clock = 0;
        private int _i_show_jia_clock = 0;
        /// <summary>
        /// Count of the six clock display check boxes that are checked. WindowBase_Loaded rebuilds
        /// it from the stored keys. The Checked handlers refuse any check that would take it above
        /// 4, and the Unchecked handlers lower it.
        /// </summary>
        private int _isLunClockFlag = 0;
        private int _i_default_commission_staff = 0;
        private int _i_default_commission_personnel = 0;
        private int _i_hide_commission_amount = 0;
        private int _i_staff_main_swipe_chime = 0;
        private int _i_staff_main_swipe_down_bell = 0;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public StaffStateSettingWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置 SelectedServerModelInfo 的值
        /// </summary>
        public ServerModelInfo SelectedServerModelInfo
        {
            get { return this._selectedServerModelInfo; }

            // A non-null value copies its staff list into a new collection for the grid. The first
            // time its pk is seen, the current _empModelIndex is recorded as the row to restore
            // for that pk. A null value only raises the change notification, and
            // ServerStaffWorkModel keeps its previous list.
            set
            {
                this._selectedServerModelInfo = value;
                if (this._selectedServerModelInfo != null)
                {
                    this.ServerStaffWorkModel = new ObservableCollection<QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel>(this._selectedServerModelInfo.ServerStaffWorkModel);
                    if (!this._selectedServerWorkSaveIndexDic.ContainsKey(this._selectedServerModelInfo.pk))
                    {
                        this._selectedServerWorkSaveIndexDic.Add(this._selectedServerModelInfo.pk, this._empModelIndex);
                    }
                }


                this.OnPropertyChanged("SelectedServerModelInfo");
            }
        }

        /// <summary>
        /// 获取或设置 WorkServerModelDataSource 的值
        /// </summary>
        public ObservableCollection<ServerModelInfo> WorkServerModelDataSource
        {
            get { return this._workServerModelDataSource; }

            // Replacing the collection raises a notification so bindings move to the new instance.
            // The queue callback never does this; it clears and adds to the existing instance
            // instead.
            set
            {
                this._workServerModelDataSource = value;
                this.OnPropertyChanged("WorkServerModelDataSource");
            }
        }

        /// <summary>
        /// 获取或设置 ServerStaffWorkModel 的值
        /// </summary>
        public ObservableCollection<QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel> ServerStaffWorkModel
        {
            get { return this._serverStaffWorkModel; }

            set
            {
                this._serverStaffWorkModel = value;
                this.OnPropertyChanged("ServerStaffWorkModel");
            }
        }

        #endregion

        #region 方法与事件

        /// <summary>
        /// 载入,初始化
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Edition rules run first. Any default that LoadParameterInfo sets on a check box is
            // replaced by the stored value read below, whenever that key exists.
            this.LoadParameterInfo();
            // Reset before the six clock display keys are read. Each of those keys stored as "1"
            // adds one to the count.
            this._isLunClockFlag = 0;
            // 加载分桌位布台
            string i_staff_automatic_managementopen_state = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
            // Each block below reads one device setting. Null means the key was never stored, so
            // the control keeps its XAML state and the field keeps its starting value. In these
            // int.Parse blocks the stored text must be a whole number, since int.Parse accepts
            // nothing else. The parsed value becomes the baseline that SaveDateToDB compares
            // against.
            if (i_staff_automatic_managementopen_state != null)
            {
                this._i_staff_automatic_managementopen_state = int.Parse(i_staff_automatic_managementopen_state);
                // Only 1 checks the box; 0 or any other number unchecks it. The field keeps the
                // exact number read, so the first save writes 0 or 1 whenever the stored number
                // was something else.
                this.TzxCheckBoxOpenTableSinglePoint.IsChecked = this._i_staff_automatic_managementopen_state == 1 ? true : false;
            }

            string i_enable_accumulate_item_time = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_enable_accumulate_item_time);
            if (i_enable_accumulate_item_time != null)
            {
                this._i_enable_accumulate_item_time = int.Parse(i_enable_accumulate_item_time);
                this.TzxCheckBoxAccumulateItemTime.IsChecked = this._i_enable_accumulate_item_time == 1 ? true : false;
            }

            string i_enable_add_clock_accumulate_time = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_enable_add_clock_accumulate_time);
            if (i_enable_add_clock_accumulate_time != null)
            {
                this._i_enable_add_clock_accumulate_time = int.Parse(i_enable_add_clock_accumulate_time);
                this.TzxCheckBoxAddClockTime.IsChecked = this._i_enable_add_clock_accumulate_time == 1 ? true : false;
            }

            string i_staff_gender_whole_or_sex_dep = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_gender_whole_or_sex_dep);
            if (i_staff_gender_whole_or_sex_dep != null)
            {
                // 0 selects RadioButtonSex and 1 selects RadioButtonDep. Any other number selects
                // neither, yet the field still holds it. Trace: stored 5 gives a field of 5; on
                // save the radios yield 0 or 1, which differs from 5, so the key is rewritten.
                this._i_StaffNumType = int.Parse(i_staff_gender_whole_or_sex_dep);
                if (this._i_StaffNumType == 0)
                {
                    this.RadioButtonSex.IsChecked = true;//界面加载的时候显示界面相应的数据
                }
                else if (this._i_StaffNumType == 1)
                {
                    this.RadioButtonDep.IsChecked = true;
                }
            }

            string i_staff_gender_whole_or_boy_girl = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_gender_whole_or_boy_girl);
            if (i_staff_gender_whole_or_boy_girl != null)
            {
                // The comparison here is on the text. "0", "1" and "2" pick the whole, boy and
                // girl radios in that order. Any other text leaves _i_BoyGril at 0 and changes no
                // radio.
                if (i_staff_gender_whole_or_boy_girl == "0")
                {
                    this._i_BoyGril = 0;
                    this.RadioButtonWhole.IsChecked = true;
                }
                else if (i_staff_gender_whole_or_boy_girl == "1")
                {
                    this._i_BoyGril = 1;
                    this.RadioButtonBoy.IsChecked = true;
                }
                else if (i_staff_gender_whole_or_boy_girl == "2")
                {
                    this._i_BoyGril = 2;
                    this.RadioButtonGirl.IsChecked = true;
                }
            }

            string i_display_staff_name = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_display_staff_name);
            if (i_display_staff_name != null)
            {
                this._i_StaffDis = int.Parse(i_display_staff_name);
                this.cbDisplayName.IsChecked = this._i_StaffDis == 1 ? true : false;
            }
            string i_display_staff_no = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_display_staff_no);
            if (i_display_staff_no != null)
            {
                this._i_StaffNoDis = int.Parse(i_display_staff_no);
                this.cbDisplayNo.IsChecked = this._i_StaffNoDis == 1 ? true : false;
            }
            string i_show_staff_kx = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_kx);
            if (i_show_staff_kx != null)
            {
                this._i_show_staff_kx = int.Parse(i_show_staff_kx);
                this.cbShowkxKX.IsChecked = this._i_show_staff_kx == 1 ? true : false;
            }
            string i_show_staff_pg = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_pg);
            if (i_show_staff_pg != null)
            {
                this._i_show_staff_pg = int.Parse(i_show_staff_pg);
                this.cbShowPG.IsChecked = this._i_show_staff_pg == 1 ? true : false;
            }
            string i_show_staff_sz = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_sz);
            if (i_show_staff_sz != null)
            {
                this._i_show_staff_sz = int.Parse(i_show_staff_sz);
                this.cbShowSZ.IsChecked = this._i_show_staff_sz == 1 ? true : false;
            }
            string i_show_staff_xb = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_xb);
            if (i_show_staff_xb != null)
            {
                this._i_show_staff_xb = int.Parse(i_show_staff_xb);
                this.cbShowXB.IsChecked = this._i_show_staff_xb == 1 ? true : false;
            }
            string i_show_staff_xj = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_xj);
            if (i_show_staff_xj != null)
            {
                this._i_show_staff_xj = int.Parse(i_show_staff_xj);
                this.cbShowXJ.IsChecked = this._i_show_staff_xj == 1 ? true : false;
            }
            string i_show_staff_xx = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_xx);
            if (i_show_staff_xx != null)
            {
                this._i_show_staff_xx = int.Parse(i_show_staff_xx);
                this.cbShowXX.IsChecked = this._i_show_staff_xx == 1 ? true : false;
            }

            // The six clock display keys use a different pattern. The field takes
            // ConvertStringToInt's result, and the box is checked only when the text is exactly
            // "1". Each "1" adds one to _isLunClockFlag. Their Checked handlers are attached only
            // at the end of this method, so setting IsChecked here does not count twice.
            string i_show_lun_clock = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_lun_clock);
            this._i_show_lun_clock = GarviTro.Common.DataExtensions.ConvertStringToInt(i_show_lun_clock);
            if (i_show_lun_clock == "1")
            {
                this._isLunClockFlag++; 
                this.cbShowLunClock.IsChecked = true;
            } 
            else 
            { 
                this.cbShowLunClock.IsChecked = false; 
            }

            string i_show_dian_clock = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_dian_clock);
            this._i_show_dian_clock = GarviTro.Common.DataExtensions.ConvertStringToInt(i_show_dian_clock);
            if (i_show_dian_clock == "1")
            {
                this._isLunClockFlag++;
                this.cbShowDianClock.IsChecked = true;
            } 
            else 
            { 
                this.cbShowDianClock.IsChecked = false; 
            }         

            string i_show_jia_ban = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_jia_ban);
            this._i_show_jia_ban = GarviTro.Common.DataExtensions.ConvertStringToInt(i_show_jia_ban);
            if (i_show_jia_ban == "1")
            {
                this._isLunClockFlag++;
                this.cbShowJiaBan.IsChecked = true;
            } 
            else 
            { 
                this.cbShowJiaBan.IsChecked = false; 
            }


            string i_show_call_clock = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_call_clock);
            this._i_show_call_clock = GarviTro.Common.DataExtensions.ConvertStringToInt(i_show_call_clock);
            if (i_show_call_clock == "1")
            {
                this._isLunClockFlag++;
                this.cbShowCallClock.IsChecked = true;
            } 
            else 
            { 
                this.cbShowCallClock.IsChecked = false; 
            }


            string i_show_select_clock = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_select_clock);
            this._i_show_select_clock = GarviTro.Common.DataExtensions.ConvertStringToInt(i_show_select_clock);
            if (i_show_select_clock == "1")
            {
                this._isLunClockFlag++;
                this.cbShowSelectClock.IsChecked = true;
            } 
            else 
            { 
                this.cbShowSelectClock.IsChecked = false; 
            }


            string i_show_jia_clock = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_jia_clock);
            this._i_show_jia_clock = GarviTro.Common.DataExtensions.ConvertStringToInt(i_show_jia_clock);
            if (i_show_jia_clock == "1")
            {
                this._isLunClockFlag++;
                this.cbShowJiaClock.IsChecked = true;
            } 
            else 
            { 
                this.cbShowJiaClock.IsChecked = false; 
            }

            string i_staff_type_show_set = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_type_show_set);
            if (i_staff_type_show_set != null)
            {
                this._i_StaffTypeShow = int.Parse(i_staff_type_show_set);
                // 0 selects RadioStaffTypeHeng and every other number selects RadioStaffTypeShu.
                // The save applies the same split back: Heng gives 0 and anything else gives 1.
                if (this._i_StaffTypeShow == 0)
                {
                    this.RadioStaffTypeHeng.IsChecked = true;//界面加载的时候显示界面相应的数据
                }
                else
                {
                    this.RadioStaffTypeShu.IsChecked = true;
                }
            }

            string i_show_staff_name = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_name);
            if (i_show_staff_name != null)
            {
                this._i_show_staff_name = int.Parse(i_show_staff_name);
                if (this._i_show_staff_name == 1)
                {
                    this.cbShowEmpName.IsChecked = true;
                }
                else
                {
                    this.cbShowEmpName.IsChecked = false;
                }
            }
            else
            {//如果第一次进入软件，查询不到则添加区域显示的关键字
                // A missing key counts as 1 and checked. So a first save that leaves the box
                // checked writes nothing: 1 from the box equals the baseline of 1.
                this._i_show_staff_name = 1;
                this.cbShowEmpName.IsChecked = true;
            }

            string i_show_staff_no = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_no);
            if (i_show_staff_no != null)
            {
                this._i_show_staff_no = int.Parse(i_show_staff_no);
                if (this._i_show_staff_no == 1)
                {
                    this.cbShowEmpNo.IsChecked = true;
                }
                else
                {
                    this.cbShowEmpNo.IsChecked = false;
                }
            }
            else
            {//如果第一次进入软件，查询不到则添加区域显示的关键字
                // Same default as the name display. A missing key means shown, and the baseline is
                // 1, so saving with the box left checked writes no key.
                this._i_show_staff_no = 1;
                this.cbShowEmpNo.IsChecked = true;
            }
            string i_staff_area_size_width = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_area_size_width);
            if (i_staff_area_size_width != null)
            {
                this._i_staff_area_size_width = int.Parse(i_staff_area_size_width);
                // The text box gets the stored text unchanged. The field keeps the parsed number,
                // which the save compares against and BorderBut uses for its starting size.
                this.TzxDecmalTextBoxExWidth.Text = i_staff_area_size_width;
            }

            string i_staff_area_size_height = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_area_size_height);
            if (i_staff_area_size_height != null)
            {
                this._i_staff_area_size_height = int.Parse(i_staff_area_size_height);
                this.TzxDecmalTextBoxExHeight.Text = i_staff_area_size_height;
            }
            string i_staff_font_size = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_font_size);//为了防止以后的手动调节区域大小，所以在这里需要把配置栏的文件大小显示
            if (i_staff_font_size != null)
            {
                // The font size baseline comes from the stored text. The save reads the combo
                // box's selected item, not this text, and compares the parsed number with this
                // field.
                this._i_staff_font_size = int.Parse(i_staff_font_size);
                this.cbEmpFontSize.Text = i_staff_font_size;
            }

            string i_place_an_order_no_upper_bell = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_place_an_order_no_upper_bell);
            if (i_place_an_order_no_upper_bell != null)
            {
                // Only "0" unchecks the box. Any other text checks it, and a missing key also
                // checks it. This key has no baseline field, because the save writes it every
                // time.
                if (i_place_an_order_no_upper_bell == "0") this.cbPlaceAndOrder.IsChecked = false;
                else this.cbPlaceAndOrder.IsChecked = true;
            }
            else
            { this.cbPlaceAndOrder.IsChecked = true; }

            string i_emp_order_accredit = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_emp_order_accredit);
            if (i_emp_order_accredit != null)
            {
                // Same rule as the order bell: only "0" unchecks, and a missing or other value
                // checks the box.
                if (i_emp_order_accredit == "0") this.TzxCheckBoxEmpOrderAccredit.IsChecked = false;
                else this.TzxCheckBoxEmpOrderAccredit.IsChecked = true;
            }
            else
            { this.TzxCheckBoxEmpOrderAccredit.IsChecked = true; }

            //设置按钮的边框高度和高度
            this.BorderBut.Width = this._i_staff_area_size_width; this.BorderBut.Height = this._i_staff_area_size_height;//设置按钮初始化的大小

            //锁牌是否默认选中开启轻点才需要计算的
            string i_default_commission_staff = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_default_commission_staff);
            // The three commission settings check their box only when the text is exactly "1". The
            // field holds ConvertStringToInt's result as the baseline for the save.
            this._i_default_commission_staff = GarviTro.Common.DataExtensions.ConvertStringToInt(i_default_commission_staff);
            if (i_default_commission_staff == "1")
            {
                this.TzxCheckBoxDefaultStaff.IsChecked = true;
            } 
            else 
            { 
                this.TzxCheckBoxDefaultStaff.IsChecked = false; 
            }

            //锁牌是否默认选中鞋子吹风才需要计算的
            string i_default_commission_personnel = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_default_commission_personnel);
            this._i_default_commission_personnel = GarviTro.Common.DataExtensions.ConvertStringToInt(i_default_commission_personnel);
            if (i_default_commission_personnel == "1")
            {
                this.TzxCheckBoxDefaultPersonnel.IsChecked = true;
            } 
            else 
            { 
                this.TzxCheckBoxDefaultPersonnel.IsChecked = false; 
            }

            //是否默认隐藏打牌开房间才等于1隐藏，不是1显示
            string i_hide_commission_amount = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_commission_amount);
            this._i_hide_commission_amount = GarviTro.Common.DataExtensions.ConvertStringToInt(i_hide_commission_amount);
            if (i_hide_commission_amount == "1")
            {
                this.TzxCheckBoxCommissionAmount.IsChecked = true;
            } 
            else 
            { 
                this.TzxCheckBoxCommissionAmount.IsChecked = false; 
            }

            string i_staff_main_swipe_chime = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_main_swipe_chime);
            // Here the converted field decides rather than the text: 0 unchecks and any other
            // number checks. This differs from the exact "1" test used for the commission keys.
            this._i_staff_main_swipe_chime = GarviTro.Common.DataExtensions.ConvertStringToInt(i_staff_main_swipe_chime);
            if (this._i_staff_main_swipe_chime == 0)
            {
                this.TzxCheckBoxOpenClock.IsChecked = false;
            }
            else
            {
                this.TzxCheckBoxOpenClock.IsChecked = true;
            }

            string i_staff_main_swipe_down_bell = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_main_swipe_down_bell);
            this._i_staff_main_swipe_down_bell = GarviTro.Common.DataExtensions.ConvertStringToInt(i_staff_main_swipe_down_bell);
            if (this._i_staff_main_swipe_down_bell == 0)
            {
                this.TzxCheckBoxDownClock.IsChecked = false;
            }
            else
            {
                this.TzxCheckBoxDownClock.IsChecked = true;
            }

            //显示轮上钟
            this.cbShowLunClock.Checked += new RoutedEventHandler(this.cbShowLunClock_Checked);
            // Each of the six clock display boxes gets a Checked handler that adds one to the
            // counter and an Unchecked handler that subtracts one. Because they are attached after
            // loading, they count only the user's changes on top of the loaded count.
            this.cbShowLunClock.Unchecked += new RoutedEventHandler(this.cbShowLunClock_Unchecked);

            this.cbShowDianClock.Checked += new RoutedEventHandler(this.cbShowDianClock_Checked);
            this.cbShowDianClock.Unchecked += new RoutedEventHandler(this.cbShowDianClock_Unchecked);

            this.cbShowJiaBan.Checked += new RoutedEventHandler(this.cbShowJiaBan_Checked);
            this.cbShowJiaBan.Unchecked += new RoutedEventHandler(this.cbShowJiaBan_Unchecked);

            this.cbShowCallClock.Checked += new RoutedEventHandler(this.cbShowCallClock_Checked);
            this.cbShowCallClock.Unchecked += new RoutedEventHandler(this.cbShowCallClock_Unchecked);

            this.cbShowSelectClock.Checked += new RoutedEventHandler(this.cbShowSelectClock_Checked);
            this.cbShowSelectClock.Unchecked += new RoutedEventHandler(this.cbShowSelectClock_Unchecked);

            this.cbShowJiaClock.Checked += new RoutedEventHandler(this.cbShowJiaClock_Checked);
            this.cbShowJiaClock.Unchecked += new RoutedEventHandler(this.cbShowJiaClock_Unchecked);
        }

        /// <summary>
        /// 设置区域大小事件触发
        /// </summary>
        /// <param name="sender">设置区域大小事件触发，设置相应的按钮的区域大小</param>
        /// <param name="e">e</param>
        private void ButtonSize_Click(object sender, RoutedEventArgs e) //设置区域大小事件触发，设置相应的按钮的区域大小
        {
            // Only previews the size on BorderBut; nothing is stored until Save. Both boxes must
            // parse as numbers or the click does nothing. For example, a width of "120" with an
            // empty height leaves the preview unchanged.
            double width, height;
            if (!double.TryParse(this.TzxDecmalTextBoxExWidth.Text, out width) || !double.TryParse(this.TzxDecmalTextBoxExHeight.Text, out height))
                return;
            this.BorderBut.Width = width;
            this.BorderBut.Height = height;
        }
        /// <summary>
        /// 恢复默认里面的恢复元素的按钮
        /// </summary>
        /// <param name="sender">恢复默认里面的恢复元素的按钮</param>
        /// <param name="e">e</param>
        private void ButtonRecover_Click(object sender, RoutedEventArgs e) //设置区域大小里面的恢复默认触发
        {
            // Restores the same 110 by 70 that the size fields start with. Only the text boxes and
            // preview change here. Save then writes these values if they differ from the loaded
            // size.
            this.TzxDecmalTextBoxExWidth.Text = "110";
            this.TzxDecmalTextBoxExHeight.Text = "70";
            this.BorderBut.Width = 110;
            this.BorderBut.Height = 70;
        }

        /// <summary>
        /// 保存用户录入的数据
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Saves first, then logs the current user's name and number with the fixed operation
            // text, then closes. The log entry is written even when no setting changed.
            this.SaveDateToDB();
            string message = string.Format(Constants.OperatorUserInfo, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateRecord, message, 0);
            this.Close();
        }

        private void SaveDateToDB()
        {
            // b becomes true when at least one compared setting was written, and it decides the
            // refresh at the end. _staffradio is reused for two unrelated radio groups.
            bool b = false;
            int _staffradio;
            // IsChecked is cast to bool, so each of these check boxes must hold true or false, not
            // null. Every block follows the same steps: derive 1 or 0, compare with the baseline,
            // and on a difference update the baseline, write the key and set b.
            int i_staff_automatic_managementopen_state = (bool)this.TzxCheckBoxOpenTableSinglePoint.IsChecked == true ? 1 : 0;
            if (i_staff_automatic_managementopen_state != this._i_staff_automatic_managementopen_state)
            {
                this._i_staff_automatic_managementopen_state = i_staff_automatic_managementopen_state;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_automatic_managementopen_state, i_staff_automatic_managementopen_state.ToString());
                // Besides the local write, only this setting is also passed to
                // WebServiceManager.AddSysParams, with its key and 1.
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParams(
              ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_automatic_managementopen_state, 1);
                b = true;
            }

            int i_enable_accumulate_item_time = (bool)this.TzxCheckBoxAccumulateItemTime.IsChecked == true ? 1 : 0;
            if (i_enable_accumulate_item_time != this._i_enable_accumulate_item_time)
            {
                this._i_enable_accumulate_item_time = i_enable_accumulate_item_time;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_enable_accumulate_item_time, i_enable_accumulate_item_time.ToString());
                b = true;
            }

            int i_enable_add_clock_accumulate_time = (bool)this.TzxCheckBoxAddClockTime.IsChecked == true ? 1 : 0;
            if (i_enable_add_clock_accumulate_time != this._i_enable_add_clock_accumulate_time)
            {
                this._i_enable_add_clock_accumulate_time = i_enable_add_clock_accumulate_time;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_enable_add_clock_accumulate_time, i_enable_add_clock_accumulate_time.ToString());
                b = true;
            }



            // Any state other than RadioButtonSex checked saves 1, including neither radio being
            // checked.
            if (this.RadioButtonSex.IsChecked == true) _staffradio = 0;
            else _staffradio = 1;
            if (_staffradio != this._i_StaffNumType)
            {
                this._i_StaffNumType = _staffradio;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_gender_whole_or_sex_dep, _staffradio.ToString());
                b = true;
            }//保存分桌位布台是按照性别分还是按编号分

            int i_showtype = (bool)this.cbDisplayName.IsChecked == true ? 1 : 0;//显示员工名字。还是员工编号
            if (i_showtype != this._i_StaffDis)//保存到数据里面
            {
                this._i_StaffDis = i_showtype;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_display_staff_name, i_showtype.ToString());
                b = true;
            }
            int i_staffshowtype = (bool)this.cbDisplayNo.IsChecked == true ? 1 : 0;//保存到数据里面存储员工的编号等于1显示姓名不等于0显示编号
            if (i_staffshowtype != this._i_StaffNoDis) //保存员工编号的站位
            {
                this._i_StaffNoDis = i_staffshowtype;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_display_staff_no, i_staffshowtype.ToString());
                b = true;
            }

            //此处为了保存显示员工性别还是全风格
            int _staffradiobg = 0;
            // If none of the three radios is checked the value stays 0, the same as the whole
            // option. It is then written only if the stored value was 1 or 2.
            if (RadioButtonWhole.IsChecked == true) _staffradiobg = 0;
            else if (RadioButtonBoy.IsChecked == true) _staffradiobg = 1; else if (RadioButtonGirl.IsChecked == true) _staffradiobg = 2;

            if (_staffradiobg != this._i_BoyGril)
            {
                this._i_BoyGril = _staffradiobg;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_gender_whole_or_boy_girl, _staffradiobg.ToString());
                b = true;
            }
            // A decimal entry such as "110.5" is cut to a whole number. The text box accepts
            // decimals. An empty or unreadable entry keeps the stored width.
            decimal d_staff_area_size_width;
            int i_staff_area_size_width = decimal.TryParse(this.TzxDecmalTextBoxExWidth.Text.Trim(), out d_staff_area_size_width) ? (int)d_staff_area_size_width : this._i_staff_area_size_width;
            if (i_staff_area_size_width != this._i_staff_area_size_width)//保存到数据里面
            {
                this._i_staff_area_size_width = i_staff_area_size_width;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_area_size_width, i_staff_area_size_width.ToString());
                b = true;
            }//存储区域显示的大小（用户在保存区域大小的时候会保存wigth的大小）


            // Each of the six clock display toggles is written when its box differs from the value
            // read at load, and the write sets b.
            int i_show_lun_clock = (bool)this.cbShowLunClock.IsChecked == true ? 1 : 0;
            if (i_show_lun_clock != this._i_show_lun_clock)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_lun_clock, i_show_lun_clock.ToString());
                b = true;
            }
            int i_show_dian_clock = (bool)this.cbShowDianClock.IsChecked == true ? 1 : 0;
            if (i_show_dian_clock != this._i_show_dian_clock)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_dian_clock, i_show_dian_clock.ToString());
                b = true;
            }
            int i_show_jia_ban = (bool)this.cbShowJiaBan.IsChecked == true ? 1 : 0;
            if (i_show_jia_ban != this._i_show_jia_ban)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_jia_ban, i_show_jia_ban.ToString());
                b = true;
            }
            int i_show_call_clock = (bool)this.cbShowCallClock.IsChecked == true ? 1 : 0;
            if (i_show_call_clock != this._i_show_call_clock)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_call_clock, i_show_call_clock.ToString());
                b = true;
            }
            int i_show_select_clock = (bool)this.cbShowSelectClock.IsChecked == true ? 1 : 0;
            if (i_show_select_clock != this._i_show_select_clock)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_select_clock, i_show_select_clock.ToString());
                b = true;
            }
            int i_show_jia_clock = (bool)this.cbShowJiaClock.IsChecked == true ? 1 : 0;
            if (i_show_jia_clock != this._i_show_jia_clock)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_jia_clock, i_show_jia_clock.ToString());
                b = true;
            }



            // The six staff detail toggles follow the usual pattern. The field is updated first,
            // and its text is what gets written.
            int i_show_staff_kx = (bool)this.cbShowkxKX.IsChecked == true ? 1 : 0;
            if (i_show_staff_kx != this._i_show_staff_kx)
            {
                this._i_show_staff_kx = i_show_staff_kx;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_kx, this._i_show_staff_kx.ToString());
                b = true;
            }
            int i_show_staff_pg = (bool)this.cbShowPG.IsChecked == true ? 1 : 0;
            if (i_show_staff_pg != this._i_show_staff_pg)
            {
                this._i_show_staff_pg = i_show_staff_pg;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_pg, this._i_show_staff_pg.ToString());
                b = true;
            }
            int i_show_staff_sz = (bool)this.cbShowSZ.IsChecked == true ? 1 : 0;
            if (i_show_staff_sz != this._i_show_staff_sz)
            {
                this._i_show_staff_sz = i_show_staff_sz;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                 ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_sz, this._i_show_staff_sz.ToString());
                b = true;
            }
            int i_show_staff_xb = (bool)this.cbShowXB.IsChecked == true ? 1 : 0;
            if (i_show_staff_xb != this._i_show_staff_xb)
            {
                this._i_show_staff_xb = i_show_staff_xb;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                    ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_xb, this._i_show_staff_xb.ToString());
                b = true;
            }
            int i_show_staff_xj = (bool)this.cbShowXJ.IsChecked == true ? 1 : 0;
            if (i_show_staff_xj != this._i_show_staff_xj)
            {
                this._i_show_staff_xj = i_show_staff_xj;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
       ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_xj, this._i_show_staff_xj.ToString());
                b = true;
            }
            int i_show_staff_xx = (bool)this.cbShowXX.IsChecked == true ? 1 : 0;
            if (i_show_staff_xx != this._i_show_staff_xx)
            {
                this._i_show_staff_xx = i_show_staff_xx;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
         ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_xx, this._i_show_staff_xx.ToString());
                b = true;
            }

            // RadioStaffTypeHeng checked gives 0 and any other state gives 1. This matches the
            // load rule, where 0 means Heng and everything else means Shu.
            if (this.RadioStaffTypeHeng.IsChecked == true) _staffradio = 0;
            else _staffradio = 1;
            if (_staffradio != this._i_StaffTypeShow)
            {
                this._i_StaffTypeShow = _staffradio;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_type_show_set, _staffradio.ToString());
                b = true;
            }//保存分桌位布时行显示还是竖显示

            int i_show_staff_name = (bool)this.cbShowEmpName.IsChecked == true ? 1 : 0;//保存员工编号的站位
            if (i_show_staff_name != this._i_show_staff_name)
            {
                this._i_show_staff_name = i_show_staff_name;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_name, i_show_staff_name.ToString());
                b = true;
            }

            int i_show_staff_no = (bool)this.cbShowEmpNo.IsChecked == true ? 1 : 0;//保存员工编号的站位
            if (i_show_staff_no != this._i_show_staff_no)
            {
                this._i_show_staff_no = i_show_staff_no;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_staff_no, i_show_staff_no.ToString());
                b = true;
            }

            decimal d_staff_area_size_height;
            // Height uses the same rule as width. "70.9" saves 70, and empty or unreadable text
            // keeps the stored height, so nothing is written.
            int i_staff_area_size_height = decimal.TryParse(this.TzxDecmalTextBoxExHeight.Text.Trim(), out d_staff_area_size_height) ? (int)d_staff_area_size_height : this._i_staff_area_size_height;
            if (i_staff_area_size_height != this._i_staff_area_size_height)//保存到数据里面
            {
                this._i_staff_area_size_height = i_staff_area_size_height;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                        ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_area_size_height, i_staff_area_size_height.ToString());
                b = true;
            }//存储区域显示的大小(用户在保存区域大小的时候会保存height的大小)
            // SelectionBoxItem is an empty string when nothing is selected. The font size is then
            // left as stored.
            if (this.cbEmpFontSize.SelectedItem != null)
            {
                // The shown item text must be a whole number, since int.Parse accepts nothing
                // else. The new size is written only when it differs from the loaded one.
                int i_staff_font_size = int.Parse(this.cbEmpFontSize.SelectionBoxItem.ToString().Trim());
                if (i_staff_font_size != this._i_staff_font_size)//保存到数据里面
                {
                    this._i_staff_font_size = i_staff_font_size;
                    ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                           ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_font_size, i_staff_font_size.ToString());
                    b = true;
                }//存储区域显示的大小(用户在保存区域大小的时候会保存字体的大小)
            }
            // This key and the authorisation key below are written on every save, whether or not
            // they changed. Neither sets b, so on their own they never trigger the staff list
            // refresh.
            int i_place_an_order_no_upper_bell = 1;//上铃
            if ((bool)this.cbPlaceAndOrder.IsChecked == false)
            { i_place_an_order_no_upper_bell = 0; }
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                  ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_place_an_order_no_upper_bell, i_place_an_order_no_upper_bell.ToString());




            int i_emp_order_accredit = 1;//员工点牌是否需要授权，默认为1，需要授权
            if ((bool)this.TzxCheckBoxEmpOrderAccredit.IsChecked == false)
            { i_emp_order_accredit = 0; }
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                  ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_emp_order_accredit, i_emp_order_accredit.ToString());

            int i_staff_main_swipe_chime = (bool)this.TzxCheckBoxOpenClock.IsChecked == true ? 1 : 0;//保存技师开钟响铃开关等于0响铃等于1不响铃
            if (i_staff_main_swipe_chime != this._i_staff_main_swipe_chime)
            {
                this._i_staff_main_swipe_chime = i_staff_main_swipe_chime;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_main_swipe_chime, i_staff_main_swipe_chime.ToString());
                b = true;
            }//保存技师开钟响铃开关等于0响铃等于1不响铃
            // The down bell follows the same pattern as the open bell above: 1 when checked,
            // written only when it differs from the loaded value.
            int i_staff_main_swipe_down_bell = (bool)this.TzxCheckBoxDownClock.IsChecked == true ? 1 : 0;//保存技师下钟响铃开关等于0响铃等于1不响铃
            if (i_staff_main_swipe_down_bell != this._i_staff_main_swipe_down_bell)
            {
                this._i_staff_main_swipe_down_bell = i_staff_main_swipe_down_bell;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                               ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_main_swipe_down_bell, i_staff_main_swipe_down_bell.ToString());
                b = true;
            }//保存技师下钟响铃开关等于0响铃等于1不响铃

            // The three commission toggles follow the same compare-and-write pattern, with 1 for
            // checked and 0 otherwise.
            int i_default_commission_staff = (bool)this.TzxCheckBoxDefaultStaff.IsChecked == true ? 1 : 0;
            if (i_default_commission_staff != this._i_default_commission_staff)
            {
                this._i_default_commission_staff = i_default_commission_staff;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                   ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_default_commission_staff, i_default_commission_staff.ToString());

                b = true;
            }

            int i_default_commission_personnel = (bool)this.TzxCheckBoxDefaultPersonnel.IsChecked == true ? 1 : 0;
            if (i_default_commission_personnel != this._i_default_commission_personnel)
            {
                this._i_default_commission_personnel = i_default_commission_personnel;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_default_commission_personnel, i_default_commission_personnel.ToString());
                b = true;
            }

            int i_hide_commission_amount = (bool)this.TzxCheckBoxCommissionAmount.IsChecked == true ? 1 : 0;
            if (i_hide_commission_amount != this._i_hide_commission_amount)
            {
                this._i_hide_commission_amount = i_hide_commission_amount;
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
     ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hide_commission_amount, i_hide_commission_amount.ToString());
                b = true;
            }

            if (b == true)//如果有保存更新就立即调用重刷数据
            {
                // The refresh runs only while the main room window exists. Its staff size is
                // reapplied first, then its staff list is reloaded.
                if (App.m_RoomTableModelFrontMainWindow != null)
                {
                    App.m_RoomTableModelFrontMainWindow.RoomEmployeeListUC.initRoomStaffSize();
                    App.m_RoomTableModelFrontMainWindow.RoomEmployeeListUC.LoadedRoomStaffList();
                }
            }
        }

        /// <summary>
        /// 员工排序模式选中
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void TzxCheckBoxAutoSortStaff_Checked(object sender, RoutedEventArgs e)
        {
            // Nothing is stored while the first tab is selected. On any other tab this stores "1"
            // and shows the sort controls. It then starts an asynchronous fetch of the queues,
            // which GetCurrentUserWorkCallback fills in. The tab handler's own change of the box
            // to checked also lands here.
            if (this.tabControlParameterSetting.SelectedIndex == 0)
                return;
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_autosort_staff_state, "1");
            this.BtnResetSortStaff.Visibility = Visibility.Visible;
            this.lbSortStaff.Visibility = Visibility.Visible;
            this.gridAutoSortStaff.Visibility = Visibility.Visible;

            // 获取员工的当前工作排队
            AsyncCallback request = new AsyncCallback(GetCurrentUserWorkCallback);
            QuaviNex.Core.DataServerHelper.IServer.BeginGetCurrentUserWork(request, null);
        }

        /// <summary>
        /// 员工排序方式
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void TzxCheckBoxAutoSortStaff_Unchecked(object sender, RoutedEventArgs e)
        {
            // Stores "0" and collapses the sort button, label and grid, unless the first tab is
            // selected. No queue fetch is made.
            if (this.tabControlParameterSetting.SelectedIndex == 0)
                return;

            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(
                        ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_autosort_staff_state, "0");
            this.BtnResetSortStaff.Visibility = Visibility.Collapsed;
            this.lbSortStaff.Visibility = Visibility.Collapsed;
            this.gridAutoSortStaff.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 获取员工工作回调
        /// </summary>
        /// <param name="result">异步运行状态</param>
        private void GetCurrentUserWorkCallback(IAsyncResult result)
        {
            // The end call and every change to the bound collections run on the UI thread through
            // the dispatcher, because the async callback may arrive on another thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var serverWork = QuaviNex.Core.DataServerHelper.IServer.EndGetCurrentUserWork(result);
                lock ((object)serverWork ?? this)
                {
                    // A null or empty result skips all loading. It opens the popup with its
                    // message and leaves the previously listed services in place.
                    if (serverWork != null && serverWork.Count > 0)
                    {
                        this.WorkServerModelDataSource.Clear();
                        // Services are matched against the rules list by pk, and employee states
                        // come from a map keyed by staff pk. A queue whose service pk is not in
                        // the rules list is skipped entirely.
                        var serverList = GarviTro.BLL.ServerRulesManagment.RulesManager.Instance.GetReservationInfoModelList();
                        var empList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeModelStatus();
                        foreach (var item in serverWork)
                        {
                            var server = serverList.FirstOrDefault(e => e.pk == item.Key);
                            if (server != null)
                            {
                                ServerModelInfo work = new ServerModelInfo();
                                work.v_no = server.v_no;
                                work.v_name = server.v_nmae;
                                work.pk = item.Key;

                                if (item.Value != null)
                                {
                                    // If the employee map is null, every staff entry keeps the
                                    // work_status label it arrived with.
                                    if (empList != null)
                                    {
                                        foreach (var car in item.Value)
                                        {
                                            // A staff pk that is missing from the employee map
                                            // gets the offline label and no further mapping.
                                            if (!empList.ContainsKey(car.staff_pk))
                                            {
                                                car.work_status = "离线";
                                                continue;
                                            }
                                            // Staff with verified clock-in use the full
                                            // eight-status table and keep their current label for
                                            // any other status. Other staff use a shorter table
                                            // whose default gives the same label as CloseDown.
                                            // Trace: status Begin gives Begin's own label when
                                            // verified, but the CloseDown label when not.
                                            if (car.IsVerificationClockIn)
                                            {
                                                switch (empList[car.staff_pk])
                                                {
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.Free:
                                                        car.work_status = "离线";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.Begin:
                                                        car.work_status = "上钟";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.Fluctuate:
                                                        car.work_status = "晃钟";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.EmpXiuXi:
                                                        car.work_status = "休息";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.End:
                                                        car.work_status = "自由";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.CloseDown:
                                                        car.work_status = "厢房";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.HaveThat:
                                                        car.work_status = "预约状态";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.Preparation:
                                                        car.work_status = "预约开钟";
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                switch (empList[car.staff_pk])
                                                {
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.Free:
                                                        car.work_status = "离线";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.EmpXiuXi:
                                                        car.work_status = "休息";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.End:
                                                        car.work_status = "自由";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.CloseDown:
                                                        car.work_status = "厢房";
                                                        break;
                                                    case GarviTro.BLL.EmployeeManagement.EmpStatus.HaveThat:
                                                        car.work_status = "预约状态";
                                                        break;
                                                    default:
                                                        car.work_status = "厢房";
                                                        break;
                                                }
                                            }

                                        }
                                    }
                                }

                                // A null queue becomes an empty list, so the grid is always bound
                                // to a list. Otherwise the service's entries are copied with
                                // ToList.
                                work.ServerStaffWorkModel = new List<QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel>();
                                if (item.Value != null)
                                    work.ServerStaffWorkModel = item.Value.ToList();
                                this.WorkServerModelDataSource.Add(work);
                            }


                            // This runs inside the loop, after each service is considered, so the
                            // first service is selected again on every pass and is the one left
                            // selected at the end.
                            if (this.WorkServerModelDataSource != null && this.WorkServerModelDataSource.Count > 0)
                            {
                                this.SelectedServerModelInfo = this.WorkServerModelDataSource.FirstOrDefault();
                                if (this.SelectedServerModelInfo.ServerStaffWorkModel != null && this.SelectedServerModelInfo.ServerStaffWorkModel.Count > 0)
                                {
                                    // If the pk was new, the setter has just added it with the
                                    // current _empModelIndex. So the grid gets either that index
                                    // or the row saved by a move. Trace: first load,
                                    // _empModelIndex 0, pk 7 not yet stored; it is stored as 0 and
                                    // row 0 is selected.
                                    if (this._selectedServerWorkSaveIndexDic.ContainsKey(this.SelectedServerModelInfo.pk))
                                    {
                                        this.tzxDataGridStaff.SelectedIndex = this._selectedServerWorkSaveIndexDic[this.SelectedServerModelInfo.pk];
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        this.labelMessageInfo.Content = "暂无数据";
                        this.PopopMessageInfo.IsOpen = true;
                    }
                }
            }));

        }

        /// <summary>
        /// 排序重置
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void BtnResetSortStaff_Click(object sender, RoutedEventArgs e)
        {
            // Asks the server to restart the work queues, then reloads them through the same
            // callback. The remembered rows in the index map are kept and reapplied.
            QuaviNex.Core.DataServerHelper.IServer.StartCurrentUserWork();

            AsyncCallback request = new AsyncCallback(GetCurrentUserWorkCallback);
            QuaviNex.Core.DataServerHelper.IServer.BeginGetCurrentUserWork(request, null);
        }

        /// <summary>
        /// 选项改变事件方法
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">选项状态</param>
        private void tabControlParameterSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // On tab index 3, the auto-sort box reflects the stored state. "1" checks it and shows
            // the grid; anything else, including a missing key, clears both. When this changes the
            // box, its Checked or Unchecked handler runs and writes "1" or "0" back, and checking
            // also starts a queue fetch.
            if (this.tabControlParameterSetting.SelectedIndex == 3)
            {
                var autoSortEmployee = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_autosort_staff_state);
                if (autoSortEmployee == "1")//0不开启智能排序；1开启智能排序
                {
                    this.TzxCheckBoxAutoSortStaff.IsChecked = true;
                    this.gridAutoSortStaff.Visibility = Visibility.Visible;
                }
                else
                {
                    this.TzxCheckBoxAutoSortStaff.IsChecked = false;
                    this.gridAutoSortStaff.Visibility = Visibility.Collapsed;
                }

                this.GridSave.Visibility = Visibility.Visible;
            }

            else
            {
                if (this.GridSave != null)
                    this.GridSave.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 加载参数设置
        /// </summary>
        private void LoadParameterInfo()
        {
            // The auto-sort tab and GroupBoxJszu start hidden, then each edition shows or hides
            // controls. v_row_clock_type is read from the database, and only "0" shows the
            // auto-sort tab, for 专业版 and 专家版. 商业版 and unlisted editions keep the hidden defaults.
            this.tabServerAutoWork.Visibility = Visibility.Collapsed;//设置第三个tab页隐藏
            this.GroupBoxJszu.Visibility = Visibility.Collapsed;
            string v_row_clock_type = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_row_clock_type);
            switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.标准版:
                    {
                        // 标准版 collapses the order bell box and its label. It hides the two
                        // accumulate time boxes with Hidden, which keeps their layout space. It
                        // also forces the bell box checked, though a stored bell value read later
                        // in WindowBase_Loaded still overrides it.
                        this.cbPlaceAndOrder.Visibility = Visibility.Collapsed;
                        labRemake.Visibility = Visibility.Collapsed;
                        this.TzxCheckBoxAccumulateItemTime.Visibility = Visibility.Hidden;
                        this.TzxCheckBoxAddClockTime.Visibility = Visibility.Hidden;
                        this.cbPlaceAndOrder.IsChecked = true;
                    }
                    break;
                case GarviTro.VersionManager.SoftVersionType.专业版:
                    {
                        if (v_row_clock_type == "0")
                        {
                            this.tabServerAutoWork.Visibility = Visibility.Visible;//设置第三个tab页
                        }
                        // Only 专业版 shows GroupBoxJszu; every other edition leaves it collapsed
                        // from the start of this method.
                        this.GroupBoxJszu.Visibility = Visibility.Visible;
                    }
                    break;
                case GarviTro.VersionManager.SoftVersionType.商业版:
                    break;
                case GarviTro.VersionManager.SoftVersionType.专家版:
                    if (v_row_clock_type == "0")
                    {
                        this.tabServerAutoWork.Visibility = Visibility.Visible;//设置第三个tab页
                    }
                    break;
                case GarviTro.VersionManager.SoftVersionType.至尊版:
                    // 至尊版 collapses the order bell box, its label and the add-clock box, keeps the
                    // auto-sort tab hidden and turns single-point locking on. A stored value read
                    // afterwards in WindowBase_Loaded replaces this default when present.
                    this.cbPlaceAndOrder.Visibility = Visibility.Collapsed;
                    labRemake.Visibility = Visibility.Collapsed;
                    this.TzxCheckBoxAddClockTime.Visibility = Visibility.Collapsed;
                    this.tabServerAutoWork.Visibility = Visibility.Collapsed;//智能排序选项
                    this.TzxCheckBoxOpenTableSinglePoint.IsChecked = true;//单点布台手牌锁定员工默认开启
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 更新顺序
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void btnUpMove_Click(object sender, RoutedEventArgs e)
        {
            // A staff row must be selected. The row index is remembered for the current service
            // only when that service already has an entry. AdjustmentWordUserQueue is then called
            // with true for this button (btnDownMove_Click passes false), and the queue is
            // reloaded. The reload reselects the row number the staff held before the move.
            var item = this.tzxDataGridStaff.SelectedItem as QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel;
            if (item == null)
            {
                MessageBoxHelper.ShowMessageBoxView("请先选择", "提示");
                return;
            }
            this._empModelIndex = this.tzxDataGridStaff.SelectedIndex;
            int serverPk = this.SelectedServerModelInfo.pk;
            int staffPk = item.staff_pk;
            if (this._selectedServerWorkSaveIndexDic.ContainsKey(serverPk))
            {
                this._selectedServerWorkSaveIndexDic[serverPk] = this._empModelIndex;
            }
            QuaviNex.Core.DataServerHelper.IServer.AdjustmentWordUserQueue(serverPk, staffPk, true);

            AsyncCallback request = new AsyncCallback(GetCurrentUserWorkCallback);
            QuaviNex.Core.DataServerHelper.IServer.BeginGetCurrentUserWork(request, null);
        }

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void btnDownMove_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as btnUpMove_Click, with false as the direction flag passed to
            // AdjustmentWordUserQueue.
            var item = this.tzxDataGridStaff.SelectedItem as QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel;
            if (item == null)
            {
                MessageBoxHelper.ShowMessageBoxView("请先选择", "提示");
                return;
            }

            this._empModelIndex = this.tzxDataGridStaff.SelectedIndex;
            int serverPk = this.SelectedServerModelInfo.pk;
            int staffPk = item.staff_pk;
            if (this._selectedServerWorkSaveIndexDic.ContainsKey(serverPk))
            {
                this._selectedServerWorkSaveIndexDic[serverPk] = this._empModelIndex;
            }

            QuaviNex.Core.DataServerHelper.IServer.AdjustmentWordUserQueue(serverPk, staffPk, false);

            AsyncCallback request = new AsyncCallback(GetCurrentUserWorkCallback);
            QuaviNex.Core.DataServerHelper.IServer.BeginGetCurrentUserWork(request, null);
        }

        /// <summary>
        /// 选中行更改触发
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void tzxDataGridStaff_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores -1 when the grid has no selection. If -1 is then recorded for a new service
            // by the SelectedServerModelInfo setter, the later restore selects no row.
            this._empModelIndex = this.tzxDataGridStaff.SelectedIndex;
        }

        /// <summary>
        /// 设置部门显示
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void ButtonSelectDep_Click(object sender, RoutedEventArgs e)
        {
            // Opens the department window as a modal child owned by this window. Nothing here
            // reads a result from it.
            SelectDepWindow _selectDepiWindow = new SelectDepWindow();
            _selectDepiWindow.Owner = this;
            _selectDepiWindow.ShowDialog();

        }
        /// <summary>
        /// 显示轮上钟
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void cbShowLunClock_Checked(object sender, RoutedEventArgs e)
        {
            // Adds one and, above 4, warns and unchecks the box. Unchecking raises Unchecked,
            // which brings the count back down. Trace: four boxes checked gives a count of 4;
            // checking a fifth makes 5, shows the message, and the uncheck returns it to 4.
            this._isLunClockFlag++;
            if (this._isLunClockFlag > 4)
            {
                MessageBoxHelper.ShowMessageBoxView("此选项最大支持4个选项,请取消其他选项", "提示");
                this.cbShowLunClock.IsChecked = false;
            }

        }

        /// <summary>
        /// 显示点钟
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void cbShowDianClock_Checked(object sender, RoutedEventArgs e)
        {
            // Same cap of four as cbShowLunClock_Checked, shared through the same counter.
            this._isLunClockFlag++;
            if (this._isLunClockFlag > 4)
            {
                MessageBoxHelper.ShowMessageBoxView("此选项最大支持4个选项,请取消其他选项", "提示");
                this.cbShowDianClock.IsChecked = false;
            }
        }

        /// <summary>
        /// 显示加班
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void cbShowJiaBan_Checked(object sender, RoutedEventArgs e)
        {
            // Same cap of four as the other clock display boxes; a refused check is undone through
            // this box's Unchecked handler.
            this._isLunClockFlag++;
            if (this._isLunClockFlag > 4)
            {
                MessageBoxHelper.ShowMessageBoxView("此选项最大支持4个选项,请取消其他选项", "提示");
                this.cbShowJiaBan.IsChecked = false;
            }
        }

        /// <summary>
        /// 显示呼叫
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void cbShowCallClock_Checked(object sender, RoutedEventArgs e)
        {
            // Same cap of four, counted together with the other five clock display boxes.
            this._isLunClockFlag++;
            if (this._isLunClockFlag > 4)
            {
                MessageBoxHelper.ShowMessageBoxView("此选项最大支持4个选项,请取消其他选项", "提示");
                this.cbShowCallClock.IsChecked = false;
            }
        }

        /// <summary>
        /// 显示选钟
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发消息</param>
        private void cbShowSelectClock_Checked(object sender, RoutedEventArgs e)
        {
            // Same cap of four; a fifth checked box is unchecked right after the message.
            this._isLunClockFlag++;
            if (this._isLunClockFlag > 4)
            {
                MessageBoxHelper.ShowMessageBoxView("此选项最大支持4个选项,请取消其他选项", "提示");
                this.cbShowSelectClock.IsChecked = false;
            }
        }

        /// <summary>
        /// 显示上钟
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发消息</param>
        private void cbShowJiaClock_Checked(object sender, RoutedEventArgs e)
        {
            // Same cap of four as the other clock display boxes.
            this._isLunClockFlag++;
            if (this._isLunClockFlag > 4)
            {
                MessageBoxHelper.ShowMessageBoxView("此选项最大支持4个选项,请取消其他选项", "提示");
                this.cbShowJiaClock.IsChecked = false;
            }
        }

        /// <summary>
        /// 显示轮上钟
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void cbShowLunClock_Unchecked(object sender, RoutedEventArgs e)
        {
            // Undoes one Checked step. It also runs when a Checked handler refuses a fifth box,
            // which keeps the count matching the boxes that stay checked.
            this._isLunClockFlag--;
        }

        /// <summary>
        /// 显示点钟
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void cbShowDianClock_Unchecked(object sender, RoutedEventArgs e)
        {
            // Lowers the shared count so another clock display box can be checked.
            this._isLunClockFlag--;
        }

        /// <summary>
        /// 显示加班
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void cbShowJiaBan_Unchecked(object sender, RoutedEventArgs e)
        {
            // Lowers the shared count when this box is cleared.
            this._isLunClockFlag--;
        }

        /// <summary>
        /// 显示呼叫
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">e</param>
        private void cbShowCallClock_Unchecked(object sender, RoutedEventArgs e)
        {
            // Lowers the shared count when this box is cleared.
            this._isLunClockFlag--;
        }

        /// <summary>
        /// 显示选钟
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发消息</param>
        private void cbShowSelectClock_Unchecked(object sender, RoutedEventArgs e)
        {
            // Lowers the shared count when this box is cleared.
            this._isLunClockFlag--;
        }

        /// <summary>
        /// 显示上钟
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发消息</param>
        private void cbShowJiaClock_Unchecked(object sender, RoutedEventArgs e)
        {
            // Lowers the shared count when this box is cleared, freeing a slot for another clock
            // display option.
            this._isLunClockFlag--;
        }
        #endregion
    }
}

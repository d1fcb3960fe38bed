/*
 * Loads the member-management parameters into this window, lets the user change them, and writes
 * back only the ones that changed. On load, a worker task refreshes MemberManagerParameterSetting
 * and builds MemTypeList. It then posts to the UI dispatcher, which fills the combo boxes and
 * copies each stored key into a control and a matching m_ field. Each m_ field keeps the value
 * last read or written. The save methods compare each control with its field and, only when they
 * differ, call SetMemberManagerSettingForKey and then
 * WebServiceManager.Instance.UpdateMemberParams with the same key. Saving runs the member, IC
 * card, card, fingerprint and advanced groups in that order, stops if a group returns false,
 * reloads the settings and closes the window. Other handlers manage the operators holding the
 * QX_CZY_MEMBERPWD right, test the IC and fingerprint devices, and show or hide controls that
 * depend on a check box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using FenteTia.Template;
using ElmeVia.Modules;
using System.Drawing;
using GarviTro;
using GarviTro.BLL;
using GarviTro.Common;
using System.Windows.Threading;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Views.BackgroundViews;
using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
using GarviTro.BLL.MemberManagement;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Modules.ParameterSetting;
using QuaviNex.Device;
using QuaviNex.Log;
using QuaviNex.Common;
using System.Windows.Controls.Primitives;
using System.Drawing.Drawing2D;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting
{
    /// <summary>
    /// ParamemterSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParamemterSettingWindow : WindowBase
    {
        #region  变量
        /// <summary>
        /// Backing field for the busy state. Window_Loaded and saveBtn_Click set it to Visible
        /// before their work starts, and the dispatched callbacks set it back to Collapsed when
        /// they finish.
        /// </summary>
        private Visibility _isBusyVisibility;
        /// <summary>
        /// The setter raises OnPropertyChanged so anything bound to IsBusyVisibility is updated.
        /// The dispatched callbacks set it on the UI thread.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set 
            {  
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// List of member types for the default-type selector. loadData appends a blank entry first
        /// and then the types from the database, so index 0 is the blank choice. Add and AddRange
        /// on a List&lt;T&gt; raise no change notification; only assigning a new list through the
        /// setter does.
        /// </summary>
        private List<mem_type> _memTypeList = new List<mem_type>();
        public List<mem_type> MemTypeList
        {
            get { return _memTypeList; }
            set
            {
                _memTypeList = value;
                OnPropertyChanged("MemTypeList");
            }
        }

        /// <summary>
        /// The default member type chosen in the window. loadData first points it at the blank
        /// entry, and initMemberParameterSettingInfo then replaces it with the type stored under
        /// i_mem_acquiesce_card_type when one matches. saveMemberParameterData writes its v_no back
        /// on every save, changed or not.
        /// </summary>
        mem_type _selectmem_type = null;
        public mem_type SelectMemType
        {
            get { return _selectmem_type; }
            set
            {
                _selectmem_type = value;
                OnPropertyChanged("SelectMemType");
            }
        }

        /// <summary>
        /// Each m_ field below mirrors one stored setting. The init methods copy the stored value
        /// into it, and the save methods compare the control's current value with it and rewrite
        /// the key only on a difference. For on/off keys the field holds 0 or 1. A field keeps its
        /// default when its key returns null, so its initializer also decides whether the first
        /// save writes that key.
        /// </summary>
        private int m_enable_allow_shishou_momey_is_ling;
        private int m_enable_preferred_consumer_shishou_momey;
        private int m_enable_chong_zhi_zeng_song;
        private int m_zeng_song_mode_index;
        private int m_enable_update_chongzhi_zengsong_fangan_money;
        private int m_enable_zeng_song_pin_xiang;
        /// <summary>
        /// Holds the stored i_chongzhi_card_medium value. It is compared with
        /// comboBoxCardMedium.SelectedIndex, where index 0, 1 and 2 are the three items added in
        /// FillComboBoxContents.
        /// </summary>
        private int m_card_medium;
        /// <summary>
        /// Holds the raw stored text of s_chongzhi_max_momey. The text box shows the
        /// ConvertStringToDecimal form, and save compares the box text with this raw string.
        /// </summary>
        private string m_chong_zhi_max_momey;
        /// <summary>
        /// Kept as text because save compares it with SelectedItem.ToString() of the print-count
        /// combo, whose items are the integers 1 to 6. The default "1" matches the combo's index 0,
        /// so if the key is missing an untouched combo does not cause a write.
        /// </summary>
        private string m_print_count = "1";
        private int m_enable_hide_number;
        private int m_enable_member_birthday_reminder;
        /// <summary>
        /// The default 3 is used only when the advance-reminder key returns null. On save it is
        /// compared with the parsed text of tzxTextBoxExBirthdayReminderDays, so any other value in
        /// the box is written.
        /// </summary>
        private int DT_BirthdayReminderDays = 3;
        private int m_enable_consume_usable_capital_preservation_amount;
        private int m_enable_withdrawal_refund_preservation_amount;
        private int m_enable_cancel_card_capital_preservation_amount;
        private int m_enable_member_signin_given_integral;
        private int m_enable_membership_assistance_information;
        private int m_enable_clear_money_mem_expired;
        private int m_enable_clear_times_mem_expired;
        /// <summary>
        /// Holds the expiry reminder day count. initMemberParameterSettingInfo loads it from
        /// i_expired_reminder_days, and saveMemberParameterData compares
        /// tzxTextBoxExExpridDay.InputValue with it. The initializer 3 is replaced whenever init
        /// runs, because ConvertStringToInt is applied to the key's value unconditionally.
        /// </summary>
        private int m_enable_rightbutten_type = 3;
        /// <summary>
        /// The default 1 matches the "1" that init puts in tzxTextBoxExReturnVisitDay when the key
        /// is missing or empty, so the field and the box agree in that case.
        /// </summary>
        private int m_enable_return_visit_days = 1;

        /// <summary>
        /// Tracks i_allow_update_rechage_time_money. Init fills it with ConvertStringToInt of the
        /// raw stored value, not with a fixed 0 or 1 like the neighbouring keys.
        /// </summary>
        private int m_enable_update_recharge_time_money;
        private int m_enable_update_time_item;
        private int m_enable_recharge_youhui_quan_item;
        /// <summary>
        /// Tracks the i_allow_consume_time_update_number key, which is shown by
        /// ckbEnableAllowUpdateTimeNumber. It is 1 only when the stored text is exactly "1".
        /// </summary>
        private int m_enable_exchange_card_price;

        private int m_enable_reach_given_discount;
        private int m_staff_commission_type;
        private int m_emp_commission_type;
        /// <summary>
        /// Holds the number stored under i_member_signin_given_integral_amount, paired with
        /// textSignInIntegral. Save compares the parsed box text against it.
        /// </summary>
        private int m_IntegralType;
        /// <summary>
        /// Operators holding the QX_CZY_MEMBERPWD right, sorted by v_no. FillOperPasswordListView
        /// replaces the whole collection through the setter. btnDel_Click removes one entry
        /// directly before reloading.
        /// </summary>
        private ObservableCollection<base_user_account> _operInfoList = new ObservableCollection<base_user_account>();
        public ObservableCollection<base_user_account> OperInfoList
        {
            get { return _operInfoList; }
            set
            {
                _operInfoList = value;
                this.OnPropertyChanged("OperInfoList");
            }
        }

        /// <summary>
        /// IC card settings. Their keys are read in initICCardParameterSettingInfo and written in
        /// saveICCardParameterData.
        /// </summary>
        private int m_enable_ic_card;
        private int m_enable_ic_card_USE_FINGERPRINT_PASSWORD;
        private int m_ic_card_device_name_index;
        /// <summary>
        /// If the interface key is missing, 6 remains the comparison value, and the first save
        /// writes comboBoxICCardInterface.SelectedIndex whenever that index is not 6.
        /// </summary>
        private int m_ic_card_device_interface_index = 6;
        private int m_ic_card_device_types_index;
        /// <summary>
        /// Compared as text with tzxTextBoxExICCardBaudRate on save. FillComboBoxContents and the
        /// device handler for index 0 or 1 also put "9600" in that box, so the default by itself
        /// does not cause a write.
        /// </summary>
        private string m_ic_card_device_baud_rate = "9600";
        /// <summary>
        /// After loading, this holds the decoded read/write password. An empty stored value stays
        /// empty, which leaves the password box editable and subject to the digit check on save.
        /// </summary>
        private string m_ic_card_device_read_write_password = "";
        private int m_enable_ic_create_auto_send;
        private int m_enable_qt_create_ic_member;


        private int m_enable_magcard;
        private int m_enable_magcard_use_fingerprint_password;
        private int m_enable_magcard_manual_input_num;
        private int m_enable_numcard_create_auto_send;
        private int m_enable_ic_inlay_numcard;
        private int m_built_code_no_verify_sms;
        /// <summary>
        /// The init code only sets the combo from the stored key and never assigns this field, so
        /// it stays -1 until the first save. A combo's SelectedIndex is -1 only when nothing is
        /// selected, so the first save writes the fuzzy-search index even when it equals the stored
        /// one.
        /// </summary>
        private int m_enable_fuzzy_search_member = -1;

        private int m_enable_fingerprint_card;
        private int m_fingerprint_card_device_name_index;
        private int m_fingerprint_card_device_interface_index;

        #endregion
        /// <summary>
        /// InitializeComponent builds the controls declared in XAML. Stored values are loaded later
        /// by Window_Loaded, not here.
        /// </summary>
        public ParamemterSettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the busy state and runs loadData on a thread-pool task, so the settings refresh
        /// and member-type query do not block the UI thread. The controls are filled later, when
        /// loadData posts back to the dispatcher.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only under the ZY_CARWASH soft version is wpReturnVisitDay touched here; it receives
            // this window's own Visibility value.
            if (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.ZY_CARWASH)
            {
                wpReturnVisitDay.Visibility= this.Visibility;
            }

            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(loadData);
        }

        /// <summary>
        /// Runs on the worker task started by Window_Loaded. It refreshes the settings and builds
        /// MemTypeList, then hands all control work to the dispatcher at Background priority,
        /// because WPF controls may only be touched on the thread that created them.
        /// </summary>
        private void loadData()
        {
            // Called before any GetMemberManagerSettingForKey call in the init methods. startSave
            // makes the same call after all groups have written.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

            List<mem_type> list =  MemberProfileManager.Instance.GetAllLxModelList();
            // A blank mem_type with empty v_no and v_name is inserted first, so the default type
            // can be left unset. Saving with it selected stores an empty v_no, and an empty stored
            // key selects it again on the next load.
            mem_type value = new mem_type();
            value.v_no = "";
            value.v_name = "";

            MemTypeList.Add(value);

            // A null or empty result from GetAllLxModelList leaves only the blank entry. Otherwise
            // the types follow it in the order the call returned them.
            if (list!=null&&list.Count>0)
            {
                MemTypeList.AddRange(list);
            }
            // A provisional selection of the blank entry. initMemberParameterSettingInfo overrides
            // it once the stored default type has been looked up.
            SelectMemType = MemTypeList.FirstOrDefault();

            // FillComboBoxContents must run first, because the init methods set SelectedIndex on
            // combo boxes that are only populated there. The IC init also calls
            // comboBoxICCardDeviceList_SelectionChanged, which refills comboBoxICCardTypes before
            // the stored type index is applied.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                FillComboBoxContents();

                initMemberParameterSettingInfo();

                initICCardParameterSettingInfo();

                initMemCardParameterSettingInfo();

                initFingerPrintParameterSettingInfo();

                FillOperPasswordListView();

                // Cleared only after all init steps. The four init methods and
                // FillOperPasswordListView catch and log their own exceptions, so a failure inside
                // one of them still reaches this line.
                IsBusyVisibility = Visibility.Collapsed;
            }));

        }

        #region  初始化输入控件

        /// <summary>
        /// 填充输入框
        /// </summary>
        private void FillComboBoxContents()
        {
            //综合参数的初始化
            {
                ///IC卡设备名称列表有，COM智峰MWRF650,内置连连科技MWRF100,请按“Enter”键选择...
                ///此设备的标准波特率为9600.
                comboBoxICCardDeviceList.Items.Clear();
                // The IC device names come from MemberManagerParameterSetting.m_strICCardArray.
                // Only the selected index is stored, so a saved i_ic_card_device_name_index refers
                // to a position in this array's order.
                foreach (string strTmp in MemberManagerParameterSetting.m_strICCardArray)
                {
                    this.comboBoxICCardDeviceList.Items.Add(strTmp);
                }
                comboBoxICCardDeviceList.SelectedIndex = 0;

                ///IC卡连接接口列表有，COM接口,USB接口,请按“Enter”键选择...
                comboBoxICCardInterface.Items.Clear();
                // The interface list comes from m_strICCardInterfaceArray. Its index is stored and
                // is also passed as the interface number in
                // tzxRoundedButtonTestICCardDevice_Click.
                foreach (string strTmp in MemberManagerParameterSetting.m_strICCardInterfaceArray)
                {
                    this.comboBoxICCardInterface.Items.Add(strTmp);
                }
                // Chosen by matching item text rather than by index, so this depends on the
                // interface array containing that exact string.
                // comboBoxICCardDeviceList_SelectionChanged uses the same text.
                comboBoxICCardInterface.SelectedItem = "USB接口";

                ///IC卡设备类型：COM智峰MWRF650为“M1卡识别”类型，而内置连连科技MWRF100“M1卡模拟”类型。请按“Enter”键选择...
                comboBoxICCardTypes.Items.Clear();
                // The Types1 list is the starting content.
                // comboBoxICCardDeviceList_SelectionChanged replaces it with
                // m_strICCardTypes2Array for device indexes 1 and 2.
                foreach (string strTmp in MemberManagerParameterSetting.m_strICCardTypes1Array)
                {
                    this.comboBoxICCardTypes.Items.Add(strTmp);
                }
                comboBoxICCardTypes.SelectedIndex = 0;

                //"IC卡设备的波特率，COM接口设备默认波特率9600。\nUSB接点设备默认波特率115200，注意：只能修改内置连连科技M1100模块！";
                tzxTextBoxExICCardBaudRate.Text = "9600";
                
                ///指纹仪列表将自动读取电脑的COM口，请按“Enter”键选择...
                comboBoxFingerprintDeviceList.Items.Clear();
                // The fingerprint device and interface combos are filled from their arrays with
                // index 0 selected. initFingerPrintParameterSettingInfo then applies the stored
                // indexes directly.
                foreach (string strTmp in MemberManagerParameterSetting.m_strFingerprintCardArray)
                {
                    this.comboBoxFingerprintDeviceList.Items.Add(strTmp);
                }
                comboBoxFingerprintDeviceList.SelectedIndex = 0;

                ///指纹仪接口列表将自动读取电脑的COM口，请按“Enter”键选择...
                comboBoxFingerprintDeviceInterface.Items.Clear();
                foreach (string strTmp in MemberManagerParameterSetting.m_strFingerprintCardInterfaceArray)
                {
                    this.comboBoxFingerprintDeviceInterface.Items.Add(strTmp);
                }
                comboBoxFingerprintDeviceInterface.SelectedIndex = 0;

                //下拉充值打印份数
                comboBoxChongZhiPrintCount.Items.Clear();
                // Adds the integers 1 to 6, so index i-1 holds value i.
                // initMemberParameterSettingInfo relies on this: a stored count of "3" gives
                // SelectedIndex 2, whose item is 3, and on save its ToString() "3" matches
                // m_print_count, so nothing is written.
                for (int i = 1; i < 7; i++)
                {
                    comboBoxChongZhiPrintCount.Items.Add(i);
                }
                comboBoxChongZhiPrintCount.SelectedIndex = 0;
                // For comboBoxCardMedium and the combos below, the item position is the stored
                // number. For example, choosing the third card medium item stores
                // i_chongzhi_card_medium as "2".
                comboBoxCardMedium.Items.Add("卡片");
                comboBoxCardMedium.Items.Add("IC卡");
                comboBoxCardMedium.Items.Add("会员手机");
                comboBoxCardMedium.SelectedIndex = 0;
                // The position of each mode item is the value stored under
                // i_chong_zhi_zeng_song_mode_index, 0 or 1.
                comboBoxZengSongMode.Items.Add("系统自动赠送");
                comboBoxZengSongMode.Items.Add("人工手动赠送");
                comboBoxZengSongMode.SelectedIndex = 0;
                // The position of each item is the value stored under i_emp_commission_type, 0 or
                // 1.
                cmbEmpCommissionType.Items.Add("月份提成");
                cmbEmpCommissionType.Items.Add("日期提成");
                cmbEmpCommissionType.SelectedIndex = 0;
                // Used as a list with Items and SelectedIndex, not as a check box. Its index 0, 1
                // or 2 is stored directly as i_enable_fuzzy_search_member.
                tzxCheckBoxFuzzySearchMember.Items.Clear();
                tzxCheckBoxFuzzySearchMember.Items.Add("卡号模糊查询");
                tzxCheckBoxFuzzySearchMember.Items.Add("会员姓名模糊查询");
                tzxCheckBoxFuzzySearchMember.Items.Add("卡号或会员姓名模糊查询");
                tzxCheckBoxFuzzySearchMember.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 初始化会员参数设置信息
        /// </summary>
        private void initMemberParameterSettingInfo()
        { 
            // Most keys follow one pattern. A null result leaves the control and m_ field as they
            // are. Otherwise int.Parse stores the number in the field, 0 unchecks the box and 1
            // checks it, and any other number sets the field without touching the box. Everything
            // sits in one try block, so a non-numeric stored value makes int.Parse throw and skips
            // every key after it; those keys keep their defaults and the exception is only logged.
            try
            {
                //第1行
                //允许现金充值为零
                string setting_value = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_allow_shishou_momey_is_ling);
                if (setting_value != null)
                {
                    // Example: a stored "1" sets the field to 1 and checks the box. If the user
                    // leaves the box checked, save computes 1 again and writes nothing.
                    m_enable_allow_shishou_momey_is_ling = int.Parse(setting_value);
                    if (m_enable_allow_shishou_momey_is_ling == 0)
                    {
                        this.tzxCheckBoxChongZhiShiShouWeiLing.IsChecked = false;
                    }
                    else if (m_enable_allow_shishou_momey_is_ling == 1)
                    {
                        this.tzxCheckBoxChongZhiShiShouWeiLing.IsChecked = true;
                    }

                }
                //现金消费赠送现金额
                string setting_value1 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_preferred_consumer_shishou_momey);
                if (setting_value1 != null)
                {
                    m_enable_preferred_consumer_shishou_momey = int.Parse(setting_value1);
                    if (m_enable_preferred_consumer_shishou_momey == 0)
                    {
                        this.tzxCheckBoxXianXiaoFeiZengSongJinEr.IsChecked = false;
                    }
                    else if (m_enable_preferred_consumer_shishou_momey == 1)
                    {
                        this.tzxCheckBoxXianXiaoFeiZengSongJinEr.IsChecked = true;
                    }

                }
                //充值是否赠送  充值赠送
                string setting_value2 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                if (setting_value2 != null)
                {
                    // Besides the check box, this key controls whether the mode combo is shown.
                    // The combo is Collapsed when gifting is off and Visible when it is on, which
                    // matches what tzxCheckBoxEnableChongZhiZengSong_Click does after a user
                    // click.
                    m_enable_chong_zhi_zeng_song = int.Parse(setting_value2);
                    if (m_enable_chong_zhi_zeng_song == 0)
                    {
                        this.tzxCheckBoxEnableChongZhiZengSong.IsChecked = false;
                        this.comboBoxZengSongMode.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (m_enable_chong_zhi_zeng_song == 1)
                    {
                        this.tzxCheckBoxEnableChongZhiZengSong.IsChecked = true;
                        this.comboBoxZengSongMode.Visibility = System.Windows.Visibility.Visible;
                    }

                }

                // Read after the mode combo has been filled, so a stored 0 or 1 selects one of its
                // two items. This runs after the gifting key, and the stored index is applied even
                // when the combo is collapsed.
                string str_zs_model_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chong_zhi_zeng_song_mode_index);
                if (str_zs_model_index != null)
                {
                    m_zeng_song_mode_index = int.Parse(str_zs_model_index);
                    comboBoxZengSongMode.SelectedIndex = m_zeng_song_mode_index;
                }
                

                string setting_value5 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_update_chongzhi_zengsong_fangan_money);
                if (setting_value5 != null)
                {
                    m_enable_update_chongzhi_zengsong_fangan_money = int.Parse(setting_value5);
                    if (m_enable_update_chongzhi_zengsong_fangan_money == 0)
                    {
                        this.tzxCheckBoxXiuGaiZengSongFangAn.IsChecked = false;
                    }
                    else if (m_enable_update_chongzhi_zengsong_fangan_money == 1)
                    {
                        this.tzxCheckBoxXiuGaiZengSongFangAn.IsChecked = true;
                    }

                }

                string setting_value3 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song_pin_xiang);
                if (setting_value3 != null)
                {
                    m_enable_zeng_song_pin_xiang = int.Parse(setting_value3);
                    if (m_enable_zeng_song_pin_xiang == 0)
                    {
                        this.tzxCheckBoxEnableChongZhiZengSongPX.IsChecked = false;
                    }
                    else if (m_enable_zeng_song_pin_xiang == 1)
                    {
                        this.tzxCheckBoxEnableChongZhiZengSongPX.IsChecked = true;
                    }

                }
                
                // The i_enable_yuan_gong_ti_cheng key drives tzxCheckBoxEnableStaffCommission
                // through m_staff_commission_type. The separate i_emp_commission_type key further
                // down drives cmbEmpCommissionType.
                string setting_value4 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
                if (setting_value4 != null)
                {
                    m_staff_commission_type = int.Parse(setting_value4);
                    if (m_staff_commission_type == 0)
                    {
                        this.tzxCheckBoxEnableStaffCommission.IsChecked = false;
                    }
                    else if (m_staff_commission_type == 1)
                    {
                        this.tzxCheckBoxEnableStaffCommission.IsChecked = true;
                    }

                }

                string chongzhi_medium = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chongzhi_card_medium);
                if (chongzhi_medium != null)
                {
                    m_card_medium = int.Parse(chongzhi_medium);
                    // Only 0, 1 and 2 move the selection. Any other stored number keeps index 0
                    // from FillComboBoxContents while m_card_medium holds that number, so the next
                    // save sees a difference and writes "0". For example, a stored "5" is saved
                    // back as "0".
                    switch (m_card_medium)
                    {
                        case 0:
                            comboBoxCardMedium.SelectedIndex = 0;
                            break;
                        case 1:
                            comboBoxCardMedium.SelectedIndex = 1;
                            break;
                        case 2:
                            comboBoxCardMedium.SelectedIndex = 2;
                            break;
                    }
                }

                string str_max_memery = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_chongzhi_max_momey);
                if (str_max_memery != null)
                {
                    m_chong_zhi_max_momey = str_max_memery;
                    // The field keeps the raw stored string, while the box shows the value after
                    // DataExtensions.ConvertStringToDecimal. Save compares the box text with the
                    // raw string, so a difference between the two text forms is treated as a
                    // change.
                    this.tzxTextBoxExChongZhiMaxJinEr.Text = DataExtensions.ConvertStringToDecimal(m_chong_zhi_max_momey).ToString();
                }

                string str_model_printcount = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_chongzhi_print_count);
                if (str_model_printcount != null)
                {
                    m_print_count = str_model_printcount;
                    // A stored count must be between 1 and 6 to match an item, because index
                    // count-1 is used. The field keeps the stored text for the text comparison on
                    // save.
                    comboBoxChongZhiPrintCount.SelectedIndex = int.Parse(m_print_count) - 1;
                }

                string setting_value6 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_hide_member_number);
                if (setting_value6 != null)
                {
                    m_enable_hide_number = int.Parse(setting_value6);
                    if (m_enable_hide_number == 0)
                    {
                        this.tzxCheckBoxMemberNumberHide.IsChecked = false;
                    }
                    else if (m_enable_hide_number == 1)
                    {
                        this.tzxCheckBoxMemberNumberHide.IsChecked = true;
                    }

                }

                string setting_value7 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_member_birthday_reminder);
                if (setting_value7 != null)
                {
                    m_enable_member_birthday_reminder = int.Parse(setting_value7);
                    if (m_enable_member_birthday_reminder == 0)
                    {
                        this.tzxCheckBoxMemberBirthdayReminder.IsChecked = false;
                    }
                    else if (m_enable_member_birthday_reminder == 1)
                    {
                        this.tzxCheckBoxMemberBirthdayReminder.IsChecked = true;
                    }
                    // Calls the click handler directly with a null event argument, so the
                    // visibility of the reminder-days label and box follows the loaded state. The
                    // handler only reads IsChecked.
                    tzxCheckBoxMemberBirthdayReminder_Click(tzxCheckBoxMemberBirthdayReminder, null);
                }

                string strEnableMemberBirthdayReminderDays = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_birthday_advance_reminder_days);
                if (strEnableMemberBirthdayReminderDays != null)
                {
                    // int.Parse is used here with no fallback. A non-numeric value throws and ends
                    // this method's remaining keys through the catch below.
                    DT_BirthdayReminderDays = int.Parse(strEnableMemberBirthdayReminderDays);
                    tzxTextBoxExBirthdayReminderDays.Text = DT_BirthdayReminderDays.ToString();
                }

                string setting_value8 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_consume_usable_capital_preservation_amount);
                if (setting_value8 != null)
                {
                    m_enable_consume_usable_capital_preservation_amount = int.Parse(setting_value8);
                    if (m_enable_consume_usable_capital_preservation_amount == 0)
                    {
                        this.tzxCheckBoxQuBaoBenJinEr.IsChecked = false;
                    }
                    else if (m_enable_consume_usable_capital_preservation_amount == 1)
                    {
                        this.tzxCheckBoxQuBaoBenJinEr.IsChecked = true;
                    }

                }
                string setting_value9 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_withdrawal_refund_preservation_amount);
                if (setting_value9 != null)
                {
                    m_enable_withdrawal_refund_preservation_amount = int.Parse(setting_value9);
                    if (m_enable_withdrawal_refund_preservation_amount == 0)
                    {
                        this.tzxCheckBoxQuKuanBaoBen.IsChecked = false;
                    }
                    else if (m_enable_withdrawal_refund_preservation_amount == 1)
                    {
                        this.tzxCheckBoxQuKuanBaoBen.IsChecked = true;
                    }
                }

                string setting_value10 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_cancel_card_capital_preservation_amount);
                if (setting_value10 != null)
                {
                    m_enable_cancel_card_capital_preservation_amount = int.Parse(setting_value10);
                    if (m_enable_cancel_card_capital_preservation_amount == 0)
                    {
                        this.tzxCheckBoxTuiKaTuiBaoBenJin.IsChecked = false;
                    }
                    else if (m_enable_cancel_card_capital_preservation_amount == 1)
                    {
                        this.tzxCheckBoxTuiKaTuiBaoBenJin.IsChecked = true;
                    }

                }

                // Only 0 and 1 change cmbEmpCommissionType. Any other stored number leaves index 0
                // selected, and the next save writes "0".
                string setting_value11 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
                if (setting_value11 != null)
                {
                    m_emp_commission_type = int.Parse(setting_value11);
                    switch (m_emp_commission_type)
                    {
                        case 0:
                            cmbEmpCommissionType.SelectedIndex = 0;
                            break;
                        case 1:
                            cmbEmpCommissionType.SelectedIndex = 1;
                            break;
                    }
                }

                //签到赠送积分
                string str_signIn_Integral = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_signin_given_integral);
                // This key sets the sign-in check box. Unlike the birthday key above, init does
                // not call cmbSignIntergral_Click, so loading a value does not change the
                // visibility of the amount controls.
                if (str_signIn_Integral != null)
                {
                    m_enable_member_signin_given_integral = int.Parse(str_signIn_Integral);
                    if (m_enable_member_signin_given_integral == 0)
                    {
                        this.cmbSignIntergral.IsChecked = false;
                    }
                    else if (m_enable_member_signin_given_integral == 1)
                    {
                        this.cmbSignIntergral.IsChecked = true;
                    }
                }
                // The stored number is shown in textSignInIntegral and kept in m_IntegralType.
                // Save parses the box text and compares it with that field.
                string strSignInIntegral = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_signin_given_integral_amount);
                if (strSignInIntegral != null)
                {
                    m_IntegralType = int.Parse(strSignInIntegral);
                    textSignInIntegral.Text = m_IntegralType.ToString();
                }
                //启用会员助手术信息
                string setting_value12 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_membership_assistance_information);
                if (setting_value12 != null)
                {
                    m_enable_membership_assistance_information = int.Parse(setting_value12);
                    if (m_enable_membership_assistance_information == 0)
                    {
                        this.ckbEnableMembershipAssistanceInformation.IsChecked = false;
                    }
                    else if (m_enable_membership_assistance_information == 1)
                    {
                        this.ckbEnableMembershipAssistanceInformation.IsChecked = true;
                    }
                }
                //启用会员过期资金清零
                string str_enable_clear_money = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_clear_money_mem_expired);
                // These two keys are matched against the exact text "1" instead of being parsed,
                // so null, empty or any other text leaves the box unchecked. The field is filled
                // through DataExtensions.ConvertStringToInt rather than int.Parse.
                m_enable_clear_money_mem_expired = DataExtensions.ConvertStringToInt(str_enable_clear_money);
                if (str_enable_clear_money == "1")
                {
                    this.ckbClearMemMoneyForExpired.IsChecked = true;
                }
                else
                {
                    this.ckbClearMemMoneyForExpired.IsChecked = false;
                }
                //启用会员过期次数清零
                string str_enable_clear_times = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_clear_times_mem_expired);
                m_enable_clear_times_mem_expired = DataExtensions.ConvertStringToInt(str_enable_clear_times);
                if (str_enable_clear_times == "1")
                {
                    this.ckbClearMemTimesForExpired.IsChecked = true;
                }
                else
                {
                    this.ckbClearMemTimesForExpired.IsChecked = false;
                }

                //会员到期提醒天数
                string str_model_reminder_day = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_expired_reminder_days);

                // A missing or empty key shows "0". Otherwise int.TryParse yields 0 for
                // non-numeric text, so the box only ever shows an integer. For example, a stored
                // "abc" displays "0".
                if (string.IsNullOrEmpty(str_model_reminder_day))
                {
                    tzxTextBoxExExpridDay.Text = "0";
                }
                else
                {
                    int day = 0;
                    int.TryParse(str_model_reminder_day, out day);
                    tzxTextBoxExExpridDay.Text = day.ToString();
                }

                // The comparison value comes from the raw string through ConvertStringToInt,
                // separately from the TryParse used for display. Save compares
                // tzxTextBoxExExpridDay.InputValue with it.
                m_enable_rightbutten_type = DataExtensions.ConvertStringToInt(str_model_reminder_day);

                string str_return_visit_days = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_return_visit_days);                

                // A missing or empty key shows "1" and leaves m_enable_return_visit_days at its
                // default 1, so the box and the field agree.
                if (string.IsNullOrEmpty(str_return_visit_days))
                {
                    tzxTextBoxExReturnVisitDay.Text = "1";
                }
                else
                {
                    int day = DataExtensions.ConvertStringToInt(str_return_visit_days);
                    tzxTextBoxExReturnVisitDay.Text = day.ToString();
                    m_enable_return_visit_days = day;
                }

                //允许消费修改充值时间和金额
                string str_update_time_money = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_rechage_time_money);
                // Only an exact "0" unchecks this box; null or any other text checks it. In both
                // branches the field gets ConvertStringToInt of the raw string, not a fixed 0 or
                // 1.
                if (str_update_time_money == "0")
                {
                    tzxCheckBoxEnableUpdateTimeMoney.IsChecked = false;
                    m_enable_update_recharge_time_money = DataExtensions.ConvertStringToInt(str_update_time_money);
                }
                else
                {
                    tzxCheckBoxEnableUpdateTimeMoney.IsChecked = true;
                    m_enable_update_recharge_time_money = DataExtensions.ConvertStringToInt(str_update_time_money);
                }
                //允许消费修改充值项目
                string str_update_item = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_time_item);
                // Any value other than "0", null included, checks the box. Unlike the previous
                // key, the field is set to a fixed 1 or 0 that matches the box.
                if (str_update_item != "0")
                {
                    tzxCheckBoxEnableUpdateTimeItem.IsChecked = true;
                    m_enable_update_time_item = 1;
                }
                else
                {
                    tzxCheckBoxEnableUpdateTimeItem.IsChecked = false;
                    m_enable_update_time_item = 0;
                }
                //充值时兑换优惠券
                string str_update_recharge_youhui_quan = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_recharge_youhuiquan);
                // Same rule as the key above: anything but "0", null included, counts as on.
                if (str_update_recharge_youhui_quan != "0")
                {
                    tzxCheckBoxEnableExChangeYHJ.IsChecked = true;
                    m_enable_recharge_youhui_quan_item = 1;
                }
                else
                {
                    tzxCheckBoxEnableExChangeYHJ.IsChecked = false;
                    m_enable_recharge_youhui_quan_item = 0;
                }

                ///修改消费扣次的数值             
                string strEnableUpdateConsumeNumber = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_consume_time_update_number);
                // The opposite rule: only an exact "1" checks the box, so null or any other text
                // counts as off.
                if (strEnableUpdateConsumeNumber == "1")
                {
                    ckbEnableAllowUpdateTimeNumber.IsChecked = true;
                    m_enable_exchange_card_price = 1;
                }
                else
                {
                    ckbEnableAllowUpdateTimeNumber.IsChecked = false;
                    m_enable_exchange_card_price = 0;
                }

                //充值赠送优惠劵
                string str_update_mem_reachage_give_discount_coupon = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_mem_reachage_give_discount_coupon);
                // Only an exact "1" turns this option on; null, empty or other text leaves it off
                // with the field at 0.
                if (str_update_mem_reachage_give_discount_coupon == "1")
                {
                    tzxCheckBoxMemReachageGiveDiscountCoupon.IsChecked = true;
                    m_enable_reach_given_discount = 1;
                }
                else
                {
                    tzxCheckBoxMemReachageGiveDiscountCoupon.IsChecked = false;
                    m_enable_reach_given_discount = 0;
                }

                string str_MemAcquiesce_CardType = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_mem_acquiesce_card_type);

                // Looks up the stored default type by v_no in MemTypeList. An empty key, or a
                // value that matches no type, selects the blank first entry. For example, a stored
                // "A1" with no mem_type whose v_no is "A1" falls back to the blank entry, and the
                // next save writes an empty v_no over it.
                if (!string.IsNullOrEmpty(str_MemAcquiesce_CardType))
                {
                    var temp = MemTypeList.FirstOrDefault(e => e.v_no == str_MemAcquiesce_CardType);
                    if (temp != null)
                    {
                        SelectMemType = temp; 
                    }
                    else
                    {
                        SelectMemType = MemTypeList.FirstOrDefault(); 
                    }
                }
                else
                {
                    SelectMemType = MemTypeList.FirstOrDefault();                     
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is used when there is one, and the full exception
                // is still passed to LogHelper. This catch only logs, so a failing load leaves the
                // window open with partly filled controls.
                string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载会员参数设置信息异常：" + strErrMsg, ex);
            }
        }

        /// <summary>
        /// 初始化IC卡参数设置信息
        /// </summary>
        private void initICCardParameterSettingInfo()
        {
            // Uses the same parse-and-check pattern as the member settings, in its own try block.
            // A failure here does not stop the card and fingerprint init that loadData runs next.
            try
            {
                //**************************************************************************
                //***************************IC 卡 参 数 设 置******************************
                //**************************************************************************
                //启用IC卡管理
                 string str_enable_ic_card = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_card);
                if (str_enable_ic_card != null)
                {
                    m_enable_ic_card = int.Parse(str_enable_ic_card);
                    if (m_enable_ic_card == 0)
                    {
                        this.tzxCheckBoxEnableICCard.IsChecked = false;
                    }
                    else if (m_enable_ic_card == 1)
                    {
                        this.tzxCheckBoxEnableICCard.IsChecked = true;
                    }
                }

                //IC卡管理使用指纹读写使用
                string str_ic_card_password = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_card_use_fingerprint_password);
                if (str_ic_card_password != null)
                {
                    m_enable_ic_card_USE_FINGERPRINT_PASSWORD = int.Parse(str_ic_card_password);
                    if (m_enable_ic_card_USE_FINGERPRINT_PASSWORD == 0)
                    {
                        this.tzxCheckBoxICCardUseFingerprintPassword.IsChecked = false;
                    }
                    else if (m_enable_ic_card_USE_FINGERPRINT_PASSWORD == 1)
                    {
                        this.tzxCheckBoxICCardUseFingerprintPassword.IsChecked = true;
                    }
                }
                //IC卡设备名称
                string str_ic_device_name_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_ic_card_device_name_index);
                if (str_ic_device_name_index != null)
                {
                    m_ic_card_device_name_index = int.Parse(str_ic_device_name_index);
                    // SelectedIndex is set before the explicit handler call. The handler resets
                    // the interface combo, refills the types combo and rewrites the baud rate box.
                    // The interface, type and baud keys are read after this point so their stored
                    // values overwrite those defaults.
                    this.comboBoxICCardDeviceList.SelectedIndex = m_ic_card_device_name_index;
                    // Called with null arguments, because the handler uses neither sender nor
                    // event data.
                    comboBoxICCardDeviceList_SelectionChanged(null, null);
                }
                //IC卡设备连接接口
                string str_ic_device_interface_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_ic_card_device_interface_index);
                if (str_ic_device_interface_index != null)
                {
                    m_ic_card_device_interface_index = int.Parse(str_ic_device_interface_index);
                    // Stored as a position in m_strICCardInterfaceArray. The test button casts
                    // this same index to short and passes it to MwrfCard.InitIC.
                    this.comboBoxICCardInterface.SelectedIndex = m_ic_card_device_interface_index;
                }


                //IC卡设备类型
                string str_ic_card_device_types_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_ic_card_device_types_index);
                if (str_ic_card_device_types_index != null)
                {
                    m_ic_card_device_types_index = int.Parse(str_ic_card_device_types_index);
                    // Applies to whichever types list the device handler just loaded: Types1 for
                    // device 0, Types2 for devices 1 and 2.
                    this.comboBoxICCardTypes.SelectedIndex = m_ic_card_device_types_index;
                } 

                //IC卡设备波特率
                string str_ic_card_device_baud_rate = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_ic_card_device_baud_rate);
                if (str_ic_card_device_baud_rate != null)
                {
                    m_ic_card_device_baud_rate = str_ic_card_device_baud_rate;
                    // Overrides the 9600 or 38400 that the device handler put in the box. The
                    // value is kept and shown as text and is not parsed here.
                    this.tzxTextBoxExICCardBaudRate.Text = m_ic_card_device_baud_rate;
                }

                //IC卡设备读写口令
                string str_ic_card_device_read_write_password = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_ic_card_device_read_write_password);
                if (str_ic_card_device_read_write_password != null)
                {
                    m_ic_card_device_read_write_password = str_ic_card_device_read_write_password;
                    // A non-empty stored password is decoded with CEncoder.Decode, shown, and the
                    // box is made read-only and disabled. saveICCardParameterData uses IsEnabled
                    // to decide whether to check the format again, so a loaded password skips the
                    // digit and length check.
                    if (m_ic_card_device_read_write_password != "")
                    {
                        // The field holds the decoded form, because save compares the box's plain
                        // Password with it and only encodes when writing.
                        m_ic_card_device_read_write_password = CEncoder.Decode(m_ic_card_device_read_write_password);
                        this.tzxTextBoxExICCardPassword.Text = m_ic_card_device_read_write_password;
                        this.tzxTextBoxExICCardPassword.IsReadOnly = true;
                        this.tzxTextBoxExICCardPassword.IsEnabled = false;
                    }
                }

                //创建卡时自动发卡
                string str_create_ic_auto_send = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_create_auto_send);
                // Parsed with int.Parse like the other flags. A value other than 0 or 1 sets the
                // field but leaves the check box unchanged.
                if (str_create_ic_auto_send != null)
                {
                    m_enable_ic_create_auto_send = int.Parse(str_create_ic_auto_send);
                    if (m_enable_ic_create_auto_send == 0)
                    {
                        this.tzxCheckBoxEnableICCreateAutoSendCard.IsChecked = false;
                    }
                    else if (m_enable_ic_create_auto_send == 1)
                    {
                        this.tzxCheckBoxEnableICCreateAutoSendCard.IsChecked = true;
                    }
                }
                //第三方创建IC卡会员 添加
                string pAID = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_qt_create_ic_member);
                if (pAID != null)
                {
                    m_enable_qt_create_ic_member = int.Parse(pAID);
                    if (m_enable_qt_create_ic_member == 0)
                    {
                        this.tzxCheckBoxCreateICMember.IsChecked = false;
                    }
                    else if (m_enable_qt_create_ic_member == 1)
                    {
                        this.tzxCheckBoxCreateICMember.IsChecked = true;
                    }
                }
                //**************************************************************************
                //***************************IC 卡 参 数 设 置******************************
                //**************************************************************************
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载IC卡管理参数设置信息异常：" + strErrMsg, ex);
            }
        }

        /// <summary>
        /// 卡参数设置
        /// </summary>
        private void initMemCardParameterSettingInfo()
        {
            // Same pattern as the other init methods, in its own try block so a failure here does
            // not stop the fingerprint init that follows.
            try
            {
                //**************************************************************************
                //***************************卡 参 数 设 置******************************
                //**************************************************************************
                //启用卡管理
                string is_enable_magcard = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard);
                if (is_enable_magcard != null)
                {
                    m_enable_magcard = int.Parse(is_enable_magcard);
                    if (m_enable_magcard == 0)
                    {
                        this.tzxCheckBoxEnableMagcard.IsChecked = false;
                    }
                    else if (m_enable_magcard == 1)
                    {
                        this.tzxCheckBoxEnableMagcard.IsChecked = true;
                    }
                }

                //卡管理使用指纹读写使用
                string is_enable_magcard_use_password = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_use_fingerprint_password);
                if (is_enable_magcard_use_password != null)
                {
                    m_enable_magcard_use_fingerprint_password = int.Parse(is_enable_magcard_use_password);
                    if (m_enable_magcard_use_fingerprint_password == 0)
                    {
                        this.tzxCheckBoxMagcardUserFingerprintPassword.IsChecked = false;
                    }
                    else if (m_enable_magcard_use_fingerprint_password == 1)
                    {
                        this.tzxCheckBoxMagcardUserFingerprintPassword.IsChecked = true;
                    }
                }
                //允许人工输入卡号
                string str_enable_magcard_manual_input_num = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
                if (str_enable_magcard_manual_input_num != null)
                {
                    m_enable_magcard_manual_input_num = int.Parse(str_enable_magcard_manual_input_num);
                    if (m_enable_magcard_manual_input_num == 0)
                    {
                        this.tzxCheckBoxEnableManualInputNum.IsChecked = false;
                    }
                    else if (m_enable_magcard_manual_input_num == 1)
                    {
                        this.tzxCheckBoxEnableManualInputNum.IsChecked = true;
                    }
                }

                //创建会员卡时自动生成号码
                string str_enable_magcard_create_auto_send = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_create_auto_send);
                if (str_enable_magcard_create_auto_send != null)
                {
                    m_enable_numcard_create_auto_send = int.Parse(str_enable_magcard_create_auto_send);
                    if (m_enable_numcard_create_auto_send == 0)
                    {
                        this.tzxCheckBoxEnableMagcardCreateAutoSendCard.IsChecked = false;
                    }
                    else if (m_enable_numcard_create_auto_send == 1)
                    {
                        this.tzxCheckBoxEnableMagcardCreateAutoSendCard.IsChecked = true;
                    }
                }

                //启用卡号内嵌IC码
                string str_enable_magcard_number_ic_inlay_code = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_number_ic_inlay_code);
                if (str_enable_magcard_number_ic_inlay_code != null)
                {
                    m_enable_ic_inlay_numcard = int.Parse(str_enable_magcard_number_ic_inlay_code);
                    if (m_enable_ic_inlay_numcard == 0)
                    {
                        this.tzxCheckBoxICInlayCardNumber.IsChecked = false;
                    }
                    else if (m_enable_ic_inlay_numcard == 1)
                    {
                        this.tzxCheckBoxICInlayCardNumber.IsChecked = true;
                    }
                }

                //启用会员姓名模糊查询
                string str_enable_fuzzy_search_member = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_fuzzy_search_member);
                // The stored value goes straight into SelectedIndex through ConvertStringToInt.
                // m_enable_fuzzy_search_member is not assigned here and stays -1.
                this.tzxCheckBoxFuzzySearchMember.SelectedIndex = DataExtensions.ConvertStringToInt(str_enable_fuzzy_search_member);


                //内建码不验证短信
                string str_built_code_no_verify_sms = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_built_code_no_verify_sms);
                // Parsed with int.Parse. Because this is the last key in the try block, a
                // non-numeric value here only affects this one setting.
                if (str_built_code_no_verify_sms != null)
                {
                    m_built_code_no_verify_sms = int.Parse(str_built_code_no_verify_sms);
                    if (m_built_code_no_verify_sms == 0)
                    {
                        this.tzxCheckBoxBuiltCodeNoVerifySMS.IsChecked = false;
                    }
                    else if (m_built_code_no_verify_sms == 1)
                    {
                        this.tzxCheckBoxBuiltCodeNoVerifySMS.IsChecked = true;
                    }
                }

                //**************************************************************************
                //***************************卡 参 数 设 置******************************
                //**************************************************************************
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载卡管理参数设置信息异常：" + strErrMsg, ex);
            }
        }

        /// <summary>
        /// 初始化指纹设备参数设置信息
        /// </summary>
        private void initFingerPrintParameterSettingInfo()
        {
            // Stored indexes are applied directly to the device and interface combos, which were
            // filled from m_strFingerprintCardArray and m_strFingerprintCardInterfaceArray with
            // index 0 selected.
            try
            {
                //指纹卡设备参数设置
                //启用指纹卡管理
                string str_enable_fingerprint_card = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_fingerprint_card);
                if (str_enable_fingerprint_card != null)
                {
                    m_enable_fingerprint_card = int.Parse(str_enable_fingerprint_card);
                    if (m_enable_fingerprint_card == 0)
                    {
                        this.tzxCheckBoxEnableFingerprintCard.IsChecked = false;
                    }
                    else if (m_enable_fingerprint_card == 1)
                    {
                        this.tzxCheckBoxEnableFingerprintCard.IsChecked = true;
                    }
                }

                //启用指纹卡设备名称编号      
                string str_fingerprint_card_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_fingerprint_card_device_name_index);
                if (str_fingerprint_card_index != null)
                {
                    m_fingerprint_card_device_name_index = int.Parse(str_fingerprint_card_index);
                    this.comboBoxFingerprintDeviceList.SelectedIndex = m_fingerprint_card_device_name_index;
                }

                //启用指纹卡设备连接接口名称编号
                string fingerprint_device_interface_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_fingerprint_card_device_interface_index);
                if (fingerprint_device_interface_index != null)
                {
                    m_fingerprint_card_device_interface_index = int.Parse(fingerprint_device_interface_index);
                    this.comboBoxFingerprintDeviceInterface.SelectedIndex = m_fingerprint_card_device_interface_index;
                }
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载指纹设备管理参数设置信息异常：" + strErrMsg, ex);
            }             
        }
        #endregion
        #region  - 保存 -
        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Shows the busy state and starts startSave on a task. startSave only posts its work
            // back to the dispatcher, so the saving itself runs on the UI thread after this
            // handler returns.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(startSave);
        }
        /// <summary>
        /// 开始保存
        /// </summary>
        private void startSave()
        { 
            // All saving happens inside this Background-priority dispatcher callback, because
            // every save method reads control state, which must be done on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                // Each group runs in its own try block. A false result clears the busy state and
                // returns without closing the window, so the user can correct the input. An
                // exception is logged to the system log, clears the busy state, and execution
                // moves on to the next group.
                bool isSaveSuccessed = false;
                try
                {
                    isSaveSuccessed = saveMemberParameterData();
                    if (!isSaveSuccessed)
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                        return;
                    }
                    // A success entry is written only for the member group. The other groups log
                    // only when they throw, and the final entry near the end covers the whole
                    // save.
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateModeType_SystemLogger, "保存会员参数设置 1" + Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "保存成功！");
                }
                catch (Exception ex)
                {
                    string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateModeType_SystemLogger, "保存会员参数设置 2" + strErrMsg);
                    this.IsBusyVisibility = Visibility.Collapsed;
                }

                try
                {
                    // Of the groups, only saveICCardParameterData has paths that return false:
                    // when IC cards are enabled and the read/write password is empty or fails the
                    // format check, or when a typed password fails that check.
                    isSaveSuccessed = saveICCardParameterData();
                    if (!isSaveSuccessed)
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateModeType_SystemLogger, "保存会员参数设置 3" + strErrMsg);
                    this.IsBusyVisibility = Visibility.Collapsed;
                }

                try
                {
                    isSaveSuccessed = saveMemCardParameterData();
                    if (!isSaveSuccessed)
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateModeType_SystemLogger, "保存会员参数设置 4" + strErrMsg);
                    this.IsBusyVisibility = Visibility.Collapsed;
                }

                try
                {
                    isSaveSuccessed = saveFingerPrintParameterData();
                    if (!isSaveSuccessed)
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateModeType_SystemLogger, "保存会员参数设置 5" + strErrMsg);
                    this.IsBusyVisibility = Visibility.Collapsed;
                }

                try
                {
                    isSaveSuccessed = saveManagerParameterData();
                    if (!isSaveSuccessed)
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateModeType_SystemLogger, "保存高级参数设置 " + strErrMsg);
                    this.IsBusyVisibility = Visibility.Collapsed;
                }

                try
                {
                    // Reloads MemberManagerParameterSetting after every group has written.
                    // loadData makes the same call before reading.
                    ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
                    this.IsBusyVisibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateModeType_SystemLogger, "保存会员参数设置 6" + strErrMsg);
                    this.IsBusyVisibility = Visibility.Collapsed;
                }

                // Written whenever the callback gets this far, including when one or more groups
                // threw and were logged above.
                String str = string.Format("保存会员参数设置 7 {0}, {1}", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.OperateModeType_SystemLogger, str);

                // Only a false result from a group keeps the window open. Exceptions are logged
                // and the window still closes here.
                this.Close();
            }));           
        }


        #region  保存会员参数设置
        /// <summary>
        /// 保存会员参数设置 
        /// </summary>
        /// <returns></returns>
        private bool saveMemberParameterData()
        {
            
            // Always returns true. Each setting is written only when the control differs from its
            // m_ field, and the field is updated with it, so the same value is not written twice
            // while the window is open. If int.Parse or a write throws partway through, the
            // settings after that point are not saved, and startSave logs the exception.
            bool isSaveSuccessed = true;

            //允许现金充值为零
            bool data1 = this.tzxCheckBoxChongZhiShiShouWeiLing.IsChecked.GetValueOrDefault();
            // GetValueOrDefault turns an indeterminate (null) check box into false, so that state
            // stores 0.
            int new_m_enable_allow_shishou_momey_is_ling = data1 == true ? 1 : 0;
            if (new_m_enable_allow_shishou_momey_is_ling != m_enable_allow_shishou_momey_is_ling)
            {
                //允许现金充值为零
                m_enable_allow_shishou_momey_is_ling = new_m_enable_allow_shishou_momey_is_ling;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_allow_shishou_momey_is_ling, new_m_enable_allow_shishou_momey_is_ling.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_allow_shishou_momey_is_ling);
            }

            //首次充值赠送现金额
            bool data2 = this.tzxCheckBoxXianXiaoFeiZengSongJinEr.IsChecked.GetValueOrDefault();
            int new_m_enable_preferred_consumer_shishou_momey = data2 == true ? 1 : 0;
            if (new_m_enable_preferred_consumer_shishou_momey != m_enable_preferred_consumer_shishou_momey)
            {
                //首次充值赠送现金额
                m_enable_preferred_consumer_shishou_momey = new_m_enable_preferred_consumer_shishou_momey;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_preferred_consumer_shishou_momey, new_m_enable_preferred_consumer_shishou_momey.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_preferred_consumer_shishou_momey);
            }

            //充值赠送
            bool data3 = this.tzxCheckBoxEnableChongZhiZengSong.IsChecked.GetValueOrDefault();
            int new_m_enable_chong_zhi_zeng_song = data3 == true ? 1 : 0;
            if (new_m_enable_chong_zhi_zeng_song != m_enable_chong_zhi_zeng_song)
            {
                //充值赠送
                m_enable_chong_zhi_zeng_song = new_m_enable_chong_zhi_zeng_song;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song, new_m_enable_chong_zhi_zeng_song.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
            }
            //充值赠送方式
            int index3 = this.comboBoxZengSongMode.SelectedIndex;
            // The selected index is stored as it is, even while gifting is off and the combo is
            // hidden. Checking the gifting box resets it to 0 first.
            if (index3 != m_zeng_song_mode_index)
            {
                m_zeng_song_mode_index = index3;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chong_zhi_zeng_song_mode_index, index3.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_chong_zhi_zeng_song_mode_index);
            }
            //修改赠送方案
            bool data4 = this.tzxCheckBoxXiuGaiZengSongFangAn.IsChecked.GetValueOrDefault();
            int new_m_enable_update_chongzhi_zengsong_fangan_money = data4 == true ? 1 : 0;
            if (new_m_enable_update_chongzhi_zengsong_fangan_money != m_enable_update_chongzhi_zengsong_fangan_money)
            {
                //允许修改赠送方案
                m_enable_update_chongzhi_zengsong_fangan_money = new_m_enable_update_chongzhi_zengsong_fangan_money;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_update_chongzhi_zengsong_fangan_money, new_m_enable_update_chongzhi_zengsong_fangan_money.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_update_chongzhi_zengsong_fangan_money);
            }

            //允许充值赠送商品
            bool data5 = this.tzxCheckBoxEnableChongZhiZengSongPX.IsChecked.GetValueOrDefault();
            int new_m_enable_zeng_song_pin_xiang = data5 == true ? 1 : 0;
            if (new_m_enable_zeng_song_pin_xiang != m_enable_zeng_song_pin_xiang)
            {
                //启用充值赠送物品
                m_enable_zeng_song_pin_xiang = new_m_enable_zeng_song_pin_xiang;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song_pin_xiang, new_m_enable_zeng_song_pin_xiang.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song_pin_xiang);
            }
            //员工提成
            bool data6 = this.tzxCheckBoxEnableStaffCommission.IsChecked.GetValueOrDefault();
            int new_m_staff_commission_type = data6 == true ? 1 : 0;
            if (new_m_staff_commission_type != m_staff_commission_type)
            {
                m_staff_commission_type = new_m_staff_commission_type;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng, new_m_staff_commission_type.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
            }
            //充值限额
            string tempmaxMemery = this.tzxTextBoxExChongZhiMaxJinEr.Text;
            // The raw box text is compared with the field, and then the ConvertStringToDecimal
            // form is stored in both the field and the key. For example, loading "100" and leaving
            // the box at "100" writes nothing, while typing "250" writes the converted 250.
            if (tempmaxMemery != m_chong_zhi_max_momey)
            {
                tempmaxMemery = DataExtensions.ConvertStringToDecimal(tempmaxMemery).ToString();
                m_chong_zhi_max_momey = tempmaxMemery;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.s_chongzhi_max_momey, tempmaxMemery);
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.s_chongzhi_max_momey);
            }
            //打印份数
            string temp_print_count = this.comboBoxChongZhiPrintCount.SelectedItem == null ? "0" : this.comboBoxChongZhiPrintCount.SelectedItem.ToString();
            if (temp_print_count != m_print_count)
            {
                m_print_count = temp_print_count;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.s_chongzhi_print_count, temp_print_count);
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.s_chongzhi_print_count);
            }
            //会员卡充值验证方式
            //"启用会员卡充值验证方式0,身边卡,1: IC卡,2:会员手机，请按“Enter”键选择...";
            int SelCardmode = Convert.ToInt32(this.comboBoxCardMedium.SelectedIndex.ToString());
            if (SelCardmode != m_card_medium)
            {
                m_card_medium = SelCardmode;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chongzhi_card_medium, SelCardmode.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_chongzhi_card_medium);
            }
            //启用会员隐藏号码
            bool data9 = this.tzxCheckBoxMemberNumberHide.IsChecked.GetValueOrDefault();
            int new_m_enable_hide_number = data9 == true ? 1 : 0;
            if (new_m_enable_hide_number != m_enable_hide_number)
            {
                //启用会员隐藏号码
                m_enable_hide_number = new_m_enable_hide_number;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_hide_member_number, new_m_enable_hide_number.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_hide_member_number);
            }
            //启用会员生日前提醒
            bool data10 = this.tzxCheckBoxMemberBirthdayReminder.IsChecked.GetValueOrDefault();
            int new_m_enable_member_bir_reminder = data10 == true ? 1 : 0;
            if (new_m_enable_member_bir_reminder != m_enable_member_birthday_reminder)
            {
                m_enable_member_birthday_reminder = new_m_enable_member_bir_reminder;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_member_birthday_reminder, new_m_enable_member_bir_reminder.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_member_birthday_reminder);
            }

            //会员生日提醒时间
            if (string.IsNullOrEmpty(this.tzxTextBoxExBirthdayReminderDays.Text))
            {
                this.tzxTextBoxExBirthdayReminderDays.Text = "0";
            }
            // Non-numeric text makes int.Parse throw here. The exception leaves this key and every
            // setting after it unsaved, and startSave logs it.
            int DT_birthdayReminderDays = int.Parse(this.tzxTextBoxExBirthdayReminderDays.Text);
            if (DT_birthdayReminderDays != DT_BirthdayReminderDays)
            {
                DT_BirthdayReminderDays = DT_birthdayReminderDays;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_birthday_advance_reminder_days, DT_birthdayReminderDays.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_member_birthday_advance_reminder_days);
            }

            //消费使用资金保留金额
            bool data11 = this.tzxCheckBoxQuBaoBenJinEr.IsChecked.GetValueOrDefault();
            int new_m_enable_consu_save_amount = data11 == true ? 1 : 0;
            if (new_m_enable_consu_save_amount != m_enable_consume_usable_capital_preservation_amount)
            {
                //消费使用资金保留金额
                m_enable_consume_usable_capital_preservation_amount = new_m_enable_consu_save_amount;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_consume_usable_capital_preservation_amount, new_m_enable_consu_save_amount.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_consume_usable_capital_preservation_amount);
            }

            //取款退款使用资金保留金额
            bool data12 = this.tzxCheckBoxQuKuanBaoBen.IsChecked.GetValueOrDefault();
            int new_m_enable_withdrawal_refund_preservation_amount = data12 == true ? 1 : 0;
            if (new_m_enable_withdrawal_refund_preservation_amount != m_enable_withdrawal_refund_preservation_amount)
            {
                //取款退款使用资金保留金额
                m_enable_withdrawal_refund_preservation_amount = new_m_enable_withdrawal_refund_preservation_amount;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_withdrawal_refund_preservation_amount, new_m_enable_withdrawal_refund_preservation_amount.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_withdrawal_refund_preservation_amount);
            }

            //退卡退款使用资金保留金额
            bool data13 = this.tzxCheckBoxTuiKaTuiBaoBenJin.IsChecked.GetValueOrDefault();
            int new_m_enable_cancel_card_preservation_amount = data13 == true ? 1 : 0;
            if (new_m_enable_cancel_card_preservation_amount != m_enable_cancel_card_capital_preservation_amount)
            {
                // 退卡退款使用资金保留金额
                m_enable_cancel_card_capital_preservation_amount = new_m_enable_cancel_card_preservation_amount;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_cancel_card_capital_preservation_amount, new_m_enable_cancel_card_preservation_amount.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_cancel_card_capital_preservation_amount);
            }

            //启用员工提成设置            
            int int_quotes_way = Convert.ToInt32(this.cmbEmpCommissionType.SelectedIndex.ToString());
            if (int_quotes_way != m_emp_commission_type)
            {
                m_emp_commission_type = int_quotes_way;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type, int_quotes_way.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_emp_commission_type);
            }

            //会员签到赠送积分
            bool data14 = this.cmbSignIntergral.IsChecked.GetValueOrDefault();
            int new_m_enable_member_signin_given_integral = data14 == true ? 1 : 0;
            if (new_m_enable_member_signin_given_integral != m_enable_member_signin_given_integral)
            {
                m_enable_member_signin_given_integral = new_m_enable_member_signin_given_integral;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_signin_given_integral, new_m_enable_member_signin_given_integral.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_signin_given_integral);
            }
            //签到赠送积分额度
            if (string.IsNullOrEmpty(this.textSignInIntegral.Text))
            {
                // Same empty-to-"0" step as the birthday days, so a hidden, empty amount box saves
                // 0 when the stored amount was different.
                this.textSignInIntegral.Text = "0";
            }

            int in_IntegralType = int.Parse(this.textSignInIntegral.Text);
            if (in_IntegralType != m_IntegralType)
            {
                m_IntegralType = in_IntegralType;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_signin_given_integral_amount, in_IntegralType.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_member_signin_given_integral_amount);
            }

            //启用会员助手术信息
            bool data15 = this.ckbEnableMembershipAssistanceInformation.IsChecked.GetValueOrDefault();
            int new_m_enable_membership_assistance_information = data15 == true ? 1 : 0;
            if (new_m_enable_membership_assistance_information != m_enable_membership_assistance_information)
            {
                m_enable_membership_assistance_information = new_m_enable_membership_assistance_information;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_membership_assistance_information, new_m_enable_membership_assistance_information.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_membership_assistance_information);
            }
            //启用会员过期清零  -- 过期资金清零
            bool data16 = this.ckbClearMemMoneyForExpired.IsChecked.GetValueOrDefault();
            int new_m_enable_clear_money_mem_expired = data16 == true ? 1 : 0;
            if (new_m_enable_clear_money_mem_expired != m_enable_clear_money_mem_expired)
            {
                m_enable_clear_money_mem_expired = new_m_enable_clear_money_mem_expired;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_clear_money_mem_expired, new_m_enable_clear_money_mem_expired.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_clear_money_mem_expired);
            }
            //启用会员过期清零  -- 过期次数清零
            bool data17 = this.ckbClearMemTimesForExpired.IsChecked.GetValueOrDefault();
            int new_m_enable_clear_times_mem_expired = data17 == true ? 1 : 0;
            if (new_m_enable_clear_times_mem_expired != m_enable_clear_times_mem_expired)
            {
                m_enable_clear_times_mem_expired = new_m_enable_clear_times_mem_expired;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_clear_times_mem_expired, new_m_enable_clear_times_mem_expired.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_clear_times_mem_expired);
            }
            //会员到期显示的天数
            int data17_0 = (int)this.tzxTextBoxExExpridDay.InputValue;
            if (data17_0 != m_enable_rightbutten_type)
            {
                m_enable_rightbutten_type = data17_0;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_expired_reminder_days, data17_0.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_expired_reminder_days);
            }

            //会员回访天数
            int data17_1 = (int)this.tzxTextBoxExReturnVisitDay.InputValue;
            if (data17_1 != m_enable_return_visit_days)
            {
                m_enable_return_visit_days = data17_1;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_return_visit_days, data17_1.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_return_visit_days);
            }

            //允许消费修改充值时间和金额
            bool data18 = this.tzxCheckBoxEnableUpdateTimeMoney.IsChecked.GetValueOrDefault();
            int str_update_time_money = data18 == true ? 1 : 0;
            if (str_update_time_money != m_enable_update_recharge_time_money)
            {
                m_enable_update_recharge_time_money = str_update_time_money;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_rechage_time_money, str_update_time_money.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_allow_update_rechage_time_money);
            }

            //允许消费修改充值项目
            bool data19 = this.tzxCheckBoxEnableUpdateTimeItem.IsChecked.GetValueOrDefault();
            int str_update_item = data19 == true ? 1 : 0;
            if (str_update_item != m_enable_update_time_item)
            {
                m_enable_update_time_item = str_update_item;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_time_item, str_update_item.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_allow_update_time_item);
            }

            //消费兑换优惠劵
            bool data20 = this.tzxCheckBoxEnableExChangeYHJ.IsChecked.GetValueOrDefault();
            int str_update_youhuiquan = data20 == true ? 1 : 0;
            if (str_update_youhuiquan != m_enable_recharge_youhui_quan_item)
            {
                m_enable_recharge_youhui_quan_item = str_update_youhuiquan;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_recharge_youhuiquan, str_update_youhuiquan.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_allow_update_recharge_youhuiquan);
            }

            ///消费修改会员卡,次卡的扣次数值             
            bool b_updatetimenumber = this.ckbEnableAllowUpdateTimeNumber.IsChecked.GetValueOrDefault();
            // A checked box stores "1", which is the only value the init code reads back as on for
            // this key.
            int enable_condition = b_updatetimenumber == true ? 1 : 0;
            if (enable_condition != m_enable_exchange_card_price)
            {
                m_enable_exchange_card_price = enable_condition;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_consume_time_update_number, enable_condition.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_allow_consume_time_update_number);
            }

            //充值赠送优惠劵
            bool data21 = this.tzxCheckBoxMemReachageGiveDiscountCoupon.IsChecked.GetValueOrDefault();
            int str_update_coupon = data21 == true ? 1 : 0;
            if (str_update_coupon != m_enable_reach_given_discount)
            {
                m_enable_reach_given_discount = str_update_coupon;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_mem_reachage_give_discount_coupon, str_update_coupon.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_mem_reachage_give_discount_coupon);
            }

            // This key is always written and always followed by UpdateMemberParams, changed or
            // not. A null selection stores an empty string, the same as choosing the blank first
            // entry.
            if (this.SelectMemType != null)
            {
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_mem_acquiesce_card_type, SelectMemType.v_no.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_mem_acquiesce_card_type);
            }
            else
            {
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_mem_acquiesce_card_type, "");
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_mem_acquiesce_card_type);
            }
            
            return isSaveSuccessed;
        }
        #endregion

        /// <summary>
        /// 判断字符串是否全为数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNumber(string str)
        {
            // Null or empty text is not a number. Every ASCII byte must lie between 48 and 57, the
            // codes for '0' to '9', so signs, spaces and decimal points fail. For example, "0123"
            // passes and "-1" fails at '-' (45). ASCIIEncoding turns any non-ASCII character into
            // '?' (63), so digits outside ASCII also fail.
            if (str == null || str.Length == 0)
            {
                return false;
            }
            ASCIIEncoding ascii = new ASCIIEncoding();
            byte[] bytes = ascii.GetBytes(str);
            foreach (byte b in bytes)
            {
                if (b < 48 || b > 57)
                {
                    return false;
                }
            }
            return true;
        }

        #region 2、保存 IC卡 参数设置
        /// <summary>
        /// 2、保存 IC卡 参数设置 
        /// </summary>
        /// <returns></returns>
        private bool saveICCardParameterData()
        {
            // Validation runs before any write. If IC cards are enabled and the password box is
            // empty, or it is enabled and fails the format rule, a message is shown and false is
            // returned. startSave then stops before the later groups and keeps the window open,
            // and none of this group's settings are written.
            bool isSaveSuccessed = true;
            //启用IC卡时必须设置读写口令
            if (this.tzxCheckBoxEnableICCard.IsChecked.GetValueOrDefault())
            {
                if (tzxTextBoxExICCardPassword.Text.Trim() == "")
                {
                    MessageBoxHelper.ShowMessage("请输入'卡设备读写口令'!", "提示");
                    isSaveSuccessed = false;
                    return isSaveSuccessed;
                }
                // A disabled box means the password was loaded from storage or has just been
                // saved, so its format is not checked again.
                if (tzxTextBoxExICCardPassword.IsEnabled)
                {
                    // The length limit is measured on Text, and the digit test is applied to
                    // Password.Trim(). Both must pass: at most 6 characters, all ASCII digits.
                    if (tzxTextBoxExICCardPassword.Text.Length > 6 || IsNumber(tzxTextBoxExICCardPassword.Password.Trim()) == false)
                    {
                        MessageBoxHelper.ShowMessage("'卡设备读写口令'必须为数字且长度不超过6位!", "提示");
                        isSaveSuccessed = false;
                        return isSaveSuccessed;
                    }
                }
            }
            //启用卡管理
            bool str_enable_ic_card = this.tzxCheckBoxEnableICCard.IsChecked.GetValueOrDefault();
            int int_enable_ic_card = str_enable_ic_card == true ? 1 : 0;
            if (int_enable_ic_card != m_enable_ic_card)
            {
                m_enable_ic_card = int_enable_ic_card;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_card, int_enable_ic_card.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_ic_card);
            }

            //IC管理使用指纹读写
            bool str_enable_ic_card_jiyu_fingerpeint_password = this.tzxCheckBoxICCardUseFingerprintPassword.IsChecked.GetValueOrDefault();
            int int_enable_ic_card_jiyu_fingerprint_password = str_enable_ic_card_jiyu_fingerpeint_password == true ? 1 : 0;
            if (int_enable_ic_card_jiyu_fingerprint_password != m_enable_ic_card_USE_FINGERPRINT_PASSWORD)
            {
                m_enable_ic_card_USE_FINGERPRINT_PASSWORD = int_enable_ic_card_jiyu_fingerprint_password;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_card_use_fingerprint_password, int_enable_ic_card_jiyu_fingerprint_password.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_ic_card_use_fingerprint_password);
            }

            //IC卡设备名称
            int combox_tmp_name = this.comboBoxICCardDeviceList.SelectedIndex;
            // Stores the raw combo index, or -1 if nothing is selected. The name index is written
            // before the interface and type indexes that the device handler may have changed.
            if (combox_tmp_name != m_ic_card_device_name_index)
            {
                m_ic_card_device_name_index = combox_tmp_name;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_ic_card_device_name_index, m_ic_card_device_name_index.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_ic_card_device_name_index);
            }
            //IC卡设备连接接口     
            int combox_tmp_interface = this.comboBoxICCardInterface.SelectedIndex;
            if (combox_tmp_interface != m_ic_card_device_interface_index)
            {
                m_ic_card_device_interface_index = combox_tmp_interface;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_ic_card_device_interface_index, m_ic_card_device_interface_index.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_ic_card_device_interface_index);
            }

            //IC卡设备类型
            if (this.comboBoxICCardTypes.SelectedIndex != m_ic_card_device_types_index)
            {
                m_ic_card_device_types_index = this.comboBoxICCardTypes.SelectedIndex;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_ic_card_device_types_index, m_ic_card_device_types_index.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_ic_card_device_types_index);
            }

            //IC设备波特率
            string tempICCardDevBaudRate = this.tzxTextBoxExICCardBaudRate.Text;
            // The baud rate is stored as typed text and not parsed. The IC device test handler is
            // where int.Parse is applied to it.
            if (m_ic_card_device_baud_rate != tempICCardDevBaudRate)
            {
                m_ic_card_device_baud_rate = tempICCardDevBaudRate;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.s_ic_card_device_baud_rate, tempICCardDevBaudRate);
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.s_ic_card_device_baud_rate);
            }

            //IC卡设备读写口令
            if (tzxTextBoxExICCardPassword.Text.Trim() != "")
            {
                if (tzxTextBoxExICCardPassword.IsEnabled)
                {
                    if (tzxTextBoxExICCardPassword.Text.Length > 6 || IsNumber(tzxTextBoxExICCardPassword.Password.Trim()) == false)
                    {
                        MessageBoxHelper.ShowMessage("'卡设备读写口令'必须为数字且长度不超过6位!", "提示");
                        isSaveSuccessed = false;
                        return isSaveSuccessed;
                    }
                }
                string temp = tzxTextBoxExICCardPassword.Password.ToString();
                // Compares the plain Password with the decoded value in m_ and writes only the
                // CEncoder.Encode result. Afterwards the box is locked the same way it is after
                // loading a stored password.
                if (m_ic_card_device_read_write_password != temp)
                {
                    m_ic_card_device_read_write_password = temp;
                    string tempEncode = QuaviNex.Common.CEncoder.Encode(m_ic_card_device_read_write_password);
                    MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.s_ic_card_device_read_write_password, tempEncode);
                    this.tzxTextBoxExICCardPassword.IsReadOnly = true;
                    this.tzxTextBoxExICCardPassword.IsEnabled = false;
                    WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.s_ic_card_device_read_write_password);
                }
            }
            //创建卡时自动发卡
            bool str_create_ic_auto_send = this.tzxCheckBoxEnableICCreateAutoSendCard.IsChecked.GetValueOrDefault();
            int int_create_ic_auto_send = str_create_ic_auto_send == true ? 1 : 0;
            if (int_create_ic_auto_send != m_enable_ic_create_auto_send)
            {
                m_enable_ic_create_auto_send = int_create_ic_auto_send;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_ic_create_auto_send, int_create_ic_auto_send.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_ic_create_auto_send);
            }
            //第三方创建IC卡会员
            bool IC = this.tzxCheckBoxCreateICMember.IsChecked.GetValueOrDefault();
            int int_qt_member = IC == true ? 1 : 0;
            if (int_qt_member != m_enable_qt_create_ic_member)
            {
                m_enable_qt_create_ic_member = int_qt_member;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_qt_create_ic_member, int_qt_member.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_qt_create_ic_member);
            }
            return isSaveSuccessed;
        }
        #endregion

        #region 3、保存 卡 参数设置
        /// <summary>
        /// 3、保存 卡 参数设置 
        /// </summary>
        /// <returns></returns>
        private bool saveMemCardParameterData()
        {
            // Always returns true. Each card setting follows the same compare-then-write pattern
            // as the member settings.
            bool isSaveSuccessed = true;
            //启用卡管理
            bool is_enable_numcard = this.tzxCheckBoxEnableMagcard.IsChecked.GetValueOrDefault();
            int int_enable_numcard = is_enable_numcard == true ? 1 : 0;
            if (int_enable_numcard != m_enable_magcard)
            {
                m_enable_magcard = int_enable_numcard;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard, int_enable_numcard.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_magcard);
            }
            //卡管理使用指纹读写密码
            bool is_enable_numcard_fingerpeint_password = this.tzxCheckBoxMagcardUserFingerprintPassword.IsChecked.GetValueOrDefault();
            int int_enable_numcard_fingerprint_password = is_enable_numcard_fingerpeint_password == true ? 1 : 0;
            if (int_enable_numcard_fingerprint_password != m_enable_magcard_use_fingerprint_password)
            {
                m_enable_magcard_use_fingerprint_password = int_enable_numcard_fingerprint_password;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_use_fingerprint_password, int_enable_numcard_fingerprint_password.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_magcard_use_fingerprint_password);
            }
            //允许人工输入卡号
            bool enable_manual_input_num = this.tzxCheckBoxEnableManualInputNum.IsChecked.GetValueOrDefault();
            int int_enable_manual_input_num = enable_manual_input_num == true ? 1 : 0;
            if (int_enable_manual_input_num != m_enable_magcard_manual_input_num)
            {
                m_enable_magcard_manual_input_num = int_enable_manual_input_num;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num, int_enable_manual_input_num.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
            }
            //创建会员卡时自动生成号码
            bool enable_create_auto_input_num = this.tzxCheckBoxEnableMagcardCreateAutoSendCard.IsChecked.GetValueOrDefault();
            int int_enable_create_auto_input_num = enable_create_auto_input_num == true ? 1 : 0;
            if (int_enable_create_auto_input_num != m_enable_numcard_create_auto_send)
            {
                m_enable_numcard_create_auto_send = int_enable_create_auto_input_num;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_create_auto_send, int_enable_create_auto_input_num.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_magcard_create_auto_send);
            }
            //启用卡号内嵌IC码
            bool is_ic_inlay_numcard = this.tzxCheckBoxICInlayCardNumber.IsChecked.GetValueOrDefault();
            int int_ic_inlay_numcard = is_ic_inlay_numcard == true ? 1 : 0;
            if (int_ic_inlay_numcard != m_enable_ic_inlay_numcard)
            {
                m_enable_ic_inlay_numcard = int_ic_inlay_numcard;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_number_ic_inlay_code, int_ic_inlay_numcard.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_magcard_number_ic_inlay_code);
            }
            //长号模糊查询
            int is_enable_fuzzy_search = this.tzxCheckBoxFuzzySearchMember.SelectedIndex;
            // Because m_enable_fuzzy_search_member starts at -1 and init never assigns it, any
            // real selection differs on the first save and is written along with
            // UpdateMemberParams.
            if (is_enable_fuzzy_search != m_enable_fuzzy_search_member)
            {
                m_enable_fuzzy_search_member = is_enable_fuzzy_search;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_fuzzy_search_member, is_enable_fuzzy_search.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_fuzzy_search_member);
            }
            //内建码不验证短信
            bool str_built_code_no_verify_sms = this.tzxCheckBoxBuiltCodeNoVerifySMS.IsChecked.GetValueOrDefault();
            int int_built_code_no_verify_sms = str_built_code_no_verify_sms == true ? 1 : 0;
            if (int_built_code_no_verify_sms != m_built_code_no_verify_sms)
            {
                m_built_code_no_verify_sms = int_built_code_no_verify_sms;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_built_code_no_verify_sms, int_built_code_no_verify_sms.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_built_code_no_verify_sms);
            }
            return isSaveSuccessed;
        }
        #endregion

        #region 4、保存 指纹卡 参数设置
        /// <summary>
        /// 4、保存 指纹卡 参数设置 
        /// </summary>
        /// <returns></returns>
        private bool saveFingerPrintParameterData()
        {
            // Always returns true. It writes the fingerprint enable flag and the two combo
            // indexes, each only when it differs from the value loaded at init.
            bool isSaveSuccessed = true;
            //启用指纹卡管理
            bool is_enable_fingerprint_card = this.tzxCheckBoxEnableFingerprintCard.IsChecked.GetValueOrDefault();
            int int_fingerprint_card = is_enable_fingerprint_card == true ? 1 : 0;
            if (int_fingerprint_card != m_enable_fingerprint_card)
            {
                m_enable_fingerprint_card = int_fingerprint_card;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_fingerprint_card, int_fingerprint_card.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_enable_fingerprint_card);
            }

            //指纹卡设备名称编号
            int tmp_fingerprint_dev_name_index = this.comboBoxFingerprintDeviceList.SelectedIndex;
            // The fingerprint device and interface are stored as raw combo indexes, -1 if nothing
            // is selected, in the order of their arrays.
            if (tmp_fingerprint_dev_name_index != m_fingerprint_card_device_name_index)
            {
                m_fingerprint_card_device_name_index = tmp_fingerprint_dev_name_index;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_fingerprint_card_device_name_index, tmp_fingerprint_dev_name_index.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_fingerprint_card_device_name_index);
            }

            //指纹卡设备连接接口
            int tmp_fingerprint_dev_interface = this.comboBoxFingerprintDeviceInterface.SelectedIndex;
            if (tmp_fingerprint_dev_interface != m_fingerprint_card_device_interface_index)
            {
                m_fingerprint_card_device_interface_index = tmp_fingerprint_dev_interface;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_fingerprint_card_device_interface_index, tmp_fingerprint_dev_interface.ToString());
                WebServiceManager.Instance.UpdateMemberParams(MemberManagerParameterSetting.i_fingerprint_card_device_interface_index);
            }

            return isSaveSuccessed;
        }
        #endregion

        #region  高级参数设置
        /// <summary>
        /// 高级设置
        /// </summary>
        /// <returns></returns>
        private bool saveManagerParameterData()
        {
            bool isSaveSuccessed = true;



            return isSaveSuccessed;
        }
        #endregion

        #endregion


        #region  - 操作员 密码控制窗口 参数设置 -
        /// <summary>
        /// 加载密码列表
        /// </summary>
        private void FillOperPasswordListView()
        {
            // Rebuilds OperInfoList from AuthorityManager: the operators granted QX_CZY_MEMBERPWD,
            // sorted by v_no, assigned through the setter so its change notification fires. A null
            // result returns early and leaves the current collection as it is. Exceptions are
            // logged, not rethrown.
            try
            {
                //先加载会员卡,储值卡的操作员
                List<base_user_account> list_user = AuthorityManager.Instance.GetUserListByAuthorityNo(Constants.QX_CZY_MEMBERPWD);
                if (list_user == null)
                {
                    return;
                }

                list_user = list_user.OrderBy(e => e.v_no).ToList();
                //加载到列表中
                if (list_user != null)
                {
                    OperInfoList = new ObservableCollection<base_user_account>(list_user);
                }
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "FillOperPasswordListView 加载密码列表：" + strErrMsg, ex);
            }
        }

        /// <summary>
        /// 添加操作员密码参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opens OperatorListWindow with every current operator pre-checked. It then grants the
            // right to each returned operator whose pk is not already in OperInfoList and reloads
            // the list from the store.
            OperatorListWindow selectCustomerWin = new OperatorListWindow();
            OperatorItemInfo info = null;

            //当前属于用户窗口的连锁模式
            foreach (var item in OperInfoList)
            {
                info = new OperatorItemInfo();
                info.IsChecked = true;
                info.pk = item.pk;
                info.v_no = item.v_no;
                info.v_name = item.v_name;
                selectCustomerWin.m_SelectItemInfo.Add(info);
            }

            selectCustomerWin.Owner = this;
            selectCustomerWin.ShowDialog();

            //选择结果（比如：单选客户与多选客户结果不一样） 
            if (selectCustomerWin.DialogResult == false)
            {
                return;
            }
            else
            {
                List<OperatorItemInfo> selectInfos = selectCustomerWin.m_SelectItemInfo;
                // The pk list is taken from the current operators before any additions, so
                // pre-checked existing operators are skipped and never granted the right twice.
                List<int> operList = OperInfoList.Select(u => u.pk).ToList();
                foreach (var item in selectInfos)
                {
                    // The loop does not look at IsChecked, so every returned entry with a new pk
                    // gets the right. Removing a right is done only through btnDel_Click.
                    if (operList.Contains(item.pk)) continue;
                    sys_oper_auth newInfo = new sys_oper_auth();
                    newInfo.i_operator_pk = item.pk;
                    // The grant record pairs the operator pk with QX_CZY_MEMBERPWD and i_delete 0
                    // before it is passed to CzyQXAdd.
                    newInfo.v_qx_no = Constants.QX_CZY_MEMBERPWD;
                    newInfo.i_delete = 0;
                    AuthorityManager.Instance.CzyQXAdd(newInfo);
                }
                FillOperPasswordListView();
            }
        }

        /// <summary>
        /// 删除操作员密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Acts only on SelectedItem, the first selected row, even when several rows are
            // selected. The operator is removed from the list first and from the store second,
            // then the list is rebuilt from the store.
            if (listViewOperatorPassword.SelectedItems != null && listViewOperatorPassword.SelectedItems.Count > 0)
            {
                base_user_account selectUser = listViewOperatorPassword.SelectedItem as base_user_account;

                if (selectUser != null)
                {
                    OperInfoList.Remove(selectUser);
                    AuthorityManager.Instance.DeleteCZYQX(Constants.QX_CZY_MEMBERPWD, selectUser.pk);
                    String log = string.Format("删除操作员：{0}   {1} {2}", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no, selectUser.pk);
                    // The log entry uses QX_CZY_MEMBERPWD as its type and records the current
                    // user's name and number and the removed operator's pk.
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.QX_CZY_MEMBERPWD, log);
                }

                FillOperPasswordListView();
            }
        }
        #endregion




        #region 高级参数

        #region  1、IC卡管理
        /// <summary>
        /// 设备名称变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxICCardDeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sets the dependent IC fields from the device index. Index 0 keeps the interface,
            // type and baud controls editable with Types1 and 9600. Indexes 1 and 2 lock all three
            // and load Types2, with 9600 and 38400 respectively. Any other index, including -1,
            // changes nothing. Neither argument is used, which lets init call it with nulls.
            switch (this.comboBoxICCardDeviceList.SelectedIndex)
            {
                case 0:
                    {
                        this.comboBoxICCardInterface.SelectedItem = "USB接口";
                        this.comboBoxICCardInterface.IsEnabled = true;

                        // The types combo is cleared and refilled on every device change, so its
                        // selection goes back to index 0. A previously chosen type only survives
                        // if it is applied again afterwards, as initICCardParameterSettingInfo
                        // does.
                        this.comboBoxICCardTypes.Items.Clear();
                        foreach (string strTmp in MemberManagerParameterSetting.m_strICCardTypes1Array)
                        {
                            this.comboBoxICCardTypes.Items.Add(strTmp);
                        }
                        this.comboBoxICCardTypes.SelectedIndex = 0;
                        this.comboBoxICCardTypes.IsEnabled = true;

                        //"IC卡设备的波特率，COM接口设备默认波特率9600。\nUSB接点设备默认波特率115200，注意：只能修改内置连连科技M1100模块！";
                        this.tzxTextBoxExICCardBaudRate.Text = "9600";
                        this.tzxTextBoxExICCardBaudRate.IsEnabled = true;
                    }
                    break;
                case 1:
                    {
                        this.comboBoxICCardInterface.SelectedItem = "USB接口";
                        this.comboBoxICCardInterface.IsEnabled = false;

                        this.comboBoxICCardTypes.Items.Clear();
                        foreach (string strTmp in MemberManagerParameterSetting.m_strICCardTypes2Array)
                        {
                            this.comboBoxICCardTypes.Items.Add(strTmp);
                        }
                        this.comboBoxICCardTypes.SelectedIndex = 0;
                        this.comboBoxICCardTypes.IsEnabled = false;

                        this.tzxTextBoxExICCardBaudRate.Text = "9600";
                        this.tzxTextBoxExICCardBaudRate.IsEnabled = false;

                    }
                    break;
                case 2:
                    {
                        this.comboBoxICCardInterface.SelectedItem = "USB接口";
                        this.comboBoxICCardInterface.IsEnabled = false;

                        this.comboBoxICCardTypes.Items.Clear();
                        foreach (string strTmp in MemberManagerParameterSetting.m_strICCardTypes2Array)
                        {
                            this.comboBoxICCardTypes.Items.Add(strTmp);
                        }
                        this.comboBoxICCardTypes.SelectedIndex = 0;
                        this.comboBoxICCardTypes.IsEnabled = false;

                        this.tzxTextBoxExICCardBaudRate.Text = "38400";
                        this.tzxTextBoxExICCardBaudRate.IsEnabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// 测试设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxRoundedButtonTestICCardDevice_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled during the test. The test runs synchronously on the UI thread
            // and calls ExitIC before the button is enabled again.
            tzxButtonExTestICCardDevice.IsEnabled = false;
          
            //IC卡设备连接接口
            short icCardDeviceInterface = (short)(this.comboBoxICCardInterface.SelectedIndex);
            //IC卡波特
            int iCardDeviceBaudRate = int.Parse(this.tzxTextBoxExICCardBaudRate.Text);
            MwrfCard mwrfcard = new MwrfCard();
            
            //打开设备
            mwrfcard.InitIC( icCardDeviceInterface, iCardDeviceBaudRate);

            // IcDev is read after InitIC. A negative value is treated as failure to open the
            // device, and zero or any positive value as success, which beeps before the message.
            int ret = mwrfcard.IcDev;
            if (ret < 0)
            {
                //失败
                MessageBoxHelper.ShowMessage("请不要忘记插入IC卡 !", "提示");
            }
            else
            {
                mwrfcard.Beep();
                MessageBoxHelper.ShowMessage("设备连接成功 请拨打购买设备的电话 400-000-0000 -.-", "提示");
            }

            // ExitIC runs on both the failure and success paths, so the device opened by InitIC is
            // released before the button is enabled again.
            mwrfcard.ExitIC();
            //释放测试完成
            tzxButtonExTestICCardDevice.IsEnabled = true;
        }

        #endregion

        #endregion


        /// <summary>
        /// 卡参数控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //卡操作
            if (this.tabControlParameterSetting.SelectedIndex == 2)
            {
                // Tab index 2 holds tzxTextBoxExTestMagcardNo, and focus is moved there when that
                // tab is selected so input lands in it without a click.
                this.tzxTextBoxExTestMagcardNo.Focus();
            }
        }

        #region   参数的相关设置变化

        /// <summary>
        /// Turning gifting on shows the mode combo and resets it to index 0, so a stored mode is
        /// replaced unless the user picks it again before saving. Turning gifting off only hides
        /// the combo, and its current index is still saved.
        /// </summary>
        private void tzxCheckBoxEnableChongZhiZengSong_Click(object sender, RoutedEventArgs e)
        {
            if (this.tzxCheckBoxEnableChongZhiZengSong.IsChecked == true)
            {
                this.comboBoxZengSongMode.Visibility = System.Windows.Visibility.Visible;
                this.comboBoxZengSongMode.SelectedIndex = 0;
            }
            else if (this.tzxCheckBoxEnableChongZhiZengSong.IsChecked == false)
            {
                // Hidden keeps the combo's layout space, unlike the Collapsed used when gifting is
                // off at load time.
                this.comboBoxZengSongMode.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        #endregion

        #region 打印设置 和 短信参数设置

        /// <summary>
        /// Opens the print settings as a modal child owned by this window. Nothing here reads its
        /// result, so this window's settings are not refreshed afterwards.
        /// </summary>
        private void ShowPrintSettingWin_Click(object sender, RoutedEventArgs e)
        {
            MemberPrintSettingWindow win = new MemberPrintSettingWindow();
            win.Owner = this;
            win.ShowDialog();
        }

        /// <summary>
        /// Opens the SMS settings the same way, as a modal owned child whose result is not read.
        /// </summary>
        private void ShowSMSSettingWin_Click(object sender, RoutedEventArgs e)
        {
            MemberSMSSettingWindow win = new MemberSMSSettingWindow();
            win.Owner = this;
            win.ShowDialog();
        }
        #endregion


        /// <summary>
        /// Calls ICCardFunction.ResetICCardFactorySettings(true) and then writes a system log entry
        /// under ManagerType_ICCard with the current user's name and number. There is no
        /// confirmation prompt in this handler.
        /// </summary>
        private void tzxRoundedButtonResetICCard_Click(object sender, RoutedEventArgs e)
        {
            VeltaVia.Modules.DeviceInterface.ICCardFunction.ResetICCardFactorySettings(true);

            string strTempLog = string.Format("重置IC卡出厂设置：{0} {1}", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ManagerType_ICCard, strTempLog);
        }

        #region tzxButtonFingerprintDeviceTest_Click 指纹仪测试

        /// <summary>
        /// Clears the preview, sets FingerReaderManager.m_bTestDevice and starts a collection with
        /// testCollecherCallback as the completion callback. The button is disabled only if
        /// FingerprintCollection returns true; doTestCollecherCallback enables it again and clears
        /// the test flag.
        /// </summary>
        private void tzxRoundedButtonTestFingerprintDevice_Click(object sender, RoutedEventArgs e)
        {
            LogHelper.WriteDebugLog(this.GetType(), "tzxButtonFingerprintDeviceTest_Click,点击了指纹仪采集，开始采集...");
            this.pictureBoxFingerprintReaderImage.Source = null;
            VeltaVia.Modules.DeviceInterface.FingerReaderManager.m_bTestDevice = true;
            bool b = VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintCollection(new VeltaVia.Modules.DeviceInterface.FingerReaderManager.FingerprintCollectionCompleteDelegate(testCollecherCallback));
            if (b)
            {
                tzxRoundedButtonTestFingerprintDevice.IsEnabled = false;
            }
        }
        /// <summary>
        /// The completion may arrive on another thread, so this marshals to the dispatcher with a
        /// blocking Invoke before any control is touched.
        /// </summary>
        void testCollecherCallback(bool bCollectionSuccess, string strCollectionBase64)
        {
            Application.Current.Dispatcher.Invoke(new FpCollectionDelegate(doTestCollecherCallback), new object[] { bCollectionSuccess, strCollectionBase64 });
        }
        /// <summary>
        /// Delegate type matching the completion signature. It is used only to wrap
        /// doTestCollecherCallback for Dispatcher.Invoke.
        /// </summary>
        delegate void FpCollectionDelegate(bool bCollectionSuccess, string strCollectionBase64);
        /// <summary>
        /// Runs on the UI thread. It fetches the current image from FingerReaderManager and shows
        /// it only when collection succeeded and an image exists. In every case it clears
        /// m_bTestDevice and enables the test button again.
        /// </summary>
        void doTestCollecherCallback(bool bCollectionSuccess, string strCollectionBase64)
        {
            string str = string.Format("tzxButtonFingerprintDeviceTest_Click,指纹采集完成回调,bCollectionSuccess={0}", bCollectionSuccess);
            LogHelper.WriteDebugLog(this.GetType(), str);
            this.pictureBoxFingerprintReaderImage.Source = null;
            Bitmap bmpImage = VeltaVia.Modules.DeviceInterface.FingerReaderManager.GetCurrentFingerprintsImage();
            if (bCollectionSuccess && bmpImage != null)
            {
                // The helper converts through a GDI bitmap handle and deletes the handle afterwards.
                BitmapSource source = VeltaVia.Modules.Common.ImageSourceHelper.BitmapToBitmapImage(bmpImage);
                this.pictureBoxFingerprintReaderImage.Source = source;
            }
            VeltaVia.Modules.DeviceInterface.FingerReaderManager.m_bTestDevice = false;
            this.tzxRoundedButtonTestFingerprintDevice.IsEnabled = true;
        }
        #endregion

        /// <summary>
        /// 会员生日前提醒，显示或隐藏提醒天数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxCheckBoxMemberBirthdayReminder_Click(object sender, RoutedEventArgs e)
        {
            // Reads only IsChecked, so initMemberParameterSettingInfo can call it with null
            // arguments. A null IsChecked counts as unchecked. Hidden keeps the layout space of
            // the label and the box.
            if (this.tzxCheckBoxMemberBirthdayReminder.IsChecked == true)
            {
                labelReminderDays.Visibility = System.Windows.Visibility.Visible;
                tzxTextBoxExBirthdayReminderDays.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                labelReminderDays.Visibility = System.Windows.Visibility.Hidden;
                tzxTextBoxExBirthdayReminderDays.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// 捕获会员生日前提醒天数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxTextBoxExBirthdayReminderDays_TextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on each text change. A value of 0 or less shows a tip and clears the box;
            // saveMemberParameterData later turns the empty box into "0" and stores it if it
            // differs. For example, typing "0" or "-2" ends up saved as 0.
            if (tzxTextBoxExBirthdayReminderDays.Text != "")
            {
                int iValidityDays = int.Parse(tzxTextBoxExBirthdayReminderDays.Text);
                if (iValidityDays <= 0)
                {
                    MessageBoxHelper.ShowTips("提醒天数必须大于0天!", "提示");
                    this.tzxTextBoxExBirthdayReminderDays.Text = "";
                }
            }
        }

        /// <summary>
        /// 表格列的自动增加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dg_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based numbers: GetIndex is 0 for the first row, which displays 1.
            // Headers are set as rows load, so a row that the DataGrid reuses for another item is
            // numbered again for its new position.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        private void cmbSignIntergral_Click(object sender, RoutedEventArgs e)
        {
            // Shows the amount label and box only while the sign-in check box is on, and Hidden
            // keeps their layout space when it is off. Init does not call this handler, so loading
            // a stored on/off value does not change their visibility.
            if (this.cmbSignIntergral.IsChecked == true)
            {
                labSignInIntegral.Visibility = System.Windows.Visibility.Visible;
                textSignInIntegral.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                labSignInIntegral.Visibility = System.Windows.Visibility.Hidden;
                textSignInIntegral.Visibility = System.Windows.Visibility.Hidden;
            }
        }
    }
}

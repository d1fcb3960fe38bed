/*
 * Reissues a card for an existing member: the window loads that member by the original card
 * number, prefills the form, and on save sends the rebuilt record to the web service before
 * updating the local profile. The old member's pay, staff, item and coupon records go along with
 * it. On load, settings are reread, member types and marketing staff are bound, and initUIByModel
 * runs in every mode except AddMember. initByMemberType adapts the password and fingerprint
 * controls to the card medium and sets isBrushCard for checkYuanShi. Camera handlers and
 * fingerprint callbacks fill photoDataBytes and zhiwen_1..3, which convertMemDataModel reads at
 * save time.
 */
using FenteTia.Controls;
using FenteTia.Template;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.EmployeeManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.DeviceInterface;
using GarviTro;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Labels;
using FenteTia.Controls.RadioButtons;
using System.Drawing;
using ElmeVia.Modules.WebManager;
using QuaviNex.Log;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Common;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ZenrarenPayManager;
using WPFMediaKit.DirectShow.Controls;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// RepeatMemberAddWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RepeatMemberAddWindow : WindowBase
    {
        #region 会员扩展属性
        ObservableCollection<emp_staff_info> memberCommissionsDataSource = new ObservableCollection<emp_staff_info>();
        public ObservableCollection<emp_staff_info> MemberCommissionsDataSource
        {
            get { return memberCommissionsDataSource; }
            set
            {
                memberCommissionsDataSource = value;
                OnPropertyChanged("MemberCommissionsDataSource");
            }
        }

        /// <summary>
        /// Source list that SearchString filters; the filtered result goes to
        /// SelectEmpCommissionModel.Datalists rather than back into this list, so an empty search
        /// again yields every entry.
        /// </summary>
        ObservableCollection<emp_staff_info> memberCommissionsList = new ObservableCollection<emp_staff_info>();
        public ObservableCollection<emp_staff_info> MemberCommissionsList
        {
            get { return memberCommissionsList; }
            set
            {
                memberCommissionsList = value;
                OnPropertyChanged("MemberCommissionsList");
            }
        }

        /// <summary>
        /// Every introducer is loaded once, when the window object is built. IntroducerDataSource
        /// and the introducer search always filter this cached list, and initUIByModel matches the
        /// stored introducer against it, so introducers added after construction are not seen here.
        /// </summary>
        ObservableCollection<mem_data> allIntroducerList = new ObservableCollection<mem_data>(MemberProfileManager.Instance.getAllIntroducer());
        ObservableCollection<mem_data> introducerDataSource = null;
        public ObservableCollection<mem_data> IntroducerDataSource
        {
            get { return introducerDataSource; }
            set
            {
                introducerDataSource = value;
                OnPropertyChanged("IntroducerDataSource");
            }
        }
        private string searchString = "";
        /// <summary>
        /// Setting the text refilters the introducers on each change by substring match over name,
        /// number, card number, telephone and mobile. Example: typing 138 keeps every introducer
        /// whose mobile, or any of those other fields, contains 138; string.Contains compares
        /// ordinally, so the match is case-sensitive.
        /// </summary>
        public string IntroducerSearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;
                string tempsearch = "";
                // The placeholder text counts as an empty search, which matches every introducer.
                // A null name or number field is treated as empty.
                if (IntroducerSearchString != placeHolderString)
                {
                    tempsearch = searchString;
                }
                var temp = allIntroducerList.Where(m => (m.v_name ?? "").Contains(tempsearch)
                             || (m.v_no ?? "").Contains(tempsearch) || (m.v_card_no ?? "").Contains(tempsearch) || (m.v_telephone ?? "").Contains(tempsearch) || (m.v_mobile ?? "").Contains(tempsearch)).ToList();
                // A new collection is assigned instead of editing the old one, so the setter
                // raises IntroducerDataSource change notification for the bound list.
                IntroducerDataSource = new ObservableCollection<mem_data>(temp);
                OnPropertyChanged("IntroducerSearchString");
            }
        }
        private mem_data model = null;
        /// <summary>
        /// convertMemDataModel copies the name and number of this introducer into the member only
        /// when it is non-null, so an introducer already on the reused record is kept if nothing is
        /// selected.
        /// </summary>
        public mem_data SelectIntroducerModel
        {
            get { return model; }
            set
            {
                model = value;
                OnPropertyChanged("SelectIntroducerModel");
            }
        }
        /// <summary>
        /// Shared by IntroducerSearchString and SearchString as the value that stands for no
        /// filter.
        /// </summary>
        public string placeHolderString;
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }

        private string searchString1 = null;
        /// <summary>
        /// Filters MemberCommissionsList by name or number containing the text and hands the result
        /// to the selected commission model's Datalists. When no commission model is selected, the
        /// filter result is discarded and only the notification is raised. The placeholder value or
        /// an empty string matches every entry.
        /// </summary>
        public string SearchString
        {
            get { return searchString1; }
            set
            {
                searchString1 = value;
                string tempsearch = "";
                if (SearchString != placeHolderString)
                {
                    tempsearch = searchString1;
                }
                var temp = MemberCommissionsList.Where(m => m.v_name.Contains(tempsearch) || m.v_no.Contains(tempsearch)).ToList();
                if (SelectEmpCommissionModel != null)
                {
                    SelectEmpCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(temp);
                }

                OnPropertyChanged("SearchString");
            }
        }
        private Visibility isBusyVisibility;
        private empCommissionModel empCommissionModel = null;
        public empCommissionModel SelectEmpCommissionModel
        {
            get { return empCommissionModel; }
            set
            {
                empCommissionModel = value;
                OnPropertyChanged("SelectEmpCommissionModel");
            }
        }
        ObservableCollection<empCommissionModel> empCommissionRecordList = new ObservableCollection<empCommissionModel>();
        public ObservableCollection<empCommissionModel> EmpCommissionRecordList
        {
            get { return empCommissionRecordList; }
            set
            {
                empCommissionRecordList = value;
                OnPropertyChanged("EmpCommissionRecordList");
            }
        }
        public Visibility IsBusyVisibility { get { return isBusyVisibility; } set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); } }
        ObservableCollection<CashierWayModelBase> paymentWayList = new ObservableCollection<CashierWayModelBase>();
        public ObservableCollection<CashierWayModelBase> PaymentWayList
        {
            get { return paymentWayList; }
            set
            {
                paymentWayList = value;
                OnPropertyChanged("PaymentWayList");
            }
        }
        private CashierWayModelBase selectPaymentWay;
        public CashierWayModelBase SelectPaymentWay
        {
            get { return selectPaymentWay; }
            set
            {
                selectPaymentWay = value;
                OnPropertyChanged(nameof(SelectPaymentWay));
            }
        }
        /// <summary>
        /// Marketing staff for cbxMarketStaff, filled by bindStaffDataSource with a blank entry of
        /// pk -1 placed first.
        /// </summary>
        public List<emp_staff_info> staffDataList = new List<emp_staff_info>();
        public List<emp_staff_info> StaffDataList
        {
            get { return staffDataList; }
            set { staffDataList = value; OnPropertyChanged("StaffDataList"); }
        }
        public emp_staff_info staffDataModel = null;
        public emp_staff_info StaffDataModel
        {
            get { return staffDataModel; }
            set { staffDataModel = value; OnPropertyChanged("StaffDataModel"); }
        }
        public delegate void zenrarenRoundedButtonUpDownDelegate(MemberAddWindow form, Boolean isUp);
        public zenrarenRoundedButtonUpDownDelegate delegateButtonUpDown = null;
        private int modifyMemPk = 0;
        /// <summary>
        /// Original member number and card number given to the constructor. They stay unchanged
        /// while the form is edited, so btSave_Click uses them to fetch the old member's records
        /// and to map old to new identifiers after the form has produced new ones.
        /// </summary>
        public string m_iMember_no = "";
        public string m_iMember_card = "";
        private string m_V_LxCardMemberName = "";
        public int m_strInlayCodeNumber = 0;//是否使用IC卡内码进行映射
        public int m_strInlayInputNum = 1;//是否使用键盘输入数字模式[默认是0刷卡，为1时在键盘上按键录入，0就会清空数据]
        /// <summary>
        /// Mode chosen by the constructor; the parameterless constructor leaves it at AddMember. It
        /// decides whether initUIByModel runs on load, how face-type card numbers are produced, and
        /// whether btSave_Click saves at all (only EditorMember does).
        /// </summary>
        private EMemberOperate operate = EMemberOperate.AddMember;

        public delegate void MemberPhotoFormDelegate(System.Drawing.Image photoImage);
        public MemberPhotoFormDelegate delegateMemberPhotoForm = null;
        private int _videoDeviceIndex = 0;
        /// <summary>
        /// Non-null only after initUIByModel or convertMemDataModel found the member;
        /// convertMemDataModel reuses this same object as the model it returns.
        /// </summary>
        private mem_data modifyMem = null; //修改数据的时候当前会员信息
        /// <summary>
        /// Photo bytes written with the member: taken from the stored record, from a camera
        /// snapshot, or cleared by btShot_Click. convertMemDataModel copies this field to
        /// v_photo_data as it is, null included.
        /// </summary>
        private byte[] photoDataBytes = null;
        private string m_strSelectMemberType = "";
        /// <summary>
        /// Loaded from settings on window load: whether IC cards or magnetic-stripe cards use a
        /// fingerprint in place of a password.
        /// </summary>
        private bool isPasswordIC = false;
        private bool isPasswordMagneticStripe = false;
        private bool isEnableMagneticStripeManual = false;
        /// <summary>
        /// Set by initByMemberType only for face-type members; it lets checkYuanShi accept an empty
        /// card number.
        /// </summary>
        private bool isBrushCard = false;
        private string resultImagePath = "";

        private string m_memberPassword = "";

        /// <summary>
        /// Fingerprint template ids from the reader, one per slot, filled from the stored member or
        /// by the capture callbacks. An empty string means there is no capture for that slot, and
        /// convertMemDataModel then leaves the record's stored template untouched.
        /// </summary>
        private string zhiwen_1 = "";
        private string zhiwen_2 = "";
        private string zhiwen_3 = "";
        /// <summary>
        /// Payment code and display name chosen by the payment radio buttons; the constructor's
        /// default name matches the rdbCard case, which also uses code 0.
        /// </summary>
        private int int_PaymentType = 0;
        private string string_PaymentName;

        /// <summary>
        /// Auxiliary-information setting kept as raw text. Only "0" hides the tab, and only "1"
        /// enables loading and saving the children details, so any other value, null included,
        /// leaves the tab visible while nothing is loaded or saved.
        /// </summary>
        private string mCm_Modify_Jt = "";
        private List<emp_member_commission> commisionList = new List<emp_member_commission>();
        private int intoModuleCode = 0;
        private string copyOldCardNo = null;

        List<emp_staff_info> empList = new List<emp_staff_info>();
        ObservableCollection<mem_gift_item> giftItemListDataSourse = new ObservableCollection<mem_gift_item>();
        public ObservableCollection<mem_gift_item> GiftItemList
        {
            get { return giftItemListDataSourse; }
            set
            {
                giftItemListDataSourse = value;
                OnPropertyChanged("GiftItemList");
            }
        }
        private GiveDiscountCouponClass selectDiscountCouponModel;
        public GiveDiscountCouponClass SelectDiscountCouponModel
        {
            get { return selectDiscountCouponModel; }
            set
            {
                selectDiscountCouponModel = value;
                OnPropertyChanged("SelectDiscountCouponModel");
            }
        }
        public bool isForntEdit = false;
        /// <summary>
        /// Time of the previous key-up in the card field, used by tbxMemPassWord_KeyUp to measure
        /// the gap between key-ups.
        /// </summary>
        private DateTime lastExecuteTime = DateTime.Now;
        /// <summary>
        /// Holds the callback handed to the fingerprint reader. Each capture button replaces it
        /// with the handler for its own slot, and the field keeps that delegate referenced while a
        /// capture is pending.
        /// </summary>
        private FingerReaderManager.FingerprintCollectionCompleteDelegate fingerprintCollectionCompleteDelegate = null;
        #endregion
        #region 构造函数

        public RepeatMemberAddWindow()
        {
            // The default payment name is resolved before InitializeComponent, so it is set even
            // if no payment radio button raises Checked.
            string_PaymentName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PaymentModePredepositCardRemainingSum");
            InitializeComponent();
        }

        public RepeatMemberAddWindow(string v_no, EMemberOperate eOperate, string v_card_no)
            : this()
        {
            operate = eOperate;

            if (operate == EMemberOperate.EditorMember)
            {
                btnSave.Content = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SaveChange");
            }
            m_iMember_no = v_no;
            m_iMember_card = v_card_no;
        }
        #endregion
        #region 函数和方法
        #region 数据加载和显示函数
        /// <summary>
        ///检查会员管理系统的参数设置
        /// </summary>
        private void checkMemberManagerParameterSetting()
        {
            // Each of the three settings is parsed only when present, so a missing inlay-code or
            // manual-input setting keeps the field default of 0 or 1.
            string strValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_number_ic_inlay_code);
            if (strValue != null)
            {
                m_strInlayCodeNumber = strValue.ConvertStringToInt();
            }
            //是否开启手动输入会员卡号模式

            string strManualValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
            if (strManualValue != null)
            {
                m_strInlayInputNum = strManualValue.ConvertStringToInt();
            }
            string strUlHyzlfzModuleValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_membership_assistance_information);
            // Kept as raw text and compared as a string later; a missing setting gives null, which
            // is neither "0" nor "1".
            mCm_Modify_Jt = strUlHyzlfzModuleValue;
            if (mCm_Modify_Jt == "0")
            {
                TabItemMembershipAssistanceInformation.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 加载会员类型
        /// </summary>
        private void loadMemberType()
        {
            try
            {
                List<mem_type> memberTypeList = MemberProfileManager.Instance.GetAllLxModelList();
                // With no member types nothing can be issued, so the user is warned and the window
                // closes; the return keeps the rest of the binding from running on the closing
                // window.
                if (memberTypeList == null || memberTypeList.Count == 0)
                {
                    MessageBoxHelper.ShowWarning(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("AddMember2MemberTypeSettings2"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ConsolePrompt"));
                    this.Close();
                    return;
                }
                else
                {
                    // Items bind as mem_type objects: v_name is shown and v_no is the selected
                    // value, which initByMemberType and convertMemDataModel pass to getLxModel.
                    this.comboBoxMemberType.ItemsSource = memberTypeList;
                    this.comboBoxMemberType.DisplayMemberPath = "v_name";
                    this.comboBoxMemberType.SelectedValuePath = "v_no";


                    // A preset member type number takes priority over every setting below.
                    if (!string.IsNullOrEmpty(m_strSelectMemberType))
                    {
                        comboBoxMemberType.SelectedValue = m_strSelectMemberType;
                    }
                    else
                    {
                        string strEnableQTChangeCardType = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_qt_create_ic_member);
                        int iEndableQTQuickChangeCardType = strEnableQTChangeCardType.ConvertStringToInt();

                        // Card types with i_card_type 1 are hidden only when the setting parses to
                        // 0, the client is not Professional, and a member is being added; in the
                        // other modes every type stays available.
                        if (iEndableQTQuickChangeCardType == 0)
                        {
                            if (PublicVariables.CurrentClientType != QuaviNex.Common.SoftVersion.ClientType.Professional)
                            {
                                if (operate == EMemberOperate.AddMember)
                                {
                                    memberTypeList = memberTypeList.Where(u => u.i_card_type != 1).ToList<mem_type>();
                                    comboBoxMemberType.ItemsSource = memberTypeList;
                                }
                            }
                        }
                        //当开启默认的办理会员卡类别时，
                        string strDefaultMemberType = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_mem_acquiesce_card_type);
                        // The configured default type is matched by v_no within the possibly
                        // filtered list. If it was filtered out or does not exist, the first entry
                        // is chosen instead.
                        if (!string.IsNullOrEmpty(strDefaultMemberType))
                        {
                            var firstMemType = memberTypeList.FirstOrDefault(u => u.v_no == strDefaultMemberType);
                            if (firstMemType != null)
                            {
                                comboBoxMemberType.SelectedItem = firstMemType;
                            }
                            else
                            {
                                comboBoxMemberType.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            comboBoxMemberType.SelectedIndex = 0;
                        }
                    }
                    // Applies the selected type's card medium to the password and fingerprint
                    // controls.
                    initByMemberType(false);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown, so a failure here leaves the type list unbound
                // without a message to the user.
                string sinner = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载会员类型出错!;" + sinner, ex);
            }
        }

        private void checkOperateMemberType()
        {
            // Runs after the member is loaded. It hides the tab when the feature is off. When the
            // feature is on, it fills the two children's sex, dates and names from the stored
            // auxiliary record, looked up by card number.
            if (mCm_Modify_Jt == "0")
            {
                TabItemMembershipAssistanceInformation.Visibility = Visibility.Collapsed;
            }
            else if (modifyMem != null && mCm_Modify_Jt == "1")
            {
                mem_auxiliary_information model = MemberProfileManager.Instance.GetAuxiliaryInformationModel(modifyMem.v_card_no);
                if (model == null)
                {
                    // Without a stored record, the controls get neutral values (first sex option,
                    // today's dates, empty names), so earlier input is not shown for this member.
                    cmbChildren1Sex.SelectedIndex = 0;
                    dateChildren1BirthdayGl.SelectedDate = DateTime.Now;
                    dateChildren1BirthdayNl.SelectedDate = DateTime.Now;
                    dateChildren1Name.Text = "";

                    cmbChildren2Sex.SelectedIndex = 0;
                    dateChildren2BirthdayGl.SelectedDate = DateTime.Now;
                    dateChildren2BirthdayNl.SelectedDate = DateTime.Now;
                    dateChildren2Name.Text = "";
                }
                else
                {
                    // The stored sex codes are used directly as combo indexes.
                    cmbChildren1Sex.SelectedIndex = (int)model.i_children1_sex;
                    dateChildren1BirthdayGl.SelectedDate = model.t_children1_birthday_gl;
                    dateChildren1BirthdayNl.SelectedDate = model.t_children1_birthday_nl;
                    dateChildren1Name.Text = model.v_children1_name;

                    cmbChildren2Sex.SelectedIndex = (int)model.i_children2_sex;
                    dateChildren2BirthdayGl.SelectedDate = model.t_children2_birthday_gl;
                    dateChildren2BirthdayNl.SelectedDate = model.t_children2_birthday_nl;
                    dateChildren2Name.Text = model.v_children2_name;
                }
            }
        }

        private bool operateIntegralNotEnoughWindowShow(decimal charge, string str)
        {
            // Opens the pay window modally for the given amount and bill number, and returns
            // whether it reported success. It also returns false when the pay manager supplies no
            // window.
            bool isPaySuccess = true;
            var wnd = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayForm();
            if (wnd == null)
            {
                return false;
            }
            wnd.m_payMoney = charge;
            wnd.currentBillsNo = str;
            // Setting Owner keeps the modal dialog above this window.
            wnd.Owner = this;
            wnd.ShowDialog();
            if (wnd.isPaySuccess == false)
            {
                isPaySuccess = false;
            }
            return isPaySuccess;
        }

        private mem_auxiliary_information InsertOrUpdateMemberAuxiliaryInformation(mem_data modifyMem)
        {
            // Returns null when there is no member or the feature is not "1"; btSave_Click passes
            // that null on, and operateAuxiliaryInformation then saves nothing.
            if (modifyMem == null || mCm_Modify_Jt != "1")
            {
                return null;
            }
            // Builds a new record on each call from the children fields, stamped with the current
            // user and time. It is keyed by the member's card and member numbers and carries no
            // pk, so an update needs the pk copied from the stored record.
            mem_auxiliary_information vModel = new mem_auxiliary_information();
            vModel.i_children1_sex = cmbChildren1Sex.SelectedIndex;
            vModel.t_children1_birthday_gl = dateChildren1BirthdayGl.SelectedDate;
            vModel.t_children1_birthday_nl = dateChildren1BirthdayNl.SelectedDate;
            vModel.v_children1_name = dateChildren1Name.InputValue;

            vModel.i_children2_sex = cmbChildren2Sex.SelectedIndex;
            vModel.t_children2_birthday_gl = dateChildren2BirthdayGl.SelectedDate;
            vModel.t_children2_birthday_nl = dateChildren2BirthdayNl.SelectedDate;
            vModel.v_children2_name = dateChildren2Name.InputValue;

            vModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            vModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            vModel.t_create_time = DateTime.Now;
            // These come from the model built by convertMemDataModel, so they are the new card and
            // member numbers.
            vModel.v_card_no = modifyMem.v_card_no;
            vModel.v_hy_no = modifyMem.v_no;
            return vModel;
        }

        private bool operateMemAuxiliaryInformationAdd(mem_auxiliary_information model)
        {
            // Inserts only when the feature is "1"; otherwise it reports success, so callers treat
            // a disabled feature as done.
            bool isMemZl = true;
            if (mCm_Modify_Jt == "1")
            {
                isMemZl = MemberProfileManager.Instance.AddAuxiliaryInformation(model);
            }
            return isMemZl;
        }

        private bool operateAuxiliaryInformation(mem_auxiliary_information model)
        {
            bool isMemZl = true;
            // A disabled feature or a missing record counts as success.
            if (mCm_Modify_Jt == "0" || model == null)
            {
                return isMemZl;
            }
            // modifyMem is the same object convertMemDataModel returned, so its v_card_no is
            // already the card number typed on the form, and the lookup uses that number rather
            // than the original card.
            var temp = MemberProfileManager.Instance.GetAuxiliaryInformationModel(modifyMem.v_card_no);
            if (temp == null)
            {
                isMemZl = MemberProfileManager.Instance.AddAuxiliaryInformation(model);
            }
            else
            {
                // The stored pk is copied so the update targets the existing row instead of adding
                // another.
                model.pk = temp.pk;
                isMemZl = MemberProfileManager.Instance.UpdateAuxiliaryInformation(model);
            }
            return isMemZl;
        }

        private void clearValue()
        {
            // Resets the form for another entry: text fields, photo, fingerprints and their slots,
            // expiry, credit, gifts and coupon. Focus then goes to the card number field with its
            // text selected.
            zenrarenTextBoxName.Text = "";
            zenrarenTextBoxCardNo.Text = "";
            zenrarenTextBoxAddress.Text = "";
            ZenrarenTextBoxExInCode.Text = "";
            zenrarenTextBoxZhengjian.Text = "";
            zenrarenTextBoxMobile.Text = "";
            zenrarenCheckBoxSendSMS.IsChecked = true;
            zenrarenTextBoxTelephone.Text = "";
            zenrarenTextBoxPwd.Text = "";

            pbCutPhoto.Source = null;
            pbCutPhoto.Visibility = Visibility.Visible;
            // Reapplies the selected member type's password and fingerprint settings after the
            // fields are emptied.
            initByMemberType(false);
            cbxSex.SelectedIndex = 0;

            tbxLunar.SelectedDate = DateTime.Now;
            textCardPayMoney.Text = "";
            comboBoxPaymentWay.SelectedIndex = 0;
            tbxGregorian.SelectedDate = DateTime.Now;
            cbxUseLimitEnable.IsChecked = false;
            // The one-year default equals what period option 0 of cmbDate produces.
            dateTimePickerValidTime.Text = DateTime.Now.AddYears(1).ToShortDateString();
            zenrarenCheckBoxQiankuan.IsChecked = false;
            zenrarenTextBoxQiankuan.Visibility = Visibility.Collapsed;
            zenrarenTextBoxQiankuan.Text = "";
            zenrarenTextBoxCardNo.Focus();
            zenrarenTextBoxCardNo.SelectAll();
            zenrarenCheckBoxSendSMS.IsChecked = true;
            // Only the first fingerprint slot is enabled; the later slots open as captures
            // succeed.
            Fingerprint1.IsEnabled = true;
            Fingerprint2.IsEnabled = false;
            Fingerprint3.IsEnabled = false;
            pbFingerprint1.Source = null;
            pbFingerprint2.Source = null;
            pbFingerprint3.Source = null;
            zhiwen_1 = "";
            zhiwen_2 = "";
            zhiwen_3 = "";
            tbMemberInfo.SelectedIndex = 0;
            StaffDataModel = null;
            SelectPaymentWay = PaymentWayList.FirstOrDefault();
            GiftItemList.Clear();
            SelectDiscountCouponModel = null;
        }

        public void initUIByModel()
        {
            #region 初始化
            // Loads the member by the original card number. If none is found, the form stays as it
            // was loaded and the method returns quietly.
            modifyMem = MemberProfileManager.Instance.getZLModelByCardNoModel(m_iMember_card);
            if (modifyMem == null)
                return;
            modifyMemPk = modifyMem.pk;
            // The member type can be changed only while the card status is 0.
            if (modifyMem.i_card_status == 0)
            {
                comboBoxMemberType.IsEnabled = true;
            }
            else
            {
                comboBoxMemberType.IsEnabled = false;
            }
            zenrarenTextBoxName.Text = modifyMem.v_name;
            zenrarenTextBoxCardNo.Text = modifyMem.v_card_no;
            comboBoxMemberType.SelectedValue = modifyMem.v_hy_lx_no;
            ZenrarenTextBoxExInCode.Text = modifyMem.v_inlay_no;
            zenrarenTextBoxAddress.Text = modifyMem.v_address;
            zenrarenTextBoxZhengjian.Text = modifyMem.v_id_card;
            zenrarenTextBoxMobile.Text = modifyMem.v_mobile;
            zenrarenTextBoxTelephone.Text = modifyMem.v_telephone;
            // i_send_sms uses 0 for sending, so the box is checked when the stored value is 0;
            // convertMemDataModel applies the reverse mapping.
            zenrarenCheckBoxSendSMS.IsChecked = (modifyMem.i_send_sms == 0);
            string Pwd = "";
            if (!string.IsNullOrEmpty(modifyMem.v_password))
            {
                // The stored password is decoded for display; an empty stored value shows an empty
                // box.
                Pwd = CEncoder.Decode(modifyMem.v_password);
            }
            if (modifyMem.v_photo_data != null)
            {
                pbCutPhoto.Source = ImageSourceHelper.ByteArrayToBitmapImage(modifyMem.v_photo_data);
                pbCutPhoto.Visibility = Visibility.Visible;

                photoDataBytes = modifyMem.v_photo_data;
            }
            else
            {
                pbCutPhoto.Source = null;
                pbCutPhoto.Visibility = Visibility.Collapsed;
                photoDataBytes = null;
            }
            zhiwen_1 = "";
            zhiwen_2 = "";
            zhiwen_3 = "";
            // A stored template in slot 1 also enables slot 2, matching the capture order 1, 2, 3.
            // Slots 2 and 3 each enable themselves when they hold a template.
            if (!string.IsNullOrEmpty(modifyMem.v_zhiwen1))
            {
                zhiwen_1 = modifyMem.v_zhiwen1;
                Fingerprint1.IsEnabled = true;
                Fingerprint2.IsEnabled = true;
                pbHasFingerprint1.Visibility = Visibility.Visible;

            }
            else
            {
                zhiwen_1 = "";

            }
            if (!string.IsNullOrEmpty(modifyMem.v_zhiwen2))
            {
                zhiwen_2 = modifyMem.v_zhiwen2;
                Fingerprint2.IsEnabled = true;
                pbHasFingerprint2.Visibility = Visibility.Visible;
            }
            else
            {
                zhiwen_2 = ""; ;

            }
            if (!string.IsNullOrEmpty(modifyMem.v_zhiwen3))
            {
                zhiwen_3 = modifyMem.v_zhiwen3;
                Fingerprint3.IsEnabled = true;
                pbHasFingerprint3.Visibility = Visibility.Visible;
            }
            else
            {
                zhiwen_3 = ""; ;

            }

            zenrarenTextBoxCardStatus.Text = MemberProfileManager.Instance.getMemberStatusName((int)modifyMem.i_status);
            zenrarenTextBoxPwd.Text = "";
            zenrarenTextBoxPwd.Text = Pwd;
            cbxSex.SelectedIndex = (int)modifyMem.i_sex;

            // Stored birthdays are parsed and reformatted as yyyy-MM-dd; a missing value shows
            // today.
            if (!string.IsNullOrEmpty(modifyMem.v_nl_birthday))
            {
                tbxLunar.Text = DateTime.Parse(modifyMem.v_nl_birthday).ToString("yyyy-MM-dd");
            }
            else
            {
                tbxLunar.Text = DateTime.Now.ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrEmpty(modifyMem.v_yl_birthday))
            {
                tbxGregorian.Text = DateTime.Parse(modifyMem.v_yl_birthday).ToString("yyyy-MM-dd");
            }
            else
            {
                tbxGregorian.Text = DateTime.Now.ToString("yyyy-MM-dd");
            }
            // The period choice is restored only for members with an expiry, using 0 when none is
            // stored.
            if (modifyMem.i_qyyxq.ConvertObjectToInt() == 1)
            {
                cmbDate.SelectedIndex = (int)(modifyMem.i_time_limit_type.HasValue ? modifyMem.i_time_limit_type.Value : 0);
            }
            // With an expiry, the date is shown but locked. SendCard mode shows today instead of
            // the stored date.
            if (modifyMem.i_qyyxq == 1)
            {
                cbxUseLimitEnable.IsChecked = true;
                if (operate == EMemberOperate.SendCard)
                {
                    dateTimePickerValidTime.Text = DateTime.Now.ToShortDateString();
                }
                else
                {
                    dateTimePickerValidTime.Text = ((DateTime)modifyMem.t_youxiao_time).ToShortDateString();
                }
                dateTimePickerValidTime.Visibility = Visibility.Visible;
                dateTimePickerValidTime.IsEnabled = false;
            }
            else
            {
                cbxUseLimitEnable.IsChecked = false;
                dateTimePickerValidTime.Text = DateTime.Now.AddYears(1).ToShortDateString();
                dateTimePickerValidTime.Visibility = Visibility.Collapsed;
                // Without an expiry, the stored date is normally the 9999-01-01 value written by
                // convertMemDataModel. In that case the hidden picker shows today rather than the
                // one-year default set just above.
                string textDate = ((DateTime)modifyMem.t_youxiao_time).ToString("yyyy-MM-dd");
                if (textDate == Convert.ToDateTime("9999-01-01").ToString("yyyy-MM-dd"))
                {
                    dateTimePickerValidTime.Text = DateTime.Now.ToShortDateString();
                }
                dateTimePickerValidTime.IsEnabled = true;
            }
            // The credit-limit box is shown only for members whose i_qiankuan is 1.
            zenrarenCheckBoxQiankuan.IsChecked = (modifyMem.i_qiankuan == 1);
            if (zenrarenCheckBoxQiankuan.IsChecked == true)
            {
                zenrarenTextBoxQiankuan.Visibility = Visibility.Visible;
                zenrarenTextBoxQiankuan.Text = modifyMem.f_max_qk_money.ToString();
            }
            else
            {
                zenrarenTextBoxQiankuan.Visibility = Visibility.Collapsed;
                zenrarenTextBoxQiankuan.Text = "";
            }
            // Clearing the selection first means an introducer not found in the cached list leaves
            // nothing selected. Both the name and the number must match.
            cmbIntroducer.SelectedIndex = -1;
            cmbIntroducer.SelectedItem = allIntroducerList.FirstOrDefault(u => u.v_name == modifyMem.v_Introducer_name && u.v_no == modifyMem.v_Introducer_no);
            ckbIntroducer.IsChecked = modifyMem.i_Introducer == 1;
            // A null or 0 birthday type selects the lunar radio button; any other value selects
            // the Gregorian one.
            if (modifyMem.i_birthday_type == null || (int)modifyMem.i_birthday_type == 0)
            {
                rdbLunar.IsChecked = true;
            }
            else
            {
                rdbGregorian.IsChecked = true;
            }
            textRemark.Text = modifyMem.v_remark;

            // The card fee and its payment way are shown read-only. The payment way name comes
            // from the stored pay record only when the fee is nonzero.
            textCardPayMoney.Text = ((decimal)modifyMem.f_card_pay_money).ToString("#0.00"); ;
            textCardPayMoney.IsEnabled = false;
            if (modifyMem.f_card_pay_money != 0)
            {
                mem_handlecard_pay_record kaka = MemberProfileManager.Instance.GetMemCardPayRecord(modifyMem.v_no);
                if (kaka != null)
                {
                    comboBoxPaymentWay.Text = kaka.v_pay_kind_name;
                }
            }
            else
            {
                comboBoxPaymentWay.Text = "";
            }
            comboBoxPaymentWay.IsEnabled = false;
            //设置会员营销员自动选中
            cbxMarketStaff.IsEnabled = false; //(操作-修改会员资料模块)营销员默认状态
            // With initUI true, the type lookup uses modifyMem's stored type rather than the combo
            // selection, which is why this call needs modifyMem already set.
            initByMemberType(true);
            checkOperateMemberType();
            // The marketing staff is selected by the staff pk from the stored record, while the
            // combo stays disabled.
            var temp = MemberProfileManager.Instance.GetMarletStaffRecord(modifyMem.v_no);
            if (temp != null)
            {
                cbxMarketStaff.SelectedValue = temp.i_staff_pk;
            }
            #endregion
        }
        #endregion
        #region button Click

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Lists the available cameras and picks the first; with none, it only shows a message.
            if (MultimediaUtil.VideoInputNames.Length == 0)
            {
                MessageBoxHelper.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("MemberInfoNotAvailable"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ConsolePrompt"));
                return;
            }
            comboBoxCamera.ItemsSource = MultimediaUtil.VideoInputNames;
            comboBoxCamera.SelectedIndex = 0;
        }
        private void Btstart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts the live preview from the camera index last chosen in comboBoxCamera,
                // hiding the still photo so the video area shows. Errors are swallowed.
                if (MultimediaUtil.VideoInputNames.Length == 0)
                {
                    return;
                }
                pbCutPhoto.Visibility = Visibility.Collapsed;
                VideoCaptureElement.VideoCaptureDevice = MultimediaUtil.VideoInputDevices[_videoDeviceIndex];
                VideoCaptureElement.Play();
            }
            catch (Exception)
            {
                return;
            }
        }
        private void btShot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the current photo, both the shown image and photoDataBytes, so a new
                // snapshot can be taken. A save made before another snapshot stores no photo.
                VideoCaptureElement.VideoCaptureDevice = MultimediaUtil.VideoInputDevices[_videoDeviceIndex];
                pbCutPhoto.Visibility = Visibility.Collapsed;
                pbCutPhoto.Source = null;
                photoDataBytes = null;

            }
            catch (Exception)
            {
                return;
            }

        }
        private void btPhotoshoot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Renders the capture element at 96 dpi into a bitmap of its current size,
                // converts that to bytes for saving, and pauses the video so the frame stays on
                // screen. Measure and Arrange bring the layout up to date before rendering. A
                // zero-size element makes the bitmap constructor throw, and the error is only
                // logged.
                RenderTargetBitmap rtBmp = new RenderTargetBitmap((int)VideoCaptureElement.ActualWidth, (int)VideoCaptureElement.ActualHeight, 96, 96, PixelFormats.Default);
                VideoCaptureElement.Measure(VideoCaptureElement.RenderSize);
                VideoCaptureElement.Arrange(new Rect(VideoCaptureElement.RenderSize));
                rtBmp.Render(VideoCaptureElement);
                photoDataBytes = ImageSourceHelper.RenderTargetBitmapToByte(rtBmp);
                rtBmp.Clear();
                VideoCaptureElement.Pause();
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(this.GetType(), "操作—添加会员—Video 使用情况:" + ex + ex.Message);
            }
        }

        private void comboBoxCamera_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Remembers the chosen camera for Btstart_Click and btShot_Click; an empty selection
            // stores -1.
            _videoDeviceIndex = comboBoxCamera.SelectedIndex;
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Settings are reread from the database first, so every flag read below reflects the
            // current values.
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();//重新加载数据库
            checkMemberManagerParameterSetting();

            Fingerprint1.IsEnabled = true;
            Fingerprint2.IsEnabled = false;
            Fingerprint3.IsEnabled = false;
            // Missing or unreadable settings count as 0, so these features stay off unless the
            // setting is 1.
            this.isPasswordIC = (convertIntValueFromString(MemberManagerParameterSetting.i_enable_ic_card_use_fingerprint_password) == 1);
            this.isPasswordMagneticStripe = (convertIntValueFromString(MemberManagerParameterSetting.i_enable_magcard_use_fingerprint_password) == 1);
            this.isEnableMagneticStripeManual = (convertIntValueFromString(MemberManagerParameterSetting.i_enable_magcard_manual_input_num) == 1);

            // Shows every introducer before any search is typed.
            IntroducerDataSource = allIntroducerList;
            loadMemberType();
            zenrarenTextBoxCardStatus.Text = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("NormalText");
            if (modifyMem != null)
            {
                this.dateTimePickerValidTime.Text = modifyMem.t_youxiao_time.ToString();
            }
            // Staff binding comes before initUIByModel, which selects the stored marketing staff
            // in this list.
            bindStaffDataSource();
            zenrarenTextBoxCardNo.Focus();
            // Every mode except AddMember prefills the form from the member found by the original
            // card number.
            if (operate != EMemberOperate.AddMember)
            {
                initUIByModel();
            }
        }

        private void setWindowCenter()
        {
            // Centers the window in the work area, which excludes the taskbar. Example: a 1920 by
            // 1040 work area and an 800 by 600 window give Left 560 and Top 220.
            double screenWidth = SystemParameters.WorkArea.Width;
            double screenHeight = SystemParameters.WorkArea.Height;
            this.Left = screenWidth / 2 - this.Width / 2;
            this.Top = screenHeight / 2 - this.Height / 2;
        }

        private int convertIntValueFromString(string key)
        {
            // Returns 0 for a missing setting or any failure while reading it, so callers can
            // compare with 1 directly.
            int value = 0;
            try
            {
                string strValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(key);
                if (strValue != null)
                {
                    value = strValue.ConvertStringToInt();
                }
            }
            catch (Exception)
            {
            }
            return value;
        }

        private void bindStaffDataSource()
        {
            try
            {
                // A blank first entry with pk -1 lets the user choose no marketing staff.
                emp_staff_info model = new emp_staff_info();
                model.v_no = "";
                model.v_name = "";
                model.pk = -1;
                // empList is a field, so each call appends another blank entry and another copy of
                // the staff.
                empList.Add(model);
                empList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
                StaffDataList = empList;
            }
            catch (Exception ex)
            {
                string sinner = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "绑定营销员下拉列表出错!;" + sinner, ex);
            }
        }

        /// <summary>
        /// 事件:会员类型选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxMemberType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores changes that leave nothing selected, since initByMemberType would find no
            // type.
            if (comboBoxMemberType.SelectedValue == null)
                return;
            initByMemberType(false);
        }

        private void zenrarenCheckBoxQiankuan_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the credit-limit box only while credit is checked.
            if (zenrarenCheckBoxQiankuan.IsChecked == true)
            {
                this.zenrarenTextBoxQiankuan.Visibility = Visibility.Visible;
            }
            else
            {
                this.zenrarenTextBoxQiankuan.Visibility = Visibility.Collapsed;
            }
        }

        private void cbxUseLimitEnable_Checked(object sender, RoutedEventArgs e)
        {
            // Checking shows the date and period controls and resets the period to its first
            // option; unchecking hides both.
            if (cbxUseLimitEnable.IsChecked == true)
            {
                dateTimePickerValidTime.Visibility = Visibility.Visible;
                cmbDate.Visibility = Visibility.Visible;
                cmbDate.SelectedIndex = 0;
            }
            else
            {
                cmbDate.Visibility = Visibility.Collapsed;
                dateTimePickerValidTime.Visibility = Visibility.Collapsed;
            }
        }

        private void cmbDate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each choice sets the expiry counted from today: 0 gives one year, 1 six months, 2
            // three months, 3 one month. Any other index leaves the date unchanged but still
            // unlocks the picker.
            dateTimePickerValidTime.IsEnabled = true;
            switch (cmbDate.SelectedIndex)
            {
                case 0:
                    dateTimePickerValidTime.Text = DateTime.Now.AddYears(1).ToShortDateString();
                    break;
                case 1:
                    dateTimePickerValidTime.Text = DateTime.Now.AddMonths(6).ToShortDateString();
                    break;
                case 2:
                    dateTimePickerValidTime.Text = DateTime.Now.AddMonths(3).ToShortDateString();
                    break;
                case 3:
                    dateTimePickerValidTime.Text = DateTime.Now.AddMonths(1).ToShortDateString();
                    break;
                default:
                    break;
            }
        }

        private void btnFingerprintCapture1_Click(object sender, RoutedEventArgs e)
        {
            // Clears the slot's image and disables its button until the reader calls back; the
            // callback re-enables the button on both success and failure.
            this.pbFingerprint1.Source = null;
            this.btnFingerprintCapture1.IsEnabled = false;
            fingerprintCollectionCompleteDelegate = new FingerReaderManager.FingerprintCollectionCompleteDelegate(FingerprintIndex1);
            var re = FingerReaderManager.FingerprintCollection(fingerprintCollectionCompleteDelegate);
            this.pbHasFingerprint1.Visibility = Visibility.Collapsed;
        }

        private void btnFingerprintCapture2_Click(object sender, RoutedEventArgs e)
        {
            this.pbFingerprint2.Source = null;
            this.btnFingerprintCapture2.IsEnabled = false;
            fingerprintCollectionCompleteDelegate = new FingerReaderManager.FingerprintCollectionCompleteDelegate(FingerprintIndex2);
            var re = FingerReaderManager.FingerprintCollection(fingerprintCollectionCompleteDelegate);
            this.pbHasFingerprint2.Visibility = Visibility.Collapsed;
        }

        private void btnFingerprintCapture3_Click(object sender, RoutedEventArgs e)
        {
            this.pbFingerprint3.Source = null;
            this.btnFingerprintCapture3.IsEnabled = false;
            fingerprintCollectionCompleteDelegate = new FingerReaderManager.FingerprintCollectionCompleteDelegate(FingerprintIndex3);
            var re = FingerReaderManager.FingerprintCollection(fingerprintCollectionCompleteDelegate);
            this.pbHasFingerprint3.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Reader callback for slot 1. On success with an image, it stores the template id, enables
        /// slot 2 and shows the image. All control changes are queued on the window's dispatcher.
        /// On failure, only the capture button is re-enabled.
        /// </summary>
        private void FingerprintIndex1(bool status, string uid)
        {
            if (status == true)
            {
                Bitmap bmp = FingerReaderManager.GetCurrentFingerprintsImage();
                if (bmp != null)
                {
                    // zhiwen_1 is assigned directly in the callback; it is read only at save time.
                    zhiwen_1 = uid;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Fingerprint2.IsEnabled = true;
                    }), null);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.pbFingerprint1.Source = ImageSourceHelper.BitmapToBitmapImage(bmp);
                    }), null);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnFingerprintCapture1.IsEnabled = true;
                    }), null);
                }
            }
            else
            {
                {

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnFingerprintCapture1.IsEnabled = true;
                    }), null);
                }
            }
        }

        /// <summary>
        /// Same flow as slot 1 for slot 2, which opens slot 3 on success.
        /// </summary>
        private void FingerprintIndex2(bool status, string uid)
        {
            if (status == true)
            {
                Bitmap bmp = FingerReaderManager.GetCurrentFingerprintsImage();
                if (bmp != null)
                {
                    zhiwen_2 = uid;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Fingerprint3.IsEnabled = true;
                    }), null);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.pbFingerprint2.Source = ImageSourceHelper.BitmapToBitmapImage(bmp);
                    }), null);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnFingerprintCapture2.IsEnabled = true;
                    }), null);
                }
            }
            else
            {
                {

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnFingerprintCapture2.IsEnabled = true;
                    }), null);
                }
            }
        }
        /// <summary>
        /// Slot 3 is the last one, so success opens no further slot.
        /// </summary>
        private void FingerprintIndex3(bool status, string uid)
        {
            if (status == true)
            {
                Bitmap bmp = FingerReaderManager.GetCurrentFingerprintsImage();
                if (bmp != null)
                {
                    zhiwen_3 = uid;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.pbFingerprint3.Source = ImageSourceHelper.BitmapToBitmapImage(bmp);
                    }), null);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnFingerprintCapture3.IsEnabled = true;
                    }), null);
                }
            }
            else
            {
                {

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnFingerprintCapture3.IsEnabled = true;
                    }), null);
                }
            }
        }

        private void tbxMemPassWord_KeyUp(object sender, KeyEventArgs e)
        {
            // Applies only while adding a magnetic-stripe member with manual entry off (setting
            // 0). A key-up whose gap from the previous one has a millisecond part above 50 clears
            // the card number. Example: keys 20 ms apart leave the text, while a 300 ms pause
            // clears it.
            if (operate == EMemberOperate.AddMember)
            {
                if (zenrarenTextBoxCardType.InputValue == VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("MagneticStripeCard"))
                {
                    if (m_strInlayInputNum == 0)
                    {
                        DateTime never = DateTime.Now;
                        if ((never.Subtract(lastExecuteTime).Milliseconds) > 50)
                        {
                            zenrarenTextBoxCardNo.Text = "";
                        }
                        // The timestamp is updated on every key-up in this mode, whether the field
                        // was cleared or not.
                        lastExecuteTime = never;
                    }
                }
            }
        }

        private void chk_zk_button_down_Checked(object sender, RoutedEventArgs e)
        {
            // Maps the checked payment radio button, by its name, to a payment code and localized
            // name; an unknown name leaves the previous choice in place.
            ZenrarenRadioButton rdb = sender as ZenrarenRadioButton;
            if (rdb == null)
            {
                return;
            }
            switch (rdb.Name)
            {
                case "rdbCard":
                    {
                        this.int_PaymentType = 0;
                        this.string_PaymentName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PaymentModePredepositCardRemainingSum");
                        break;
                    }
                case "rdbCach":
                    {
                        this.int_PaymentType = 3;
                        this.string_PaymentName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PaymentModeCash");
                        break;
                    }
                case "rdbWeiXin":
                    {
                        this.int_PaymentType = 1;
                        this.string_PaymentName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PaymentModeWeChat");
                        break;
                    }
                case "rdbAliay":
                    {
                        this.int_PaymentType = 2;
                        this.string_PaymentName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PaymentModeAlipay");
                        break;
                    }
                case "rdbMem":
                    {
                        this.int_PaymentType = 6;
                        this.string_PaymentName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PaymentModeAliDepositAccount");
                        break;
                    }
            }
        }
        #region 保存会员信息--添加或者修改
        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            // convertMemDataModel returns null when validation fails or the inlay code belongs to
            // another member, and the auxiliary model is then null as well.
            var hyModel = convertMemDataModel();//输入的会员信息模型
            var childModel = InsertOrUpdateMemberAuxiliaryInformation(hyModel);//儿童BModel
            if (hyModel != null)
            {
                // Only EditorMember mode saves; in other modes the form is built and nothing is
                // stored.
                if (operate == EMemberOperate.EditorMember)
                {
                    // The auxiliary information is written before the web call, so it is stored
                    // even when the web call fails.
                    bool isEditor = operateAuxiliaryInformation(childModel);
                    // The old member's card-fee pay record and marketing staff record are found by
                    // the original member number and re-pointed to the new card and member numbers
                    // before being sent.
                    var payRecord = MemberProfileManager.Instance.GetMemCardPayRecord(m_iMember_no);
                    if (payRecord != null)
                    {
                        payRecord.v_card_no = hyModel.v_card_no;
                        payRecord.v_hy_no = hyModel.v_no;
                    }
                    var staffRecord = MemberProfileManager.Instance.GetMarletStaffRecord(m_iMember_no);
                    if (staffRecord != null)
                    {
                        staffRecord.v_mem_no = hyModel.v_no;
                    }
                    // Timed items are read by the original member number and coupons by the
                    // original card number, and both are sent unchanged with the new member.
                    var itemsTimeList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(m_iMember_no);
                    var couponList = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(m_iMember_card);
                    string err = "";
                    // The web service receives the new member together with the carried-over
                    // records; any error text is written into err.
                    bool isWebSuccess = WebServiceManager.Instance.addRepeatWebMemberInfo(hyModel, childModel, payRecord, staffRecord, itemsTimeList, couponList, ref err);
                    if (!isWebSuccess)
                    {
                        MessageBoxHelper.ShowWarning(err, VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ConsolePrompt"));
                    }
                    // Both the web call and the auxiliary save must succeed. Otherwise a generic
                    // failure is shown and logged, after the web error message if the web call
                    // failed too, and the window stays open.
                    if (!isWebSuccess || !isEditor)
                    {
                        MessageBoxHelper.ShowWarning("重复办卡失败!", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ConsolePrompt"));
                        LogHelper.WriteDebugLog(this.GetType(), "RepeatMemberAddWindow:重复办卡失败");
                    }
                    else
                    {
                        // i_repeat is cleared on the saved record and the local profile is
                        // updated. modifyHyglzlValue then receives the new member and card numbers
                        // followed by the original ones.
                        hyModel.i_repeat = 0;
                        MemberProfileManager.Instance.zlUpdate(hyModel);
                        MemberProfileManager.Instance.modifyHyglzlValue(hyModel.v_no, hyModel.v_card_no, m_iMember_no, m_iMember_card);
                        string logContent = string.Format("用户:{0} 编号:{1} 重复办卡, 新会员:{2} 编号:{3} 卡号:{4}, 原会员编号:{5} 原卡号:{6}",
                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, hyModel.v_name, hyModel.v_no, hyModel.v_card_no, m_iMember_no, m_iMember_card);
                        // The system log records the operator and both the new and the original
                        // identifiers before the window closes.
                        SystemLogger.InsertLoggerToSystem("重复办卡", logContent, 0);
                        this.Close();
                    }
                }
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// 根据表单生成会员基础信息
        /// </summary>
        /// <returns></returns>
        private mem_data convertMemDataModel()
        {
            // Validation runs first. checkYuanShi rejects a card number that already belongs to
            // any member, so the number prefilled from the original card must be replaced before
            // saving.
            if (!checkYuanShi())//检查输入的合法性
                return null;
            mem_data model = new mem_data();//输入的会员信息模型
            // When editing, the member is reread by the original card number, and that same object
            // is overwritten with the form values, so fields the form does not cover keep their
            // stored values.
            if (modifyMem != null)
            {
                modifyMem = MemberProfileManager.Instance.getZLModelByCardNoModel(m_iMember_card);
                if (modifyMem == null)
                    return null;
                model = modifyMem;
            }
            model.v_name = zenrarenTextBoxName.InputValue.Trim();
            model.v_card_no = zenrarenTextBoxCardNo.Text.Trim();
            // The member number is the web system code followed by the card number, or the card
            // number alone when there is no code. Example: code S01 and card 8888 give S018888.
            if (!string.IsNullOrEmpty(ObleTra.EvsaNo.WebSystemManager.Instance.getScode()))
            {
                model.v_no = ObleTra.EvsaNo.WebSystemManager.Instance.getScode() + zenrarenTextBoxCardNo.Text.Trim();
            }
            else
            {
                model.v_no = zenrarenTextBoxCardNo.Text.Trim();
            }

            var mtmodel = MemberProfileManager.Instance.getLxModel(comboBoxMemberType.SelectedValue.ToString());
            if (mtmodel != null)
            {
                zenrarenTextBoxCardType.Text = MemberProfileManager.Instance.getCardName(mtmodel.i_card_type.Value);
                MemberProfileManager.MemberCardMediumTypes type = (MemberProfileManager.MemberCardMediumTypes)mtmodel.i_card_type.Value;
                // When adding a face-type member, the card number becomes qt_ followed by the next
                // member pk, and the member number follows it only when there is a web system
                // code. In other modes, the member number is reset to the original one.
                if (type == MemberProfileManager.MemberCardMediumTypes.Faces)
                {
                    if (operate == EMemberOperate.AddMember)
                    {
                        model.v_card_no = "qt_" + MemberProfileManager.Instance.GetNextMaxMemberPK().ToString();
                        if (!string.IsNullOrEmpty(ObleTra.EvsaNo.WebSystemManager.Instance.getScode()))
                        {
                            model.v_no = ObleTra.EvsaNo.WebSystemManager.Instance.getScode() + model.v_card_no;
                        }
                    }
                    else
                    {
                        model.v_no = m_iMember_no;
                    }
                }
                // A typed password is encoded before it is stored; an empty box clears the stored
                // password.
                if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
                {
                    model.v_password = CEncoder.Encode(zenrarenTextBoxPwd.Password.Trim());
                }
                else
                {
                    model.v_password = "";
                }
                // The password type depends on the card medium and on whether a fingerprint or a
                // password was given; getPasswordType works it out.
                model.i_pwd_type = getPasswordType(type);
                model.v_hy_lx_no = mtmodel.v_no;
                model.i_card_type = mtmodel.i_card_type;
                model.v_hy_lx_name = mtmodel.v_name;
            }
            model.v_address = zenrarenTextBoxAddress.InputValue.Trim();
            model.v_id_card = zenrarenTextBoxZhengjian.InputValue.Trim();
            // The mobile input is numeric; 0 means nothing was entered and is stored as an empty
            // string.
            if (zenrarenTextBoxMobile.InputValue != 0)//页面没有输入号码，就把号码设置为空
            {
                model.v_mobile = zenrarenTextBoxMobile.InputValue.ToString().Trim();
            }
            else
            {
                model.v_mobile = "";
            }
            // A checked send-SMS box is stored as 0, an unchecked one as 1.
            model.i_send_sms = (zenrarenCheckBoxSendSMS.IsChecked == true ? 0 : 1);
            model.v_telephone = zenrarenTextBoxTelephone.InputValue.Trim();
            model.v_photo_data = photoDataBytes;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.i_sex = cbxSex.SelectedIndex;
            // The final birthday type comes from rdbLunar further down, which replaces both values
            // set in this block.
            model.i_birthday_type = 1;
            DateTime aTime;
            // Birthday text that cannot be parsed leaves the previous birthday value on the model.
            if (!string.IsNullOrEmpty(tbxLunar.Text.Trim()))
            {
                if (DateTime.TryParse(tbxLunar.Text.Trim(), out aTime))
                {
                    model.v_nl_birthday = aTime.ToString("yyyy-MM-dd");
                }
            }
            if (!string.IsNullOrEmpty(tbxGregorian.Text.Trim()))
            {
                model.i_birthday_type = 0;
                if (DateTime.TryParse(tbxGregorian.Text.Trim(), out aTime))
                {
                    model.v_yl_birthday = aTime.ToString("yyyy-MM-dd");
                }
            }

            // A new member is stamped with the current time; an existing one keeps its creation
            // and issue times.
            if (modifyMem == null)
            {
                model.t_create_time = DateTime.Now;
                model.t_faka_time = DateTime.Now;
            }
            else
            {
                model.t_create_time = modifyMem.t_create_time;
                model.t_faka_time = modifyMem.t_faka_time;
            }
            // With an expiry, a past date sets status 4 only when i_card_status is 2, and a future
            // date turns status 4 back to 0. Without an expiry, the date becomes 9999-01-01 and
            // status 4 also returns to 0. Example: an expired member given a date next year moves
            // from status 4 to 0.
            if (cbxUseLimitEnable.IsChecked == true)
            {
                model.i_qyyxq = 1;
                model.t_youxiao_time = DateTime.Parse(dateTimePickerValidTime.Text);
                if (model.t_youxiao_time < DateTime.Now)
                {
                    if (model.i_card_status == 2)
                    {
                        model.i_status = 4;
                    }
                }
                else if (model.i_status == 4)
                {
                    model.i_status = 0;
                }
            }
            else
            {
                model.i_qyyxq = 0;
                model.t_youxiao_time = Convert.ToDateTime("9999-01-01");
                if (model.i_status == 4)
                {
                    model.i_status = 0;
                }
            }
            // Only captured slots overwrite; an empty slot keeps the stored template on the reused
            // record.
            if (!string.IsNullOrEmpty(zhiwen_1))
            {
                model.v_zhiwen1 = zhiwen_1;
            }
            if (!string.IsNullOrEmpty(zhiwen_2))
            {
                model.v_zhiwen2 = zhiwen_2;
            }
            if (!string.IsNullOrEmpty(zhiwen_3))
            {
                model.v_zhiwen3 = zhiwen_3;
            }
            model.i_qiankuan = (zenrarenCheckBoxQiankuan.IsChecked == true ? 1 : 0);


            // The credit limit is written only when positive, so 0 keeps the stored limit, while
            // i_qiankuan still follows the check box.
            if (zenrarenTextBoxQiankuan.InputValue > 0)
            {
                model.f_max_qk_money = zenrarenTextBoxQiankuan.InputValue;
            }
            if (SelectIntroducerModel != null)
            {
                model.v_Introducer_name = SelectIntroducerModel.v_name;
                model.v_Introducer_no = SelectIntroducerModel.v_no;
            }
            model.i_Introducer = (ckbIntroducer.IsChecked == true ? 1 : 0);
            model.i_birthday_type = (rdbLunar.IsChecked == true ? 0 : 1);
            model.v_remark = textRemark.InputValue;
            model.i_time_limit_type = cmbDate.SelectedIndex;
            model.f_card_pay_money = textCardPayMoney.InputValue;
            // Whitespace-only text counts as empty; non-empty text is stored without trimming.
            model.v_inlay_no = "";
            if (!string.IsNullOrEmpty(ZenrarenTextBoxExInCode.Text.Trim()))
            {
                model.v_inlay_no = ZenrarenTextBoxExInCode.Text.ToString();
            }
            // An inlay code already held by a different member, or by any member when adding,
            // shows a warning and makes the method return null. Example: editing member pk 5 with
            // a code stored on pk 5 passes, while a code stored on pk 7 fails.
            if (!string.IsNullOrEmpty(model.v_inlay_no))
            {
                mem_data temp = MemberProfileManager.Instance.getZLModelByCardInlayNo(model.v_inlay_no);
                if (temp != null)
                {
                    if (modifyMem == null || temp.pk != modifyMem.pk)
                    {
                        MessageBoxHelper.ShowWarning(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("AlreadyExistsInTheSystemCardNumberDifferentMemberCard"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ConsolePrompt"));
                        model = null;
                    }
                }
            }
            return model;
        }

        #region 输入内容检查



        /// <summary>
        /// 返回侧服务密码类型 =0 代表不使用密码 =1 代表使用密码 =2 代表使用指纹
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private int getPasswordType(MemberProfileManager.MemberCardMediumTypes type)
        {
            // Starts at 0 and only the three listed media can raise it. Example: an IC card with
            // the IC fingerprint setting on gives 2 if slot 1 holds a template and 0 otherwise,
            // even when a password was typed. With that setting off, a typed password gives 1.
            int pwdType = 0;
            switch (type)
            {
                // Face-type members never use a fingerprint here; a typed password gives 1.
                case MemberProfileManager.MemberCardMediumTypes.Faces:
                    if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
                    {
                        pwdType = 1;
                    }
                    break;

                case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard:
                    if (this.isPasswordIC)
                    {
                        if (!string.IsNullOrEmpty(zhiwen_1))
                        {
                            pwdType = 2;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
                        {
                            pwdType = 1;
                        }
                    }
                    break;
                case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesMagcard:
                    if (this.isPasswordMagneticStripe)
                    {
                        if (!string.IsNullOrEmpty(zhiwen_1))
                        {
                            pwdType = 2;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(zenrarenTextBoxPwd.Password.Trim()))
                        {
                            pwdType = 1;
                        }
                    }
                    break;
            }
            return pwdType;
        }

        #endregion
        /// <summary>
        /// 根据会员类型，设置窗体界面.
        /// </summary>
        private void initByMemberType(bool initUI)
        {
            // Resets the password box, tip, IC label and first fingerprint slot to defaults. The
            // card medium of the chosen type then adjusts them, and a medium not listed in the
            // switch keeps the defaults.
            this.zenrarenTextBoxPwd.IsReadOnly = false;
            this.zenrarenTextBoxPwd.PlaceHolder = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CreateRequiredFields");
            this.lbPwdTip.Visibility = Visibility.Visible;

            this.labelIC.Visibility = System.Windows.Visibility.Hidden;
            this.Fingerprint1.IsEnabled = false;

            this.isBrushCard = false;
            mem_type model = null;
            // With initUI, the type comes from the loaded member instead of the combo, so
            // modifyMem must be set in that case.
            if (initUI)
            {
                model = MemberProfileManager.Instance.getLxModel(modifyMem.v_hy_lx_no);
            }
            else
            {
                if (comboBoxMemberType.SelectedValue != null)
                {
                    model = MemberProfileManager.Instance.getLxModel(comboBoxMemberType.SelectedValue.ToString());
                }
            }
            if (model != null)
            {
                MemberProfileManager.MemberCardMediumTypes type = (MemberProfileManager.MemberCardMediumTypes)model.i_card_type.Value;
                switch (type)
                {
                    case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard:
                        {
                            // When IC cards use fingerprints, the password box becomes read-only
                            // and slot 1 opens. The magnetic-stripe case below follows the same
                            // rule with its own setting.
                            if (this.isPasswordIC)
                            {
                                this.zenrarenTextBoxPwd.IsReadOnly = true;
                                this.zenrarenTextBoxPwd.PlaceHolder = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("NoPassword");
                                this.lbPwdTip.Visibility = Visibility.Collapsed;
                                this.Fingerprint1.IsEnabled = true;
                            }
                        }
                        break;
                    case MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesMagcard:
                        {
                            if (this.isPasswordMagneticStripe)
                            {
                                this.zenrarenTextBoxPwd.IsReadOnly = true;
                                this.zenrarenTextBoxPwd.PlaceHolder = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("NoPassword");
                                this.lbPwdTip.Visibility = Visibility.Collapsed;
                                this.Fingerprint1.IsEnabled = true;
                            }
                        }
                        break;
                    // Face-type members get a question mark on the card number label and set
                    // isBrushCard, which lets checkYuanShi accept an empty card number;
                    // convertMemDataModel then generates the number when adding.
                    case MemberProfileManager.MemberCardMediumTypes.Faces:
                        {
                            this.labCradNo.LabelDotType = LabelDotType.QuestionMark;
                            this.isBrushCard = true;
                            this.Fingerprint1.IsEnabled = true;
                            this.lbPwdTip.Visibility = Visibility.Collapsed;
                            zenrarenTextBoxPwd.PlaceHolder = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CreateRequiredFields");
                        }
                        break;
                }
                // The card type name shown here is also read by tbxMemPassWord_KeyUp to recognise
                // magnetic-stripe cards.
                this.zenrarenTextBoxCardType.Text = MemberProfileManager.Instance.getCardName(model.i_card_type.Value);
                //判断是否启用键盘手动输入会员号
                if (m_strInlayInputNum == 1)
                {
                    labelCardNo.Visibility = Visibility.Hidden;//隐藏全局提示

                }
                else
                {
                    labelCardNo.Visibility = Visibility.Visible;

                }
                m_V_LxCardMemberName = MemberProfileManager.Instance.getCardKindName(model.i_kind.Value);
            }
        }

        private bool checkYuanShi()
        {
            // Checks run in order and stop at the first failure: a card number unless isBrushCard
            // is set, a member type, a name, and a card number not yet used by any member. A
            // missing type fails without a message.
            if (!isBrushCard && zenrarenTextBoxCardNo.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CardNumberSystemGeneratesAutomatically"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ConsolePrompt"));
                return false;
            }
            else if (comboBoxMemberType.SelectedValue == null)
            {
                return false;
            }
            else if (string.IsNullOrEmpty(zenrarenTextBoxName.InputValue.Trim()))
            {
                MessageBoxHelper.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("PleaseEnterTheNameForTheCard"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ConsolePrompt"));
                return false;
            }
            else
            {
                // Any member with this card number fails the check, the one being edited included,
                // so the original card number cannot be reused.
                var temp = MemberProfileManager.Instance.getZLModelByCardNoModel(zenrarenTextBoxCardNo.Text.Trim());
                if (temp != null)
                {
                    MessageBoxHelper.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ExistingCardForTheSystem"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("ConsolePrompt"));
                    zenrarenTextBoxCardNo.Focus();
                    zenrarenTextBoxCardNo.SelectAll();
                    return false;
                }
                return true;
            }
        }
        #endregion

        private void tbMemberInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every tab change stops the camera, whichever tab is chosen.
            if (this.VideoCaptureElement != null)
            {
                this.VideoCaptureElement.Stop();
            }
            switch (tbMemberInfo.SelectedIndex)
            {
                case 0:
                    break;
                // Opening tab 2 lists the cameras, and starts the preview only when no photo bytes
                // are held, so a stored or newly taken photo stays visible.
                case 2:
                    btnBrowse_Click(null, null);
                    if (photoDataBytes == null)
                    {
                        Btstart_Click(null, null);
                    }
                    break;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}

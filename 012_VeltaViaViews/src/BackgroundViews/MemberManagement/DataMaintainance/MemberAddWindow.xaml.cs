/*
 * Holds the bindable state of a window for adding a member, or for editing one or making or
 * sending a card: staff commission lists, an introducer lookup, payment ways, gift items, a coupon
 * choice and the member settings. Most setters store the value and then raise a change notice
 * named after the property. The two search properties filter in-memory lists each time they are
 * set. The introducer list is read from MemberProfileManager once, when the window is created.
 * Each constructor first runs InitializeComponent, so the named controls exist before it hides
 * them or relabels the save button, and LoadMemberManagerSetting overwrites the inlay defaults
 * from stored parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

using FenteTia.Controls.ComboBoxs;
using FenteTia.Template;

using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;


using static VeltaVia.Modules.DeviceInterface.FingerReaderManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// 增加新会员资料
    /// </summary>
    public partial class MemberAddWindow : WindowBase
    {
        /// <summary>
        /// Staff records for the commission area; kept apart from MemberCommissionsList, which is
        /// the list that SearchString actually filters.
        /// </summary>
        private ObservableCollection<emp_staff_info> _MemberCommissionsDataSource = new ObservableCollection<emp_staff_info>();
        public ObservableCollection<emp_staff_info> MemberCommissionsDataSource
        {
            get
            {
                return this._MemberCommissionsDataSource;
            }
            set
            {
                this._MemberCommissionsDataSource = value;
                this.OnPropertyChanged("MemberCommissionsDataSource");
            }
        }
        private ObservableCollection<emp_staff_info> _MemberCommissionsList = new ObservableCollection<emp_staff_info>();
        public ObservableCollection<emp_staff_info> MemberCommissionsList
        {
            get
            {
                return this._MemberCommissionsList;
            }
            set
            {
                this._MemberCommissionsList = value;
                this.OnPropertyChanged("MemberCommissionsList");
            }
        }

        #region 介绍人

        /// <summary>
        /// 初始化会员列表
        /// </summary>
        private ObservableCollection<mem_data> _IntroducerList = new ObservableCollection<mem_data>(MemberProfileManager.Instance.getAllIntroducer());

        //介绍人信息
        private ObservableCollection<mem_data> _IntroducerDataSource = null;
        /// <summary>
        /// Stays null until IntroducerSearchString is first set, because only that setter builds a
        /// collection for it.
        /// </summary>
        public ObservableCollection<mem_data> IntroducerDataSource
        {
            get
            {
                return _IntroducerDataSource;
            }
            set
            {
                _IntroducerDataSource = value;
                OnPropertyChanged("IntroducerDataSource");
            }
        }

        private string _IntroducerSearchString = "";
        /// <summary>
        /// Every assignment, including the same text again, rebuilds IntroducerDataSource from the
        /// introducer list loaded at creation, so typing never queries the member store again.
        /// </summary>
        public string IntroducerSearchString
        {
            get { return _IntroducerSearchString; }
            set
            {
                this._IntroducerSearchString = value;

                // An empty search text makes string.IsNullOrEmpty true for every item, so the
                // whole list is returned.
                string searchText = "";               //不赋值则默认加载全部

                // When the bound text equals this fixed placeholder literal, it is treated as no
                // search and all introducers are shown.
                if (IntroducerSearchString != "IntroducerPlaceHolderString")
                {
                    searchText = _IntroducerSearchString;
                }

                // An item matches when its name or its number contains the text; Contains is
                // case-sensitive here. For example, "12" matches number "A123" or name "Lee12".
                // Null names or numbers are skipped rather than tested.
                var result = _IntroducerList.Where(item => string.IsNullOrEmpty(searchText)
                    || (item.v_name != null && item.v_name.Contains(searchText))
                    || (item.v_no != null && item.v_no.Contains(searchText))).ToList();

                // A new collection is assigned rather than the old one being changed, so the
                // setter's notice makes bound views pick up the filtered list.
                IntroducerDataSource = new ObservableCollection<mem_data>(result);

                this.OnPropertyChanged("IntroducerSearchString");
            }
        }
        private mem_data _SelectIntroducerModel = null;
        public mem_data SelectIntroducerModel
        {
            get
            {
                return this._SelectIntroducerModel;
            }
            set
            {
                this._SelectIntroducerModel = value;
                this.OnPropertyChanged("SelectIntroducerModel");
            }
        }
        #endregion

        /// <summary>
        /// 人员查询提示字段
        /// </summary>
        public string placeHolderString = "SearchParam";
        /// <summary>
        /// The hint text that SearchString compares against; setting it here changes which typed
        /// value counts as "no search".
        /// </summary>
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }

        /// <summary>
        /// 会员推荐员的筛选条件
        /// </summary>
        private string _SearchString;
        /// <summary>
        /// Filters the staff for the selected commission entry by name or number on each
        /// assignment; the matching rules are the same as for IntroducerSearchString.
        /// </summary>
        public string SearchString
        {
            get { return _SearchString; }
            set
            {
                this._SearchString = value;

                string searchText = "";               //不赋值则默认加载全部

                // Compares with the current placeHolderString value, which defaults to
                // "SearchParam", so a box still showing its hint lists every staff member.
                if(SearchString != placeHolderString)
                {
                    searchText = _SearchString;
                }

                // Filters MemberCommissionsList; MemberCommissionsDataSource is not touched by the
                // search.
                var result = MemberCommissionsList.Where(item => string.IsNullOrEmpty(searchText)
                    || (item.v_name != null && item.v_name.Contains(searchText))
                    || (item.v_no != null && item.v_no.Contains(searchText))).ToList();

                // With no commission entry selected, the filtered result is dropped, although the
                // search text is still stored and announced.
                if (SelectEmpCommissionModel != null)
                {
                    // Replaces the selected entry's Datalists with a new collection each time
                    // rather than editing the existing one.
                    SelectEmpCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(result);
                }

                this.OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// The commission entry whose staff list SearchString narrows; null means a search has no
        /// visible effect.
        /// </summary>
        private empCommissionModel _SelectEmpCommissionModel = null;
        public empCommissionModel SelectEmpCommissionModel
        {
            get
            {
                return this._SelectEmpCommissionModel;
            }
            set
            {
                this._SelectEmpCommissionModel = value;
                this.OnPropertyChanged("SelectEmpCommissionModel");
            }
        }

        private ObservableCollection<empCommissionModel> _EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();
        public ObservableCollection<empCommissionModel> EmpCommissionRecordList
        {
            get
            {
                return this._EmpCommissionRecordList;
            }
            set
            {
                this._EmpCommissionRecordList = value;
                this.OnPropertyChanged("EmpCommissionRecordList");
            }
        }
        /// <summary>
        /// Has no initializer, so it starts as Visibility.Visible, the enum's zero value, until
        /// code sets it.
        /// </summary>
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// 设置请稍后提示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return this._IsBusyVisibility;
            }
            set
            {
                this._IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");

            }
        }
        private ObservableCollection<CashierWayModelBase> _PaymentWayList = new ObservableCollection<CashierWayModelBase>();
        public ObservableCollection<CashierWayModelBase> PaymentWayList
        {
            get
            {
                return this._PaymentWayList;
            }
            set
            {
                this._PaymentWayList = value;
                this.OnPropertyChanged("PaymentWayList");
            }
        }
        private CashierWayModelBase _SelectPaymentWay;
        /// <summary>
        /// 选中的会员储值付款方式
        /// </summary>
        public CashierWayModelBase SelectPaymentWay
        {
            get
            {
                return this._SelectPaymentWay;
            }
            set
            {
                this._SelectPaymentWay = value;
                this.OnPropertyChanged("SelectPaymentWay");
            }
        }
        /// <summary>
        /// A public field backs the property; assigning the field directly skips the change notice
        /// that the property raises.
        /// </summary>
        public List<emp_staff_info> staffDataList = new List<emp_staff_info>();// 员工信息列表
        public List<emp_staff_info> StaffDataList
        {
            get { return staffDataList; }
            set { staffDataList = value; OnPropertyChanged("StaffDataList"); }
        }
        /// <summary>
        /// Also a public field backing its property, with the same gap in change notices.
        /// </summary>
        public emp_staff_info staffDataModel;
        public emp_staff_info StaffDataModel
        {
            get { return staffDataModel; }
            set { staffDataModel = value; OnPropertyChanged("StaffDataModel"); }
        }

        private GiveDiscountCouponClass _SelectDiscountCouponModel;
        public GiveDiscountCouponClass SelectDiscountCouponModel
        {
            get
            {
                return this._SelectDiscountCouponModel;
            }
            set
            {
                this._SelectDiscountCouponModel = value;
                this.OnPropertyChanged("SelectDiscountCouponModel");
            }
        }
        private ObservableCollection<mem_gift_item> _GiftItemList = new ObservableCollection<mem_gift_item>();
        public ObservableCollection<mem_gift_item> GiftItemList
        {
            get
            {
                return this._GiftItemList;
            }
            set
            {
                this._GiftItemList = value;
                this.OnPropertyChanged("GiftItemList");
            }
        }

        #region 定义委托函数
        /// <summary>
        /// 弹出键盘委托
        /// </summary>
        public delegate void zenrarenRoundedButtonUpDownDelegate(MemberAddWindow form, bool bIsDownTop);

        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        public zenrarenRoundedButtonUpDownDelegate delegateButtonUpDown = null;

        private int m_current_card = 0;

        public String m_iMember_no = "";
        public String m_iMember_card = "";

        private string m_sn = "";

        #region 嵌片模式切换输入类型

        /// <summary>
        /// Starts at 0 and is replaced by LoadMemberManagerSetting only when the stored parameter
        /// is not null.
        /// </summary>
        public int m_strInlayCodeNumber = 0;                                 //嵌片模式的数目 

        /// <summary>
        /// Starts at 1 and is kept when the manual-input parameter is missing.
        /// </summary>
        public int m_strInlayInputNum = 1;                                  //嵌片模式的手动输入数目

        /// <summary>
        /// Only the three-argument constructor changes this from AddMember.
        /// </summary>
        private EMemberOperate m_eOperate = EMemberOperate.AddMember;       //标记是新增会员还是编辑会员

        #endregion

      

        /// <summary>
        /// 新增会员时弹出拍照窗口方法委托
        /// </summary>
        /// <param name="memberNo">会员卡号</param>
        public delegate void MemberPhotoFormDelegate(string memberNo);
        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        public MemberPhotoFormDelegate delegateMemberPhotoForm = null;

        private int iVideoIndex = 0;
        mem_data MemberSelect = null;    //更改的会员信息的模型
        byte[] photobytes = null;

        private string m_type_no = "";               //会员类型编码

        private bool _isDeviceHanded;

        private bool _isInitialized;
        private bool _enableCapButton;
        private bool IsMemberParameterNameChinese;

        private string m_iCardTable = "";

        private string m_cardBalanceTable = "";

        private string m_memberInfoTable = "";

        private string m_memberLayoutTable = "";

        private string m_operatorLogTable = "";

        private string m_assistanceInfoSetting = "";       //会员辅助信息显示参数

        private int m_eRecordNum = 0;

        /// <summary>
        /// File name of the default member picture, used until this field is changed.
        /// </summary>
        private string m_picture_path_file = "MemberDefault.png";

        private List<emp_member_commission> m_memberCommissionList = new List<emp_member_commission>();

        private int memberCardCount = 0;

        private string m_memberset_number = null;

        private List<emp_staff_info> m_staffList = new List<emp_staff_info>();

        public mem_data currentNewAddMeme = null;

        public bool isForntEdit = false;

        private DateTime mOperateTime = DateTime.Now;

        private FingerprintCollectionCompleteDelegate delegateFingerCommand = null;

        private CashierWayModelBase m_selectedCashierWay = null;
        #endregion


        /// <summary>
        /// 增加新会员
        /// </summary>
        public MemberAddWindow()
        {
            // Must run before any other constructor body, because those bodies read controls such
            // as btnSave and the up/down buttons.
            this.InitializeComponent();
        }

        /// <summary>
        /// 增加新会员构造函数
        /// </summary>
        /// <param name="m_type_no"></param>
        public MemberAddWindow(string m_type_no)
            : this()
        {
            // The member type code passed in by the caller is stored for the new member.
            this.m_type_no = m_type_no;
            // Hides both the up and the down buttons; the other constructors leave them as the
            // markup defines.
            this.zenrarenRoundedButtonUp.Visibility = Visibility.Collapsed;
            this.zenrarenRoundedButtonDown.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 编辑更改会员
        /// </summary>
        /// <param name="v_no">会员编号</param>
        /// <param name="eOperate">操作类型</param>
        /// <param name="v_card_no">原卡号</param>
        public MemberAddWindow(string v_no, EMemberOperate eOperate, string v_card_no)
            : this()
        {
            m_eOperate = eOperate;
            // Only EditorMember, MakeCard and SendCard relabel the save button; any other
            // operation, AddMember included, keeps the label from the markup.
            if (m_eOperate == EMemberOperate.EditorMember)
            {
                btnSave.Content = "Modify";
            }
            else if (m_eOperate == EMemberOperate.MakeCard)
            {
                btnSave.Content = "Making";
            }
            else if (m_eOperate == EMemberOperate.SendCard)
            {
                btnSave.Content = "Card";
            }

            // The member number and the original card number are stored as given, with no check
            // for empty or null values.
            m_iMember_no = v_no;
            m_iMember_card = v_card_no;
        }

        /// <summary>
        /// 读取会员管理参数(嵌片模式数目、手动输入数目、会员辅助信息)
        /// </summary>
        private void LoadMemberManagerSetting()
        {
            // A null result means the setting is absent, and the field keeps its default; a
            // non-null value is converted with DataExtensions.ConvertStringToInt.
            string inlayCodeNumber = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_number_ic_inlay_code);
            if (inlayCodeNumber != null)
            {
                m_strInlayCodeNumber = DataExtensions.ConvertStringToInt(inlayCodeNumber);
            }

            string inlayInputNum = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
            if (inlayInputNum != null)
            {
                m_strInlayInputNum = DataExtensions.ConvertStringToInt(inlayInputNum);
            }

            // The raw assistance-information setting is stored even when it is null.
            string assistanceInfo = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_membership_assistance_information);
            m_assistanceInfoSetting = assistanceInfo;
            // Only the exact string "0" hides the assistance tab; null, an empty string or any
            // other value leaves it visible.
            if (m_assistanceInfoSetting == "0")
            {
                TabItemMembershipAssistanceInformation.Visibility = Visibility.Collapsed;
            }
        }
    }
}

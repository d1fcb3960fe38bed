/*
 * Lets an operator edit one prestore consumption item. The Loaded handler fills the form from
 * m_PrestoreItem and from its service-item settings. The save handler writes the form back onto
 * the item, applies the member discount, runs the hand-consumption and member-balance checks, and
 * then inserts or updates the item through BillsManager. The caller must set m_PrestoreItem before
 * the window loads, because Loaded reads it at once; m_CurrentMember and bMultipleSelected are
 * optional. The six technician boxes hold names picked in EmployeeCommissionCopy dialogs, and on
 * save AcceptTask turns them into the new employee list. That list and the old list from
 * InitConsumerEmployeeInfo both go to ItemsComManager.updateStateEmployees; after a successful
 * save the window logs, sets m_Refresh, closes and raises editItemDataDalegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.ItemsManager;
using System.Windows.Controls;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;
using System.Windows.Input;
using System.Drawing;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.HandManagers;
using static VeltaVia.Modules.LogManager.SystemLogger;
using GarviTro.BLL.GoodsManagement;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// ConsumerSeverUpdateWindows.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumerSeverUpdateWindows
    {
        #region 委托类型

        /// <summary>
        /// The callback receives the saved item, read back from storage when it was inserted, and
        /// isAdd, which is true only when the item had pk &lt;= 0 before saving.
        /// </summary>
        public delegate void EditItemDataDalegate(bill_prestore_item m_PrestoreItem, bool isAdd);

        #endregion

        #region 事件

        /// <summary>
        /// 编辑项目数据通知其他界面
        /// </summary>
        public EditItemDataDalegate editItemDataDalegate;

        #endregion

        #region 变量

        /// <summary>
        /// 已选择的员工数据
        /// </summary>
        private emp_staff_info mSelectStaffData = new emp_staff_info();

        /// <summary>
        /// 员工数据
        /// </summary>
        public List<emp_staff_info> m_staffLists = new List<emp_staff_info>();

        /// <summary>
        /// 销售员工数据
        /// </summary>
        public List<emp_staff_info> m_salesmanList = new List<emp_staff_info>();

        /// <summary>
        /// 已选择消费数据
        /// </summary>
        public bill_prestore_item m_PrestoreItem = null;

        /// <summary>
        /// 是否已保存需要刷新
        /// </summary>
        public bool m_Refresh = false;

        /// <summary>
        /// 选择的会员数据
        /// </summary>
        public mem_data m_CurrentMember = null;


        /// <summary>
        ///已经存在的消费项目员工数据
        /// </summary>
        private List<emp_staff_info> mListOldConsumerEmployees = new List<emp_staff_info>();

        /// <summary>
        ///已经选择的消费项目员工数据
        /// </summary>
        private List<emp_staff_info> mListNewConsumerEmployees = new List<emp_staff_info>();

        public bool m_IsAdd = false;

        /// <summary>
        /// When this is set before the window loads, Loaded disables the non-specified, specified
        /// and overtime technician boxes.
        /// </summary>
        public bool bMultipleSelected = false;
        /// <summary>
        /// 项目提成
        /// </summary>
        public decimal m_tcMoney = 0;

        /// <summary>
        /// 原项目员工服务状态
        /// </summary>
        public int m_i_item_emp_serve = 0;
        #endregion

        /// <summary>
        /// The setter mirrors the chosen salesman's number into TzxEditStaffNo, and a null value
        /// clears both the number and the name box. For a non-null value it does not fill the name
        /// box; the combo selection handler does that.
        /// </summary>
        public emp_staff_info SelectStaffData
        {
            get { return mSelectStaffData; }
            set
            { 
                mSelectStaffData = value;
                if (mSelectStaffData != null)
                {
                    TzxEditStaffNo.Text = mSelectStaffData.v_no;
                }
                else
                {
                    TzxTextBoxExStaffName.Text = "";
                    TzxEditStaffNo.Text = "";              
                }
                OnPropertyChanged("SelectStaffData");
            }
        }

        #region 构造函数

        public ConsumerSeverUpdateWindows()
        {
            InitializeComponent();
        }

        #endregion

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //设置窗体使用软件渲染
            try
            {
                // If FromVisual yields no HwndSource, the cast gives null and the next line
                // throws. The empty catch swallows that, so the window still loads with default
                // rendering.
                var hwndSource = (HwndSource)HwndSource.FromVisual(this);
                var hwndTarget = hwndSource.CompositionTarget;
                hwndTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            catch { }

            //获取员工列表
            LoadDataInForms();

           // Only three of the six technician boxes are locked in multi-select mode; call clock,
           // select clock and add-bell stay editable.
           if (bMultipleSelected)
           {
               TzxTextBoxExNOAppointGuest.IsEnabled = false;
               TzxTextBoxExAppointGuest.IsEnabled = false;
               TzxTextBoxExOverTime.IsEnabled = false;
            }

            // Assumes m_PrestoreItem is non-null. The .Value reads on nullable fields such as
            // f_modify_price throw if the stored value is null.
            TzxTextBoxExHndworkNo.Text = m_PrestoreItem.v_hand_no;
            TzxTextBoxExName.Text = m_PrestoreItem.v_item_name;

            TzxDecmalTextBoxExAmount.Text = m_PrestoreItem.f_amount.ToString();
            TzxTextBoxExPrice.Text = m_PrestoreItem.f_modify_price.Value.ToString("0.00");

            // A positive member price replaces the modified price in the box. For example, modify
            // 120 and member 100 shows 100.00. Because save zeroes f_member_price and stores the
            // box value as f_modify_price, saving unchanged turns the member price into the
            // modified price.
            if (m_PrestoreItem.f_member_price > 0)
            {
                TzxTextBoxExPrice.Text = m_PrestoreItem.f_member_price.Value.ToString("0.00");
            }
            TzxComboBoxStaffNo.Text = m_PrestoreItem.v_salesman_no;
            TzxTextBoxExStaffName.Text = m_PrestoreItem.v_salesman_name;

            // The salesman is looked up only for a positive pk. Otherwise SelectStaffData keeps
            // the empty object created with the window, which save treats as no salesman unless
            // its pk is above zero.
            if (m_PrestoreItem.i_salesman_pk > 0)
            {
                SelectStaffData =EmployeeManager.Instance.GetEmployeeInfoModel(m_PrestoreItem.i_salesman_pk.Value);
            }

            TzxTextBoxRoyaltyMoney.Text = m_PrestoreItem.f_salesman_money.Value.ToString("0.00");

            // Each technician box is written only when the item has a value, so empty fields leave
            // the box's existing text in place.
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_no_specify_guest_no))
            {
                TzxTextBoxExNOAppointGuest.Text = m_PrestoreItem.v_no_specify_guest_no;
            }
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_specify_guest_no))
            {
                TzxTextBoxExAppointGuest.Text = m_PrestoreItem.v_specify_guest_no;
            }
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_overtime_no))
            {
                TzxTextBoxExOverTime.Text = m_PrestoreItem.v_overtime_no;
            }
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_call_clock_no))
            {
                TzxTextBoxExCallClock.Text = m_PrestoreItem.v_call_clock_no;
            }
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_select_clock_no))
            {
                TzxTextBoxExSelectClock.Text = m_PrestoreItem.v_select_clock_no;
            }
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_addbell_clock_no))
            {
                TzxTextBoxExAddBellClock.Text = m_PrestoreItem.v_addbell_clock_no;
            }

            TzxTextBoxExMark.Text = m_PrestoreItem.v_mark;

            // For a saved item (pk > 0) this reloads m_PrestoreItem from storage and replaces the
            // reference, so the lines below read the reloaded copy. The form above was filled from
            // the caller's object.
            InitConsumerEmployeeInfo();
            // Keeps the original serve state and zeroes it on the in-memory item. Save reloads the
            // item only when pk > 0 and then restores this value before updating, so only a new
            // item is inserted with 0.
            m_i_item_emp_serve = m_PrestoreItem.i_item_emp_serve.Value;
            m_PrestoreItem.i_item_emp_serve = 0;

            // Service-item settings: m_tcMoney becomes the default royalty for a newly chosen
            // salesman. A value of 0 in i_txy_tc_modify locks the royalty box, and 0 in
            // i_edit_price_sale locks the price box.
            base_server_item_info serInfo = GoodsManagement.Instance.GetServiceItemModel(m_PrestoreItem.i_item_pk.Value);
            if (serInfo != null)
            {
                m_tcMoney = serInfo.f_txy_tc_money.Value;
                if (serInfo.i_txy_tc_modify == 0)
                {
                    TzxTextBoxRoyaltyMoney.IsEnabled = false;
                }
                if(serInfo.i_edit_price_sale == 0 )
                {
                    TzxTextBoxExPrice.IsEnabled = false;
                }
            }

            // An item carrying a trade number has its amount and price locked whatever the service
            // settings allow.
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_trade_no))
            {
                TzxDecmalTextBoxExAmount.IsEnabled = false;
                TzxTextBoxExPrice.IsEnabled = false;
            }
           
            // Label texts are built from LanauageManager lookups, each passed a key and a Chinese
            // fallback string, joined with fixed prefixes.
            lbOrtherName.Content = "预调原因：" + LanauageManager.GetStringByKey("Pre_EndTimeTips", "必填") + "；" + LanauageManager.GetStringByKey("Pre_ReasonTips", "若有单价小于会员价");
            lbFeiZhiDing.Content = LanauageManager.GetStringByKey("Pre_ReasonTips", "若有单价小于会员价") + "非指定:";
            lbZhiDing.Content = LanauageManager.GetStringByKey("Pre_EndTimeTips", "必填") + "指定:";
           
        }

        /// <summary>
        /// 获取员工列表
        /// </summary>
        private void LoadDataInForms()
        {
            // The placeholder row has pk -1, so every pk > 0 check (save, combo handler) treats it
            // as no salesman. The same instance heads both lists.
            emp_staff_info selectS = new emp_staff_info();
            selectS.pk = -1;
            selectS.v_no = "无";
            selectS.v_name = "<<请选择>>";
            m_staffLists.Add(selectS);

            List<emp_staff_info> staffLists;
            // Technicians requested with argument 0 go into m_staffLists. Only m_salesmanList is
            // bound to the combo and searched by the staff-number handlers.
            staffLists = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);

            m_staffLists.AddRange(staffLists);

            // Nothing clears the lists first, so each call appends another placeholder and another
            // copy of the staff rows.
            m_salesmanList.Add(selectS);
            m_salesmanList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
            TzxComboBoxStaffNo.ItemsSource = m_salesmanList;
        }

        /// <summary>
        /// Save order matters: the employee state is re-read first so the old list matches storage,
        /// then validation runs, then form values are copied, then checks run, then persistence and
        /// the employee update follow. Any failed check returns with the window still open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //获取已经存在的员工数据
            InitConsumerEmployeeInfo();

            //非指定
            string NameDone = TzxTextBoxExNOAppointGuest.InputValue.Trim() == "<<请选择>>" ? "" : TzxTextBoxExNOAppointGuest.InputValue.Trim();

            //指定
            string NameAppoint = TzxTextBoxExAppointGuest.InputValue.Trim() == "<<请选择>>" ? "" : TzxTextBoxExAppointGuest.InputValue.Trim();

            //加钟
            string NameSelect = TzxTextBoxExOverTime.InputValue.Trim() == "<<请选择>>" ? "" : TzxTextBoxExOverTime.InputValue.Trim();

            //点钟
            string NameCall = TzxTextBoxExCallClock.InputValue.Trim() == "<<请选择>>" ? "" : TzxTextBoxExCallClock.InputValue.Trim();

            //选钟
            string NameChoose = TzxTextBoxExSelectClock.InputValue.Trim() == "<<请选择>>" ? "" : TzxTextBoxExSelectClock.InputValue.Trim();

            //加钟
            string NameAdd = TzxTextBoxExAddBellClock.InputValue.Trim() == "<<请选择>>" ? "" : TzxTextBoxExAddBellClock.InputValue.Trim();

            // AcceptTask gets the six names, with the placeholder text mapped to empty, and
            // outputs the new employee list. Returning false aborts before any form value is
            // copied onto the item.
            if (!VeltaVia.Modules.SubjectManager.BallManager.AcceptTask(m_PrestoreItem, NameDone, NameAppoint, NameSelect, NameCall, NameChoose, NameAdd, out  mListNewConsumerEmployees))
            {
                return;
            }
            m_PrestoreItem.v_hand_no = TzxTextBoxExHndworkNo.Text.Trim();

            m_PrestoreItem.f_amount = Convert.ToDecimal(TzxDecmalTextBoxExAmount.InputValue);
            m_PrestoreItem.f_modify_price = Convert.ToDecimal(TzxTextBoxExPrice.InputValue);
            m_PrestoreItem.f_member_price = 0;
            // The total is recomputed from the typed values: amount 2 × price 98.00 gives 196.00.
            // The member price is zeroed so the typed price is the only price, and the discount is
            // reset to 100 before any member discount applies.
            m_PrestoreItem.f_total_money = m_PrestoreItem.f_amount * m_PrestoreItem.f_modify_price;

            // A null selection or the pk -1 placeholder clears all salesman fields and the
            // royalty, so no royalty is stored without a salesman.
            if (SelectStaffData != null && SelectStaffData.pk > 0)
            {
                m_PrestoreItem.i_salesman_pk = SelectStaffData.pk;
                m_PrestoreItem.v_salesman_no = SelectStaffData.v_no;
                m_PrestoreItem.v_salesman_name = SelectStaffData.v_name;
                m_PrestoreItem.f_salesman_money = TzxTextBoxRoyaltyMoney.InputValue;
            }
            else
            {
                m_PrestoreItem.i_salesman_pk = 0;
                m_PrestoreItem.v_salesman_no = null;
                m_PrestoreItem.v_salesman_name = null;
                m_PrestoreItem.f_salesman_money = 0;
            }

            m_PrestoreItem.v_mark = TzxTextBoxExMark.Text;

            m_PrestoreItem.f_item_integral = 0;

            m_PrestoreItem.i_discount = 100;

            //检测折扣

            if (m_CurrentMember != null)
            {
                // SetMemberDiscount returns the item, and the result replaces m_PrestoreItem.
                // Without a member, the discount stays 100.
                m_PrestoreItem = DiscountManager.Instance.SetMemberDiscount(m_CurrentMember, m_PrestoreItem);
            }


            //点钟员工检索

            if (string.IsNullOrEmpty(m_PrestoreItem.v_waiter_status))
            {
                if (!MessageBoxHelper.ShowQuestion("请选择 点钟技师!", "提示"))
                {
                    return;
                }
            }
			string _message = "";
			// A false result shows the message and stops. A true result with a non-empty message
			// shows it as a notice and carries on.
			if (!HandInfoManager.Instance.judgeHnadConsumption(m_PrestoreItem, out _message))
			{
				MessageBoxHelper.ShowMessage(_message, "提示");
				return;
			}
            if (!string.IsNullOrEmpty(_message))
            {
                MessageBoxHelper.ShowMessage(_message, "提示");
            }
            // m_CurrentMember may be null here; the null case is left to JudgeMemberMoney.
            if (!MemberManager.JudgeMemberMoney(m_CurrentMember, m_PrestoreItem))
            {
                return;
            }

            //保存项目和项目的员工信息
            bool bSave = false;
            bool isAdd = false;
			
            // A new item is inserted and then re-read by v_dishes_key, so the employee update and
            // the callback get the stored row. An existing item gets its original serve state back
            // before the update.
            if (m_PrestoreItem.pk <= 0)
			
            {
                bSave = BillsManager.Instance.AddPrestoreItem(m_PrestoreItem);
                m_PrestoreItem = BillsManager.Instance.GetPrestoreItemModel( m_PrestoreItem.v_dishes_key);
                
                isAdd = true;
            }
            else
            {
                m_PrestoreItem.i_item_emp_serve = m_i_item_emp_serve;
                bSave = BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);
                isAdd = false;
            }

            // If the insert or update reports failure, nothing else happens: no message, no log,
            // and the window stays open.
            if (bSave)
            {
                // The old and new employee lists are reconciled against the saved item. The item
                // is then written again, so any change that step makes to m_PrestoreItem is
                // stored.
                ItemsComManager.updateStateEmployees(mListOldConsumerEmployees, m_PrestoreItem, mListNewConsumerEmployees, m_i_item_emp_serve);

                BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);

                #region 记录日志

                // Null and empty lists both log "无". Old [A01] and new [A01, A07] give "原计时员工:
                // 编号:A01  修改后员工: 编号:A01  编号:A07 ".
                string LoggerInfo = string.Format("修改单号:{0} 项目:{1} 原计时员工:", m_PrestoreItem.v_bills_no, m_PrestoreItem.v_item_name);
                if (mListOldConsumerEmployees == null || mListOldConsumerEmployees.Count == 0)
                {
                    LoggerInfo = LoggerInfo + "无";

                }
                else if (mListOldConsumerEmployees != null && mListOldConsumerEmployees.Count > 0)
                {
                    foreach (emp_staff_info info in mListOldConsumerEmployees)
                    {
                        LoggerInfo = LoggerInfo + " 编号:" + info.v_no + " ";
                    }
                }
                LoggerInfo = LoggerInfo + " 修改后员工:";
                if (mListNewConsumerEmployees == null || mListNewConsumerEmployees.Count == 0)
                {
                    LoggerInfo = LoggerInfo + "无";

                }
                else if (mListNewConsumerEmployees != null && mListNewConsumerEmployees.Count > 0)
                {
                    foreach (emp_staff_info info in mListNewConsumerEmployees)
                    {
                        LoggerInfo = LoggerInfo + " 编号:" + info.v_no + " ";
                    }
                }

                SystemLogger.InsertLoggerToSystem("修改", LoggerInfo, 0);

                // The caller can read m_Refresh after the window closes to tell whether anything
                // was saved.
                m_Refresh = true;

                #endregion

                //默认修改消费
                string LogBuild = string.Format("{0}({1})编辑{2}消费项目{3}，消费金额为:{4},单价为:{5}",
                           PublicVariables.CurrentUser.v_name,
                           PublicVariables.CurrentUser.v_no,
                      m_PrestoreItem.v_bills_no, 
                           m_PrestoreItem.v_item_name,
                          m_PrestoreItem.f_amount,
                          m_PrestoreItem.f_modify_price);

                // A second log entry records the operator from PublicVariables.CurrentUser, with
                // the bill, item, amount and price.
                SystemLogger.InsertLoggerToSystem("修改", LogBuild, 0);
                // The window closes before the callback runs, so the subscriber cannot rely on
                // this window's controls.
                this.Close();
                if (editItemDataDalegate != null)
                {
                    //刷新消费列表
                    editItemDataDalegate(m_PrestoreItem,isAdd);
                }
            }
        }

        /// <summary>
        /// 初始化消费员工数据
        /// </summary>
        private void InitConsumerEmployeeInfo()
        {
            // Unsaved items (pk <= 0) are used as they are. Saved ones are replaced by the stored
            // copy, which drops unsaved in-memory changes such as the zeroed serve state.
            if (m_PrestoreItem.pk > 0)
            {
                m_PrestoreItem = BillsManager.Instance.GetPrestoreItemModel(m_PrestoreItem.pk);
            }
            // The employees recorded on the item at this moment become the old list that save
            // compares against.
            mListOldConsumerEmployees = ItemsComManager.tuiPrestoreEmployee(m_PrestoreItem);
        }

        /// <summary>
        /// Reads SelectStaffData rather than the event arguments. The placeholder shows its
        /// "&lt;&lt;请选择&gt;&gt;" name but gets no royalty.
        /// </summary>
        private void TzxComboBoxStaffNo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectStaffData == null)
            {
                this.TzxTextBoxExStaffName.Text = "";
            }
            else
            {
                this.TzxTextBoxExStaffName.Text = SelectStaffData.v_name;
                if (SelectStaffData.pk > 0 )
                {
                    // The default royalty is filled only while the box is 0. With m_tcMoney 15, an
                    // empty box becomes 15, but a manually typed 8 stays 8.
                    if(this.TzxTextBoxRoyaltyMoney.InputValue==0.0M)
                    this.TzxTextBoxRoyaltyMoney.Text = this.m_tcMoney.ToString();
                }
            }
        }

        private void TzxTextBoxExHndworkNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the hand-number box runs the full save; the handler ignores its null
                // arguments.
                btnSave_Click(null, null);
            }
        }


        #region 查看员工

        /// <summary>
        /// 选择非指定员工
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZhiDingSelect_Click(object sender, RoutedEventArgs e)
        {
            // Each picker passes the box's current name (the placeholder becomes empty) and the
            // item to EmployeeCommissionCopy in employee-select mode. The box is overwritten only
            // when the dialog returns true.
            EmployeeCommissionCopy tcWin = new EmployeeCommissionCopy();
            tcWin.m_strName = TzxTextBoxExNOAppointGuest.Text.Trim() == "<<请选择>>" ? "" : TzxTextBoxExNOAppointGuest.Text.Trim();
            tcWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            tcWin.m_PrestoreItem = this.m_PrestoreItem;
            tcWin.IsTechnician = true;
            tcWin.Owner = this;
            tcWin.ShowDialog();
            if (tcWin.DialogResult == true)
            {
                TzxTextBoxExNOAppointGuest.Text = tcWin.m_strName;
            }
        }

        /// <summary>
        /// Same picker flow, for the specified-technician box.
        /// </summary>
        private void btnAppointSelect_Click(object sender, RoutedEventArgs e)
        {
            EmployeeCommissionCopy tcWin = new EmployeeCommissionCopy();
            tcWin.m_strName = TzxTextBoxExAppointGuest.Text.Trim() == "<<请选择>>" ? "" : TzxTextBoxExAppointGuest.Text.Trim();
            tcWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            tcWin.m_PrestoreItem = this.m_PrestoreItem;
            tcWin.IsTechnician = true;
            tcWin.Owner = this;
            tcWin.ShowDialog();
            if (tcWin.DialogResult == true)
            {
                TzxTextBoxExAppointGuest.Text = tcWin.m_strName;
            }
        }

        /// <summary>
        /// Same picker flow, writing to the overtime box.
        /// </summary>
        private void btnAddClickSelect_Click(object sender, RoutedEventArgs e)
        {
            EmployeeCommissionCopy tcWin = new EmployeeCommissionCopy();
            tcWin.m_strName = TzxTextBoxExOverTime.Text.Trim() == "<<请选择>>" ? "" : TzxTextBoxExOverTime.Text.Trim();
            tcWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            tcWin.m_PrestoreItem = this.m_PrestoreItem;
            tcWin.IsTechnician = true;
            tcWin.Owner = this;
            tcWin.ShowDialog();
            if (tcWin.DialogResult == true)
            {
                TzxTextBoxExOverTime.Text = tcWin.m_strName;
            }
        }

        /// <summary>
        /// Same picker flow, for the call-clock box.
        /// </summary>
        private void btnCallClockSelect_Click(object sender, RoutedEventArgs e)
        {
            EmployeeCommissionCopy tcWin = new EmployeeCommissionCopy();
            tcWin.m_strName = TzxTextBoxExCallClock.Text.Trim() == "<<请选择>>" ? "" : TzxTextBoxExCallClock.Text.Trim();
            tcWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            tcWin.m_PrestoreItem = this.m_PrestoreItem;
            tcWin.IsTechnician = true;
            tcWin.Owner = this;
            tcWin.ShowDialog();
            if (tcWin.DialogResult == true)
            {
                TzxTextBoxExCallClock.Text = tcWin.m_strName;
            }
        }

        /// <summary>
        /// Same picker flow, for the select-clock box.
        /// </summary>
        private void btnSelectClockSelect_Click(object sender, RoutedEventArgs e)
        {
            EmployeeCommissionCopy tcWin = new EmployeeCommissionCopy();
            tcWin.m_strName = TzxTextBoxExSelectClock.Text.Trim() == "<<请选择>>" ? "" : TzxTextBoxExSelectClock.Text.Trim();
            tcWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            tcWin.m_PrestoreItem = this.m_PrestoreItem;
            tcWin.IsTechnician = true;
            tcWin.Owner = this;
            tcWin.ShowDialog();
            if (tcWin.DialogResult == true)
            {
                TzxTextBoxExSelectClock.Text = tcWin.m_strName;
            }
        }


        /// <summary>
        /// Enter with an empty entry clears the salesman and keeps focus here. Otherwise the first
        /// salesman whose number, name or job card equals the text is selected and focus moves to
        /// Save. A miss shows a message and returns focus to this box. Handled stops the Enter from
        /// going further.
        /// </summary>
        private void TzxEditStaffNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                {
                    string workstaffno = TzxEditStaffNo.InputValue.Trim();
                    if (string.IsNullOrEmpty(workstaffno))
                    {
                        this.TzxTextBoxExStaffName.Text = "";
                        this.TzxEditStaffNo.Text = "";
                        SelectStaffData = null;
                        System.Windows.Input.Keyboard.Focus(TzxEditStaffNo);
                        e.Handled = true;
                    }
                    else
                    {
                        // The placeholder can match: typing "无" or "<<请选择>>" selects the pk -1
                        // row, which save treats as no salesman.
                        var selectStaff = m_salesmanList.FirstOrDefault(e1 => e1.v_no == workstaffno || e1.v_name == workstaffno || e1.v_job_card == workstaffno);
                        if (selectStaff != null)
                        {
                            TzxEditStaffNo.Text = selectStaff.v_no;
                            SelectStaffData = selectStaff;
                            System.Windows.Input.Keyboard.Focus(tzxButtonSave);
                        }
                        else
                        {
                            MessageBoxHelper.ShowMessage("该员工不存在", "提示");
                            System.Windows.Input.Keyboard.Focus(TzxEditStaffNo);
                        }
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// On focus loss an empty entry clears the salesman. A non-empty entry is only checked: a
        /// miss warns, and a match does not change SelectStaffData, since only Enter selects.
        /// </summary>
        private void TxEditStaffNo_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                string workstaffno = TzxEditStaffNo.InputValue.Trim();
                if (string.IsNullOrEmpty(workstaffno))
                {
                    this.TzxTextBoxExStaffName.Text = "";
                    this.TzxEditStaffNo.Text = "";
                    SelectStaffData = null;
                }
                else
                {
                    emp_staff_info selectStaff = m_salesmanList.FirstOrDefault(e1 => e1.v_no == workstaffno || e1.v_name == workstaffno || e1.v_job_card == workstaffno);
                    if (selectStaff == null)
                    {
                        MessageBoxHelper.ShowMessage("该员工不存在", "提示");
                    }
                }
            }
        }  
        /// <summary>
        /// For stylus input, the stylus position is compared with the promoted mouse position. Any
        /// difference, such as stylus (100,50) and mouse (100,51), marks the event handled and
        /// swallows the press.
        /// </summary>
        private void WindowBase_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null)
            {
                System.Windows.Point mouseDownPoint = e.StylusDevice.GetPosition(this);
                //鼠标点击位置
                System.Windows.Point endPoint = e.GetPosition(this);

                if (mouseDownPoint.X != endPoint.X || mouseDownPoint.Y != endPoint.Y)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same picker flow, writing to the add-bell box.
        /// </summary>
        private void btnZhiDingSelect2_Click(object sender, RoutedEventArgs e)
        {
            EmployeeCommissionCopy tcWin = new EmployeeCommissionCopy();
            tcWin.m_strName = TzxTextBoxExAddBellClock.Text.Trim() == "<<请选择>>" ? "" : TzxTextBoxExAddBellClock.Text.Trim();
            tcWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            tcWin.m_PrestoreItem = this.m_PrestoreItem;
            tcWin.IsTechnician = true;
            tcWin.Owner = this;
            tcWin.ShowDialog();
            if (tcWin.DialogResult == true)
            {
                TzxTextBoxExAddBellClock.Text = tcWin.m_strName;
            }
        }

        #endregion
    }
}

/*
 * Edits one prestore bill item (a service line) and saves it with its assigned servers and
 * salesman. OnLoad fills the form from m_PrestoreItem and checks one of six radio buttons from the
 * first non-empty assignment-number field. Only after that does it attach their Checked/Unchecked
 * handlers, calling the matching handler directly for the initial state. Saving takes one of two
 * paths. GetLuoDingEmpPara runs when radioButtonLZ is checked and no number is held; it asks the
 * scheduler for a server once per PeopleCount. DisposeOtherCard saves once with the typed or held
 * number. Both write the form back to the item, apply member discount, call
 * BallManager.AcceptTask, add or update the row, update staff state from staffs, staffss and
 * m_i_item_emp_serve, log, and report through editItemDataDalegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;
using QuaviNex;
using SystemLogger = VeltaVia.Modules.LogManager.SystemLogger;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// ServerUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServerUpdateWindow : WindowBase
    {
        #region 委托
        /// <summary>
        /// Callback for a saved item; isAdd is true when the row was inserted because its pk was
        /// zero or less before saving, and false when an existing row was updated.
        /// </summary>
        public delegate void EditItemDataDalegate(bill_prestore_item m_PrestoreItem, bool isAdd);

        /// <summary>
        /// Left null when the caller wants no callback; both save paths skip it when m_IsReserve is
        /// true, and DisposeOtherCard then queues a task for each final server instead.
        /// </summary>
        public EditItemDataDalegate editItemDataDalegate = null;
        #endregion

        #region 属性
        /// <summary>
        /// 被选择的服务人员
        /// </summary>
        private emp_staff_info _SelectStaffData = new emp_staff_info();
        /// <summary>
        /// Salesman chosen for the item; both save paths copy pk, number and name from it only when
        /// pk &gt; 0, so null or the pk -1 placeholder clears the salesman fields and zeroes the
        /// salesman money.
        /// </summary>
        public emp_staff_info SelectStaffData
        {
            get { return _SelectStaffData; }
            set
            {
                _SelectStaffData = value;
                // This is set before the change notification, so the number box already agrees
                // when the combo box rebinds. A null value clears the number box.
                ZenrarenEditStaffNo.Text = _SelectStaffData != null ? _SelectStaffData.v_no : string.Empty;
                base.OnPropertyChanged("SelectStaffData");
            }
        }

        /// <summary>
        /// Receives the pk -1 placeholder followed by the list fetched with argument 0; the combo
        /// box and both number lookups use m_salesmanList instead.
        /// </summary>
        public List<emp_staff_info> m_staffLists = new List<emp_staff_info>();
        /// <summary>
        /// 所有员工列表 没有排除服务次数不为零的
        /// </summary>
        public List<emp_staff_info> m_salesmanList = new List<emp_staff_info>();
        /// <summary>
        /// The item being edited; OnLoad fills the form only when it is non-null, and after an
        /// insert the save paths replace it with the row reloaded by its v_dishes_key.
        /// </summary>
        public bill_prestore_item m_PrestoreItem = null;

        /// <summary>
        /// Set true only after an add or update reports success.
        /// </summary>
        public bool m_Refresh = false;
        /// <summary>
        /// When non-null, SetMemberDiscount recomputes the item's price fields after the form
        /// values are copied in; JudgeMemberMoney is called with it even when it is null.
        /// </summary>
        public mem_data m_CurrentMember = null;
        /// <summary>
        /// Servers read from the item at load by updateTuiPrestoreEmployee; passed to
        /// updateStateEmployees and listed as the selected servers in the log line.
        /// </summary>
        private List<emp_staff_info> staffs = new List<emp_staff_info>();
        /// <summary>
        /// Final servers returned through the out parameter of AcceptTask; also listed in the log
        /// and, in DisposeOtherCard, given tasks when no callback runs.
        /// </summary>
        private List<emp_staff_info> staffss = new List<emp_staff_info>();
        public bool m_IsAdd = false;
        /// <summary>
        /// When true, inserting a new row sets m_IsReserveOkSave and the edit callback is not
        /// invoked.
        /// </summary>
        public bool m_IsReserve = false;
        public bool m_IsReserveOkSave = false;
        //是否加钟
        public bool bMultipleSelected = false;
        //提成金额
        public decimal m_tcMoney = 0.00m;

        /// <summary>
        /// Holds the item's i_item_emp_serve as read at load; OnLoad then zeroes the field on the
        /// item, and this kept value is what updateStateEmployees receives.
        /// </summary>
        public int m_i_item_emp_serve = 0; //2016-05-20 增加 用来表示是否更新 原员工受单数
        #endregion
        #region 变量
        //保留直落服务员编号
        private string m_LuoDingCardNo = "";
        //是否 设置了 员工不排序 参数
        private string m_StaffBindFirstSort = "";
        #endregion
        #region 构造函数
        public ServerUpdateWindow()
        {
            InitializeComponent();

        }
        #endregion
        #region 函数
        /// <summary>
        /// 窗体加在事件
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Runs first so the combo box source and m_salesmanList exist before the item's
            // salesman is shown; EditEmpNo_KeyDown and OnLost search that list.
            QueryStaffList();

            // Compared against the exact string "TRUE"; any other value, including empty, shows
            // the number panel and hides the gender panel.
            m_StaffBindFirstSort = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state);

            if (m_StaffBindFirstSort == "TRUE")
            {
                wpEmpSex.Visibility = System.Windows.Visibility.Visible;


                wpSelectEmpNo.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                wpEmpSex.Visibility = System.Windows.Visibility.Collapsed;


                wpSelectEmpNo.Visibility = System.Windows.Visibility.Visible;
            }


            if (m_PrestoreItem != null)
            {
                ZenrarenTextBoxExHndworkNo.Text = m_PrestoreItem.v_hand_no;
                ZenrarenTextBoxExName.Text = m_PrestoreItem.v_item_name;
                ZenrarenDecmalTextBoxExAmount.Text = m_PrestoreItem.f_amount.ToString();
                // Shows the modify price, then replaces it with the member price when that is
                // above zero; for example modify 100.00 and member 80.00 shows 80.00, and saving
                // stores the box value as the modify price with member price reset to 0.
                ZenrarenTextBoxExPrice.Text = m_PrestoreItem.f_modify_price.Value.ToString(Constants.money);
                if ((m_PrestoreItem.f_member_price ?? 0) > 0)
                {
                    ZenrarenTextBoxExPrice.Text = m_PrestoreItem.f_member_price.Value.ToString(Constants.money);
                }

                // The combo text shows the stored number first; when the item has a salesman pk,
                // the employee loaded by that pk becomes SelectStaffData, which also fills the
                // number box.
                ZenrarenComboBoxStaffNo.Text = m_PrestoreItem.v_salesman_no;
                ZenrarenTextBoxExStaffName.Text = m_PrestoreItem.v_salesman_name;
                if ((m_PrestoreItem.i_salesman_pk ?? 0) > 0)
                {
                    emp_staff_info model = EmployeeManager.Instance.GetEmployeeInfoModel(m_PrestoreItem.i_salesman_pk.Value);
                    this.SelectStaffData = model;
                }
                ZenrarenTextBoxRoyaltyMoney.Text = m_PrestoreItem.f_salesman_money.Value.ToString(Constants.money);
                //服务员单选控制
                if (!string.IsNullOrEmpty(m_PrestoreItem.v_no_specify_guest_no))
                {
                    // Holding the number here makes a later save with radioButtonLZ checked go
                    // through DisposeOtherCard with this number rather than the automatic
                    // assignment path.
                    m_LuoDingCardNo = m_PrestoreItem.v_no_specify_guest_no;
                    radioButtonLZ.IsChecked = true;
                    ZenrarenTextBoxExSelectEmp.Text = m_PrestoreItem.v_no_specify_guest_no;
                    radioButtonLZ_Checked(null, null);
                }
                else if (!string.IsNullOrEmpty(m_PrestoreItem.v_specify_guest_no))
                {
                    radioButtonDZ.IsChecked = true;
                    ZenrarenTextBoxExSelectEmp.Text = m_PrestoreItem.v_specify_guest_no;
                    radioButtonDZ_Checked(null, null);
                }
                else if (!string.IsNullOrEmpty(m_PrestoreItem.v_overtime_no))
                {
                    radioButtonJB.IsChecked = true;
                    ZenrarenTextBoxExSelectEmp.Text = m_PrestoreItem.v_overtime_no;
                    radioButtonDZ_Checked(null, null);
                }
                else if (!string.IsNullOrEmpty(m_PrestoreItem.v_call_clock_no))
                {
                    radioButtonCALL.IsChecked = true;
                    ZenrarenTextBoxExSelectEmp.Text = m_PrestoreItem.v_call_clock_no;
                    radioButtonDZ_Checked(null, null);
                }
                else if (!string.IsNullOrEmpty(m_PrestoreItem.v_select_clock_no))
                {
                    radioButtonXZ.IsChecked = true;
                    ZenrarenTextBoxExSelectEmp.Text = m_PrestoreItem.v_select_clock_no;
                    radioButtonDZ_Checked(null, null);
                }
                else if (!string.IsNullOrEmpty(m_PrestoreItem.v_addbell_clock_no))
                {
                    radioButtonJZ.IsChecked = true;
                    ZenrarenTextBoxExSelectEmp.Text = m_PrestoreItem.v_addbell_clock_no;
                    radioButtonDZ_Checked(null, null);
                }
                //先要排除 直落的 再进入这里 
                updateTuiPrestoreEmployee();
                // Keep the old serve value, then clear it on the in-memory item so a save writes 0
                // unless the automatic path finds no server and sets it to 1.
                this.m_i_item_emp_serve = m_PrestoreItem.i_item_emp_serve.Value;
                m_PrestoreItem.i_item_emp_serve = 0;


                // The service item's settings supply the default royalty used by the combo
                // selection handler, and lock the royalty or price box when its modify flag is 0.
                base_server_item_info modelserver = GoodsManagement.Instance.GetServiceItemModel(m_PrestoreItem.i_item_pk.Value);
                if (modelserver != null)
                {
                    m_tcMoney = modelserver.f_txy_tc_money.Value;//提成参数
                    //判断该服务项目是否存在提成参数。该参数是否允许修改
                    if (modelserver.i_txy_tc_modify == 0)
                    {
                        ZenrarenTextBoxRoyaltyMoney.IsEnabled = false;
                    }
                    //2014-12-09 加 服务价格 是否允许修改
                    if (modelserver.i_edit_price_sale == 0)
                    {
                        ZenrarenTextBoxExPrice.IsEnabled = false;
                    }
                }

                // The item stores gender as 1 for male and 2 for female, with anything else shown
                // as any.
                if (m_PrestoreItem.i_item_emp_serve_gender == 1)
                {
                    radioButtonBoy.IsChecked = true;

                }
                else if (m_PrestoreItem.i_item_emp_serve_gender == 2)
                {
                    radioButtonGirl.IsChecked = true;

                }
                else
                {
                    radioButtonAny.IsChecked = true;
                }



                //如果消费是来自支付方式恢复的消费，那么不能修改项目数量和项目价格，只能重选服务员
                if (!string.IsNullOrEmpty(m_PrestoreItem.v_trade_no))
                {
                    ZenrarenDecmalTextBoxExAmount.IsEnabled = false;
                    ZenrarenTextBoxExPrice.IsEnabled = false;
                }
                // Label texts are built from the language resource key SubServiceName, with the
                // given string as the fallback.
                lbOrtherName.Content = "消费非直落" + LanauageManager.GetStringByKey("SubServiceName", "服务次数") + "计算" + LanauageManager.GetStringByKey("SubServiceName", "服务次数");

                lbFeiZhiDing.Content = LanauageManager.GetStringByKey("SubServiceName", "服务次数");

                // Subscribed only here, after the initial checks, so the earlier IsChecked
                // assignments do not reach them through these subscriptions. Five buttons share
                // the DZ handlers.
                radioButtonLZ.Checked += radioButtonLZ_Checked;
                radioButtonLZ.Unchecked += radioButtonLZ_Unchecked;
                radioButtonDZ.Checked += radioButtonDZ_Checked;
                radioButtonDZ.Unchecked += radioButtonDZ_Unchecked;
                radioButtonJB.Checked += radioButtonDZ_Checked;
                radioButtonJB.Unchecked += radioButtonDZ_Unchecked;
                radioButtonCALL.Checked += radioButtonDZ_Checked;
                radioButtonCALL.Unchecked += radioButtonDZ_Unchecked;
                radioButtonXZ.Checked += radioButtonDZ_Checked;
                radioButtonXZ.Unchecked += radioButtonDZ_Unchecked;
                radioButtonJZ.Checked += radioButtonDZ_Checked;
                radioButtonJZ.Unchecked += radioButtonDZ_Unchecked;


            }
        }
        /// <summary>
        /// 查询员工
        /// </summary>
        private void QueryStaffList()
        {
            //增加结算员工
            emp_staff_info empty = new emp_staff_info();
            // The placeholder has pk -1, so choosing it counts as no salesman on save and never
            // sets a default royalty; the same instance is added to both lists.
            empty.pk = -1;
            empty.v_no = "全部";
            m_staffLists.Add(empty);

            var par_staff = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            m_staffLists.AddRange(par_staff);
            m_salesmanList.Add(empty);
            m_salesmanList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
            // The combo box lists the placeholder plus the list from GetYXEmployeeInfoModelLists.
            ZenrarenComboBoxStaffNo.ItemsSource = m_salesmanList;
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {

            // Automatic assignment runs only when radioButtonLZ is checked and no number is held.
            // With a held number, or with any other button checked, DisposeOtherCard saves with
            // that number.
            if (radioButtonLZ.IsChecked == true && string.IsNullOrEmpty(m_LuoDingCardNo))
            {
                GetLuoDingEmpPara();
            }
            else
            {
                //处理非直落
                DisposeOtherCard();
            }
        }

        private void OnSaveKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Passes null arguments, which OnSave does not read.
                OnSave(null, null);
            }
        }

        private void GetLuoDingEmpPara()
        {
            // Amount given to each extra row created after the first pass of the loop below.
            int iFlowing = 1;
            // All remain empty, so AcceptTask receives only the number found by the scheduler.
            string v_specify_guest_no = "";
            string v_overtime_no = "";
            string v_call_clock_no = "";
            string v_select_clock_no = "";
            string v_addbell_clock_no = "";


            //此方法获得是否有可以耗费的手牌及手牌操作
            string strError = "";
            // A false result shows the message and stops before any item field changes. A true
            // result with a non-empty message shows it as a warning and continues.
            if (!HandInfoManager.Instance.judgeHnadConsumption(m_PrestoreItem, out strError))
            {

                MessageBoxHelper.ShowMessage(strError, "提示");
                return;
            }
            else
            {
                if (!string.IsNullOrEmpty(strError))
                    MessageBoxHelper.ShowMessage(strError, "提示");
            }

            // Copies the form into the item. Total is amount times price, for example 2 × 98.00 =
            // 196.00. Discount and integral are reset before any member discount recomputes them.
            m_PrestoreItem.v_hand_no = ZenrarenTextBoxExHndworkNo.Text.Trim();
            m_PrestoreItem.f_amount = Convert.ToDecimal(ZenrarenDecmalTextBoxExAmount.InputValue);
            m_PrestoreItem.f_modify_price = Convert.ToDecimal(ZenrarenTextBoxExPrice.InputValue);
            m_PrestoreItem.f_member_price = 0;
            m_PrestoreItem.f_total_money = m_PrestoreItem.f_amount * m_PrestoreItem.f_modify_price;
            m_PrestoreItem.f_item_integral = 0;
            m_PrestoreItem.i_discount = 100;
            m_PrestoreItem.v_mark = ZenrarenTextBoxExMark.Text;
            if (m_CurrentMember != null)
            {
                m_PrestoreItem = DiscountManager.Instance.SetMemberDiscount(m_CurrentMember, m_PrestoreItem);
            }
            // Returning here leaves the item fields changed in memory but writes nothing.
            if (!MemberManager.JudgeMemberMoney(m_CurrentMember, m_PrestoreItem))
            {
                return;
            }



            if (SelectStaffData != null && SelectStaffData.pk > 0)
            {
                m_PrestoreItem.i_salesman_pk = SelectStaffData.pk;
                m_PrestoreItem.v_salesman_no = SelectStaffData.v_no;
                m_PrestoreItem.v_salesman_name = SelectStaffData.v_name;
                m_PrestoreItem.f_salesman_money = ZenrarenTextBoxRoyaltyMoney.InputValue;
            }
            else
            {
                m_PrestoreItem.i_salesman_pk = 0;
                m_PrestoreItem.v_salesman_no = null;
                m_PrestoreItem.v_salesman_name = null;
                m_PrestoreItem.f_salesman_money = 0;
            }


            // InitParameter runs before the static setting is read; a value of 0 stops this path
            // with a message.
            SchedulingWorkManager.InitParameter();
            if (SchedulingWorkManager.m_i_staff_autosort_staff_state == 0)
            {
                MessageBoxHelper.ShowMessage("未开启服务员自动排序，不能直落！", "提示");
                return;
            }

            // The item must have at least one bound server entry, otherwise nothing is saved.
            List<base_attendance_staff_server> clockwork = AttendanceShiftManager.Instance.GetServerItems(m_PrestoreItem.i_item_pk.Value);
            if (clockwork == null || clockwork.Count == 0)
            {
                MessageBoxHelper.ShowMessage("项目绑定服务员有误！", "提示");
                return;
            }
            // The scheduler call uses 0 for male, 1 for female and 2 for any, which differs from
            // the 1/2/0 coding written onto the item further down.
            int i_item_emp_serve_gender = 2;
            if (radioButtonBoy.IsChecked == true)
            {
                i_item_emp_serve_gender = 0;
            }
            else if (radioButtonGirl.IsChecked == true)
            {
                i_item_emp_serve_gender = 1;
            }
            // Number of passes; each pass asks for one server and saves one row. Zero or less
            // skips the loop and the window simply closes.
            int amount = DataExtensions.ConvertStringToInt(PeopleCount.InputValue);

            // True only for the first getEmpLoaded call, then cleared right after it.
            bool isP1 = true;
            for (int k = 0; k < amount; k++)
            {
                // From the second pass on, the same object is saved as a new row. Setting pk 0
                // forces an insert, and the fresh v_dishes_key lets the reload find that row. For
                // example, PeopleCount 3 saves the edited item, then two new rows with amount 1
                // each at the current price.
                if (k > 0)
                {
                    staffs = new List<emp_staff_info>();
                    staffss = new List<emp_staff_info>();
                    m_PrestoreItem.pk = 0;
                    m_PrestoreItem.v_dishes_key = Guid.NewGuid().ToString();
                    m_PrestoreItem.f_amount = (decimal)iFlowing;
                    m_PrestoreItem.f_modify_price = Convert.ToDecimal(ZenrarenTextBoxExPrice.InputValue);
                    m_PrestoreItem.f_member_price = 0;
                    m_PrestoreItem.f_total_money = m_PrestoreItem.f_amount * m_PrestoreItem.f_modify_price;
                    if (m_CurrentMember != null)
                    {
                        m_PrestoreItem = DiscountManager.Instance.SetMemberDiscount(m_CurrentMember, m_PrestoreItem);
                    }
                }
                string i_item_emp_serve_clock = "";

                emp_staff_info empInfo = null;
                // Nothing found, or no employee for the returned staff pk, leaves the server
                // number empty, which marks the row as waiting for a server below.
                var ctrlmodel = SchedulingWorkManager.getEmpLoaded(m_PrestoreItem.i_item_pk.Value, m_PrestoreItem.v_bills_no, i_item_emp_serve_gender, isP1);
                isP1 = false;
                if (ctrlmodel != null)
                {
                    empInfo = EmployeeManager.Instance.GetEmployeeInfoModel(ctrlmodel.staff_pk);
                    if (empInfo != null)
                    {
                        i_item_emp_serve_clock = empInfo.v_no;
                    }
                }

                // A false result returns without closing the window; rows saved in earlier passes
                // are already written.
                if (!VeltaVia.Modules.SubjectManager.BallManager.AcceptTask(m_PrestoreItem, i_item_emp_serve_clock, v_specify_guest_no, v_overtime_no, v_call_clock_no, v_select_clock_no, v_addbell_clock_no, out staffss))
                {
                    return;
                }
                // With no server number, the row is flagged with i_item_emp_serve 1, and the
                // requested gender is stored in the item's 1/2/0 coding.
                if (string.IsNullOrEmpty(i_item_emp_serve_clock))
                {
                    m_PrestoreItem.i_item_emp_serve = 1;
                    if (radioButtonBoy.IsChecked == true)
                    {
                        m_PrestoreItem.i_item_emp_serve_gender = 1;
                    }
                    else if (radioButtonGirl.IsChecked == true)
                    {
                        m_PrestoreItem.i_item_emp_serve_gender = 2;
                    }
                    else
                    {
                        m_PrestoreItem.i_item_emp_serve_gender = 0;
                    }
                }
                

                bool flag = false;
                bool isNew = false;
                // Insert when the row has no pk yet, then reload it by v_dishes_key so
                // m_PrestoreItem carries the stored values; otherwise update in place.
                if (m_PrestoreItem.pk <= 0)
                {
                    if (m_IsReserve)
                    {
                        //保存过了 是指开单保存到备注菜品了
                        m_IsReserveOkSave = true;
                    }
                    flag = BillsManager.Instance.AddPrestoreItem(m_PrestoreItem);
                    m_PrestoreItem = BillsManager.Instance.GetPrestoreItemModel(m_PrestoreItem.v_dishes_key);
                    isNew = true;
                }
                else
                {
                    flag = BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);
                    isNew = false;
                }
                // When the add or update fails, this pass skips staff updates, logging and the
                // callback, and the loop goes on.
                if (flag)
                {
                    updateStateEmployees();

                    // The log line lists the servers read at load, or none once staffs has been
                    // reset for a later pass, followed by the final servers from AcceptTask.
                    string strarmy = string.Format("单据编号{0}推牌项目{1}，选择服务员", m_PrestoreItem.v_bills_no, m_PrestoreItem.v_item_name);
                    if (staffs == null || staffs.Count == 0)
                    { strarmy += "（无）"; }
                    else if (staffs != null && staffs.Count > 0)
                    {
                        foreach (var s in staffs)
                        {
                            strarmy += "(" + s.v_no + ")";
                        }
                    }

                    strarmy += ",最终服务者:";
                    if (staffss == null || staffss.Count == 0)
                    { strarmy += "（无）"; }
                    else if (staffss != null && staffss.Count > 0)
                    {
                        foreach (var s in staffss)
                        {
                            strarmy += "(" + s.v_no +   ")";
                        }
                    }

                    SystemLogger.InsertLoggerToSystem("服务推牌日志", strarmy, 0);

                    m_Refresh = true;
                    // Invoked once per saved row, so a multi-person save reports each inserted or
                    // updated row separately.
                    if (editItemDataDalegate != null)
                    {
                        if (!m_IsReserve)
                        {
                            editItemDataDalegate(m_PrestoreItem, isNew);
                        }
                    }

                    string strError22 = string.Format("{0}-{1}-<{2}-{3}-{4}-{5}",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        m_PrestoreItem.v_bills_no,
                        m_PrestoreItem.v_item_name,
                        m_PrestoreItem.f_amount,
                        m_PrestoreItem.f_modify_price);
                    SystemLogger.InsertLoggerToSystem("服务推牌日志", strError22, 0);
                }
            }
            // Reached after every pass, whether each save succeeded or not.
            Close();
        }

        private void DisposeOtherCard()
        {
            // Only the variable matching the checked radio button receives a value; the others
            // reach AcceptTask empty.
            string v_no_specify_guest_no = "";
            string v_specify_guest_no = "";
            string v_overtime_no = "";
            string v_call_clock_no = "";
            string v_select_clock_no = "";
            string v_addbell_clock_no = "";


            //此方法获得是否有可以耗费的手牌及手牌操作

            string strError = "";
            // Same check as the automatic path: false stops before any changes, and a message with
            // true is only a warning.
            if (!HandInfoManager.Instance.judgeHnadConsumption(m_PrestoreItem, out strError))
            {

                MessageBoxHelper.ShowMessage(strError, "提示");
                return;
            }
            else
            {
                if (!string.IsNullOrEmpty(strError))
                    MessageBoxHelper.ShowMessage(strError, "提示");
            }


            // Same form-to-item copy as the automatic path, with the total recomputed as amount
            // times price before the member discount.
            m_PrestoreItem.v_hand_no = ZenrarenTextBoxExHndworkNo.Text.Trim();
            m_PrestoreItem.f_amount = Convert.ToDecimal(ZenrarenDecmalTextBoxExAmount.InputValue);
            m_PrestoreItem.f_modify_price = Convert.ToDecimal(ZenrarenTextBoxExPrice.InputValue);
            m_PrestoreItem.f_member_price = 0;
            m_PrestoreItem.f_total_money = m_PrestoreItem.f_amount * m_PrestoreItem.f_modify_price;
            m_PrestoreItem.f_item_integral = 0;
            m_PrestoreItem.i_discount = 100;
            m_PrestoreItem.v_mark = ZenrarenTextBoxExMark.Text;
            if (m_CurrentMember != null)
            {
                m_PrestoreItem = DiscountManager.Instance.SetMemberDiscount(m_CurrentMember, m_PrestoreItem);
            }
            if (!MemberManager.JudgeMemberMoney(m_CurrentMember, m_PrestoreItem))
            {
                return;
            }


            string selectEmpValue = ZenrarenTextBoxExSelectEmp.InputValue.Trim();
            // radioButtonLZ uses the held number from load or the selection dialog, not the text
            // box; every other button takes the trimmed text box value.
            if (radioButtonLZ.IsChecked == true)
            {
                v_no_specify_guest_no = m_LuoDingCardNo;
            }
            else if (radioButtonDZ.IsChecked == true)
            {
                v_specify_guest_no = selectEmpValue;
            }
            else if (radioButtonJB.IsChecked == true)
            {
                v_overtime_no = selectEmpValue;
            }
            else if (radioButtonCALL.IsChecked == true)
            {
                v_call_clock_no = selectEmpValue;
            }
            else if (radioButtonXZ.IsChecked == true)
            {
                v_select_clock_no = selectEmpValue;
            }
            else if (radioButtonJZ.IsChecked == true)
            {
                v_addbell_clock_no = selectEmpValue;
            }


            // A false result returns and the window stays open; nothing has been saved yet on this
            // path.
            if (!VeltaVia.Modules.SubjectManager.BallManager.AcceptTask(m_PrestoreItem, v_no_specify_guest_no, v_specify_guest_no, v_overtime_no, v_call_clock_no, v_select_clock_no, v_addbell_clock_no, out staffss))
            {
                return;
            }


            if (SelectStaffData != null && SelectStaffData.pk > 0)
            {
                m_PrestoreItem.i_salesman_pk = SelectStaffData.pk;
                m_PrestoreItem.v_salesman_no = SelectStaffData.v_no;
                m_PrestoreItem.v_salesman_name = SelectStaffData.v_name;
                m_PrestoreItem.f_salesman_money = ZenrarenTextBoxRoyaltyMoney.InputValue;
            }
            else
            {
                m_PrestoreItem.i_salesman_pk = 0;
                m_PrestoreItem.v_salesman_no = null;
                m_PrestoreItem.v_salesman_name = null;
                m_PrestoreItem.f_salesman_money = 0;
            }

            // An empty waiter status asks for confirmation; declining returns with the item
            // changed in memory but unsaved.
            if (string.IsNullOrEmpty(m_PrestoreItem.v_waiter_status))
            {
                if (!MessageBoxHelper.ShowConfirm(@"系统检测到服务员状态有误！

是否确认要修改状态为空闲并更新！！", @"提示"))
                {
                    return;
                }
            }


            bool flag = false;
            bool isNew = false;
            // Insert and reload by v_dishes_key for a new row, update otherwise; isNew is what the
            // callback receives.
            if (m_PrestoreItem.pk <= 0)
            {
                if (m_IsReserve)
                {
                    //保存过了 是指开单保存到备注菜品了
                    m_IsReserveOkSave = true;
                }
                flag = BillsManager.Instance.AddPrestoreItem(m_PrestoreItem);
                m_PrestoreItem = BillsManager.Instance.GetPrestoreItemModel(m_PrestoreItem.v_dishes_key);
                isNew = true;
            }
            else
            {
                flag = BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);
                isNew = false;
            }

            if (flag)
            {
                //更新推牌员工
                updateStateEmployees();
                //日志在这里
                string strError11 = string.Format("单据编号{0}推牌项目{1}，选择服务员", m_PrestoreItem.v_bills_no, m_PrestoreItem.v_item_name);
                if (staffs == null || staffs.Count == 0)
                { strError11 += "（无）"; }
                else if (staffs != null && staffs.Count > 0)
                {
                    foreach (var s in staffs)
                    {
                        strError11 += "(" + s.v_no + ")";
                    }
                }

                strError11 += ",最终服务者:";
                if (staffss == null || staffss.Count == 0)
                { strError11 += "（无）"; }
                else if (staffss != null && staffss.Count > 0)
                {
                    foreach (var s in staffss)
                    {
                        strError11 += "(" + s.v_no + ")";
                    }
                }


                SystemLogger.InsertLoggerToSystem("服务推牌日志", strError11, 0);
                m_Refresh = true;
                // The window closes before the callback runs. When there is no callback or
                // m_IsReserve is set, each final server is sent an EmpReceiveItem task instead.
                Close();
                if (editItemDataDalegate != null && !m_IsReserve)
                {
                    editItemDataDalegate(m_PrestoreItem, isNew);
                }
                else
                {
                    if (staffss != null)
                    {
                        foreach (var model in staffss)
                        {
                            EmpMcbManager.AddEmpTask(model.v_no, RCSynEmpTask.EmpReceiveItem, m_PrestoreItem, true, "新增服务项目");
                        }
                    }
                }
                //加入日志 
                string strError22 = string.Format("{0}-{1}-<{2}-{3}-{4}-{5}",
                     PublicVariables.CurrentUser.v_name,
                     PublicVariables.CurrentUser.v_no,
                     m_PrestoreItem.v_bills_no,
                     m_PrestoreItem.v_item_name,
                     m_PrestoreItem.f_amount,
                     m_PrestoreItem.f_modify_price);
                SystemLogger.InsertLoggerToSystem("服务推牌日志", strError22, 0);
            }

        }

        /// <summary>
        /// 改变预结服务员状态
        /// </summary>
        private void updateStateEmployees()
        {
            // Combines the servers read at load, the saved item, the final servers and the serve
            // value captured in OnLoad.
            ItemsComManager.updateStateEmployees(staffs, m_PrestoreItem, staffss, m_i_item_emp_serve);
        }

        /// <summary>
        /// 推牌员工
        /// </summary>
        private void updateTuiPrestoreEmployee()
        {
            // Called once in OnLoad; its result is what the log lines list as the selected
            // servers.
            staffs = ItemsComManager.tuiPrestoreEmployee(m_PrestoreItem);
        }


        /// <summary>
        /// 选中
        /// </summary>
        private void ZenrarenComboBoxStaffNo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null is skipped. For a real employee, the royalty box gets the service item's
            // default only while it is zero. For example, with m_tcMoney 15 a box at 0 becomes 15,
            // but a box at 20 stays 20.
            if (SelectStaffData == null)
            {
                return;
            }
            ZenrarenTextBoxExStaffName.Text = SelectStaffData.v_name;
            if (SelectStaffData.pk > 0)
            {
                if (ZenrarenTextBoxRoyaltyMoney.InputValue == decimal.Zero)
                {
                    ZenrarenTextBoxRoyaltyMoney.Text = m_tcMoney.ToString();
                }
            }
        }
        /// <summary>
        /// 编辑
        /// </summary>
        private void EditEmpNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                string empnos = ZenrarenEditStaffNo.InputValue.Trim();
                // Matches the entry against number, name or job card and takes the first hit in
                // list order; typing 全部 selects the placeholder.
                emp_staff_info empty = m_salesmanList.FirstOrDefault(pp => pp.v_no == empnos || pp.v_name == empnos || pp.v_job_card == empnos);
                if (empty != null)
                {
                    ZenrarenEditStaffNo.Text = empty.v_no;
                    SelectStaffData = empty;
                    // On a match the selection is set, which rewrites the number box and moves
                    // focus to the save button. On a miss focus stays in the box.
                    Keyboard.Focus(zenrarenButtonSave);
                }
                else
                {
                    MessageBoxHelper.ShowMessage("服务编号不存在！", "提示");
                    Keyboard.Focus(ZenrarenEditStaffNo);
                }
                // Enter is marked handled whether or not a match was found.
                e.Handled = true;
            }
        }
        /// <summary>
        /// 失去焦点
        /// </summary>
        private void OnLost(object sender, RoutedEventArgs e)
        {
            // Only warns on an unknown entry; the current selection is not changed, and an empty
            // box is ignored.
            string empnos = ZenrarenEditStaffNo.InputValue.Trim();
            if (string.IsNullOrEmpty(empnos)) return;
            emp_staff_info empty = m_salesmanList.FirstOrDefault(pp => pp.v_no == empnos || pp.v_name == empnos || pp.v_job_card == empnos);
            if (empty == null)
            {
                MessageBoxHelper.ShowMessage("服务编号不存在！", "提示");
            }
        }
        /// <summary>
        /// 打开服务人员选择窗口
        /// </summary>
        private void OnEmpCommissionSelect(object sender, RoutedEventArgs e)
        {
            EmployeeCommissionCopy win = new EmployeeCommissionCopy();
            // The current text is passed in as the starting value, and a confirmed choice is
            // copied back.
            win.m_strName = ZenrarenTextBoxExSelectEmp.Text.Trim();
            win.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;

            win.IsTechnician = true; //技师

            win.Owner = this;
            win.ShowDialog();
            if (win.DialogResult != null && win.DialogResult.Value)
            {
                ZenrarenTextBoxExSelectEmp.Text = win.m_strName;
                // The chosen number is also held for radioButtonLZ unless the sort setting is
                // "TRUE". Holding it sends a later save with that button down through
                // DisposeOtherCard.
                if (m_StaffBindFirstSort != "TRUE")
                {
                    m_LuoDingCardNo = win.m_strName;
                }

            }
        }

        private void radioButtonLZ_Checked(object sender, RoutedEventArgs e)
        {
            // Skips work when either panel field is still null, which can happen if the event
            // fires while the XAML is still loading.
            if (wpEmpSex != null && wpSelectEmpNo != null)
            {
                // With a held number the number panel is shown and is editable only when the sort
                // setting is not "TRUE". Without one the layout matches the one OnLoad chooses
                // from that setting.
                if (!string.IsNullOrEmpty(m_LuoDingCardNo))
                {
                    wpEmpSex.Visibility = System.Windows.Visibility.Collapsed;
                    wpSelectEmpNo.Visibility = System.Windows.Visibility.Visible;
                    if (m_StaffBindFirstSort != "TRUE")
                    {
                        ZenrarenButtonExSelectEmp.IsEnabled = true;
                        ZenrarenTextBoxExSelectEmp.IsEnabled = true;
                    }
                    else
                    {
                        ZenrarenButtonExSelectEmp.IsEnabled = false;
                        ZenrarenTextBoxExSelectEmp.IsEnabled = false;
                    }
                }
                else
                {
                    if (m_StaffBindFirstSort == "TRUE")
                    {
                        wpEmpSex.Visibility = System.Windows.Visibility.Visible;


                        wpSelectEmpNo.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        wpEmpSex.Visibility = System.Windows.Visibility.Collapsed;


                        wpSelectEmpNo.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving radioButtonLZ always shows the number panel.
        /// </summary>
        private void radioButtonLZ_Unchecked(object sender, RoutedEventArgs e)
        {
            if (wpEmpSex != null && wpSelectEmpNo != null)
            {
                wpEmpSex.Visibility = System.Windows.Visibility.Collapsed;


                wpSelectEmpNo.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Shared by the DZ, JB, CALL, XZ and JZ buttons: shows the number panel and always enables
        /// entry.
        /// </summary>
        private void radioButtonDZ_Checked(object sender, RoutedEventArgs e)
        {
            if (wpEmpSex != null && wpSelectEmpNo != null)
            {
                wpEmpSex.Visibility = System.Windows.Visibility.Collapsed;


                wpSelectEmpNo.Visibility = System.Windows.Visibility.Visible;
                ZenrarenButtonExSelectEmp.IsEnabled = true;
                ZenrarenTextBoxExSelectEmp.IsEnabled = true;
            }
        }

        /// <summary>
        /// Shared by the same five buttons: brings back the gender panel.
        /// </summary>
        private void radioButtonDZ_Unchecked(object sender, RoutedEventArgs e)
        {
            if (wpEmpSex != null && wpSelectEmpNo != null)
            {
                wpEmpSex.Visibility = System.Windows.Visibility.Visible;


                wpSelectEmpNo.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Point startmm;
            Point mm;
            // StylusDevice is non-null only when the mouse event was raised from stylus or touch
            // input. If the stylus position differs from the mouse position relative to the
            // window, the event is marked handled and the press goes no further.
            if (e.StylusDevice != null)
            {
                startmm = e.StylusDevice.GetPosition(this);
                mm = e.GetPosition(this);
                if (startmm.X != mm.X || startmm.Y != mm.Y)
                {
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}

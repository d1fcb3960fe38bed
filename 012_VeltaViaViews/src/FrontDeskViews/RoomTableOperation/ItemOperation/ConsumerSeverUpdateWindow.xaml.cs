/*
 * Edits one consumption item of a bill. On load it copies the item's fields into the inputs, reads
 * the item's service definition to lock the royalty and price boxes, and loads the item's current
 * employee records through RestoreBills. Saving, by button or Enter, re-reads the item, validates
 * the three technician entries, copies the inputs back, applies any member discount, and runs the
 * hand-number and member-balance checks. It then adds or updates the item, writes the employee
 * records, logs the before and after employees, and notifies the caller through
 * editItemDataDalegate. The salesman choice lives in SelectStaffData, and m_PrestoreItem must be
 * set before the window loads because Loaded dereferences it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// ConsumerSeverUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumerSeverUpdateWindow : WindowBase
    {
        /// <summary>
        /// Called after a successful save with the saved item; isAdd is true when the item had pk
        /// &lt;= 0 before saving and was inserted rather than updated.
        /// </summary>
        public delegate void EditItemDataDalegate(bill_prestore_item m_PrestoreItem, bool isAdd);

        /// <summary>
        /// Null means no caller is notified; it is invoked after Close, so the receiver still gets
        /// the final item.
        /// </summary>
        public EditItemDataDalegate editItemDataDalegate = null;

        private emp_staff_info _SelectStaffData = new emp_staff_info();

        /// <summary>
        /// Setting a staff record writes its v_no into the staff-number box, and null clears both
        /// the number and name boxes; the name box is otherwise filled by the combo's
        /// SelectionChanged handler, which reads this property.
        /// </summary>
        public emp_staff_info SelectStaffData
        {
            get => _SelectStaffData;
            set
            {
                _SelectStaffData = value;
                if (_SelectStaffData != null)
                {
                    ZenrarenEditStaffNo.Text = _SelectStaffData.v_no;
                }
                else
                {
                    ZenrarenTextBoxExStaffName.Text = "";
                    ZenrarenEditStaffNo.Text = "";
                }

                OnPropertyChanged("SelectStaffData");
            }
        }

        public List<emp_staff_info> m_staffLists = new List<emp_staff_info>();           //服务员列表

        /// <summary>
        /// Starts with the shared placeholder (pk -1) followed by the salesman list; it is both the
        /// combo's source and the lookup list for typed entries, so typing the placeholder text
        /// resolves to pk -1, which the save treats as no salesman.
        /// </summary>
        public List<emp_staff_info> m_salesmanList = new List<emp_staff_info>();           //业务员列表

        public bill_prestore_item m_PrestoreItem = null;                             //操作消费信息

        public bool m_Refresh = false;                                               //是否刷新父框

        public mem_data m_CurrentMember = null;                                      //重新打开窗口 刷新当前窗口显示

        /// <summary>
        /// Employee records of the item as stored, reloaded by RestoreBills; used as the "before"
        /// state for updateStateEmployees and the change log.
        /// </summary>
        private List<emp_staff_info> m_PrestoreEmployee = new List<emp_staff_info>();

        /// <summary>
        /// Filled by BallManager.AcceptTask from the three technician boxes during save; the
        /// "after" state of the employee change.
        /// </summary>
        private List<emp_staff_info> m_ItemEmployee = new List<emp_staff_info>();             //录入项目员工信息

        public bool m_IsAdd = false;

        public bool bMultipleSelected = false;                                       //是否多选

        /// <summary>
        /// Default royalty from the service definition (f_txy_tc_money), pre-filled when a real
        /// salesman is picked while the royalty box is 0.
        /// </summary>
        public decimal m_tcMoney = 0;//提成规则金额默认值

        /// <summary>
        /// Holds the item's i_item_emp_serve as it was on load, so the employee update on save
        /// receives the prior value even though the item's own flag is reset.
        /// </summary>
        public int m_i_item_emp_serve = 0;//记录保存状态的项目的是否服务员 点钟等信息


        /// <summary>    
        /// ConsumerSeverUpdateWindow
        /// </summary>   
        public ConsumerSeverUpdateWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs first so the salesman combo has its ItemsSource before its Text is set from the
            // item below.
            SetComboBox();

            // With several items selected, the three technician boxes are locked, so the save
            // keeps their stored values through AcceptTask.
            if (bMultipleSelected)
            {
                ZenrarenTextBoxExNOAppointGuest.IsEnabled = false;
                ZenrarenTextBoxExAppointGuest.IsEnabled = false;
                ZenrarenTextBoxExOverTime.IsEnabled = false;
            }

            ZenrarenTextBoxExHndworkNo.Text = m_PrestoreItem.v_hand_no;

            ZenrarenTextBoxExName.Text = m_PrestoreItem.v_item_name;

            ZenrarenDecmalTextBoxExAmount.Text = m_PrestoreItem.f_amount.ToString();

            ZenrarenTextBoxExPrice.Text = m_PrestoreItem.f_modify_price.Value.ToString("0.##");
            // A positive member price overrides the modified price in the box, e.g. modified 100
            // and member 80 shows "80"; "0.##" drops trailing zeros, so 80.50 shows "80.5".
            if (m_PrestoreItem.f_member_price > 0)
            {
                ZenrarenTextBoxExPrice.Text = m_PrestoreItem.f_member_price.Value.ToString("0.##");
            }

            ZenrarenComboBoxStaffNo.Text = m_PrestoreItem.v_salesman_no;

            ZenrarenTextBoxExStaffName.Text = m_PrestoreItem.v_salesman_name;

            ZenrarenTextBoxRoyaltyMoney.Text = m_PrestoreItem.f_salesman_money.Value.ToString("0.##");

            if (!string.IsNullOrEmpty(m_PrestoreItem.v_no_specify_guest_no))
            {
                ZenrarenTextBoxExNOAppointGuest.Text = m_PrestoreItem.v_no_specify_guest_no;
            }

            if (!string.IsNullOrEmpty(m_PrestoreItem.v_specify_guest_no))
            {
                ZenrarenTextBoxExAppointGuest.Text = m_PrestoreItem.v_specify_guest_no;
            }

            if (!string.IsNullOrEmpty(m_PrestoreItem.v_overtime_no))
            {
                ZenrarenTextBoxExOverTime.Text = m_PrestoreItem.v_overtime_no;
            }
            //记录上次的服务员标识  用于编辑时 选择不同 方式保存时用
            m_i_item_emp_serve = m_PrestoreItem.i_item_emp_serve.Value;

            // For a stored item (pk > 0), the RestoreBills call that follows replaces
            // m_PrestoreItem with a fresh read, so this reset only lasts on an unsaved item; the
            // prior value survives in m_i_item_emp_serve.
            m_PrestoreItem.i_item_emp_serve = 0;
            ZenrarenTextBoxExMark.Text = m_PrestoreItem.v_mark;

            RestoreBills();

            //获取项目信息
            base_server_item_info serverItem = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(m_PrestoreItem.i_item_pk.Value);
            // Without a service definition, m_tcMoney stays 0 and both the royalty and price boxes
            // stay editable.
            if (serverItem != null)
            {
                m_tcMoney = serverItem.f_txy_tc_money.Value;
                //不可修改此值
                if (serverItem.i_txy_tc_modify == 0)
                {
                    ZenrarenTextBoxRoyaltyMoney.IsEnabled = false;
                }

                //不可修改价格
                if (serverItem.i_edit_price_sale == 0)
                {
                    ZenrarenTextBoxExPrice.IsEnabled = false;
                }
            }

            // An item carrying a trade number has its amount and price locked whatever the service
            // definition allows.
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_trade_no))
            {
                ZenrarenDecmalTextBoxExAmount.IsEnabled = false;
                ZenrarenTextBoxExPrice.IsEnabled = false;
            }

            // Each label text comes from the language table, with the Chinese text as fallback
            // when the key is missing.
            lbOrtherName.Content = "* " + LanauageManager.GetStringByKey("LaUnsettledAccBillWin_Discount", "折扣") + "/" + LanauageManager.GetStringByKey("LaUnsettledAccBillWin_Price", "金额");
            lbFeiZhiDing.Content = LanauageManager.GetStringByKey("LaUnsettledAccBillWin_Price", "金额") + ":";
            lbZhiDing.Content = LanauageManager.GetStringByKey("LaUnsettledAccBillWin_Discount", "折扣") + ":";
        }

        private void SetComboBox()
        {
            emp_staff_info HomeinfoSalesman = new emp_staff_info();

            // The same placeholder instance goes into both lists; pk -1 marks it as no real
            // employee.
            HomeinfoSalesman.pk = -1;

            HomeinfoSalesman.v_no = "请选择";

            HomeinfoSalesman.v_name = "请选择";

            m_staffLists.Add(HomeinfoSalesman);

            List<emp_staff_info> staffLists = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);

            m_staffLists.AddRange(staffLists);

            m_salesmanList.Add(HomeinfoSalesman);

            m_salesmanList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
            ZenrarenComboBoxStaffNo.ItemsSource = m_salesmanList;
        }

        private void XiuGaibtn_Click(object sender, RoutedEventArgs e)
        {
            // Re-reads the stored item and its employees, so the inputs are applied onto current
            // data rather than the copy loaded when the window opened.
            RestoreBills();


            string v_no_specify_guest_no = ZenrarenTextBoxExNOAppointGuest.InputValue.Trim();

            string v_specify_guest_no = ZenrarenTextBoxExAppointGuest.InputValue.Trim();

            string v_overtime_no = ZenrarenTextBoxExOverTime.InputValue.Trim();



            // The three other employee categories are passed empty, so only the unassigned,
            // assigned and overtime boxes feed AcceptTask.
            string v_arranging_classes_no = "";

            string v_serve_type_no = "";

            string v_other_no = "";



            bool m_IsRequire = VeltaVia.Modules.SubjectManager.BallManager.AcceptTask(m_PrestoreItem, v_no_specify_guest_no, v_specify_guest_no, v_overtime_no, v_arranging_classes_no, v_serve_type_no, v_other_no, out m_ItemEmployee);

            // A false result stops the save before any field of the item is changed or written.
            if (!m_IsRequire)
            {
                return;
            }

            //基本信息
            m_PrestoreItem.v_hand_no = ZenrarenTextBoxExHndworkNo.Text.Trim();                                     //手牌号

            m_PrestoreItem.f_amount = Convert.ToDecimal(ZenrarenDecmalTextBoxExAmount.InputValue);    //消费数量

            // The displayed price, which may have been the member price, becomes the modified
            // price, and the member price is cleared, so from here on the total uses only
            // f_modify_price.
            m_PrestoreItem.f_modify_price = Convert.ToDecimal(ZenrarenTextBoxExPrice.InputValue);
            m_PrestoreItem.f_member_price = 0;
            // Total = amount × price, e.g. 2 × 88 = 176; the member discount step below may change
            // the item further.
            m_PrestoreItem.f_total_money = m_PrestoreItem.f_amount * m_PrestoreItem.f_modify_price;
            // The placeholder's pk -1 fails this test, so choosing it clears all salesman fields
            // and the royalty.
            if (SelectStaffData != null && SelectStaffData.pk > 0)
            {
                m_PrestoreItem.i_salesman_pk = SelectStaffData.pk;                             //业务员ID

                m_PrestoreItem.v_salesman_no = SelectStaffData.v_no;                             //业务员编号

                m_PrestoreItem.v_salesman_name = SelectStaffData.v_name;                           //业务员姓名

                m_PrestoreItem.f_salesman_money = ZenrarenTextBoxRoyaltyMoney.InputValue;                    //业务员提成
            }
            else
            {
                m_PrestoreItem.i_salesman_pk = 0; //业务员ID

                m_PrestoreItem.v_salesman_no = null; //业务员编号

                m_PrestoreItem.v_salesman_name = null; //业务员姓名

                m_PrestoreItem.f_salesman_money = 0; //业务员提成
            }

            m_PrestoreItem.v_mark = ZenrarenTextBoxExMark.Text;                                                   //备注

            m_PrestoreItem.f_item_integral = 0;                            //业务积分

            //重置折扣
            m_PrestoreItem.i_discount = 100;
            //判断是否支持会员购买

            if (m_CurrentMember != null)
            {
                // The discount was reset to 100 just above so an earlier discount does not carry
                // over; SetMemberDiscount returns the item that replaces the reference.
                m_PrestoreItem = DiscountManager.Instance.SetMemberDiscount(m_CurrentMember, m_PrestoreItem);
            }

            // Asks for confirmation when the item has no waiter status; declining leaves nothing
            // written.
            if (string.IsNullOrEmpty(m_PrestoreItem.v_waiter_status))
            {
                if (!MessageBoxHelper.ShowYseOrNoMessageBox("未设置此状态下的项目的状态信息，确定保存？", "提示"))
                {
                    return;
                }
            }

            string str = "";
            // A failure shows the message in str; on success a warning in str is shown, and the
            // flow goes on to the member balance check.
            if (!HandInfoManager.Instance.judgeHnadConsumption(m_PrestoreItem, out str))
            {
                MessageBoxHelper.ShowOkMessageBox(str, "提示");
                return;
            }
            else
            {
                if (!string.IsNullOrEmpty(str))
                    MessageBoxHelper.ShowOkMessageBox(str, "提示");
                // Runs after the hand check, with m_CurrentMember possibly null; a false result
                // aborts before any write.
                bool result = MemberManager.JudgeMemberMoney(m_CurrentMember, m_PrestoreItem);               //会员余额不足是否可以购买

                if (!result)
                {
                    return;
                }
                bool Isoperatesuccess = false;

                bool Isadd = false;

                // A new item is inserted and then re-read by v_dishes_key so m_PrestoreItem
                // carries its stored pk for the employee step and the callback.
                if (m_PrestoreItem.pk <= 0)
                {
                    Isoperatesuccess = BillsManager.Instance.AddPrestoreItem(m_PrestoreItem);

                    m_PrestoreItem = BillsManager.Instance.GetPrestoreItemModel(m_PrestoreItem.v_dishes_key);

                    Isadd = true;
                }
                else
                {
                    Isoperatesuccess = BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);

                    Isadd = false;
                }

                // When the add or update fails, nothing further happens and the window stays open.
                if (Isoperatesuccess)
                {
                    //保存员工记录信息

                    ItemsComManager.updateStateEmployees(m_PrestoreEmployee, m_PrestoreItem, m_ItemEmployee, m_i_item_emp_serve);



                    // Written again after the employee records, so whatever the employee step left
                    // on m_PrestoreItem is stored too.
                    BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);


                    // Builds a before/after list of employee numbers, e.g. before [001] and after
                    // none gives "修改项目：员工<001> 【更改为】员工<无> ".
                    string strLog = "修改项目：";

                    if (m_PrestoreEmployee == null || m_PrestoreEmployee.Count == 0)
                    {
                        strLog += "员工<无> ";
                    }
                    else if (m_PrestoreEmployee != null && m_PrestoreEmployee.Count > 0)
                    {
                        foreach (var emp in m_PrestoreEmployee)
                        {
                            strLog = strLog + "员工<" + emp.v_no + "> ";
                        }
                    }

                    strLog += "【更改为】";

                    if (m_ItemEmployee == null || m_ItemEmployee.Count == 0)
                    {
                        strLog += "员工<无> ";
                    }
                    else if (m_ItemEmployee != null && m_ItemEmployee.Count > 0)
                    {
                        foreach (var emp in m_ItemEmployee)
                        {
                            strLog = strLog + "员工<" + emp.v_no + "> ";
                        }
                    }
                    SystemLogger.InsertLoggerToSystem("", strLog, 0);

                    // Tells the opener the bill changed; it is set before Close so it is visible
                    // once the dialog returns.
                    m_Refresh = true;

                    Close();

                    if (editItemDataDalegate != null)
                    {
                        editItemDataDalegate(m_PrestoreItem, Isadd);
                    }

                    // A second log entry records the current user, the bill number, the item name,
                    // the amount and the unit price.
                    string ContentLogger = string.Format("{0}在{1}修改【{2}】的【{3}】【数量】【{4}】【单价】【{5}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_PrestoreItem.v_bills_no,
                        m_PrestoreItem.v_item_name, m_PrestoreItem.f_amount, m_PrestoreItem.f_modify_price);

                    SystemLogger.InsertLoggerToSystem("", ContentLogger, 0);
                }
            }
        }

        /// <summary>    
        /// 刷新账单信息   
        /// </summary>   
        private void RestoreBills()
        {
            // Only a stored item can be re-read by pk; a new item keeps its in-memory object, and
            // the employee list is derived from whichever object remains.
            if (m_PrestoreItem.pk > 0)
            {
                m_PrestoreItem = BillsManager.Instance.GetPrestoreItemModel(m_PrestoreItem.pk);
            }

            m_PrestoreEmployee = ItemsComManager.tuiPrestoreEmployee(m_PrestoreItem);
        }

        /// <summary>    
        /// 监控员工服务ID选择事件变化 服务员工姓名同时变化    
        /// </summary>   
        private void ZenrarenComboBoxStaffNo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Nothing is selected, so the name box is cleared and the royalty is left as is.
            if (SelectStaffData == null)
            {
                ZenrarenTextBoxExStaffName.Text = "";
                return;
            }

            ZenrarenTextBoxExStaffName.Text = SelectStaffData.v_name;

            // The default royalty fills the box only when it reads 0, so a royalty already typed
            // or loaded is kept, e.g. box 0 and m_tcMoney 15 gives "15".
            if (SelectStaffData.pk > 0 && ZenrarenTextBoxRoyaltyMoney.InputValue == 0)
            {
                ZenrarenTextBoxRoyaltyMoney.Text = m_tcMoney.ToString();
            }
        }

        /// <summary>    
        /// 回车键保存    
        /// </summary>   
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter anywhere saves, but the staff-number box marks its own Enter as handled, so a
            // key press there resolves the salesman instead of also saving.
            if (e.Key == Key.Return)
            {
                XiuGaibtn_Click(null, null);
                return;
            }
        }

        /// <summary>    
        /// 非指定多选 弹出选择框    
        /// </summary>   
        private void ZenrarenButtonExSelectNOAppointGuest_Click(object sender, RoutedEventArgs e)
        {
            // The selector starts from the box's current text and writes its result back only when
            // closed with OK; a cancel keeps the old text.
            EmployeeCommissionCopy m_comWin = new EmployeeCommissionCopy();
            m_comWin.m_strName = ZenrarenTextBoxExNOAppointGuest.Text.Trim();
            m_comWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            m_comWin.m_PrestoreItem = m_PrestoreItem;
            m_comWin.IsTechnician = true; //技师多选
            m_comWin.Owner = this;
            m_comWin.ShowDialog();

            if (m_comWin.DialogResult.GetValueOrDefault())
            {
                ZenrarenTextBoxExNOAppointGuest.Text = m_comWin.m_strName;
            }
        }

        /// <summary>    
        /// 下钟选择    
        /// </summary>   
        private void ZenrarenButtonExSelectAppointGuest_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the unassigned selector, feeding the assigned box.
            EmployeeCommissionCopy m_comWin = new EmployeeCommissionCopy();
            m_comWin.m_strName = ZenrarenTextBoxExAppointGuest.Text.Trim();
            m_comWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            m_comWin.m_PrestoreItem = m_PrestoreItem;
            m_comWin.IsTechnician = true; //技师多选
            m_comWin.Owner = this;
            m_comWin.ShowDialog();

            if (m_comWin.DialogResult.GetValueOrDefault())
            {
                ZenrarenTextBoxExAppointGuest.Text = m_comWin.m_strName;
            }
        }

        /// <summary>    
        /// 加钟选择    
        /// </summary>   
        private void ZenrarenButtonExSelectOverTime_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern again, feeding the overtime box.
            EmployeeCommissionCopy m_comWin = new EmployeeCommissionCopy();
            m_comWin.m_strName = ZenrarenTextBoxExOverTime.Text.Trim();
            m_comWin.m_comParameter = EmployeeCommissionCopy.comParameter.EmpSelect;
            m_comWin.m_PrestoreItem = m_PrestoreItem;
            m_comWin.IsTechnician = true; //技师多选
            m_comWin.Owner = this;
            m_comWin.ShowDialog();

            if (m_comWin.DialogResult.GetValueOrDefault())
            {
                ZenrarenTextBoxExOverTime.Text = m_comWin.m_strName;
            }
        }

        /// <summary>    
        /// 业务员编号回车 只能输入编号 人名不验证    
        /// </summary>   
        private void ZenrarenEditStaffNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string inputValue = ZenrarenEditStaffNo.InputValue.Trim();
                // An empty entry clears the salesman, keeps focus in the box, and consumes the
                // key.
                if (string.IsNullOrEmpty(inputValue))
                {
                    ZenrarenTextBoxExStaffName.Text = "";
                    ZenrarenEditStaffNo.Text = null;
                    SelectStaffData = null;
                    e.Handled = true;
                    Keyboard.Focus(ZenrarenEditStaffNo);
                    return;
                }

                //遍历完整符合结果
                var JsEmployee = m_salesmanList.FirstOrDefault(emp => emp.v_no == inputValue || emp.v_name == inputValue || emp.v_job_card == inputValue);
                if (JsEmployee != null)
                {
                    ZenrarenTextBoxExStaffName.Text = "";
                    ZenrarenEditStaffNo.Text = JsEmployee.v_no;
                    SelectStaffData = JsEmployee;
                    // After a match, focus moves to the save button, so the next Enter saves.
                    Keyboard.Focus(zenrarenButtonSave);
                }
                else
                {
                    MessageBoxHelper.ShowOkMessageBox("没有找到该业务员或已经被锁定", "提示");
                    Keyboard.Focus(ZenrarenEditStaffNo);
                }
                // Consumed in both cases, so the window-level Enter handler does not save on the
                // same key press.
                e.Handled = true;
            }
        }

        //输入框失去焦点       
        /// <summary>    
        /// 验证录入的业务员信息    
        /// </summary>   
        private void ZenrarenEditStaffNo_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box empty clears the selection; a text with no match only shows a
            // warning and leaves the previous SelectStaffData in place, so the save still uses the
            // earlier salesman.
            string inputValue = ZenrarenEditStaffNo.InputValue.Trim();
            if (string.IsNullOrEmpty(inputValue))
            {
                ZenrarenEditStaffNo.Text = null;
                SelectStaffData = null;
                return;
            }
            //遍历完整符合结果
            var JsEmployee = m_salesmanList.FirstOrDefault(emp => emp.v_no == inputValue || emp.v_name == inputValue || emp.v_job_card == inputValue);
            if (JsEmployee == null)
            {
                MessageBoxHelper.ShowOkMessageBox("没有找到该业务员或已经被锁定", "提示");
            }
        }

        /// <summary>
        /// For stylus input, the event is stopped only when the stylus position differs from the
        /// mouse position; an identical position lets it pass on as a mouse press.
        /// </summary>
        private void MoveBorder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //如果是Pen Device,继续将Touch事件转换为鼠标事件,注意这里为true：继续传递下去
            if (e.StylusDevice != null)
            {
                Point pStart = e.StylusDevice.GetPosition(this);
                Point pEnd = e.GetPosition(this);
                if (pStart.X != pEnd.X || pStart.Y != pEnd.Y)
                {
                    e.Handled = true;
                }
            }
        }
    }
}

/*
 * Edits one prestored bill item for a service in a WPF dialog. The caller sets m_PrestoreItem, and
 * optionally m_CurrentMember, before the window loads. Loaded copies the item into the inputs,
 * highlights one of six clock-type tiles and fills the staff lists. CompleteSelectClicked writes
 * the inputs back and saves. Two staff choices stay separate: m_selectJISHI, a public field the
 * code here never assigns, is passed to BallManager.AcceptTask under the chosen ClockType, while
 * SelectModel, picked from the popup list, becomes the item's salesman. A save adds the item when
 * its pk is zero or less and updates it otherwise, then updates employee states, closes the window
 * and calls editItemDataDalegate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ResourceManager;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.DiscountManager;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// HallAloneSeverUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HallAloneSeverUpdateWindow : WindowBase
    {
        /// <summary>
        /// Callback signature for a completed save; isAdd is true when the item was inserted rather
        /// than updated.
        /// </summary>
        public delegate void EditItemDataDalegate(bill_prestore_item m_PrestoreItem, bool isAdd);
        /// <summary>
        /// Invoked only after a successful save, once the window has closed, with the item as it
        /// stands after the add or update.
        /// </summary>
        public EditItemDataDalegate editItemDataDalegate;

        /// <summary>
        /// Backs the salesman picked by number in the combo box or staff-number box; the initial
        /// empty instance keeps the selection-changed handler from seeing null before a choice is
        /// made.
        /// </summary>
        private emp_staff_info selectStaffData=new emp_staff_info();

        public emp_staff_info SelectStaffData
        {
            get { return selectStaffData; }
            set
            {
                selectStaffData = value;
                // Keeps the staff-number box in step with every assignment, including the one made
                // by the Enter-key lookup.
                this.TzxEditStaffNo.Text = selectStaffData.v_no;
                base.OnPropertyChanged("SelectStaffData");
            }
        }

        /// <summary>
        /// Rows for the popup staff list; each wraps one employee with the colours used to show
        /// which row is selected.
        /// </summary>
        private ObservableCollection<DataGridStaffModel> dataGridStaffModelList = new ObservableCollection<DataGridStaffModel>();

        public ObservableCollection<DataGridStaffModel> DataGridStaffModelList
        {
            get { return dataGridStaffModelList; }
            set
            {
                dataGridStaffModelList = value;
                base.OnPropertyChanged("DataGridStaffModelList");
            }
        }

        /// <summary>
        /// The salesman row that CompleteSelectClicked copies onto the item; it starts as a fresh
        /// model, so the item keeps a salesman only if a row with a StaffModel gets selected.
        /// </summary>
        private DataGridStaffModel selectModel = new DataGridStaffModel();
        public DataGridStaffModel SelectModel
        {
            get { return selectModel; }
            set
            {
                selectModel = value;
                base.OnPropertyChanged("SelectModel");
            }
        }

        //定义一个员工列表
        public List<emp_staff_info> m_staffLists = new List<emp_staff_info>();
        /// <summary>
        /// Salesman candidates for the combo box and for lookups by number, name or job card; the
        /// first entry is the placeholder added in LoadStaffList.
        /// </summary>
        public List<emp_staff_info> m_salesmanList = new List<emp_staff_info>();
        /// <summary>
        /// Must be set before the window loads, because Loaded reads it without a null check.
        /// </summary>
        public bill_prestore_item m_PrestoreItem=null;
        /// <summary>
        /// Set to true only after a successful save, so the caller can tell whether to reload.
        /// </summary>
        public bool m_Refresh = false;
        /// <summary>
        /// When null, no member discount is applied; it is also passed to the member balance check
        /// before saving.
        /// </summary>
        public mem_data m_CurrentMember = null;

        /// <summary>
        /// Staff assigned to the item when the window opened, captured by ToGetStaffs and later
        /// passed to the state update.
        /// </summary>
        private List<emp_staff_info> kqlist = new List<emp_staff_info>();

        /// <summary>
        /// Filled by AcceptTask as an out parameter, then passed with the original assignments to
        /// the state update.
        /// </summary>
        private List<emp_staff_info> GetEmpKqlist = new List<emp_staff_info>();
        /// <summary>
        /// false 为修改 true 为添加
        /// </summary>
        public bool m_IsAdd = false;
        //是否为多选状态
        public bool bMultipleSelected = false;
        //提成金额
        public decimal m_tcMoney = 0.00M;

        /// <summary>
        /// Default royalty amount, taken from the service item's setup during Loaded and placed in
        /// the royalty box when a real salesman is chosen while the box is still 0.
        /// </summary>
        public bool isSelectStaff = false;
        /// <summary>
        /// Required for saving; CompleteSelectClicked stops with a message when it is null.
        /// </summary>
        public emp_staff_info m_selectJISHI = null;
        /// <summary>
        /// The item's original serve count, saved before Loaded zeroes it on the item, so the state
        /// update still receives the original value.
        /// </summary>
        public int m_i_item_emp_serve = 0;
        /// <summary>
        /// Index 0 to 5 of the highlighted tile. It decides which of the six AcceptTask string
        /// arguments receives the selected number, in the order the arguments are passed.
        /// </summary>
        private int ClockType = 0;

        public HallAloneSeverUpdateWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 界面的Loaded事件
        /// </summary>
        private void HallAloneSeverProj_Loaded(object e, RoutedEventArgs i)
        {
            //加载当前餐台的所有员工信息

            this.LoadStaffList();
            // f_modify_price and f_salesman_money are read through .Value, so both must hold
            // values for the window to load.
            this.TzxTextBoxExHndworkNo.Text = m_PrestoreItem.v_hand_no;
            this.TzxTextBoxExName.Text = m_PrestoreItem.v_item_name;
            this.TzxDecmalTextBoxExAmount.Text = m_PrestoreItem.f_amount.ToString();
            this.TzxTextBoxExPrice.Text = m_PrestoreItem.f_modify_price.Value.ToString("f2");

            // A positive member price replaces the modified price in the price box, so the user
            // edits the price actually charged.
            if (m_PrestoreItem.f_member_price != null && m_PrestoreItem.f_member_price > 0)
            {
                this.TzxTextBoxExPrice.Text = m_PrestoreItem.f_member_price.Value.ToString("f2");
            }

            // Setting the combo text rather than SelectedItem shows the stored salesman number
            // even if it is not in the list.
            this.TzxComboBoxStaffNo.Text = m_PrestoreItem.v_salesman_no;
            this.TzxTextBoxExStaffName.Text = m_PrestoreItem.v_salesman_name;
            this.TzxTextBoxRoyaltyMoney.Text = m_PrestoreItem.f_salesman_money.Value.ToString("f2");

            //判断是否指定待客 到钟 让钟 下钟 抓钟 
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_no_specify_guest_no))
            {
                // The first non-empty clock-number field, in this order, decides the tile; with
                // none set, the else branch falls back to type 0. The border and label fields
                // record the highlighted tile so the first click on another tile can reset it.
                ClockType = 0;
                this.borderLZ.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.borderLZ.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.labellz.Foreground = new SolidColorBrush(Colors.White);
                border = borderLZ;
                label = labellz;
            }
            else if (!string.IsNullOrEmpty(m_PrestoreItem.v_specify_guest_no))
            {
                ClockType = 1;
                this.borderdz.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.borderdz.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.labeldz.Foreground = new SolidColorBrush(Colors.White);
                border = borderdz;
                label = labeldz;
            }
            else if (!string.IsNullOrEmpty(m_PrestoreItem.v_overtime_no))
            {
                ClockType = 2;
                this.borderjb.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.borderjb.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.labeljb.Foreground = new SolidColorBrush(Colors.White);
                border = borderjb;
                label = labeljb;
            }
            else if (!string.IsNullOrEmpty(m_PrestoreItem.v_call_clock_no))
            {
                ClockType = 3;
                this.bordercall.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.bordercall.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.labelCall.Foreground = new SolidColorBrush(Colors.White);
                border = bordercall;
                label = labelCall;
            }
            else if (!string.IsNullOrEmpty(m_PrestoreItem.v_select_clock_no))
            {
                ClockType = 4;
                this.borderxz.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.borderxz.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.labelxz.Foreground = new SolidColorBrush(Colors.White);
                border = borderxz;
                label = labelxz;
            }
            else if (!string.IsNullOrEmpty(m_PrestoreItem.v_addbell_clock_no))
            {
                ClockType = 5;
                this.borderjz.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.borderjz.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.labeljz.Foreground = new SolidColorBrush(Colors.White);
                border = borderjz;
                label = labeljz;
            }
            else
            {
                ClockType = 0;
                this.borderLZ.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.borderLZ.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
                this.labellz.Foreground = new SolidColorBrush(Colors.White);
                border = borderLZ;
                label = labellz;
            }
            // The state update needs the serve count even though the item's own count is cleared
            // here. ToGetStaffs runs afterwards, so it sees the item with i_item_emp_serve at 0.
            this.TzxTextBoxExMark.Text = m_PrestoreItem.v_mark;

            //清除生成物品时设定的上钟人数
            m_i_item_emp_serve = (int)m_PrestoreItem.i_item_emp_serve;
            m_PrestoreItem.i_item_emp_serve = 0;

            ToGetStaffs();

            // The service item's setup decides whether royalty and price may be edited; if no
            // setup is found, both boxes stay enabled and m_tcMoney stays 0.
            base_server_item_info itemFine = GoodsManagement.Instance.GetServiceItemModel((int)m_PrestoreItem.i_item_pk);
            if (itemFine != null)
            {
                m_tcMoney = itemFine.f_txy_tc_money.Value;
                if (itemFine.i_txy_tc_modify == 0)
                {
                    TzxTextBoxRoyaltyMoney.IsEnabled = false;
                }
                if (itemFine.i_edit_price_sale == 0)
                {
                    TzxTextBoxExPrice.IsEnabled = false;
                }
            }
            // An item with a trade number keeps its amount and price locked, whatever the service
            // item setup allows.
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_trade_no))
            {
                TzxDecmalTextBoxExAmount.IsEnabled = false;
                TzxTextBoxExPrice.IsEnabled = false;
            }
            // Fills the label with the language manager's strings for the cn and en keys.
            this.lbOrtherName.Content = "中文: " + LanauageManager.GetStringByKey("cn，类型", "cn") + "   英文: " + LanauageManager.GetStringByKey("en类型", "en");
        }

        /// <summary>
        /// Builds the combo list and the popup rows. Call it only after m_PrestoreItem is set,
        /// because the pre-selection compares against its salesman pk.
        /// </summary>
        private void LoadStaffList()
        {
            // A placeholder entry with pk -1 and number "00". The same instance heads both lists,
            // and because its pk is negative, picking it never fills in the default royalty.
            emp_staff_info iString = new emp_staff_info();
            iString.pk = -1;
            iString.v_no = "00";
            m_staffLists.Add(iString);
            //加载所有员工
            List<emp_staff_info> emplists = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            m_staffLists.AddRange(emplists);
            m_salesmanList.Add(iString);
            m_salesmanList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
            this.TzxComboBoxStaffNo.ItemsSource = m_salesmanList;

            //datagrid 的人员信息
            List<emp_staff_info> employeeInfoModelLists1 = EmployeeManager.Instance.GetYXEmployeeInfoModelLists();
            DataGridStaffModel s1 = null;
            foreach (emp_staff_info e in employeeInfoModelLists1)
            {
                s1 = new DataGridStaffModel();
                s1.StaffModel = e;
                s1.BackgroundColor = "#FFFFFFFF";
                s1.BorderColor = "#AEAF43";
                // Only a positive stored salesman pk pre-selects a row. It becomes both
                // SelectModel and preModel, so the first selection in the popup clears its
                // highlight.
                if (m_PrestoreItem.i_salesman_pk != null && m_PrestoreItem.i_salesman_pk > 0 && m_PrestoreItem.i_salesman_pk == e.pk)
                {
                    s1.BackgroundColor = "#FFEBEB13";
                    s1.BorderColor = "#db2d2f";
                    SelectModel = s1;
                    preModel = s1;
                }
                DataGridStaffModelList.Add(s1);
            }
        }

        /// <summary>
        /// The row highlighted last, kept so the selection handler can restore its colours before
        /// highlighting the new row.
        /// </summary>
        DataGridStaffModel preModel = null;

        /// <summary>
        /// 完成服务员选择
        /// </summary>
        private void CompleteSelectClicked(object e, RoutedEventArgs i)
        {
            string JuliString = "";
            string WdsString = "";
            string KqslyString = "";
            string tcclyString = "";
            string qdklyString = "";
            string ddlyString = "";
            // Nothing on the item is changed before this check or before AcceptTask succeeds, so
            // cancelling at either point leaves the item as loaded.
            if (this.m_selectJISHI == null)
            {
                MessageBoxHelper.ShowPsDialog("选择员工号有误", "系统提示");
                return;
            }

            // Exactly one of the six strings gets the number; for example, with ClockType 3 only
            // tcclyString holds it and the other five stay empty.
            string currno = m_selectJISHI.v_no;
            if (ClockType == 0)
            {
                JuliString = currno;
            }
            else if (ClockType == 1)
            {
                WdsString = currno;
            }
            else if (ClockType == 2)
            {
                KqslyString = currno;
            }
            else if (ClockType == 3)
            {
                tcclyString = currno;
            }
            else if (ClockType == 4)
            {
                qdklyString = currno;
            }
            else if (ClockType == 5)
            {
                ddlyString = currno;
            }
            // AcceptTask gets the final say before any edits; a false result ends the save with no
            // change.
            bool isContinueExeq = VeltaVia.Modules.SubjectManager.BallManager.AcceptTask(m_PrestoreItem, JuliString, WdsString, KqslyString, tcclyString, qdklyString, ddlyString, out GetEmpKqlist);
            if (!isContinueExeq) return;
            m_PrestoreItem.v_hand_no = this.TzxTextBoxExHndworkNo.Text.Trim();
            // The total is amount times price; for example, amount 2 at price 38.00 gives 76.00.
            // The member price is reset to 0 because the entered price, which Loaded may have
            // filled from the member price, is now stored as the modified price.
            m_PrestoreItem.f_amount = Convert.ToDecimal(this.TzxDecmalTextBoxExAmount.InputValue);
            m_PrestoreItem.f_modify_price = Convert.ToDecimal(this.TzxTextBoxExPrice.InputValue);
            m_PrestoreItem.f_member_price = 0.00M;
            m_PrestoreItem.f_total_money = m_PrestoreItem.f_amount * m_PrestoreItem.f_modify_price;

            // The salesman comes from SelectModel, not from SelectStaffData, so a number entered
            // in the staff box alone does not change the saved salesman.
            if (this.SelectModel != null && this.SelectModel.StaffModel != null)
            {
                m_PrestoreItem.i_salesman_pk = SelectModel.StaffModel.pk;
                m_PrestoreItem.v_salesman_no = SelectModel.StaffModel.v_no;
                m_PrestoreItem.v_salesman_name = SelectModel.StaffModel.v_name;
                m_PrestoreItem.f_salesman_money = (decimal)this.TzxTextBoxRoyaltyMoney.InputValue;
            }
            else
            {
                m_PrestoreItem.i_salesman_pk = 0;
                m_PrestoreItem.v_salesman_no = null;
                m_PrestoreItem.v_salesman_name = null;
                m_PrestoreItem.f_salesman_money = 0.00M;
            }
            m_PrestoreItem.v_mark = this.TzxTextBoxExMark.Text;

            //计算折扣账单
            m_PrestoreItem.f_item_integral = 0.00M;
            m_PrestoreItem.i_discount = 100;
            if (m_CurrentMember != null)
            { 
                m_PrestoreItem=DiscountManager.Instance.SetMemberDiscount(m_CurrentMember,m_PrestoreItem);
            }
            //判断该物品是否需要传菜
            if (string.IsNullOrEmpty(m_PrestoreItem.v_waiter_status))
            {
                if (!MessageBoxHelper.ConfirmPsDialog("该商品不是服务员下单,是否继续", "系统提示")) return;
            }
            //判断物品是多少手，是否满足消费数量
            string names = "";
            //获取手牌类型
            if (!HandInfoManager.Instance.judgeHnadConsumption(m_PrestoreItem, out names))
            {
                MessageBoxHelper.ShowPsDialog(names, "系统提示");
            }
            else
            {
                if (!string.IsNullOrEmpty(names))
                    MessageBoxHelper.ShowPsDialog(names, "系统提示");
                //多工种会员卡金额消费判断
                if (!MemberManager.JudgeMemberMoney(this.m_CurrentMember, m_PrestoreItem))
                {
                    return;
                }
                var result = false;
                bool isAdd = false;
                // For a new item, the stored row is reloaded by its dishes key after the add, so
                // the item passed on carries the values the bills manager holds.
                if (m_PrestoreItem.pk <= 0)//tzx_bill_prestore_item.pk为主键
                {
                    result = BillsManager.Instance.AddPrestoreItem(m_PrestoreItem);
                    m_PrestoreItem = BillsManager.Instance.GetPrestoreItemModel(m_PrestoreItem.v_dishes_key);
                    isAdd = true;

                }
                else
                {
                    result = BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);
                    isAdd = false;
                }

                if (result)
                {
                    //修改状态为工作状态
                    UpdateStateToBill();
                    // Employee states are updated before the window closes. The callback then runs
                    // after Close, and the log entry is written last.
                    m_Refresh = true;
                    this.Close();//关闭窗体 

                    if (editItemDataDalegate != null)
                    {
                        editItemDataDalegate(m_PrestoreItem, isAdd);
                    }

                    string strcontent = string.Format("操作员{0}({1}),{2}账单明细中消费{4}并且修改{5}的价格，其他信息为餐台消费信息。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_PrestoreItem.v_bills_no, m_PrestoreItem.v_item_name, m_PrestoreItem.f_amount, m_PrestoreItem.f_modify_price);
                    SystemLogger.InsertLoggerToSystem("营业数据", strcontent, 0);
                }
            }
        }

        /// <summary>
        /// 修改下单服务指派员工的服务状态
        /// </summary>
        private void UpdateStateToBill()
        {
            // Passes the assignments captured at load, the list returned by AcceptTask and the
            // serve count saved before Loaded zeroed it.
            ItemsComManager.updateStateEmployees(kqlist, m_PrestoreItem, this.GetEmpKqlist, m_i_item_emp_serve);
        }

        /// <summary>
        /// 获取该消费物品原有传菜员
        /// </summary>
        private void ToGetStaffs()
        {
            //获取界面初始化指派员工信息
            kqlist = ItemsComManager.tuiPrestoreEmployee(m_PrestoreItem);
        }

        /// <summary>
        /// 当点击下拉框选择时 自动显示相应的员工姓名
        /// </summary>
        private void ComboBoxStaffNo_SelectionChanged(object e, SelectionChangedEventArgs i)
        {
            // A real salesman (pk above 0) gets the item's default royalty only while the royalty
            // box is 0, so an amount typed by hand is kept.
            if (this.SelectStaffData == null) return;
            this.TzxTextBoxExStaffName.Text = SelectStaffData.v_name;
            if (this.SelectStaffData.pk > 0 && this.TzxTextBoxRoyaltyMoney.InputValue == 0)
            {
                TzxTextBoxRoyaltyMoney.Text = m_tcMoney.ToString();
            }
        }

        /// <summary>
        /// 输入数据内容按回车选中数据再选择完成确定按钮 当按回车时
        /// </summary>
        private void TzxTextBoxExMemberCardNo_PreviewKeyDown(object e, KeyEventArgs i)
        {
            if (i.Key == Key.Return)
            {
                // Enter in this box runs the full save; the arguments are null because the save
                // handler does not read them.
                this.CompleteSelectClicked(null, null);
            }
        }

        /// <summary>
        /// 获取服务员信息
        /// </summary>
        private void TzxEditStaffNo_PreviewKeyDown(object e, KeyEventArgs i)
        {
            if (i.Key == Key.Return)
            {
                string key = this.TzxEditStaffNo.InputValue.Trim();
                // The first salesman whose number, name or job card equals the input wins; typing
                // "00" matches the placeholder.
                emp_staff_info empModel = m_salesmanList.FirstOrDefault(ss => ss.v_no == key || ss.v_name == key || ss.v_job_card == key);
                if (empModel != null)
                {
                    // Assigning SelectStaffData also writes the number back and raises the change
                    // notification. Focus then moves to the save button, so a second Enter there
                    // can save.
                    this.TzxEditStaffNo.Text = empModel.v_no;
                    this.SelectStaffData = empModel;
                    Keyboard.Focus(this.tzxButtonSave);
                }
                else
                {
                    MessageBoxHelper.ShowPsDialog("对应的员工号不存在", "系统提示");
                    Keyboard.Focus(this.TzxEditStaffNo);
                }
                // Marking the key handled stops the Enter from reaching other handlers after the
                // lookup.
                i.Handled = true;
            }
        }
        /// <summary>
        ///文本框失去焦点 
        /// </summary>
        private void TzxEditStaffNo_LostFocus(object e, RoutedEventArgs i)
        {
            // Only warns when the input matches no salesman; it does not clear the box or change
            // any selection.
            string key = TzxEditStaffNo.InputValue.Trim();
            if (string.IsNullOrEmpty(key)) return;
            emp_staff_info empModel = m_salesmanList.FirstOrDefault(ss => ss.v_no == key || ss.v_name == key || ss.v_job_card == key);
            if (empModel == null)
            {
                MessageBoxHelper.ShowPsDialog("对应的员工号不存在", "系统提示");
            }
        }

        /// <summary>
        /// Moves the highlight from the previous row to the new one, copies its number and name
        /// into the staff boxes, fills in the default royalty under the same rule as the combo box,
        /// and closes the popup.
        /// </summary>
        private void listBoxEmpStatus_SelectionChanged(object e, SelectionChangedEventArgs i)
        {
            if (SelectModel == null) return;
            if (preModel != null)
            {
                preModel.BackgroundColor = "#FFFFFFFF";
                preModel.BorderColor = "#AEAF43";
            }
            SelectModel.BackgroundColor = "#FFEBEB13";
            SelectModel.BorderColor = "#db2d2f";
            preModel = SelectModel;

            this.TzxEditStaffNo.Text = SelectModel.StaffModel.v_no;
            this.TzxTextBoxExStaffName.Text = SelectModel.StaffModel.v_name;
            if (this.SelectModel.StaffModel.pk > 0 && this.TzxTextBoxRoyaltyMoney.InputValue == 0)
            {
                TzxTextBoxRoyaltyMoney.Text = m_tcMoney.ToString();
            }
            this.menuMemPop.IsOpen = false;
        }

        private void btnSelectStaff_Click(object e, RoutedEventArgs i)
        {
            // Marking the click handled keeps the popup from being closed again by the same click.
            this.menuMemPop.IsOpen = true;
            i.Handled = true;
        }

        /// <summary>
        /// The currently highlighted clock tile and its label. Loaded always replaces these
        /// placeholders, so a tile click resets a real tile.
        /// </summary>
        Border border = new Border();
        Label label = new Label();
        private void borderLZ_MouseLeftButtonDown(object e, MouseButtonEventArgs i)
        {
            // Each tile handler follows the same three steps: return the previous tile to the
            // neutral colours, set ClockType, then highlight its own tile and record it as the
            // current one.
            if (border != null)
            {
                border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF4F4F5"));
                border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
                label.Foreground = new SolidColorBrush(Colors.Black);
            }
            ClockType = 0;
            this.borderLZ.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.borderLZ.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.labellz.Foreground = new SolidColorBrush(Colors.White);
            border = borderLZ;
            label = labellz;
        }

        private void borderdz_MouseLeftButtonDown(object e, MouseButtonEventArgs i)
        {
            if (border != null)
            {
                border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF4F4F5"));
                border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
                label.Foreground = new SolidColorBrush(Colors.Black);
            }
            // Tile type 1, which sends the selected number in the second AcceptTask string.
            ClockType = 1;
            this.borderdz.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.borderdz.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.labeldz.Foreground = new SolidColorBrush(Colors.White);
            border = borderdz;
            label = labeldz;
        }

        private void borderjb_MouseLeftButtonDown(object e, MouseButtonEventArgs i)
        {
            if (border != null)
            {
                border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF4F4F5"));
                border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
                label.Foreground = new SolidColorBrush(Colors.Black);
            }
            // Tile type 2, which sends the selected number in the third AcceptTask string.
            ClockType = 2;
            this.borderjb.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.borderjb.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.labeljb.Foreground = new SolidColorBrush(Colors.White);
            border = borderjb;
            label = labeljb;
        }

        private void bordercall_MouseLeftButtonDown(object e, MouseButtonEventArgs i)
        {
            if (border != null)
            {
                border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF4F4F5"));
                border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
                label.Foreground = new SolidColorBrush(Colors.Black);
            }
            // Tile type 3, which sends the selected number in the fourth AcceptTask string.
            ClockType = 3;
            this.bordercall.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.bordercall.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.labelCall.Foreground = new SolidColorBrush(Colors.White);
            border = bordercall;
            label = labelCall;
        }

        private void borderxz_MouseLeftButtonDown(object e, MouseButtonEventArgs i)
        {
            if (border != null)
            {
                border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF4F4F5"));
                border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
                label.Foreground = new SolidColorBrush(Colors.Black);
            }
            // Tile type 4, which sends the selected number in the fifth AcceptTask string.
            ClockType = 4;
            this.borderxz.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.borderxz.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.labelxz.Foreground = new SolidColorBrush(Colors.White);
            border = borderxz;
            label = labelxz;
        }

        private void borderjz_MouseLeftButtonDown(object e, MouseButtonEventArgs i)
        {
            if (border != null)
            {
                border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF4F4F5"));
                border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
                label.Foreground = new SolidColorBrush(Colors.Black);
            }
            // Tile type 5, which sends the selected number in the sixth AcceptTask string.
            ClockType = 5;
            this.borderjz.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.borderjz.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#AEAF43"));
            this.labeljz.Foreground = new SolidColorBrush(Colors.White);
            border = borderjz;
            label = labeljz;
        }
    }
}

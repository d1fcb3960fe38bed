/*
 * Runs a dialog that attaches a commission record for one order item to an employee, either as a
 * calculated add (operation type 2) or as a manual adjustment (operation type 3). The caller fills
 * m_itemModel, memberData and, when an entry is being replaced, m_modifyRecord before the window
 * loads. On load, the mode combo is chosen from the item's goods type. Each mode change rebuilds
 * the employee list, and in add mode picking an employee looks up the commission rule through
 * GetStaffCommissionModel and fills the money box. Confirm stores the record locally and through
 * the web service, saves the item, deletes m_modifyRecord if one is set, and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms
{
    /// <summary>
    /// AddOrderEmpComView.xaml 的交互逻辑
    /// </summary>
    public partial class AddOrderEmpComView : WindowBase
    {
        /// <summary>
        /// 搜索员工绑定属性
        /// </summary>
        public emp_staff_info selectEmployeeData;
        /// <summary>
        /// Holds the employee picked in the picker. A null value or a pk below zero (the
        /// placeholder entry built in the mode handler) means no employee, and both Button_Click
        /// and the employee selection handler treat it that way.
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged("SelectEmployeeData");
            }
        }

        /// <summary>
        /// 固定搜索员工绑定属性
        /// </summary>
        private ObservableCollection<emp_staff_info> _employeeDataLists = new ObservableCollection<emp_staff_info>();
        /// <summary>
        /// Holds the filtered list shown in the picker. SearchString and the mode handler replace
        /// the whole collection rather than editing it, and the setter raises a change so the
        /// binding picks up the new instance.
        /// </summary>
        public ObservableCollection<emp_staff_info> EmployeeDataLists
        {
            get { return _employeeDataLists; }
            set
            {
                _employeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }

        /// <summary>
        /// 占位字符
        /// </summary>
        public string placeHolderString= "搜索 姓名 或 工号";
        /// <summary>
        /// When the search text equals this value, the SearchString setter treats it as an empty
        /// filter.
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
        /// 搜索字符串
        /// </summary>
        private string _searchString;
        public string SearchString
        {
            get
            {
                return _searchString;
            }
            set
            {
                _searchString = value;
                string strs = "";
                // While the box still shows the placeholder text, the filter string stays empty.
                // Every string contains the empty string, so all entries of _empinfotemplist are
                // kept.
                if (this.SearchString != this.placeHolderString)      //满足查询条件
                {
                    strs = _searchString;
                }

                // Keeps entries whose name or number contains the text. Typing 99, for example,
                // keeps the placeholder entry with number 9999999 plus any employee whose number
                // contains 99. Filtering always starts from the full list for the current mode,
                // not from the previous result.
                List<emp_staff_info> infos = _empinfotemplist.Where(p => p.v_name.Contains(strs) || p.v_no.Contains(strs)).ToList();

                if (EmployeeDataLists != null)
                {
                    EmployeeDataLists = new ObservableCollection<emp_staff_info>(infos);
                }

                OnPropertyChanged("SearchString");
            }
        }
        /// <summary>
        /// 员工信息列表
        /// </summary>
        private List<emp_staff_info> _empinfotemplist = new List<emp_staff_info>();
        /// <summary>
        /// 选择提成统计模型
        /// </summary>
        StaffCommissionModel SelectStaffCommissionModel = null;
        /// <summary>
        /// 商品明细
        /// </summary>
        public bill_order_item m_itemModel = null;
        /// <summary>
        /// 会员
        /// </summary>
        public mem_data memberData;

        /// <summary>
        /// 修改的记录
        /// </summary>
        public emp_commission_record m_modifyRecord = null;


        /// <summary>
        /// 构造函数
        /// </summary>
        public AddOrderEmpComView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AddOrderEmpComView(bill_order_item item) : this()
        {
            this.InitializeComponent();
            
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Rejects both a missing selection and the placeholder entry, whose pk is -1.
            if (SelectEmployeeData == null || SelectEmployeeData.pk < 0)
            {
                MessageBoxHelper.Information("请选择员工", "garmedor");
                return;
            }
            else
            {
                //新增
                if (TzxComboBoxModifyType.SelectedIndex == 0)
                {
                    // In add mode, the commission rule must already have been looked up by
                    // TzxComboBoxModifyEmps_SelectionChanged. It stays null when the placeholder
                    // was chosen or the employee was picked while the dialog was in adjust mode.
                    if (SelectStaffCommissionModel == null)
                    {
                        MessageBoxHelper.Information("请选择员工", "garmedor");
                        return;
                    }

                    emp_commission_record record = new emp_commission_record();
                    record.v_dd_no = m_itemModel.v_bill_no;
                    record.i_delete = 0;
                    // Operation type 2 marks a calculated add and the adjust branch uses 3. The
                    // duplicate check in the adjust branch and the load handler both test these
                    // values.
                    record.i_operation_type = 2;
                    record.i_goods_pk = m_itemModel.i_goods_pk;
                    record.v_goods_name = m_itemModel.v_goods_name;
                    record.i_good_type = m_itemModel.i_goods_type;
                    record.i_operator_pk = PublicVariables.CurrentUser.pk;
                    record.v_operator_name = PublicVariables.CurrentUser.v_name;
                    // The record takes the item's creation time instead of the current time, so it
                    // is dated with the sale.
                    record.t_create_time = m_itemModel.t_create_time;

                    if (SelectEmployeeData != null)
                    {
                        record.i_staff_pk = SelectEmployeeData.pk;
                        record.v_staff_name = SelectEmployeeData.v_name;
                        record.v_staff_no = SelectEmployeeData.v_no;
                        record.i_duty_pk = SelectEmployeeData.i_duty_pk;
                        record.v_duty_name = SelectEmployeeData.v_duty_name;

                        // The item keeps its commission staff as comma-terminated lists of pks and
                        // names. The load handler removes name plus comma from this list when an
                        // add-type record is replaced, and the item is saved at the end of this
                        // branch.
                        m_itemModel.v_commission_staff_pk += SelectEmployeeData.pk + ",";
                        m_itemModel.v_commission_staff_name += SelectEmployeeData.v_name + ",";
                    }

                    record.i_commission_kind = CommissionManger.Instance.m_i_enabled_staff_or_Duty_commission;

                    if (SelectStaffCommissionModel != null)
                    {
                        // CommissionState holds the way index that was chosen when the rule was
                        // looked up. This is the same index that getClockName turns into a label.
                        record.i_commission_type = SelectStaffCommissionModel.CommissionState;
                        // The ratio is truncated to an int for storage, so 12.5 is stored as 12.
                        // The rate money below still uses the full decimal: for a price of 80 it
                        // is 80 × 12.5 / 100 = 10.
                        record.i_commission_rate = (int)SelectStaffCommissionModel.Ratio;
                        record.f_commission_money = SelectStaffCommissionModel.FixedMoney;
                        record.f_commission_rate_money = (m_itemModel.f_price * (SelectStaffCommissionModel.Ratio / 100));

                        // Rule type 0 is a fixed amount and is stored as way 1; any other rule
                        // type is a ratio and is stored as way 0. The adjust branch always writes
                        // way 1.
                        if (SelectStaffCommissionModel.CommissionType == 0)
                        {
                            record.i_commission_way = 1;
                        }
                        else
                        {
                            record.i_commission_way = 0;
                        }

                        // The money is taken from the locked box that the employee handler filled;
                        // it is not recalculated here.
                        record.f_money = TzxTextBoxExMoney.InputValue;
                    }

                    record.v_guid = m_itemModel.v_guid;
                    record.f_goods_amount = m_itemModel.f_amount;
                    record.f_goods_money = m_itemModel.f_price;
                    record.f_goods_total_money = m_itemModel.f_total_money;
                    record.i_item_type = m_itemModel.i_type_pk;
                    record.i_deduct_cost = 0;
                    record.i_add_clock_flag = m_itemModel.i_add_clock_flag;


                    // Member details are copied when a member was passed in. Otherwise only the
                    // name field gets the non-member label, and the member pk and numbers are left
                    // unset.
                    if (memberData != null)
                    {
                        record.v_mem_name = memberData.v_card_no + "-" + memberData.v_name + "（会员）";
                        record.v_mem_no = memberData.v_no;
                        record.v_mem_type_name = memberData.v_hy_lx_name;
                        record.v_mem_type_no = memberData.v_hy_lx_no;
                        record.i_mem_pk = memberData.pk;
                    }
                    else
                    {
                        record.v_mem_name = "非会员";
                    }

                    // On failure the method returns before the web service call, the item save and
                    // the removal of any old record, so the dialog stays open.
                    bool IsSuccess = EmployeeManager.Instance.AddEommissionRecord(record);
                    if (!IsSuccess)
                    {
                        MessageBoxHelper.Information("添加员工提成失败", "garmedor");
                        return;
                    }
                    // Runs only after a successful local insert, and passes the pk read from the
                    // record at that point.
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddEmpCommissionRecord(record.pk);

                    SystemLogger.InsertLoggerToSystem("销售", "操作员（" + PublicVariables.CurrentUser.v_name + "）为员工（" + SelectEmployeeData.v_name +"）新增 " + m_itemModel.v_bill_no + " " + m_itemModel.v_goods_name + " " + record.f_money.ToString(), 0);

                    // Saves the item so the staff lists appended above are kept.
                    BillsManager.Instance.UpdateBillOrderItem(m_itemModel);

                }
                //手动修改
                else
                {
                    // Looks up existing manual adjustments (operation type 3) for this bill number
                    // and item guid, and checks only the first one found.
                    emp_commission_record recordresult = EmployeeManager.Instance.GetEommissionRecordModel(m_itemModel.v_bill_no, m_itemModel.v_guid).Where(p => p.i_operation_type == 3).FirstOrDefault();
                    if (recordresult != null)
                    {
                        // An item may carry only one adjustment. An existing one blocks the save
                        // unless it is the record being replaced; in that case it is deleted
                        // further down, after the new record is stored.
                        if (m_modifyRecord == null || m_modifyRecord.pk != recordresult.pk)
                        {
                            MessageBoxHelper.Information("该商品已经有提成记录", "garmedor");
                            return;
                        }

                    }

                    emp_commission_record record = new emp_commission_record();
                    record.v_dd_no = m_itemModel.v_bill_no;
                    record.i_delete = 0;
                    record.i_operation_type = 3;
                    record.i_goods_pk = m_itemModel.i_goods_pk;
                    // The suffix on the goods name marks the row as an adjustment.
                    record.v_goods_name = m_itemModel.v_goods_name + "(调整)";
                    record.i_item_type = m_itemModel.i_type_pk;
                    record.i_good_type = m_itemModel.i_goods_type;
                    record.f_goods_money = m_itemModel.f_price;
                    record.f_goods_total_money = m_itemModel.f_total_money;
                    // Stores the per-unit share of the entered total: 60 entered for an amount of
                    // 3 gives 20, while f_money below keeps the full 60.
                    record.f_commission_money = TzxTextBoxExMoney.InputValue / m_itemModel.f_amount;
                    record.f_goods_amount = m_itemModel.f_amount;
                    record.i_operator_pk = PublicVariables.CurrentUser.pk;
                    record.v_operator_name = PublicVariables.CurrentUser.v_name;
                    record.t_create_time = m_itemModel.t_create_time;
                    if (memberData != null)
                    {
                        record.v_mem_name = memberData.v_card_no + "-" + memberData.v_name + "（会员）";
                        record.v_mem_no = memberData.v_no;
                        record.v_mem_type_name = memberData.v_hy_lx_name;
                        record.v_mem_type_no = memberData.v_hy_lx_no;
                        record.i_mem_pk = memberData.pk;
                    }
                    else
                    {
                        record.v_mem_name = "非会员";
                    }
                    // Commission type 10 marks a manual amount. It lies outside the 0 to 4 way
                    // indexes that add mode stores in this field.
                    record.i_commission_type = 10;
                    record.v_guid = m_itemModel.v_guid;
                    record.f_money = TzxTextBoxExMoney.InputValue;
                    record.i_commission_way = 1;
                    if (SelectEmployeeData!=null)
                    {
                        record.i_staff_pk = SelectEmployeeData.pk;
                        record.v_staff_name = SelectEmployeeData.v_name;
                        record.v_staff_no = SelectEmployeeData.v_no;
                        record.i_duty_pk = SelectEmployeeData.i_duty_pk;
                        record.v_duty_name = SelectEmployeeData.v_duty_name;
                    }
                    

                    bool IsSuccess = EmployeeManager.Instance.AddEommissionRecord(record);
                    if (!IsSuccess)
                    {
                        MessageBoxHelper.Information("添加员工提成失败", "garmedor");
                        return;
                    }
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddEmpCommissionRecord(record.pk);
                    BillsManager.Instance.UpdateBillOrderItem(m_itemModel);
                    // The log labels the adjustment with the current way index, mapped to text by
                    // getClockName.
                    SystemLogger.InsertLoggerToSystem("销售", "操作员（" + PublicVariables.CurrentUser.v_name + "）为员工（" + SelectEmployeeData.v_name + "）按" + getClockName(TzxComboBoxModifyWay.SelectedIndex) + "调整 " + m_itemModel.v_bill_no + " " + m_itemModel.v_goods_name + " " + record.f_money.ToString(), 0);
                }

                // Runs after either branch has stored its record. With no record being replaced,
                // only a message is shown. Otherwise the old record is removed locally and through
                // the web service, and both the deletion and the finished adjustment are logged.
                if (m_modifyRecord == null)
                {
                    MessageBoxHelper.Information("该记录不存在", "garmedor");
                }
                else
                {
                    // The deletion happens only after the new record is stored, so a failed insert
                    // above never removes the old record.
                    bool IS = EmployeeManager.Instance.DeleteEommissionRecord(m_modifyRecord.pk);
                    if (IS)
                    {
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.DeleteEmpCommissionRecord(m_modifyRecord.pk);
                        MessageBoxHelper.Information("删除成功", "garmedor");
                        SystemLogger.InsertLoggerToSystem("销售", "操作员（" + PublicVariables.CurrentUser.v_name + "）删除" + m_modifyRecord.v_staff_name + " " + m_modifyRecord.v_dd_no + " " + m_modifyRecord.v_goods_name, 0);

                        //手动修改操作
                        SystemLogger.InsertLoggerToSystem("销售", "操作员（" + PublicVariables.CurrentUser.v_name + "）完成员工提成调整操作", 0);

                    }
                    else
                    {
                        MessageBoxHelper.Information("删除失败", "garmedor");
                    }
                }

                // Reached by every path that did not return early, including a failed deletion.
                this.Close();
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 选择对应的信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxComboBoxModifyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Rebuilds the employee source from scratch on every mode change. It starts with a
            // placeholder entry of pk -1, which lets the operator choose no commission.
            _empinfotemplist.Clear();


            emp_staff_info info = new emp_staff_info();
            info.pk = -1;
            info.v_name = "无提成";
            info.v_no = "9999999";
            _empinfotemplist.Add(info);

            List<emp_staff_info> infolist = EmployeeManager.Instance.GetEmployeeInfoModelList();


            // Add mode offers employees with i_js_flag set to 1 and locks the money box, because
            // the amount is calculated. Adjust mode offers those with i_txy_flag set to 1 and
            // unlocks the box for manual entry. The box is cleared in both cases so a value from
            // the other mode is not saved.
            if (TzxComboBoxModifyType.SelectedIndex == 0)
            {
                wpEmpComWay.Visibility = Visibility.Visible;

                _empinfotemplist.AddRange(infolist.Where(p => p.i_js_flag == 1).ToList());
                TzxTextBoxExMoney.IsEnabled = false;
                TzxTextBoxExMoney.Text = "";
            }
            else
            {
                wpEmpComWay.Visibility = Visibility.Collapsed;

                _empinfotemplist.AddRange(infolist.Where(p => p.i_txy_flag == 1).ToList());
                TzxTextBoxExMoney.IsEnabled = true;
                TzxTextBoxExMoney.Text = "";
            }

            // Assigning a new collection refreshes the picker, and index 0 then points at the
            // placeholder entry, which Button_Click rejects.
            EmployeeDataLists = new ObservableCollection<emp_staff_info>(_empinfotemplist);
            TzxComboBoxModifyEmps.SelectedIndex = 0;
        }

        private void TzxItemLevelWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Items with goods type 1 open in adjust mode and all others in add mode. The way
                // combo is reset to its first index in both cases.
                if (m_itemModel != null && m_itemModel.i_goods_type == 1)
                {
                    TzxComboBoxModifyType.SelectedIndex = 1;
                    TzxComboBoxModifyWay.SelectedIndex = 0;


                }
                else
                {
                    TzxComboBoxModifyType.SelectedIndex = 0;
                    TzxComboBoxModifyWay.SelectedIndex = 0;
                }
                //手动操作板块
                if (m_modifyRecord!=null)
                {
                    // When an add-type record is being replaced, its staff name plus comma is
                    // removed from the item's name list. This stops the new add from listing the
                    // same name twice once Button_Click appends it again.
                    if (m_modifyRecord.i_operation_type==2)
                    {
                        m_itemModel.v_commission_staff_name = m_itemModel.v_commission_staff_name.Replace(m_modifyRecord.v_staff_name+",","");
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one. The error is caught here,
                // so the dialog still opens after a load failure.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "添加提成窗口初始化失败：" + msg, ex);
            }
          
        }

        /// <summary>
        /// 选择提成员工
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxComboBoxModifyEmps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty or placeholder selection clears the rule, so Button_Click refuses an add.
            // In adjust mode the rule is never looked up, and the box keeps whatever the operator
            // types.
            if (SelectEmployeeData == null || SelectEmployeeData.pk < 0)
            {
                SelectStaffCommissionModel = null;
            }
            else if (TzxComboBoxModifyType.SelectedIndex == 0)
            {
                ///查询提成
                SelectStaffCommissionModel = GetStaffCommissionModel(m_itemModel, TzxComboBoxModifyWay.SelectedIndex, SelectEmployeeData);

                if (SelectStaffCommissionModel != null)
                {
                    // Fixed rules multiply the per-unit amount by the quantity: 15 with an amount
                    // of 2 gives 30. Ratio rules take ratio percent of the total money and then
                    // multiply by the amount: a total of 200, ratio 10 and amount 2 gives 200 ×
                    // 0.1 × 2 = 40.
                    if (SelectStaffCommissionModel.CommissionType == 0)//无固定提成，有固定金额
                    {
                        TzxTextBoxExMoney.Text = (SelectStaffCommissionModel.FixedMoney*m_itemModel.f_amount.Value).ToString();
                    }
                    else
                    {
                        TzxTextBoxExMoney.Text = (m_itemModel.f_total_money.Value * (SelectStaffCommissionModel.Ratio / 100) * m_itemModel.f_amount.Value).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 查询员工提成
        /// </summary>
        /// <param name="itemModel"></param>
        /// <param name="clock"></param>
        /// <param name="staffInfo"></param>
        /// <returns></returns>
        private static StaffCommissionModel GetStaffCommissionModel(bill_order_item itemModel, int clock, emp_staff_info staffInfo)
        {
            // Turns the rule for one item, employee and way index into a model, where
            // CommissionType decides whether Ratio or FixedMoney carries the value.
            StaffCommissionModel model = new StaffCommissionModel();
            model.CommissionState = clock;
            model.SelectStaffInfo = staffInfo;
            model.Position = model.SelectStaffInfo.v_duty_name;
            int value = itemModel.i_goods_type.Value;
            int commissionType = 0;
            decimal commissionValue;
            commissionValue = 0M;

            // Items with list type 2 belong to a package. The parent row is found by bill number
            // and relevance key, and the package detail for this goods supplies a rate chosen by
            // the way index. This path never changes commissionType, so package rates always end
            // up as fixed money.
            if (itemModel.i_item_list_type == 2)
            {
                bill_order_item billOrderItemModelDDGuid = BillsManager.Instance.GetBillOrderItemModelDDGuid(itemModel.v_bill_no, itemModel.v_relevance_key, 1);
                if (billOrderItemModelDDGuid != null)
                {
                    sale_package_detail packageDetailModel = MarketingProgramManager.Instance.GetPackageDetailModel(billOrderItemModelDDGuid.v_goods_no, itemModel.i_goods_pk.Value, itemModel.i_goods_type.Value);
                    if (packageDetailModel != null)
                    {
                        // A way index outside 0 to 4, a missing parent row or a missing detail
                        // leaves the value at 0.
                        switch (clock)
                        {
                            case 0:
                                commissionValue = packageDetailModel.f_fzdk_tc.Value;
                                break;
                            case 1:
                                commissionValue = packageDetailModel.f_zdk_tc.Value;
                                break;
                            case 2:
                                commissionValue = packageDetailModel.f_jb_tc.Value;
                                break;
                            case 3:
                                commissionValue = packageDetailModel.f_call_tc.Value;
                                break;
                            case 4:
                                commissionValue = packageDetailModel.f_select_tc.Value;
                                break;
                        }
                    }
                }
            }
            else
            {
                // Goods type 0 reads the service item and type 1 reads the goods record. For any
                // other type nothing is looked up, and the model carries a fixed amount of 0.
                if (value == 0)
                {
                    base_server_item_info serviceItemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(itemModel.i_goods_pk.Value);
                    // calMemberIntegral passes back both the rule type and the value through its
                    // ref arguments.
                    CommissionManger.Instance.calMemberIntegral(model.SelectStaffInfo, serviceItemModel, value, clock, ref commissionType, ref commissionValue);
                }
                else if (value == 1)
                {
                    base_goods_info goodsModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModel(itemModel.i_goods_pk.Value);
                    CommissionManger.Instance.calMemberIntegral(model.SelectStaffInfo, goodsModel, value, clock, ref commissionType, ref commissionValue);
                }
            }
            model.CommissionType = commissionType;
            // Type 0 puts the value in FixedMoney, and any other type puts it in Ratio as a
            // percentage; the other field is set to zero.
            if (commissionType == 0)
            {
                model.Ratio = decimal.Zero;
                model.FixedMoney = commissionValue;
            }
            else
            {
                model.Ratio = commissionValue;
                model.FixedMoney = decimal.Zero;
            }


            return model;
        }


        /// <summary>
        /// 获取计时方式名称
        /// </summary>
        /// <param name="Clock"></param>
        /// <returns></returns>
        public string getClockName(int Clock)
        {
            // Maps the way index to the label written into the adjustment log. Indexes outside 0
            // to 4 give an empty string.
            string result = "";
            switch (Clock)
            {
                case 0:
                    result = "数量";
                    break;
                case 1:
                    result = "固定比例";
                    break;
                case 2:
                    result = "固定金额";
                    break;
                case 3:
                    result = "呼叫台比例";
                    break;
                case 4:
                    result= "手动提成";
                    break;
            }

            return result;
        }
    }
}

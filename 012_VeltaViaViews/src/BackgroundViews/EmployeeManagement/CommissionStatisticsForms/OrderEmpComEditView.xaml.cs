/*
 * Shows the employee commission records attached to one order item and lets the user add, edit or
 * delete them. The window is built with the item. On Loaded it reloads the item and its records
 * from the store, then finds the member data of the item's bill through the bill's checkout info.
 * Add and edit open a modal AddOrderEmpComView that receives the item and the member data, and
 * edit also receives the selected record. After each dialog or delete, the record list is read
 * again so the grid matches the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL;
using System.Windows.Controls;
using System.Data;
using QuaviNex.Log;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms
{
    /// <summary>
    /// 订单项目提成记录编辑界面
    /// </summary>
    public partial class OrderEmpComEditView : WindowBase
    {
        #region 变量声明
        /// <summary>
        /// 订单项目实体
        /// </summary>
        bill_order_item _itemModel;
        /// <summary>
        /// 当前订单项目员工提成记录
        /// </summary>
        List<emp_commission_record> _emps;
        /// <summary>
        /// 选中的员工提成记录
        /// </summary>
        emp_commission_record _cRsec;
        /// <summary>
        /// 会员资料
        /// </summary>
        mem_data _zlModel;
        #endregion

        #region 绑定属性
        /// <summary>
        /// 订单项目
        /// </summary>
        public bill_order_item OrderItemModel { get { return _itemModel; } set { _itemModel = value; this.OnPropertyChanged("OrderItemModel"); } }

        /// <summary>
        /// 项目员工提成记录 
        /// </summary>
        public List<emp_commission_record> EmpComsRecords { get { return _emps; } set { _emps = value; this.OnPropertyChanged("EmpComsRecords"); } }

        /// <summary>
        /// 选中对象
        /// </summary>
        public emp_commission_record SelectedEmpComsRecord { get { return _cRsec; } set { _cRsec = value; this.OnPropertyChanged("SelectedEmpComsRecord"); } }
        #endregion

        #region 构造函数
        /// <summary>
        /// The parameterless constructor only clears state and builds the XAML. It does not hook
        /// Loaded, so no records are loaded unless the item constructor is used.
        /// </summary>
        public OrderEmpComEditView()
        {
            _itemModel = null;
            _emps = null;
            _cRsec = null;
            _zlModel = null;
            InitializeComponent();


        }
        public OrderEmpComEditView(bill_order_item model) : this()
        {
            this.OrderItemModel = model;
            // Records and member data are fetched when the window raises Loaded, not in the
            // constructor.
            this.Loaded += OrderEmpComEditView_Loaded;
        }
        #endregion

        #region 加载
        private void OrderEmpComEditView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadEmpComRecord();
                // LoadEmpComRecord may have set _itemModel to null if the item is no longer found,
                // so this check comes after that call rather than before it.
                if (_itemModel == null) return;
                bill_checkout_info model = BillsManager.Instance.GetBillCheckoutInfoModel(_itemModel.v_bill_no);
                // Without checkout info, _zlModel stays null and the add and edit dialogs receive
                // null member data.
                if (model != null)
                    _zlModel = MemberProfileManager.Instance.getZLModelByNo(model.v_member_no);
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one, and the full exception is
                // still passed to the log.
                string strMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "提成指定界面操作失败：" + strMessage, ex);
            }
        }
        /// <summary>
        /// 加载提成指定记录
        /// </summary>
        private void LoadEmpComRecord()
        {
            if (_itemModel == null) return;
            // Re-reads the item by pk so later steps use the stored values. The result goes
            // straight into the field, so no OrderItemModel change notification is raised.
            _itemModel = BillsManager.Instance.GetBillOrderItemModel(_itemModel.pk);
            ///数据检查
            if (_itemModel == null) return;
            //获取提成记录
            List<emp_commission_record> modelsQ = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(_itemModel.v_bill_no).ToList();
            //获取项目详情
            this.EmpComsRecords = modelsQ.Where(e => e.v_guid == _itemModel.v_guid).ToList();
            if (this._emps != null)
            {
                foreach (var item in this._emps)
                {
                    // Records with operation type 3 are shown as deductible commissions, and a
                    // commission way of 0 is replaced by the fixed-value way. These changes apply
                    // only to the loaded objects, and nothing here saves them.
                    if (item.i_operation_type == 3)
                    {
                        item.i_commission_type = (int)GarviTro.Enums.EmpCommissionTypeEnum.DeductibleEmpCommission;
                        if (item.i_commission_way == 0)
                            item.i_commission_way = (int)GarviTro.Enums.EmpCommissionWayEnum.FixedValue;
                    }
                }
            }
        }
        #endregion

        #region 工具栏操作
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.OrderItemModel == null)
                return;
            // The item is passed to the constructor and is also set as m_itemModel.
            AddOrderEmpComView win = new AddOrderEmpComView(_itemModel);
            win.Owner = this;
            win.m_itemModel = OrderItemModel;
            win.memberData = _zlModel;
            win.ShowDialog();
            // The list is reloaded after the dialog closes, whatever its outcome.
            LoadEmpComRecord();
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedEmpComsRecord == null)
            {
                MessageBoxHelper.Show("尚未选中目标", "提示");
                return;
            }
            // The staff name is read before the delete so it can still go into the log entry
            // afterwards.
            string strEmp = SelectedEmpComsRecord.v_staff_name;
            if (MessageBoxHelper.ShowDialog("确认删除吗？", "提示"))
            {
                int pk = SelectedEmpComsRecord.pk;
                bool isok = EmployeeManager.Instance.DeleteEommissionRecord(pk);
                if (isok)
                {
                    // The web service delete and the system log entry run only when the local
                    // delete reports success, and both use the same pk.
                    WebServiceManager.Instance.DeleteEmpCommissionRecord(pk);

                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("提成记录", "用户名：" + Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "删除提成记录员工：" + strEmp + "，订单号：" + _itemModel.v_bill_no + "，项目编号：" + _itemModel.v_goods_name, 0);
                    MessageBoxHelper.Show("操作成功", "提示");
                }
            }
            // The list is reloaded even when the user cancels or the delete fails.
            LoadEmpComRecord();
        }
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Returns without any message when nothing is selected, unlike delete.
            if (OrderItemModel == null || SelectedEmpComsRecord == null) return;
            AddOrderEmpComView win = new AddOrderEmpComView(_itemModel);
            win.Owner = this;
            win.m_itemModel = OrderItemModel;
            // Unlike add, the selected record is handed to the dialog as m_modifyRecord.
            win.m_modifyRecord = SelectedEmpComsRecord;
            win.memberData = _zlModel;
            win.ShowDialog();
            LoadEmpComRecord();
        }
        #endregion
    }
}

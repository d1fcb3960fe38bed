/*
 * Edits one pre-order bill item in a dialog. The caller must set m_PrestoreItem before the window
 * loads, because the Loaded handler reads it without a null check. Loaded copies the item into the
 * input fields and fills two employee lists: salesmen and commission technicians. The staff-number
 * boxes then resolve typed input against those lists and update the two selected-employee
 * properties. On save, the fields are written back onto the item and a member discount is applied.
 * The item must then pass the hand-card consumption check, the member balance check and, when
 * enabled, an inventory check. Only then is it added or updated through BillsManager, after which
 * the window closes, calls editItemDataDalegate and writes a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.ParamsSettingManagment;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.DiscountManager;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// ConsumerGoodsUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumerGoodsUpdateWindow : WindowBase
    {
        /// <summary>
        /// Called after a successful save with the saved item and true when it was newly added,
        /// false when an existing item was updated.
        /// </summary>
        public delegate void EditItemDataDalegate(bill_prestore_item m_PrestoreItem, bool isAdd);
        public EditItemDataDalegate editItemDataDalegate;
        /// <summary>
        /// When true, or when the item's i_op_status is 1, Loaded records the item's current amount
        /// in m_OriginalAmount.
        /// </summary>
        public bool isEditMode = false;

        /// <summary>
        /// 员工集合
        /// </summary>
        List<emp_staff_info> _EmpModelList = new List<emp_staff_info>();
        /// <summary>
        /// Filled in Loaded with a placeholder entry followed by the business-hours employees. The
        /// salesman number box searches it by number, name or job card.
        /// </summary>
        public List<emp_staff_info> EmpModelList
        {
            get { return _EmpModelList; }
            set
            {
                _EmpModelList = value;
                OnPropertyChanged("EmpModelList");
            }
        }
        /// <summary>
        /// Baseline quantity for the update path. It stays 0 unless Loaded sets it. Save runs the
        /// inventory check only when the new amount is above it, and passes it to CalItemInventory.
        /// </summary>
        decimal m_OriginalAmount = 0;
        /// <summary>
        /// 选择的员工对象
        /// </summary>
        emp_staff_info _SelectEmpModel = new emp_staff_info();
        /// <summary>
        /// The setter mirrors the selected employee's v_no into TzxEditStaffNo, or sets that box to
        /// null when the selection is cleared.
        /// </summary>
        public emp_staff_info SelectEmpModel
        {
            get { return _SelectEmpModel; }
            set
            {
                _SelectEmpModel = value;
                if (_SelectEmpModel != null)
                    TzxEditStaffNo.Text = _SelectEmpModel.v_no;
                else
                    TzxEditStaffNo.Text = null;
                OnPropertyChanged("SelectEmpModel");
            }
        }

        #region 店类型
        /// <summary>
        /// Default icon path; SetDesignSkinModule, called from the constructor, may replace it
        /// depending on the software version.
        /// </summary>
        string _OpenRoomTableIcon = @".\Images\FrontDeskMainWindow\OpenRoomBtn.png";
        public string OpenRoomTableIcon
        {
            get { return _OpenRoomTableIcon; }
            set { _OpenRoomTableIcon = value; OnPropertyChanged("OpenRoomTableIcon"); }
        }
        #endregion

        /// <summary>
        /// 提成员工集合
        /// </summary>
        List<emp_staff_info> _TiChengEmpModelList = new List<emp_staff_info>();
        public List<emp_staff_info> TiChengEmpModelList
        {
            get { return _TiChengEmpModelList; }
            set
            {
                _TiChengEmpModelList = value;
                OnPropertyChanged("TiChengEmpModelList");
            }
        }

        /// <summary>
        /// 选择的员工对象
        /// </summary>
        emp_staff_info _TiChengSelectEmpModel = new emp_staff_info();
        /// <summary>
        /// The setter mirrors v_no into TzxTiChengEditStaffNo, using an empty string rather than
        /// null when cleared.
        /// </summary>
        public emp_staff_info TiChengSelectEmpModel
        {
            get { return _TiChengSelectEmpModel; }
            set
            {
                _TiChengSelectEmpModel = value;
                if (_TiChengSelectEmpModel != null)
                    TzxTiChengEditStaffNo.Text = _TiChengSelectEmpModel.v_no;
                else
                    TzxTiChengEditStaffNo.Text = "";
                OnPropertyChanged("TiChengSelectEmpModel");
            }
        }

        /// <summary>
        /// The item being edited. Save overwrites its fields, replaces it with the DiscountManager
        /// result, and after an add replaces it again with the copy re-read from BillsManager.
        /// </summary>
        public bill_prestore_item m_PrestoreItem = null;
        /// <summary>
        /// Set to true only after a successful add or update, so the caller can check it once the
        /// dialog has closed.
        /// </summary>
        public bool m_Refresh = false;

        public ConsumerGoodsUpdateWindow()
        {
            InitializeComponent();
            SetDesignSkinModule();
        }

        #region 初始化方法
        /// <summary>
        /// When non-null, save recalculates the item's discount for this member; it is also passed
        /// to the member balance check.
        /// </summary>
        public mem_data m_CurrentMember = null;
        /// <summary>
        /// Default commission taken from the goods record in Loaded; cmbsalesman_SelectionChanged
        /// fills it in when the commission field is still zero.
        /// </summary>
        public decimal m_tcMoney = 0;

        private void winConsumerGoodsUpdate_Loaded(object sender, RoutedEventArgs e)
        {
            // The placeholder has pk -1, so every pk > 0 test on save treats it as "no employee
            // chosen". The same instance is added to both lists.
            emp_staff_info emptyEmp = new emp_staff_info() { pk = -1, v_no = "无", v_name = "请选择" };
            EmpModelList.Add(emptyEmp);

            //获取员工
            EmpModelList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());

            //提成技师
            TiChengEmpModelList.Add(emptyEmp);
            TiChengEmpModelList.AddRange(EmployeeManager.Instance.GetJSDepartmentEmployeeInfoModelLists(0));


            if (m_PrestoreItem.i_op_status == 1 || isEditMode)
                m_OriginalAmount = (decimal)m_PrestoreItem.f_amount;

            txtHandNo.Text = m_PrestoreItem.v_hand_no;
            txtItemName.Text = m_PrestoreItem.v_item_name;
            txtAmount.Text = m_PrestoreItem.f_amount.ToString();
            txtPrice.Text = m_PrestoreItem.f_modify_price.ToString();
            // A positive member price replaces the displayed modify price, formatted to two
            // decimals (12.5 becomes "12.50"). Save later sets f_member_price to 0, so the shown
            // value ends up stored as f_modify_price.
            if (m_PrestoreItem.f_member_price > 0)
            {
                txtPrice.Text = ((decimal)m_PrestoreItem.f_member_price).ToString("F2");
            }
            txtRemark.Text = m_PrestoreItem.v_mark;
            txtCommissionMoney.Text = ((decimal)m_PrestoreItem.f_salesman_money).ToString();//提成金额

            //负责人
            foreach (var item in EmpModelList)
            {
                if (item.v_no == m_PrestoreItem.v_salesman_no)
                {
                    this.SelectEmpModel = item;
                }
            }


            //提成人
            foreach (var item in TiChengEmpModelList)
            {
                if (item.v_no == m_PrestoreItem.v_no_specify_guest_no)
                {
                    this.TiChengSelectEmpModel = item;
                    txtTiCheng.Text = item.v_name;
                    TzxTiChengEditStaffNo.Text = item.v_no;
                }
            }

            //根据菜品获取业绩字段
            var goodsmodel = GoodsManagement.Instance.GetGoodsModel((int)m_PrestoreItem.i_item_pk);
            if (goodsmodel != null)
            {
                m_tcMoney = (decimal)goodsmodel.f_txy_tc_money;

                if (goodsmodel.i_txy_tc_modify == 0)
                {
                    txtCommissionMoney.IsEnabled = false;
                }
                else
                    txtCommissionMoney.IsEnabled = true;


                if (goodsmodel.i_edit_price_sale == 0)
                {
                    txtPrice.IsEnabled = false;
                }
                else
                    txtPrice.IsEnabled = true;
            }
            // Runs after the goods flags, so an item with a trade number always has amount and
            // price locked, whatever those flags say.
            if (!string.IsNullOrEmpty(m_PrestoreItem.v_trade_no))
            {
                txtAmount.IsEnabled = false;
                txtPrice.IsEnabled = false;
            }
            TzxEditStaffNo.Focus();
        }
        #endregion

        #region 事件
        /// <summary>
        /// When a real employee (pk &gt; 0) is chosen and the commission is still 0, it is
        /// prefilled with m_tcMoney. For example, 0 with m_tcMoney 5 becomes "5". A non-zero
        /// commission the user already entered is kept.
        /// </summary>
        private void cmbsalesman_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SelectEmpModel != null)
            {
                txtSalesman.Text = this.SelectEmpModel.v_name;
                if (this.SelectEmpModel.pk > 0)
                {
                    if (txtCommissionMoney.InputValue == 0)
                    {
                        txtCommissionMoney.Text = m_tcMoney.ToString();
                    }
                }
            }
            else
            {
                txtSalesman.Text = "";
            }
        }

        /// <summary>
        /// Order matters: copy fields, reset discount values, apply the member discount, then run
        /// the hand-card, member-balance and inventory checks. Any failed check returns before
        /// anything is written through BillsManager.
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_PrestoreItem == null)
                return;
            m_PrestoreItem.v_hand_no = txtHandNo.Text.Trim();
            m_PrestoreItem.f_amount = (decimal)txtAmount.InputValue;
            m_PrestoreItem.f_modify_price = (decimal)txtPrice.InputValue;
            m_PrestoreItem.f_member_price = 0;
            // Only a real salesman keeps the entered commission; with no salesman or the
            // placeholder, all salesman fields and the commission are cleared to 0/null.
            if (this.SelectEmpModel != null && this.SelectEmpModel.pk > 0)
            {
                m_PrestoreItem.i_salesman_pk = this.SelectEmpModel.pk;
                m_PrestoreItem.v_salesman_no = this.SelectEmpModel.v_no;
                m_PrestoreItem.v_salesman_name = this.SelectEmpModel.v_name;
                m_PrestoreItem.f_salesman_money = (decimal)txtCommissionMoney.InputValue;//提成金额
            }
            else
            {
                m_PrestoreItem.i_salesman_pk = 0;
                m_PrestoreItem.v_salesman_no = null;
                m_PrestoreItem.v_salesman_name = null;
                m_PrestoreItem.f_salesman_money = 0;
            }
            //预打单备注
            m_PrestoreItem.v_mark = txtRemark.Text;
            //总金额
            m_PrestoreItem.f_total_money = m_PrestoreItem.f_amount * m_PrestoreItem.f_modify_price;
            //积分
            m_PrestoreItem.f_item_integral = 0;
            //商品的折扣默认为100
            m_PrestoreItem.i_discount = 100;

            //员工提成
            if (this.TiChengSelectEmpModel != null && this.TiChengSelectEmpModel.pk > 0)
            {
                // The technician key is stored as a string, and cleared to empty strings rather
                // than null when no technician is chosen.
                m_PrestoreItem.v_no_specify_guest_pk = this.TiChengSelectEmpModel.pk.ToString();
                m_PrestoreItem.v_no_specify_guest_no = this.TiChengSelectEmpModel.v_no;
                m_PrestoreItem.v_no_specify_guest_name = this.TiChengSelectEmpModel.v_name;
            }
            else
            {
                m_PrestoreItem.v_no_specify_guest_pk = "";
                m_PrestoreItem.v_no_specify_guest_no = "";
                m_PrestoreItem.v_no_specify_guest_name = "";
            }

            //重新计算本消费的折扣
            if (m_CurrentMember != null)
            {
                // The returned item replaces m_PrestoreItem, so every later check and the save use
                // the discounted version.
                m_PrestoreItem = DiscountManager.Instance.SetMemberDiscount(m_CurrentMember, m_PrestoreItem);
            }

            //判断手牌消费限制
            string handConsumptionOpMessage =null;
            // If the check fails, its message is shown and nothing is saved.
            if (!HandInfoManager.Instance.judgeHnadConsumption(m_PrestoreItem,out handConsumptionOpMessage))
            {
                MessageBoxHelper.ShowMessagesWithFallingGif(handConsumptionOpMessage, "提示");
                return;
            }
            // A warning filled in by the hand-card check is shown even when the check passes.
            if (!string.IsNullOrEmpty(handConsumptionOpMessage))
                MessageBoxHelper.ShowMessagesWithFallingGif(handConsumptionOpMessage, "提示");

            // A false result returns without saving and leaves the window open.
            if (VeltaVia.Modules.MemberManager.MemberManager.JudgeMemberMoney(m_CurrentMember, m_PrestoreItem) == false)
            {
                return;
            }


            bool result = false;
            bool isAdd = false;
            // A pk of 0 or less marks an item that has not been stored yet, so it is added;
            // otherwise it is updated.
            if (m_PrestoreItem.pk <= 0)
            {

                mem_basic_parameter model = BaseParamManager.Instance.GetBaseParameterModel("CZGOODSTYPE_");
                base_goods_info goods = GoodsManagement.Instance.GetGoodsModel(m_PrestoreItem.i_item_pk.Value);

                // The inventory check runs only when parameter CZGOODSTYPE_ is "1" and the goods
                // record manages inventory (i_manage_inv 1). The item must also have
                // i_item_classify 1 and the same item number as the goods record. For a new item
                // the baseline passed is 0.
                if (model != null && model.v_value == "1" && m_PrestoreItem != null)
                {
                    if (goods != null && goods.i_manage_inv == 1 && m_PrestoreItem.i_item_classify == 1 && m_PrestoreItem.v_item_no == goods.v_no && model != null && model.v_value == "1")
                    {
                        //计算库存
                        bool calresult = VeltaVia.Modules.InventoryOperation.InventoryHelper.CalItemInventory(m_PrestoreItem, 0);
                        //计算失败，不能操作
                        if (calresult == false)
                        {
                            return;
                        }

                    }
                }

                //新增
                result = BillsManager.Instance.AddPrestoreItem(m_PrestoreItem);
                // Re-reads the stored row by v_dishes_key, so the delegate and the log receive the
                // saved values, such as the new pk.
                m_PrestoreItem = BillsManager.Instance.GetPrestoreItemModel(m_PrestoreItem.v_dishes_key);
                isAdd = true;
            }
            else
            {

                // Only an increase is checked, against the original amount. Raising from 2 to 5
                // checks with baseline 2; lowering to 1 skips the check.
                if (m_PrestoreItem.f_amount > m_OriginalAmount)
                {
                    mem_basic_parameter model = BaseParamManager.Instance.GetBaseParameterModel("CZGOODSTYPE_");
                    base_goods_info goods = GoodsManagement.Instance.GetGoodsModel(m_PrestoreItem.i_item_pk.Value);
                    if (model != null && model.v_value == "1" && m_PrestoreItem != null)
                    {
                        if (goods != null && goods.i_manage_inv == 1 && m_PrestoreItem.i_item_classify == 1 && m_PrestoreItem.v_item_no == goods.v_no && model != null && model.v_value == "1")
                        {
                            //计算库存
                            bool calresult = VeltaVia.Modules.InventoryOperation.InventoryHelper.CalItemInventory(m_PrestoreItem, (decimal)m_OriginalAmount);
                            //计算失败，不能操作
                            if (calresult == false)
                            {
                                return;
                            }
                        }
                    }
                }

                result = BillsManager.Instance.UpdatePrestoreItem(m_PrestoreItem);
                isAdd = false;
            }

            // If the add or update returns false, the window stays open and no message is shown
            // here.
            if (result)
            {
                m_Refresh = true;


                // The window is closed before the delegate runs. The log entry records operator,
                // bill number, item name, quantity, salesman and the unit price.
                this.Close();

                if (editItemDataDalegate != null)
                {
                    editItemDataDalegate(m_PrestoreItem, isAdd);
                }



                string desc = string.Format("操作员：{0}({1}),操作桌台预打单成功，预打单号:{2},菜品名称:{3},数量:{4},营销员:{5},金额:{6}",
                                            PublicVariables.CurrentUser.v_name,
                                            PublicVariables.CurrentUser.v_no,
                                            m_PrestoreItem.v_bills_no,
                                            m_PrestoreItem.v_item_name,
                                            m_PrestoreItem.f_amount,
                                            m_PrestoreItem.v_salesman_name,
                                            m_PrestoreItem.f_modify_price
                                            );
                SystemLogger.InsertLoggerToSystem(Constants.FDPreprintOperation, desc);

            }
        }


        /// <summary>
        /// 按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the save button runs the same save path; the click handler does not use its
            // sender or args, so passing null is harmless.
            if (e.Key == Key.Return)
            {
                tzxButtonSave_Click(null, null);
            }
        }

        /// <summary>
        /// 设置台类型图标
        /// </summary>
        private void SetDesignSkinModule()
        {
            // Only FootSmallMusic changes the icon; the other listed versions keep the default.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.FootUppercaseMusic:
                    break;
                case GarviTro.VersionManager.SoftVersionType.FootSmallMusic:
                    this.OpenRoomTableIcon = @".\Images\FrontDeskMainWindow\FootBarRoomTable.png";
                    break;
                case GarviTro.VersionManager.SoftVersionType.MallFootBath:
                    break;
                case GarviTro.VersionManager.SoftVersionType.HairSalon:
                    break;
            }
        }
        #endregion



        /// <summary>
        /// Empty input clears the salesman. Unknown input shows a message. A match is not applied
        /// here: the selection changes only via Enter or the combo box.
        /// </summary>
        private void TzxEditStaffNo_LostFocus(object sender, RoutedEventArgs e)
        {
            string number = TzxEditStaffNo.InputValue.Trim();
            if (string.IsNullOrEmpty(number))
            {
                TzxEditStaffNo.Text = "";
                this.SelectEmpModel = null;
            }
            else
            {
                var selectModel = EmpModelList.FirstOrDefault((e1)=> { 
                  return  e1.v_no == number || e1.v_name == number || e1.v_job_card == number;
                });
                if (selectModel == null)
                {
                    MessageBoxHelper.ShowMessagesWithFallingGif("该员工不存在或者不在营业中", "提示");
                    return;
                }
            }
        }


        /// <summary>
        /// On Enter, the first entry whose number, name or job card equals the input is selected
        /// and focus moves to the save button. A miss shows a message and keeps focus in the box.
        /// </summary>
        private void TzxEditStaffNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string number = TzxEditStaffNo.InputValue.Trim();
                if (string.IsNullOrEmpty(number))
                {
                    TzxEditStaffNo.Text = "";
                    this.SelectEmpModel = null;
                    Keyboard.Focus(TzxEditStaffNo);
                }
                else
                {
                    emp_staff_info selectModel = EmpModelList.FirstOrDefault(e1 => { return e1.v_no == number || e1.v_name == number || e1.v_job_card == number; });
                    if (selectModel != null)
                    {
                        TzxEditStaffNo.Text = selectModel.v_no;
                        this.SelectEmpModel = selectModel;
                        Keyboard.Focus(tzxButtonSave);
                    }
                    else
                    {
                        MessageBoxHelper.ShowMessagesWithFallingGif("该员工不存在或者不在营业中", "提示");
                        Keyboard.Focus(TzxEditStaffNo);
                    }
                }
                e.Handled = true;
            }
        }


        /// <summary>
        /// For stylus input, if the stylus and mouse positions differ, the event is marked handled
        /// so it does not reach child controls.
        /// </summary>
        private void winConsumerGoodsUpdate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point stylusPosition = new Point();
            Point mousePosition = new Point();

            //确保不是事件合成的
            if (e.StylusDevice != null)
            {
                //获取触笔位置
                stylusPosition = e.StylusDevice.GetPosition(this);

                // 获取鼠标位置
                mousePosition = e.GetPosition(this);

                // 如果两个位置不等，那么该事件将无法传递
                if (stylusPosition.X != mousePosition.X || stylusPosition.Y != mousePosition.Y)
                {
                    // 坐标不相等,表示是合成的事件
                    // 取消路由事件.
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// Unlike the salesman box, losing focus here applies a match and clears both the selection
        /// and the name on a miss.
        /// </summary>
        private void TzxTiChengEditStaffNo_LostFocus(object sender, RoutedEventArgs e)
        {
            string number = TzxTiChengEditStaffNo.InputValue.Trim();
            if (string.IsNullOrEmpty(number))
            {
                this.TiChengSelectEmpModel = null;
                txtTiCheng.Text = "";
            }
            else
            {
                var selectModel = TiChengEmpModelList.FirstOrDefault((e1) => { return e1.v_no == number || e1.v_name == number || e1.v_job_card == number; });
                if (selectModel == null)
                {
                    MessageBoxHelper.ShowMessagesWithFallingGif("该员工不存在或者不在营业中", "提示");
                    this.TiChengSelectEmpModel = null;
                    txtTiCheng.Text = "";
                }
                else
                {
                    txtTiCheng.Text = selectModel.v_name;
                    this.TiChengSelectEmpModel = selectModel;
                }
            }
        }


        /// <summary>
        /// On Enter, a match fills number, name and selection but keeps focus in this box. An empty
        /// input clears the technician.
        /// </summary>
        private void TzxTiChengEditStaffNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string number = TzxTiChengEditStaffNo.InputValue.Trim();
                if (string.IsNullOrEmpty(number))
                {
                    this.TiChengSelectEmpModel = null;
                    txtTiCheng.Text = "";
                    e.Handled = true;
                    Keyboard.Focus(TzxTiChengEditStaffNo);
                }
                else
                {
                    var selectModel = TiChengEmpModelList.FirstOrDefault((e1) => { return e1.v_no == number || e1.v_name == number || e1.v_job_card == number; });
                    if (selectModel != null)
                    {
                        TzxTiChengEditStaffNo.Text = selectModel.v_no;
                        this.TiChengSelectEmpModel = selectModel;
                        txtTiCheng.Text = selectModel.v_name;
                        Keyboard.Focus(TzxTiChengEditStaffNo);
                    }
                    else
                    {
                        MessageBoxHelper.ShowMessagesWithFallingGif("该员工不存在或者不在营业中", "提示");
                        Keyboard.Focus(TzxTiChengEditStaffNo);
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Keeps the name and number boxes in step with the selected technician; a null selection
        /// leaves them as they are.
        /// </summary>
        private void txtTiCheng_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.TiChengSelectEmpModel == null)
                return;

            txtTiCheng.Text = this.TiChengSelectEmpModel.v_name;
            TzxTiChengEditStaffNo.Text = this.TiChengSelectEmpModel.v_no;
        }

        /// <summary>
        /// Opens the commission employee picker seeded with the current technician's number and the
        /// item. If the dialog returns true, its m_strName is looked up by number, name or job
        /// card. No match leaves the selection unchanged.
        /// </summary>
        private void btnSelectStaff_Click(object sender, RoutedEventArgs e)
        {
            VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission.EmployeeCommissionCopy _EmployeeCommissionCopy = new VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission.EmployeeCommissionCopy();

            _EmployeeCommissionCopy.m_strName = TiChengSelectEmpModel != null ? TiChengSelectEmpModel.v_no : "";
            _EmployeeCommissionCopy.m_comParameter = VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission.EmployeeCommissionCopy.comParameter.GoodsEmpSelect;
            _EmployeeCommissionCopy.m_PrestoreItem = m_PrestoreItem;
            _EmployeeCommissionCopy.IsTechnician = true;

            _EmployeeCommissionCopy.Owner = this;
            _EmployeeCommissionCopy.ShowDialog();
            if (_EmployeeCommissionCopy.DialogResult == true)
            {
                var emp = TiChengEmpModelList.FirstOrDefault((e1) => { return e1.v_no == _EmployeeCommissionCopy.m_strName || e1.v_name == _EmployeeCommissionCopy.m_strName || e1.v_job_card == _EmployeeCommissionCopy.m_strName; });
                if (emp != null)
                {
                    this.TzxTiChengEditStaffNo.Text = emp.v_no;
                    this.TiChengSelectEmpModel = emp;
                    this.txtTiCheng.Text = TiChengSelectEmpModel.v_name;
                }
            }
        }
    }
}

/*
 * A WPF user control that lets staff assign employees to one service or goods item and work out
 * each employee's commission. The host calls setStaffInfoDelegateMethod to set the item key, the
 * item type and any rows already chosen. On Loaded the control builds the employee pick list and
 * fetches the item's base record. Each pick in a row's combo box fills that row's ratio or fixed
 * amount through CommissionManger, then pushes the joined names and the chosen rows back through
 * the two delegate fields. The control is its own DataContext, so the grid binds to
 * StaffCommissionModelList and SelectStaffCommissionModel, and raises PropertyChanged only when
 * these properties are replaced, not for edits to single rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Models.Model;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.StaticVariables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElmeVia.Modules.ParameterSetting;
using static ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting;
using GarviTro;
using System.Text.RegularExpressions;
using System.ComponentModel;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.FrontUserControl
{
    /// <summary>
    /// StaffCommissionUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class StaffCommissionUCtrl : UserControl, INotifyPropertyChanged
    {
        //数据列表
        private ObservableCollection<StaffCommissionModel> _StaffCommissionModelList = new ObservableCollection<StaffCommissionModel>();
        /// <summary>
        /// Setting a new collection raises PropertyChanged so the grid rebinds. Clear and Add on
        /// the existing collection are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<StaffCommissionModel> StaffCommissionModelList
        {
            get { return this._StaffCommissionModelList; }
            set
            {
                this._StaffCommissionModelList = value;
                this.OnPropertyChanged("StaffCommissionModelList");
            }
        }

        //当前选中的数据
        private StaffCommissionModel _SelectStaffCommissionModel = null;
        /// <summary>
        /// The grid row currently selected. The search, combo box and text box handlers all act on
        /// this row, and each of them returns early while it is null.
        /// </summary>
        public StaffCommissionModel SelectStaffCommissionModel
        {
            get { return this._SelectStaffCommissionModel; }
            set
            {
                this._SelectStaffCommissionModel = value;
                this.OnPropertyChanged("SelectStaffCommissionModel");
            }
        }
        //员工列表
        List<emp_staff_info> m_emp_staff_infoList = new List<emp_staff_info>();
        //搜索
        private string _SearchString = "";
        /// <summary>
        /// Filters only the selected row's drop-down. Matching is a case-sensitive substring test
        /// on name or number, and entries with a null name or number are dropped. For example, "12"
        /// keeps every employee whose number contains "12". An empty string restores the full list,
        /// including the leading blank entry.
        /// </summary>
        public string SearchString
        {
            get { return this._SearchString; }
            set
            {
                this._SearchString = value;
                string queryString = value;
                var source = m_emp_staff_infoList;
                if (string.IsNullOrEmpty(queryString))
                {
                    if (SelectStaffCommissionModel != null)
                    {
                        SelectStaffCommissionModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(source);
                    }
                }
                else
                {
                    var result = source.Where(e => e != null && e.v_name != null && e.v_no != null && (e.v_name.Contains(queryString) || e.v_no.Contains(queryString)));
                    if (SelectStaffCommissionModel != null)
                    {
                        SelectStaffCommissionModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(result);
                    }
                }
                this.OnPropertyChanged("SearchString");
            }
        }

        //下拉选择框选返回结果委托(字符串)
        public delegate void setStaffInfoStr(string str, List<StaffCommissionModel> staffCommissionModelList);
        /// <summary>
        /// Invoked with the chosen employees' names joined by commas (for example "Li,Wang") and
        /// with the rows that have an employee, so the host can show a summary.
        /// </summary>
        public setStaffInfoStr SetStaffInfoStrDelegate = null;

        /// <summary>
        /// Rows supplied in advance by the host; RefreshData copies them into the grid when the
        /// list is not empty.
        /// </summary>
        public List<StaffCommissionModel> m_StaffCommissionModelList = new List<StaffCommissionModel>();
        //选择数据变化(返回Model列表数据)
        public delegate void setStaffInfoList(ObservableCollection<StaffCommissionModel> list);
        /// <summary>
        /// Invoked after each real pick with a new collection holding only the rows that have an
        /// employee.
        /// </summary>
        public setStaffInfoList SetStaffInfoListDelegate = null;
        //类型 1:商品  0:服务
        public int m_ItemType = 0;
        //选择的Pk
        public int m_ItemPk = 0;

        //类型
        private int commissionType = 0;
        //结果
        private decimal commissionResult = 0;
        //服务项目类型
        public base_server_item_info m_serveItemModel = new base_server_item_info();
        //商品项目类型
        public base_goods_info m_goodsItemModel = new base_goods_info();
        
        /// <summary>
        /// Binding to itself lets the XAML use the public properties by plain name.
        /// </summary>
        public StaffCommissionUCtrl()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// BeginInvoke queues init on the dispatcher, so loading runs after the current Loaded
        /// processing has finished. It runs again each time the control is loaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(init));

        }

        /// <summary>
        /// The employee list must be built before RefreshData, because a new blank row copies that
        /// list as its choices.
        /// </summary>
        private void init()
        {
            LoadAllempStaffInfo();
            RefreshData();
        }

        /// <summary>
        /// 加载员工数据
        /// </summary>
        public void LoadAllempStaffInfo()
        {
            // Clearing first keeps repeated Loaded events from adding the employees twice. The
            // amount column is shown unless the device setting equals the shared true string.
            m_emp_staff_infoList.Clear();
            if (m_emp_staff_infoList.Count > 0) return;
            if (FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount) != PublicVariables.const_strBoolTrue)
            {
                this.amountColumn.Visibility = Visibility.Visible;
            }
            else
            {
                this.amountColumn.Visibility = Visibility.Collapsed;
            }
            // A blank first entry built only from the shared empty-binding number, so the
            // drop-down always has an item at the top.
            emp_staff_info s = new emp_staff_info() { v_no = PublicVariables.constEmptyBindingStr };
            m_emp_staff_infoList.Add(s);
            
            // The three listed versions take employees of type 0 and keep those with i_js_flag or
            // i_txy_flag equal to 1. Every other version uses GetJSEmployeeInfoModelLists(0)
            // unfiltered.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            { 
                case SoftVersionType.KYCOUNTER:
                case SoftVersionType.TGSTAR:
                case SoftVersionType.TGSTAR_2:
                    //标准按摩及足疗职员信息（计算提成先固定使用职员提成）
                    var constEmployeeTypeJs = 0;
                    var list = EmployeeManager.Instance.GetEmployeeInfoModelLists(constEmployeeTypeJs).Where(t => t.i_js_flag == 1 || t.i_txy_flag == 1).ToList();
                    m_emp_staff_infoList.AddRange(list);
                    break;
                default:
                    var listjs = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
                    m_emp_staff_infoList.AddRange(listjs);
                    break;
            }
        }

        /// <summary>
        /// Reloads the item record, then fills the grid. With no preset rows it tries to add one
        /// blank row; otherwise it shows a copy of m_StaffCommissionModelList.
        /// </summary>
        public void RefreshData()
        {
            initGoodsOrServerItems();
            StaffCommissionModelList.Clear();
            if (m_StaffCommissionModelList == null || m_StaffCommissionModelList.Count == 0)
            {
                addNewSpaceRow();
            }
            else {
                StaffCommissionModelList = new ObservableCollection<StaffCommissionModel>(m_StaffCommissionModelList);
            }
        }

        /// <summary>
        /// 初始化基础信息
        /// </summary>
        public void initGoodsOrServerItems()
        {
            // Both records are reset first, so at most one of them is non-null afterwards, and
            // both stay null while m_ItemPk is 0 or less. Type 0 loads a service; any other type
            // loads goods.
            m_serveItemModel = null;
            m_goodsItemModel = null;
            if (m_ItemPk > 0)
            {
                //服务
                if (m_ItemType == 0)
                {
                    m_serveItemModel = GoodsManagement.Instance.GetServiceItemModel(m_ItemPk);
                }
                else
                {
                    m_goodsItemModel = GoodsManagement.Instance.GetGoodsModel(m_ItemPk);
                }
            }
        }

        /// <summary>
        /// 增加空行
        /// </summary>
        public void addNewSpaceRow()
        {
            // The grid never grows past three rows, and no row is added before an item key is set.
            if (StaffCommissionModelList.Count == 3 || m_ItemPk == 0)
            {
                return;
            }
            // A row is added only when no row is still waiting for an employee, so there is at
            // most one blank row.
            var fnsIndex = StaffCommissionModelList.Where(e => e.SelectStaffInfo == null).ToList();
            if(fnsIndex.Count == 0)
            {
                // Only service rows (type 0) get AssignGuestFlag, the flag that lets the guest
                // checkbox apply.
                StaffCommissionModel commissionModel = new StaffCommissionModel()
                {
                    AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(m_emp_staff_infoList),
                    AssignGuestFlag = m_ItemType == 0 ? true : false
                };
                StaffCommissionModelList.Add(commissionModel);
            }
        }

        /// <summary>
        /// 重写员工选择集合
        /// </summary>
        private void refreshAllEmpStaffInfo()
        {
            // For each row, the choices become every employee minus those picked in the other
            // rows. For example, with rows holding pk 5 and pk 7 plus a blank row, the first row
            // cannot pick 7, the second cannot pick 5, and the blank row can pick neither.
            foreach (StaffCommissionModel pair in StaffCommissionModelList)
            {
                var modelList = m_emp_staff_infoList;
                var fnsList = new ObservableCollection<StaffCommissionModel>(StaffCommissionModelList);
                fnsList.Remove(pair);
                if (fnsList.Where(e => e != null).ToList().Count > 0)
                {
                    var selectModelIdList = fnsList.Where(e => e != null && e.SelectStaffInfo != null).Select(e => e.SelectStaffInfo).Select(k => k.pk).ToList();
                    modelList = modelList.Where(x => (!selectModelIdList.Contains(x.pk))).ToList();
                }
                pair.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(modelList);
            }
        }

        /// <summary>
        /// Handles a pick in the selected row's employee combo box: it clears or fills the row,
        /// reports to the host and keeps one blank row at the end.
        /// </summary>
        private void ZenrarenSearchComboBoxEx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectStaffCommissionModel == null)
            {
                return;
            }
            // With no employee in the row, only the name summary is sent to the host.
            if (SelectStaffCommissionModel.SelectStaffInfo == null)
            {
                var itemsNameStrList = StaffCommissionModelList.Where(m => m.SelectStaffInfo != null).Select(m => m.SelectStaffInfo.v_name).ToList();
                var itemsNameStr = string.Join(",", itemsNameStrList);
                if (SetStaffInfoStrDelegate != null)
                {
                    SetStaffInfoStrDelegate(itemsNameStr, StaffCommissionModelList.Where(m => m.SelectStaffInfo != null).ToList());
                }
            }
            else
            {
                // A pick whose pk is 0 removes the first row that has no employee, then resets
                // every field of the selected row. The reset row becomes the only blank row, so
                // addNewSpaceRow below adds nothing.
                if (SelectStaffCommissionModel.SelectStaffInfo.pk == 0)
                {
                    var model = StaffCommissionModelList.FirstOrDefault(m => m.SelectStaffInfo == null);
                    StaffCommissionModelList.Remove(model);
                    this.SelectStaffCommissionModel.SelectStaffInfo = null;
                    this.SelectStaffCommissionModel.IsAssignGuest = false;
                    this.SelectStaffCommissionModel.Ratio = 0;
                    this.SelectStaffCommissionModel.FixedMoney = 0;
                    this.SelectStaffCommissionModel.CommissionType = 0;
                    this.SelectStaffCommissionModel.IsModification = false;
                    this.SelectStaffCommissionModel.DefaultRatio = 0;
                    this.SelectStaffCommissionModel.DefaultFixedMoney = 0;
                    this.SelectStaffCommissionModel.Position = ""; //对应职位
                }
                else
                {
                    // Commission is looked up before Id is stamped below. A new row therefore
                    // still has Id 0, which is the case LoadedCommisssionParameter accepts.
                    LoadedCommisssionParameter();
                    SelectStaffCommissionModel.Position = SelectStaffCommissionModel.SelectStaffInfo.v_duty_name; //对应职位
                }

                // The summary is rebuilt after any reset, so a cleared row's name is left out.
                var itemsNameStrList = StaffCommissionModelList.Where(m => m != null && m.SelectStaffInfo != null).Select(m => m.SelectStaffInfo).Select(k => k.v_name).ToList();
                var itemsNameStr = string.Join(",", itemsNameStrList);
                if (SetStaffInfoStrDelegate != null)
                {
                    SetStaffInfoStrDelegate(itemsNameStr, StaffCommissionModelList.Where(m => m != null && m.SelectStaffInfo != null).ToList());
                }

                if (SelectStaffCommissionModel != null)
                {
                    // Links a new row to the current item's key, so later lookups for this row
                    // only run while the same item is loaded.
                    if (SelectStaffCommissionModel.Id == 0)
                    {
                        //服务
                        if (m_ItemType == 0)
                        {
                            if (m_serveItemModel != null)
                            {
                                SelectStaffCommissionModel.Id = m_serveItemModel.pk;
                            }
                        }
                        else
                        //商品
                        {
                            if (m_goodsItemModel != null)
                            {
                                SelectStaffCommissionModel.Id = m_goodsItemModel.pk;
                            }
                        }
                    }

                }

                // Sent after the name summary, with Id already set on the picked row.
                if (SetStaffInfoListDelegate != null)
                {
                    SetStaffInfoListDelegate(new ObservableCollection<StaffCommissionModel>(StaffCommissionModelList.Where(m => m != null && m.SelectStaffInfo != null)));
                }
                //添加新行
                addNewSpaceRow();
                // Marks the event handled so the grid does not process the same selection change
                // further.
                e.Handled = true;
            }
        }
        /// <summary>
        /// 计算默认的人员服务的提成比例和固定金额
        /// </summary>
        public void LoadedCommisssionParameter()
        {
            //默认服务员
            int guestFlag = 0;
            // Whether the employee is flagged as the guest's chosen attendant is passed to the
            // calculation as 1 or 0, and is also stored on the row.
            if (SelectStaffCommissionModel.IsAssignGuest)
            {
                guestFlag = 1;
            }
            SelectStaffCommissionModel.CommissionState = guestFlag;
            //服务
            if (m_ItemType == 0)
            {
                // With no item record loaded, or when the row's Id belongs to another item, the
                // row keeps its current values.
                if (m_serveItemModel == null) return;
                //最新添加的员工，没有选择过提成
                if (SelectStaffCommissionModel.Id == 0 || SelectStaffCommissionModel.Id == m_serveItemModel.pk)
                {
                    // commissionType and commissionResult are fields passed by ref; the
                    // calculation writes them and the code below reads them.
                    CommissionManger.Instance.calMemberIntegral(SelectStaffCommissionModel.SelectStaffInfo, m_serveItemModel, m_ItemType, guestFlag, ref commissionType, ref commissionResult);
                }
                else return;
            }else
            //商品
            {
                if (m_goodsItemModel == null) return;
                //最新添加的员工，没有选择过提成
                if (SelectStaffCommissionModel.Id == 0 || SelectStaffCommissionModel.Id == m_goodsItemModel.pk)
                {
                    CommissionManger.Instance.calMemberIntegral(SelectStaffCommissionModel.SelectStaffInfo, m_goodsItemModel, m_ItemType, guestFlag, ref commissionType, ref commissionResult);
                }
                else return;
            }

            //更新给前台Model展示提成信息
            SelectStaffCommissionModel.CommissionType = commissionType;
            SelectStaffCommissionModel.IsModification = false;
            // Type 0 means the result is a fixed amount; any other type means it is a ratio. For
            // example, type 1 with result 10 gives Ratio 10 and FixedMoney 0.
            if (commissionType == 0)
            {
                SelectStaffCommissionModel.Ratio = 0;
                SelectStaffCommissionModel.FixedMoney = commissionResult;
            }
            else {
                SelectStaffCommissionModel.Ratio = commissionResult;
                SelectStaffCommissionModel.FixedMoney = 0;
            }
            // The defaults keep the calculated values, and the edit handlers compare against them
            // to detect a manual change.
            SelectStaffCommissionModel.DefaultRatio = SelectStaffCommissionModel.Ratio;
            SelectStaffCommissionModel.DefaultFixedMoney = SelectStaffCommissionModel.FixedMoney;
        }

        /// <summary>
        /// When the ratio differs from its calculated default, the row is marked as changed by hand
        /// and switched to ratio mode, and its fixed amount is cleared. Leaving the box empty sets
        /// the ratio to 0.
        /// </summary>
        private void dicount_percent_ex_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null) return;
            if (SelectStaffCommissionModel == null)
            {
                return;
            }
            if (SelectStaffCommissionModel.Ratio == SelectStaffCommissionModel.DefaultRatio) 
            {
                return;
            }
            SelectStaffCommissionModel.IsModification = true;
            SelectStaffCommissionModel.CommissionType = 1;
            SelectStaffCommissionModel.FixedMoney = 0;
            if (string.IsNullOrEmpty(txt.Text)) 
            {
                SelectStaffCommissionModel.Ratio = 0;
            }
        }

        /// <summary>
        /// Mirror of the ratio handler for the fixed amount: a changed amount switches the row to
        /// fixed mode (type 0) and clears the ratio.
        /// </summary>
        private void textBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null) return;
            if (SelectStaffCommissionModel == null)
            {
                return;
            }
            if (SelectStaffCommissionModel.DefaultFixedMoney == SelectStaffCommissionModel.FixedMoney)
            {
                return;
            }
            SelectStaffCommissionModel.IsModification = true;
            SelectStaffCommissionModel.CommissionType = 0;
            SelectStaffCommissionModel.Ratio = 0;
            if (string.IsNullOrEmpty(txt.Text))
            {
                SelectStaffCommissionModel.FixedMoney = 0;
            }
        }

        /// <summary>
        /// Toggling the guest flag changes the guestFlag passed to the calculation, so the default
        /// commission is worked out again.
        /// </summary>
        private void isAssignGuestAttendantCheckbox_Click(object sender, RoutedEventArgs e)
        {
            LoadedCommisssionParameter();
        }

        /// <summary>
        /// Entry point for the host: sets the item key and item type, then loads its preset rows.
        /// The item record is reloaded here so the flag settings and the blank row below use the
        /// new item.
        /// </summary>
        public void setStaffInfoDelegateMethod(List<StaffCommissionModel> staffCommissionModelList, int itemPk, int type) {
            m_ItemPk = itemPk;
            m_ItemType = type;
            initGoodsOrServerItems();
            if (staffCommissionModelList == null || staffCommissionModelList.Count == 0)
            {
                RefreshData();
            }
            else {
                //先赋空
                if (m_ItemType == 1) //商品
                {
                    // Goods rows lose the guest-attendant option and any guest flag they had.
                    // These changes are made on the caller's own objects.
                    staffCommissionModelList.ForEach(e => e.AssignGuestFlag = false);
                    staffCommissionModelList.ForEach(e => e.IsAssignGuest = false);
                }
                else {
                    staffCommissionModelList.ForEach(e => e.AssignGuestFlag = true);
                }
                // The grid shows a copy of the list, so later row additions do not change the
                // caller's List.
                StaffCommissionModelList = new ObservableCollection<StaffCommissionModel>(staffCommissionModelList);
                addNewSpaceRow();
            }
            // Clears the selection so that handlers do not act on a row from the previous item.
            SelectStaffCommissionModel = null;
        }

        private void textBoxEx_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Input is rejected when the typed text contains any character other than a digit or '.'.
        /// Repeated dots still get through here and are caught in
        /// ZenrarenMoneyTextBoxEx_TextChanged.
        /// </summary>
        private void InputIsOnlyDigit(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.]+"); //正则表达式
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Same as textBoxEx_LostFocus, but it acts only for the control named
        /// ZenrarenMoneyTextBoxEx.
        /// </summary>
        private void ZenrarenMoneyTextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            if (SelectStaffCommissionModel == null)
            {
                return;
            }
            if (SelectStaffCommissionModel.DefaultFixedMoney == SelectStaffCommissionModel.FixedMoney)
            {
                return;
            }
            ZenrarenTextBoxEx boxEx = sender as ZenrarenTextBoxEx;
            if (boxEx != null && boxEx.Name == "ZenrarenMoneyTextBoxEx")
            {
                SelectStaffCommissionModel.IsModification = true;
                SelectStaffCommissionModel.CommissionType = 0;
                SelectStaffCommissionModel.Ratio = 0;
                if (string.IsNullOrEmpty(boxEx.Text))
                {
                    SelectStaffCommissionModel.FixedMoney = 0;
                }
            }
        }

        /// <summary>
        /// Checks the fixed amount while the user types. The IsFocused check skips changes made
        /// from code while the box is not focused.
        /// </summary>
        private void ZenrarenMoneyTextBoxEx_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SelectStaffCommissionModel == null)
            {
                return;
            }
            ZenrarenTextBoxEx boxEx = sender as ZenrarenTextBoxEx;
            if (boxEx != null && boxEx.Name == "ZenrarenMoneyTextBoxEx")
            {
                if (!boxEx.IsFocused) return;
                string sText = boxEx.Text;
                var oldCursorPos = boxEx.SelectionStart;
                // Text is reverted to the stored amount when it has a second dot or three or more
                // decimals. For example, "1.2.3" and "12.345" both revert, and the caret moves
                // back one place.
                if (sText.Contains('.'))
                {
                    string tem = "";
                    if (!sText.EndsWith("."))
                    {
                        try
                        {
                            tem = sText.Substring(sText.IndexOf('.') + 1, sText.Length - sText.IndexOf('.') - 1);
                        }
                        catch {
                        }
                    }
                    if (sText.IndexOf('.') != sText.LastIndexOf('.') || tem.Length >= 3)
                    {
                        boxEx.Text = SelectStaffCommissionModel.FixedMoney.ToString();
                        boxEx.SelectionStart = oldCursorPos - 1;
                        e.Handled = false;
                        return;
                    }
                }
                decimal price = 0;
                // An empty box or "0" is refilled with the stored amount and selected, so the next
                // keystroke replaces it. A negative stored amount is set to 0 instead.
                if (string.IsNullOrEmpty(boxEx.Text) || boxEx.Text == "0")
                {
                    if (SelectStaffCommissionModel.FixedMoney >= 0)
                    {
                        boxEx.Text = SelectStaffCommissionModel.FixedMoney.ToString();
                    }
                    else {
                        SelectStaffCommissionModel.FixedMoney = 0;
                    }
                    e.Handled = false;
                    boxEx.SelectionStart = 1;
                    boxEx.SelectAll();
                }
                else if (boxEx.Text.EndsWith("."))
                {
                    // A trailing dot gets a "0" added, for example "12." becomes "12.0" with the
                    // caret left after the dot. Typing 5 next then gives "12.50".
                    boxEx.Text = boxEx.Text + "0";
                    e.Handled = false;
                    boxEx.SelectionStart = oldCursorPos;

                }
                else
                {
                    // Text that parses to 0, or does not parse, leaves FixedMoney unchanged.
                    decimal.TryParse(boxEx.Text, out price);
                    if (price != 0) {
                        SelectStaffCommissionModel.FixedMoney = price;
                    }
                    boxEx.SelectionStart = oldCursorPos;
                }

            }
        }

        /// <summary>
        /// Same rule as the ratio LostFocus handler, applied on every text change: a ratio
        /// different from its default switches the row to ratio mode.
        /// </summary>
        private void ZenrarenDecmalTextBoxEx_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null) return;
            if (SelectStaffCommissionModel == null)
            {
                return;
            }
            if (SelectStaffCommissionModel.Ratio == SelectStaffCommissionModel.DefaultRatio)
            {
                return;
            }
            SelectStaffCommissionModel.IsModification = true;
            SelectStaffCommissionModel.CommissionType = 1;
            SelectStaffCommissionModel.FixedMoney = 0;
            if (string.IsNullOrEmpty(txt.Text))
            {
                SelectStaffCommissionModel.Ratio = 0;
            }
        }
        /// <summary>
        /// 隐藏指定服务员列
        /// </summary>
        public void LoadedDataGrid()
        {
            // Hides the guest-attendant column; nothing in this control calls it, so the host
            // decides when.
            this.assignGuestColumn.Visibility = Visibility.Collapsed;
        }
    }
}

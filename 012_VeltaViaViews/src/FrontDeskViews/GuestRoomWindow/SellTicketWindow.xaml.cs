/*
 * Runs the dialog for selling a batch of numbered tickets for one service item. On load it fills
 * the salesperson list, the payment-method list and a generated bill number. Picking an item opens
 * a selection dialog and rebuilds the ticket rows from the code-digit and quantity boxes. Saving
 * rebuilds the rows again, may first run a payment window, then stores a header record and one
 * record per ticket linked by the header's key. It can also print both as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.TicketManagement;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using VeltaVia.Views.FrontDeskViews.Checkout;
using QuaviNex.Common;
using ElmeVia.Modules.PrintManagerHelper;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// SellTicketWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SellTicketWindow : WindowBase
    {
        /// <summary>
        /// Rows bound to the window through TicketRecordSurfaceList; replaced wholesale each time
        /// the rows are rebuilt.
        /// </summary>
        private List<ticket_record_surface> _ticketRecordSurfaceList;
        private List<emp_staff_info> _StaffList;
        private emp_staff_info _selectStaffModel;
        /// <summary>
        /// The service item chosen in the selection dialog; null until one is picked or after the
        /// dialog returns without a pick.
        /// </summary>
        private base_server_item_info m_currentSelectGoods;
        /// <summary>
        /// 卡券销售信息
        /// </summary>
        public List<ticket_record_surface> TicketRecordSurfaceList { get { return _ticketRecordSurfaceList; } set { _ticketRecordSurfaceList = value; OnPropertyChanged("TicketRecordSurfaceList"); } }
        /// <summary>
        /// Setter raises change notification so bound controls see a newly assigned list.
        /// </summary>
        public List<emp_staff_info> StaffList { get { return _StaffList; } set { _StaffList= value; OnPropertyChanged("StaffList"); } }
        public emp_staff_info SelectStaffModel { get { return _selectStaffModel; } set{ _selectStaffModel= value; OnPropertyChanged("SelectStaffModel"); } }
        /// <summary>
        /// The lists are created before InitializeComponent so they already exist when the
        /// XAML-defined controls are built.
        /// </summary>
        public SellTicketWindow()
        {
            TicketRecordSurfaceList = new List<ticket_record_surface>();
            StaffList = new List<emp_staff_info>();
            InitializeComponent();
        }
        /// <summary>
        /// The bill number is generated once per opening of the window and reused for payment and
        /// the saved header.
        /// </summary>
        private void window_loaded(object sender, RoutedEventArgs e)
        {
            InitStaffInfoList();
            InitComboBox();
            // 订单号
            this.textBoxBillNo.Text = GenerateOrderNo();
        }
        /// <summary>
        /// 初始化下拉
        /// </summary>
        private void InitComboBox()
        {
            // Item order matters: AddTicketInforModel checks index 4 and stores SelectedIndex as
            // the payment type, so reordering these changes saved codes.
            this.ZenrarenComboBoxCashierWay.Items.Add("现金");
            this.ZenrarenComboBoxCashierWay.Items.Add("支付宝");
            this.ZenrarenComboBoxCashierWay.Items.Add("微信");
            this.ZenrarenComboBoxCashierWay.Items.Add("刷卡");
            this.ZenrarenComboBoxCashierWay.Items.Add("斗拱");
            this.ZenrarenComboBoxCashierWay.SelectedIndex = 0;
        }
        /// <summary>
        /// 初始化员工
        /// </summary>
        private void InitStaffInfoList()
        {
            // A placeholder with an empty number goes first so the list opens on a prompt rather
            // than a real employee.
            emp_staff_info modelstaff = new emp_staff_info();
            modelstaff.v_name = "请选择业务员";
            modelstaff.v_no = "";
            StaffList.Add(modelstaff);
            StaffList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
        }
        /// <summary>
        /// 选择核销商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectWriteOffService(object sender, RoutedEventArgs e)
        {
            // Both boxes are validated before the dialog opens because ShowTicketDataGridList
            // needs a positive digit count and quantity to build rows.
            if (string.IsNullOrEmpty(this.textBoxCodingDigit.Text))
            {
                MessageBoxHelper.ShowErrorMessageBox("请输入编码位数", @"提示");
                return;
            }
            if (this.textBoxCodingDigit.InputValue <= 0M)
            {
                MessageBoxHelper.ShowErrorMessageBox("请输入正确的编码位数", @"提示");
                return;
            }
            if (string.IsNullOrEmpty(this.textBoxQuantity.Text))
            {
                MessageBoxHelper.ShowErrorMessageBox("请输入卡券数量", @"提示");
                return;
            }
            if (this.textBoxQuantity.InputValue <= 0M)
            {
                MessageBoxHelper.ShowErrorMessageBox("请输入正确的卡券数量", @"提示");
                return;
            }
            ServeCommoditySelect wn = new ServeCommoditySelect();
            wn.Owner = this;
            wn.ShowDialog();
            // A non-null pk means the user picked an item; the full item is then loaded by that
            // key.
            if (wn.m_currentSelectpk != null)
            {
                m_currentSelectGoods = GoodsManagement.Instance.GetServiceItemModel(wn.m_currentSelectpk.pk);
                if (m_currentSelectGoods != null)
                {
                    this.textBoxEntryName.Text = m_currentSelectGoods.v_name;
                    this.textBoxMoney.Text = m_currentSelectGoods.f_retail_price.ToString();
                    // Total is quantity times the unit price just written into textBoxMoney, e.g.
                    // 3 × 50 gives 150.
                    this.textBoxTotalMoney.Text = (this.textBoxQuantity.InputValue * this.textBoxMoney.InputValue).ToString();
                    TicketRecordSurfaceList.Clear();
                    ShowTicketDataGridList();
                }
            }
            else
            {
                // Closing the dialog without a pick clears the chosen item and its name box.
                m_currentSelectGoods = null;
                this.textBoxEntryName.Text = "";
            }
        }
        /// <summary>
        /// 显示卡券列表
        /// </summary>
        private void ShowTicketDataGridList()
        {
            // iLoop is never incremented, so every row gets amount 1 and its money equals the
            // retail price.
            int iLoop = 1;
            if (m_currentSelectGoods == null)
                return;
            // Builds "1" followed by (digits − 1) zeros, e.g. 4 digits gives "1000", the first
            // ticket number.
            string strLength = "1";
            int iLog = DataExtensions.ConvertObjectToInt(textBoxCodingDigit.InputValue);
            for (int i = 0; i < iLog - 1; i++)
            {
                strLength += "0";
            }
            int iStart = strLength.ConvertStringToInt();
            int iNum = DataExtensions.ConvertObjectToInt(this.textBoxQuantity.InputValue);
            List<ticket_record_surface> shopcartdishes = new List<ticket_record_surface>();
            for (int i = 0; i < iNum; i++)
            {
                ticket_record_surface item = new ticket_record_surface();
                item.f_amount = iLoop;
                item.f_price = m_currentSelectGoods.f_retail_price;
                item.f_money = item.f_amount * item.f_price;
                item.t_create_time = DateTime.Now;
                // Numbers run on from the start value, e.g. 4 digits and quantity 3 give kq1000,
                // kq1001, kq1002.
                item.v_ticket_no = "kq" + iStart;
                item.i_status = 0;
                item.i_operator_pk = PublicVariables.CurrentUser.pk;
                item.v_operator_name = PublicVariables.CurrentUser.v_name;
                shopcartdishes.Add(item);
                iStart++;
            }
            // Assigning through the property raises change notification for the new list.
            TicketRecordSurfaceList = shopcartdishes;
        }

        /// <summary>
        /// 卡券销售
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBoxName.Text))
            {
                MessageBoxHelper.ShowErrorMessageBox("请输入客户姓名", @"提示");
                return;
            }
            if (string.IsNullOrEmpty(this.textBoxContactNumber.Text))
            {
                MessageBoxHelper.ShowErrorMessageBox("请输入客户联系方式", @"提示");
                return;
            }
            // Rows and total are rebuilt from the current boxes so edits to quantity or digit
            // count after picking the item are applied.
            if (m_currentSelectGoods != null)
            {
                this.textBoxTotalMoney.Text = (this.textBoxQuantity.InputValue * this.textBoxMoney.InputValue).ToString();
                ShowTicketDataGridList();
            }
            // With no item ever picked the list stays empty and saving stops here.
            if (TicketRecordSurfaceList.Count <= 0)
            {
                MessageBoxHelper.ShowErrorMessageBox("空空如也暂未选择核销项目", @"提示");
                return;
            }
            // The window closes only on success; on failure it stays open with its inputs intact.
            bool bNext = AddTicketInforModel();
            if (bNext)
            {
                this.Close();
            }
            else
            {
                MessageBoxHelper.ShowErrorMessageBox("卡券添加失败", @"提示");
            }
        }
        /// <summary>
        /// 购买服务项目
        /// </summary>
        private bool AddTicketInforModel()
        {
            // 如果是斗拱支付，先唤起支付窗口
            if (this.ZenrarenComboBoxCashierWay.SelectedIndex == 4 && this.textBoxTotalMoney.InputValue > 0M)
            {
                // A null payment window aborts the sale before anything is stored.
                Checkout.TZXPayWindow paywindow = Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayWindow();
                if (paywindow == null)
                {
                    return false;
                }
                else
                {
                    // The payment window gets the total and the same bill number as the saved
                    // header.
                    paywindow.m_payMoney = this.textBoxTotalMoney.InputValue;
                    paywindow.m_InCheckout = false;
                    paywindow.currentBillsNo = this.textBoxBillNo.Text;
                    paywindow.Owner = PublicVariables.CurrentWindow;
                    paywindow.ShowDialog();
                    // The header is written only after a successful payment; a cancelled or failed
                    // payment returns false.
                    if (!paywindow.isPaySuccess)
                    {
                        return false;
                    }
                }
            }
            ticket_infor_surface model = new ticket_infor_surface();
            model.v_name = textBoxName.Text;
            model.v_telephone = textBoxContactNumber.Text;
            // Only null is checked, so whichever entry is selected, placeholder included, has its
            // values copied.
            if (SelectStaffModel != null)
            {
                model.i_yx_pk = SelectStaffModel.pk;
                model.v_yx_name = SelectStaffModel.v_name;
            }
            model.v_mark = textBoxRemarks.Text;
            model.v_no = textBoxBillNo.Text;
            model.f_amount = textBoxQuantity.InputValue;
            if (m_currentSelectGoods != null)
            {
                model.i_goods_pk = m_currentSelectGoods.pk;
                model.v_goods_name = m_currentSelectGoods.v_name;
            }
            model.f_price = textBoxMoney.InputValue;
            // The payment type is stored as the combo index, so it follows the item order set in
            // InitComboBox.
            model.i_payment_type = ZenrarenComboBoxCashierWay.SelectedIndex;
            model.f_money = textBoxTotalMoney.InputValue;
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.t_create_time = DateTime.Now;
            model.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
            model.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            int iTicketInfoPk = TicketInfoManager.Instance.AddTicketInforModel(model);
            // A key above zero counts as success; each ticket row is stamped with it so it links
            // to this header.
            if (iTicketInfoPk > 0)
            {
                foreach (var item in TicketRecordSurfaceList)
                {
                    item.i_ticket_info_surface_pk = iTicketInfoPk;
                    // 添加卡券记录
                    TicketInfoManager.Instance.AddTicketRecord(item);
                }
            }
            else
            {
                return false;
            }
            // 是否打印卡券
            if (zenrarenCheckBoxPrintVoucher.IsChecked.GetValueOrDefault())
            {
                // The print payload carries the header and all ticket rows under two fixed keys,
                // serialized to JSON.
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("TicketInforSurface", model);
                data.Add("TicketRecordSurfaceList", TicketRecordSurfaceList);
                PrintManager.TicketInfoPrint(JsonHelper.ToJson(data));
            }
            return true;
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExItem_Click(object sender, RoutedEventArgs e)
        {
            // The preview window is opened modal with no data passed from this window.
            TicketPrintWindow wn = new TicketPrintWindow();
            wn.Owner = this;
            wn.ShowDialog();
        }
        /// <summary>
        /// 生成订单号
        /// </summary>
        /// <returns></returns>
        private string GenerateOrderNo()
        {
            // Starts from a 14-digit timestamp; each try appends a random value from 1 to 98.
            string strNO = DateTime.Now.ToString("yyyyMMddHHmmss");
            Random random = new Random();
            // Each retry appends another number onto the string built so far, e.g. "…45" then
            // "…4517". The loop exits only when GetTicketInforModelNo returns true.
            while (true)
            {
                int num = random.Next(1, 99);
                strNO += num.ToString();
                bool check = TicketInfoManager.Instance.GetTicketInforModelNo(strNO);
                if (check)
                {
                    break;
                }
            }
            return strNO;
        }
    }
}

/*
 * Provides a dialog that either creates a new price scheme for a service item or edits an existing
 * one, depending on whether SelectPriceSchemeModel is set when the window loads. On load it fills
 * the payment-way list, then either copies the existing scheme into the controls or proposes the
 * next free scheme code. Picking a service item through a nested modal picker sets
 * m_currentItemInfo, which the save handler reads once CheckWritIsCorrect passes. Saving builds a
 * new record or overwrites the fields of the edited one, writes a system log entry on success and
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using GoodsManagement = GarviTro.BLL.GoodsManagement;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.PriceScheme
{
    /// <summary>
    /// AddPriceSchemeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddPriceSchemeWindow : WindowBase
    {
        public AddPriceSchemeWindow()
        {
            InitializeComponent();
        }




        /// <summary>
        /// 修改的价格方案
        /// </summary>
        public PriceSchemeModel SelectPriceSchemeModel = null;

        /// <summary>
        /// 选择的服务项目
        /// </summary>
        private base_server_item_info m_currentItemInfo = null;



        /// <summary>
        /// Setting the list raises a change notification for WayList, so anything bound to it on
        /// this window refreshes.
        /// </summary>
        public List<base_cashier_way> WayList { get { return _WayList; } set { _WayList = value; this.OnPropertyChanged("WayList"); } }
        private List<base_cashier_way> _WayList;


        /// <summary>
        /// The chosen payment way. Save copies its pk, v_payment_way and v_no into the scheme, and
        /// validation rejects null.
        /// </summary>
        public base_cashier_way SelectWayType { get { return _SelectWayType; } set { _SelectWayType = value; this.OnPropertyChanged("SelectWayType"); } }
        private base_cashier_way _SelectWayType;

        /// <summary>
        /// Runs on load, so SelectPriceSchemeModel must be assigned before the window is shown for
        /// the edit path to be taken.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults to the first way, so a new scheme has a payment way even if the user never
            // opens the list. A null or empty list leaves SelectWayType null, which validation
            // later rejects.
            WayList = CashierWayManager.Instance.GetCashierWayModelList();
            if (WayList != null&&WayList.Count>0)
            {
                SelectWayType = WayList.FirstOrDefault();
            }

            if (this.SelectPriceSchemeModel != null)
            {
                //方案服务项目不为空
                this.textBoxCode.IsReadOnly = true;
                // Stored flags are ints. Only 1 maps to checked; any other value leaves the box
                // unchecked.
                this.ckbAuto.IsChecked =(this.SelectPriceSchemeModel.ItemPriceScheme.i_enable==1)?true:false;
                this.textBoxCode.Text = SelectPriceSchemeModel.ItemPriceScheme.v_no;
                this.textBoxSchemeName.Text = SelectPriceSchemeModel.ItemPriceScheme.v_name;
                // The stored item pk is looked up again so m_currentItemInfo holds the item as if
                // the user had picked it, and saving without reselecting reuses it. If the lookup
                // returns null, validation blocks saving until an item is chosen.
                this.m_currentItemInfo = GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(SelectPriceSchemeModel.ItemPriceScheme.i_item_pk.Value);
                if (this.m_currentItemInfo != null)
                {
                    this.textBoxServerName.Text = this.m_currentItemInfo.v_name;
                }
                // Shows the price stored in the scheme. Saving, however, writes the item's current
                // f_retail_price.
                this.TextBoxServerMoney.Text = SelectPriceSchemeModel.ItemPriceScheme.f_item_price.ToString();
                this.textBoxServerOtherName.Text = SelectPriceSchemeModel.ItemPriceScheme.v_item_other_name;
                this.TextBoxServerNum.Text = SelectPriceSchemeModel.ItemPriceScheme.f_amount.ToString();
                this.TextBoxSchemeMoney.Text = SelectPriceSchemeModel.ItemPriceScheme.f_item_scheme_price.ToString();


                // Replaces the default first way with the scheme's stored payment way. If that pk
                // is not in the list, the first way stays selected.
                var SelectWay = WayList.FirstOrDefault(x => x.pk == SelectPriceSchemeModel.ItemPriceScheme.i_pay_type);
                if (SelectWay != null)
                {
                    SelectWayType = SelectWay;
                }
          
                this.ckbAutoPay.IsChecked = (SelectPriceSchemeModel.ItemPriceScheme.i_pay_auto_mode == 1) ? true : false;
                this.TzxTextBoxExRemark.Text= SelectPriceSchemeModel.ItemPriceScheme.v_ramart;
                this.ckbServerComm.IsChecked = (SelectPriceSchemeModel.ItemPriceScheme.i_enable_server_comm == 1) ? true : false;
                this.ckbCouponComm.IsChecked = (SelectPriceSchemeModel.ItemPriceScheme.i_enable_mark_comm == 1) ? true : false;

            }
            else
            {
                // A new scheme starts at code "1" and becomes one more than the highest numeric
                // v_no among existing schemes, provided that highest value is above zero.
                this.textBoxCode.Text = "1";
                var result = PriceSchemeManager.Instance.getPriceSchemeList();
                if (result != null && result.Count > 0)
                {
                    // Codes are sorted by their converted int value, not as strings. For example,
                    // "3", "12" and "7" give 12 as the highest and a proposed code of 13, whereas
                    // a string sort would have picked "7".
                    var model = result.OrderByDescending(x => x.v_no.ConvertStringToInt()).FirstOrDefault();
                    if (model != null)
                    {
                        var maxNo = model.v_no.ConvertStringToInt();
                        if (maxNo > 0)
                        {
                            this.textBoxCode.Text = (maxNo + 1).ToString();
                        }
                    }
                }
               
            }
        }



        /// <summary>
        /// 选择服务项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks, so m_currentSelectpk is read only after the picker has closed.
            ServeCommoditySelect m_ServeCommoditySelect = new ServeCommoditySelect();
            m_ServeCommoditySelect.Owner = this;
            m_ServeCommoditySelect.ShowDialog();
            // A selection reloads the full item by its pk. The price is prefilled from
            // f_retail_price, and the alias defaults to the item name.
            if (m_ServeCommoditySelect.m_currentSelectpk != null)
            {
                m_currentItemInfo = GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(m_ServeCommoditySelect.m_currentSelectpk.pk);
                if (m_currentItemInfo != null)
                {
                    this.textBoxServerName.Text = m_currentItemInfo.v_name;
                    this.TextBoxServerMoney.Text = m_currentItemInfo.f_retail_price.ToString();
                    this.textBoxServerOtherName.Text = m_currentItemInfo.v_name;
                }
            }
            else
            {
                // When the picker returns no selection, the item and its fields are cleared, so
                // validation will then ask for an item.
                m_currentItemInfo = null;
                this.textBoxServerName.Text = "";
                this.TextBoxServerMoney.Text = "";
                this.textBoxServerOtherName.Text = "";
            }

        }

        /// <summary>
        /// 添加或保存方案服务项目信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {

            // Nothing is saved unless every check passes. The checks also ensure m_currentItemInfo
            // and SelectWayType are non-null for the assignments below.
            var result = CheckWritIsCorrect();
            if (result == false)
                return;

            if (this.SelectPriceSchemeModel == null)
            {
               
               base_item_price_scheme PriceScheme = new base_item_price_scheme();
                // Quantity is taken from the box's InputValue and converted to int.
                PriceScheme.f_amount = this.TextBoxServerNum.InputValue.ConvertObjectToInt();
                PriceScheme.v_name = this.textBoxSchemeName.Text;
                PriceScheme.i_item_pk = this.m_currentItemInfo.pk;
                PriceScheme.v_item_no = this.m_currentItemInfo.v_no;
                PriceScheme.v_item_name = this.m_currentItemInfo.v_name;
                // Item number, name and price come from the selected item record, not from the
                // text boxes. Only the alias, scheme price, quantity and remark come from user
                // input.
                PriceScheme.f_item_price = this.m_currentItemInfo.f_retail_price;
                PriceScheme.v_no = this.textBoxCode.Text;
                PriceScheme.t_create_time = DateTime.Now;
                PriceScheme.f_item_scheme_price = this.TextBoxSchemeMoney.InputValue;
                PriceScheme.i_enable = (this.ckbAuto.IsChecked.GetValueOrDefault()) ? 1 : 0;
                // The operator recorded is whoever is in PublicVariables.CurrentUser at save time.
                PriceScheme.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                PriceScheme.v_operator_name = PublicVariables.CurrentUser.v_name;
                PriceScheme.i_pay_auto_mode = (this.ckbAutoPay.IsChecked.GetValueOrDefault()) ? 1 : 0;
                PriceScheme.i_pay_type = this.SelectWayType.pk;
                PriceScheme.v_item_other_name = this.textBoxServerOtherName.Text;
                PriceScheme.v_pay_name = this.SelectWayType.v_payment_way;
                PriceScheme.v_pay_no = this.SelectWayType.v_no;
                PriceScheme.v_ramart = this.TzxTextBoxExRemark.InputValue;
                PriceScheme.i_enable_server_comm = (this.ckbServerComm.IsChecked.GetValueOrDefault()) ? 1 : 0;
                PriceScheme.i_enable_mark_comm = (this.ckbCouponComm.IsChecked.GetValueOrDefault()) ? 1 : 0;

                // On failure the window stays open with the entered values, so the user can retry.
                // On success, a log entry names the operator and the scheme's name.
                result = PriceSchemeManager.Instance.addPriceScheme(PriceScheme);
                if (result != true)
                {
                    MessageBoxHelper.Show("创建会员折扣方案服务项目失败！", "提示");
                    return;
                }
                else
                {
                    var content = string.Format("【{0}】【{1}】创建了【{2}】会员折扣方案服务项目", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, PriceScheme.v_name);
                    SystemLogger.InsertLoggerToSystem("系统日志", content);
                    this.Close();
                }
            }
            else
            {
                // Editing assigns directly onto the scheme object held by SelectPriceSchemeModel
                // before the update call, so that object already carries the new values whatever
                // UpdatePriceScheme returns. v_no is not reassigned, matching the read-only code
                // box.
                SelectPriceSchemeModel.ItemPriceScheme.f_amount = this.TextBoxServerNum.InputValue.ConvertObjectToInt();
                SelectPriceSchemeModel.ItemPriceScheme.v_name = this.textBoxSchemeName.Text;
                SelectPriceSchemeModel.ItemPriceScheme.i_item_pk = this.m_currentItemInfo.pk;
                SelectPriceSchemeModel.ItemPriceScheme.v_item_no = this.m_currentItemInfo.v_no;
                SelectPriceSchemeModel.ItemPriceScheme.v_item_name = this.m_currentItemInfo.v_name;
                SelectPriceSchemeModel.ItemPriceScheme.f_item_price = this.m_currentItemInfo.f_retail_price;
                SelectPriceSchemeModel.ItemPriceScheme.t_create_time = DateTime.Now;
                SelectPriceSchemeModel.ItemPriceScheme.f_item_scheme_price = this.TextBoxSchemeMoney.InputValue;
                SelectPriceSchemeModel.ItemPriceScheme.i_enable = (this.ckbAuto.IsChecked.GetValueOrDefault()) ? 1 : 0;
                SelectPriceSchemeModel.ItemPriceScheme.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                SelectPriceSchemeModel.ItemPriceScheme.v_operator_name = PublicVariables.CurrentUser.v_name;
                SelectPriceSchemeModel.ItemPriceScheme.i_pay_auto_mode = (this.ckbAutoPay.IsChecked.GetValueOrDefault()) ? 1 : 0;
                SelectPriceSchemeModel.ItemPriceScheme.i_pay_type = this.SelectWayType.pk;
                SelectPriceSchemeModel.ItemPriceScheme.v_item_other_name = this.textBoxServerOtherName.Text;
                SelectPriceSchemeModel.ItemPriceScheme.v_pay_name = this.SelectWayType.v_payment_way;
                SelectPriceSchemeModel.ItemPriceScheme.v_pay_no = this.SelectWayType.v_no;
                SelectPriceSchemeModel.ItemPriceScheme.v_ramart = this.TzxTextBoxExRemark.InputValue;
                SelectPriceSchemeModel.ItemPriceScheme.i_enable_server_comm = (this.ckbServerComm.IsChecked.GetValueOrDefault()) ? 1 : 0;
                SelectPriceSchemeModel.ItemPriceScheme.i_enable_mark_comm = (this.ckbCouponComm.IsChecked.GetValueOrDefault()) ? 1 : 0;

                // As with creation, a failed update shows a message and keeps the window open.
                result = PriceSchemeManager.Instance.UpdatePriceScheme(this.SelectPriceSchemeModel.ItemPriceScheme);
                if (result != true)
                {
                    MessageBoxHelper.Show("修改会员折扣方案服务项目失败！", "提示");
                    return;
                }
                else
                {
                    // The edit log identifies the scheme by its code v_no, while the create log
                    // uses the scheme name.
                    var content = string.Format("【{0}】【{1}】修改了【{2}】会员折扣方案服务项目", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectPriceSchemeModel.ItemPriceScheme.v_no);
                    SystemLogger.InsertLoggerToSystem("系统日志", content);
                    this.Close();
                }
            }

        }

        /// <summary>
        /// 验证数据的正确
        /// </summary>
        /// <returns></returns>
        private bool CheckWritIsCorrect()
        {
            // Checks run in a fixed order and stop at the first failure, showing exactly one
            // message. The order therefore decides which message appears when several fields are
            // empty.
            bool check = true;

            if (string.IsNullOrEmpty(this.textBoxSchemeName.Text))
            {
                MessageBoxHelper.Show("方案名称不能为空！", "提示");
                check = false;

                return check;
            }

            // Only emptiness is tested for the text fields. Their content is not parsed here.
            if (string.IsNullOrEmpty(this.TextBoxServerMoney.Text))
            {
                MessageBoxHelper.Show("服务项目金额不能为空！", "提示");
                check = false;

                return check;
            }

            if (string.IsNullOrEmpty(this.textBoxServerOtherName.Text))
            {
                MessageBoxHelper.Show("服务项目别名不能为空！", "提示");
                check = false;

                return check;
            }

            if (string.IsNullOrEmpty(this.TextBoxServerNum.Text))
            {
                MessageBoxHelper.Show("服务项目数量不能为空！", "提示");
                check = false;

                return check;
            }
            if (string.IsNullOrEmpty(this.TextBoxSchemeMoney.Text))
            {
                MessageBoxHelper.Show("服务项目优惠价格不能为空！", "提示");
                check = false;

                return check;
            }
            if (string.IsNullOrEmpty(this.TextBoxSchemeMoney.Text))
            {
                MessageBoxHelper.Show("服务项目优惠价格不能为空！", "提示");
                check = false;

                return check;
            }

            // Save reads pk, v_payment_way and v_no from SelectWayType. It is null when the
            // payment-way list loaded empty.
            if (this.SelectWayType == null)
            {
                MessageBoxHelper.Show("方案支付方式不能为空！", "提示");
                check = false;

                return check;
            }



            // Save reads pk, v_no, v_name and f_retail_price from this item, so it must be set,
            // either by the picker or by the edit-path lookup.
            if (m_currentItemInfo == null)
            {
                MessageBoxHelper.Show("请选择方案服务项目！", "提示");
                check = false;

                return check;
            }

            return check;
        }



        /// <summary>
        /// The null checks matter because a checked event set in XAML can fire during
        /// InitializeComponent, before later named elements are assigned.
        /// </summary>
        private void ckbAutoPay_Checked(object sender, RoutedEventArgs e)
        {
            if (this.lbPayType != null)
            {
                this.lbPayType.Visibility = Visibility.Visible;
            }
            if (this.TzxComboBoxCashierWay != null)
            {
                this.TzxComboBoxCashierWay.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hidden keeps the layout space, unlike Collapsed. The payment way is still saved from
        /// SelectWayType whatever the visibility.
        /// </summary>
        private void ckbAutoPay_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.lbPayType != null)
            {
                this.lbPayType.Visibility = Visibility.Hidden;
            }
            if (this.TzxComboBoxCashierWay != null)
            {
                this.TzxComboBoxCashierWay.Visibility = Visibility.Hidden;
            }
        }
    }
}

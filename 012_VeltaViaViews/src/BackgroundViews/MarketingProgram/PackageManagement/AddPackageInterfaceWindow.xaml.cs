/*
 * Lets a user create a new sale package, or edit an existing one, together with its detail rows,
 * and stores them through MarketingProgramManager. The caller sets m_isEdit and m_packageDataModel
 * after construction; WindowBase_Loaded then either copies the stored package and its details into
 * the form, GoodItemList and m_packageItemList, or proposes the next package number and serial
 * number. selectBtn_Click hands m_packageItemList to a selection dialog and rebuilds the grid rows
 * from its result. confirmBtn_Click validates the form, rejects a duplicate auto-combination
 * serial number, writes the package before its details, notifies WebServiceManager and closes the
 * window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Views.BackgroundViews.BaseInfo;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.PackageManagement
{
    /// <summary>
    /// AddPackageInterfaceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddPackageInterfaceWindow : WindowBase
    {
        /// <summary>
        /// Items passed to SelectPackageProjectWindow as the current selection and replaced by its
        /// result; in edit mode WindowBase_Loaded rebuilds it from the stored detail rows.
        /// </summary>
        public List<GoodItemInfo> m_packageItemList;
        /// <summary>
        /// Read by WindowBase_Loaded and confirmBtn_Click; confirmBtn_Click writes to
        /// m_packageDataModel without a null check whenever this is true.
        /// </summary>
        public bool m_isEdit;
        public sale_package_data m_packageDataModel;

        /// <summary>
        /// Rows shown in the grid; each wraps a sale_package_detail that confirmBtn_Click saves as
        /// is.
        /// </summary>
        ObservableCollection<GoodItemModel> m_goodItemList = new ObservableCollection<GoodItemModel>();
        /// <summary>
        /// 组合详细列表
        /// </summary>
        public ObservableCollection<GoodItemModel> GoodItemList
        {
            get
            {
                return m_goodItemList;
            }
            set
            {
                m_goodItemList = value;
                // Notifies only when the whole collection is replaced; adding and removing rows
                // relies on ObservableCollection's own change events.
                this.OnPropertyChanged("GoodItemList");
            }
        }

        /// <summary>
        /// 是否添加成功
        /// </summary>
        private bool m_isAdd = false;

        /// <summary>
        /// 是否修改成功
        /// </summary>
        private bool m_isUpdate = false;
        /// <summary>
        /// The public fields are reset here, so a caller must set them after construction and
        /// before the window loads.
        /// </summary>
        public AddPackageInterfaceWindow()
        {
            m_packageItemList = new List<GoodItemInfo>();
            m_isEdit = false;
            m_packageDataModel = null;
            InitializeComponent();
            // Runs after InitializeComponent because it changes the visibility of named controls
            // that InitializeComponent creates.
            SetShowVersionLlitem();
        }

        /// <summary>
        /// Each row's IsChecked becomes that detail's i_default (1 or 0) when the package is saved.
        /// </summary>
        private void checkBoxSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            if (GoodItemList != null && GoodItemList.Count > 0)
            {
                foreach (var item in GoodItemList)
                {
                    item.IsChecked = true;
                }
            }
        }

        private void checkBoxSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            if (GoodItemList != null && GoodItemList.Count > 0)
            {
                foreach (var item in GoodItemList)
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// The short code is regenerated from the name on every change, which overwrites any code
        /// typed by hand earlier.
        /// </summary>
        private void tzxTextBoxExPackageName_TextChanged(object sender, TextChangedEventArgs e)
        {
            string spellCode = VeltaVia.Modules.Common.PinYinLogogramToString.GetSpellCode(this.tzxTextBoxExPackageName.InputValue);
            this.tzxTextBoxExPackageCode.Text = spellCode;
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void confirmBtn_Click(object sender, RoutedEventArgs e)
        {
            #region 验证
            // Each failed check shows a message and returns, so nothing is written and the window
            // stays open. The total only has to be non-empty; text that does not parse is stored
            // as 0 further down.
            if (string.IsNullOrEmpty(this.tzxTextBoxExPackageName.InputValue))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("名称不能为空!", "提示");
                return;
            }
            if (string.IsNullOrEmpty(this.TextBoxTotalMoney.Text))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("总金额不能为空!", "提示");
                return;
            }
            if (GoodItemList == null || GoodItemList.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("套餐详细不可以为空!", "提示");
                return;
            }

            // All stored packages, fetched once and used only for the serial-number uniqueness
            // check in either branch.
            List<sale_package_data> list = MarketingProgramManager.Instance.GetPackageDataModelList();
            #endregion
            if (m_isEdit)
            {
                // The existing model object is changed in place, and its creation time and
                // operator are replaced with the current time and user.
                m_packageDataModel.v_name = this.tzxTextBoxExPackageName.Text.Trim();
                m_packageDataModel.t_create_time = System.DateTime.Now;
                m_packageDataModel.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                m_packageDataModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                m_packageDataModel.v_shortcodes = this.tzxTextBoxExPackageCode.Text.Trim();
                decimal money = 0;//总金额
                // TryParse leaves 0 when the text is not a number, e.g. "12a" is saved as a price
                // of 0.
                decimal.TryParse(this.TextBoxTotalMoney.Text.Trim(), out money);
                m_packageDataModel.f_price = money;
                decimal memPriceFist = 0;//会员价一
                decimal.TryParse(this.TextBoxMemPriceFist.Text.Trim(), out memPriceFist);
                m_packageDataModel.f_mem_price = memPriceFist;
                // The second and third member prices come from the controls' InputValue rather
                // than from parsed text.
                m_packageDataModel.f_mem_price2 = this.TextBoxMemPriceSecond.InputValue;
                m_packageDataModel.f_mem_price3 = this.TextBoxMemPriceThird.InputValue;
                decimal costPrice = 0;//成本价
                decimal.TryParse(this.TextBoxCostPrice.Text.Trim(), out costPrice);
                m_packageDataModel.f_cost_price = costPrice;
                decimal integralNumber = 0;//积分所需数量
                decimal.TryParse(this.TextBoxIntegralNumber.Text.Trim(), out integralNumber);
                m_packageDataModel.f_integral_number = integralNumber;

                // The index follows the two entries that WindowBase_Loaded adds to this combo box,
                // in that order.
                m_packageDataModel.i_checkout_combination_type = this.tzxComboeBoxCombinType.SelectedIndex;//结账套餐优先项
                m_packageDataModel.i_enable_integral = this.ckbEnableIntegral.IsChecked == true ? 1 : 0;//积分使用

                m_packageDataModel.i_zengsong_flag = this.CheckBoxsFreeOrNot.IsChecked == true ? 1 : 0;//赠送
                m_packageDataModel.i_checkout_modif_price_flag = this.CheckBoxsChangeUnitPrice.IsChecked == true ? 1 : 0;//结账可修改价格
                m_packageDataModel.i_checkout_combination_flag = this.CheckBoxsAutomaticPackage.IsChecked == true ? 1 : 0;//自动组合套餐
                m_packageDataModel.i_checkout_coupons_flag = this.CheckBoxsParticipatingCouponDiscount.IsChecked == true ? 1 : 0;//该套餐是否参与优惠券

                m_packageDataModel.i_zdxf = this.CheckBoxsZDXF.IsChecked == true ? 1 : 0;//该套餐是否成为自动消费的项目

                m_packageDataModel.i_jm_tickets = this.CheckBoxsJMTickets.IsChecked == true ? 1 : 0;//该套餐是否是洗浴卷

                int serialNumber = 0;//自动组合套餐的序号
                // Text that is not a number gives serial number 0, which is then checked like any
                // other value.
                int.TryParse(this.TextBoxsPackageSerialNumber.Text.Trim(), out serialNumber);
                m_packageDataModel.i_auto_combination_combo_number = serialNumber;

                if (list != null && list.Count > 0)
                {
                    // In edit mode a stored package counts as a conflict only when its pk differs,
                    // so keeping the package's own serial passes. Example: editing pk 5 with
                    // serial 21 is allowed when pk 5 holds 21, and rejected when pk 7 holds 21.
                    // Returning here leaves the assignments above on m_packageDataModel in memory,
                    // but nothing is written.
                    sale_package_data model = list.Where(x => x.i_auto_combination_combo_number == serialNumber).FirstOrDefault();
                    if (model != null && model.pk != m_packageDataModel.pk)
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("自动组合套餐的序列号已存在!", "提示");
                        return;
                    }
                }


                m_packageDataModel.i_enabled_item_auto_combination_combo_flag = this.CheckBoxsCombinePackage.IsChecked == true ? 1 : 0;//启用该项目自动组合套餐

                // When the flag is set and the amount converts to 0, the amount defaults to the
                // number of grid rows. Example: three rows and a blank box give 3. The validation
                // above has already returned on an empty grid, so the row count is at least 1
                // here.
                int combinePackageAmount = DataExtensions.ConvertStringToInt(this.TextBoxsCombinePackage.Text.Trim());//组合套餐的数量
                if (m_packageDataModel.i_enabled_item_auto_combination_combo_flag == 1)
                {
                    if (combinePackageAmount == 0)
                    {
                        if (GoodItemList != null && GoodItemList.Count > 0)
                        {
                            combinePackageAmount = GoodItemList.Count;
                        }
                    }
                }
                m_packageDataModel.i_enabled_item_auto_combination_combo_amount = combinePackageAmount;//启用该项目自动组合套餐的数量

                // The package row is written before its detail rows are replaced.
                MarketingProgramManager.Instance.UpdatePackageData(m_packageDataModel);
                m_isUpdate = true;
                // In edit mode, the stored detail rows are replaced by the grid rows, also when the
                // stored package has no detail rows yet.
                List<sale_package_detail> detailList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(m_packageDataModel.v_no);
                // A null result is treated as an empty list, so the deletion loop simply does
                // nothing.
                if (detailList == null)
                {
                    detailList = new List<sale_package_detail>();
                }
                //先删除
                foreach (sale_package_detail modelItem in detailList)
                {
                    // Every stored detail is deleted by pk before the grid rows are added back, so
                    // rows removed in the grid do not remain and rows that were kept are not
                    // stored twice.
                    MarketingProgramManager.Instance.DeletePackageDetail(modelItem.pk);
                }

                if (GoodItemList != null && GoodItemList.Count > 0)
                {
                    foreach (var item in GoodItemList)
                    {
                        // In edit mode the package-number box is read-only and holds
                        // m_packageDataModel.v_no, so the details stay linked to this package.
                        item.PackageDetailModel.v_package_no = this.tzxTextBoxExPackageNo.Text.Trim();
                        item.PackageDetailModel.i_default = item.IsChecked == true ? 1 : 0;
                        // Rows of type 1 (shown as "项目" and disabled in the grid) have these three
                        // commission values set to 0; the call, select and add-bell values are
                        // kept.
                        if (item.PackageDetailModel.i_type == 1)
                        {
                            item.PackageDetailModel.f_fzdk_tc = 0;
                            item.PackageDetailModel.f_jb_tc = 0;
                            item.PackageDetailModel.f_zdk_tc = 0;
                        }
                        MarketingProgramManager.Instance.AddPackageDetail(item.PackageDetailModel);

                    }
                    m_isUpdate = true;
                }

                // m_isUpdate is already true from the line after UpdatePackageData, so the server
                // is notified with the package number and the message is shown whenever this
                // branch gets this far.
                if (m_isUpdate)
                {
                    WebServiceManager.Instance.UpdateCombinationPackage(m_packageDataModel.v_no);
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("恭喜你!核销套餐信息修改成功!", "提示");
                }
            }
            else
            {
                // The new package's number is whatever the number box holds: WindowBase_Loaded
                // proposes it, but the user can edit it in add mode.
                sale_package_data model = new sale_package_data();
                model.v_no = this.tzxTextBoxExPackageNo.Text.Trim();
                model.v_name = this.tzxTextBoxExPackageName.Text.Trim();
                model.t_create_time = System.DateTime.Now;
                model.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                model.v_shortcodes = this.tzxTextBoxExPackageCode.Text.Trim();

                decimal money = 0;//总金额
                decimal.TryParse(this.TextBoxTotalMoney.Text.Trim(), out money);
                model.f_price = money;
                decimal memPriceFist = 0;//会员价一
                decimal.TryParse(this.TextBoxMemPriceFist.Text.Trim(), out memPriceFist);
                model.f_mem_price = memPriceFist;
                model.f_mem_price2 = this.TextBoxMemPriceSecond.InputValue;
                model.f_mem_price3 = this.TextBoxMemPriceThird.InputValue;
                decimal costPrice = 0;//成本价
                decimal.TryParse(this.TextBoxCostPrice.Text.Trim(), out costPrice);
                model.f_cost_price = costPrice;
                decimal integralNumber = 0;//积分所需数量
                decimal.TryParse(this.TextBoxIntegralNumber.Text.Trim(), out integralNumber);
                model.f_integral_number = integralNumber;

                model.i_checkout_combination_type = this.tzxComboeBoxCombinType.SelectedIndex;//结账套餐优先项
                model.i_enable_integral = this.ckbEnableIntegral.IsChecked == true ? 1 : 0;//积分使用

                model.i_zengsong_flag = this.CheckBoxsFreeOrNot.IsChecked == true ? 1 : 0;//赠送

                model.i_checkout_modif_price_flag = this.CheckBoxsChangeUnitPrice.IsChecked == true ? 1 : 0;//结账可修改价格
                model.i_checkout_combination_flag = this.CheckBoxsAutomaticPackage.IsChecked == true ? 1 : 0;//自动组合套餐

                model.i_checkout_coupons_flag = this.CheckBoxsParticipatingCouponDiscount.IsChecked == true ? 1 : 0;//该套餐是否参与优惠券

                model.i_zdxf = this.CheckBoxsZDXF.IsChecked == true ? 1 : 0;//该套餐是否成为自动消费的项目

                model.i_jm_tickets = this.CheckBoxsJMTickets.IsChecked == true ? 1 : 0;//该套餐是否是洗浴卷

                int serialNumber = 0;//自动组合套餐的序号
                int.TryParse(this.TextBoxsPackageSerialNumber.Text.Trim(), out serialNumber);
                model.i_auto_combination_combo_number = serialNumber;
                if (list != null && list.Count > 0)
                {
                    // In add mode any stored package with the same serial number blocks the save.
                    // The model above has not been written yet.
                    sale_package_data modelInfo = list.Where(x => x.i_auto_combination_combo_number == serialNumber).FirstOrDefault();
                    if (modelInfo != null)
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("自动组合套餐的序列号已存在!", "提示");
                        return;
                    }
                }

                model.i_enabled_item_auto_combination_combo_flag = this.CheckBoxsCombinePackage.IsChecked == true ? 1 : 0;//启用该项目自动组合套餐

                int combinePackageAmount = DataExtensions.ConvertStringToInt(this.TextBoxsCombinePackage.Text.Trim());//组合套餐的数量
                if (model.i_enabled_item_auto_combination_combo_flag == 1)
                {
                    if (combinePackageAmount == 0)
                    {
                        if (GoodItemList != null && GoodItemList.Count > 0)
                        {
                            combinePackageAmount = GoodItemList.Count;
                        }
                    }
                }
                model.i_enabled_item_auto_combination_combo_amount = combinePackageAmount;//启用该项目自动组合套餐的数量

                // The package row is written first; its details are then linked to it through
                // v_package_no.
                MarketingProgramManager.Instance.AddPackageData(model);
                m_isAdd = true;
                if (GoodItemList != null && GoodItemList.Count > 0)
                {
                    foreach (var item in GoodItemList)
                    {
                        item.PackageDetailModel.v_package_no = this.tzxTextBoxExPackageNo.Text.Trim();
                        item.PackageDetailModel.i_default = item.IsChecked == true ? 1 : 0;
                        if (item.PackageDetailModel.i_type == 1)
                        {
                            item.PackageDetailModel.f_fzdk_tc = 0;
                            item.PackageDetailModel.f_jb_tc = 0;
                            item.PackageDetailModel.f_zdk_tc = 0;
                        }
                        MarketingProgramManager.Instance.AddPackageDetail(item.PackageDetailModel);

                    }
                    m_isAdd = true;
                }

                if (m_isAdd)
                {
                    // The server is notified with the new package's number before the success
                    // message is shown.
                    WebServiceManager.Instance.AddCombinationPackage(model.v_no);
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("恭喜你!核销套餐添加成功!", "提示");
                }
            }
           
            // Reached after either branch finishes saving; the validation and serial-number
            // failures return earlier and keep the window open.
            this.Close();
        }

        /// <summary>
        /// 删除选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the grid row is removed. m_packageItemList keeps the item, so the next
            // selection dialog still starts with it, and the stored data changes only on confirm.
            GoodItemModel selModel = this.dataGrid.SelectedItem as GoodItemModel;
            if (selModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请选择编辑的条目!", "提示");
                return;
            }
            GoodItemList.Remove(selModel);
            // Forces the grid to re-read its rows after the removal.
            this.dataGrid.Items.Refresh();
        }

        /// <summary>
        /// 选择商品信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectBtn_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the current selection list, so it opens with the items already
            // chosen.
            SelectPackageProjectWindow window = new SelectPackageProjectWindow();
            window.m_SelectItemList = m_packageItemList;
            window.Owner = this;
            window.IsShowPackage = false;
            window.ShowDialog();

            // The log entry is written after the dialog closes, whether the user confirmed or
            // cancelled.
            string logInfo = string.Format("操作人:{0}({1})进行了套餐选择商品的动作!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.BACKGROUND_MARKETING_PROGRAM, logInfo, 0);

            if (window.DialogResult == true)
            {
                // On confirm the grid is cleared and rebuilt from the returned list, so default
                // checkboxes and other row edits made earlier are lost.
                GoodItemList.Clear();
                m_packageItemList = window.m_SelectItemList;
                foreach (var item in m_packageItemList)
                {
                    GoodItemModel model = new GoodItemModel();
                    model.PackageDetailModel.i_good_pk = item.pk;
                    model.PackageDetailModel.i_good_type_pk = item.i_type_pk;
                    model.PackageDetailModel.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                    model.PackageDetailModel.i_type = item.type;
                    // Type 1 items are labelled as projects and their rows disabled; every other
                    // type is a goods row and stays enabled.
                    if (item.type == 1)
                    {
                        model.v_type = "项目";
                        model.IsEnabled = false;
                    }
                    else
                    {
                        model.v_type = "商品";
                        model.IsEnabled = true;
                    }
                    model.PackageDetailModel.t_create_time = System.DateTime.Now;
                    model.PackageDetailModel.i_count = item.i_count;
                    // The stored price is the line total, retail price times count, or null when
                    // there is no retail price. Example: retail 25 and count 2 give 50;
                    // WindowBase_Loaded divides it back to 25.
                    model.PackageDetailModel.f_price = item.f_retail_price != null ? item.f_retail_price * item.i_count : null;
                    model.PackageDetailModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                    model.PackageDetailModel.v_good_name = item.v_name;
                    model.PackageDetailModel.v_good_no = item.v_no;
                    model.PackageDetailModel.v_good_type_name = item.v_type_name;
                    // The commission values are copied from the selected item and saved with the
                    // detail; for type 1 rows, confirmBtn_Click later zeroes three of them.
                    model.PackageDetailModel.f_fzdk_tc = item.fzdktc;
                    model.PackageDetailModel.f_zdk_tc = item.zdktc;
                    model.PackageDetailModel.f_jb_tc = item.jbtc;
                    model.PackageDetailModel.f_call_tc = item.calltc;
                    model.PackageDetailModel.f_select_tc = item.selecttc;
                    model.PackageDetailModel.f_addBell_tc = item.addBelltc;
                    GoodItemList.Add(model);
                }
            }
            // Runs even when the dialog was cancelled, so the grid is redrawn either way.
            this.dataGrid.Items.Refresh();
        }

        /// <summary>
        /// 套餐窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception in loading is logged by the catch below, and the window stays open
            // with whatever was filled in before the error.
            try
            {
                // The combo box entries are added here, and their order defines the values stored
                // in i_checkout_combination_type.
                this.tzxComboeBoxCombinType.Items.Clear();
                this.tzxComboeBoxCombinType.Items.Add("包月优先");
                this.tzxComboeBoxCombinType.Items.Add("套餐优先");
                this.tzxComboeBoxCombinType.SelectedIndex = 0;
                this.tzxTextBoxExPackageName.Focus();
                // Edit mode needs both the flag and a model; when the flag is set but the model is
                // null, the add branch runs and proposes a new number.
                if (m_isEdit && m_packageDataModel != null)
                {
                    //编辑时赋值
                    this.tzxComboeBoxCombinType.SelectedIndex = m_packageDataModel.i_checkout_combination_type.Value;
                    // The number is locked in edit mode because confirmBtn_Click links the detail
                    // rows to this package through it.
                    this.tzxTextBoxExPackageNo.IsReadOnly = true;
                    this.tzxTextBoxExPackageNo.Text = m_packageDataModel.v_no;
                    // Amounts are shown with two decimals, e.g. 12.5 is shown as "12.50".
                    this.TextBoxCostPrice.Text = m_packageDataModel.f_cost_price.ToString("0.00");
                    this.TextBoxIntegralNumber.Text = m_packageDataModel.f_integral_number.ToString("0.00");
                    this.TextBoxMemPriceFist.Text = m_packageDataModel.f_mem_price.ToString("0.00");
                    this.TextBoxMemPriceSecond.Text = m_packageDataModel.f_mem_price2.ToString("0.00");
                    this.TextBoxMemPriceThird.Text = m_packageDataModel.f_mem_price3.ToString("0.00");
                    this.TextBoxTotalMoney.Text = m_packageDataModel.f_price.ToString("0.00");
                    this.tzxTextBoxExPackageName.Text = m_packageDataModel.v_name;
                    // Set after the name so that, if assigning the name raises TextChanged and
                    // regenerates the code, the stored short code is what the box finally holds.
                    this.tzxTextBoxExPackageCode.Text = m_packageDataModel.v_shortcodes;

                    this.ckbEnableIntegral.IsChecked = m_packageDataModel.i_enable_integral == 1 ? true : false;
                    this.CheckBoxsFreeOrNot.IsChecked = m_packageDataModel.i_zengsong_flag == 1 ? true : false;//赠送
                    this.CheckBoxsChangeUnitPrice.IsChecked = m_packageDataModel.i_checkout_modif_price_flag == 1 ? true : false;//结账可修改价格
                    this.TextBoxsPackageSerialNumber.Text = m_packageDataModel.i_auto_combination_combo_number.ToString();//自动组合套餐序列号
                    this.CheckBoxsAutomaticPackage.IsChecked = m_packageDataModel.i_checkout_combination_flag == 1 ? true : false;//自动组合套餐
                    this.CheckBoxsCombinePackage.IsChecked = m_packageDataModel.i_enabled_item_auto_combination_combo_flag == 1 ? true : false;//启用该项目自动组合套餐
                    this.TextBoxsCombinePackage.Text = m_packageDataModel.i_enabled_item_auto_combination_combo_amount.ToString();//启用该项目自动组合套餐的数量
                    this.CheckBoxsParticipatingCouponDiscount.IsChecked = m_packageDataModel.i_checkout_coupons_flag == 1 ? true : false;//该套餐是否参与优惠券
                    this.CheckBoxsZDXF.IsChecked = m_packageDataModel.i_zdxf == 1 ? true : false;//该套餐是否成为自动消费的项目
                    this.CheckBoxsJMTickets.IsChecked = m_packageDataModel.i_jm_tickets == 1 ? true : false;//该套餐是否是洗浴卷

                    // A null result returns early, leaving the grid empty and m_packageItemList
                    // unchanged.
                    List<sale_package_detail> detailList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(m_packageDataModel.v_no);
                    if (detailList == null)
                    {
                        return;
                    }
                    GoodItemInfo model = null;
                    // Cleared so that the selection list mirrors the stored details exactly.
                    m_packageItemList.Clear();
                    foreach (var item in detailList)
                    {
                        GoodItemModel mode = new GoodItemModel();
                        // The grid row wraps the stored detail object itself, so confirmBtn_Click
                        // saves these same objects again after deleting their stored copies.
                        mode.PackageDetailModel = item;
                        mode.IsChecked = item.i_default.Value == 1 ? true : false;
                        if (item.i_type == 1)
                        {
                            mode.v_type = "项目";
                            mode.IsEnabled = false;
                        }
                        else
                        {
                            mode.v_type = "商品";
                            mode.IsEnabled = true;
                        }
                        GoodItemList.Add(mode);

                        model = new GoodItemInfo();
                        model.pk = item.i_good_pk.Value;
                        // Built from the detail pk and its type, e.g. pk 8 and type 1 give "8_1".
                        model.v_guid = item.pk + "_" + item.i_type;
                        model.i_type_pk = item.i_good_type_pk.Value;
                        model.v_no = item.v_good_no;
                        model.v_name = item.v_good_name;
                        model.v_type_name = item.v_good_type_name;
                        // Turns the stored line total back into a unit price, e.g. 50 for count 2
                        // gives 25; a count of 0 or null keeps the total.
                        model.f_retail_price = item.i_count > 0 ? item.f_price / item.i_count : item.f_price;
                        model.type = item.i_type.Value;
                        // Overwritten a few lines below with the stored count, which is the value
                        // that remains.
                        model.i_count = 1;
                        model.zdktc = item.f_zdk_tc.Value;
                        model.fzdktc = item.f_fzdk_tc.Value;
                        model.jbtc = item.f_jb_tc.Value;
                        model.i_count = item.i_count.Value;
                        model.calltc = item.f_call_tc.Value;
                        model.selecttc = item.f_select_tc.Value;
                        model.addBelltc = item.f_addBell_tc.Value;
                        m_packageItemList.Add(model);
                    }
                }
                else
                {
                    // In add mode the next free package number and auto-combination serial number
                    // are proposed.
                    List<sale_package_data> list = MarketingProgramManager.Instance.GetPackageDataModelList();
                    #region 套餐编号默认
                    // Packages are ordered by number length and then by text, so numeric strings
                    // compare as numbers: "9" and "10" pick "10", and the proposal becomes "11". A
                    // number that is not an integer makes int.Parse throw, and the catch then
                    // leaves the number box and the serial number unset.
                    sale_package_data modelRr = list.OrderByDescending(y => y.v_no == null ? 0 : y.v_no.Length).ThenByDescending(y => y.v_no).FirstOrDefault();
                    if (modelRr == null)
                    {
                        this.tzxTextBoxExPackageNo.Text = "1";
                    }
                    else
                    {
                        this.tzxTextBoxExPackageNo.Text = (int.Parse(modelRr.v_no) + 1).ToString();
                    }
                    #endregion

                    #region 组合自动生成序列号
                    // The serial number proposed is the highest stored serial plus one, e.g. 23
                    // gives 24.
                    sale_package_data modelYy = list.OrderByDescending(y => y.i_auto_combination_combo_number).FirstOrDefault();
                    if (modelYy != null)
                    {
                        this.TextBoxsPackageSerialNumber.Text = (modelYy.i_auto_combination_combo_number + 1).ToString();
                    }
                    else
                    {
                        // Used as the first serial number when no packages exist.
                        this.TextBoxsPackageSerialNumber.Text = "20";
                    }
                    #endregion

                }


            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message.
                string errorInfo = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), Constants.BACKGROUND_MARKETING_PROGRAM + "!" + errorInfo, ex);
            }
        }

        /// <summary>
        /// 会员价列表弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MemPrice_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the current second and third member prices and returns the
            // chosen ones through selectedMoneyDelegate, which MessageSelectedMoney handles.
            MemPrice memPrice = new MemPrice();
            memPrice.Owner = this;

            memPrice.MemPriceTwo = Convert.ToDecimal(this.TextBoxMemPriceSecond.InputValue);
            memPrice.MemPriceThree = Convert.ToDecimal(this.TextBoxMemPriceThird.InputValue);
            memPrice.selectedMoneyDelegate += MessageSelectedMoney;
            memPrice.ShowDialog();
        }

        /// <summary>
        /// 会员价信息传入
        /// </summary>
        /// <param name="e"></param>
        private void MessageSelectedMoney(List<decimal> e)
        {
            // The list must hold at least two values: the first is the second member price and the
            // second is the third; with fewer, the indexer throws.
            TextBoxMemPriceSecond.InputValue = e[0];
            TextBoxMemPriceThird.InputValue = e[1];
        }

        /// <summary>
        /// Chooses the visible grid column set and the auto-consume checkbox by software version.
        /// KTV, KTV_TBL and HD show columnForKtv, while XC, SJ and JC show columnForService.
        /// KTV_TBL and HD also hide CheckBoxsZDXF. Any other version leaves the visibility that the
        /// XAML defines.
        /// </summary>
        private void SetShowVersionLlitem()
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.KTV:
                    columnForService.Visibility = Visibility.Collapsed;
                    columnForKtv.Visibility = Visibility.Visible;
                    break;
                case SoftVersionType.KTV_TBL:
                    columnForService.Visibility = Visibility.Collapsed;
                    columnForKtv.Visibility = Visibility.Visible;
                    CheckBoxsZDXF.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.XC:
                case SoftVersionType.SJ:
                case SoftVersionType.JC:
                    columnForService.Visibility = Visibility.Visible;
                    columnForKtv.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.HD:
                    columnForService.Visibility = Visibility.Collapsed;
                    columnForKtv.Visibility = Visibility.Visible;
                    CheckBoxsZDXF.Visibility = Visibility.Collapsed;
                    break;
            }
        }

    }
}

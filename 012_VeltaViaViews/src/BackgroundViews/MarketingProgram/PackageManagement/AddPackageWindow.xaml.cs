/*
 * Provides the dialog for creating or editing a package made of goods picked in a separate
 * selection window, with name, number, short code, prices, points and a points switch. When the
 * window loads, edit mode fills the fields and goods from the package passed in through
 * m_packageDataModel, while add mode proposes the next package number. Saving checks name, price
 * and goods, then writes the package row and one detail row per good in one database transaction
 * and notifies the web service by package number. Callers set m_isEdit and m_packageDataModel
 * before the window loads, and DialogResult true tells them the save succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using QuaviNex.Log;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.PackageManagement
{
    /// <summary>
    /// AddPackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddPackageWindow : FenteTia.Template.WindowBase
    {
        public AddPackageWindow()
        {
            // Starts in add mode with an empty goods list; edit mode depends on the caller setting
            // m_isEdit and m_packageDataModel after construction.
            m_packageItemList = new List<GoodItemInfo>();
            m_isEdit = false;
            m_packageDataModel = null;
            InitializeComponent();
            CloseStoryBoard = true;
        }
        //套餐商品列表
        public List<GoodItemInfo> m_packageItemList;
        //是否为编辑套餐
        public bool m_isEdit;
        //套餐数据
        public sale_package_data m_packageDataModel;
        /// <summary>
        /// 选择商品按钮点击事件的处理函数
        /// </summary>
        /// <param name="sender">被点击的对象</param>
        /// <param name="e">事件参数</param>
        private void selectProjectBtn_Click(object sender, RoutedEventArgs e)
        {
            //打开套餐选择窗口
            SelectPackageProjectWindow mSPPWin = new SelectPackageProjectWindow();
            // The picker gets the current list instance, and the reference is replaced below only
            // when the dialog returns true.
            mSPPWin.m_SelectItemList = m_packageItemList;
            mSPPWin.Owner = this;
            mSPPWin.IsShowPackage = false;
            mSPPWin.IsChargingPackage = true;
            // ShowDialog blocks until the picker closes, so the log entry below is written after
            // the choice whether or not it was confirmed.
            mSPPWin.ShowDialog();
            //添加操作日志
            string logContent = string.Format("操作员:{0}({1}),点击【选择商品】按钮!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.ButtonOperation, logContent, 0);
            if (mSPPWin.DialogResult == true)
            {
                m_packageItemList = mSPPWin.m_SelectItemList;
                // Rebinding plus Refresh makes the grid redraw even when the picker hands back the
                // same list instance with changed contents.
                this.dataGrid.ItemsSource = m_packageItemList;
                this.dataGrid.Items.Refresh();
            }
        }

        /// <summary>
        /// 保存按钮点击事件的处理函数
        /// </summary>
        /// <param name="sender">被点击的对象</param>
        /// <param name="e">事件参数</param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            //检查参数的合法性
            if (string.IsNullOrEmpty(this.tzxTextBoxExPackageName.InputValue))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入套餐名称!", "确认");
                return;
            }
            // Only the sale price is required here; cost, member price and points are read from
            // their boxes as they stand when saving.
            if (string.IsNullOrEmpty(TextBoxTotalMoney.Text))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入套餐售价!", "确认");
                return;
            }
            // Every detail row is built from this list, so a null or empty list blocks the save.
            if (m_packageItemList == null || m_packageItemList.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("套餐至少选择一个商品或时商品!", "确认");
                return;
            }
            bool isOK = false;
            // m_isEdit picks the path; updatePackageInfo also returns false when
            // m_packageDataModel is null, which shows the same failure message.
            if (!m_isEdit)
            {
                //新增
                isOK = addPackageInfo();
            }
            else
            {
                //编辑
                isOK = updatePackageInfo();
            }
            if (!isOK)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("保存失败！", "确认");
                return;
            }
            else
            {
                // Setting DialogResult closes the modal window and reports success; on failure the
                // window stays open with the entered data.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// 新增套餐
        /// </summary>
        /// <returns>true：成功，false：失败</returns>
        public bool addPackageInfo()
        {
            // Any exception thrown inside the try block rolls the transaction back and makes the
            // method return false instead of reaching the caller.
            bool isOk = false;
            //建立事务
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                using (var transaction = conn.Database.BeginTransaction())
                {
                    try
                    {
                        //套餐主信息
                        m_packageDataModel = new sale_package_data();
                        // A new entity replaces m_packageDataModel, so after a successful save the
                        // field holds the row that was written.
                        m_packageDataModel.f_cost_price = TextBoxCostPrice.InputValue;
                        m_packageDataModel.f_integral_number = TextBoxIntegralNumber.InputValue;
                        m_packageDataModel.f_mem_price = TextBoxMemPrice.InputValue;
                        m_packageDataModel.f_price = TextBoxTotalMoney.InputValue;
                        m_packageDataModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        m_packageDataModel.t_create_time = DateTime.Now;
                        m_packageDataModel.v_name = tzxTextBoxExPackageName.InputValue;
                        m_packageDataModel.v_no = tzxTextBoxExPackageNo.InputValue;
                        m_packageDataModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                        m_packageDataModel.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                        m_packageDataModel.v_shortcodes = tzxTextBoxExPackageCode.InputValue;
                        m_packageDataModel.i_enable_integral = ckbEnableIntegral.IsChecked == true ? 1 : 0;
                        // Both the add and edit paths always store 1 here for packages saved from
                        // this window.
                        m_packageDataModel.i_combination_time_Package = 1;
                        // Add only queues the insert; nothing is written until SaveChanges below.
                        conn.sale_package_data.Add(m_packageDataModel);

                        //添加操作日志
                        string logContent = string.Format("操作员:{0}({1}),插入套餐数据,套餐名称{2},套餐编号{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_packageDataModel.v_name, m_packageDataModel.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.ButtonOperation, logContent, 0);

                        //套餐详情
                        foreach (var item in m_packageItemList)
                        {
                            // Details link to the package through v_package_no, the number typed
                            // in this window, not through a generated key; each row copies the
                            // good's retail price and picked count.
                            sale_package_detail detailModel = new sale_package_detail();
                            detailModel.f_price = item.f_retail_price;
                            detailModel.i_count = item.i_count;
                            detailModel.i_good_pk = item.pk;
                            detailModel.t_create_time = DateTime.Now;
                            detailModel.v_good_name = item.v_name;
                            detailModel.v_good_no = item.v_no;
                            detailModel.v_good_type_name = item.v_type_name;
                            detailModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                            detailModel.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                            detailModel.i_type = item.type;
                            detailModel.v_package_no = m_packageDataModel.v_no;
                            detailModel.i_good_type_pk = item.i_type_pk;
                            conn.sale_package_detail.Add(detailModel);
                        }

                        // SaveChanges sends the package and all details at once, and Commit makes
                        // them permanent together, so an earlier failure leaves none of them.
                        conn.SaveChanges();
                        transaction.Commit();
                        //提交计时商品
                        WebServiceManager.Instance.AddTimePackage(m_packageDataModel.v_no);

                        // isOk turns true only after Commit and the AddTimePackage call both
                        // finish without throwing.
                        isOk = true;

                    }
                    catch
                    {
                        transaction.Rollback();
                    }

                }
            }
            return isOk;
        }

        /// <summary>
        /// 修改套餐
        /// </summary>
        /// <returns></returns>
        public bool updatePackageInfo()
        {
            // Editing needs the entity supplied by the caller; without it nothing is saved and
            // false is returned.
            if (m_packageDataModel == null)
            {
                return false;
            }
            bool isOk = false;
            //建立事务
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                using (var transaction = conn.Database.BeginTransaction())
                {
                    try
                    {
                        //修改套餐主信息
                        m_packageDataModel.f_cost_price = TextBoxCostPrice.InputValue;
                        m_packageDataModel.f_integral_number = TextBoxIntegralNumber.InputValue;
                        m_packageDataModel.f_mem_price = TextBoxMemPrice.InputValue;
                        m_packageDataModel.f_price = TextBoxTotalMoney.InputValue;
                        m_packageDataModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        m_packageDataModel.t_create_time = DateTime.Now;
                        m_packageDataModel.v_name = tzxTextBoxExPackageName.InputValue;
                        m_packageDataModel.v_no = tzxTextBoxExPackageNo.InputValue;
                        m_packageDataModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                        m_packageDataModel.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                        m_packageDataModel.v_shortcodes = tzxTextBoxExPackageCode.InputValue;
                        m_packageDataModel.i_enable_integral = ckbEnableIntegral.IsChecked == true ? 1 : 0;
                        //增加组合套餐判定
                        m_packageDataModel.i_combination_time_Package = 1;
                        // The entity comes from outside this new context, so Attach plus the
                        // Modified state marks all its columns for update.
                        conn.sale_package_data.Attach(m_packageDataModel);
                        conn.Entry(m_packageDataModel).State = System.Data.Entity.EntityState.Modified;

                        //添加操作日志
                        string logContent = string.Format("操作员:{0}({1}),修改套餐数据,套餐名称{2},套餐编号{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_packageDataModel.v_name, m_packageDataModel.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.ButtonOperation, logContent, 0);

                        //删除原来套餐详情
                        var detailList = conn.sale_package_detail.Where(c => c.v_package_no == m_packageDataModel.v_no).ToList();
                        // The removals and the Adds below go through the same SaveChanges, so the
                        // package's goods are replaced as a whole and no old detail survives next
                        // to its new copy.
                        conn.sale_package_detail.RemoveRange(detailList);

                        //套餐详情
                        foreach (var item in m_packageItemList)
                        {
                            sale_package_detail detailModel = new sale_package_detail();
                            detailModel.f_price = item.f_retail_price;
                            detailModel.i_count = item.i_count;
                            detailModel.i_good_pk = item.pk;
                            detailModel.t_create_time = DateTime.Now;
                            detailModel.v_good_name = item.v_name;
                            detailModel.v_good_no = item.v_no;
                            detailModel.v_good_type_name = item.v_type_name;
                            detailModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                            detailModel.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                            detailModel.i_type = item.type;
                            detailModel.v_package_no = m_packageDataModel.v_no;
                            detailModel.i_good_type_pk = item.i_type_pk;
                            conn.sale_package_detail.Add(detailModel);
                        }

                        conn.SaveChanges();
                        transaction.Commit();
                        //提交计时商品
                        WebServiceManager.Instance.UpdateTimePackage(m_packageDataModel.v_no);

                        // As in addPackageInfo, true only after Commit and UpdateTimePackage both
                        // finish without throwing.
                        isOk = true;

                    }
                    catch
                    {
                        transaction.Rollback();
                    }

                }
            }
            return isOk;
        }

        /// <summary>
        /// 套餐名称输入焦点移动函数
        /// </summary>
        /// <param name="sender">被点击的对象</param>
        /// <param name="e">事件参数</param>
        private void tzxTextBoxExPackageName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each name change regenerates the short code, so a code typed by hand is overwritten
            // by the next edit of the name.
            string strCode = PinYinLogogramToString.GetSpellCode(tzxTextBoxExPackageName.InputValue);
            this.tzxTextBoxExPackageCode.Text = strCode;
        }

        /// <summary>
        /// 页面加载函数，将全局变量显示到控件中
        /// </summary>
        /// <param name="sender">被点击的对象</param>
        /// <param name="e">事件参数</param>
        private void cancelBtn_Loaded(object sender, RoutedEventArgs e)
        {
            // An exception here, such as a largest package number that int.Parse cannot read, is
            // logged and the window stays open with whatever was filled so far.
            try
            {
                tzxTextBoxExPackageName.Focus();
                if (m_isEdit && m_packageDataModel != null)
                {
                    //编辑状态
                    tzxTextBoxExPackageNo.IsReadOnly = true;
                    // The number is locked in edit mode because detail rows are tied to the
                    // package by it.
                    tzxTextBoxExPackageNo.Text = m_packageDataModel.v_no;
                    // Amounts are shown with two decimals, e.g. 12.5 appears as 12.50.
                    TextBoxCostPrice.Text = m_packageDataModel.f_cost_price.ToString("f2");
                    TextBoxIntegralNumber.Text = m_packageDataModel.f_integral_number.ToString("f2");
                    TextBoxMemPrice.Text = m_packageDataModel.f_mem_price.ToString("f2");
                    TextBoxTotalMoney.Text = m_packageDataModel.f_price.ToString("f2");
                    tzxTextBoxExPackageName.Text = m_packageDataModel.v_name;
                    tzxTextBoxExPackageNo.Text = m_packageDataModel.v_no;
                    // Assigned after the name so the stored short code is what remains once the
                    // name's TextChanged handler has run.
                    tzxTextBoxExPackageCode.Text = m_packageDataModel.v_shortcodes;
                    ckbEnableIntegral.IsChecked = m_packageDataModel.i_enable_integral == 1 ? true : false;

                    //套餐详情
                    var detailList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(m_packageDataModel.v_no);
                    // With no details returned the method stops before binding the grid, leaving
                    // m_packageItemList untouched.
                    if (detailList == null)
                    {
                        return;
                    }
                    // The list is cleared in place rather than replaced, so anything already
                    // holding this instance sees the loaded goods.
                    m_packageItemList.Clear();
                    foreach (var item in detailList)
                    {
                        GoodItemInfo goodItem = new GoodItemInfo();
                        goodItem.pk = (int)item.i_good_pk;
                        goodItem.v_no = item.v_good_no;
                        // v_guid joins the detail row's own key and its type, e.g. detail 15 of
                        // type 2 gives "15_2".
                        goodItem.v_guid = item.pk.ToString() + "_" + item.i_type.ToString();
                        goodItem.v_name = item.v_good_name;
                        goodItem.type = (int)item.i_type;
                        goodItem.i_count = (int)item.i_count;
                        goodItem.f_retail_price = item.f_price;
                        goodItem.v_type_name = item.v_good_type_name;
                        goodItem.i_type_pk = (int)item.i_good_type_pk;
                        m_packageItemList.Add(goodItem);
                    }
                    this.dataGrid.ItemsSource = m_packageItemList;
                }
                else
                {
                    // Sorting is by length and then by string, so "1000" comes after "999" and the
                    // next number follows the largest one.
                    var packageDataModel = MarketingProgramManager.Instance.GetPackageDataModelList().OrderByDescending(c => c.v_no == null ? 0 : c.v_no.Length).ThenByDescending(c => c.v_no).FirstOrDefault();
                    if (packageDataModel == null)
                    {
                        // With no packages stored, numbering starts at 1001.
                        tzxTextBoxExPackageNo.Text = "1001";
                    }
                    else
                    {
                        // Example: stored numbers "999" and "1000" sort with "1000" first, so the
                        // box gets "1001".
                        tzxTextBoxExPackageNo.Text = (int.Parse(packageDataModel.v_no) + 1).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present, while the full
                // exception still goes to the log.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(AddPackageWindow), "数据处理出错:" + msg, ex);
            }
        }
        /// <summary>
        /// 重写输入处理函数,增加回车跳转控件焦点功能
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Enter acts like Tab: focus moves to the next element and the key is marked handled.
            if (e.Key == Key.Return)
            {
                UIElement key = Keyboard.FocusedElement as UIElement;

                if (key is TextBox)
                {
                    TextBox txtBox = key as TextBox;
                    // In the cost price box Enter is swallowed and the method returns before
                    // base.OnKeyDown, so focus stays there.
                    if (txtBox != null && txtBox.Name == ("TextBoxCostPrice"))
                    {
                        e.Handled = true;
                        return;
                    }
                }
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                }
                e.Handled = true;
            }
            // Base handling runs for every other key and also after Enter navigation, with
            // e.Handled already true.
            base.OnKeyDown(e);
        }
    }
}

/*
 * Creates or edits a discount package: a header with four package-wide discount values, an
 * auto-use flag, a validity mode, and one discount row per goods type and per service type. On
 * load the window builds a row for every type, each set to 100. In edit mode it then fills the
 * controls from m_saleDiscountPackage and overlays the stored row values, matched by type number.
 * The caller must set IsEdit and m_saleDiscountPackage before the window loads. Saving checks the
 * inputs, then writes the header and replaces its rows in one database transaction, logs the
 * change, commits and tells the web service; success sets DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.DiscountPackage
{
    /// <summary>
    /// EditDiscountPackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditDiscountPackageWindow : WindowBase
    {
        Visibility _isBusyVisibility;

        /// <summary>
        /// Raises change notification on each set so that anything bound to it updates; nothing in
        /// this code sets or reads it.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// Rows for goods types (i_type 1) shown in the goods grid; these same objects are stamped
        /// and inserted as detail entities on save.
        /// </summary>
        ObservableCollection<sale_discount_package_detail> _goodTypeItemList;
        public ObservableCollection<sale_discount_package_detail> GoodTypeItemList
        {
            get
            {
                return this._goodTypeItemList;
            }
            set
            {
                this._goodTypeItemList = value;
                base.OnPropertyChanged("GoodTypeItemList");
            }
        }
        /// <summary>
        /// Rows for service types (i_type 0); saved in the same list as the goods rows, after them.
        /// </summary>
        ObservableCollection<sale_discount_package_detail> _serviceTypeItemList;
        public ObservableCollection<sale_discount_package_detail> ServiceTypeItemList
        {
            get
            {
                return this._serviceTypeItemList;
            }
            set
            {
                this._serviceTypeItemList = value;
                base.OnPropertyChanged("ServiceTypeItemList");
            }
        }

        /// <summary>
        /// Chooses between insert and update on save, and whether the load step fills the form; it
        /// must be set before the Loaded event to take effect there.
        /// </summary>
        bool _IsEdit = false;
        public bool IsEdit
        {
            get { return _IsEdit; }
            set { _IsEdit = value; }
        }
        /// <summary>
        /// The package being edited. The update path changes this object's fields directly and
        /// attaches it to a new context, so the caller's instance holds the edited values even if
        /// the save then fails.
        /// </summary>
        public sale_discount_package m_saleDiscountPackage = null;

        /// <summary>
        /// The collections are created before InitializeComponent so that anything bound to them
        /// while the XAML loads sees existing, empty collections.
        /// </summary>
        public EditDiscountPackageWindow()
        {
            GoodTypeItemList = new ObservableCollection<sale_discount_package_detail>();
            ServiceTypeItemList = new ObservableCollection<sale_discount_package_detail>();
            IsEdit = false;
            this.m_saleDiscountPackage = null;
            InitializeComponent();
        }

        //初始化
        private void windowMain_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //特定版本显示服务金额折扣
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.ZK_NOJF)
                {
                    // In other versions the panel keeps whatever visibility the XAML gives it.
                    this.WrapPanelEquipmentZK.Visibility = Visibility.Visible;
                }
                // The handler is attached before the edit branch below sets SelectedIndex, so that
                // assignment also runs it.
                cmbTime.SelectionChanged += cmbTime_SelectionChanged;
                var goodsTypeList = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();

                // Types are split on i_type. Only 1 (goods) and 0 (services) get rows, so a type
                // with any other value has no discount row and is not saved.
                var goodsTypeDiscountList = goodsTypeList.Where(x => x.i_type == 1).ToList();
                var servicesTypeDiscountList = goodsTypeList.Where(x => x.i_type == 0).ToList();

                foreach (base_goods_type good in goodsTypeDiscountList)
                {
                    sale_discount_package_detail item = new sale_discount_package_detail();
                    item.i_type = 1;
                    item.v_type_name = good.v_name;
                    item.v_type_no = good.v_no;
                    item.i_type_pk = good.pk;
                    // 100 is the starting value for every row. It is also the value a stored 0 is
                    // turned into when an existing package is loaded.
                    item.i_discount_value = 100;
                    GoodTypeItemList.Add(item);
                }

                foreach (base_goods_type good in servicesTypeDiscountList)
                {
                    sale_discount_package_detail item = new sale_discount_package_detail();
                    item.i_type = 0;
                    item.v_type_name = good.v_name;
                    item.v_type_no = good.v_no;
                    item.i_type_pk = good.pk;
                    item.i_discount_value = 100;
                    ServiceTypeItemList.Add(item);
                }

                // For a new package the form keeps its XAML defaults and every row stays at 100.
                if (IsEdit)
                {
                    this.Title = "编辑套餐方案";
                    // Name and code are locked while editing, so the code read back on save equals
                    // the stored v_no. The update relies on that to find and replace this
                    // package's detail rows.
                    this.textBoxXName.IsEnabled = false;
                    this.textBoxXCode.IsEnabled = false;
                    // Without a package the title and locked fields are set but nothing is filled
                    // in, and a later save returns false from UpdateGoodsSchemeInfo.
                    if (m_saleDiscountPackage == null)
                    {
                        return;
                    }
                    //方案类型
                    this.ckbGoodsDiscount.IsChecked = m_saleDiscountPackage.i_discount_property_flag == 0 ? true : false;
                    this.ckbAuto.IsChecked = m_saleDiscountPackage.i_discount_use_flag == 1 ? true : false;

                    this.textBoxXName.Text = m_saleDiscountPackage.v_name;
                    this.textBoxXCode.Text = m_saleDiscountPackage.v_no;
                    // Each text box is paired with the same field that the save methods write it
                    // back to, so the four mappings must stay matched in all three places.
                    this.textBoxRoomMoneyZK.Text = m_saleDiscountPackage.i_discount_room_charge.ToString();
                    this.textBoxServeMoneyZK.Text = m_saleDiscountPackage.i_discount_service_charge.ToString();
                    this.textBoxGdRoomZK.Text = m_saleDiscountPackage.i_room_money_discount.ToString();
                    this.textBoxEquipmentZK.Text = m_saleDiscountPackage.i_discount_equipment_charge.ToString();


                    // Setting SelectedIndex also fires cmbTime_SelectionChanged, which is already
                    // subscribed above, so the explicit visibility branches below repeat what the
                    // handler does. If i_aging_type is null, .Value throws. The outer catch then
                    // logs it, alerts and closes the window, and the detail discounts below are never loaded.
                    this.cmbTime.SelectedIndex = m_saleDiscountPackage.i_aging_type.Value;
                    if (m_saleDiscountPackage.i_aging_type.Value == 0)
                    {
                        startDatePicker.Visibility = Visibility.Hidden;
                        endDatePicker.Visibility = Visibility.Hidden;
                        dtTimeStart.Visibility = Visibility.Hidden;
                        dtTimeEnd.Visibility = Visibility.Hidden;
                        labTime.Visibility = Visibility.Hidden;
                        labDate.Visibility = Visibility.Hidden;
                    }
                    else if (m_saleDiscountPackage.i_aging_type.Value == 1)
                    {
                        // A null start or end time throws here. The outer catch then handles it
                        // like any other load failure.
                        startDatePicker.SelectedDateTime = m_saleDiscountPackage.t_start_time.Value;
                        endDatePicker.SelectedDateTime = m_saleDiscountPackage.t_end_time.Value;
                        startDatePicker.Visibility = Visibility.Visible;
                        endDatePicker.Visibility = Visibility.Visible;
                        dtTimeStart.Visibility = Visibility.Hidden;
                        dtTimeEnd.Visibility = Visibility.Hidden;
                        labTime.Visibility = Visibility.Hidden;
                        labDate.Visibility = Visibility.Visible;

                    }
                    else if (m_saleDiscountPackage.i_aging_type.Value == 2)
                    {
                        startDatePicker.Visibility = Visibility.Hidden;
                        endDatePicker.Visibility = Visibility.Hidden;
                        dtTimeStart.Visibility = Visibility.Visible;
                        dtTimeEnd.Visibility = Visibility.Visible;
                        labTime.Visibility = Visibility.Visible;
                        labDate.Visibility = Visibility.Hidden;
                        dtTimeStart.SelectedDateTime = m_saleDiscountPackage.t_start_time.Value;
                        dtTimeEnd.SelectedDateTime = m_saleDiscountPackage.t_end_time.Value;
                    }
                    // Loads the stored detail rows for this package by its number, which links
                    // header and rows.
                    var dbGoodSchemeDetail = MarketingProgramManager.Instance.getMxLBList(m_saleDiscountPackage.v_no);


                    // Each row is compared with every stored row. For every match the stored value
                    // replaces the default, so if two stored rows share a type number the later
                    // one wins. Example: stored 85 gives 85, stored 0 gives 100. Stored rows for
                    // types that no longer exist are ignored, and types added since the package
                    // was saved keep 100.
                    foreach (sale_discount_package_detail item in GoodTypeItemList)
                    {

                        foreach (sale_discount_package_detail dbitem in dbGoodSchemeDetail)
                        {

                            if (item.v_type_no == dbitem.v_type_no)
                            {

                                if (dbitem.i_discount_value == 0)
                                {
                                    item.i_discount_value = 100;
                                }
                                else
                                {
                                    item.i_discount_value = dbitem.i_discount_value;
                                }

                            }
                        }
                    }

                    // Same overlay for the service rows, using the same stored list. Goods and
                    // service rows are both matched only on v_type_no.
                    foreach (sale_discount_package_detail item in ServiceTypeItemList)
                    {

                        foreach (sale_discount_package_detail dbitem in dbGoodSchemeDetail)
                        {

                            if (item.v_type_no == dbitem.v_type_no)
                            {

                                if (dbitem.i_discount_value == 0)
                                {
                                    item.i_discount_value = 100;
                                }
                                else
                                {
                                    item.i_discount_value = dbitem.i_discount_value;
                                }

                            }
                        }
                    }


                }

            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, because it usually
                // holds the database error text.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "数据库查询异常：" + message, ex);
                // An edit window that failed to load must not be saved, since saving would
                // replace the stored details with the defaults.
                if (IsEdit)
                {
                    // When creating a new package, a load failure is only logged and the window
                    // stays open with whatever rows were built before the error.
                    MessageBoxHelper.Alert("套餐方案数据加载失败！", "提示");
                    this.Close();
                }
            }

        }

        //btnSave_Click
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order and only the first failing one is reported. Nothing is saved
            // unless all pass.
            if (textBoxXCode.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Alert("请输入编号！", "提示");
            }
            else if (textBoxXName.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Alert("请输入名称！", "提示");
            }
            else if (cmbTime.SelectedIndex == 1 && startDatePicker.SelectedDateTime.Ticks > endDatePicker.SelectedDateTime.Ticks)
            {
                MessageBoxHelper.Alert("开始时间不能小于结束时间！", "提示");
            }
            else if (textBoxRoomMoneyZK.InputValue == decimal.Zero)
            {
                MessageBoxHelper.Alert("必须填写设备时价折扣！", "提示");
            }
            else if (textBoxServeMoneyZK.InputValue == decimal.Zero)
            {
                MessageBoxHelper.Alert("必须填写服务时价折扣！", "提示");
            }
            else if (textBoxGdRoomZK.InputValue == decimal.Zero)
            {
                MessageBoxHelper.Alert("必须填写设备金额折扣！", "提示");
            }
            else if (textBoxEquipmentZK.InputValue == decimal.Zero)
            {
                MessageBoxHelper.Alert("必须填写服务金额折扣！", "提示");
            }
            else
            {
                foreach (sale_discount_package_detail item in GoodTypeItemList)
                {

                    // Only values of zero or below are rejected here. Example: a row left at its
                    // default of 100 passes, and a row cleared to 0 stops the save with the goods
                    // message.
                    if (item.i_discount_value <= 0)
                    {
                        MessageBoxHelper.Alert("请填写商品折扣值(0~100)！", "提示");
                        return;
                    }
                }

                foreach (sale_discount_package_detail item in ServiceTypeItemList)
                {
                    if (item.i_discount_value <= 0)
                    {
                        MessageBoxHelper.Alert("请填写服务折扣值(0~100)！", "提示");
                        return;
                    }
                }

                bool isSuccess;
                if (!IsEdit)
                {
                    // Only new packages are checked for a duplicate code. In edit mode the code
                    // box is locked, so the code cannot change.
                    if (MarketingProgramManager.Instance.isExistFA(textBoxXCode.InputValue.ToString()))
                    {
                        MessageBoxHelper.Alert("已存在相同编号方案", "提示");
                        return;
                    }
                    isSuccess = AddGoodsSchemeInfo();
                }
                else
                {
                    isSuccess = UpdateGoodsSchemeInfo();
                }
                // Setting DialogResult to true closes the window when it was opened with
                // ShowDialog. On failure the window stays open so the user can try again.
                if (isSuccess)
                {
                    MessageBoxHelper.Alert("数据保存成功!", "提示");
                    this.DialogResult = true;
                }
                else
                {
                    MessageBoxHelper.Alert("数据保存失败,请联系供应商!", "提示");
                }
            }

        }

        #region 保存信息
        /// <summary>
        /// 保存新增数据
        /// </summary>
        private bool AddGoodsSchemeInfo()
        {
            bool result = false;
            // Each save uses its own context and transaction, so the header insert, the change to
            // another package's flag and the detail inserts are committed together or not at all.
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                using (var tran = db.Database.BeginTransaction())
                {
                    try
                    {
                        // When this package is marked for auto use, the package that
                        // getAutoZkfaModel returns has its auto-use flag cleared. It is attached
                        // and marked Modified, so the whole row is written back with the values as
                        // fetched plus the cleared flag.
                        var model = MarketingProgramManager.Instance.getAutoZkfaModel(textBoxXCode.InputValue.ToString());
                        if (model != null && ckbAuto.IsChecked==true)
                        {
                            model.i_discount_use_flag = 0;
                            db.sale_discount_package.Attach(model);
                            db.Entry(model).State = EntityState.Modified;
                        }

                        sale_discount_package modelTmp = new sale_discount_package();

                        // IsChecked.Value throws if a checkbox is in its null state. That happens
                        // inside the try, so the transaction is rolled back and the method returns
                        // false.
                        modelTmp.i_discount_property_flag = ckbGoodsDiscount.IsChecked.Value ? 0 : 1;
                        modelTmp.i_discount_use_flag = ckbAuto.IsChecked.Value ? 1 : 0;
                        modelTmp.i_operator_pk = PublicVariables.CurrentUser.pk;
                        modelTmp.t_create_time = DateTime.Now;
                        modelTmp.v_name = textBoxXName.InputValue;
                        modelTmp.v_no = textBoxXCode.InputValue.ToString();
                        // The text boxes give decimal values, and these are stored as integers
                        // through DataExtensions.ConvertObjectToInt.
                        modelTmp.i_discount_room_charge = DataExtensions.ConvertObjectToInt(textBoxRoomMoneyZK.InputValue);
                        modelTmp.i_discount_service_charge = DataExtensions.ConvertObjectToInt(textBoxServeMoneyZK.InputValue);
                        modelTmp.i_room_money_discount = DataExtensions.ConvertObjectToInt(textBoxGdRoomZK.InputValue);
                        modelTmp.i_discount_equipment_charge = DataExtensions.ConvertObjectToInt(textBoxEquipmentZK.InputValue);
                        // The combo box index is stored as the validity mode: 0 sets no times, 1
                        // takes the two date pickers, 2 takes the two time pickers.
                        modelTmp.i_aging_type = this.cmbTime.SelectedIndex;
                        if (this.cmbTime.SelectedIndex == 1)
                        {
                            modelTmp.t_start_time = startDatePicker.SelectedDateTime;
                            modelTmp.t_end_time = endDatePicker.SelectedDateTime;
                        }
                        else if (this.cmbTime.SelectedIndex == 2)
                        {
                            modelTmp.t_start_time = dtTimeStart.SelectedDateTime;
                            modelTmp.t_end_time = dtTimeEnd.SelectedDateTime;
                        }

                        db.sale_discount_package.Add(modelTmp);

                        // The placeholders are filled in this order: user name and number, package
                        // name and code, then service charge, room money, room charge and
                        // equipment discounts.
                        string strLog = string.Format("{0}（工号：{1}），增加套餐方案（{2}，{3}），服务折扣（{4}），设备折扣（{5}），服务时价折扣（{6}），设备时价折扣（{7}）。",
                            PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no,
                            modelTmp.v_name,
                            modelTmp.v_no,
                            modelTmp.i_discount_service_charge,
                            modelTmp.i_room_money_discount,
                            modelTmp.i_discount_room_charge,
                            modelTmp.i_discount_equipment_charge);
                        SystemLogger.InsertLoggerToSystem("系统管理", strLog, 0);


                        // Goods rows come first, then service rows. The objects bound to the grids
                        // are the ones inserted, so the stamps below are also visible on the rows
                        // on screen.
                        var saveDetailList = GoodTypeItemList.ToList();
                        saveDetailList.AddRange(ServiceTypeItemList.ToList());

                        saveDetailList.ForEach(e =>
                        {
                            e.i_operator_pk = PublicVariables.CurrentUser.pk;
                            e.v_operator_name = PublicVariables.CurrentUser.v_name;
                            e.t_create_time = DateTime.Now;
                            // Every detail row gets the header's number. That number is how
                            // getMxLBList and the update's delete step find this package's rows.
                            e.v_discount_scheme_no = modelTmp.v_no;
                        });
                        //保存
                        db.sale_discount_package_detail.AddRange(saveDetailList);
                        db.SaveChanges();

                        // The web service is notified only after the commit succeeds, with the
                        // package number.
                        tran.Commit();
                        WebServiceManager.Instance.AddDiscountPackage(modelTmp.v_no);
                        result = true;
                    }
                    catch
                    {
                        // Any exception is swallowed here and the method returns false. The caller
                        // then shows its general failure message and nothing more is logged at
                        // this point.
                        tran.Rollback();
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// 保存修改数据
        /// </summary>
        private bool UpdateGoodsSchemeInfo()
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                using (var tran = db.Database.BeginTransaction())
                {
                    try
                    {
                        // Returning here leaves the using blocks, which dispose the transaction
                        // without committing it.
                        if (m_saleDiscountPackage == null)
                        {
                            return false;
                        }

                        var model = MarketingProgramManager.Instance.getAutoZkfaModel(textBoxXCode.InputValue.ToString());
                        if (model != null && ckbAuto.IsChecked == true)
                        {
                            model.i_discount_use_flag = 0;
                            db.sale_discount_package.Attach(model);
                            db.Entry(model).State = EntityState.Modified;
                        }

                        m_saleDiscountPackage.i_discount_property_flag = ckbGoodsDiscount.IsChecked.Value ? 0 : 1;
                        m_saleDiscountPackage.i_discount_use_flag = ckbAuto.IsChecked.Value ? 1 : 0;
                        m_saleDiscountPackage.i_operator_pk = PublicVariables.CurrentUser.pk;
                        // The creation time is overwritten with the current time on every edit.
                        m_saleDiscountPackage.t_create_time = DateTime.Now;
                        m_saleDiscountPackage.v_name = textBoxXName.InputValue;
                        m_saleDiscountPackage.v_no = textBoxXCode.InputValue.ToString();
                        m_saleDiscountPackage.i_discount_room_charge = DataExtensions.ConvertObjectToInt(textBoxRoomMoneyZK.InputValue);
                        m_saleDiscountPackage.i_discount_service_charge = DataExtensions.ConvertObjectToInt(textBoxServeMoneyZK.InputValue);
                        m_saleDiscountPackage.i_room_money_discount = DataExtensions.ConvertObjectToInt(textBoxGdRoomZK.InputValue);
                        m_saleDiscountPackage.i_discount_equipment_charge = DataExtensions.ConvertObjectToInt(textBoxEquipmentZK.InputValue);
                        // In mode 0 the start and end times are not touched, so any values saved
                        // under an earlier mode stay on the record.
                        m_saleDiscountPackage.i_aging_type = this.cmbTime.SelectedIndex;
                        if (this.cmbTime.SelectedIndex == 1)
                        {
                            m_saleDiscountPackage.t_start_time = startDatePicker.SelectedDateTime;
                            m_saleDiscountPackage.t_end_time = endDatePicker.SelectedDateTime;
                        }
                        else if (this.cmbTime.SelectedIndex == 2)
                        {
                            m_saleDiscountPackage.t_start_time = dtTimeStart.SelectedDateTime;
                            m_saleDiscountPackage.t_end_time = dtTimeEnd.SelectedDateTime;
                        }

                        // The window's own object is attached to this new context and marked
                        // Modified, so every column of the header is written, not only the ones
                        // changed above.
                        db.sale_discount_package.Attach(m_saleDiscountPackage);
                        db.Entry(m_saleDiscountPackage).State = EntityState.Modified;

                        string strLog = string.Format("{0}（工号：{1}），修改套餐方案（{2}，{3}），服务折扣（{4}），设备折扣（{5}），服务时价折扣（{6}），设备时价折扣（{7}）。",
                            PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no,
                            m_saleDiscountPackage.v_name,
                            m_saleDiscountPackage.v_no,
                            m_saleDiscountPackage.i_discount_service_charge,
                            m_saleDiscountPackage.i_room_money_discount,
                            m_saleDiscountPackage.i_discount_room_charge,
                            m_saleDiscountPackage.i_discount_equipment_charge);
                        SystemLogger.InsertLoggerToSystem("系统管理", strLog, 0);

                        // All stored rows for this package are deleted and the current grid rows
                        // are inserted again, so the result is a full replacement. Example: a type
                        // removed since the last save loses its stored row.
                        db.sale_discount_package_detail.RemoveRange(db.sale_discount_package_detail.Where(e => e.v_discount_scheme_no == m_saleDiscountPackage.v_no).ToList());

                        var saveDetailList = GoodTypeItemList.ToList();
                        saveDetailList.AddRange(ServiceTypeItemList.ToList());

                        saveDetailList.ForEach(e =>
                        {
                            e.i_operator_pk = PublicVariables.CurrentUser.pk;
                            e.v_operator_name = PublicVariables.CurrentUser.v_name;
                            e.t_create_time = DateTime.Now;
                            e.v_discount_scheme_no = m_saleDiscountPackage.v_no;
                        });
                        //保存
                        db.sale_discount_package_detail.AddRange(saveDetailList);
                        db.SaveChanges();

                        tran.Commit();
                        // Same order as the insert path: the web service hears about the change
                        // only after the commit.
                        WebServiceManager.Instance.UpdateDiscountPackage(m_saleDiscountPackage.v_no);
                        result = true;
                    }
                    catch
                    {
                        tran.Rollback();
                    }
                }
            }
            return result;

        }

        #endregion


        /// <summary>
        /// Enter or Tab in a grid moves the cursor down one row in the same column, staying put on
        /// the last row, and then focuses and selects the cell's tbxInputValue editor. Example:
        /// with five rows, row 2 moves to row 3, and row 4 stays on row 4.
        /// </summary>
        private void TzxDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var datagrid = sender as ZenrarenDataGrid;
            // Keys from anything that is not a ZenrarenDataGrid are left alone.
            if (datagrid == null) return;

            if ((e.Key == Key.Return) || (e.Key == Key.Tab))
            {
                var focusedElement = Keyboard.FocusedElement as UIElement;
                if (focusedElement != null)
                {
                    // The key is marked handled before the moves, so grid navigation replaces the
                    // default Enter and Tab behaviour even when no editor is found.
                    e.Handled = true;
                    if (datagrid.CurrentCell.Column.DisplayIndex == datagrid.Columns.Count) return;

                    int row = datagrid.Items.IndexOf(datagrid.CurrentItem);
                    int col = datagrid.Columns.IndexOf(datagrid.CurrentColumn);

                    if (row != datagrid.Items.Count - 1)
                    {
                        row++;
                    }

                    // The editor is found by name through DataGridHelper. When the cell has no
                    // such element, or it is not a ZenrarenDecmalTextBoxEx, focus is not moved.
                    object o = DataGridHelper.FindElementName(datagrid, col, row, "tbxInputValue");
                    if (o != null)
                    {
                        ZenrarenDecmalTextBoxEx tbEx = o as ZenrarenDecmalTextBoxEx;
                        if (tbEx != null)
                        {
                            tbEx.SelectAll();
                            tbEx.Focus();
                        }
                    }
                }
            }
        }

        #region 回车事件相关
        /// <summary>
        /// 回车事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter behaves like Tab: focus moves to the next element in tab order. The key is
            // marked handled before the base handler runs.
            if (e.Key == Key.Return)
            {
                var tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement elem = Keyboard.FocusedElement as UIElement;
                if (elem != null)
                {
                    elem.MoveFocus(tRequest);
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        #endregion

        /// <summary>
        /// Mode 0 hides both picker pairs and both labels. Mode 1 shows the date pickers and
        /// labDate. Mode 2 shows dtTimeStart, dtTimeEnd and labTime. Any other index, such as -1,
        /// leaves visibility unchanged.
        /// </summary>
        private void cmbTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTime.SelectedIndex == 0)
            {
                startDatePicker.Visibility = Visibility.Hidden;
                endDatePicker.Visibility = Visibility.Hidden;
                dtTimeStart.Visibility = Visibility.Hidden;
                dtTimeEnd.Visibility = Visibility.Hidden;
                labTime.Visibility = Visibility.Hidden;
                labDate.Visibility = Visibility.Hidden;

            }
            else if (cmbTime.SelectedIndex == 1)
            {
                startDatePicker.Visibility = Visibility.Visible;
                endDatePicker.Visibility = Visibility.Visible;
                labDate.Visibility = Visibility.Visible;
                dtTimeStart.Visibility = Visibility.Hidden;
                dtTimeEnd.Visibility = Visibility.Hidden;
                labTime.Visibility = Visibility.Hidden;

            }
            else if (cmbTime.SelectedIndex == 2)
            {
                startDatePicker.Visibility = Visibility.Hidden;
                endDatePicker.Visibility = Visibility.Hidden;
                labDate.Visibility = Visibility.Hidden;
                dtTimeStart.Visibility = Visibility.Visible;
                dtTimeEnd.Visibility = Visibility.Visible;
                labTime.Visibility = Visibility.Visible;
            }
        }

    }
}

/*
 * Creates or edits one goods record in a WPF window, in create mode when no goods object is passed
 * to the constructor and in edit mode when one is. On load, Display hides controls for the current
 * software version, then LoadDatas fills the type, unit and supplier lists and puts either
 * defaults or the stored record into the controls. While the user types, several focus and
 * selection handlers copy main-form values into the grid row with i_base == 1, which acts as the
 * base unit. Saving validates the form, builds the model in getGoodsInfo and stores the goods with
 * its unit rows in one call. It then notifies the web service and writes a system log entry.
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
using GarviTro.BLL.GoodsManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using System.Collections.ObjectModel;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.InventoryManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.VersionManager;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using ElmeVia.Modules.WebManager;
namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    /// <summary>
    /// CommodityProjectEdit.xaml 的交互逻辑
    /// </summary>
    public partial class CommodityProjectEdit : WindowBase
    {
        #region 字段属性
        /// <summary>
        /// Backing list for the type combo box. LoadDatas replaces the whole collection on every
        /// run, and the property's change notification lets the bindings pick up the new instance.
        /// </summary>
        private ObservableCollection<base_goods_type> _typeDatas;
        /// <summary>
        /// 商品类别数据源
        /// </summary>
        public ObservableCollection<base_goods_type> TypeDatas
        {
            get { return _typeDatas; }
            set { _typeDatas = value; OnPropertyChanged("TypeDatas"); }
        }
        /// <summary>
        /// Unit list for the unit combo box. LoadDatas appends an extra entry with pk 0 after
        /// choosing the default, and comboBoxUnit_SelectionChanged moves the selection away from
        /// that entry.
        /// </summary>
        private ObservableCollection<base_goods_unit> _unitDatas;
        /// <summary>
        /// 商品单位数据源
        /// </summary>
        public ObservableCollection<base_goods_unit> UnitDatas
        {
            get { return _unitDatas; }
            set { _unitDatas = value; OnPropertyChanged("UnitDatas"); }
        }
        /// <summary>
        /// Supplier list for the supplier combo box. LoadDatas appends an extra entry with pk -1
        /// after choosing the default selection.
        /// </summary>
        private ObservableCollection<inv_supplier_info> _supplierDatas;
        /// <summary>
        /// 供应商数据源
        /// </summary>
        public ObservableCollection<inv_supplier_info> SupplierDatas
        {
            get { return _supplierDatas; }
            set { _supplierDatas = value; OnPropertyChanged("SupplierDatas"); }
        }
        /// <summary>
        /// getGoodsInfo reads pk and v_name from the selected type, so the save handler refuses to
        /// continue while this is null.
        /// </summary>
        private base_goods_type _selectTypeItem;
        /// 选择的类型
        /// <summary>
        /// 选择的类型
        /// </summary>
        public base_goods_type SelectTypeItem
        {
            get { return _selectTypeItem; }
            set { _selectTypeItem = value; OnPropertyChanged("SelectTypeItem"); }
        }
        /// <summary>
        /// The selected unit supplies i_unit_pk and v_unit_name on save. Changing it renames the
        /// base row in the unit grid.
        /// </summary>
        private base_goods_unit _selectUnitItem;
        /// 选择的单位
        /// <summary>
        /// 选择的单位
        /// </summary>
        public base_goods_unit SelectUnitItem
        {
            get { return _selectUnitItem; }
            set { _selectUnitItem = value; OnPropertyChanged("SelectUnitItem"); }
        }
        private inv_supplier_info _selectSupplierItem;
        /// 选择的供应商
        /// <summary>
        /// 选择的供应商
        /// </summary>
        public inv_supplier_info SelectSupplierItem
        {
            get { return _selectSupplierItem; }
            set { _selectSupplierItem = value; OnPropertyChanged("SelectSupplierItem"); }
        }
        /// <summary>
        /// Rows of the unit-conversion grid. The list stays null until an edited product's stored
        /// rows are loaded or BtnAdd_Click creates it. The row with i_base == 1 can't be deleted,
        /// and it mirrors the main form's unit, prices and barcode.
        /// </summary>
        private ObservableCollection<base_goods_unit_relation> _goodsUnitRelationLists;
        /// <summary>
        /// 商品单位关联表集合
        /// </summary>
        public ObservableCollection<base_goods_unit_relation> GoodsUnitRelationLists
        {
            get { return _goodsUnitRelationLists; }
            set { _goodsUnitRelationLists = value; OnPropertyChanged("GoodsUnitRelationLists"); }
        }
        /// <summary>
        /// Grid row that the delete and conversion-price handlers work on.
        /// </summary>
        private base_goods_unit_relation _selectRelationItem;
        /// 选择的单位
        /// <summary>
        /// 选择的单位
        /// </summary>
        public base_goods_unit_relation SelectRelationItem
        {
            get { return _selectRelationItem; }
            // Unlike the other properties, this setter raises no change notification, so the value
            // only flows from the view into the window.
            set { _selectRelationItem = value; }
        }
        string noStr;
        /// <summary>
        /// The product being edited; null means create mode. Every new-versus-edit branch checks
        /// this field, and in edit mode getGoodsInfo writes straight into this same object.
        /// </summary>
        base_goods_info goodsInfo = null;
        /// <summary>
        /// Type number (v_no) to preselect, set only by the string constructor. An empty value
        /// means no preset.
        /// </summary>
        string types = "";
        #endregion

        #region 构造方法
        /// <summary>
        /// The other two constructors chain here, so the controls exist and the window is its own
        /// binding source before the mode fields are set.
        /// </summary>
        public CommodityProjectEdit()
        {
            noStr = "";
            InitializeComponent();

            // The XAML bindings resolve against this window's own properties, such as TypeDatas
            // and SelectUnitItem.
            this.DataContext = this;
        }
        public CommodityProjectEdit(string type_vo)
            : this()
        {
            // Only affects which type LoadDatas selects; everything else behaves as in create
            // mode.
            types = type_vo;
        }
        public CommodityProjectEdit(base_goods_info goods)
            : this()
        {
            // Switches the window to edit mode. LoadDatas copies this object into the controls,
            // and getGoodsInfo later writes the form back into it.
            goodsInfo = goods;
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 加载全部商品类别
        /// </summary>
        private void LoadDatas()
        {
            // Any exception from here on is logged and swallowed. The lists and text boxes set
            // before the failing step keep their new values, and the rest stay as they were.
            try
            {
                // Types whose v_parent_no is "-1" are left out of the selectable list.
                var typeLists = GoodsManagement.Instance.GetTypeModelList(1).Where(t => t.v_parent_no != "-1");
                TypeDatas = new ObservableCollection<base_goods_type>(typeLists);
                // The type is chosen in this order: a preset number, then the edited product's
                // type, then the first entry. For example, types = "05" with no type whose v_no is
                // "05" falls back to the first type. In edit mode, a stored type pk that isn't in
                // the list leaves SelectTypeItem null, and saving then asks for a type.
                if (TypeDatas != null && TypeDatas.Count > 0)
                {
                    if (string.IsNullOrEmpty(types))
                    {
                        if (goodsInfo == null)
                            SelectTypeItem = TypeDatas.FirstOrDefault();
                        else
                        {
                            SelectTypeItem = TypeDatas.Where(e => e.pk == goodsInfo.i_type_pk).FirstOrDefault();
                        }
                    }
                    else//刚跳进来
                    {
                        SelectTypeItem = TypeDatas.Where(e => e.v_no == types).FirstOrDefault();
                        if (SelectTypeItem == null)
                            SelectTypeItem = TypeDatas.FirstOrDefault();
                    }
                }

                // In edit mode the unit is matched by the stored i_unit_pk. No match leaves
                // SelectUnitItem null, which save rejects.
                List<base_goods_unit> listUnit = GoodsManagement.Instance.GetGoodsUnitModelList();
                UnitDatas = new ObservableCollection<base_goods_unit>(listUnit);
                if (UnitDatas != null && UnitDatas.Count > 0)
                {
                    if (goodsInfo == null)
                        SelectUnitItem = UnitDatas.FirstOrDefault();
                    else
                    {
                        SelectUnitItem = UnitDatas.Where(e => e.pk == goodsInfo.i_unit_pk).FirstOrDefault();
                    }
                }
                // The blank pk 0 unit is added after the default was picked, so it is never the
                // initial selection. Choosing it later sends the selection back to the first unit.
                base_goods_unit itemUnit = new base_goods_unit();
                itemUnit.pk = 0;
                UnitDatas.Add(itemUnit);

                // The supplier is chosen the same way as the unit: the first entry for new goods,
                // or the stored i_supplier_pk for edits.
                List<inv_supplier_info> listSupplier = GoodsManagement.Instance.GetSupplierInfoList();
                SupplierDatas = new ObservableCollection<inv_supplier_info>(listSupplier);
                if (SupplierDatas != null && SupplierDatas.Count > 0)
                {
                    if (goodsInfo == null)
                        SelectSupplierItem = SupplierDatas.FirstOrDefault();
                    else
                    {
                        SelectSupplierItem = SupplierDatas.Where(e => e.pk == goodsInfo.i_supplier_pk).FirstOrDefault();
                    }
                }
                // The blank pk -1 supplier is appended after selection. Because it is a non-null
                // item, choosing it passes the supplier check in the save handler, and -1 is
                // stored as the supplier pk.
                inv_supplier_info itemSupplier = new inv_supplier_info();
                itemSupplier.pk = -1;
                SupplierDatas.Add(itemSupplier);

                if (goodsInfo == null)
                {
                    // Create mode: limits, prices and the brokerage amount start at 0, the deal
                    // style at its first entry, and the gross profit box at 10.
                    textBoxDecmalDownlimit.Text = "0";
                    textBoxDecmalGrossProfit.Text = "10";
                    textBoxDecmalMemPrice1.Text = "0";
                    textBoxDecmalMemPrice2.Text = "0";
                    textBoxDecmalMemPrice3.Text = "0";
                    textBoxDecmalPurchase.Text = "0";
                    textBoxDecmalRetailPrice.Text = "0";
                    textBoxDecmalUplimit.Text = "0";
                    comboBoxDealStyle.SelectedIndex = 0;
                    textBoxDecmalBrokerageParam.Text = "0";
                    textboxTXYTC.Text = "0";
                    // Must come after the defaults, because it fills textBoxNo with the next free
                    // goods number.
                    AutoGeneratedNo();
                    //pxxh

                    int maxId = GoodsManagement.Instance.GetGoodMaxPxxh();
                    // The new product's sort order goes after every existing one; if the current
                    // maximum is 41, the box shows 42.
                    textBoxpxxh.Text = (maxId + 1).ToString();
                }
                else
                {
                    // Edit mode copies the stored record into the form. Each integer flag becomes
                    // checked only when it equals 1, so 0 or any other value shows as unchecked.
                    textBoxDecmalDownlimit.Text = goodsInfo.f_inventory_downlimit.ToString();
                    textBoxDecmalUplimit.Text = goodsInfo.f_inventory_uplimit.ToString();
                    textBoxDecmalMemPrice1.Text = goodsInfo.f_mem_price1.ToString();
                    textBoxDecmalMemPrice2.Text = goodsInfo.f_mem_price2.ToString();
                    textBoxDecmalMemPrice3.Text = goodsInfo.f_mem_price3.ToString();
                    textBoxDecmalPurchase.Text = goodsInfo.f_purchase_price.ToString();
                    textBoxDecmalRetailPrice.Text = goodsInfo.f_retail_price.ToString();
                    textBoxDecmalGrossProfit.Text = goodsInfo.f_gross_profit.ToString();
                    checkBoxEditPrice.IsChecked = goodsInfo.i_edit_price_sale == 1 ? true : false;
                    checkBoxMamInv.IsChecked = goodsInfo.i_manage_inv == 1 ? true : false;
                    checkBoxTebate.IsChecked = goodsInfo.i_rebate_sale == 1 ? true : false;
                    checkBoxShowTouch.IsChecked = goodsInfo.i_show_touch == 1 ? true : false;

                    // A missing deal style selects the first entry. Otherwise the stored number is
                    // used directly as the combo box index, just as getGoodsInfo saves the index
                    // back.
                    comboBoxDealStyle.SelectedIndex = !goodsInfo.i_deal_style.HasValue ? 0 : goodsInfo.i_deal_style.Value;
                    textBoxBarcode.Text = goodsInfo.v_barcode;
                    textBoxNo.Text = goodsInfo.v_no;
                    textBoxName.Text = goodsInfo.v_name;
                    textBoxInputAddr.Text = goodsInfo.v_output_addr;
                    // Setting textBoxName.Text just above already fired textBoxName_TextChanged,
                    // which wrote the name's spell code into the short code box. This branch
                    // therefore keeps that code only when nothing is stored, and otherwise the
                    // stored short code replaces it.
                    if (string.IsNullOrEmpty(goodsInfo.v_short_code))
                    {
                        var spellCode = VeltaVia.Modules.Common.PinYinLogogramToString.GetSpellCode(goodsInfo.v_name);
                        textBoxSortCode.Text = spellCode;
                    }
                    else
                    {
                        textBoxSortCode.Text = goodsInfo.v_short_code;
                    }
                    textBoxSpescs.Text = goodsInfo.v_specis;
                    textBoxpxxh.Text = goodsInfo.i_pxxh.ToString();

                    checkboxDerateTickets.IsChecked = goodsInfo.i_derate_tickets_flag == 1 ? true : false;
                    checkboxSynchronousBZQ.IsChecked = goodsInfo.i_synchronous_bzq == 1 ? true : false;
                    textboxTXYTC.Text = goodsInfo.f_txy_tc_money.ToString();
                    checkboxModifyTc.IsChecked = goodsInfo.i_txy_tc_modify == 1 ? true : false;
                    checkboxMemZsMoney.IsChecked = goodsInfo.i_mem_zsmoney == 1 ? true : false;//是否会员赠送余额
                    checkboxDeactivate.IsChecked = goodsInfo.i_deactivate == 1 ? true : false;
                    // Setting this index fires comboBoxBrokerage_SelectionChanged, which clears
                    // the parameter box. The parameter text is assigned on the next lines, so the
                    // loaded value survives.
                    comboBoxBrokerage.SelectedIndex = !goodsInfo.i_brokerage_style.HasValue ? 0 : goodsInfo.i_brokerage_style.Value;
                    checkboxZuiDiXiaoFei.IsChecked = goodsInfo.i_zdxf == 1 ? true : false;

                    textBoxDecmalBrokerageParam.Text = goodsInfo.f_brokerage_params.ToString();
                    // Stored unit rows replace the grid only when at least one exists. Otherwise
                    // the grid keeps its current list, which is null on the first load.
                    List<base_goods_unit_relation> liststoragetm = GoodsManagement.Instance.GetGoodsUnitRelationModelList(goodsInfo.pk);
                    if (liststoragetm != null && liststoragetm.Count > 0)
                    {
                        GoodsUnitRelationLists = new ObservableCollection<base_goods_unit_relation>(liststoragetm);
                    }

                    // Brokerage controls stay editable in edit mode only when this employee
                    // setting is exactly "2". In create mode they are never disabled here.
                    var staffORduty = EmployeeParameterSetting.
                            GetStaffManagerSettingForKey(EmployeeParameterSetting.
                            i_enabled_staff_or_Duty_commission);
                    if (staffORduty != "2")
                    {
                        textBoxDecmalBrokerageParam.IsEnabled = false;
                        comboBoxBrokerage.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one. The full exception
                // is still passed to the log.
                var error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CommodityProjectEdit), "商品详细初始化出错:" + error, ex);
            }
        }
        /// <summary>
        /// 自动生成编号
        /// </summary>
        void AutoGeneratedNo()
        {
            if (goodsInfo == null)
            {
                // Only products with a non-null number are considered, ordered by
                // ConvertObjectToInt of v_no. The top number is then parsed with int.TryParse: a
                // top value of "12" gives "13", while a top value that isn't a plain integer
                // leaves i at 0 and gives "1".
                var datas = GoodsManagement.Instance.GetGoodsModelList().Where(e=>e.v_no!=null).OrderByDescending((e)=>e.v_no.ConvertObjectToInt()).FirstOrDefault();
                if (datas != null)
                {
                    int i = 0;
                    int.TryParse(datas.v_no, out i);
                    noStr = (i + 1).ToString();
                }
                // When no numbered product exists, noStr keeps its previous value and that is
                // shown again.
                textBoxNo.Text = noStr;


            }
            else
            {
                // Edit mode never generates a number; it shows the stored one.
                noStr = goodsInfo.v_no;
                textBoxNo.Text = goodsInfo.v_no;
            }

        }
        #endregion

        #region 页面方法
        /// <summary>
        /// 初始化获取参数
        /// </summary>
        /// <returns></returns>
        private base_goods_info getGoodsInfo()
        {
            // New goods get a fresh GUID. In edit mode the passed goodsInfo object itself is
            // filled, so its fields change even if the following save call reports failure.
            base_goods_info model;
            if (goodsInfo == null)
            {
                model = new base_goods_info();
                model.v_guid = Guid.NewGuid().ToString();
            }
            else
            {
                model = goodsInfo;
            }
            // The InputValue properties come from the custom text box controls. Check boxes map to
            // 1 only when IsChecked is true, so an unchecked or indeterminate box maps to 0.
            model.f_inventory_downlimit = textBoxDecmalDownlimit.InputValue;
            model.f_inventory_uplimit = textBoxDecmalUplimit.InputValue;
            model.f_mem_price1 = textBoxDecmalMemPrice1.InputValue;
            model.f_mem_price2 = textBoxDecmalMemPrice2.InputValue;
            model.f_mem_price3 = textBoxDecmalMemPrice3.InputValue;
            model.f_purchase_price = textBoxDecmalPurchase.InputValue;
            model.f_retail_price = textBoxDecmalRetailPrice.InputValue;
            model.i_edit_price_sale = checkBoxEditPrice.IsChecked == true ? 1 : 0;//可编辑黙认售价
            model.i_manage_inv = checkBoxMamInv.IsChecked == true ? 1 : 0;
            model.i_rebate_sale = checkBoxTebate.IsChecked == true ? 1 : 0;
            model.i_show_touch = checkBoxShowTouch.IsChecked == true ? 1 : 0;
            model.i_derate_tickets_flag = checkboxDerateTickets.IsChecked == true ? 1 : 0; //用餐减收券

            // This step and the supplier and unit steps below dereference the selections without
            // checks. The save handler verifies all three before calling this method.
            model.i_type_pk = SelectTypeItem.pk;
            model.f_gross_profit = textBoxDecmalGrossProfit.InputValue;
            model.i_supplier_pk = SelectSupplierItem.pk;
            model.i_unit_pk = SelectUnitItem.pk;
            // The creation time is overwritten with the current time on every save, edits
            // included.
            model.t_createtime = DateTime.Now;
            model.v_barcode = textBoxBarcode.InputValue;
            // The number box feeds both v_no and v_code, so the two are always equal after a save
            // from this window.
            model.v_no = model.v_code = textBoxNo.InputValue;
            model.v_name = textBoxName.InputValue;
            model.i_operater_pk = PublicVariables.CurrentUser.pk;
            model.v_output_addr = textBoxInputAddr.InputValue;
            model.v_short_code = textBoxSortCode.InputValue;
            model.v_specis = textBoxSpescs.InputValue;
            // Combo box positions are stored as numbers; with nothing selected, SelectedIndex is
            // -1 and that value is saved.
            model.i_deal_style = comboBoxDealStyle.SelectedIndex;
            model.v_type_name = SelectTypeItem.v_name;
            model.v_unit_name = SelectUnitItem.v_name;
            model.v_operater = PublicVariables.CurrentUser.v_name;
            model.i_brokerage_style = comboBoxBrokerage.SelectedIndex;
            model.f_brokerage_params = textBoxDecmalBrokerageParam.InputValue;
            model.f_txy_tc_money = textboxTXYTC.InputValue;
            model.i_txy_tc_modify = checkboxModifyTc.IsChecked == true ? 1 : 0;
            // The cast drops any fraction, so a sort order of 12.7 is saved as 12.
            model.i_pxxh = (int)textBoxpxxh.InputValue;
            model.i_deactivate = checkboxDeactivate.IsChecked == true ? 1 : 0;
            model.i_synchronous_bzq = checkboxSynchronousBZQ.IsChecked == true ? 1 : 0;
            model.i_zdxf = checkboxZuiDiXiaoFei.IsChecked == true ? 1 : 0;
            model.i_mem_zsmoney = checkboxMemZsMoney.IsChecked == true ? 1 : 0;
            return model;
        }
        /// 保存
        /// <summary>
        /// 保存
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order: number, name, special characters, supplier, unit, type,
            // barcode. The first failure shows a message and returns before anything is written.
            if (textBoxNo.IsEmptyValue)
            {
                MessageBoxHelper.ShowInfoMsg("编号不能为空！","保存商品");
                textBoxNo.Focus();
                return;
            }
            // The name is trimmed first, so a name of only spaces counts as empty.
            if (string.IsNullOrEmpty(textBoxName.Text.Trim()))
            {
                MessageBoxHelper.ShowInfoMsg("名称不能为空!", "保存商品");
                return;
            }
            if (StringExtendClass.IsSpecialChar(this.textBoxName.Text))
            {
                MessageBoxHelper.ShowInfoMsg("名称中无法输入中间符字符!", "保存商品");
                textBoxName.SelectAll();
                textBoxName.Focus();
                return;
            }
            // Only null is rejected here, so the appended pk -1 supplier passes this check.
            if (this.SelectSupplierItem == null)
            {
                MessageBoxHelper.ShowInfoMsg("供应商不能为空!", "保存商品");
                comboBoxSupplier.Focus();
                return;
            }
            if (this.SelectUnitItem == null)
            {
                MessageBoxHelper.ShowInfoMsg("单位不能为空!", "保存商品");
                comboBoxUnit.Focus();
                return;
            }
            if (this.SelectTypeItem == null)
            {
                MessageBoxHelper.ShowInfoMsg("请选择商品类型！", "保存商品");
                comboBoxType.Focus();
                return;
            }
            // The barcode is trimmed before comparing, and an empty barcode skips the duplicate
            // check entirely.
            if (!string.IsNullOrEmpty(textBoxBarcode.Text.Trim()))
            {
                var barCode = textBoxBarcode.Text.Trim();
                var goodsLists = GoodsManagement.Instance.GetGoodsModelList();
                if (goodsLists != null)
                {
                    // Barcode match ignores case; products with no barcode are skipped. In edit
                    // mode the barcode is only reported when it differs from this product's
                    // stored barcode, so keeping one's own barcode passes.
                    var good = goodsLists.Where(e => e.v_barcode != null && e.v_barcode.ToLower() == barCode.ToLower()).FirstOrDefault();
                    if (good != null)
                    {
                        //未修改的编辑不提示
                        if (goodsInfo == null ||
                            goodsInfo.v_barcode != good.v_barcode)
                        {
                            MessageBoxHelper.ShowInfoMsg("该条码已经存在!", "保存商品");
                            textBoxBarcode.Focus();
                            textBoxBarcode.SelectAll();
                            return;
                        }                        
                    }
                }
            }
            // This if/else chain doesn't return on failure: the error branches show a message, and
            // the save in the final else is skipped. For example, lower limit 50 with upper limit
            // 20 saves nothing.
            if (textBoxDecmalDownlimit.InputValue > textBoxDecmalUplimit.InputValue)
            {
                MessageBoxHelper.ShowInfoMsg("下限不能大于上限!", "保存商品");
                textBoxDecmalDownlimit.Focus();
                textBoxDecmalDownlimit.SelectAll();
            }
            else if (textBoxDecmalGrossProfit.InputValue > 1.0m)
            {
                // The comparison is against 1.0, so gross profit values above 1.0 are rejected and
                // 1.0 itself passes.
                MessageBoxHelper.ShowInfoMsg("毛利必须小于0.9!", "保存商品");
                textBoxDecmalGrossProfit.Focus();
                textBoxDecmalGrossProfit.SelectAll();
            }
            else
            {

                if (goodsInfo == null)
                {
                    // In create mode, a number already used by another product is replaced without
                    // a prompt by GetGoodsMaxNo's value. This must run before getGoodsInfo, which
                    // reads textBoxNo.
                    var exsitModel = GoodsManagement.Instance.GetGoodsNoModel(textBoxNo.Text);
                    if (exsitModel != null)
                    {
                        textBoxNo.Text = GoodsManagement.Instance.GetGoodsMaxNo();
                    }
                }
                // Building the model before the unit-row check means that, in edit mode, goodsInfo
                // is already overwritten when the check below fails.
                var model = getGoodsInfo();

                // An absent list becomes an empty one, so the save call always receives a list.
                if (GoodsUnitRelationLists == null)
                {
                    GoodsUnitRelationLists = new ObservableCollection<base_goods_unit_relation>();
                }
                else
                {
                    bool b = false;
                    foreach (base_goods_unit_relation m in GoodsUnitRelationLists)
                    {
                        // A null or empty name is tested first, which keeps the following Trim
                        // from running on null. A row whose name is only spaces is caught by the
                        // second test.
                        if (string.IsNullOrEmpty(m.v_unit_name))
                        {
                            b = true;
                            break;
                        }
                        if (string.IsNullOrEmpty(m.v_unit_name.Trim()))
                        {
                            b = true;
                            break;
                        }
                    }
                    if (b)
                    {
                        MessageBoxHelper.ShowInfoMsg("还有单位信息未填写", "保存商品");
                        return;
                    }
                }
                // Goods and unit rows are written in one call. When it returns false, none of the
                // follow-up steps run, no message appears, and the window stays open.
                bool flag = GoodsManagement.Instance.AddOrUpdateGoodsUnitRelation(GoodsUnitRelationLists.ToList(), model);

                if (goodsInfo == null)
                {
                    if (flag)
                    {
                        // Successful creation sends the new number to the web service, then writes
                        // an entry to the system log.
                        WebServiceManager.Instance.AddGoodInfo(model.v_no);

                        MessageBoxHelper.ShowInfoMsg("新增数据成功", "保存商品");
                        //记录日志
                        string log = string.Format("员工{0}({1}) 新增商品： {2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name);
                        SystemLogger.InsertLoggerToSystem("基础资料", log, 0);
                        // The form is only partly reset for the next product: barcode, name,
                        // number and unit rows are cleared or renewed, while type, prices and
                        // flags keep their values. goodsInfo stays null, so the next save creates
                        // another product.
                        textBoxBarcode.Text = "";
                        textBoxName.Text = "";
                        AutoGeneratedNo();//获取新编号
                        GoodsUnitRelationLists.Clear();//清空湘关单位集合
                        textBoxName.Focus();
                    }
                }
                else
                {
                    if (flag)
                    {
                        // A successful edit sends the number to the web service, logs the change
                        // and closes the window.
                        WebServiceManager.Instance.UpdateGoodInfo(model.v_no);
                        MessageBoxHelper.ShowInfoMsg("新增数据成功", "保存商品");
                        string log = string.Format("员工{0}({1}) 修改商品： {2}",
                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name);
                        SystemLogger.InsertLoggerToSystem("基础资料", log, 0);

                        this.Close();
                    }
                }
            }
        }
        /// <summary>
        /// 窗口加载事件
        /// </summary>
        private void WindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

            // Visibility is set first, and the data load needs the controls that
            // InitializeComponent created before Loaded fires.
            Display();
            LoadDatas();
            textBoxName.Focus();
        }
        /// <summary>
        /// 商品名称变更，拼音码跟随。
        /// </summary>

        private void textBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every name change recomputes the short code, so manual edits to the short code box
            // are lost when the name changes afterwards.
            var shortCode = VeltaVia.Modules.Common.PinYinLogogramToString.GetSpellCode(textBoxName.InputValue);
            textBoxSortCode.Text = shortCode;
        }

        /// <summary>
        /// 添加单位
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // count is fixed at 1, so every row made here starts with a conversion rate of 1.
            int count = 1;
            // On the first click into an empty grid, a base row is built from the main form's
            // prices, barcode and selected unit, and a blank row is added after it. The first
            // click therefore yields two rows.
            if (GoodsUnitRelationLists == null || GoodsUnitRelationLists.Count == 0)
            {
                GoodsUnitRelationLists = new ObservableCollection<base_goods_unit_relation>();
                base_goods_unit_relation oldModel = new base_goods_unit_relation()
                {
                    f_conversionrate = (decimal)count,
                    f_mem_price1 = textBoxDecmalMemPrice1.InputValue,
                    f_mem_price2 = 0,
                    f_mem_price3 = 0,
                    t_create_tiem = DateTime.Now,
                    f_purchase_price = textBoxDecmalPurchase.InputValue,
                    f_retail_price = textBoxDecmalRetailPrice.InputValue,
                    v_barcode = textBoxBarcode.Text,
                };
                // The base row's unit name and i_info_pk come from the selected unit. With no unit
                // selected, both stay at their defaults.
                if (SelectUnitItem != null)
                {
                    oldModel.v_unit_name = SelectUnitItem.v_name;
                    oldModel.i_info_pk = SelectUnitItem.pk;
                }
                oldModel.i_base = 1;
                GoodsUnitRelationLists.Add(oldModel);
            }
            // Extra rows start with zero prices and an empty unit name. Saving is blocked until
            // the unit name is filled in.
            base_goods_unit_relation model = new base_goods_unit_relation()
            {
                f_conversionrate = (decimal)count,
                f_retail_price = 0,
                f_purchase_price = 0,
                f_mem_price1 = 0,
                f_mem_price2 = 0,
                f_mem_price3 = 0,
                v_barcode = "",
                v_unit_name = "",
                i_base = 0,
            };
            // Extra rows link to the product's pk in edit mode and to 0 in create mode.
            if (goodsInfo == null)
            {
                model.i_info_pk = 0;
            }
            else
            {
                model.i_info_pk = goodsInfo.pk;
            }
            model.t_create_tiem = DateTime.Now;
            GoodsUnitRelationLists.Add(model);
        }
        /// <summary>
        /// DataGrid行号显示
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header reads 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 返回关闭窗口
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 删除单位
        /// </summary>
        private void WTZ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selection must exist and must not be the base row; either failure returns
                // with a message before any confirmation prompt.
                if (SelectRelationItem == null)
                {
                    MessageBoxHelper.ShowInfoMsg("请选择要删除的行!", "保存商品");
                    return;
                }
                if (SelectRelationItem.i_base == 1)
                {
                    MessageBoxHelper.ShowInfoMsg("基本单位,不能删除!", "保存商品");
                    return;
                }

                var result = MessageBoxHelper.ShowQuestionMsg("是否确定删除行!", "保存商品");
                if (result)
                {
                    // A row with a non-zero pk is already stored, so it is deleted in the database
                    // immediately on confirmation, even if the product itself is never saved. A
                    // row with pk 0 only leaves the grid.
                    if (SelectRelationItem.pk != 0)
                    {
                        GoodsManagement.Instance.DeleteGoodsUnitRelation(SelectRelationItem.pk);
                    }
                    GoodsUnitRelationLists.Remove(SelectRelationItem);
                }
            }
            catch
            {
                //Do Nothing;
            }
            // Exceptions above are ignored, and the grid is redrawn in every case.
            dataGridUnit.Items.Refresh();
        }
        /// <summary>
        /// 售价计算
        /// </summary>
        private void retailpriceafterconversion_LostFocus(object sender, RoutedEventArgs e)
        {
            // A row's prices are derived only while its purchase price is still 0. Each price
            // becomes the main-form price times the row's conversion rate: retail 5, purchase 3,
            // member price 4.5 and rate 12 give 60, 36 and 54. Rows with a non-zero purchase price
            // are left unchanged.
            if (SelectRelationItem == null) return;
            decimal count = SelectRelationItem.f_conversionrate.Value;
            if (SelectRelationItem.f_purchase_price == 0)
            {
                SelectRelationItem.f_mem_price1 = textBoxDecmalMemPrice1.InputValue * count;
                SelectRelationItem.f_purchase_price = textBoxDecmalPurchase.InputValue * count;
                SelectRelationItem.f_retail_price = textBoxDecmalRetailPrice.InputValue * count;

                //trigger refresh because item property is not INotifyPropertyChanged
                base_goods_unit_relation model = SelectRelationItem;
                // Removing and re-adding moves the row to the end of the grid.
                GoodsUnitRelationLists.Remove(SelectRelationItem);
                GoodsUnitRelationLists.Add(model);
            }
        }
        /// <summary>
        /// 下拉框改变单位
        /// </summary>
        private void comboBoxUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking the pk 0 entry sends the selection back to the first real unit, or clears it
            // when the list holds only that entry. Setting SelectedIndex raises this handler again
            // for the new selection.
            if (SelectUnitItem == null) return;
            if (this.SelectUnitItem != null)
            {
                if (SelectUnitItem.pk == 0)
                {
                    if (UnitDatas == null || UnitDatas.Count < 2)
                    {
                        comboBoxUnit.SelectedIndex = -1;
                    }
                    else
                    {
                        comboBoxUnit.SelectedIndex = 0;
                    }
                }
            }
            // After the unit changes, the base row takes the new unit's name. Inserting at index 0
            // keeps the base row at the top of the grid.
            if (GoodsUnitRelationLists == null || GoodsUnitRelationLists.Count == 0) return;
            base_goods_unit_relation model = GoodsUnitRelationLists.Where(e0 => e0.i_base == 1).FirstOrDefault();
            if (model == null) return;
            model.v_unit_name = this.SelectUnitItem.v_name;
            //trigger refresh because item property is not INotifyPropertyChanged
            GoodsUnitRelationLists.Remove(model);
            GoodsUnitRelationLists.Insert(0, model);
        }
        /// <summary>
        /// 零售价改变
        /// </summary>
        private void toPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only the base row follows the main retail price; other rows keep their own values or
            // get derived ones in retailpriceafterconversion_LostFocus.
            if (GoodsUnitRelationLists == null || GoodsUnitRelationLists.Count == 0) return;
            base_goods_unit_relation model = GoodsUnitRelationLists.Where(e0 => e0.i_base == 1).FirstOrDefault();
            model.f_retail_price = textBoxDecmalRetailPrice.InputValue;
            //trigger refresh because item property is not INotifyPropertyChanged
            base_goods_unit_relation model0 = model;
            GoodsUnitRelationLists.Remove(model);
            GoodsUnitRelationLists.Insert(0, model0);
        }
        /// <summary>
        /// 采购价改变
        /// </summary>
        private void pucharsepriceConversion_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same pattern as toPrice_LostFocus, applied to the purchase price.
            if (GoodsUnitRelationLists == null || GoodsUnitRelationLists.Count == 0) return;
            base_goods_unit_relation model = GoodsUnitRelationLists.Where(e0 => e0.i_base == 1).FirstOrDefault();
            model.f_purchase_price = textBoxDecmalPurchase.InputValue;
            //trigger refresh because item property is not INotifyPropertyChanged
            base_goods_unit_relation model0 = model;
            GoodsUnitRelationLists.Remove(model);
            GoodsUnitRelationLists.Insert(0, model0);
        }
        /// <summary>
        /// 条码改变
        /// </summary>
        private void barCode_LostFocus(object sender, RoutedEventArgs e)
        {
            // The base row takes the barcode text as typed, without trimming. The duplicate check
            // at save trims its own copy.
            if (GoodsUnitRelationLists == null || GoodsUnitRelationLists.Count == 0) return;
            base_goods_unit_relation model = GoodsUnitRelationLists.Where(e0 => e0.i_base == 1).FirstOrDefault();
            model.v_barcode = textBoxBarcode.Text;
            //trigger refresh because item property is not INotifyPropertyChanged
            base_goods_unit_relation model0 = model;
            GoodsUnitRelationLists.Remove(model);
            GoodsUnitRelationLists.Insert(0, model0);
        }
        /// <summary>
        /// 会员价格一改变
        /// </summary>
        private void memPriceOne_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only the first member price is mirrored into the base row. Member prices 2 and 3
            // aren't copied by any of these focus handlers.
            if (GoodsUnitRelationLists == null || GoodsUnitRelationLists.Count == 0) return;
            base_goods_unit_relation model = GoodsUnitRelationLists.Where(e0 => e0.i_base == 1).FirstOrDefault();
            model.f_mem_price1 = textBoxDecmalMemPrice1.InputValue;
            //trigger refresh because item property is not INotifyPropertyChanged
            base_goods_unit_relation model0 = model;
            GoodsUnitRelationLists.Remove(model);
            GoodsUnitRelationLists.Insert(0, model0);
        }
        /// <summary>
        /// 新增单位
        /// </summary>
        private void AddUnitBase_Click(object sender, RoutedEventArgs e)
        {
            // The unit editor opens as a modal dialog, so the reload runs only after it closes.
            var dlg = new UnitInfo.EditUnit();
            dlg.Owner = this;
            dlg.ShowDialog();
            // LoadDatas rebuilds all lists and also resets every field: defaults and a fresh
            // number in create mode, or the stored values in edit mode. Unsaved typing is lost,
            // and in edit mode non-empty stored unit rows replace the grid.
            this.LoadDatas();
        }
        private void GoodsDel_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBoxHelper.ShowQuestionMsg("确定删除单位信息吗?", "保存商品");
            if (result)
            {
                // The unit's pk comes from the clicked button's Tag. A missing Tag, non-numeric
                // text or 0 does nothing.
                var btn = sender as Button;
                if (btn != null && btn.Tag != null)
                {
                    int pk = 0;
                    int.TryParse(btn.Tag.ToString(), out pk);
                    if (pk != 0)
                    {
                        // A unit that is still in use is refused before anything is deleted.
                        var state = GoodsManagement.Instance.HasGoodsUnitData(pk);
                        if (state)
                        {
                            MessageBoxHelper.ShowInfoMsg("项目已经被使用不能删除!", "保存商品");
                            return;
                        }
                        // The unit is read before deletion so its v_no is still available for the
                        // web service notice.
                        var model = GoodsManagement.Instance.GetGoodsUnitModel(pk);
                        var delState = GoodsManagement.Instance.DeleteGoodsUnit(pk);
                        if (delState && model != null)
                        {
                            WebServiceManager.Instance.DeleteUnit(model.v_no);
                        }
                        // The lists are reloaded whether or not the delete succeeded, which also
                        // resets the form fields as LoadDatas does.
                        LoadDatas();
                    }
                }
            }
        }
        /// <summary>
        /// 新增供应商
        /// </summary>       
        private void BtnAddSupplier_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new InventoryManagement.Supplier.SupplierEdit();
            dlg.Owner = this;
            dlg.ShowDialog();
            this.LoadDatas();
        }
        /// <summary>
        /// 删除供应商
        /// </summary>
        private void SupplierDel_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBoxHelper.ShowQuestionMsg("确定删除供应商信息吗?", "保存商品");
            if (result)
            {
                // Suppliers follow the same pattern as units: pk from the button Tag, an in-use
                // check, then deletion.
                var btn = sender as Button;
                if (btn != null && btn.Tag != null)
                {
                    int pk = 0;
                    int.TryParse(btn.Tag.ToString(), out pk);
                    if (pk != 0)
                    {
                        var state = InventoryManager.Instance.HasSupplierInfoData(pk);
                        if (state)
                        {
                            MessageBoxHelper.ShowInfoMsg("项目已经被使用不能删除!", "保存商品");
                            return;
                        }
                        // Unlike unit deletion, no web service notice is sent for a supplier.
                        state = InventoryManager.Instance.DeleteSupplierInfo(pk);
                        LoadDatas();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 回车切换到下一个输入项
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter moves keyboard focus to the next control in tab order instead of being handled
            // as Enter.
            if (e.Key == Key.Enter)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                    // The focus check happens after the move. When the new focus is a combo box,
                    // its drop-down opens so the user can pick with the keyboard.
                    UIElement current1 = Keyboard.FocusedElement as UIElement;
                    if (current1 is ComboBox)
                    {
                        ComboBox combox = (ComboBox)current1;
                        combox.IsDropDownOpen = true;
                    }
                }
                // Enter is marked handled only after a move was attempted; base.OnKeyDown still
                // runs afterwards for every key.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// 改变供应商
        /// </summary>
        private void comboBoxSupplier_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// 选择佣金类型
        /// </summary>
        private void comboBoxBrokerage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 makes the parameter box a decimal input capped at 100. Every other index
            // removes the cap and the input type.
            int isAmonutEditorMaxLength = 100;
            // The handler can fire while the XAML is still loading, before the parameter box field
            // is assigned.
            if (textBoxDecmalBrokerageParam == null) return;
            // Any brokerage change clears the parameter, so a value typed before switching the
            // type is lost.
            this.textBoxDecmalBrokerageParam.Text = null;
            if (comboBoxBrokerage.SelectedIndex == 1)
            {
                textBoxDecmalBrokerageParam.Max = isAmonutEditorMaxLength;
                textBoxDecmalBrokerageParam.InputBoxType = FenteTia.Controls.TextBoxs.InputType.DecimalInput;
            }
            else
            {
                textBoxDecmalBrokerageParam.Max = null;
                textBoxDecmalBrokerageParam.InputBoxType = FenteTia.Controls.TextBoxs.InputType.NoneInputType;
            }
        }
        /// <summary>
        /// 根据版本修改显示
        /// </summary>
        private void Display()
        {
            // Each listed version hides some optional check boxes. Any version not listed here
            // keeps every control visible.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Ruanjian:
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    checkboxDerateTickets.Visibility = Visibility.Collapsed;
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.Sona:
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    this.checkBoxShowTouch.Visibility = Visibility.Collapsed;
                    checkboxDerateTickets.Visibility = Visibility.Collapsed;
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    checkboxZuiDiXiaoFei.Visibility = Visibility.Collapsed;
                    break;
                // These three versions share one branch, which hides only the touch-display check
                // box.
                case SoftVersionType.Mendian:
                case SoftVersionType.Malatang:
                case SoftVersionType.SoftVersionTypeBeautySalons:
                    this.checkBoxShowTouch.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.Yiliao:
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    this.checkBoxShowTouch.Visibility = Visibility.Collapsed;
                    checkboxDerateTickets.Visibility = Visibility.Collapsed;
                    this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                    checkboxZuiDiXiaoFei.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        /// <summary>
        /// 点击添加会员价格按钮
        /// </summary>
        private void MemPrice_Click(object sender, RoutedEventArgs e)
        {
            // Member prices 2 and 3 are handed to the dialog. The dialog returns its edited values
            // through selectedModel.
            MemPrice item = new MemPrice();
            item.Owner = this;
            item.MemPriceTwo = this.textBoxDecmalMemPrice2.InputValue;
            item.MemPriceThree = this.textBoxDecmalMemPrice3.InputValue;

            item.selectedMoneyDelegate = selectedModel;
            item.ShowDialog();
        }
        /// <summary>
        /// 初始化项目价格字段
        /// </summary>
       public  void selectedModel(List<decimal> Lists)
        {
            // The list must hold at least two values: index 0 goes to member price 2 and index 1
            // to member price 3.
            this.textBoxDecmalMemPrice2.InputValue = Lists[0];
            this.textBoxDecmalMemPrice3.InputValue = Lists[1];
        }
    }
}

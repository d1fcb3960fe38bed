/*
 * A WPF window for adding or editing one warehouse record through the InventoryManager singleton.
 * The constructor that is used picks the mode: a warehouse model puts the window in edit mode, and
 * the other two constructors put it in add mode. On load, add mode proposes the next numeric
 * warehouse code, while edit mode copies the model into the controls. On save, the window
 * validates the input and may clear the default flag on other warehouses. GetViewWarehouseModel
 * then builds the record from the controls and saves it. Add mode resets the form for another
 * entry; a successful update closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.LogManager;
using CalneZa.UI;
using System;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Warehouse
{
    /// <summary>
    /// WarehouseEdit.xaml 的交互逻辑
    /// </summary>
    public partial class WarehouseEdit : WindowBase
    {
        /// <summary>
        /// Set by the string constructor and empty otherwise.
        /// </summary>
        private string currentWarehouseNo;  //入库单号
        /// <summary>
        /// Null means add mode and non-null means edit mode; in edit mode GetViewWarehouseModel
        /// writes the form values directly into this same object.
        /// </summary>
        private inv_warehouse_info betchModel;
        public WarehouseEdit()
        {
            InitializeComponent();
            currentWarehouseNo = "";

        }

        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent runs and the field is
        /// set to empty before p_no replaces it.
        /// </summary>
        public WarehouseEdit(string p_no) : this()
        {
            currentWarehouseNo = p_no;
        }

        public WarehouseEdit(inv_warehouse_info warehouse) : this()
        {
            this.betchModel = warehouse;
        }

        /// <summary>
        /// 绑定界面数据
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void Window_Loaded(object e, RoutedEventArgs i)
        {
            if (this.betchModel == null)
            {
                this.InitialData();
                // If a default warehouse already exists, the box is enabled but left unchecked so
                // the user must opt in. Otherwise it is pre-checked so the first warehouse saved
                // becomes the default.
                var defaultwarehouse = InventoryManager.Instance.GetWarehouseModelList().Where(p => p.i_default == 1).FirstOrDefault();
                if (defaultwarehouse != null)
                {
                    chbxDefault.IsEnabled = true;
                    chbxDefault.IsChecked = false;
                }
                else
                {
                    chbxDefault.IsChecked = true;
                }
            }
            else
            {
                this.BindData();
            }
        }


        /// <summary>
        /// 保存仓库点击事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BtnSave_Click(object e, RoutedEventArgs i)
        {
            if (txbNo.IsEmptyValue)
            {
                MessageBoxHelper.ShowDefault("请输入仓库编码");
                txbNo.Focus();
                return;
            }
            // The name is trimmed, so a name made only of spaces is rejected. The code field
            // relies on the control's own IsEmptyValue check instead.
            if (string.IsNullOrEmpty(txbName.InputValue.Trim()))
            {
                MessageBoxHelper.ShowDefault("请输入仓库名称");
                txbName.Focus();
                return;
            }
            // All current defaults are reset before the model is built and saved, leaving the
            // warehouse being saved as the only one flagged. In edit mode the current warehouse
            // may be among those reset; the save below then writes it back with i_default 1.
            if (chbxDefault.IsChecked == true)
            {
                var old = InventoryManager.Instance.GetWarehouseModelList().Where(p => p.i_default == 1).ToList();
                if (old != null)
                {
                    foreach (var item in old)
                    {
                        item.i_default = 0;
                        InventoryManager.Instance.UpdateWarehouse(item);
                    }
                }
            }
            // Reading the model also unchecks the default box when Enable is unchecked, so a
            // disabled warehouse is always saved with i_default 0.
            var model = this.GetViewWarehouseModel();
            bool isSuccess = false;
            if (this.betchModel == null)
            {
                isSuccess = InventoryManager.Instance.AddWarehouse(model);
                if (isSuccess == true)
                {
                    //提示信息
                    MessageBoxHelper.ShowDefault("保存成功");
                    //写入日志
                    string content = string.Format("{1}【{0}】新增仓库【{3}】，仓库号【{2}】",
                               PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem("仓库管理", content);

                    // After a successful add, the box is unchecked if a default now exists, so the
                    // next entry does not take over the default unless the user asks for it.
                    var newDefaultWarehouse = InventoryManager.Instance.GetWarehouseModelList().Where(p => p.i_default == 1).FirstOrDefault();
                    if (newDefaultWarehouse != null)
                    {
                        this.chbxDefault.IsChecked = false;
                    }
                    // The code box is not cleared because InitialData below fills it with the next
                    // free code.
                    txbAddr.Text = "";
                    txbContact.Text = "";
                    txbContactTel.Text = "";
                    txbName.Text = "";
                    txbRemark.Text = "";

                    //默认仓库显示
                    InitialData();
                    chbxDefault.IsEnabled = true;
                }
            }
            else
            {
                isSuccess = InventoryManager.Instance.UpdateWarehouse(model);
                if (isSuccess == true)
                {
                    // Disabling a warehouse can leave no enabled default. In that case the first
                    // enabled warehouse in list order is promoted. If no warehouse is enabled,
                    // none becomes default.
                    if (chbxEnable.IsChecked == false)
                    {
                        var defaultWarehouse = InventoryManager.Instance.GetWarehouseModelList().Where(p => p.i_default == 1 && p.i_enable == 1).FirstOrDefault();
                        if (defaultWarehouse == null)
                        {
                            defaultWarehouse = InventoryManager.Instance.GetWarehouseModelList().Where(p => p.i_enable == 1).FirstOrDefault();
                            if (defaultWarehouse != null)
                            {
                                defaultWarehouse.i_default = 1;
                                InventoryManager.Instance.UpdateWarehouse(defaultWarehouse);
                            }
                        }
                    }
                    //提示信息
                    MessageBoxHelper.ShowDefault("保存成功");
                    //写入日志
                    string content = string.Format("{1}【{0}】更新仓库【{3}】，仓库号【{2}】",
                               PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem("仓库管理", content);

                    // The window closes only on success; a failed update leaves it open without a
                    // message.
                    this.Close();
                }
            }
        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BtnCancel_Click(object e, RoutedEventArgs i)
        {
            base.Close();
        }


        #region  方法
        /// <summary>
        /// 初始化信息
        /// </summary>
        private void InitialData()
        {
            // Takes the highest numeric code and adds one, skipping null entries and codes that do
            // not parse as integers. For example, codes "1", "3" and "A" give "4". An empty list,
            // or one with no numeric codes, gives "1".
            string max_warehouse_code = "";
            List<inv_warehouse_info> ilist = InventoryManager.Instance.GetWarehouseAllModelList();
            if (ilist == null || ilist.Count == 0)
            {
                max_warehouse_code = "1";
            }
            else
            {
                int codeValue = 0;
                foreach (var item in ilist)
                {
                    int itemCode;
                    if (item != null && int.TryParse(item.v_no, out itemCode) && itemCode > codeValue)
                    {
                        codeValue = itemCode;
                    }
                }
                max_warehouse_code = (codeValue + 1).ToString();
            }
            txbNo.Text = max_warehouse_code;
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            this.txbNo.Text = this.betchModel.v_no;
            this.txbName.Text = this.betchModel.v_name;
            this.txbAddr.Text = this.betchModel.v_addr;
            this.txbContact.Text = this.betchModel.v_contact;
            this.txbContactTel.Text = this.betchModel.v_contact_telphone;
            // The enabled state is loaded first because the default box below depends on it.
            this.chbxEnable.IsChecked = this.betchModel.i_enable == 1;
            this.txbRemark.Text = this.betchModel.v_remark;
            //启用禁用状态
            if (chbxEnable.IsChecked == false)
            {
                chbxDefault.IsChecked = (false);
            }
            else
            {
                chbxDefault.IsChecked = (this.betchModel.i_default == 1);
            }
            // Only a warehouse that is not already default gets the box enabled here; otherwise
            // the box keeps the state set in the markup.
            if (this.betchModel.i_default == 0)
            {
                chbxDefault.IsEnabled = true;
            }
        }

        /// <summary>
        /// 获取界面上的数据
        /// </summary>
        /// <returns></returns>
        private inv_warehouse_info GetViewWarehouseModel()
        {
            inv_warehouse_info model = null;
            // Only a new record gets a creation time and an empty parent number; an edited record
            // keeps its stored values for these.
            if (this.betchModel == null)
            {
                model = new inv_warehouse_info();
                model.t_create_time = DateTime.Now;
                model.v_parent_no = "";
            }
            else
            {
                model = this.betchModel;
            }
            model.v_no = this.txbNo.InputValue.ToString();
            model.v_addr = this.txbAddr.InputValue;
            model.i_enable = this.chbxEnable.IsChecked == true ? 1 : 0;
            // This forces the box to unchecked on screen as well, before i_default is read from it
            // below.
            if (chbxEnable.IsChecked == false)
            {
                chbxDefault.IsChecked = (false);
            }
            model.v_contact = this.txbContact.InputValue;
            model.v_contact_telphone = this.txbContactTel.InputValue;
            model.v_name = this.txbName.InputValue;
            // The operator name and key are overwritten with the current user on every save, in
            // both add and edit mode.
            model.v_operater = PublicVariables.CurrentUser.v_name;
            model.i_operater_pk = PublicVariables.CurrentUser.i_operator_pk;
            model.v_remark = this.txbRemark.InputValue;
            model.i_default = this.chbxDefault.IsChecked == true ? 1 : 0;
            return model;
        }
        #endregion

        /// <summary>
        /// Asks before moving the default. It returns silently if there is no default or if the
        /// default is this warehouse. It asks for confirmation only when the current default is
        /// enabled; a disabled default is replaced without asking. If the user declines,
        /// chbxDefault is unchecked again.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var defaultWarehouse = InventoryManager.Instance.GetWarehouseModelList().Where(p => p.i_default == 1).FirstOrDefault();
            if (defaultWarehouse == null)
            {
                return;
            }
            //默认仓库就是本仓库
            if (this.betchModel != null && defaultWarehouse.pk == betchModel.pk)
            {
                return;
            }
            if (defaultWarehouse != null && defaultWarehouse.i_enable == 1)
            {
                var defaultResult = MessageBoxHelper.ShowMsg("当前默认仓库是【" + defaultWarehouse.v_name + "】确认要更换默认仓库吗");
                if (defaultResult == false)
                {
                    this.chbxDefault.IsChecked = false;
                    return;
                }
            }
        }
    }
}

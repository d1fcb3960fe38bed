/*
 * Lets an operator set the printing parameters for one hand type at the current site, and saves
 * them as a new or updated parameter record. The caller sets selectHandTypeModel when a record
 * already exists, or otherwise selectHandType. That choice decides both how Window_Loaded fills
 * the combo boxes and whether btnSave_Click updates or adds. The constructor fills the lists,
 * including the local printers, and picks defaults, and then Window_Loaded overrides those
 * selections. On save the chosen indexes and values, the site number found by MAC address and the
 * current user are copied into the record, and the window closes only when the manager reports
 * success.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules;
using ElmeVia.Modules.DeviceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// HandTypePickUpShoesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandTypePickUpShoesWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 参数模型里面是存有修改参数的记录
        /// </summary>
        public base_hand_type_parameter selectHandTypeModel { get; set; }
        /// <summary>
        /// Used only when selectHandTypeModel is null: its pk and name seed the new parameter
        /// record on save, so the caller must set one of the two properties.
        /// </summary>
        public base_hand_type selectHandType { get; set; }

        public HandTypePickUpShoesWindow()
        {
            InitializeComponent();
            this.ReadLocalPrintsName();//读取本地打印机名称

            //初始化值
            this.cmbPrintPageCount.Items.Clear();
            // Only "1" and "2" are numbers. On save, int.TryParse turns any other entry into 0,
            // and on load a stored count n selects index n - 1, so a count of 2 selects "2".
            this.cmbPrintPageCount.Items.Add("1");
            this.cmbPrintPageCount.Items.Add("2");
            this.cmbPrintPageCount.Items.Add("顶级");
            this.cmbPrintPageCount.Items.Add("快洗");
            this.cmbPrintPageCount.Items.Add("水洗");
            this.cmbPrintPageCount.SelectedIndex = 0;

            this.cmbPrintMode.Items.Add("80mm宽打印");
            this.cmbPrintMode.Items.Add("58mm宽打印");
            // These defaults last only until Window_Loaded runs, and it selects index 0
            // ("80mm宽打印") when no record exists.
            this.cmbPrintMode.SelectedItem = "58mm宽打印";

            this.cmbCasherBill.Items.Add("收银小票");
            this.cmbCasherBill.Items.Add("快捷相加");
            this.cmbCasherBill.SelectedItem = "收银小票";
        }

        /// <summary>
        /// 获取本地机打印机设置
        /// </summary>
        private void ReadLocalPrintsName()
        {
            try
            {
                // If this call throws, the message is shown and the list keeps only what was added
                // before the failure. A null printer selection is then saved as an empty string by
                // Convert.ToString.
                List<string> printsName = LocalSystemPrinter.GetLocalPrinters();
                foreach (var item in printsName)
                {
                    this.cmbPrinterName.Items.Add(item);
                }
            }
            catch (Exception)
            {
                MessageBoxHelper.Show("未找到本机设置的本布机！", "提示");
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            bool result = false;
            // The site number is resolved from this machine's MAC address and is written into
            // v_mac of the saved record.
            string mac = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            //只有修改参数的情况下 参数模型不为空
            if (selectHandTypeModel != null)
            {
                int count = 0;
                int.TryParse(this.cmbPrintPageCount.SelectedValue.ToString(), out count);
                selectHandTypeModel.i_printer_amount = count;
                // Indexes rather than texts are stored for these boxes, so the record depends on
                // the item order set up in the constructor, and Window_Loaded maps them back by
                // index.
                selectHandTypeModel.i_merge_printer = this.cmbMergePrintName.SelectedIndex;
                selectHandTypeModel.v_printer_name = Convert.ToString(this.cmbPrinterName.SelectedValue);
                selectHandTypeModel.i_printer_type = this.cmbPrintMode.SelectedIndex;
                selectHandTypeModel.i_printer_selsect_page = this.cmbCasherBill.SelectedIndex;
                selectHandTypeModel.v_mac = mac;
                selectHandTypeModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                selectHandTypeModel.v_operater = PublicVariables.CurrentUser.v_name;
                // i_type is written as 0 in both the update and the add branch.
                selectHandTypeModel.i_type = 0;
                result = HandManager.Instance.UpdateHandTypeParameter(selectHandTypeModel);
            }
            else//当前网点没有设置过手牌参数，需要去添加
            {
                base_hand_type_parameter model = new base_hand_type_parameter();
                model.i_hand_type_pk = selectHandType.pk;
                model.v_hand_type_name = selectHandType.v_name;
                int count = 0;
                int.TryParse(this.cmbPrintPageCount.SelectedValue.ToString(), out count);
                model.i_printer_amount = count;
                model.i_merge_printer = this.cmbMergePrintName.SelectedIndex;
                model.v_printer_name = Convert.ToString(this.cmbPrinterName.SelectedValue);
                model.i_printer_type = this.cmbPrintMode.SelectedIndex;
                model.i_printer_selsect_page = this.cmbCasherBill.SelectedIndex;
                model.v_mac = mac;
                model.i_operater_pk = PublicVariables.CurrentUser.pk;
                model.v_operater = PublicVariables.CurrentUser.v_name;
                model.i_type = 0;
                result = HandManager.Instance.AddHandTypeParameter(model);
            }
            // On a false result the window stays open with no message, so the user can change the
            // values and save again.
            if (result == true)
            {
                MessageBoxHelper.Show("保存成功", "提示");
                this.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (selectHandTypeModel != null)//当前网点对当前手牌类型参数设置过 赋值界面
            {
                int count = selectHandTypeModel.i_printer_amount.Value;
                // A stored count of 0, which comes from saving a non-numeric entry, gives index -1
                // and leaves the box with no selection.
                this.cmbPrintPageCount.SelectedIndex = count - 1;
                this.cmbMergePrintName.SelectedIndex = selectHandTypeModel.i_merge_printer.Value;
                // IndexOf returns -1 when the saved printer is not among the local printers, so no
                // printer is selected.
                this.cmbPrinterName.SelectedIndex = this.cmbPrinterName.Items.IndexOf(selectHandTypeModel.v_printer_name);
                this.cmbPrintMode.SelectedIndex = selectHandTypeModel.i_printer_type.Value;
                this.cmbCasherBill.SelectedIndex = selectHandTypeModel.i_printer_selsect_page.Value;
            }
            else////当前网点对当前手牌类型参数没设置过 赋值界面（和总参数保持一致）
            {
                // Without a record, every box falls back to its first item.
                this.cmbPrintPageCount.SelectedIndex = 0;
                this.cmbMergePrintName.SelectedIndex = 0;
                this.cmbPrinterName.SelectedIndex = 0;
                this.cmbPrintMode.SelectedIndex = 0;
                this.cmbCasherBill.SelectedIndex = 0;
            }
        }
    }
}

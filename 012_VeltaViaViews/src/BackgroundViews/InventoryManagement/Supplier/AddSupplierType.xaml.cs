/*
 * Creates supplier type records with the same flow as the area window. On load it proposes the
 * next numeric code. Save validates the name, stores code and name through the inventory manager,
 * writes a system log line, then clears the name and proposes another code so several types can be
 * added in one session.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using VeltaVia.Modules;
using StaticVariables = VeltaVia.Modules.StaticVariables;
using LogManager = VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Supplier
{
    /// <summary>
    /// AddSupplierType.xaml 的交互逻辑
    /// </summary>
    public partial class AddSupplierType : FenteTia.Template.WindowBase
    {
        int typeNo = 0;
        public int TypeNo
        {
            get { return typeNo; }
            set { typeNo = value; OnPropertyChanged("TypeNo"); }
        }
        string typeName = "";
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; OnPropertyChanged("TypeName"); }
        }

        public AddSupplierType()
        {
            typeName = "";
            InitializeComponent();
            // Binding against this window makes TypeNo and TypeName the source for the form's
            // bound controls.
            this.DataContext = this;
        }

        
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Trim runs before the emptiness test, so whitespace-only names count as empty; the
            // constructor starts the name as an empty string.
            if (string.IsNullOrEmpty(TypeName.Trim()) || string.IsNullOrEmpty(TypeName.Trim()))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("供货企业类型名称不能为空！", "提示");
                textBoxName.Focus();
                return;
            }
            GarviTro.inv_supplier_type model = new GarviTro.inv_supplier_type();
            // The numeric code is stored as its decimal string, e.g. 1001 becomes "1001".
            model.v_no = TypeNo.ToString();
            model.v_name = TypeName;
            if (GarviTro.BLL.InventoryManagement.InventoryManager.Instance.AddSupplierType(model))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("新建供货企业类型成功！", "提示");
                string content = string.Format("[{0}@{1}]新建了供应商类型:编号:{2},名称:{3}", StaticVariables.PublicVariables.CurrentUser.v_name, StaticVariables.PublicVariables.CurrentUser.v_no,
                  model.v_name, model.v_no);
                LogManager.SystemLogger.InsertLoggerToSystem("供货企业类型", content, 0);
                TypeName = "";
                // Recomputing after a successful save reads the list again, so the just-added code
                // pushes the proposal one higher.
                CurrentCode();
            }
        }



        private void tzxButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            CurrentCode();
        }

        /// <summary>
        /// Yields 1000 for an empty or null list; otherwise it takes the entry ranked highest by
        /// ConvertStringToInt and adds one, e.g. codes "1000" and "1002" give 1003.
        /// </summary>
        private void CurrentCode()
        {
            var list = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetSupplierTypeModelList();
            if (list == null || list.Count == 0)
            {
                TypeNo = 1000;
            }
            else
            {
                int tmpNo = 0;
                var typeNo = list.OrderByDescending(p => GarviTro.Common.DataExtensions.ConvertStringToInt(p.v_no)).FirstOrDefault().v_no;
                int.TryParse(typeNo, out tmpNo);
                TypeNo = tmpNo + 1;
            }
        }
    }
}

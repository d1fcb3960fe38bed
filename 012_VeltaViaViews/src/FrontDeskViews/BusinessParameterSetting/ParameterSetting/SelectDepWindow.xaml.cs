/*
 * Lets the user pick which departments to show, as a checkbox list of every department that is
 * saved as a comma-separated list of primary keys under one front-office setting. On load, rows
 * are built from the department list and pre-ticked from the stored keys. The header checkbox and
 * the row checkboxes keep IsCheckAll and the rows' IsChecked in step. Saving writes the ticked
 * keys back and closes the window, and it refuses to save an empty selection.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// SelectDepWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectDepWindow : FenteTia.Template.WindowBase
    {
        #region 属性
        /// <summary>
        /// Backs the rows shown in the list; it is created in the constructor, so the Loaded
        /// handler can add to it without a null check.
        /// </summary>
        private ObservableCollection<DepSelectModel> _DepSelectModelList;

        public ObservableCollection<DepSelectModel> DepSelectModelList
        {
            get { return _DepSelectModelList; }
            set
            {
                _DepSelectModelList = value;
                OnPropertyChanged("DepSelectModelList");
            }
        }

        /// <summary>
        /// True only when no row is unticked, as recomputed by UpdateCheckAll after each row click.
        /// </summary>
        private bool _IsCheckAll;

        public bool IsCheckAll
        {
            get { return _IsCheckAll; }
            set
            {
                _IsCheckAll = value;
                OnPropertyChanged("IsCheckAll");
            }
        }
        #endregion

        #region 构造方法
        public SelectDepWindow()
        {
            _DepSelectModelList = new ObservableCollection<DepSelectModel>();
            this.InitializeComponent();
        }
        #endregion

        #region 初始化
        private void ZenrarenWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var depList = DepartmentManager.Instance.GetAllDepartmentModelList();
            // The stored value has the same shape that Save writes, for example "3,7,".
            var selectSource = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_dep_show);
            string[] selectArry = null;
            if (!string.IsNullOrEmpty(selectSource))
            {
                // Splitting "3,7," gives "3", "7" and a trailing empty entry; the empty entry
                // matches no key, because an int never prints as an empty string.
                selectArry = selectSource.Split(',');
            }
            if (depList != null && depList.Count > 0)
            {
                DepSelectModel model;
                foreach (var item in depList)
                {
                    model = new DepSelectModel();
                    model.Pk = item.pk;
                    model.DepartmentInfo = item;
                    model.IsChecked = false;
                    // A stored string such as "3,7," ticks the rows whose key is 3 or 7; with no
                    // stored value, every row starts unticked.
                    if ((selectArry != null) && (selectArry.Contains(item.pk.ToString())))
                    {
                        model.IsChecked = true;
                    }
                    this.DepSelectModelList.Add(model);
                }
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 全选按钮事件
        /// </summary>
        private void CbAll_Click(object sender, RoutedEventArgs e)
        {
            // Copies the current IsCheckAll value onto every row, so ticking the header ticks all
            // rows and clearing it clears all rows.
            foreach (var model in DepSelectModelList)
            {
                if (IsCheckAll == true)
                {
                    model.IsChecked = true;
                }
                else
                {
                    model.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// 行选择事件
        /// </summary>
        private void cbCurrent_Click(object sender, RoutedEventArgs e)
        {
            UpdateCheckAll();
        }

        private void UpdateCheckAll()
        {
            // Counts the unticked rows; an empty list counts zero and so also sets IsCheckAll to
            // true.
            var selectNum = (from a in DepSelectModelList
                             where a.IsChecked == false
                             select a).ToList().Count;
            if (selectNum == 0)
            {
                IsCheckAll = true;
            }
            else
            {
                IsCheckAll = false;
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            var selectCode = "";
            var msg = "";
            // With no rows there is nothing to save, and the window stays open without a message.
            if (DepSelectModelList == null || DepSelectModelList.Count == 0) return;
            foreach(var curModel in DepSelectModelList)
            {
                if (curModel.IsChecked == true)
                {
                    // Each key is followed by a comma, so pks 3 and 7 produce "3,7," with a
                    // trailing comma, which the load-time split tolerates.
                    selectCode += curModel.Pk.ToString() + ",";
                    msg = msg + curModel.DepartmentInfo.v_name + ",";
                }
            }
            // An empty string here means no row was ticked, so the setting is left unchanged and
            // the window stays open.
            if (string.IsNullOrEmpty(selectCode))
            {
                MessageBoxHelper.ShowMsg("至少选择一个部门！","提示");
                return;
            }
            else
            {
              // Overwrites the whole stored selection with the keys of the rows ticked now.
              FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_dep_show, selectCode);
              this.Close();
            }
           
        }
        #endregion
    }
    /// <summary>
    /// 部门选择 实体
    /// </summary>
    public class DepSelectModel : ViewModel.ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 主键
        /// </summary>
        private int pk;

        public int Pk
        {
            get { return pk; }
            set { pk = value; OnPropertyChanged("Pk"); }
        }
        /// <summary>
        /// 部门
        /// </summary>
        private base_department_info _DepartmentInfo;

        public base_department_info DepartmentInfo
        {
            get { return _DepartmentInfo; }
            set { _DepartmentInfo = value; OnPropertyChanged("DepartmentInfo"); }
        }

        /// <summary>
        /// Bound to each row's checkbox and read by both the select-all logic and Save.
        /// </summary>
        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; OnPropertyChanged("IsChecked"); }
        }
        #endregion
    }
}

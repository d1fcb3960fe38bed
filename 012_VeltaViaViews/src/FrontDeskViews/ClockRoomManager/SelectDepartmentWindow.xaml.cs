/*
 * Lets the user pick which departments are shown, and stores the choice as a comma-separated list
 * of department keys under a work parameter. On load, the department list is fetched on the UI
 * thread. A pool task then posts DataBinding back to the dispatcher, which rebuilds the checkbox
 * rows from that list and the stored selection, then hides the busy indicator. The select-all box
 * and the row boxes are kept in step through IsCheckAll. The confirm button writes the checked
 * keys and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using VeltaVia.ViewModel;
using FenteTia.Template;
using FenteTia.Controls.Buttons;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Threading;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Media.Animation;
using GarviTro.BLL;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// SelectDepartmentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectDepartmentWindow : WindowBase
    {
        private ObservableCollection<DataSelectModel> _CommodityDataLists;
        /// <summary>
        /// Filled by LoadDepartment and read by DataBinding, so it must be loaded before Query
        /// schedules the binding.
        /// </summary>
        private List<base_department_info> DepartmentList = new List<base_department_info>();
        public SelectDepartmentWindow()
        {
            _CommodityDataLists = new ObservableCollection<DataSelectModel>();
            InitializeComponent();
        }

        /// <summary>
        /// 部门列表
        /// </summary>
        public ObservableCollection<DataSelectModel> CommodityDataLists
        {
            get
            {
                return this._CommodityDataLists;
            }
            set
            {
                this._CommodityDataLists = value;
                this.OnPropertyChanged("CommodityDataLists");
            }
        }

        private Visibility _IsBusyVisibility;
        /// <summary>
        /// 控制IsBusy的Visibility
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return this._IsBusyVisibility;
            }
            set
            {
                this._IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        private bool _IsCheckAll;
        public bool IsCheckAll
        {
            get
            {
                return this._IsCheckAll;
            }
            set
            {
                this._IsCheckAll = value;
                this.OnPropertyChanged("IsCheckAll");
            }
        }

        private void WindowBase_TZXLoaded(object sender, RoutedEventArgs e)
        {
            // LoadDepartment runs first, on the UI thread, because the DataBinding that Query
            // schedules reads the list it fills.
            LoadDepartment();
            Query();
        }

        /// <summary>
        /// 查询数据库部门信息
        /// </summary>
        void Query()
        {
            this.IsBusyVisibility = Visibility.Visible;
            // ExecQuery runs on a pool thread only to post DataBinding back to the dispatcher at
            // Background priority, so the busy indicator set above can render before the rows are
            // built.
            Task.Factory.StartNew(ExecQuery);
        }
        void CheckAllIschecked()
        {
            // IsCheckAll becomes true only when no row is unchecked; an empty list also gives a
            // count of 0 and so sets it true.
            int count = this.CommodityDataLists.Where(p => p.IsChecked == false).ToList().Count;
            if (count == 0)
            {
                IsCheckAll = true;
            }
            else
            {
                IsCheckAll = false;
            }
        }

        void LoadDepartment()
        {
            DepartmentList.Clear();
            // Keeps only departments whose v_parent_no is not "0" and whose i_czy_flag is not 1.
            DepartmentList = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModelList().Where(p=>p.v_parent_no != "0" && p.i_czy_flag != 1).ToList();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Checked keys are joined with a trailing comma, e.g. keys 3 and 7 give "3,7,", the
            // same form DataBinding splits when the window opens again.
            string ids = "";
            string names = "";
            if (CommodityDataLists == null || CommodityDataLists.Count == 0)
            {
                return;
            }
            foreach (DataSelectModel item in CommodityDataLists)
            {
                if(item.IsChecked)
                { 
                    ids += item.PK.ToString() + ",";
                    names += item.Name + ",";
                }
            }
            // An empty ids means nothing was checked, so the window stays open and the stored
            // selection is left unchanged.
            if (string.IsNullOrEmpty(ids))
            {
                MessageBoxHelper.Show("没有选择！", "提示");
                return;
            }
            else
            {
                //缓存需要展示的部门
                WorkParamenterSetting.SetSystemParameterSetForKey(WorkParamenterSetting.v_select_department, ids, false);
            }
            this.Close();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in CommodityDataLists)
            {
                // Copies the select-all value to every row; each row setter raises IsChecked so
                // the list checkboxes refresh.
                if (IsCheckAll)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = false;
                }
            }
        }

        private void BasicChecked(object sender, RoutedEventArgs e)
        {
            // Recomputes the select-all state after a single row is toggled.
            CheckAllIschecked();
        }

        #region VoidFunction

        private void ExecQuery()
        {
            try
            {
               
                App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(DataBinding));
            }
            catch (Exception ex)
            {
                this.IsBusyVisibility = Visibility.Collapsed;
                string ErrorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(SelectDepartmentWindow), "查询部门发生错误:" + ErrorMessage, ex);

            }
        }

        private void DataBinding()
        {
            // Clears the rows before rebuilding so that binding again does not duplicate
            // departments.
            CommodityDataLists.Clear();
            string ids = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_select_department);
            string[] arr = null;
            // With no stored selection, arr stays null and every department is treated as checked
            // below.
            if (!string.IsNullOrEmpty(ids))
            {
                // Splitting "3,7," gives "3", "7" and an empty entry; keys are matched as strings,
                // so the empty entry matches no department.
                arr = ids.Split(',');
            }
            string temid = "";
            DataSelectModel dataModel = null;
            foreach (var item in DepartmentList)
            {
                dataModel = new DataSelectModel();
                if (arr == null)
                {
                    dataModel.IsChecked = true;
                    // Builds the full key list in the same trailing-comma form, so a first opening
                    // with nothing stored saves every department as selected.
                    temid += item.pk.ToString() + ",";
                }
                else if (arr.Contains(item.pk.ToString()))
                {
                    dataModel.IsChecked = true;
                }
                else
                {
                    dataModel.IsChecked = false;
                }
                dataModel.Name = item.v_name;
                dataModel.No = item.v_no;
                dataModel.PK = item.pk;
                CommodityDataLists.Add(dataModel);
            }
            // temid is filled only when no selection was stored and at least one department
            // exists; otherwise the stored value is kept as is.
            if (!string.IsNullOrEmpty(temid))
            {
                WorkParamenterSetting.SetSystemParameterSetForKey(WorkParamenterSetting.v_select_department, temid, false);
            }
            CheckAllIschecked();
            this.IsBusyVisibility = Visibility.Collapsed;
        }
        #endregion
    }

    /// <summary>
    /// Bindable row for one department: PK is the key matched against the stored selection, No and
    /// Name are display values, and IsChecked is the row's checkbox state; each setter raises
    /// change notification for its property.
    /// </summary>
    public class DataSelectModel : ViewModelBase
    {
        private int pk;

        public int PK
        {
            get { return pk; }
            set
            {
                pk = value;
                OnPropertyChanged("PK");
            }
        }
        private string m_No;
        public string No
        {
            get { return m_No; }
            set
            {
                m_No = value;
                OnPropertyChanged("No");
            }
        }

        private bool _isCheck;

        public bool IsChecked
        {
            get { return _isCheck; }
            set
            {
                _isCheck = value;
                OnPropertyChanged("IsChecked");
            }
        }
        
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
    }
}

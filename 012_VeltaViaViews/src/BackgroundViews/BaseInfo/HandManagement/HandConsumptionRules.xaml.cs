/*
 * Shows hand rules from HandManager in a grid and lets the user add, edit and delete them.
 * refreshData fetches the rules and wraps each one in an ExtensionMethod row. It then replaces
 * HandRoleList, whose change notification updates the bound grid. Add and edit open the modal
 * ADDHandConsumptionRules dialog and reload once it closes. Delete checks whether the rule is in
 * use and asks for confirmation. It then removes the rule locally, removes it through the web
 * service, and writes a system log entry. oldSelectedIndex carries the grid selection across
 * reloads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.ViewModel;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    /// <summary>
    /// HandConsumptionRules.xaml 的交互逻辑
    /// </summary>
    public partial class HandConsumptionRules : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Backing field for HandRoleList; refreshData declares a local with the same name, so
        /// refreshData updates the grid through the property instead.
        /// </summary>
        List<ExtensionMethod> handRoleList;
        /// <summary>
        /// Row index that refreshData reselects after a non-empty reload; the edit paths set it and
        /// delete resets it to 0.
        /// </summary>
        int oldSelectedIndex;

        public HandConsumptionRules()
        {
            InitializeComponent();
            oldSelectedIndex = 0;
        }

        public List<ExtensionMethod> HandRoleList
        {
            get
            {
                return handRoleList;
            }
            // The grid only sees a new list when this setter raises PropertyChanged, so reloads
            // assign a fresh list rather than changing the old one.
            set
            {
                handRoleList = value;
                OnPropertyChanged("HandRoleList");
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            ADDHandConsumptionRules addItem = new ADDHandConsumptionRules();
            addItem.Owner = this;
            // Only this add path sets the flag; the edit paths pass the selected rule to the
            // constructor instead.
            addItem.isAddOrUpdate = true;
            // ShowDialog blocks until the dialog closes, so the reload below picks up whatever the
            // dialog saved.
            addItem.ShowDialog();
            refreshData();//刷新数据
        }

        /// <summary>
        /// The first load of the list happens when this element's Loaded event fires.
        /// </summary>
        private void tzxButtonEx_Loaded(object sender, RoutedEventArgs e)
        {
            refreshData();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        void refreshData()
        {
            try
            {
                List<ExtensionMethod> list = new List<ExtensionMethod>();
                ExtensionMethod em;
                //查询手牌规则
                List<base_hand_role> handRoleList = HandManager.Instance.GetHandRolesList();
                if (handRoleList != null && handRoleList.Count > 0)
                {
                    foreach (base_hand_role deviceItem in handRoleList)
                    {
                        em = new ExtensionMethod();
                        em.rolesList = deviceItem;//手牌规则
                        list.Add(em);
                    }
                    HandRoleList = list;
                    // For example, if row 3 was edited, row 3 is selected again after the reload.
                    this.tzxDataGrid.SelectedIndex = oldSelectedIndex;//刷新后定位到原来选中的位置
                }
                else
                {
                    HandRoleList = new List<ExtensionMethod>();
                }
            }
            catch (Exception ex)
            {
                string exMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "获取手牌规则管理列表异常：" + exMessage, ex);
            }

        }
              
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            ExtensionMethod selectedItem = this.tzxDataGrid.SelectedItem as ExtensionMethod;//选择项
            oldSelectedIndex = this.tzxDataGrid.SelectedIndex;
            if (selectedItem == null)
            {
                MessageBoxHelper.Show("请选择需要修改的项", "手牌规则管理");
            }
            else
            {
                ADDHandConsumptionRules addItem = new ADDHandConsumptionRules(selectedItem.rolesList);//设置要修改规则
                addItem.Owner = this;
                addItem.ShowDialog();
                refreshData();//刷新数据
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            ExtensionMethod selectedItem = this.tzxDataGrid.SelectedItem as ExtensionMethod;//选择项
            // Deleting shortens the list, so the old index may no longer exist; selection returns
            // to the first row.
            oldSelectedIndex = 0;
            if (selectedItem == null)
            {
                MessageBoxHelper.Show("请选择需要删除的项", "手牌规则管理");
            }
            else
            {
                // A rule that is in use is refused before any confirmation is shown.
                bool isuse = HandManager.Instance.IsUseConsumRules(selectedItem.rolesList.pk);//是否使用
                if (isuse)
                {
                    MessageBoxHelper.Show("该记录已使用，不能删除!", "手牌规则管理");
                }
                else
                {
                    // The dialog defaults to No, so pressing Enter does not delete.
                    bool confirmdel = MessageBoxHelper.Show("是否确定删除该记录！", "手牌规则管理", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, 306) == MessageBoxResult.Yes;
                    if (confirmdel)
                    {
                        //删除
                        bool isdel = HandManager.Instance.DeleteHandRole(selectedItem.rolesList.pk);
                        if (isdel)
                        {
                            //删除对应云规则
                            ElmeVia.Modules.WebManager.WebServiceManager.Instance.DeleteHandRule(selectedItem.rolesList.v_no);
                            MessageBoxHelper.Show("删除记录成功！", "手牌规则管理");
                            
                            
                            //记录管理日志
                            string todocontent = string.Format("{0}(工号:{1})删除了一条手牌规则记录。[编码：{2}]", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, selectedItem.rolesList.v_name);
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.HandManage, todocontent, 0);
                        }
                        
                        
                    }
                    // The reload runs whether or not the user confirmed the delete.
                    refreshData();//刷新数据
                }
            }
        }

        private void tzxButtonEx4_Click(object sender, RoutedEventArgs e)
        {
            refreshData();
        }

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ExtensionMethod selectedItem = this.tzxDataGrid.SelectedItem as ExtensionMethod;//选择项
            if (selectedItem == null)
            {
                MessageBoxHelper.Show("请选择需要修改的项", "手牌规则管理");
            }
            else
            {
                // Unlike btnModify_Click, the index is stored only after a row is known to be
                // selected.
                oldSelectedIndex = this.tzxDataGrid.SelectedIndex;
                ADDHandConsumptionRules addItem = new ADDHandConsumptionRules(selectedItem.rolesList);//设置要修改规则
                addItem.Owner = this;
                addItem.ShowDialog();
                refreshData();//刷新数据
            }
        }

    }

    /// <summary>
    /// One grid row; in this file only rolesList is set, in refreshData.
    /// </summary>
    public class ExtensionMethod : ViewModelBase
    {
        public GarviTro.base_hand_role rolesList { get; set; }

        public string typeName { get; set; }

        public string moneyAmount { get; set; }

        public string hourAmount { get; set; }
    }
}

/*
 * Builds the department tree and fills the staff card and grid list for the chosen department. It
 * also handles select-all and search. InitDepartData puts an all-departments root over one flat
 * level of duties and marks the root selected. treeGoodsType_SelectedItemChanged then passes the
 * chosen node's Pk to LoadDepartTreeViewDataAsync. That method rebuilds StaffInfoDataList on the
 * dispatcher and points m_staffInfoList at the same collection. Select-all and search read and
 * write m_SelectStaffList, the pk set that keeps ticks across reloads. A search that finds exactly
 * one staff member ticks that member and confirms the window straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.TextBoxs;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using System.Windows.Controls.Primitives;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using FenteTia.Controls.DataGrids;
using QuaviNex.Common;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    public partial class EmployeeCommissionCopy
    {
        #region DepartTree

        /// <summary>
        /// Shows the busy mask, then starts a task whose only job is to queue the real work back
        /// onto the application dispatcher at Background priority. The settings reads, database
        /// queries and list building therefore all run on the UI thread. The outer try only sees
        /// failures in queuing that work.
        /// </summary>
        void LoadDepartTreeViewDataAsync(int pk)
        {
            IsBusyVisibility = Visibility.Visible;
            Action action = () =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                           new System.Action(() =>
                           {
                               try
                               {
                               StaffInfoDataList.Clear();
                               int count = 0;
                               string staffGendery = null;
                               string[] m_strDutyParents = null;
                               // Only the two staff-selection modes read the gender and department
                               // display settings. In every other mode staffGendery stays null and
                               // count stays 0, so no gender or department filter applies.
                               if (m_comParameter == comParameter.EmpSelect || m_comParameter == comParameter.GoodsEmpSelect)
                               {
                                   staffGendery = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_gender_whole_or_sex_dep);
                                   if (staffGendery != null && staffGendery == "1")
                                   {
                                       string selectDep = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_dep_show);
                                       if (!string.IsNullOrEmpty(selectDep))
                                       {
                                           m_strDutyParents = selectDep.Split(',');
                                       }
                                   }
                                   else
                                   {
                                       string sex = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_gender_whole_or_boy_girl);
                                       if (sex != null)
                                       {
                                           // int.Parse throws on a non-numeric setting. That
                                           // exception is caught and logged at the end of the
                                           // dispatcher delegate.
                                           count = int.Parse(sex);
                                       }
                                   }
                               }
                               List<emp_staff_info> m_DataList = null;
                               if (staffGendery == "1")
                               {
                                   // Department filtering is on but no departments are configured,
                                   // so the load stops with the list already cleared. The count
                                   // labels keep their previous text.
                                   if (m_strDutyParents == null || m_strDutyParents.Length == 0)
                                   {
                                       IsBusyVisibility = Visibility.Collapsed;
                                       return;
                                   }
                                   m_DataList = EmployeeManager.Instance.GetEmployeeInfoModelLists(pk, m_strDutyParents);
                               }
                               else
                               {
                                   m_DataList = EmployeeManager.Instance.GetEmployeeInfoModelLists(pk);
                               }
                               // Every early return leaves the list empty and does not refresh the
                               // count labels.
                               if (m_DataList == null || m_DataList.Count == 0)
                               {
                                   IsBusyVisibility = Visibility.Collapsed;
                                   return;
                               }
                               // IsTechnician is set by the Loaded handler in AddWordRole mode, so
                               // that mode only ever lists staff with i_js_flag 1.
                               if (IsTechnician)
                               {
                                   m_DataList = m_DataList.Where(e => e.i_js_flag == 1).ToList();      //员工计件界面只显示计件员工
                               }
                               if (m_DataList == null || m_DataList.Count == 0)
                               {
                                   IsBusyVisibility = Visibility.Collapsed;
                                   return;
                               }

                               DataGridSelectModel fomodel = null;
                               // These two values are kept in fields because the search handler
                               // and listBoxEmpStatus_SelectionChanged read them later to decide
                               // whether a busy staff member can be picked.
                               var minute = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_waitfor_clock);
                               this.m_iwaitforminute = DataExtensions.ConvertStringToInt(minute);
                               var is_staff_automatic_management = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
                               this.m_enuParameter = DataExtensions.ConvertStringToInt(is_staff_automatic_management);

                               var v_display_staff_no = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_display_staff_no);
                               var v_display_staff_name = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_display_staff_name);

                               // m_serverInfoModel is a field, so when no package item is set, the
                               // value from an earlier load is kept and reused.
                               if (m_PrestoreItem != null)
                                   m_serverInfoModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(m_PrestoreItem.i_item_pk.Value);
                               if (m_serverInfoModel != null)//设备乐高版本修改N9机型的不参与排班
                               {
                                   if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.LegoVersion)
                                   {
                                       if (m_serverInfoModel != null) m_serverInfoModel.i_item_in_bells = 1;
                                   }
                               }
                               foreach (var item in m_DataList)
                               {
                                   fomodel = new DataGridSelectModel();
                                   // The tick state is restored from m_SelectStaffList, so staff
                                   // picked in one department stay ticked when the user switches
                                   // departments and comes back.
                                   if (m_SelectStaffList.Contains(item.pk))
                                   {
                                       fomodel.IsChecked = true;
                                   }
                                   else
                                   {
                                       fomodel.IsChecked = false;
                                   }

                                   // In the three commission-copy modes the source employee
                                   // m_model is left out, so commission can never be copied onto
                                   // itself.
                                   if (m_comParameter == comParameter.GoodsCom || m_comParameter == comParameter.memberCom || m_comParameter == comParameter.PerformanceCom)
                                   {
                                       if (m_model != null && m_model.pk == item.pk)
                                       {
                                           continue;
                                       }
                                   }
                                   fomodel.StaffModel = item;
                                   // Everyone is shown as idle (空闲中) when staff management is off,
                                   // or when the service item is outside the bell system and the
                                   // staff member has no v_sparring_dd_no. Otherwise i_type
                                   // chooses the state. Example: m_enuParameter 1, no service item
                                   // and i_type 1 gives 工作中. An i_type other than 0 to 2 leaves
                                   // EmpState unset.
                                   if (this.m_enuParameter == 0 || (this.m_serverInfoModel != null && this.m_serverInfoModel.i_item_in_bells == 0 && string.IsNullOrEmpty(fomodel.StaffModel.v_sparring_dd_no)))
                                   {
                                       fomodel.EmpState = "空闲中";
                                       fomodel.StaffColor = "#FF50C467";
                                   }
                                   else
                                   {
                                       if (item.i_type == 0)
                                       {
                                           fomodel.EmpState = "空闲中";
                                           fomodel.StaffColor = "#FF50C467";
                                       }
                                       else if (item.i_type == 1)
                                       {
                                           fomodel.EmpState = "工作中";
                                           fomodel.StaffColor = "#FFF25238";
                                       }
                                       else if (item.i_type == 2)
                                       {
                                           fomodel.EmpState = "已派钟";
                                           fomodel.StaffColor = "#FF31A6EF"; 
                                       }
                                   }
                                   // FirstOrDefault returns 0 when the pk is absent. A match
                                   // therefore counts only for non-zero pks, which skips staff
                                   // already added to the role.
                                   if (m_comParameter == comParameter.AddWordRole)
                                   {
                                       //消除已经添加的
                                       var hasChechekd = _hasSelectedStaffList.FirstOrDefault(e => e == item.pk);
                                       if (hasChechekd != 0)
                                       {
                                           continue;
                                       }
                                   }
                                   // Package staff selection shows no state text. These cards
                                   // therefore fall into neither the idle count nor the working
                                   // count below.
                                   if (m_comParameter == comParameter.GoodsEmpSelect)
                                   {
                                       fomodel.EmpState = "";
                                       fomodel.StaffColor = "#FF50C467";
                                   }

                                   fomodel.EmpGender = item.i_gender == 0 ? "1.png" : "4.png";
                                   //显示No
                                   if (!string.IsNullOrEmpty(v_display_staff_no))
                                   {
                                       // int.Parse throws on a non-numeric setting, which aborts
                                       // the whole load through the inner catch. When the setting
                                       // is missing, the number is shown (1) and the name is
                                       // hidden (0).
                                       fomodel.IsDisplayNo = int.Parse(v_display_staff_no);
                                   }
                                   else
                                   {
                                       fomodel.IsDisplayNo = 1;
                                   }
                                   //显示name
                                   if (!string.IsNullOrEmpty(v_display_staff_name))
                                   {
                                       fomodel.IsDisplayName = int.Parse(v_display_staff_name);
                                   }
                                   else
                                   {
                                       fomodel.IsDisplayName = 0;
                                   }

                                   // Staff are added here, after every skip above. Only added
                                   // entries appear in the count labels and in later searches.
                                   if (staffGendery != "1")
                                   {
                                       if (count == 0)
                                       {
                                           StaffInfoDataList.Add(fomodel);
                                       }
                                       else if (count == 1 && item.i_gender == 0)
                                       {
                                           StaffInfoDataList.Add(fomodel);
                                       }
                                       else if (count == 2 && item.i_gender == 1)
                                       {
                                           StaffInfoDataList.Add(fomodel);
                                       }
                                   }
                                   else
                                   {
                                       StaffInfoDataList.Add(fomodel);
                                   }
                               }
                               // Counts are taken from the full rebuilt list. Staff with no state
                               // or with 已派钟 count toward 在职 but toward neither idle nor working.
                               btnPlayHitCount.Content = "在职(" + StaffInfoDataList.Count.ToString() + ")";
                               btnIdleRoomCount.Content = "空闲(" + StaffInfoDataList.ToList().Where(e => e.EmpState == "空闲中").ToList().Count.ToString() + ")";
                               btnOccupyRoomCount.Content = "工作(" + StaffInfoDataList.ToList().Where(e => e.EmpState == "工作中").ToList().Count.ToString() + ")";
                               // Shares the instance instead of copying it. Status filters and
                               // search then build new collections from this full list while
                               // StaffInfoDataList may be swapped for a filtered one.
                               m_staffInfoList = StaffInfoDataList;
                               IsBusyVisibility = Visibility.Collapsed;
                               }
                               catch (Exception innerEx)
                               {
                                   // Any failure inside the queued work lands here. The mask is
                                   // hidden and the message of the inner exception (or the outer
                                   // one) is logged.
                                   IsBusyVisibility = Visibility.Collapsed;
                                   string innerMessage = innerEx.InnerException == null ? innerEx.Message : innerEx.InnerException.Message;
                                   LogHelper.WriteErrorLog(typeof(EmployeeCommissionCopy), "数据加载出错" + innerMessage, innerEx);
                               }
                           }));
                }
                catch (Exception ex)
                {
                    m_busyVisibility = Visibility.Collapsed;
                    string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(typeof(EmployeeCommissionCopy), "数据加载出错" + message, ex);
                }
            };
            Task.Factory.StartNew(action);
        }

        /// <summary>
        /// Called from the Loaded handler on a background task. It queues the tree build onto the
        /// window's dispatcher, so the duty query and collection changes happen on the UI thread.
        /// </summary>
        void InitDepartData()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                       new System.Action(() =>
                       {
                           try
                           {
                               base_duty_info dutyInfo = new base_duty_info();
                               dutyInfo.v_name = "所有部门";
                               dutyInfo.v_no = "a";
                               // Pk 0 is also what the Loaded handler passes to
                               // GetEmployeeInfoModelLists when it looks up staff by number, so
                               // this root requests staff with duty pk 0.
                               dutyInfo.pk = 0;
                               var dutyList = DutyManager.Instance.GetDutyInfoModelList();
                               if (dutyList == null || dutyList.Count == 0)
                               {
                                   IsBusyVisibility = Visibility.Collapsed;
                                   return;
                               }
                               GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                               TreeViewModel root = new TreeViewModel()
                               {
                                   Name = dutyInfo.v_name,
                                   No = dutyInfo.v_no,
                                   Pk = dutyInfo.pk,
                                   TreeMode = dutyInfo,
                                   ChildList = new ObservableCollection<TreeViewModel>()
                               };
                               // Every duty becomes a direct child of the root, so the tree is
                               // always exactly two levels deep.
                               TreeViewAdd(dutyList, root);

                               //将树添加至maingrid 中显示
                               GoodsTypeTreeLists.Add(root);
                               // The root is marked as the selected node, so the first staff load
                               // can come from the all-departments node through
                               // treeGoodsType_SelectedItemChanged.
                               GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                               IsBusyVisibility = Visibility.Collapsed;
                           }
                           catch (Exception ex)
                           {
                               IsBusyVisibility = Visibility.Collapsed;
                               // Errors inside the dispatcher delegate are logged here, because
                               // the outer catch never sees them.
                               string innerMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                               LogHelper.WriteErrorLog(typeof(EmployeeCommissionCopy), "数据加载出错" + innerMessage, ex);

                           }
                           // This runs after both a successful build and a caught exception, which
                           // gives the search box focus so typing can start at once.
                           zenrarenTextBoxExSearch.Select();
                           zenrarenTextBoxExSearch.GetFocus();
                       }));
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(EmployeeCommissionCopy), "数据加载出错" + message, ex);
            }
        }

        void TreeViewAdd(List<base_duty_info> dataList, TreeViewModel parent)
        {
            // Iterates over a copy of the list, and gives each child an empty ChildList so the
            // tree template always has a collection to bind to.
            var tempList = dataList.ToList();
            foreach (var item in tempList)
            {
                var tree = new TreeViewModel()
                {
                    Name = item.v_name,
                    No = item.v_no,
                    Pk = item.pk,
                    TreeMode = item,
                    ChildList = new ObservableCollection<TreeViewModel>()
                };
                parent.ChildList.Add(tree);
            }
        }


        void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewModel info = treeGoodsType.SelectedItem as TreeViewModel;
            if (info == null)
                return;
            // The chosen Pk is stored in m_iDutyLevel before the reload. Each selection queues a
            // fresh load that clears and refills the staff list.
            m_iDutyLevel = info.Pk;
            LoadDepartTreeViewDataAsync(info.Pk);
        }
        #endregion

        #region Method

        /// <summary>
        /// Only the visible entries are unticked, but the whole pk set is cleared. Staff picked in
        /// other departments or hidden by a filter are therefore dropped too.
        /// </summary>
        void btnSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (DataGridSelectModel item in this.StaffInfoDataList)
            {
                item.IsChecked = false;
            }
            m_SelectStaffList.Clear();
        }

        /// <summary>
        /// The selection is replaced by exactly the visible entries. Picks from other departments
        /// are lost, and the four-staff limit used elsewhere is not checked.
        /// </summary>
        void btnSelectTempAll_Checked(object sender, RoutedEventArgs e)
        {
            m_SelectStaffList.Clear();
            foreach (DataGridSelectModel item in this.StaffInfoDataList)
            {
                item.IsChecked = true;
                m_SelectStaffList.Add(item.StaffModel.pk);
            }
        }
        #endregion

        #region Search
        /// <summary>
        /// Searches the full list from the last load, matching substrings of name, job card, staff
        /// number or mobile. Several hits replace the visible list with a new collection, a single
        /// hit is picked and confirmed, and no hits change nothing.
        /// </summary>
        private void zenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            if (m_staffInfoList == null || m_staffInfoList.Count == 0)
                return;
            var txtSearch = zenrarenTextBoxExSearch.Text;
            zenrarenTextBoxExSearch.Select();
            // string.Contains is case-sensitive, and empty search text matches every entry, which
            // shows the whole list again.
            var quyer = m_staffInfoList.Where(m => m.StaffModel.v_name.Contains(txtSearch) || (m.StaffModel.v_job_card != null && m.StaffModel.v_job_card.Contains(txtSearch)) || m.StaffModel.v_no.Contains(txtSearch) || (m.StaffModel.v_mobile_telephone != null && m.StaffModel.v_mobile_telephone.ToString().Contains(txtSearch)));
            var list = quyer.ToList();
            if (list != null && list.Count > 1)
            {
                StaffInfoDataList = new ObservableCollection<DataGridSelectModel>(list);
            }
            else if (list != null && list.Count == 1)
            {
                // Picking the first staff member: with staff management off (0) anyone can be
                // ticked. With it on, only staff whose i_type is 0 can be picked, and others get a
                // message.
                if (m_SelectStaffList == null || m_SelectStaffList.Count == 0)
                {
                    if (m_enuParameter == 0)//未启用
                    {
                        list[0].IsChecked = true;
                        m_SelectStaffList.Add(list[0].StaffModel.pk);
                    }
                    else
                    {

                        if (list[0].StaffModel.i_type == 0)
                        {
                            list[0].IsChecked = true;
                            m_SelectStaffList.Add(list[0].StaffModel.pk);
                        }
                        else
                        {
                            MessageBoxHelper.ShowDialog("系统启用员工管理，员工状态【不是空闲中】无法查询", "系统提示");
                            return;
                        }
                    }
                }
                else if (m_SelectStaffList != null && m_SelectStaffList.Count > 0)
                {
                    // Picking an additional staff member: a repeat is rejected. Count > 3 means
                    // four are already picked, so a fifth is refused. Example: 4 picked gives
                    // Count 4, which is rejected.
                    if (m_SelectStaffList.Contains(list[0].StaffModel.pk))
                    {
                        MessageBoxHelper.ShowDialog("员工已存在", "系统提示");
                        return;
                    }
                    if (m_SelectStaffList.Count > 3)
                    {
                        MessageBoxHelper.ShowDialog("最多添加4个", "系统提示");
                        return;
                    }
                    if (m_enuParameter == 0)//未启用
                    {
                        list[0].IsChecked = true;
                        m_SelectStaffList.Add(list[0].StaffModel.pk);
                    }
                    else
                    {
                        if (list[0].StaffModel.i_type == 0)
                        {
                            list[0].IsChecked = true;
                            m_SelectStaffList.Add(list[0].StaffModel.pk);
                        }
                        else
                        {
                            MessageBoxHelper.ShowDialog("系统启用员工管理，员工状态【不是空闲中】无法查询", "系统提示");
                            return;
                        }
                    }
                }

                // A successful single hit confirms at once. In commission modes this copies
                // straight away, in selection modes it returns the picks, and in AddWordRole it
                // closes the window.
                btnConfirm_Click(null, null);
            }
        }
        #endregion
    }
}

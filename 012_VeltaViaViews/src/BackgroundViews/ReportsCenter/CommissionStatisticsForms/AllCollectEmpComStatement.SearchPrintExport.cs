using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Threading;
using System.ComponentModel;

using System.Speech.Synthesis;
using System.Data;

using Newtonsoft.Json;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;

using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;


using FenteTia.Template;
using VeltaVia.Modules.Common;
using RPrintSet = VeltaVia.Modules.PrintHelper.PrintReportManager;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// 全部提成统计
    /// </summary>
    public partial class AllCollectEmpComStatement : WindowBase, System.Windows.Markup.IComponentConnector
    {
        #region Main Operations Manager

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (tabEmpType.SelectedIndex == 0) {
                ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionInfoList, LoadingMask);
                SystemLogger.InsertLoggerToSystem(Constants.导出数据, PublicVariables.CurrentUser.v_name + "将提成汇总列表数据导出", 0);
            } else {
                ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionList, LoadingMask);
                SystemLogger.InsertLoggerToSystem(Constants.导出数据, PublicVariables.CurrentUser.v_name + "将提成列表数据导出", 0);
            }
        }

        /// <summary>
        /// 搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadDataList();
        }

        /// <summary>
        /// 数据打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            string top = "";
            var start = dtpStartDate.SelectedDateTime;
            var end = dtpEndDate.SelectedDateTime;
            top = "查询日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            top = top + "  至  " + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            if (tabEmpType.SelectedIndex == 0) {
                title = "提成汇总表单";
                if (DataGridEmpAttendanceList == null || DataGridEmpAttendanceList.Count == 0) {
                    MessageBoxHelper.ShowWarningMessageBox("无法进行打印操作：加载数据为空！", "提示");
                } else RPrintSet.PrintDataTableForA4(dataGridStaffCommissionInfoList, title, top, "", false, true);
            } else {
                title = "提成明细表单";
                if (DataGridEmpAttendanceLists == null || DataGridEmpAttendanceLists.Count == 0) {
                    MessageBoxHelper.ShowWarningMessageBox("无法进行打印操作：加载数据为空！", "提示");
                } else RPrintSet.PrintDataTableForA4(dataGridStaffCommissionList, title, top, "", false, true);
            }
        }

        #endregion

        /// <summary>
        /// 后台加载数据
        /// </summary>
        private void InitLoadData()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => {
                getDataGridList();
                getDataGridCollectList();

                IsBusyVisibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// 初始化部门列表
        /// </summary>
        private void InitgeEmpComBoBox()
        {

            ComboBoxItemCategory.Items.Add("全部");
            ComboBoxItemCategory.Items.Add("菜品");
            ComboBoxItemCategory.Items.Add("套餐");
            ComboBoxItemCategory.SelectedIndex = 0;
            //员工类别信息
            var emp_type = DutyManager.Instance.GetDutyInfoModelList();
            EmployeeTypeDataLists = emp_type.ToList();
            var emp_model = new base_duty_info { pk = 0, v_no = "0000", v_name = "全部部门" };
            if (EmployeeTypeDataLists != null) {
                if (EmployeeTypeDataLists.Count > 0)
                {
                    EmployeeTypeDataLists.Insert(0, emp_model);
                }
                else
                {
                    EmployeeTypeDataLists.Add(emp_model);
                }

                SelectEmployeeTypeData = EmployeeTypeDataLists.FirstOrDefault();
            }
        }

        /// <summary>
        /// 类型变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxStaffType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectEmployeeTypeData == null)
                return;
            EmployeeDataLists.Clear();
            if (SelectEmployeeTypeData.pk == 0)
            {
                EmployeeDataLists = EmployeeManager.Instance.GetEmployeeInfoModelList();
            }
            else
            {
                var datalist = EmployeeManager.Instance.GetEmployeeInfoModelList();
                EmployeeDataLists = datalist.Where(o => o.i_duty_pk == SelectEmployeeTypeData.pk).ToList();
            }

            var emp_model = new emp_staff_info { pk = 0, v_no = "0000", v_name = "全部员工" };
            if (EmployeeDataLists != null)
            {
                if (EmployeeDataLists.Count > 0)
                {
                    EmployeeDataLists.Insert(0, emp_model);
                }
                else
                {
                    EmployeeDataLists.Add(emp_model);
                }

                SelectEmployeeData = EmployeeDataLists.FirstOrDefault();
            }
        }

        private void TzxTextBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void GetEmpList(ref List<emp_staff_info> EmpList, ref List<emp_commission_record> comList)
        {
            EmpList = EmployeeManager.Instance.GetEmployeeInfoModelList();
            if (EmpList == null) { EmpList = new List<emp_staff_info>(); }
            bool IsFilterFLag = false;
            //筛选员工类型
            if (SelectEmployeeTypeData != null && SelectEmployeeTypeData.pk != 0)
            {
                EmpList = EmpList.Where(o => o.i_duty_pk == SelectEmployeeTypeData.pk).ToList();
                IsFilterFLag = true;
            }

            if (SelectEmployeeData != null && SelectEmployeeData.pk != 0)
            {
                comList = comList.Where(o => o.i_staff_pk == SelectEmployeeData.pk).ToList();
                EmpList = EmpList.Where(o => o.pk == SelectEmployeeData.pk).ToList();
                IsFilterFLag = true;
            }
            //如果无法筛选，则用提成数据员工匹配
            if (IsFilterFLag == false)
            {
                var q = comList.GroupBy(o => new { o.i_staff_pk, o.v_staff_name }).Select(o => new { o.Key.i_staff_pk, o.Key.v_staff_name }).ToList();

                emp_staff_info get_emp = null;
                emp_commission_record get_emp1 = null;
                foreach (var m in q)
                {
                    get_emp = EmpList.FirstOrDefault(o => o.pk == m.i_staff_pk);
                    //如果员工表员工为空，则提成数据需要补足
                    if (get_emp == null)
                    {
                        get_emp1 = comList.FirstOrDefault(o => o.i_staff_pk == m.i_staff_pk);
                        if (get_emp1 != null)
                        {
                            get_emp = new emp_staff_info();
                            get_emp.pk = get_emp1.i_staff_pk.Value;
                            get_emp.v_no = get_emp1.v_staff_no;
                            get_emp.v_name = get_emp1.v_staff_name;
                            get_emp.v_duty_name = get_emp1.v_duty_name;
                            EmpList.Add(get_emp);
                        }
                    }
                }
            }
        }
        
    }
}

/*
 * Lets the user pick an employee record by card code, with CurrentEmpModel and SelectResult read
 * by the caller after the window closes. A record passed to the constructor is shown in the search
 * box on load. A successful search replaces the record and closes with SelectResult true, but only
 * if its i_js_flag is nonzero. The save button closes with true only for a held record with a
 * nonzero flag; a confirmed close with no record or a zero flag leaves SelectResult false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow
{
    /// <summary>
    /// EmpSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class EmpSelectView : WindowBase
    {
        #region Attribute

        /// <summary>
        /// Null means no employee is chosen; it is set by the constructor or by a successful
        /// search.
        /// </summary>
        public emp_staff_info CurrentEmpModel;

        /// <summary>
        /// 选择结果
        /// </summary>
        public bool SelectResult = false;

        #endregion

        #region Constructor

        public EmpSelectView()
        {
            CurrentEmpModel = null;
            InitializeComponent();
         }
        /// <summary>
        ///有员工
        /// </summary>
        public EmpSelectView(emp_staff_info empModel) : this()
        {
            // Runs after the parameterless constructor, so it overwrites the null set there.
            CurrentEmpModel = empModel;
        }

        #endregion

        #region Event

        /// <summary>
        /// 搜索
        /// </summary>
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            var code = tzxTextBoxExSearch.Text.Trim();
            if (string.IsNullOrEmpty(code))
            {
                MessageBoxHelper.Show("请输入员工卡号", "提示");
                return;
            }
            // A null result is treated as a card code that is not recognized.
            var empModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(code);
            if (empModel == null)
            {
                MessageBoxHelper.Show("员工卡验证不正确", "提示");
                return;
            }
            // A zero flag rejects the card here and leaves CurrentEmpModel unchanged.
            if (empModel.i_js_flag == 0)
            {
                MessageBoxHelper.Show("卡非预授权卡", "提示");
                return;
            }

            CurrentEmpModel = empModel;
            SelectResult = true;
            Close();
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentEmpModel == null)
            {
                var confirm = MessageBoxHelper.ShowConfirm("确定选择无员工信息?", "提示");
                if (confirm)
                {
                    Close();
                }
            }
            else
            {
                if (CurrentEmpModel.i_js_flag == 0)
                {
                    // Confirming closes with SelectResult still false, so the caller gets no valid
                    // selection.
                    var confirm = MessageBoxHelper.ShowConfirm("卡非预授权卡,确定?", "提示");
                    if (confirm)
                    {
                        Close();
                    }
                    return;
                }

                SelectResult = true;
                Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CurrentEmpModel != null)
            {
                // Puts the held record's v_no in the search box so a search can start from it.
                tzxTextBoxExSearch.Text = CurrentEmpModel.v_no;
            }
            tzxTextBoxExSearch.GetFocus();
        }

        #endregion
    }
}

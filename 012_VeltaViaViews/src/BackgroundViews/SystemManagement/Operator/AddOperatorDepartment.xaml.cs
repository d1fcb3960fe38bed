/*
 * Lets the user add a department, or edit one, from a window. When the window loads, NewMethod
 * chooses the mode from the model given to the constructor and fills TypeNo, TypeSortNume and
 * TypeName. The save handler then either builds and adds a new base_department_info or writes
 * those values into the existing model. Only after a successful local save does it notify the web
 * service manager of the department number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Operator
{
    /// <summary>
    /// AddOrepratorDepartment.xaml 的交互逻辑
    /// </summary>
    public partial class AddOperatorDepartment : WindowBase
    {
        /// <summary>
        /// Parent number written to v_parent_no of every department added from this window; it is
        /// not used when editing.
        /// </summary>
        private string parentNo = null;
        /// <summary>
        /// Null means the window adds departments; otherwise this existing record is edited in
        /// place and saved on each save.
        /// </summary>
        private base_department_info depModel = null;
        private int _typeNo;
        /// <summary>
        /// 编号
        /// </summary>
        public int TypeNo
        {
            get { return _typeNo; }
            set
            {
                _typeNo = value;
                // Each setter raises OnPropertyChanged with its own property name, so listeners
                // see values assigned in code, such as the counters advanced after an add.
                OnPropertyChanged("TypeNo");
            }
        }
        private int _typeSortNume;
        /// <summary>
        /// 排序
        /// </summary>
        public int TypeSortNume
        {
            get { return _typeSortNume; }
            set
            {
                _typeSortNume = value;
                OnPropertyChanged("TypeSortNume");
            }
        }
        private string _typeName = "";
        /// <summary>
        /// 名称
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
            set
            {
                _typeName = value;
                OnPropertyChanged("TypeName");
            }
        }
        /// <summary>
        /// 进入窗口
        /// </summary>
        /// <param name="pNo"></param>
        /// <param name="updateModel"></param>
        public AddOperatorDepartment(string pNo,base_department_info updateModel)
        {
            InitializeComponent();
            parentNo = pNo;
            depModel = updateModel;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void tzxButtonSave_Click(object e, RoutedEventArgs i)
        {
            // Blank or whitespace-only names are rejected before any data access, in both modes.
            if (TypeName.Trim().Length == 0)
            {
                MessageBoxHelper.ShowDialog("请输入部门名称");
                return;
            }

            bool result = true;

            // The existing record is looked up with the flag value 1, the same value written to
            // i_czy_flag. If a record already has the suggested number, the number is replaced
            // with the value MaxGetDepartmentNo(1) returns.
            if (depModel == null)
            {
                //新增
                base_department_info oldDepModel = GarviTro.BLL.BaseDataManagement.DepartmentManager.
                    Instance.GetDepartmentModel(TypeNo.ToString(), 1);
                //需赋于值   最大值
                if (oldDepModel != null)
                {
                    TypeNo = GarviTro.Common.DataExtensions.ConvertStringToInt(GarviTro.BLL.BaseDataManagement.DepartmentManager.
                    Instance.MaxGetDepartmentNo(1));
                }
                base_department_info di = new base_department_info()
                {
                    i_czy_flag = 1,
                    i_operater_pk = PublicVariables.CurrentUser.pk,
                    v_operater = PublicVariables.CurrentUser.v_name,
                    v_no = TypeNo.ToString(),
                    t_create_time = DateTime.Now,
                    i_sort_num = TypeSortNume,
                    v_name = TypeName,
                    v_parent_no = parentNo,
                    v_remark = "",
                };
                // The web service is told of the new number only when this add reports success.
                result = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.AddDepartment(di);
                if (result)
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddOperDepartment(di.v_no);
                    //添加成功
                    MessageBoxHelper.ShowDialog("部门新增成功", "提示");
                    //清空
                    TypeSortNume++;
                    // The window stays open after an add. The name is cleared and both counters
                    // move up by one, so the next entry starts from the following number and sort
                    // order.
                    TypeName = "";
                    TypeNo++;
                }
                else
                {
                    MessageBoxHelper.ShowDialog("部门新增失败", "提示");
                }
            }
            else
            {
                //更新
                depModel.v_name = TypeName;
                // v_no is never reassigned here, and the number box is read-only in this mode, so
                // an edit keeps the department's number.
                depModel.i_sort_num = TypeSortNume;
                depModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                depModel.v_operater = PublicVariables.CurrentUser.v_name;
                depModel.v_remark = "";
                depModel.i_czy_flag = 1;
                result = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.UpdateDepartment(depModel);
                if (result)
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateOperDepartment(depModel.v_no);
                    MessageBoxHelper.ShowDialog("部门修改成功", "提示");
                    // Unlike adding, a successful edit closes the window.
                    Close();
                }
                else
                {
                    MessageBoxHelper.ShowDialog("部门修改失败", "提示");
                }
            }
        }

        private void UserControl_Loaded(object e, RoutedEventArgs i)
        {
            NewMethod();
            TextBoxName.Focus();
        }

        private void NewMethod()
        {
            // Runs on Loaded, before the name box gets focus, so the fields are filled before the
            // user types.
            List<base_department_info> dList = GarviTro.BLL.BaseDataManagement.
                DepartmentManager.Instance.GetDepartmentModelList();
      
            
            // Only records with i_czy_flag equal to 1 count when computing the suggested number
            // and sort order.
            if (dList != null)
            {
                //去除删除的
                dList = dList.Where(e => e.i_czy_flag == 1).ToList();
            }
            // In add mode the suggestions are one past the current maxima. For example, active
            // departments numbered "2003" and "2007" with sort numbers 4 and 9 give TypeNo 2008
            // and TypeSortNume 10.
            if (depModel == null)
            {
                //新增
                if (dList != null && dList.Count > 0)
                {
                    //获取最大值
                    base_department_info maxModel = dList.OrderByDescending(e => GarviTro.Common.DataExtensions.ConvertStringToInt(e.v_no)).FirstOrDefault();
                    // If the highest v_no does not parse as an int, _max stays 0 and the suggested
                    // number becomes 1.
                    int _max = 0;
                    int.TryParse(maxModel.v_no, out _max);
                    TypeNo = _max + 1;
                    // When sorting nullable ints in descending order, nulls come last, so this
                    // record's i_sort_num is null only when every active record lacks one.
                    base_department_info maxSortNume = dList.OrderByDescending(e => e.i_sort_num).FirstOrDefault();
                    if (maxSortNume.i_sort_num == null)
                    {
                        TypeSortNume = 1;
                    }
                    else
                    {
                        TypeSortNume = maxSortNume.i_sort_num.Value + 1;
                    }
                }
                else
                {
                    // With no active departments, numbering starts at 2000 and sort order at 1.
                    TypeNo = 2000;
                    TypeSortNume = 1;
                }
            }
            else
            {
                //修改
                TextBoxNo.IsReadOnly = true;
                int _max = 0;
                int.TryParse(depModel.v_no, out _max);
                // A v_no that does not parse shows as 0 in the number field.
                TypeNo = _max;

                // A missing sort number is shown as 0 and is saved as 0 if the user leaves it
                // unchanged.
                if (depModel.i_sort_num != null)
                {
                    TypeSortNume = depModel.i_sort_num.Value;
                }
                else
                {
                    TypeSortNume = 0;
                }
                TypeName = depModel.v_name;
            }
        }
    }
}

/*
 * A WPF dialog that adds a new department record or edits an existing one, binding its number,
 * name and sort fields to its own change-notifying properties. On load, add mode proposes the next
 * number and sort value from the stored departments, while edit mode copies them from the record
 * it was given and locks the number box. SaveClick checks the name, then inserts or updates
 * through DepartmentManager, notifies WebServiceManager and writes a system log entry. After an
 * add, the window stays open with advanced values for the next entry; after a successful edit, it
 * closes.
 */
using System;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using System.Linq;
using ElmeVia.Modules.WebManager;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.DepartmentInfo
{
    /// <summary>
    /// EditDepartment.xaml 的交互逻辑
    /// </summary>
    public partial class EditDepartment : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 类型编号
        /// </summary>
        public int TypeNo { get { return _typeNo; } set { _typeNo = value; OnPropertyChanged("TypeNo"); } }
        int _typeNo;
        /// <summary>
        /// 名称
        /// </summary>
        public string TypeName { get { return _typeName; } set { _typeName = value; OnPropertyChanged("TypeName"); } }
        /// <summary>
        /// Starts as an empty string so the Trim call in CheckInfomation has a value to work on
        /// before the user types anything.
        /// </summary>
        string _typeName = "";
        /// <summary>
        /// 排序
        /// </summary>
        public int TypeSortNume { get { return _typeSortNume; } set { _typeSortNume = value; OnPropertyChanged("TypeSortNume"); } }
        int _typeSortNume;

        /// <summary>
        /// 如果为空则是新增，否则为编辑
        /// </summary>
        public base_department_info m_editModel = null;

        /// <summary>
        /// 父级编号
        /// </summary>
        public string parentNo = null;

        /// <summary>
        /// 构造函数-新增
        /// </summary>
        public EditDepartment()
        {
            InitializeComponent();
            // Pointing DataContext at the window itself lets the XAML bindings reach TypeNo,
            // TypeName and TypeSortNume.
            DataContext = this;
        }

        /// <summary>
        /// 构造函数-新增
        /// </summary>
        public EditDepartment(string pNo):this()
        {
            // The parent number is copied into v_parent_no of every record added from this dialog;
            // the other add constructor leaves it null.
            parentNo = pNo;
        }


        /// <summary>
        /// 构造函数--编辑
        /// </summary>
        /// <param name="bType"></param>
        public EditDepartment(base_department_info bType):this()
        {
            // A non-null m_editModel switches both WindowsLoad and SaveClick to the edit path, and
            // saving changes this object in place.
            m_editModel = bType;
        }


        #region 自定义事件
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowsLoad(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_editModel == null)
                {
                    GetModel();
                }
                else
                {
                    // The number cannot be changed while editing, which keeps the record's
                    // identity fixed.
                    TextBoxNo.IsReadOnly = true;
                    this.TypeName = m_editModel.v_name;
                    int typeNo = 0;
                    // If v_no is not numeric, TryParse fails and the number field shows 0.
                    int.TryParse(m_editModel.v_no, out typeNo);
                    this.TypeNo = typeNo;
                    if (m_editModel.i_sort_num.HasValue)
                        this.TypeSortNume = m_editModel.i_sort_num.Value;
                    else
                        this.TypeSortNume = 0;
                }
                this.TextBoxName.Focus();
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one; load errors are
                // only logged, not shown to the user.
                string errMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "获取库房类型发生错误!" + errMessage, ex);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 获取model
        /// </summary>
        private void GetModel()
        {
            var dt = DepartmentManager.Instance.GetDepartmentModelList();
            if (dt != null && dt.Count > 0)
            {
                // Departments are ordered by v_no converted through ConvertStringToInt and the
                // first is taken as the highest, so if that number is "1005", TypeNo becomes 1006.
                base_department_info departmentModel = dt.OrderByDescending(item => item.v_no.ConvertStringToInt()).FirstOrDefault();
                int typeNo = 0;
                int.TryParse(departmentModel.v_no, out typeNo);
                this.TypeNo = typeNo + 1;

                // The sort value is found in a separate query because the highest number and the
                // highest sort may be different records; with sorts 3, null and 7, nulls order
                // lowest, 7 is picked and TypeSortNume becomes 8.
                departmentModel = dt.OrderByDescending(item => item.i_sort_num).FirstOrDefault();
                if (!departmentModel.i_sort_num.HasValue)
                    this.TypeSortNume = 1;
                else
                    this.TypeSortNume = departmentModel.i_sort_num.Value + 1;
            }
            else
            {
                // With no stored departments, numbering starts at 1000 and sorting at 1.
                this.TypeNo = 1000;
                this.TypeSortNume = 1;
            }
        }

        /// <summary>
        /// 检测合法性
        /// </summary>
        /// <returns></returns>
        private bool CheckInfomation()
        {
            // Names made only of whitespace are rejected as well as empty ones.
            if (string.IsNullOrEmpty(TypeName.Trim()))
            {
                MessageBoxHelper.ShowMsgBoxError("请先输入名称");
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveClick(object sender, RoutedEventArgs e)
        {
            if (!CheckInfomation())
                return;
            bool result = true;
            if (m_editModel == null)
            {
                // The proposed number may already exist by save time, for example after earlier
                // saves in this dialog; if so, it is replaced with the converted result of
                // MaxGetDepartmentNo(0).
                var code = DepartmentManager.Instance.GetDepartmentModel(TypeNo.ToString());
                if (code != null)
                    TypeNo = DataExtensions.ConvertStringToInt(DepartmentManager.Instance.MaxGetDepartmentNo(0));
                //添加
                base_department_info model = new base_department_info();
                model.i_sort_num = TypeSortNume;
                model.t_create_time = DateTime.Now;
                model.v_name = TypeName.Trim();
                model.v_no = TypeNo.ToString();
                model.v_operater = PublicVariables.CurrentUser.v_name;
                model.i_operater_pk = PublicVariables.CurrentUser.pk;
                model.v_remark = "";
                model.v_parent_no = parentNo;
                model.i_czy_flag = 0;
                result = DepartmentManager.Instance.AddDepartment(model);
                if (result)
                {
                    // The web service is notified only after the local insert succeeds.
                    WebServiceManager.Instance.AddDepartment(model.v_no);
                    MessageBoxHelper.ShowMsgBoxInformation("保存成功");
                    string str = string.Format("使用人:{0},编号:{1},增加部门类型:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name);
                    SystemLogger.InsertLoggerToSystem("基础信息管理", str);
                    // Advancing sort and number and clearing the name prepares the dialog for
                    // another department without reopening it.
                    TypeSortNume++;
                    TypeName = "";
                    TypeNo++;
                }
                else
                {
                    MessageBoxHelper.ShowMsgBoxError("保存失败，可能编号重复");
                }
            }
            else
            {
                m_editModel.i_sort_num = TypeSortNume;
                var oldname = m_editModel.v_name;
                m_editModel.v_name = TypeName.Trim();
                // An existing number is kept; TypeNo is only used when the record has no number.
                m_editModel.v_no = m_editModel.v_no ?? TypeNo.ToString();
                m_editModel.v_operater = PublicVariables.CurrentUser.v_name;
                m_editModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                m_editModel.v_remark = "";
                m_editModel.i_czy_flag = 0;
                result = DepartmentManager.Instance.UpdateDepartment(m_editModel);
                // The success path needs both a successful update and a non-null previous name;
                // otherwise the failure message is shown.
                if (result&&oldname!=null)
                {
                    WebServiceManager.Instance.UpdateDepartment(m_editModel.v_no);
                    DepartmentManager.Instance.modifyDataDepartmentValue(m_editModel.v_name, m_editModel.pk);
                    MessageBoxHelper.ShowMsgBoxInformation("修改成功");
                    string str = string.Format("使用人:{0},编号:{1},修改部门名称:{2}=>{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_editModel.v_name,oldname,this.TypeName.Trim());
                    SystemLogger.InsertLoggerToSystem("基础信息管理", str);
                    // Only the edit path closes the window, after a successful update.
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowMsgBoxError("修改失败");
                }
            }
        }
        #endregion
    }
}

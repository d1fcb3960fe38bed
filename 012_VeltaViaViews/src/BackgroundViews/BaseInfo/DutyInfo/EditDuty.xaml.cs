/*
 * Adds a new duty (shift) record or edits an existing one. The constructor used sets the mode:
 * with no base_duty_info, m_editModel stays null and the window adds; otherwise it edits that
 * model. On load, add mode proposes the next number and sort number from the stored records, while
 * edit mode fills the fields from the model and locks the number box. Save checks the name, writes
 * through DutyManager, notifies WebServiceManager and writes a system log. Add mode then stays
 * open, ready for the next entry, and edit mode closes.
 */
using System.Windows;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using FenteTia;
using GarviTro;
using System;
using FenteTia.Template;
using QuaviNex.Log;
using System.Linq;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.DutyInfo
{
    /// <summary>
    /// EditDuty.xaml 的交互逻辑
    /// </summary>
    public partial class EditDuty : WindowBase
    {
        private int _TypeNo;

        public int TypeNo
        {
            get { return _TypeNo; }
            // Bindings refresh through the string name passed to OnPropertyChanged, so it must
            // match the property name exactly.
            set { _TypeNo = value; this.OnPropertyChanged("TypeNo"); }
        }
        private string _TypeName;

        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; this.OnPropertyChanged("TypeName"); }
        }

        private int _TypeSortNume;

        public int TypeSortNume
        {
            get { return _TypeSortNume; }
            set { _TypeSortNume = value; this.OnPropertyChanged("TypeSortNume"); }
        }


        /// <summary>
        /// 要编辑的班次信息
        /// </summary>
        public base_duty_info m_editModel = null;
        /// <summary>
        /// 父类的编号
        /// </summary>
        public string parentNo=null;

        public EditDuty()
        {
            // Starting from an empty string keeps the save check's TypeName.Trim() from running on
            // null when nothing has been typed.
            TypeName = "";
            m_editModel = null;
            parentNo = null;
            InitializeComponent();

            // The window binds to itself, so the XAML bindings resolve against TypeNo, TypeName
            // and TypeSortNume.
            DataContext = this;
        }

        /// <summary>
        /// 添加时设置父类编号
        /// </summary>
        /// <param name="pNo"></param>
        public EditDuty(string pNo)
            : this()
        {
            parentNo = pNo;
        }

        /// <summary>
        /// 修改时绑定修改实体
        /// </summary>
        /// <param name="bType"></param>
        public EditDuty(base_duty_info bType)
            : this()
        {
            // A non-null m_editModel is what switches Loaded and the save handler into edit mode.
            m_editModel = bType;

        }

        private void EditGoodsTypeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // In add mode, default values come from the existing records rather than from a
                // model.
                if (m_editModel == null)
                {
                    GetCurrentNo();
                }
                else
                {
                    // In edit mode the number cannot be changed, because save keeps the model's
                    // existing v_no.
                    TextBoxNo.IsReadOnly = true;

                    this.TypeName = m_editModel.v_name;
                    int no = 0;
                    // A stored number that is not an integer shows as 0; the stored number
                    // itself is kept on save.
                    int.TryParse(m_editModel.v_no, out  no);
                    this.TypeNo = no;

                    // A record with no sort number shows 0.
                    if (m_editModel.i_sort_num.HasValue)
                    {
                        TypeSortNume = m_editModel.i_sort_num.Value;
                    }
                    else
                    {
                        TypeSortNume = 0;
                    }
                }
                this.TextBoxName.Focus();
            }
            catch (Exception ee)
            {
                // Failures are only logged, not shown to the user. The inner exception's message
                // is used when there is one.
                string errorMsg = ee.InnerException == null ? ee.Message : ee.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载信息出现问题：" + errorMsg, ee);
            }
        }

        /// <summary>
        /// 获取一个不重复的编号
        /// </summary>
        private void GetCurrentNo()
        {
            // Example: stored numbers "1000" and "1005" with sort numbers 3 and null give TypeNo
            // 1006 and TypeSortNume 4.
            var listType = DutyManager.Instance.GetDutyInfoModelList();
            if (listType != null && listType.Count > 0)
            {
                // Ordering is by the integer value of the number, so "1000" sorts above "999"
                // and the next number is 1001.
                var temp = listType.OrderByDescending(e => e.v_no.ConvertStringToInt()).FirstOrDefault();
                int no = 0;
                int.TryParse(temp.v_no, out no);
                TypeNo = no + 1;
                // With nullable ints, OrderByDescending puts null below every value, so m is
                // null-sorted only when every record lacks a sort number. In that case the sort
                // number starts at 1.
                var m = listType.OrderByDescending(e => e.i_sort_num).FirstOrDefault();
                if (!m.i_sort_num.HasValue)
                {
                    TypeSortNume = 1;
                }
                else
                {
                    TypeSortNume = m.i_sort_num.Value + 1;
                }
            }
            else
            {
                // An empty or null list starts numbering at 1000, with sort number 1.
                TypeNo = 1000;
                TypeSortNume = 1;
            }
        }

        /// <summary>
        /// 点击保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // A name made only of spaces counts as empty and is rejected.
            if (string.IsNullOrEmpty(TypeName.Trim()))
            {
                MessageBoxHelper.ShowMessageBoxInfo("请输入班次名称！", "提示");
                return;
            }

            bool sqlResult = true;

            if (m_editModel == null)//添加
            {
                // The proposed number is checked again at save time, because it may already exist
                // by now. If it does, the number is replaced with the value MaxGetDutyNo returns.
                var temp = DutyManager.Instance.GetDutyInfoModel(TypeNo.ToString());
                if (temp != null)
                {
                    TypeNo = DutyManager.Instance.MaxGetDutyNo().ConvertStringToInt();
                }
                base_duty_info dutyModel = new base_duty_info()
                {
                    i_sort_num = TypeSortNume,
                    t_create_time = DateTime.Now,
                    v_name = TypeName.Trim(),
                    v_no = TypeNo.ToString(),
                    v_operater = PublicVariables.CurrentUser.v_name,
                    i_operater_pk = PublicVariables.CurrentUser.pk,
                };
                // The web service call, success message and log entry below run only when the
                // database add returns true.
                sqlResult = DutyManager.Instance.AddDutyInfo(dutyModel);
                if (sqlResult)
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddDuty(dutyModel.v_no);
                    MessageBoxHelper.ShowMessageBoxInfo("保存成功！", "提示");

                    //系统日志
                    string desc = string.Format("{0}对操作员【{1}{0}】添加班次【{2}】",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        dutyModel.v_name);
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem("班次信息录入", desc);

                    // After a successful add, the window stays open for the next entry. Example:
                    // saving number 1006 with sort number 4 leaves 1007 and 5 in the fields and
                    // clears the name.
                    TypeSortNume += 1;
                    TypeName = "";
                    TypeNo += 1;
                }
                else
                {
                    MessageBoxHelper.ShowMessageBoxInfo("保存失败！", "提示");
                }
            }
            else//修改
            {
                // The edits are written onto the same object passed to the constructor, before
                // UpdateDutyInfo runs.
                m_editModel.i_sort_num = TypeSortNume;
                // The old name is kept for the log text and for the rename check below.
                string OldDutyName = m_editModel.v_name;
                m_editModel.v_name = TypeName.Trim();
                // The stored number wins. TypeNo is used only when the model has no number.
                m_editModel.v_no = m_editModel.v_no ?? TypeNo.ToString();
                m_editModel.v_operater = PublicVariables.CurrentUser.v_name;
                m_editModel.i_operater_pk = PublicVariables.CurrentUser.pk;

                sqlResult = DutyManager.Instance.UpdateDutyInfo(m_editModel);
                if (sqlResult && OldDutyName != null)
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateDuty(m_editModel.v_no);
                    MessageBoxHelper.ShowMessageBoxInfo("修改成功！", "提示");

                    //系统日志
                    string desc = string.Format("{0}对操作员【{1}{2}】修改班次信息，旧【{3}】，新【{4}】",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        m_editModel.v_name,
                        OldDutyName,
                        TypeName.Trim());
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem("班次信息录入", desc);

                    // This runs only when the name actually changed, so saving without a rename
                    // skips the modifyDataDutyValue call.
                    if(OldDutyName!= m_editModel.v_name)
                    {
                        GarviTro.BLL.BaseDataManagement.DutyManager.Instance.modifyDataDutyValue(m_editModel.v_name,m_editModel.pk);
                    }
                    // Unlike add mode, a successful edit closes the window.
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowMessageBoxInfo("修改失败！", "提示");
                }
            }
        }
    }
}

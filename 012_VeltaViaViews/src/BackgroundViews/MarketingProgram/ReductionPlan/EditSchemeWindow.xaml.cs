/*
 * Edits one discount scheme and the list of goods or services it covers: if the caller sets
 * m_salePlanBreaks before the window loads, the scheme is edited, otherwise a new one is created.
 * Window_Loaded fills the member-type list and copies the scheme's stored values into the
 * controls. The selection handlers and ReflashTipName then keep the visible fields and the hint
 * text in step with the chosen type and mode. BtnAdd_Click, BtnDelete_Click and BtnlabSelect_Click
 * change only in-memory state, and nothing reaches MarketingProgramManager until Save_Click writes
 * the scheme header first and then its detail rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using VeltaVia.Views.BackgroundViews.MarketingProgram.PackageManagement;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.ReductionPlan
{
    /// <summary>
    /// EditSchemeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditSchemeWindow : WindowBase
    {
        /// <summary>
        /// Backing field for IsBusyVisibility; its setter raises a change notification so bound
        /// controls update.
        /// </summary>
        private Visibility m_isBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get
            {
                return m_isBusyVisibility;
            }
            set
            {
                m_isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        private bool m_IsEdit = false;

        public bool IsEdit
        {
            get { return m_IsEdit; }
            set { m_IsEdit = value; }
        }

        //优惠
        public sale_plan_breaks m_salePlanBreaks = null;

        /// <summary>
        /// Holds an "all" entry with pk 0 followed by every member type; ReflashMemType fills it in
        /// place rather than through the MemTypeList setter.
        /// </summary>
        private List<mem_type> m_memTypeList = new List<mem_type>();

        public List<mem_type> MemTypeList
        {
            get { return m_memTypeList; }
            set
            {
                m_memTypeList = value;
                OnPropertyChanged("MemTypeList");
            }
        }

        private mem_type m_selectMemTypeModel;
        public mem_type SelectMemTypeModel
        {
            get { return m_selectMemTypeModel; }
            set
            {
                m_selectMemTypeModel = value;
                OnPropertyChanged("SelectMemTypeModel");
            }
        }

        /// <summary>
        /// Detail rows shown in the grid; they are saved only by Save_Click, so adding or deleting
        /// rows has no effect until then.
        /// </summary>
        private ObservableCollection<sale_plan_breaks_detail> m_planBreakList = new ObservableCollection<sale_plan_breaks_detail>();

        public ObservableCollection<sale_plan_breaks_detail> PlanBreakList
        {
            get { return m_planBreakList; }
            set
            {
                // Replacing the whole collection raises PlanBreakList so the grid binds to the new
                // instance; Window_Loaded depends on this when it loads the stored details.
                m_planBreakList = value;
                OnPropertyChanged("PlanBreakList");
            }
        }

        private sale_plan_breaks_detail m_selectPlanBreak = null;

        public sale_plan_breaks_detail SelectPlanBreak
        {
            get { return m_selectPlanBreak; }
            set
            {
                m_selectPlanBreak = value;
                OnPropertyChanged("SelectPlanBreak");
            }
        }

        //当前选择项目
        private base_server_item_info m_currentSelectMemTimeServerModel = null;

        public EditSchemeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //初始化下拉
                ReflashMemType();

                // Edit mode: the number stays read-only so the existing scheme keeps its identity,
                // and every other field is copied from the stored record.
                if (m_salePlanBreaks != null)
                {

                    textBoxXCode1.IsReadOnly = true;

                    // The effect flag is stored as an int, 1 for checked and 0 otherwise, the same
                    // mapping Save_Click writes back.
                    ckbAuto.IsChecked = m_salePlanBreaks.i_take_effect == 1 ? true : false;
                    textBoxXCode1.Text = m_salePlanBreaks.v_no;
                    textBoxName.Text = m_salePlanBreaks.v_name;
                    textBoxMaxDerateNum.Text = m_salePlanBreaks.f_max_jm_amount.ToString();
                    // Break type and break mode are persisted as raw combo box indices, so
                    // reordering the combo items in XAML changes what stored values mean; .Value
                    // throws if the stored field is null.
                    cmbType.SelectedIndex = m_salePlanBreaks.i_break_type.Value;
                    if (cmbType.SelectedIndex == 4)
                    {
                        base_server_item_info serverInfo = GoodsManagement.Instance.GetServiceItemModel(m_salePlanBreaks.i_select_server_pk.Value);
                        if (serverInfo != null)
                        {
                            m_currentSelectMemTimeServerModel = serverInfo;
                            textBoxServerName.Text = serverInfo.v_name;
                        }
                    }


                    // If no member type has the stored pk, the selection stays on the "all" entry
                    // that ReflashMemType picked, and saving then writes pk 0.
                    var modelTemp = m_memTypeList.FirstOrDefault(e1 => e1.pk == m_salePlanBreaks.i_mem_type_pk);
                    if (modelTemp != null)
                    {
                        SelectMemTypeModel = modelTemp;
                    }

                    cmbBreakMode.SelectedIndex = m_salePlanBreaks.i_break_mode.Value;
                    textBoxNum.Text = m_salePlanBreaks.f_amount.Value.ToString();

                    List<sale_plan_breaks_detail> listDetail = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(m_salePlanBreaks.pk);
                    PlanBreakList = new ObservableCollection<sale_plan_breaks_detail>(listDetail);
                }
                else
                {
                    // Create mode: the number is pre-filled from the manager and, unlike in edit
                    // mode, the field stays editable.
                    textBoxXCode1.Text = MarketingProgramManager.Instance.GetPlanBreakMaxNo();
                }
            }
            catch (Exception ee)
            {
                // The inner exception's message is preferred when one exists, because it usually
                // carries the underlying cause.
                string error = ee.InnerException == null ? ee.Message : ee.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化会员折扣界面失败：" + error, ee);
                // Only a failed edit closes the window; a failure in create mode is logged and the
                // window stays open with whatever loaded.
                if (m_salePlanBreaks != null)
                {
                    MessageBoxHelper.ShowMessageBox("加载方案失败：" + error, "提示");
                    this.Close();
                }
            }

        }

        /// <summary>
        /// 初始化会员类型
        /// </summary>
        private void ReflashMemType()
        {
            List<mem_type> lst = MemberProfileManager.Instance.GetAllLxModelList();
            // Prepends a pseudo type with pk 0 and the name "全部" so the list can express "all
            // member types"; lst is appended after it, so this entry is always first.
            mem_type model = new mem_type();
            model.pk = 0;
            model.v_name = "全部";
            m_memTypeList.Add(model);
            m_memTypeList.AddRange(lst);
            // Defaults the selection to the "all" entry; Window_Loaded may override it in edit
            // mode.
            SelectMemTypeModel = m_memTypeList.FirstOrDefault();
        }

        /// <summary>
        /// 键盘事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter moves focus to the next control, like Tab, and is marked handled;
            // base.OnKeyDown is still called afterwards.
            if (e.Key == Key.Return)
            {
                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement currentCt = Keyboard.FocusedElement as UIElement;
                if (currentCt != null)
                {
                    currentCt.MoveFocus(request);
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// 添加服务项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Converts the current detail rows into GoodItemInfo so the picker opens with them
            // already selected; the .Value reads throw if a row lacks goods type, goods pk or type
            // pk.
            List<GoodItemInfo> selectGoodList = new List<GoodItemInfo>();
            //已选择的项目
            if (PlanBreakList != null)
            {
                GoodItemInfo infoTemp;
                foreach (var item in PlanBreakList)
                {
                    infoTemp = new GoodItemInfo();
                    infoTemp.type = item.i_goods_type.Value;
                    infoTemp.pk = item.i_good_pk.Value;
                    infoTemp.v_no = item.v_no;
                    infoTemp.v_name = item.v_name;
                    infoTemp.f_retail_price = item.f_price;
                    infoTemp.i_count = 1;
                    infoTemp.v_type_name = item.v_type_name;
                    infoTemp.i_type_pk = item.i_type_pk.Value;
                    selectGoodList.Add(infoTemp);
                }
            }

            SelectPackageProjectWindow win = new SelectPackageProjectWindow();
            win.m_SelectItemList = selectGoodList;
            win.Owner = this;
            win.ShowDialog();
            if (win.DialogResult == true)
            {
                // On confirmation the picker's list replaces the current rows entirely rather than
                // being merged, so rows left unselected are dropped; a cancelled dialog leaves the
                // list unchanged.
                PlanBreakList.Clear();
                List<GoodItemInfo> models = win.m_SelectItemList;
                foreach (GoodItemInfo item in models)
                {
                    // Each new row is stamped with the current user and time; i_plan_break_pk is
                    // left unset until Save_Click knows the scheme key.
                    sale_plan_breaks_detail model = new sale_plan_breaks_detail();
                    model.i_good_pk = item.pk;
                    model.v_no = item.v_no;
                    model.v_name = item.v_name;
                    model.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                    model.v_operator_name = PublicVariables.CurrentUser.v_name;
                    model.t_create_time = DateTime.Now;
                    model.i_type_pk = item.i_type_pk;
                    model.v_type_name = item.v_type_name;
                    model.i_goods_type = item.type;
                    model.f_price = item.f_retail_price;
                    PlanBreakList.Add(model);
                }
            }
        }

        /// <summary>
        /// 模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbBreakMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mode index 3 is the count-based mode, the only one that needs the count field;
            // Save_Click requires a non-zero count only in this mode.
            if (cmbBreakMode.SelectedIndex == 3)
            {
                lableNum.Visibility = Visibility.Visible;
                textBoxNum.Visibility = Visibility.Visible;
            }
            else
            {
                lableNum.Visibility = Visibility.Collapsed;
                textBoxNum.Visibility = Visibility.Collapsed;
            }

            ReflashTipName();
        }

        /// <summary>
        /// 销售项目或服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Type index 4 ties the scheme to one specific service item, so only then are the
            // picker button and its name box shown.
            if (cmbType.SelectedIndex == 4)
            {
                btnlabSelect.Visibility = Visibility.Visible;
                textBoxServerName.Visibility = Visibility.Visible;
            }
            else
            {
                btnlabSelect.Visibility = Visibility.Collapsed;
                textBoxServerName.Visibility = Visibility.Collapsed;
            }

            ReflashTipName();
        }

        private void ReflashTipName()
        {
            // Builds the hint from the type's display text. Type index 0 hides the hint, and modes
            // other than 1 to 3 leave the previous text in place. For example, mode 3 with a count
            // of 5 and a type text of X yields "每次消费满5次X，享受折扣。".
            string name = cmbType.Text;
            if (cmbType.SelectedIndex == 0)
            {
                txtTipsName.Visibility = Visibility.Collapsed;
            }
            else
            {
                txtTipsName.Visibility = Visibility.Visible;
                switch (cmbBreakMode.SelectedIndex)
                {
                    case 1: txtTipsName.Text = string.Format("每{0}消费满足条件，享受折扣。", name); break;
                    case 2: txtTipsName.Text = string.Format("每{0}消费折扣。", name); break;
                    case 3: txtTipsName.Text = string.Format("每次消费满{0}次{1}，享受折扣。", textBoxNum.InputValue, name); break;
                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SelectPlanBreak == null)
            {
                MessageBoxHelper.ShowMessageBox("请先选择需要删除的项目", "提示");
                return;
            }

            // Removes the row only from the in-memory list; the database row is deleted when
            // Save_Click rewrites all details.
            PlanBreakList.Remove(SelectPlanBreak);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in a fixed order: name, then the service required for type 4, then the
            // count required for mode 3. Only the first failure is reported.
            if (string.IsNullOrEmpty(textBoxName.Text.Trim()))
            {
                MessageBoxHelper.ShowMessageBox("请填写名称", "提示");
                return;
            }

            if (cmbType.SelectedIndex == 4 && m_currentSelectMemTimeServerModel == null)
            {
                MessageBoxHelper.ShowMessageBox("请选择项目服务", "提示");
                return;
            }

            if (cmbBreakMode.SelectedIndex == 3 && textBoxNum.InputValue == 0)
            {
                MessageBoxHelper.ShowMessageBox("请填写最低消费", "提示");
                return;
            }

            if (m_salePlanBreaks == null)
            {
                sale_plan_breaks model = new sale_plan_breaks();
                model.i_take_effect = ckbAuto.IsChecked == true ? 1 : 0;
                model.v_no = textBoxXCode1.Text;
                model.v_name = textBoxName.Text;
                model.i_break_type = cmbType.SelectedIndex;
                // The service key is written whenever a service has been picked, whatever type is
                // currently selected; f_amount below is likewise saved even while its field is
                // hidden.
                if (m_currentSelectMemTimeServerModel != null)
                {
                    model.i_goods_type = 0;
                    model.i_select_server_pk = m_currentSelectMemTimeServerModel.pk;
                }
                model.i_break_mode = cmbBreakMode.SelectedIndex;
                model.f_amount = textBoxNum.InputValue;
                model.t_create_time = DateTime.Now;
                model.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                // SelectMemTypeModel is non-null here as long as ReflashMemType ran, because the
                // "all" entry is always present.
                model.i_mem_type_pk = SelectMemTypeModel.pk;
                model.f_max_jm_amount = textBoxMaxDerateNum.InputValue;

                // Header first, details second: model.pk is read only after AddPlanBreak returns,
                // so each detail row receives whatever key that call left on the model.
                bool ret = MarketingProgramManager.Instance.AddPlanBreak(model);
                if (ret)
                {
                    if (PlanBreakList != null && PlanBreakList.Count > 0)
                    {
                        foreach (var item in PlanBreakList)
                        {
                            item.t_create_time = DateTime.Now;
                            item.i_plan_break_pk = model.pk;
                            // The results of the detail inserts are not checked, so a failed row
                            // still ends in the success message.
                            MarketingProgramManager.Instance.AddPlanBreakDetail(item);
                        }
                    }


                    string str = string.Format("员工【{0}】编号【{1}】,添加了方案优惠折扣【{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_name);
                    SystemLogger.InsertLoggerToSystem(Constants.MarketingProgram, str, 0);

                    MessageBoxHelper.ShowMessageBox("操作成功", "提示");
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowMessageBox("操作失败", "提示");
                }
            }
            else
            {
                m_salePlanBreaks.i_take_effect = ckbAuto.IsChecked == true ? 1 : 0;
                m_salePlanBreaks.v_no = textBoxXCode1.Text;
                m_salePlanBreaks.v_name = textBoxName.Text;
                m_salePlanBreaks.i_break_type = cmbType.SelectedIndex;
                if (m_currentSelectMemTimeServerModel != null)
                {
                    m_salePlanBreaks.i_goods_type = 0;
                    m_salePlanBreaks.i_select_server_pk = m_currentSelectMemTimeServerModel.pk;
                }
                m_salePlanBreaks.i_break_mode = cmbBreakMode.SelectedIndex;
                m_salePlanBreaks.f_amount = textBoxNum.InputValue;
                // Editing overwrites the creation time and operator with the current time and
                // user.
                m_salePlanBreaks.t_create_time = DateTime.Now;
                m_salePlanBreaks.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                m_salePlanBreaks.v_operator_name = PublicVariables.CurrentUser.v_name;
                m_salePlanBreaks.i_mem_type_pk = SelectMemTypeModel.pk;
                m_salePlanBreaks.f_max_jm_amount = textBoxMaxDerateNum.InputValue;

                bool ret = MarketingProgramManager.Instance.UpdatePlanBreak(m_salePlanBreaks);
                if (ret)
                {

                    // Details are saved as a full replace: every stored row for this scheme is
                    // deleted one by one, then every current row is inserted again, even rows that
                    // did not change.
                    List<sale_plan_breaks_detail> oldModels = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(m_salePlanBreaks.pk);
                    if (oldModels != null && oldModels.Count > 0)
                    {
                        foreach (var item in oldModels)
                        {
                            MarketingProgramManager.Instance.DeletePlanBreakDetail(item.pk);
                        }
                    }
                    if (PlanBreakList != null && PlanBreakList.Count > 0)
                    {
                        foreach (var item in PlanBreakList)
                        {
                            item.t_create_time = DateTime.Now;
                            item.i_plan_break_pk = m_salePlanBreaks.pk;
                            MarketingProgramManager.Instance.AddPlanBreakDetail(item);
                        }
                    }

                    string str = string.Format("员工【{0}】编号【{1}】,编辑了方案优惠折扣【{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_salePlanBreaks.v_name);
                    SystemLogger.InsertLoggerToSystem(Constants.MarketingProgram, str, 0);



                    MessageBoxHelper.ShowMessageBox("操作成功", "提示");
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowMessageBox("操作失败", "提示");
                }
            }
        }

        private void textBoxNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            ReflashTipName();
        }

        //选择会员时间
        private void BtnlabSelect_Click(object sender, RoutedEventArgs e)
        {
            ServeCommoditySelect win = new ServeCommoditySelect();
            win.Owner = this;
            win.ShowDialog();
            // A non-null selection loads the service item; if that lookup returns null, the model
            // becomes null but the name box keeps its previous text. Closing without a selection
            // clears both.
            if (win.m_currentSelectpk != null)
            {
                m_currentSelectMemTimeServerModel = GoodsManagement.Instance.GetServiceItemModel(win.m_currentSelectpk.pk);
                if (m_currentSelectMemTimeServerModel != null)
                {
                    textBoxServerName.Text = m_currentSelectMemTimeServerModel.v_name;
                }
            }
            else
            {
                m_currentSelectMemTimeServerModel = null;
                textBoxServerName.Text = "";
            }
        }
    }
}

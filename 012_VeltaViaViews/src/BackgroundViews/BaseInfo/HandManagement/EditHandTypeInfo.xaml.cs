/*
 * Creates or edits one base_hand_type record in a dialog window, where m_editModel being null
 * selects create mode and a passed-in model selects edit mode. Window_Loaded fills the number, the
 * role list and either blank fields or the stored values, loading the linked service item, goods
 * or package that i_item_type points to. TzxButtonExItem_Click opens a picker and leaves at most
 * one of the three linked models set, together with itemType. tzxButtonSave_Click checks the name,
 * clears i_child on every other record when the child box is ticked, and then adds or updates the
 * record. After a successful add or update it calls the web sync by v_no and writes an operation
 * log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Log;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    /// <summary>
    /// EditHandTypeInfo.xaml 的交互逻辑
    /// </summary>
    public partial class EditHandTypeInfo : WindowBase
    {
        /// <summary>
        /// 提示图标
        /// </summary>
        public enum BalloonIcon
        {
            Warning,
            Success,
            Error
        }

        /// <summary>
        /// 按图标显示提示：警告、错误用对应的提示框，成功用普通提示框
        /// </summary>
        private void ShowTipMsg(string message, BalloonIcon icon)
        {
            // Only Warning and Error get their own boxes; Success and any other value fall to the
            // plain Show.
            switch (icon)
            {
                case BalloonIcon.Warning:
                    MessageBoxHelper.ShowWarning(message);
                    break;
                case BalloonIcon.Error:
                    MessageBoxHelper.ShowError(message);
                    break;
                default:
                    MessageBoxHelper.Show(message);
                    break;
            }
        }

        /// <summary>
        /// Null means create mode and non-null means edit mode; the second constructor sets it, and
        /// the edit path of save changes this same object in place.
        /// </summary>
        public base_hand_type m_editModel;
        /// <summary>
        /// The picker leaves at most one of these three linked models non-null. Save checks them in
        /// the order service item, goods, package, and the first non-null one sets i_item_type,
        /// i_goods_pk and v_goods_name.
        /// </summary>
        public base_server_item_info m_ItemModel;
        public base_goods_info m_GoodsModel;
        public sale_package_data m_SalePackageModel;
        /// <summary>
        /// -1 means no linked item; 0, 1 and 2 match the service item, goods and package branches.
        /// It is set at load and by the picker.
        /// </summary>
        public int itemType = -1;
        /// <summary>
        /// Holds the suggested number in create mode and the existing number in edit mode; GetNo
        /// writes it.
        /// </summary>
        public string m_MaxNo = "";

        public EditHandTypeInfo()
        {
            this.m_editModel = null;
            m_ItemModel = null;
            m_GoodsModel = null;
            m_SalePackageModel = null;
            itemType = -1;
            m_MaxNo = "";
            InitializeComponent();
        }

        #region Property
        private List<base_hand_role> _HandRoleList;
        /// <summary>
        /// Replacing the list raises OnPropertyChanged so bindings see the new list; BindHandRoles
        /// rebuilds it on each load.
        /// </summary>
        public List<base_hand_role> HandRoleList
        {
            get { return _HandRoleList; }
            set
            {
                _HandRoleList = value;
                OnPropertyChanged("HandRoleList");
            }
        }

        private base_hand_role _SelectValueItem;
        /// <summary>
        /// On save its pk is written to i_hand_role; pk 0 is the placeholder entry that
        /// BindHandRoles inserts.
        /// </summary>
        public base_hand_role SelectValueItem
        {
            get { return _SelectValueItem; }
            set
            {
                _SelectValueItem = value;
                OnPropertyChanged("SelectValueItem");
            }
        }
        #endregion

        /// <summary>
        /// Chains to the parameterless constructor, so the fields are reset and InitializeComponent
        /// runs before the model is stored.
        /// </summary>
        public EditHandTypeInfo(base_hand_type bType) : this()
        {
            m_editModel = bType;
        }

        /// <summary>
        /// 主界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // GetNo reads m_editModel to choose between suggesting a new number and showing
                // the stored one.
                GetNo();//获取手牌类型编号
                // This selects the first entry, the placeholder; in edit mode the stored role is
                // selected further down.
                BindHandRoles();//绑定下拉菜单列表
                if (m_editModel == null)
                {
                    textboxName.Text = "";
                    textboxMark.Text = "";
                    TextBoxOpenBillItemAmount.Text = "0";
                }
                else
                {
                    // The number cannot be changed while editing: the update path never writes
                    // v_no, and the sync call after an update is keyed by it.
                    textboxNo.IsReadOnly = true;
                    textboxName.Text = m_editModel.v_name;
                    textboxMark.Text = m_editModel.v_remark;
                    TextBoxTicketsCycle.Text = m_editModel.i_tickets_server_cycle.ToString();
                    TzxCheckBoxChildChild.IsChecked = m_editModel.i_child == 1 ? true : false;

                    // If i_item_type is null, .Value throws; the catch below logs it, and the
                    // fields filled so far stay as they are.
                    itemType = m_editModel.i_item_type.Value;
                    // Each branch looks the linked record up by i_goods_pk. When the lookup finds
                    // nothing, itemType goes back to -1 so no missing link is carried forward.
                    if (m_editModel.i_item_type == 0)//如果是服务项目
                    {
                        m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(m_editModel.i_goods_pk.Value);
                        if (m_ItemModel != null)
                        {
                            TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                        }
                        else
                        {
                            itemType = -1;
                        }
                    }
                    else if (m_editModel.i_item_type == 1)//商品
                    {
                        m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(m_editModel.i_goods_pk.Value);
                        if (m_GoodsModel != null)
                        {
                            TextBoxOpenBillItem.Text = m_GoodsModel.v_name;
                        }
                        else
                        {
                            itemType = -1;
                        }
                    }
                    else if (m_editModel.i_item_type == 2) //套餐
                    {
                        m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(m_editModel.i_goods_pk.Value);
                        if (m_SalePackageModel != null)
                        {
                            TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                        }
                        else
                        {
                            itemType = -1;
                        }
                    }

                    if (m_editModel.i_xf_flag==1)
                    {
                        TzxCheckBoxForbidConsume.IsChecked = true;
                    }
                    TzxCheckBoxForbidConsume.IsChecked = m_editModel.i_xf_flag == 1 ? true : false;
                    // The stored amount is shown with ToString; save reads it back through
                    // InputValue.
                    TextBoxOpenBillItemAmount.Text = m_editModel.f_goods_amount.ToString();//金额
                    if (m_editModel.i_hand_role != null)
                    {
                        // Selects the role whose value equals the stored role pk as a string; null
                        // leaves the placeholder selected.
                        cmbrulesName.SelectedValue = m_editModel.i_hand_role.ToString();
                    }
                }
                textboxName.Focus();
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred for the log text, and the full
                // exception is passed along as well.
                var errorstr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化手牌类型编辑窗口异常：" + errorstr, ex);
            }
        }

        /// <summary>
        /// 绑定下拉菜单列表
        /// </summary>
        private void BindHandRoles()
        {
            List<base_hand_role> roles = HandManager.Instance.GetHandRolesList();
            // A pk 0 placeholder at index 0 lets the user choose no role, which is saved as
            // i_hand_role 0.
            roles.Insert(0, new base_hand_role() { pk = 0, v_no = "", v_name = "普卡" });
            HandRoleList = roles;
            SelectValueItem = this.HandRoleList.FirstOrDefault();
        }

        /// <summary>
        /// 自动获取手牌类型编号
        /// </summary>
        private void GetNo()
        {
            if (this.m_editModel == null)
            {
                List<base_hand_type> list = HandManager.Instance.GetHandTypeModelList();
                // If the list is null or empty, m_MaxNo keeps its earlier value: "" on first load,
                // or the previous suggestion after a save. For example, with numbers "3", "9" and
                // "10" the top entry is "10", so the suggestion is "11".
                if (list != null)
                {
                    // Sorting is on the numeric value of v_no, so "10" ranks above "9"; the next
                    // number is taken from the largest entry. If that entry is not numeric,
                    // TryParse leaves NO at 0 and the suggestion becomes "1".
                    base_hand_type model = list.OrderByDescending(e => e.v_no.ConvertStringToInt()).FirstOrDefault();
                    if (model != null)
                    {
                        int NO;
                        int.TryParse(model.v_no, out NO);
                        m_MaxNo = (NO + 1).ToString();
                    }
                }
                this.textboxNo.Text = m_MaxNo;
            }
            else
            {
                // Edit mode shows the existing number unchanged.
                m_MaxNo = m_editModel.v_no;
                this.textboxNo.Text = m_editModel.v_no;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Trim is used only for this check; the untrimmed text is what gets stored.
            if (string.IsNullOrEmpty(textboxName.Text.Trim()))
            {
                this.ShowTipMsg("请输入名称", BalloonIcon.Warning);
                return;
            }
            bool isSuccess = false;
            if (m_editModel == null) //新建
            {
                //检查编号是否重复
                base_hand_type model = HandManager.Instance.GetHandTypeModelByNo(textboxNo.Text);
                // If the typed number already exists, it is replaced without asking by the value
                // MaxGetHandTypeNo returns, and that replacement is what gets saved.
                if (model != null)//重复
                {
                    this.textboxNo.Text = HandManager.Instance.MaxGetHandTypeNo();
                }
                //添加手牌类型
                base_hand_type Hmodel = new base_hand_type();
                Hmodel.v_no = textboxNo.Text;
                Hmodel.v_name = textboxName.Text;
                Hmodel.v_remark = textboxMark.Text;
                Hmodel.v_operater = PublicVariables.CurrentUser.v_name;
                Hmodel.i_operater_pk = PublicVariables.CurrentUser.pk;//操作员信息 
                Hmodel.t_create_time = DateTime.Now; //添加时间
                // This is only a starting value; a non-null linked model below overwrites it. If
                // no model is set, i_goods_pk stays unset.
                Hmodel.i_item_type = itemType >= 0 ? itemType : -1;
                // Ticking the box clears i_child on every record that currently has it, before
                // this record is added. This keeps this record as the one with i_child 1.
                if (TzxCheckBoxChildChild.IsChecked == true)
                {
                    Hmodel.i_child = 1;
                    List<base_hand_type> handtypes = HandManager.Instance.GetHandTypeModelList();
                    if (handtypes != null && handtypes.Count > 0)
                    {
                        handtypes = handtypes.Where(h => h.i_child.GetValueOrDefault() == 1).ToList();
                        if (handtypes != null && handtypes.Count > 0)
                        {
                            foreach (var item in handtypes)
                            {
                                item.i_child = 0;
                                HandManager.Instance.UpdateHandType(item);
                            }
                        }
                    }
                }
                else
                {
                    Hmodel.i_child = 0;
                }
                // With no selection, i_hand_role is left unset on the new record.
                if (this.SelectValueItem != null)
                {
                    Hmodel.i_hand_role = this.SelectValueItem.pk;
                }
                Hmodel.i_tickets_server_cycle = TextBoxTicketsCycle.Text.ConvertStringToInt();
                //服务项目
                if (m_ItemModel != null)
                {
                    Hmodel.i_item_type = 0;
                    Hmodel.i_goods_pk = m_ItemModel.pk;
                    Hmodel.v_goods_name = m_ItemModel.v_name;
                }
                else if (m_GoodsModel != null)//商品
                {
                    Hmodel.i_item_type = 1;
                    Hmodel.i_goods_pk = m_GoodsModel.pk;
                    Hmodel.v_goods_name = m_GoodsModel.v_name;
                }
                else if (m_SalePackageModel != null)//手牌套餐
                {
                    Hmodel.i_item_type = 2;
                    Hmodel.i_goods_pk = m_SalePackageModel.pk;
                    Hmodel.v_goods_name = m_SalePackageModel.v_name;
                }

                #region【接新增属性】
                // The forbid-consume box maps to 1 or 0, and the amount box's InputValue is stored
                // as f_goods_amount.
                Hmodel.i_xf_flag = TzxCheckBoxForbidConsume.IsChecked == true ? 1 : 0;
                Hmodel.f_goods_amount = TextBoxOpenBillItemAmount.InputValue;
                #endregion

                // Sync and the log entry happen only when the add reports success; a failure shows
                // an error and leaves the form as it is.
                isSuccess = HandManager.Instance.AddHandType(Hmodel);
                if (isSuccess)
                {
                    //数据同步
                    WebServiceManager.Instance.AddHandType(Hmodel.v_no);
                    this.ShowTipMsg("新增成功", BalloonIcon.Success);
                    string msg = string.Format("操作员【{0}({1})】新增手牌类型：【{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, Hmodel.v_name);
                    //添加操作日志
                    SystemLogger.InsertLoggerToSystem(SystemLogger.EDITINFOR, msg);

                    // The window stays open for another entry. GetNo suggests the next number
                    // because m_editModel is still null, and name, remark and child are reset. The
                    // linked item, role, amount, cycle and forbid flag carry over to the next
                    // entry.
                    GetNo();
                    this.textboxName.Text = "";
                    this.textboxMark.Text = "";
                    TzxCheckBoxChildChild.IsChecked = false;
                }
                else
                {
                    this.ShowTipMsg("新增失败", BalloonIcon.Error);
                }

            }
            else//修改
            {
                // The loaded object is changed in place; v_no and t_create_time are not touched.
                m_editModel.v_name = textboxName.Text;
                m_editModel.v_remark = textboxMark.Text;
                m_editModel.v_operater = PublicVariables.CurrentUser.v_name;
                m_editModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                // The clearing loop runs before UpdateHandType(m_editModel) further down. If this
                // record already had i_child 1, it is first saved as 0 and then set back to 1 by
                // that later update.
                if (TzxCheckBoxChildChild.IsChecked == true)
                {
                    m_editModel.i_child = 1;
                    List<base_hand_type> handtypes = HandManager.Instance.GetHandTypeModelList();
                    if (handtypes != null && handtypes.Count > 0)
                    {
                        handtypes = handtypes.Where(h => h.i_child.GetValueOrDefault() == 1).ToList();
                        if (handtypes != null && handtypes.Count > 0)
                        {
                            foreach (var item in handtypes)
                            {
                                item.i_child = 0;
                                HandManager.Instance.UpdateHandType(item);
                            }
                        }
                    }
                }
                else
                {
                    m_editModel.i_child = 0;
                }
                if (this.SelectValueItem != null)
                {
                    m_editModel.i_hand_role = this.SelectValueItem.pk;
                }
                m_editModel.i_tickets_server_cycle = TextBoxTicketsCycle.Text.ConvertStringToInt();
                //服务项目
                if (m_ItemModel != null)
                {
                    m_editModel.i_item_type = 0;
                    m_editModel.i_goods_pk = m_ItemModel.pk;
                    m_editModel.v_goods_name = m_ItemModel.v_name;
                }
                else if (m_GoodsModel != null)//商品
                {
                    m_editModel.i_item_type = 1;
                    m_editModel.i_goods_pk = m_GoodsModel.pk;
                    m_editModel.v_goods_name = m_GoodsModel.v_name;
                }
                else if (m_SalePackageModel != null)//手牌套餐
                {
                    m_editModel.i_item_type = 2;
                    m_editModel.i_goods_pk = m_SalePackageModel.pk;
                    m_editModel.v_goods_name = m_SalePackageModel.v_name;
                }
                else
                {
                    // Unlike create, an edit with no linked model resets the link to type 0, goods
                    // pk 0 and an empty name.
                    m_editModel.i_item_type = 0;
                    m_editModel.i_goods_pk = 0;
                    m_editModel.v_goods_name = "";
                }
                #region【接新增属性】
                m_editModel.i_xf_flag = TzxCheckBoxForbidConsume.IsChecked == true ? 1 : 0;
                m_editModel.f_goods_amount = TextBoxOpenBillItemAmount.InputValue;
                #endregion
                // If this fails, the changes are already applied to m_editModel in memory, and the
                // window stays open with an error.
                isSuccess = HandManager.Instance.UpdateHandType(m_editModel);

                if (isSuccess)
                {
                    //数据同步
                    WebServiceManager.Instance.UpdateHandType(m_editModel.v_no);
                    this.ShowTipMsg("修改成功", BalloonIcon.Success);
                    string msg = string.Format("操作员【{0}({1})】修改手牌类型：【{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_editModel.v_name);
                    //添加操作日志
                    SystemLogger.InsertLoggerToSystem(SystemLogger.EDITINFOR, msg);
                    // Only edit mode closes the window after success; create mode stays open for
                    // more entries.
                    this.Close();
                }
                else
                {
                    this.ShowTipMsg("修改失败", BalloonIcon.Error);
                }
            }
        }

        /// <summary>
        /// 关联项目选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonExItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The picker is modal and owned by this window, so the code below runs only after it
            // closes.
            ServeCommoditySelect win = new ServeCommoditySelect();
            win.Isbealone = true;
            win.Owner = this;
            win.ShowDialog();

            // A null selection clears the link, the type and the shown name.
            if (win.m_currentSelectpk != null)
            {
                // itemType follows the picked type even when the lookup below returns null. For a
                // type other than 0, 1 or 2, the models and the shown text are left as they were.
                itemType = win.m_currentSelectpk.type;
                if (win.m_currentSelectpk.type == 0)
                {
                    m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(win.m_currentSelectpk.pk);
                    m_GoodsModel = null;
                    m_SalePackageModel = null;
                }
                else if (win.m_currentSelectpk.type == 1)
                {
                    m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(win.m_currentSelectpk.pk);
                    m_ItemModel = null;
                    m_SalePackageModel = null;
                }
                else if (win.m_currentSelectpk.type == 2)
                {
                    m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(win.m_currentSelectpk.pk);
                    m_ItemModel = null;
                    m_GoodsModel = null;
                }
                // If the lookup returned null, all three models are null here and the text box
                // keeps its previous name.
                if (m_ItemModel != null)
                {
                    TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                }
                else if (m_GoodsModel != null)
                {
                    TextBoxOpenBillItem.Text = m_GoodsModel.v_name;
                }
                else if (m_SalePackageModel != null)
                {
                    TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                }
            }
            else
            {
                m_ItemModel = null;
                m_GoodsModel = null;
                m_SalePackageModel = null;
                itemType = -1;
                TextBoxOpenBillItem.Text = "";
            }
        }
    }
}

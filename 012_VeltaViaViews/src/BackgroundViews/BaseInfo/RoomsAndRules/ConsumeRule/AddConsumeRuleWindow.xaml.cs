/*
 * Creates a new room consume rule or edits an existing one, chosen by whether m_EditModel is set
 * before the window loads. On load, DataBind fills the minute list and sets all three time pickers
 * to the current time, then edit mode overwrites them from m_EditModel and looks up its service
 * item. The select button opens ServeCommoditySelect and keeps the chosen service item in
 * m_ItemModel. Save checks the name, the item and name uniqueness, adds or updates through
 * RoomInfoManager, and on success notifies WebServiceManager and closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using FenteTia;
using QuaviNex.Log;
using System.Windows.Threading;
using GarviTro;
using VeltaVia.Modules;
using CalneZa.UI;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using ElmeVia.Modules.WebManager;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.ConsumeRule
{
    /// <summary>  
    /// AddConsumeRuleWindow.xaml 的交互逻辑
    /// </summary>  
    /// 消费规则窗口
    public partial class AddConsumeRuleWindow : WindowBase
    {
        /// <summary>  
        /// 点钟编辑模型  
        /// </summary>  
        public base_room_consume_rule m_EditModel;
        /// <summary>  
        /// 缓存散客消费项目模型
        /// </summary>
        public base_server_item_info m_ItemModel = null;

        /// <summary>  
        /// 构造函数
        /// </summary>  
        public AddConsumeRuleWindow()
        {
            // Both fields start null; a caller must assign m_EditModel after construction and
            // before Loaded fires to open the window in edit mode.
            m_EditModel = null;
            m_ItemModel = null;
            InitializeComponent();
        }
        /// <summary>  
        /// 窗口控件加载完毕初始化输入框等控件
        /// </summary>  
        /// <param name="sender">事件触发源</param>  
        /// <param name="e">传递的路由事件参数</param>  
        private void AddConsumeRuleWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Defaults come first so the edit-mode assignments below can overwrite them.
                DataBind();
                if (m_EditModel != null)
                {
                    // The name is locked in edit mode, so in the usual case save skips the
                    // duplicate-name check because the name still equals m_EditModel.v_name.
                    TzxTextBoxExName.IsEnabled = false;
                    TzxTextBoxExName.Text = m_EditModel.v_name;
                    cmbMin.Text = m_EditModel.i_kx_time.ToString();
                    // Any exception from here on stops the remaining assignments, and the catch
                    // below logs it, so later fields keep their defaults.
                    dtpDateKF.SelectedDateTime = m_EditModel.t_kf_time.Value;
                    dtpDateJZ1.SelectedDateTime = m_EditModel.t_time_bt.Value;
                    dtpDateJZ2.SelectedDateTime = m_EditModel.t_time_zt.Value;
                    m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(m_EditModel.i_px_pk_bt.Value);
                    if (m_ItemModel != null)
                    {
                        TzxTextBoxExLBName.Text = m_ItemModel.v_name;
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message; the full exception object is passed as well.
                string errormessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化自动消费规则服务出错 详情：" + errormessage, ex);
            }

        }

        private void DataBind()
        {
            // The loop runs for i = 1 through 59, so the list offers 1 to 59 minutes.
            for (int i = 1; i < 60; i++)
            {
                cmbMin.Items.Add(i);
            }
            cmbMin.Text = "10";
            // Formatting to HH:mm:ss and parsing back gives today's date at the current time with
            // milliseconds dropped, e.g. 14:05:33.812 becomes 14:05:33.000.
            dtpDateKF.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("HH:mm:ss"));
            dtpDateJZ1.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("HH:mm:ss"));
            dtpDateJZ2.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("HH:mm:ss"));
        }
        /// <summary>  
        /// 选择消费项目
        /// </summary>  
        /// <param name="sender">事件触发源</param>  
        /// <param name="e">传递的路由事件参数</param> 
        private void TzxButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            ServeCommoditySelect temp = new ServeCommoditySelect();
            temp.Owner = this;
            temp.ShowDialog();
            // Closing the picker without a choice clears any earlier item, so save will then ask
            // for one again.
            if (temp.m_currentSelectpk != null)
            {
                m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(temp.m_currentSelectpk.pk);
                if (m_ItemModel != null)
                {
                    TzxTextBoxExLBName.Text = m_ItemModel.v_name;
                }
            }
            else
            {
                m_ItemModel = null;
                TzxTextBoxExLBName.Text = "";
            }
        }
        /// <summary>  
        /// 保存事件
        /// </summary>  
        /// <param name="sender">事件触发源</param>  
        /// <param name="e">传递的路由事件参数</param> 
        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TzxTextBoxExName.Text.Trim()))
            {
                MessageBoxHelper.Instance.ShowInformationMsg("规则名不能为空", "提示");
                return;
            }
            if (m_ItemModel == null)
            {
                MessageBoxHelper.Instance.ShowInformationMsg("消费服务不能为空", "提示");
                return;
            }
            bool isSuccess = false;
            // Only a new rule, or one whose name changed, is checked against existing names; a
            // true result means the name is already taken.
            if (m_EditModel == null || m_EditModel.v_name != TzxTextBoxExName.Text.Trim())
            {
                isSuccess = RoomInfoManager.Instance.GetBoolConsumeRuleModel(TzxTextBoxExName.Text.Trim());
                if (isSuccess)
                {
                    MessageBoxHelper.Instance.ShowInformationMsg("规则名已存在，请重新输入", "提示");
                    return;
                }
            }
            base_room_consume_rule temp = new base_room_consume_rule();
            if (m_EditModel != null)
            {
                // In edit mode temp is the same object as m_EditModel, so the edit model is
                // changed in place before the update call returns.
                temp = m_EditModel;
            }
            temp.v_name = TzxTextBoxExName.Text.Trim();
            temp.t_kf_time = dtpDateKF.SelectedDateTime;
            temp.t_time_bt = dtpDateJZ1.SelectedDateTime;
            temp.t_time_zt = dtpDateJZ2.SelectedDateTime;
            // SelectedItem holds one of the ints added in DataBind; a null selection converts to
            // 0.
            temp.i_kx_time = Convert.ToInt32(cmbMin.SelectedItem);
            temp.i_operater_pk = PublicVariables.CurrentUser.pk;
            temp.v_operate_name = PublicVariables.CurrentUser.v_name;
            // The creation time is overwritten with the current time on updates as well as on
            // adds.
            temp.t_create_time = DateTime.Now;
            temp.i_px_pk_bt = m_ItemModel.pk;
            temp.v_px_name_bt = m_ItemModel.v_name;
            if (m_EditModel == null)
            {
                isSuccess = RoomInfoManager.Instance.AddRoomConsumeRule(temp);
            }
            else
            {
                isSuccess = RoomInfoManager.Instance.UpdateRoomConsumeRule(temp);
            }
            if (isSuccess)
            {
                // The web service is told about the rule by name only after the database call
                // succeeded.
                if (m_EditModel == null)
                {
                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddRoomRule(temp.v_name);
                }
                else
                {
                    WebServiceManager.Instance.UpdateRoomRule(temp.v_name);
                }
                MessageBoxHelper.Instance.ShowInformationMsg("操作成功", "提示");
                // The window closes only on success; a failed add or update leaves it open.
                this.Close();
            }
        }
    }
}

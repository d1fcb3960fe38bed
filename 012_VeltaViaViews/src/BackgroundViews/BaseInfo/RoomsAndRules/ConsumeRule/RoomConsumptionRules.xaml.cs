/*
 * Lists room consumption rules in a grid, shows the selected rule's details in labelled text
 * blocks, and opens a modal editor to add or change a rule. Every add, edit, delete or manual
 * refresh ends by reloading the whole list through FlushRoomRoleList, which then restores the grid
 * selection from nSelectIndex. Edit paths store the current row index first so the same row is
 * reselected after reload, while delete resets it to the first row. Each reselection raises the
 * grid's selection event, which rebuilds the detail labels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.ConsumeRule
{
    /// <summary>
    /// RoomConsumptionRules.xaml 的交互逻辑
    /// </summary>
    public partial class RoomConsumptionRules : WindowBase
    {

        #region 角色列表 ///////////////////////////////////////////////

        /// <summary>
        /// Backing field for RoomRoleList; replaced wholesale on each reload rather than modified
        /// in place.
        /// </summary>
        private List<GarviTro.base_room_consume_rule> m_RoomRoleList;

        /// <summary>
        /// Grid row index reapplied after every reload; starts at 0 and is overwritten by the edit,
        /// double-click and delete handlers before they reload.
        /// </summary>
        private int nSelectIndex;

        public List<GarviTro.base_room_consume_rule> RoomRoleList
        {
            get
            {
                return m_RoomRoleList;
            }
            set
            {
                m_RoomRoleList = value;
                // Raises the change notification under the name RoomRoleList so anything bound to
                // the property picks up the new list.
                OnPropertyChanged("RoomRoleList");
            }
        }

        #endregion

        public RoomConsumptionRules()
        {
            nSelectIndex = 0;
            InitializeComponent();
        }

        #region 页面加载

        /// <summary>
        /// 页面加载时刷新消费规则列表
        /// </summary>
        private void ImageContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            FlushRoomRoleList();
        }

        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            AddConsumeRuleWindow addConsumeRuleWindow = new AddConsumeRuleWindow();
            addConsumeRuleWindow.Owner = this;
            // ShowDialog blocks until the editor closes, so the reload below runs afterwards
            // whether the user saved or cancelled.
            addConsumeRuleWindow.ShowDialog();

            FlushRoomRoleList();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            FlushRoomRoleList();
        }

        private void FlushRoomRoleList()
        {
            try
            {
                // Fetches the full rule list again instead of patching the current one, then
                // selects the remembered row.
                this.RoomRoleList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomConsumeRuleModelList();
                tzxDataGrid.SelectedIndex = nSelectIndex;
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when there is one; the full exception is
                // still passed to the logger. The log text carries the same method prefix
                // whichever handler triggered the reload.
                string strErrorInfo = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "RoomConsumptionRules_Loaded()::" + strErrorInfo, ex);
            }
        }

        private void MfBtn_Click(object sender, RoutedEventArgs e)
        {
            var edit_model = tzxDataGrid.SelectedItem as GarviTro.base_room_consume_rule;
            nSelectIndex = tzxDataGrid.SelectedIndex;
            if (edit_model == null)
            {
                MessageBoxHelper.ShowError("请选择要修改的项！", "提示");
            }
            else
            {
                AddConsumeRuleWindow addConsumeRuleWindow = new AddConsumeRuleWindow();
                addConsumeRuleWindow.Owner = this;
                // Handing the selected row to the editor switches it from adding a rule to editing
                // that rule.
                addConsumeRuleWindow.m_EditModel = edit_model;
                addConsumeRuleWindow.ShowDialog();

                FlushRoomRoleList();
            }
            
        }

        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            var edit_model = tzxDataGrid.SelectedItem as GarviTro.base_room_consume_rule;
            // After a delete the previous index may no longer point at the same rule, so selection
            // returns to the first row.
            nSelectIndex = 0;
            if (edit_model == null)
            {
                MessageBoxHelper.ShowError("请选择要删除的项！", "提示");
            }
            else
            {
                // A rule reported as in use is refused before the user is asked to confirm.
                bool bUseFlag = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.IsUseConsumRules(edit_model.pk);
                if (bUseFlag)
                {
                    MessageBoxHelper.ShowError("商品正在使用中，不能删除！", "提示");
                }
                else
                {
                    bool bDel = MessageBoxHelper.ShowQuesstion("您确定要删除该商品吗？", "提示");
                    if (bDel)
                    {
                        
                        bool bResult = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.DeleteRoomConsumeRule(edit_model.pk);
                        if(bResult)
                        {
                            // The remote rule is removed by name, and only after the local delete
                            // reports success.
                            WebServiceManager.Instance.DeleteRoomRule(edit_model.v_name);

                            MessageBoxHelper.ShowError("删除成功","提示");

                            // The audit entry records the operator's name and number together with
                            // the deleted rule's name.
                            string remark = string.Format("操作员：{0}，{1} 进行了客房消费规则删除操作，规则名为{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, edit_model.v_name);
                            SystemLogger.InsertLoggerToSystem("客房消费规则", remark);
                        }
                    }
                    
                    // Runs whether or not the user confirmed, as long as the rule was not in use.
                    FlushRoomRoleList();
                }
            }
        }

        private void lvGoodsType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resets every label to its caption first, so the values appended below never pile up
            // across selections; with no selection, only the captions remain.
            InitGroupBox();

            GarviTro.base_room_consume_rule edit_model = tzxDataGrid.SelectedItem as GarviTro.base_room_consume_rule;
            if (edit_model == null)
            {
                return;
            }
            else
            {
                txtRolueName.Text += edit_model.v_name;
                txtTypeName.Text += edit_model.t_kf_time.Value.ToString();
                txtRolueTime.Text += edit_model.t_time_bt.Value.ToString();
                txtRolueMoney.Text += edit_model.t_time_zt.Value.ToString();
                txtIsLock.Text += edit_model.i_kx_time.ToString() + "";
                txtRemark.Text = txtRemark.Text??"";

                // Looks up a service item using the rule's i_px_pk_bt; if none is found, the whole
                // text, caption included, becomes "无".
                var goodsModel = GoodsManagement.Instance.GetServiceItemModel((int)edit_model.i_px_pk_bt);
                if (goodsModel != null)
                {
                    txtTimeoutRule.Text += goodsModel.v_name;
                }
                else
                {
                    txtTimeoutRule.Text = "无";
                }
                
            }
        }

        private void InitGroupBox()
        {
            txtRolueName.Text = "角色名：";
            txtTypeName.Text = "套餐折扣方式：";
            txtRolueTime.Text = "按时间折扣百分比：";
            txtRolueMoney.Text = "按时间折扣百分比：";
            txtIsLock.Text = "开钟方式："; 
            txtTimeoutRule.Text = "超时规则：";
            txtRemark.Text = "备注：";
        }

        /// <summary>
        /// Double-clicking a row does the same as the modify button: it remembers the row, opens
        /// the editor on it, and reloads afterwards.
        /// </summary>
        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var edit_model = tzxDataGrid.SelectedItem as GarviTro.base_room_consume_rule;
            nSelectIndex = tzxDataGrid.SelectedIndex;
            if (edit_model == null)
            {
                MessageBoxHelper.ShowError("请选择要修改的项！", "提示");
            }
            else
            {
                AddConsumeRuleWindow addConsumeRuleWindow = new AddConsumeRuleWindow();
                addConsumeRuleWindow.Owner = this;
                addConsumeRuleWindow.m_EditModel = edit_model;
                addConsumeRuleWindow.ShowDialog();

                FlushRoomRoleList();
            }
        }

        #endregion
    }
}

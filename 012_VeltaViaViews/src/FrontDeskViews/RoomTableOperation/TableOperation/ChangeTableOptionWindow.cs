/*
 * Collects the amounts and timing choice for swapping two tables. The caller fills the public
 * fields before showing the window and reads m_ChangeTableParam after it closes. When the window
 * loads, and whenever the current-time radio button is chosen, the room and service amounts are
 * worked out as the first table's totals minus every room-price bill already on its order.
 * Choosing the other option sets both amounts to zero. Save parses both boxes, stores the result,
 * writes an operator log entry and closes the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.RoomManager;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    /// <summary>
    /// ChangeTableOptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeTableOptionWindow : WindowBase
    {
        #region 变量
        public base_room_Info m_roomTableModel;   /**<  当前所选包厢组 */
        public base_room_Info m_selectRoomTableModel;   /**<  当前所选饭桌 */

        /// <summary>
        /// Shown as-is in labelTimeRulesName on load; it is not used in any calculation.
        /// </summary>
        public string m_TimeRulesName;
        /// <summary>
        /// Only Save assigns this, so a caller that finds it null knows Save did not complete.
        /// </summary>
        public ChangeTableParam m_ChangeTableParam;
        #endregion

        #region 构造函数
        public ChangeTableOptionWindow() : base()
        {
            this.m_roomTableModel = null;
            this.m_selectRoomTableModel = null;
            m_TimeRulesName = null;
            InitializeComponent();
            this.DataContext = this;
        }
        #endregion

        private void ChangeTableOptionWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Both tables are needed for the label. If either is missing, the label and amounts
            // keep their design-time content.
            if (m_roomTableModel == null || m_selectRoomTableModel == null)
            {
                return;
            }
            labelChangeTableInfo.Content = string.Format("{0}和 {1}换台", m_roomTableModel.v_name, m_selectRoomTableModel.v_name);
            labelTimeRulesName.Content = m_TimeRulesName;

            // The order is looked up from the first table's order number. If there is no order,
            // the amount boxes are left untouched.
            bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(m_roomTableModel.v_dd_no);
            if (orderModel == null) 
            {
                return;
            }
            var allfjfymodels = BillsManager.Instance.getAllfjfyModelList(orderModel.v_no); //获取所有房价费用帐单
            // Example: totals of 300 and 30, with two bills of 100/10 and 50/5, give 150.00 and
            // 15.00.
            decimal roommono = m_roomTableModel.f_room_money.Value;
            decimal fwfmono = m_roomTableModel.f_fwf_money.Value;
            if (allfjfymodels != null && allfjfymodels.Count > 0)
            {
                foreach (var item in allfjfymodels)
                {
                    roommono = roommono - item.f_bj_money.Value;
                    fwfmono = fwfmono - item.f_fwf_money.Value;
                }
            }
            // ToString and the decimal.TryParse in Save both use the current culture, so the shown
            // text parses back unless the user edits it.
            txtRoomMoney.Text = roommono.ToString("F2");
            txtServiceMoney.Text = fwfmono.ToString("F2");
        }
        
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            ChangeTableParam param = new ChangeTableParam();

            // Save shows a notice and stays open if a box is empty or holds text that is not a
            // number; the amounts may have been edited by hand after loading.
            decimal roomMoney, serviceMoney;
            if (!decimal.TryParse(txtRoomMoney.Text, out roomMoney) || !decimal.TryParse(txtServiceMoney.Text, out serviceMoney))
            {
                MessageBoxHelper.ShowMessage("请输入正确的金额", "提示");
                return;
            }
            param.roomMoney = roomMoney;
            param.serviceMoney = serviceMoney;
            // True means the current-time option was chosen. IsChecked.Value assumes the radio
            // button's state is not null.
            param.b_roomTime = radioButtonCurrentTime.IsChecked.Value;

            m_ChangeTableParam = param;

            // The log text reuses the label, so it names both tables.
            var content = string.Format("操作员：{0}[{1}]{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, labelChangeTableInfo.Content);
            SystemLogger.InsertLoggerToSystem("换台", content);

            this.Close();
        }

        private void RadioButtonTimeSetting_Click(object sender, RoutedEventArgs e)
        {
            // GetValueOrDefault treats an undetermined radio state the same as the other option,
            // which zeroes both amounts.
            if (radioButtonCurrentTime.IsChecked.GetValueOrDefault())
            {
                bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(m_roomTableModel.v_dd_no);
                if (orderModel == null)
                {
                    return;
                }
                var allfjfymodels = BillsManager.Instance.getAllfjfyModelList(orderModel.v_no); //获取所有房价费用帐单
                decimal roommono = m_roomTableModel.f_room_money.Value;
                decimal fwfmono = m_roomTableModel.f_fwf_money.Value;
                if (allfjfymodels != null && allfjfymodels.Count > 0)
                {
                    foreach (var item in allfjfymodels)
                    {
                        roommono = roommono - item.f_bj_money.Value;
                        fwfmono = fwfmono - item.f_fwf_money.Value;
                    }
                }
                txtRoomMoney.Text = roommono.ToString("F2");
                txtServiceMoney.Text = fwfmono.ToString("F2");
            }
            else
            {
                // Zero amounts here are written as text, the same way the calculated amounts are,
                // so Save parses them the same way.
                txtRoomMoney.Text = "0.00";
                txtServiceMoney.Text = "0.00";
            }
        }
    }
}

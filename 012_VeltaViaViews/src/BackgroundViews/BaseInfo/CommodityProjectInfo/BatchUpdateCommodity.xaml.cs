/*
 * A window that applies one set of on/off flags from its checkboxes to every goods record in
 * serverItemList. On load it hides some checkboxes depending on the current soft version. On save
 * it writes each record locally through GoodsManagement, then sends one batch request to the web
 * service. That request is built from the first record's flags plus typeNo and the current user.
 * Callers set serverItemList and typeNo before the user saves.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    /// <summary>
    /// BatchUpdateCommodity.xaml 的交互逻辑
    /// </summary>
    public partial class BatchUpdateCommodity : WindowBase
    {
        /// <summary>
        /// 显示提示
        /// </summary>
        private void ShowAttentionMessage(string message)
        {
            MessageBoxHelper.Show(message);
        }


        /// <summary>
        /// Sent unchanged as v_type_no in the batch request.
        /// </summary>
        public string typeNo = "";
        /// <summary>
        /// Records that save edits in place; when this is null or empty, save returns without doing
        /// anything and the window stays open.
        /// </summary>
        public List<base_goods_info> serverItemList;
        public BatchUpdateCommodity()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hiding a checkbox here does not stop save from reading it, so a hidden checkbox's
        /// IsChecked state is still written to every record.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A version that matches no case keeps all checkboxes visible.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.休闲:
                        //去除套餐自动同步 积分抵扣
                        checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                        checkboxDerateTickets.Visibility = Visibility.Collapsed;
                        checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                        break;
                    case SoftVersionType.预付费:
                        //去除套餐自动同步 显示隐藏 积分抵扣 最低消费
                        checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                        checkBoxShowTouch.Visibility = Visibility.Collapsed;
                        checkboxDerateTickets.Visibility = Visibility.Collapsed;
                        checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                        checkboxZuiDiXiaoFei.Visibility = Visibility.Collapsed;
                        break;
                    case SoftVersionType.温泉:
                        //去除套餐自动同步 显示隐藏 积分抵扣 最低消费
                        checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                        checkBoxShowTouch.Visibility = Visibility.Collapsed;
                        checkboxDerateTickets.Visibility = Visibility.Collapsed;
                        checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;
                        checkboxZuiDiXiaoFei.Visibility = Visibility.Collapsed;
                        break;
                    case SoftVersionType.酒行:
                    case SoftVersionType.棋牌:
                    case SoftVersionType.歌厅:
                        //显示隐藏
                        checkBoxShowTouch.Visibility = Visibility.Collapsed;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message.
                var innerMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "在CommodityModeProjectInfo加载项目及类别初始化防逃单数量——错误：" + innerMessage, ex);
            }
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (serverItemList == null || serverItemList.Count == 0)
                return;
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            foreach (var item in serverItemList)
            {
                // Every record gets the same flags, replacing its old values. A flag is 1 only
                // when the checkbox is checked; unchecked or indeterminate (null) gives 0, because
                // only IsChecked == true matches.
                item.i_edit_price_sale = (int?)(checkBoxEditPrice.IsChecked == true ? 1 : 0);
                item.i_rebate_sale = (int?)(checkBoxTebate.IsChecked == true ? 1 : 0);
                item.i_txy_tc_modify = (int?)(checkboxModifyTc.IsChecked == true ? 1 : 0);
                item.i_mem_zsmoney = (int?)(checkboxMemZsMoney.IsChecked == true ? 1 : 0);
                item.i_derate_tickets_flag = (int?)(checkboxDerateTickets.IsChecked == true ? 1 : 0);
                item.i_synchronous_bzq = (int?)(checkboxSynchronousBZQ.IsChecked == true ? 1 : 0);
                item.i_zdxf = (int?)(checkboxZuiDiXiaoFei.IsChecked == true ? 1 : 0);
                item.i_manage_inv = (int?)(checkBoxMamInv.IsChecked == true ? 1 : 0);
                item.i_deactivate = (int?)(checkboxDeactivate.IsChecked == true ? 1 : 0);
                item.i_show_touch = (int?)(checkBoxShowTouch.IsChecked == true ? 1 : 0);
                // Only zero member prices are filled, and only when this box is checked. For
                // example, with a retail price of 25, a member price of 0 becomes 25 and a member
                // price of 18 stays 18.
                if (checkboxMemModify.IsChecked == true)
                {
                    //会员价为0 则取值零售价
                    if (item.f_mem_price1 == 0)
                        item.f_mem_price1 = item.f_retail_price;
                    if (item.f_mem_price2 == 0)
                        item.f_mem_price2 = item.f_retail_price;
                    if (item.f_mem_price3 == 0)
                        item.f_mem_price3 = item.f_retail_price;
                }
                // Each record is stored locally before the request parameters are built.
                GoodsManagement.Instance.UpdateGoods(item);
                // This reference check against the first element fills the dictionary only once,
                // because a second Add with the same keys would throw. All records carry the same
                // flags, so the first record's values stand for the whole batch.
                if (item == serverItemList[0])
                {
                    dicParam.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
                    dicParam.Add("v_type_no", typeNo);
                    dicParam.Add("i_manage_inv", item.i_manage_inv);
                    dicParam.Add("i_txy_tc_modify", item.i_txy_tc_modify);
                    dicParam.Add("i_edit_price_sale", item.i_edit_price_sale);
                    dicParam.Add("i_rebate_sale", item.i_rebate_sale);
                    dicParam.Add("i_synchronous_bzq", item.i_synchronous_bzq);
                    dicParam.Add("i_derate_tickets_flag", item.i_derate_tickets_flag);
                    dicParam.Add("i_zdxf", item.i_zdxf);
                    dicParam.Add("i_deactivate", item.i_deactivate);
                    dicParam.Add("i_mem_zsmoney", item.i_mem_zsmoney);
                    dicParam.Add("i_show_touch", item.i_show_touch);
                    dicParam.Add("pk_employee", PublicVariables.CurrentUser.pk);
                    dicParam.Add("v_employee_name", PublicVariables.CurrentUser.v_name);
                    // Only the member-price checkbox state is sent here, not the per-record member
                    // prices filled in above.
                    dicParam.Add("i_mem_modify", checkboxMemModify.IsChecked == true ? 1 : 0);
                }
            }

            // Runs after the loop, so the web service gets one request for the whole batch. The
            // request identifies the batch by type number and flags, not by a list of records.
            var param = JsonHelper.ToJson(dicParam);
            WebServiceManager.Instance.BatchUpdateGoodInfo(param);
            // Shown after the web call returns, and then the window closes.
            ShowAttentionMessage("商品信息已保存!");
            Close();
        }
    }
}

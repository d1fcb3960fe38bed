/*
 * Loads the options for the payment-way and sell-way combo boxes, and fills the reception bill
 * grid for the chosen search settings. GetDatasByParam fetches the bills in the time range and
 * narrows them by remark, operator text and the payment-way entry at pk -2. It then loads items,
 * commissions, checkout info and payments for all the remaining bill numbers in four batch calls.
 * Each bill goes to noCheckOut or checkOut according to its status, and the grid is re-sorted
 * through the dispatcher after each bill and once more at the end.
 */
#pragma warning disable 1591

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using FenteTia.Controls.ComboBoxs;
    using QuaviNex.Log;
    using GarviTro;
    using GarviTro.BLL;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.EmployeeManagement;
    using FenteTia.Template;
    using System.Windows;

    public partial class ReceptionBillsSearch : WindowBase
    {
        /// <summary>
        /// Builds the payment-way list as a sentinel at pk -1, then every cashier way whose
        /// i_cashier_flag is 1, then a sentinel at pk -2. GetDatasByParam checks for pk -2 through
        /// SelectCashierWayData. An exception is only logged, so the list can be left partly
        /// filled.
        /// </summary>
        private void InitPaymentWayInfo()
        {
            try
            {
                base_cashier_way nullData = new base_cashier_way();
                nullData.pk = -1;
                nullData.v_payment_way = "全部数据";
                CashierWayDatalists.Add(nullData);

                List<base_cashier_way> tempList = CashierWayManager.Instance.GetCashierWayModelList().Where(s => s.i_cashier_flag == 1).ToList();
                CashierWayDatalists.AddRange(tempList);

                base_cashier_way allData = new base_cashier_way();
                allData.pk = -2;
                allData.v_payment_way = "酒店支付报表";
                CashierWayDatalists.Add(allData);

                ZenrarenComboBoxPaymentWay.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message.
                string tempMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "InitPaymentWayInfo异常：" + tempMsg, ex);
            }
        }

        /// <summary>
        /// The four entries are fixed, and index 0 is the catch-all entry.
        /// </summary>
        private void InitSellWayInfo()
        {
            ZenrarenComboBoxSellWay.Items.Add("全部数据");
            ZenrarenComboBoxSellWay.Items.Add("吧台");
            ZenrarenComboBoxSellWay.Items.Add("前台");
            ZenrarenComboBoxSellWay.Items.Add("自助点餐机");
            ZenrarenComboBoxSellWay.SelectedIndex = 0;

            // When tCgzFlag is false, the default selection becomes index 1 instead of index 0.
            if (!tCgzFlag)
            {
                ZenrarenComboBoxSellWay.SelectedIndex = 1; 
            }
        }

        private void GetDatasByParam()
        {
            allDataGridItemWater.Clear();
            ItemSalesTable.Clear();
            // This queued clear runs later at background priority, after the synchronous clears
            // above.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                ItemSalesTable.Clear();
            }));

            var beginTime = _receptionSearch.StartTime;
            var endTime = _receptionSearch.EndTime;
            var orderNo = _receptionSearch.OrderNo;
            var remark = _receptionSearch.Remark;
            var handNo = _receptionSearch.handNo;

            // With a reversed range the method returns after the clears, and the grid and progress
            // text are not refreshed.
            if (beginTime > endTime)
            {
                return;
            }

            List<bill_order_data> orderData = BillsManager.Instance.GetKTTimeBillOrderDataModelList(beginTime, endTime);
            if (orderData == null || orderData.Count == 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(remark))
            {
                orderData = orderData.Where(s => s.v_mark != null && s.v_mark.Contains(remark)).ToList();
            }

            if (!string.IsNullOrEmpty(handNo))
            {
                // Because && binds tighter than ||, an order matches when either its operator
                // number or its operator name contains the text, and each side checks for null on
                // its own.
                orderData = orderData.Where(s => s.v_operateno != null && s.v_operateno.Contains(handNo) || s.v_operator_name != null && s.v_operator_name.Contains(handNo)).ToList();
            }

            if (SelectCashierWayData.pk == -2)
            {
                // The pk -2 entry keeps only the orders whose v_color contains the marker text,
                // and returns if none remain.
                orderData = orderData.Where(s => s.v_color != null && s.v_color.Contains("部门：")).ToList();
                if (orderData == null || orderData.Count == 0)
                {
                    return;
                }
            }

            // The bill numbers are collected so that related records come back in four batch
            // queries and are then matched per order in memory.
            List<string> ddsList=new List<string>();
            foreach (bill_order_data tempOrderData in orderData)
            {
                ddsList.Add(tempOrderData.v_no);
            }

            List<bill_order_item> orderItemList = BillsManager.Instance.GetModelByDDSList(ddsList);
            List<emp_commission_record> commissionList = EmployeeManager.Instance.GetEommissionRecordByDDS(ddsList);
            List<bill_checkout_info> checkOutList = BillsManager.Instance.GetBillCheckoutDDS(ddsList);
            List<bill_payment> paymentList = BillsManager.Instance.GetBillPaymentModelList(ddsList);

            int countFlag = 0;
            foreach (var orderDataItem in orderData)
            {
                try
                {
                    // The order-number filter is an exact match applied here, after the batch
                    // fetches, so those fetches still cover every order in the range.
                    if (!string.IsNullOrEmpty(orderNo) && orderDataItem.v_no != orderNo)
                    {
                        continue;
                    }

                    // Status 0 or 1 goes to noCheckOut and status 2 or 3 goes to checkOut. Any
                    // other status is skipped but still increments countFlag.
                    if (orderDataItem.i_status == 1 || orderDataItem.i_status == 0)
                    {
                        noCheckOut(orderDataItem, true);
                    }
                    else if ((orderDataItem.i_status == 2 || orderDataItem.i_status == 3))
                    {
                        List<bill_order_item> orderConsumeList= orderItemList.Where(s => s.v_bill_no == orderDataItem.v_no).ToList();
                        // A selected user with pk above 0 limits the consumed items to those with
                        // a matching v_consume_user.
                        if(_receptionSearch.OperateUser!=null && _receptionSearch.OperateUser.pk>0)
                        {
                            orderConsumeList = orderConsumeList.Where(s => s.v_consume_user == _receptionSearch.OperateUser.pk).ToList();
                        }

                        List<emp_commission_record> commissionRecord = commissionList.Where(s => s.v_dd_no == orderDataItem.v_no).ToList();
                        // FirstOrDefault yields null when a bill has no checkout row, and that
                        // null is passed to checkOut.
                        bill_checkout_info checkOutData = checkOutList.FirstOrDefault(s => s.v_bills_no == orderDataItem.v_no);
                        List<bill_payment> checkOutPayment = paymentList.Where(s => s.v_bill_no == orderDataItem.v_no).ToList();
                        checkOut(orderDataItem, orderConsumeList, commissionRecord, checkOutData, checkOutPayment, true);
                    }
                }
                catch (Exception ex)
                {

                    // A failing order is logged and skipped without being counted, so the rest of
                    // the orders still load.
                    string tempMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "GetDatasByWangWei杂项或账项服务异常:" + tempMsg, ex);
                    continue;
                }

                countFlag++;

                // After each order the grid is re-sorted newest first and the text shows progress
                // against the filtered total, for example 3/10.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    this.TzxDataGrid.ItemsSource = allDataGridItemWater.OrderByDescending(s => s.t_order_operator_time).ToList();
                    this.textInterval.Text = "正在查询" + countFlag + "/" + orderData.Count;
                }));
            }
            // This final refresh is queued after the per-order updates at the same priority, so
            // the completion text replaces the progress text.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                this.TzxDataGrid.ItemsSource = allDataGridItemWater.OrderByDescending(s => s.t_order_operator_time).ToList();
                this.textInterval.Text = "查询完成";
            }));
        }
    }
}
#pragma warning restore 1591

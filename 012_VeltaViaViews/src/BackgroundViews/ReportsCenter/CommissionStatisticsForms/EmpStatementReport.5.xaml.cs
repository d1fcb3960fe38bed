/*
 * Builds the commission records behind an employee statement report and filters the employee and
 * goods-type pick lists. LoadAllDataComThreadMethod picks a data source by reportType: either
 * stored commission records enriched with order details, or prestore items converted through
 * GetStoreIntoCommission. It then narrows the records by operation type and by the employees of a
 * selected department. The result is handed to the UI dispatcher, which binds it, recomputes
 * totals, optionally loads the salary tab and hides the busy indicator. SearchEmployee and
 * SearchGoodType rebuild their bound collections from the full lists kept in EmployeeListData and
 * GoodTypeListData.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpStatementReport.xaml 的交互逻辑
    /// </summary>
    public partial class EmpStatementReport : WindowBase
    {
        /// <summary>
        /// The two reportType branches are separate ifs, so a reportType other than 1 or 2 ends
        /// with an empty list. All UI-bound properties are set inside the dispatcher callback at
        /// the end.
        /// </summary>
        private void LoadAllDataComThreadMethod(int reportType, int smallType, DateTime startTime, DateTime endTime, int id, int itemType, string typeNo, int department)
        {
            #region
            List<emp_commission_record> result = null;

            //加载服务项目统计数据
            if (reportType == 2)
            {
                //加载业绩数据
                if (smallType == 0)
                {
                    // With smallType 0 the order-time query is used unfiltered; any other
                    // smallType uses the date-time query and then drops rows whose three amounts
                    // are all zero.
                    result = EmployeeManager.Instance.GetAllOrderTimeEommissionServer(startTime, endTime, id);
                }
                else
                {
                    result = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(startTime, endTime, id).Where(e => e.f_goods_total_money != 0 || e.f_money != 0 || e.f_goods_amount != 0).ToList();
                }

                // Distinct order numbers are gathered so the bill details can be fetched in one
                // call; List.Contains makes this a linear scan per record.
                List<string> orderNoList = new List<string>();

                foreach (var item in result)
                {
                    if (!orderNoList.Contains(item.v_order_no))
                    {
                        orderNoList.Add(item.v_order_no);
                    }
                }

                List<EmpOrderMode> sourceOrders = BillsManager.Instance.GetOrderInfoListByDDS(orderNoList);

                if (result != null)
                {
                    foreach (var item in result)
                    {
                        item.v_remark = "";
                        // Commission way 0 is displayed as a rate, so rate 5 becomes "5%"; any
                        // other way shows the fixed commission money as text.
                        if (item.i_commission_way == 0)
                        {
                            item.v_commission = item.i_commission_rate + "%";//元，1%，2元等
                        }
                        else
                        {
                            item.v_commission = item.f_commission_money.ToString();
                        }
                        // "HH" is the 24-hour clock, so 14:05:09 shows as
                        // 14:05:09. Value throws if t_create_time is null.
                        item.t_checkout = item.t_create_time.Value.ToString("HH:mm:ss");
                        // Records with no operate time fall back to their creation time.
                        if (item.t_commission_operate == null)
                        {
                            item.t_commission_operate = item.t_create_time;
                        }
                        if (sourceOrders != null)
                        {
                            // Only the first matching order is used; a record whose order is not
                            // found keeps its existing hand number and room info.
                            var tmp = sourceOrders.FirstOrDefault(e => e.OrderNo == item.v_order_no);
                            if (tmp != null)
                            {
                                item.v_sp_no = tmp.OrderHandNo;
                                item.v_room_info = tmp.OrderTableInfo;
                            }
                        }
                    }
                }


                //过滤商品
                if (itemType != 0)
                {
                    // The item-type filter runs after enrichment and applies only to this branch.
                    result = result.Where(e => e.i_item_type == itemType).ToList();
                }
            }
            //加载会员储值统计数据
            if (reportType == 1)
            {
                List<bill_prestore_item> storeItems = BillsManager.Instance.GetXDPrestoreServerItemModelList(startTime, endTime);
                // For prestore data a nonzero itemType triggers filtering by the typeNo string,
                // not by itemType itself.
                if (storeItems != null && itemType != 0)
                {
                    storeItems = storeItems.Where(e => e.v_item_type_no == typeNo).ToList();
                }
                storeItems = storeItems.Where(e => e.f_money != 0 || e.f_goods_total_money != 0 || e.f_goods_amount != 0).ToList();


                if (storeItems != null && storeItems.Count > 0)
                {
                    //统计数据
                    var emps = EmployeeManager.Instance.GetJSEmployeeInfoModelLists();
                    var items = GoodsManagement.Instance.GetServiceItemModelList();
                    // Prestore items are turned into commission records using the employee and
                    // service-item lists.
                    var lists = GetStoreIntoCommission(storeItems, emps, items);
                    //过滤员工
                    if (id > 0)
                    {
                        // An id above zero keeps only that staff member's records; zero or below
                        // keeps everyone.
                        lists = lists.Where(e => e.i_staff_pk == id).ToList();
                    }
                    if (result == null)
                    {
                        result = new List<emp_commission_record>();
                    }
                    result.AddRange(lists);
                }
            }

            // Ensures the filters below always receive a list.
            if (result == null)
            {
                result = new List<emp_commission_record>();
            }

            //过滤员工，收银员
            if (smallType == 1)
            {
                // smallType 1 keeps operation type 2, smallType 2 keeps type 3, and smallType 0
                // keeps every record.
                result = result.Where(e => e.i_operation_type == 2).ToList();
            }
            else if (smallType == 2)
            {
                result = result.Where(e => e.i_operation_type == 3).ToList();
            }
            // With no single employee chosen but a department selected, only records of employees
            // in the current EmployeeDataLists survive, regrouped in that list's order; entries
            // with pk 0 are skipped.
            if (id <= 0 && SelectDepartmentModel != null && SelectDepartmentModel.pk > 0)
            {
                List<emp_commission_record> temp = new List<emp_commission_record>();
                foreach (var emp in EmployeeDataLists)
                {
                    if (emp.pk == 0)
                    {
                        continue;
                    }
                    var records = result.Where(e => e.i_staff_pk == emp.pk).ToList();
                    temp.AddRange(records);
                }

                result = temp;
            }


            // The callback runs on the UI thread at Background priority and captures the final
            // result list.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
            {
                //绑定
                if (result == null || result.Count == 0)
                {
                    CommissionRecordDataLists = new ObservableCollection<emp_commission_record>();
                }
                else
                {
                    CommissionRecordDataLists = new ObservableCollection<emp_commission_record>(result);
                }

                // Totals are computed after the collection is replaced so they reflect the new
                // records.
                GetTotalLabelValueByEmpAchievementModel();

                //加载资金统计部分
                if (tabEmpType.SelectedIndex == 1)
                {
                    LoadEmpSalaryMenthed();
                }

                IsBusyVisibility = Visibility.Collapsed;
            }));
            #endregion
        }

        /// <summary>
        /// 搜索员工
        /// </summary>
        /// <param name="name"></param>
        public void SearchEmployee(string name)
        {
            // An empty search restores the full list and clears the selection; a non-empty search
            // leaves the current selection untouched.
            if (string.IsNullOrEmpty(name))
            {
                EmployeeDataLists = EmployeeListData;

                SelectEmployeeModel = null;
            }
            else
            {
                // Matches a substring of either name or number with string.Contains, which
                // compares ordinally and is case-sensitive.
                EmployeeDataLists = new ObservableCollection<emp_staff_info>(EmployeeListData.Where(e => e.v_name.Contains(name) || e.v_no.Contains(name)));
            }
        }

        /// <summary>
        /// 搜索商品类别
        /// </summary>
        /// <param name="name"></param>
        public void SearchGoodType(string name)
        {
            // Same pattern as the employee search: an empty text restores all goods types and
            // clears the selected type.
            if (string.IsNullOrEmpty(name))
            {
                GoodTypeDataLists = GoodTypeListData;

                SelectGoodTypeModel = null;
            }
            else
            {
                GoodTypeDataLists = new ObservableCollection<base_goods_type>(GoodTypeListData.Where(e => e.v_name.Contains(name) || e.v_no.Contains(name)));
            }
        }
    }
}

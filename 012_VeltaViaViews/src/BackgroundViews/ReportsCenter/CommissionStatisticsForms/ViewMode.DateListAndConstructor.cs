/*
 * Collects the distinct calendar days on which seven kinds of records have a timestamp, as
 * "yyyy-MM-dd" strings in ascending order. The constructor sets the starting state: busy indicator
 * shown, both header lists and the data table empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using VeltaVia.Models.DataGrids;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public partial class ViewMode : INotifyPropertyChanged
    {
        /// <summary>
        /// Each list contributes its own timestamp field. Five of these are nullable and read with
        /// .Value, so a record whose timestamp is null throws InvalidOperationException. Empty
        /// input lists add nothing, and if all seven are empty the result is an empty list.
        /// </summary>
        private List<string> GetListOfDateTimeForData(List<emp_shift> _Emp_Shift, List<bill_checkout_info> _Bill_Checkout_Info, List<bill_order_data> _Bill_Order_Data, List<bill_payment> _Bill_Payment, List<mem_data> _Mem_Data, List<mem_recharge_record> _Mem_Recharge_Record, List<mem_recharge_time_record> _Mem_Recharge_Time_Record)
        {
            List<string> result = new List<string>();
            foreach (emp_shift item in _Emp_Shift)
            {
                // Formatting to a day string drops the time of day, so two records from the same
                // day collapse to one entry. Contains scans the whole list for each record.
                if (!result.Contains(item.t_time.Value.ToString("yyyy-MM-dd")))
                {
                    result.Add(item.t_time.Value.ToString("yyyy-MM-dd"));
                }
            }
            foreach (bill_checkout_info item2 in _Bill_Checkout_Info)
            {
                if (!result.Contains(item2.t_create_time.Value.ToString("yyyy-MM-dd")))
                {
                    result.Add(item2.t_create_time.Value.ToString("yyyy-MM-dd"));
                }
            }
            foreach (bill_order_data item3 in _Bill_Order_Data)
            {
                // This field and the payment time below are read without .Value.
                if (!result.Contains(item3.t_pay_time.ToString("yyyy-MM-dd")))
                {
                    result.Add(item3.t_pay_time.ToString("yyyy-MM-dd"));
                }
            }
            foreach (bill_payment item4 in _Bill_Payment)
            {
                if (!result.Contains(item4.t_time.ToString("yyyy-MM-dd")))
                {
                    result.Add(item4.t_time.ToString("yyyy-MM-dd"));
                }
            }
            foreach (mem_data item5 in _Mem_Data)
            {
                if (!result.Contains(item5.t_create_time.Value.ToString("yyyy-MM-dd")))
                {
                    result.Add(item5.t_create_time.Value.ToString("yyyy-MM-dd"));
                }
            }
            foreach (mem_recharge_record item6 in _Mem_Recharge_Record)
            {
                if (!result.Contains(item6.t_pay_time.Value.ToString("yyyy-MM-dd")))
                {
                    result.Add(item6.t_pay_time.Value.ToString("yyyy-MM-dd"));
                }
            }
            foreach (mem_recharge_time_record item7 in _Mem_Recharge_Time_Record)
            {
                if (!result.Contains(item7.t_pay_time.Value.ToString("yyyy-MM-dd")))
                {
                    result.Add(item7.t_pay_time.Value.ToString("yyyy-MM-dd"));
                }
            }
            // The format is zero-padded with year, then month, then day, so sorting the strings
            // gives chronological order.
            result = result.OrderBy((string r) => r).ToList();
            return result;
        }

        /// <summary>
        /// These members start as non-null, empty values until data is loaded into them.
        /// </summary>
        public ViewMode()
        {
            isBusyVisibility = Visibility.Visible;
            headers0 = new List<HeaderTemplate>();
            headers1 = new List<HeaderTemplate>();
            dataSource = new DataTable();
        }
    }
}

/*
 * Shows the discount packages that are in effect now, lets the user pick one, and passes the
 * choice to a caller-supplied callback. On load, every package from MarketingProgramManager goes
 * through a validity check by i_aging_type: type 1 is a date range of whole days, type 2 is a
 * daily time-of-day window, and any other type always passes. Selecting a package row loads that
 * package's detail rows into the second grid. Confirming or double-clicking calls the callback,
 * writes a system log entry and closes the window.
 */
using System;
using System.Collections.Generic;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using VeltaVia.Modules.StaticVariables;


namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// ChooseDiscountPlanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChooseDiscountPlanWindow : WindowBase
    {

        private decimal _ShouldIncomeMoney;
        public decimal ShouldIncomeMoney
        {
            get { return _ShouldIncomeMoney; }
            set { _ShouldIncomeMoney = value; OnPropertyChanged("ShouldIncomeMoney");  }
        }

        private decimal _InputMoney;
        public decimal InputMoney
        {
            get { return _InputMoney; }
            set { _InputMoney = value; OnPropertyChanged("InputMoney"); }
        }
        
        /// <summary>
        /// Callback that receives the chosen package; if it is left null, confirming just closes
        /// the window and writes no log.
        /// </summary>
        public System.Action<sale_discount_package> delegateDiscountsMethod = null;

        public ChooseDiscountPlanWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            List<sale_discount_package> listPackage = MarketingProgramManager.Instance.getFaLBList();
            List<sale_discount_package> returnPackage = new List<sale_discount_package>();
            if (listPackage != null && listPackage.Count > 0) {
                foreach (sale_discount_package item in listPackage) {
                    // Type 1 reads t_start_time and t_end_time through .Value, so both must have
                    // values or this throws.
                    if(item.i_aging_type == 1)
                    {
                        // The range is widened to whole days. A start on the 3rd and an end on the
                        // 5th is valid from the 3rd at 00:00:00 through the 5th at 23:59:59.
                        DateTime dateTime1 = new DateTime(item.t_start_time.Value.Year, item.t_start_time.Value.Month, item.t_start_time.Value.Day,0,0,0);
                        DateTime dateTime2 = new DateTime(item.t_end_time.Value.Year, item.t_end_time.Value.Month, item.t_end_time.Value.Day,23,59,59);
                        DateTime dateTime = DateTime.Now;
                        if (dateTime.Ticks >= dateTime1.Ticks && dateTime.Ticks <= dateTime2.Ticks)
                        {
                            returnPackage.Add(item);
                        }
                    }
                    else if (item.i_aging_type == 2)
                    {
                        DateTime dateTime4 = DateTime.Now;
                        // Type 2 keeps only the time-of-day of each bound and places it on today's
                        // date, so the window repeats every day.
                        DateTime dateTime1 = new DateTime(dateTime4.Year, dateTime4.Month, dateTime4.Day, item.t_start_time.Value.Hour, item.t_start_time.Value.Minute, item.t_start_time.Value.Second);
                        DateTime dateTime2 = new DateTime(dateTime4.Year, dateTime4.Month, dateTime4.Day, item.t_end_time.Value.Hour, item.t_end_time.Value.Minute, item.t_end_time.Value.Second);
                        int result = DateTime.Compare(dateTime1, dateTime2);
                        // A start later than the end means the window crosses midnight. For 22:00
                        // to 06:00, the current time passes if it is after the start or before the
                        // end.
                        if (result > 0)
                        {
                            // Seconds are dropped, so whole minutes are compared. For 22:00 to
                            // 06:00, 23:30 gives 84600 ≥ 79200 and is included, 03:00 gives 10800
                            // ≤ 21600 and is included, and 12:00 fails both tests.
                            int now = dateTime4.Hour * 3600 + dateTime4.Minute * 60;
                            int begin = dateTime1.Hour * 3600 + dateTime1.Minute * 60;
                            int end = dateTime2.Hour * 3600 + dateTime2.Minute * 60;
                            if (now >= begin || now <= end)
                            {
                                returnPackage.Add(item);
                            }
                        }
                        else if (result == 0)
                        {
                            // When start equals end, the package is included only if the current
                            // time matches that instant to the tick.
                            if (dateTime4.Ticks == dateTime1.Ticks)
                            {
                                returnPackage.Add(item);
                            }
                        }
                        else if (result < 0)
                        {
                            // A same-day window is inclusive at both ends.
                            if (dateTime4.Ticks >= dateTime1.Ticks && dateTime4.Ticks <= dateTime2.Ticks)
                            {
                                returnPackage.Add(item);
                            }
                        }
                    }
                    else
                    {
                        returnPackage.Add(item);
                    }
                }
            }
            this.dataGridPackage.ItemsSource = returnPackage;
            // When there is at least one package, selecting the first row raises SelectionChanged,
            // so its details appear straight away.
            this.dataGridPackage.SelectedIndex = 0;
        }

        /// <summary>
        ///  确认按钮
        /// </summary>
        private void ButtonSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            sale_discount_package saleDiscountPackage = this.dataGridPackage.SelectedItem as sale_discount_package;

            // With no row selected, the window stays open.
            if (saleDiscountPackage == null)
            {
                return;
            }


            if (delegateDiscountsMethod != null)
            {
                // The callback runs before the log entry. The entry records the current user's
                // name, their number and the package name.
                delegateDiscountsMethod(saleDiscountPackage);
                //记录选择优惠组合日志
                string description = string.Format("【{0}】员工【{1}】在前台结账中选择了优惠组合<{2}>", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, saleDiscountPackage.v_name);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("选择优惠组合", description, 0);
            }
            // The window closes whether or not a callback was set.
            this.Close();
        }

        private void MyDataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            sale_discount_package saleDiscountPackage = this.dataGridPackage.SelectedItem as sale_discount_package;

            if (saleDiscountPackage == null)
            {
                // Losing the selection clears the details grid.
                this.dataGridPackageItem.ItemsSource = null;
                return;
            }
            List<sale_discount_package_detail> list = MarketingProgramManager.Instance.getMxLBList(saleDiscountPackage.v_no);
            // If the detail lookup returns null, the previous package's details stay visible.
            if(list == null)
            {
                return;
            }
            this.dataGridPackageItem.ItemsSource = list;
            
        }


        private void MyDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reuses the confirm logic, which ignores its sender and event arguments.
            ButtonSave_Click(null,null);
        }
    }
}

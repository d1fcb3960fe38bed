/*
 * Drives a clock-in screen: an employee number typed or passed in is looked up through
 * EmployeeManager, the record is marked as on duty and saved, and the outcome is logged. Clicking
 * the punch button and pressing Enter in the search box both run PunchInOperation. Window_Loaded
 * starts a one-second DispatcherTimer whose ticks redraw the date and time through ShowDateTime.
 * The text box is the single input shared by both entry paths, and it is cleared and refocused
 * after most attempts so the next number can be entered at once.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QuaviNex.Log;
using ElmeVia.Modules.EmployeeManagerMCB;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using VeltaVia.Modules.LogManager;
using System.Windows.Threading;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.EmployeeManagement;
using System.Windows.Controls;
using Newtonsoft.Json;



namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance
{
    /// <summary>
    /// EmpPunchInWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpPunchInWindow : Window
    {
        private DispatcherTimer timer;
        public EmpPunchInWindow()
        {
            InitializeComponent();
            // Binding the DataContext to the window itself makes XAML bindings resolve against
            // this instance's members.
            this.DataContext = this;
            //暂设背景图
            ImageBrush imgbsh = new ImageBrush();
            imgbsh.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/SuperControlLibrary;component/Resources/TableNoChoose/背景图.png"));
            imgbsh.Stretch = Stretch.Fill;
            this.Background = imgbsh;
        }

        // 由别的窗口跳转到此窗口时执行的构造函数
        public EmpPunchInWindow(string v_no) : this()
        {
            // Runs after the parameterless constructor, so the controls already exist;
            // Window_Loaded does not clear this text, so the passed number is waiting in the
            // focused box for Enter or the punch button.
            ZenrarenTextBoxExSearch.Text = v_no;
        }

        // 加载时
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Load failures are only logged, not shown; the message comes from the first inner
            // exception when there is one, otherwise from the exception itself.
            try
            {
                labelEmpName.Content = "";
                labelEmpNo.Content = "";
                ZenrarenTextBoxExSearch.Focus();
                //显示当前时间
                ShowDateTime();
                //定时器
                TimerShowDateTime();
            }
            catch (Exception ex)
            {
                string errorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(EmpPunchInWindow), "加载下班窗口时发生异常：" + errorMessage, ex);
            }
        }
        // 定时器
        private void TimerShowDateTime()
        {
            //实例DispatcherTimer               
            timer = new DispatcherTimer();
            //设置时间间隔
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            //设置时间执行的方法
            timer.Tick += new EventHandler(timer_Tick);
            //启动计时器
            timer.Start();
        }
        //委托执行的的方法
        private void timer_Tick(object sender, EventArgs e)
        {
            ShowDateTime();
        }
        /// <summary>
        /// 显示时间
        /// </summary>
        private void ShowDateTime()
        {
            // Parts are not zero-padded: month and day appear as plain numbers, and a time of
            // 9:05:07 shows as 9, 5 and 7 on the three buttons.
            labelDays.Content = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "月"
                + DateTime.Now.Day.ToString() + "日";
            ZenrarenButtonExHour.Content = DateTime.Now.Hour;
            ZenrarenButtonExMinute.Content = DateTime.Now.Minute;
            ZenrarenButtonExSec.Content = DateTime.Now.Second;
        }
        /// <summary>
        /// 上班打卡事件
        /// </summary>
        private void ZenrarenButtonExPunchCard_Click(object sender, RoutedEventArgs e)
        {
            PunchInOperation();
        }
        /// <summary>
        /// 按下回车键，上班打卡
        /// </summary>
        private void ZenrarenTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers the punch; every other key types into the box as usual.
            if (e.Key == Key.Return)
            {
                PunchInOperation();
            }
        }
        /// <summary>
        /// 上班打卡
        /// </summary>
        private void PunchInOperation()
        {
            // Labels are blanked first so a rejected or failed attempt never leaves the previous
            // employee's name on screen.
            labelEmpName.Content = "";
            labelEmpNo.Content = "";
            var v_no = ZenrarenTextBoxExSearch.Text.Trim();
            // Whitespace-only input trims to empty, skips the lookup, and falls through to the
            // clear-and-refocus at the end.
            if (!string.IsNullOrEmpty(v_no))
            {
                //查内存
                emp_staff_info empInfo = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(v_no);
                //不为空
                if (empInfo != null)
                {
                    //已被清除
                    if (empInfo.i_status == 3)
                    {
                        // This early return skips the final clear and refocus, so the typed number
                        // stays in the box.
                        Helper.EmpAttendanceHelper.Instance.ShowQingJiaInfo(empInfo);
                        return;
                    }
                    // Type values above 1 are reset to 0, e.g. 2 becomes 0, while 0 and 1 are kept
                    // as they are.
                    if (empInfo.i_type > 1)
                    {
                        empInfo.i_type = 0;
                    }
                    empInfo.i_status = 1; //正常状态
                    empInfo.t_sb_time = DateTime.Now;
                    //更新员工状态
                    bool result = EmployeeManager.Instance.UpdateEmployeeInfo(empInfo);
                    // On a false result nothing is shown or logged, and the labels stay blank from
                    // the start of the method.
                    if (result)
                    {
                        //服务员姓名
                        labelEmpName.Content = empInfo.v_name;
                        //服务员工号
                        labelEmpNo.Content = empInfo.v_no;
                        //记录上班日志
                        string ct = string.Format("操作员{0}({1})执行上班操作,成功为服务员{2}({3})上班",
                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                            empInfo.v_name, empInfo.v_no);
                        SystemLogger.InsertLoggerToSystem("系统消息", ct);

                        string bc = "打卡成功:已成功上班";
                        EmpMcbManager.EmpSystemLoggerMessage(empInfo, null, bc);
                        // Written after the two log entries; the clock-out window passes 0 where
                        // this passes 1.
                        EmpMcbManager.AddAttendanceRecord(empInfo, 1, 0, "", true);
                        ZenrarenTextBoxExSearch.Text = "";
                    }
                }
                else
                {
                    MessageBoxHelper.ShowHintWindow("该员工不存在！", "提示");
                }
            }
            // Reached for empty input, an unknown employee, and both failed and successful
            // updates.
            ZenrarenTextBoxExSearch.Text = "";
            ZenrarenTextBoxExSearch.Focus();
        }


    }
}

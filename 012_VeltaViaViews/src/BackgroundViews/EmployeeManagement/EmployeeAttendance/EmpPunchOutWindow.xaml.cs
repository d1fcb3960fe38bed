/*
 * Drives a clock-out screen with the same layout and flow as the clock-in window: a one-second
 * DispatcherTimer redraws the clock, and both the punch button and Enter in the search box run
 * PunchOutOperation. That method looks the employee up by trimmed number, refuses status 3 and
 * employees carrying a prestore key with type 1, then resets the record's duty fields and saves it
 * through EmployeeManager. Only a successful save fills the name and number labels, writes the
 * system and employee logs, and adds an attendance record. The text box is cleared and refocused
 * after every path except the two rejections.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using QuaviNex.Log;
using ElmeVia.Modules.EmployeeManagerMCB;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;



namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance
{
    /// <summary>
    /// EmpPunchOutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpPunchOutWindow : Window
    {
        private DispatcherTimer timer;
        public EmpPunchOutWindow()
        {
            InitializeComponent();
            // Binding the DataContext to the window lets XAML bindings resolve against this
            // instance.
            this.DataContext = this;
            //暂设背景图
            ImageBrush imgbsh = new ImageBrush();
            imgbsh.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/SuperControlLibrary;component/Resources/TableNoChoose/背景图.png"));
            imgbsh.Stretch = Stretch.Fill;
            this.Background = imgbsh;
        }
        // 由别的窗口跳转到此窗口时执行的构造函数
        public EmpPunchOutWindow(string v_no) : this()
        {
            // Prefilled after the base constructor has built the controls; load leaves the text
            // alone, so the number is ready to submit.
            ZenrarenTextBoxExSearch.Text = v_no;
        }
        // 加载时
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any load failure is only logged; the message prefers the first inner exception's
            // text when present.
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
                LogHelper.WriteErrorLog(typeof(EmpPunchOutWindow), "加载下班窗口时发生异常：" + errorMessage, ex);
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
            // Values are unpadded: minute 5 shows as 5, not 05.
            labelDays.Content = DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "月"
                + DateTime.Now.Day.ToString() + "日";
            ZenrarenButtonExHour.Content = DateTime.Now.Hour;
            ZenrarenButtonExMinute.Content = DateTime.Now.Minute;
            ZenrarenButtonExSec.Content = DateTime.Now.Second;
        }
        /// <summary>
        /// 下班打卡事件
        /// </summary>
        private void ZenrarenButtonExPunchCard_Click(object sender, RoutedEventArgs e)
        {
            PunchOutOperation();
        }
        /// <summary>
        /// 按下回车键，下班打卡
        /// </summary>
        private void ZenrarenTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return submits; other keys edit the box normally.
            if (e.Key == Key.Return)
            {
                PunchOutOperation();
            }
        }
        /// <summary>
        /// 下班打卡
        /// </summary>
        private void PunchOutOperation()
        {
            // Clearing the labels up front keeps a rejected attempt from showing the previous
            // employee.
            labelEmpName.Content = "";
            labelEmpNo.Content = "";
            var v_no = ZenrarenTextBoxExSearch.Text.Trim();
            if (!string.IsNullOrEmpty(v_no))
            {
                //查数据库
                emp_staff_info empInfo = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(v_no);
                //不为空
                if (empInfo != null)
                {
                    //已被清除
                    if (empInfo.i_status == 3)
                    {
                        // Returns before the final clear and refocus, leaving the typed number in
                        // the box.
                        Helper.EmpAttendanceHelper.Instance.ShowQingJiaInfo(empInfo);
                        return;
                    }
                    else
                    {
                        // Both conditions must hold: a set key with type 0 passes, and its key is
                        // then cleared below.
                        if (!string.IsNullOrEmpty(empInfo.v_prestore_item_key) && empInfo.i_type == 1)
                        {
                            MessageBoxHelper.ShowHintWindow("预存服务员不可以操作下班！", "提示");
                            return;
                        }
                    }
                    // Unlike clock-in, which keeps type 0 or 1, clock-out always forces type 2.
                    // Status goes to 0, and the alone time, prestore key, serve state and service
                    // time are reset together so no service state carries into the next shift.
                    empInfo.i_type = 2;
                    empInfo.i_status = 0;
                    empInfo.t_xb_time = DateTime.Now;
                    empInfo.t_alone_time = null;
                    empInfo.v_prestore_item_key = null;
                    empInfo.i_serve_state = 0;
                    empInfo.i_service_time = 0;
                    //更新员工状态
                    bool result = EmployeeManager.Instance.UpdateEmployeeInfo(empInfo);
                    // A false result leaves the labels blank and writes no log or attendance
                    // record.
                    if (result)
                    {
                        //服务员姓名
                        labelEmpName.Content = empInfo.v_name;
                        //服务员工号
                        labelEmpNo.Content = empInfo.v_no;
                        //记录下班日志
                        string ct = string.Format("操作员{0}({1})执行下班操作,成功为服务员{2}({3})下班",
                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                            empInfo.v_name, empInfo.v_no);
                        SystemLogger.InsertLoggerToSystem("系统消息", ct);

                        string bc = "打卡成功:已成功下班";
                        EmpMcbManager.EmpSystemLoggerMessage(empInfo, null, bc);
                        // Same call as in the clock-in window except the second argument, 0 here
                        // and 1 there.
                        EmpMcbManager.AddAttendanceRecord(empInfo, 0, 0, "", true);
                        ZenrarenTextBoxExSearch.Text = "";
                    }
                }
                else
                {
                    MessageBoxHelper.ShowHintWindow("该员工不存在！", "提示");
                }
            }
            // Runs for empty input, an unknown number, and both save outcomes.
            ZenrarenTextBoxExSearch.Text = "";
            ZenrarenTextBoxExSearch.Focus();
        }

    }
}

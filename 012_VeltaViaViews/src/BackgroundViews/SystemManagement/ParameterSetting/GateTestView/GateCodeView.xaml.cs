/*
 * Binds a code in the code text box to a card or employee record that the operator names by
 * number, in one of two modes chosen at construction. Mode 0 stores the code as a card's inner
 * gate code through HandManager. Any other mode stores it as an employee's carrier code through
 * EmployeeManager. The code box is filled in one of four ways: from the constructor, from
 * SetInnerCode, by typing when manual entry is checked, or by the tick handler, which reads the
 * code out of the newest matching system log entry. Saving, by button or Enter, rejects a code
 * already bound elsewhere and asks at most once per window before overwriting an existing binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using System.Windows.Threading;
using GarviTro.BLL.SystemManagement;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.GateTestView
{
    /// <summary>
    /// GateCodeView.xaml 的交互逻辑
    /// </summary>
    public partial class GateCodeView : WindowBase
    {
        // -- Private Fields -- //

        private string gateCodeString; // 成功读取的IC卡里面的内部代码

        /// <summary>
        /// Lower bound of the log query in the tick handler; it moves to the current time after
        /// each new entry is taken, so later polls only see newer rows.
        /// </summary>
        private DateTime CreatDateTime; // 创建时间

        /// <summary>
        /// Static, so one timer reference is shared by every instance of this window rather than
        /// held per window.
        /// </summary>
        public static DispatcherTimer timerGateCode;

        /// <summary>
        /// Set once the operator agrees to overwrite an existing binding and never cleared, so
        /// later saves in the same window overwrite without asking again.
        /// </summary>
        private bool isReplace;

        /// <summary>
        /// Only 0 is tested by OkBtn_Click; every other value takes the carrier branch.
        /// </summary>
        private int mode; //0读取通行闸机内部代码，1读取无牌车绑定工牌载具

        /// <summary>
        /// Key of the newest log row already copied into the box; starting at 0 means the first
        /// matching row with a nonzero key is always taken.
        /// </summary>
        private int lastPK;

        #region 构造函数
        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public GateCodeView()
        {
            gateCodeString = "";
            isReplace = false;
            mode = 0;
            lastPK = 0;
            CreatDateTime = DateTime.Now;
            InitializeComponent();
        }
        /// <summary>
        /// 实例话RFID读卡界面
        /// </summary>
        public GateCodeView(string code, int modeNum)
            : this()
        {
            // The passed code is held here and shown in the text box when the window loads.
            gateCodeString = code;
            // Only 0 gets the gate-code title; every other value gets the carrier title, matching
            // the branch in OkBtn_Click.
            if (modeNum == 0)
            {
                Title = "读取通行闸机内部代码";
                this.WindowTitle = "读取通行闸机内部代码";
            }
            else
            {
                this.Title = "读取工牌载具绑定无牌车";
                this.WindowTitle = "读取工牌载具绑定无牌车";
            }
            mode = modeNum;
        }
        #endregion
        #region 按钮事件
        /// <summary>
        /// 保存按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void OkBtn_Click(object e, RoutedEventArgs i)
        {
            if (mode == 0)
            {
                ReadGateInnerCode();
            }
            else
            {
                ReadNoPlateCar();
            }
        }
        /// <summary>
        /// 读取工牌卡
        /// </summary>
        private void ReadNoPlateCar()
        {
            // Reads the text box rather than the field, so a typed or polled value wins over the
            // constructor's code; an empty box returns without any message.
            gateCodeString = TzxGateInnerCode.Text.Trim();
            if (string.IsNullOrEmpty(gateCodeString))
            {
                return;
            }
            //判断工卡
            string jobnostr = TzxHandNo.Text.Trim();
            if (string.IsNullOrEmpty(jobnostr))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请提供员工工牌！", "停车通行");
                TzxHandNo.Focus();
                return;
            }
            // A non-null result means the carrier code already belongs to an employee. The message
            // either names that employee's number or says the code is already on the current
            // badge, and nothing is saved in either case.
            emp_staff_info noPlateCarNoModel = EmployeeManager.Instance.GetEmployeeInfoModel(gateCodeString);
            if (noPlateCarNoModel != null)
            {
                string title = "该载具已绑定工牌[" + noPlateCarNoModel.v_no + "],请提供其他载具！";
                if (noPlateCarNoModel.v_no == jobnostr)
                {
                    title = "该载具已绑定当前工牌！";
                }
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(title, "停车通行");
                TzxHandNo.SelectAll();
                TzxHandNo.Focus();
                return;
            }
            //判断是否存在工牌记录
            var model = EmployeeManager.Instance.GetNoEmployeeInfoModel(jobnostr);
            if (model == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("查无员工信息！", "停车通行");
                TzxHandNo.SelectAll();
                TzxHandNo.Focus();
                return;
            }
            bool result = true;
            // Confirmation is needed only when the employee already holds a different carrier
            // code. Example: the employee holds A, the box holds B and isReplace is false, so the
            // question is shown. Declining returns with nothing written. An empty or equal code
            // goes straight to the update.
            if (!string.IsNullOrEmpty(model.v_job_card) && model.v_job_card != gateCodeString)
            {
                if (!isReplace)
                {
                    result = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("工牌号[" + jobnostr + "]已绑定其他载具，继续绑定将清除原来绑定信息！确定要绑定当前载具吗？", "停车通行");
                    if (result == false)
                    {
                        return;
                    }
                    isReplace = true;
                }
            }
            if (result)
            {
                // Writes the box's code to the employee found by badge number, keyed by its pk;
                // the badge box is selected and focused afterwards in both outcomes, ready for the
                // next entry.
                result = EmployeeManager.Instance.UpdateEmployeeJobNo(model.pk, gateCodeString);
                if (result == true)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("重绑成功！", "停车通行");
                    TzxHandNo.SelectAll();
                    TzxHandNo.Focus();
                }
                else
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("重绑失败，请检查设置！", "停车通行");
                    TzxHandNo.SelectAll();
                    TzxHandNo.Focus();
                }
            }
        }
        /// <summary>
        /// 读取通行闸机内部代码
        /// </summary>
        private void ReadGateInnerCode()
        {
            // Same steps as ReadNoPlateCar, applied to card records and their v_hand_isn field.
            gateCodeString = TzxGateInnerCode.Text.Trim();
            if (string.IsNullOrEmpty(gateCodeString))
            {
                return;
            }
            //判断工卡
            string jobnostr = TzxHandNo.Text.Trim();
            if (string.IsNullOrEmpty(jobnostr))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请提供工卡！", "停车通行");
                TzxHandNo.Focus();
                return;
            }
            // A non-null result means this inner code is already on a card, so it is refused
            // without a write.
            base_hand_info noHandModel = HandManager.Instance.GetNoHandModel(gateCodeString);
            if (noHandModel != null)
            {
                string title = "该闸机内部代码已绑定工卡[" + noHandModel.v_no + "],请提供其他闸机内部代码！";
                if (noHandModel.v_no == jobnostr)
                {
                    title = "该闸机内部代码已绑定当前工卡！";
                }
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(title, "停车通行");
                TzxHandNo.SelectAll();
                TzxHandNo.Focus();
                return;
            }
            //判断是否存在工牌记录
            var model = HandManager.Instance.GetHandInfoModelByNo(jobnostr);
            if (model == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该工卡不存在！", "停车通行");
                TzxHandNo.SelectAll();
                TzxHandNo.Focus();
                return;
            }
            bool result = true;
            // As in ReadNoPlateCar, only a different, non-empty existing code triggers the
            // question, and only until isReplace is set.
            if (!string.IsNullOrEmpty(model.v_hand_isn) && model.v_hand_isn != gateCodeString)
            {
                if (!isReplace)
                {
                    result = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("工卡号[" + jobnostr + "]已绑定其他卡，继续绑定将清除原来绑定闸机内部代码！确定要绑定当前闸机内部代码吗？", "停车通行");
                    if (result == false)
                    {
                        return;
                    }
                    isReplace = true;
                }
            }
            if (result)
            {
                result = HandManager.Instance.UpdateHandIsnCode(model.pk, gateCodeString);
                if (result == true)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("保存成功！", "停车通行");
                    TzxHandNo.SelectAll();
                    TzxHandNo.Focus();
                }
                else
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("保存失败，请检查设置！", "停车通行");
                    TzxHandNo.SelectAll();
                    TzxHandNo.Focus();
                }
            }
        }
        #endregion
        #region 事件函数
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void Window_Loaded(object e, RoutedEventArgs i)
        {
            // Trimmed so stray spaces from the caller do not appear in the box.
            TzxGateInnerCode.Text = gateCodeString.Trim();
            // Only mode 1 replaces the hint text; other modes keep the label's existing content.
            if (mode == 1)
            {
                lbInfo.Content = "提供员工工牌和需要绑定的员工载具";
            }
        }
        /// <summary>
        /// 时间控件Timer Tick事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void WindowStatus_Timer_Trick(object e, EventArgs i)
        {
            #region 定时读取最新的闸机内部代码记录
            //最后一条操作记录
            string type = "1265";//操作类型编码
            string strday = "D0";//操作内容
            // CreatDateTime starts at the time the dialog is created, so the first poll only
            // picks up matching rows written after that.
            List<sys_log> logList = LoggerAndDataBackupManager.Instance.GetZtrzModel(CreatDateTime, type, strday);
            // A null list is skipped, leaving the box and lastPK untouched until a later tick.
            if (logList != null)
            {
                // The row with the largest pk is treated as the newest entry.
                sys_log lastLog = logList.OrderByDescending(e1 => e1.pk).ToList().FirstOrDefault();
                if (lastLog != null)
                {
                    // An unchanged key means nothing new since the last tick, so the box,
                    // including anything the operator typed, is left alone.
                    if (lastLog.pk != lastPK)//判断数据库中是否存在新数据
                    {
                        string sKey = lastLog.v_description;
                        // The code starts four characters after the first full-width colon,
                        // skipping the colon and the next three characters; with the colon at
                        // index 10, the code begins at index 14.
                        string sPlate = sKey.Substring(sKey.IndexOf(@"：") + 4);
                        // The code ends just before the first double space that follows it.
                        sPlate = sPlate.Substring(0, sPlate.IndexOf(@"  "));
                        TzxGateInnerCode.Text = sPlate.Trim();
                        gateCodeString = sPlate.Trim();
                        // Remembering the key and moving the start time forward stop the same
                        // entry from being applied again on later ticks.
                        lastPK = lastLog.pk;
                        CreatDateTime = DateTime.Now;
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 常开通行处理
        /// </summary>
        /// <param name="code"></param>
        public void SetInnerCode(string code)
        {
            // Updates both the box and the field, though saving rereads the box anyway.
            TzxGateInnerCode.Text = code;
            gateCodeString = code;
        }
       
        /// <summary>
        /// 窗口键盘事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void Gate_CodeView_KeyDown(object e, KeyEventArgs i)
        {
            // Enter raises Click on saveBtn, so it acts like pressing save; other keys are
            // ignored.
            if (i.Key == Key.Enter)
            {
                saveBtn.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
        }
        /// <summary>
        /// 手动输入闸机内部代码开关单击事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void cbxQRcodePassageGate_Click(object e, RoutedEventArgs i)
        {
            // IsChecked is nullable; an indeterminate state counts as unchecked and locks the box
            // against typing.
            if (cbxQRcodePassageGate.IsChecked.GetValueOrDefault())
            {
                TzxGateInnerCode.IsReadOnly = false;
                TzxGateInnerCode.IsEnabled = true;
            }
            else
            {
                TzxGateInnerCode.IsReadOnly = true;
                TzxGateInnerCode.IsEnabled = false;
            }
        }
    }
    #endregion
}

/*
 * Edits the tip on one staff time-fee record and adjusts its checkout total to match. On-screen
 * digit and backspace buttons focus the money textbox. They then post key-down messages to the
 * window that holds focus, so typing goes through the textbox's normal key handling. Save asks for
 * confirmation, swaps the tip into the total, stores the record and closes. The caller must set
 * SelectTimeMoneyModel before the window is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.BillsManagement;

namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    /// <summary>
    /// UpdateTippingMoney.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateTippingMoney : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// The selected record starts out null and must be assigned before the prefill or save
        /// handlers run.
        /// </summary>
        public UpdateTippingMoney()
        {
            InitializeComponent();
            SelectTimeMoneyModel = null;
        }
        /// <summary>
        /// 选择的时间费用
        /// </summary>
        public OrderEmpTimeRuleModel SelectTimeMoneyModel;

        /// <summary>
        /// The button's own Content, "0" to "9", decides which key code is posted. Focus comes
        /// first so the posted key reaches the money textbox.
        /// </summary>
        private void numberBtn_Click(object sender, RoutedEventArgs e)
        {
            TextBoxsMoney.Focus();
            //声明Button控件实例
            Button btn = (Button)sender;
            //获取当前按键的内容
            string strContent = btn.Content.ToString();

            switch (strContent)
            {
                case "0":
                    PostKeyMessage(96);
                    break;

                case "1":
                    PostKeyMessage(97);
                    break;

                case "2":
                    PostKeyMessage(98);
                    break;

                case "3":
                    PostKeyMessage(99);
                    break;

                case "4":
                    PostKeyMessage(100);
                    break;

                case "5":
                    PostKeyMessage(101);
                    break;

                case "6":
                    PostKeyMessage(102);
                    break;

                case "7":
                    PostKeyMessage(103);
                    break;

                case "8":
                    PostKeyMessage(104);
                    break;

                case "9":
                    PostKeyMessage(105);
                    break;
                // Buttons whose content is not a single digit post nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// GetFocus reports the focused window only for the calling thread's input queue. Joining
        /// the foreground thread's queue around the call lets the key go to whatever window really
        /// has focus, and the join is undone at once.
        /// </summary>
        private void PostKeyMessage(byte key)
        {
            AttachForegroundThreadInput(true);
            int lhWindow = VeltaVia.Modules.Common.Win32API.GetFocus();
            VeltaVia.Modules.Common.Win32API.PostMessage(lhWindow, VeltaVia.Modules.Common.Win32API.WM_KEYDOWN, key, 0);
            AttachForegroundThreadInput(false);
        }

        private void AttachForegroundThreadInput(bool attach)
        {
            // Convert.ToInt32 turns true into 1 to attach and false into 0 to detach.
            VeltaVia.Modules.Common.Win32API.AttachThreadInput(VeltaVia.Modules.Common.Win32API.GetWindowThreadProcessId(VeltaVia.Modules.Common.Win32API.GetForegroundWindow(), 0), VeltaVia.Modules.Common.Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            this.TextBoxsMoney.Clear();
        }
        /// <summary>
        /// Posts a key through the same path as the digit buttons, so the textbox removes
        /// characters by its own rules.
        /// </summary>
        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            PostKeyMessage(8);
        }

        /// <summary>
        /// Reads SelectTimeMoneyModel without a null check, so a record must have been set.
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (!FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("是否修改小费？"))
            {
                return;
            }
            // With a total of 200 and an old tip of 20, this step leaves 180, and a new tip of 30
            // then makes it 210.
            SelectTimeMoneyModel.OrderEmpTimeModel.f_checkout_money = SelectTimeMoneyModel.OrderEmpTimeModel.f_checkout_money - SelectTimeMoneyModel.OrderEmpTimeModel.f_tipping_money;
            SelectTimeMoneyModel.OrderEmpTimeModel.f_tipping_money=this.TextBoxsMoney.InputValue;
            // The old tip is taken out of the checkout total and the new tip added, not rebuilt from its parts.
            SelectTimeMoneyModel.OrderEmpTimeModel.f_checkout_money = SelectTimeMoneyModel.OrderEmpTimeModel.f_checkout_money + SelectTimeMoneyModel.OrderEmpTimeModel.f_tipping_money;
            BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(SelectTimeMoneyModel.OrderEmpTimeModel);
            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("修改小费成功");
            this.Close();
        }

        /// <summary>
        /// Fills the textbox with the record's current tip.
        /// </summary>
        private void UpdateTippingMoneySetMoney(object sender, RoutedEventArgs e)
        {
            this.TextBoxsMoney.Text = SelectTimeMoneyModel.OrderEmpTimeModel.f_tipping_money.ToString();
        }
    }
}

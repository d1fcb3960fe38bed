/*
 * Confirms collection of a deposit by making the user retype a random four-digit code. The caller
 * sets ddno and depositMoney before the window loads. Loading shows the bill's hand number or room
 * number, the amount and a fresh code. A matching entry, on save or Enter, sets IsFlag to true and
 * closes the window, so the caller reads IsFlag afterward to learn whether the deposit was
 * confirmed.
 */
using System;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// TzxPayVerificationCodeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TzxPayVerificationCodeWindow : FenteTia.Template.WindowBase
    {
        public decimal depositMoney = 0;
        public string ddno = null;
        public bool IsFlag = false;
        public TzxPayVerificationCodeWindow()
        {
            
            InitializeComponent();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var revbill = BillsManager.Instance.GetBillOrderDataModel(this.ddno);
            if (revbill != null)
            {
                // A positive hand key takes precedence; otherwise the room number is looked up
                // from the bill's room key.
                if (revbill.i_hand_pk > 0)
                {
                    this.txtHandNoAndRoomNo.Text = revbill.v_hand_no;
                }
                else
                {
                    var roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(revbill.i_room_pk.Value);
                    if (roomModel != null)
                    {
                        this.txtHandNoAndRoomNo.Text = roomModel.v_no;
                    }
                }
            }
            this.txtMoney.Text = this.depositMoney.ToString("0.00");

            int randomCode = 0;
            var ran = new Random();
            // The upper bound of Random.Next is exclusive, so the code ranges from 1000 to 9998.
            randomCode = ran.Next(1000, 9999);
            this.txtCode.Text = randomCode.ToString();
            this.txtVerificationCode.Text = "";
            this.txtVerificationCode.Focus();

        }

        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The confirmation prompt comes before the code checks, so declining leaves IsFlag
            // false and the window open.
            if (!MessageBoxHelper.Show("是否确定收取押金？", "系统提示"))
            {
                return;
            }
            if (string.IsNullOrEmpty(txtVerificationCode.Text.Trim()))
            {
                MessageBoxHelper.Show("验证码不能为空", "系统提示");
                return;
            }
            if (txtVerificationCode.Text.Trim() != txtCode.Text.Trim())
            {
                MessageBoxHelper.Show("验证码不正确", "系统提示");
                return;
            }
            this.IsFlag = true;
            this.Close();
        }

        private void txtVerificationCode_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter reuses the save handler, which ignores its sender and event arguments, so
                // nulls are passed.
                btnSave_Click(null, null);
            }
        }
    }
}

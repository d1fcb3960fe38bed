using System;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.BookingAndQueuingUp
{
    /// <summary>
    /// 房台排队预订：为房台菜单选中的房台登记一条预约（客人、电话、人数、到店时间）
    /// </summary>
    public partial class TableBookingAndQueuing : WindowBase
    {
        /// <summary>
        /// 排队预订的房台
        /// </summary>
        public base_room_Info roomInfoModel = null;

        public TableBookingAndQueuing()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (roomInfoModel != null)
            {
                TextBlockRoom.Text = roomInfoModel.v_no + "-" + roomInfoModel.v_name;
            }
            TextBoxTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            TextBoxName.Focus();
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (roomInfoModel == null)
            {
                MessageBoxHelper.Show("预订时房台不能为空！", "提示");
                return;
            }
            if (string.IsNullOrWhiteSpace(TextBoxName.Text) && string.IsNullOrWhiteSpace(TextBoxPhone.Text))
            {
                MessageBoxHelper.Show("请输入客人姓名或联系电话！", "提示");
                return;
            }
            int people;
            if (!int.TryParse(TextBoxPeople.Text.Trim(), out people) || people < 1)
            {
                MessageBoxHelper.Show("人数必须是大于0的整数！", "提示");
                return;
            }
            DateTime bookingTime;
            if (!DateTime.TryParse(TextBoxTime.Text.Trim(), out bookingTime))
            {
                MessageBoxHelper.Show("到店时间格式不正确！", "提示");
                return;
            }

            base_reservation_info model = new base_reservation_info();
            // 预约单号：当前时间加随机数，与预约窗口的单号一致
            model.v_no = string.Format("{0}{1}", DateTime.Now.ToString("yyyyMMddHHmmss"), new Random().Next(1, 100000));
            model.v_yd_name = TextBoxName.Text.Trim();
            model.v_yd_mobile = TextBoxPhone.Text.Trim();
            model.i_people = people;
            model.t_yd_time = bookingTime;
            model.t_create_time = DateTime.Now;
            model.i_type = 0;
            model.v_member_name = "预约";
            model.i_room_pk = roomInfoModel.pk;
            model.v_room_no = roomInfoModel.v_no;
            model.v_room_name = roomInfoModel.v_name;
            if (PublicVariables.CurrentUser != null)
            {
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
            }
            if (!GarviTro.BLL.ReserveManagement.ReserveManager.Instance.AddReservationInfo(model))
            {
                MessageBoxHelper.Show("排队预订保存失败！", "提示");
                return;
            }
            SystemLogger.InsertLoggerToSystem("排队预订", string.Format("房台 {0}({1}) 排队预订：{2} {3}，{4}人，{5}", roomInfoModel.v_name, roomInfoModel.v_no, model.v_yd_name, model.v_yd_mobile, people, bookingTime.ToString("yyyy-MM-dd HH:mm")), 0);
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

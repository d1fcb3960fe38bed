/*
 * A window for entering a remark about a room. The caller sets roomInfo before showing it, then
 * reads ddRemark and flag after it closes.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    /// <summary>
    /// 添加订单备注信息.xaml 的交互逻辑
    /// </summary>
    public partial class PendingOrderRemark : FenteTia.Template.WindowBase
    {
        public base_room_Info roomInfo = null; 
        public string ddRemark = "";
        public bool flag = false;
        public PendingOrderRemark()
        {
            InitializeComponent();
        }
        private void Loaded_Event(object e, RoutedEventArgs i)
        {
            // With no room set, the title, label and text box keep whatever values the window was
            // built with.
            if (roomInfo == null)
                return;
            string strTitle = "给【" + roomInfo.v_no + "】有新消息需要注意~";
            this.Title = strTitle;
            labTableNo.Content = roomInfo.v_no;
            txtRemark.Text = "";
        }

        private void SaveOrderRemark_Event(object e, RoutedEventArgs i)
        {
            ddRemark = txtRemark.Text;
            // flag stays false if the window is closed any other way, which lets the caller tell a
            // save from a cancel.
            flag = true;
            Close();
        }
    }
}

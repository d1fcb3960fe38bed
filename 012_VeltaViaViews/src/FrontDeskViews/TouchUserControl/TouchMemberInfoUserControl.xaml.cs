/*
 * Shows the member currently held by MemberManager on a touch front-desk panel. LoadMemberData
 * copies that member into MemberData, which raises PropertyChanged so that XAML bindings against
 * the control itself refresh. It then reconciles the member's stored total time with the sum of
 * the per-item time records, writing back only on a mismatch, and fills in the photo and the
 * validity text. Two click handlers open a popup menu and a modal time-details window.
 * LoadMemberData relies on the named XAML elements, so it must run after construction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.MemberManager;
using System.ComponentModel;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;

namespace VeltaVia.Views.FrontDeskViews.TouchUserControl
{
    /// <summary>
    /// TouchMemberInfoUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TouchMemberInfoUserControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private mem_data memberData;
        /// <summary>
        /// The setter raises the notification on every assignment, even when the same object is
        /// assigned again, so bindings re-read it.
        /// </summary>
        public mem_data MemberData
        {
            get { return memberData; }
            set
            {
                memberData = value;
                this.OnPropertyChanged("MemberData");
            }
        }

        public TouchMemberInfoUserControl()
        {
            memberData = null;
            InitializeComponent();
            // Lets XAML bindings such as MemberData.x resolve against this control rather than
            // against an external view model.
            this.DataContext = this;
        }

        /// <summary>
        /// 加载会员数据
        /// </summary>
        public void LoadMemberData()
        {
            // Assigns through the property rather than the field, so bound elements are notified.
            MemberData = MemberManager.MemberData;

            if (MemberData != null)
            {
                //计算总时数
                List<mem_items_time_data> data = MemberProfileManager.Instance.GetMemModelListItemsTimeData(MemberData.v_no);
                if (data != null && data.Count > 0)
                {
                    // Records of 3 and 5 give bt = 8; if the stored total is 6, it becomes 8 and
                    // is saved. When there are no records, the stored total is kept as is.
                    int bt = data.Sum(e => e.i_total_time.Value);
                    if (MemberData.i_total_time != bt)
                    {
                        MemberData.i_total_time = bt;
                        MemberProfileManager.Instance.UpdateMemTimes(MemberData);
                    }
                }

                //更新头像
                pbCutPhoto.Source = ImageSourceHelper.ByteArrayToBitmapImage(MemberData.v_photo_data);

                //更新到期时间
                if (MemberData.i_qyyxq == 0)
                {
                    // An i_qyyxq of 0 shows no expiry date; any other value formats t_youxiao_time
                    // as year, month and day with Chinese unit characters.
                    textValidTime.Text = "永久";
                }
                else
                {
                    textValidTime.Text = MemberData.t_youxiao_time.Value.ToString("yyyy年MM月dd日");
                }
            }
            else
            {
                // With no member, only the photo is cleared; the validity text keeps whatever it
                // last showed.
                pbCutPhoto.Source = null;
            }
        }

        private void menu_Click(object sender, RoutedEventArgs e)
        {
            menuPop.IsOpen = true;
            // Marking the event handled stops the click from bubbling to parent elements.
            e.Handled = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            MemberTimeInfoWindow win = new MemberTimeInfoWindow();
            // Owning the dialog by the current window keeps it in front of that window, and
            // ShowDialog blocks until it closes.
            win.Owner = PublicVariables.CurrentWindow;
            win.ShowDialog();
        }
    }
}

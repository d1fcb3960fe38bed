/*
 * Shows a member's timed item balances. On load, it fetches the item time records for a member
 * number, drops those whose total time is zero, and exposes the rest through ItemsDataLists for
 * binding. The member is memDataModel if set, otherwise MemberManager.MemberData.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.DocumentsQuery
{
    /// <summary>
    /// MemberTimeInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberTimeInfoWindow : WindowBase
    {
        #region 属性
        Visibility _IsBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// A plain List, so the view refreshes only when the property is assigned a new list, as
        /// the Loaded handler does; changing it in place raises no collection notifications.
        /// </summary>
        List<mem_items_time_data> _ItemsDataLists;
        public List<mem_items_time_data> ItemsDataLists
        {
            get
            {
                return _ItemsDataLists;
            }
            set
            {
                _ItemsDataLists = value;
                this.OnPropertyChanged("ItemsDataLists");
            }
        }

        /// <summary>
        /// Member to show, assigned by the caller before loading; when set, it overrides
        /// MemberManager.MemberData.
        /// </summary>
        public mem_data memDataModel { get; set; }
        #endregion

        #region 构造函数
        public MemberTimeInfoWindow()
        {
            _ItemsDataLists = new List<mem_items_time_data>();
            InitializeComponent();
        }
        #endregion

        #region 事件
        private void winMemberInfo_Loaded(object sender, RoutedEventArgs e)
        {
            // Both lookups use v_no. A set memDataModel replaces the global member's result, and
            // with neither set, the empty list from the constructor remains.
            if (MemberManager.MemberData != null)
            {
                // Records with i_total_time of 0 are left out; for example, three records with
                // totals 10, 0 and 5 give two rows.
                ItemsDataLists = MemberProfileManager.Instance.GetMemModelListItemsTimeData(MemberManager.MemberData.v_no).Where(e1 => e1.i_total_time != 0).ToList();
            }
            if (this.memDataModel != null)
            {
                ItemsDataLists = MemberProfileManager.Instance.GetMemModelListItemsTimeData(this.memDataModel.v_no).Where(e1 => e1.i_total_time != 0).ToList();
            }
        }
        #endregion
    }
}

/*
 * Lets a user pick members as message recipients. A type tree, a card-status list and a keyword
 * box each start a member query, and ticked rows collect in m_SelectItemInfo. SerachMemberData
 * reads the filters on the UI thread, runs the query on a background delegate and posts the rows
 * back through the Dispatcher, where a version counter drops the results of any search that a
 * newer one has replaced. The selection collection outlives each search, so a row in a new result
 * starts ticked when its pk is already chosen. A header checkbox ticks or clears every listed
 * member that has a mobile number, and a per-row checkbox adds or removes the grid's selected
 * member.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.TextBoxs;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder
{
    /// <summary>
    /// MemberSelectContactsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSelectContactsWindow
    {
        #region Delegate
        private delegate int GetTotalPage(string str, List<GarviTro.mem_data> memberList);
        private delegate void ProcessDelegate(object[] state, int index);
        #endregion

        #region Event
        /// <summary>
        /// Backing field for IsBusyVisibility, which shows the loading overlay while a search runs.
        /// </summary>
        private System.Windows.Visibility isBusyVisibility;
        #endregion
        #region Constructor
        public MemberSelectContactsWindow()
        {
            // An empty type number means no type filter. The collections are created before
            // InitializeComponent, so anything the markup binds to them sees an existing
            // collection.
            m_Str_lx_no = "";
            m_SelectItemInfo = new ObservableCollection<MemberSelectModel>();
            memList = new ObservableCollection<MemberSelectModel>();
            InitializeComponent();
            CloseStoryBoard = true;
        }
        #endregion

        #region Property
        /// <summary>
        /// BusyVisibility
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                // The change notification lets the overlay appear or hide as searches start and
                // finish.
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// Status Property
        /// </summary>
        private string m_Str_lx_no;
        /// <summary>
        /// Each search increments this counter and keeps its own copy. Dispatcher callbacks compare
        /// the two to tell whether they belong to the latest search.
        /// </summary>
        private int m_SearchVersion;

        /// <summary>
        /// Chosen recipients are kept across searches. The checkbox handlers add only members that
        /// have a mobile number.
        /// </summary>
        public ObservableCollection<MemberSelectModel> m_SelectItemInfo; 

        /// <summary>
        /// Membersource Property
        /// </summary>
        private ObservableCollection<MemberSelectModel> memList;
        /// <summary>
        /// Rows of the current search only. They are cleared and rebuilt on every search.
        /// </summary>
        public ObservableCollection<MemberSelectModel> MemberList
        {
            get { return memList; }

            set
            {
                memList = value; this.OnPropertyChanged("MemberList");
            }
        }



        #endregion

        #region Event
        private void dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// UserControl_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // InitCardStatus runs first and leaves the status list on "全部" at index 0.
            InitCardStatus();
            InitMemberType();
            
        }

        /// <summary>
        /// InitMemberType 初始化会员类型目录树
        /// </summary>
        private void InitMemberType()
        {
            try
            {
                //信息检索
                var list = MemberProfileManager.Instance.GetAllLxModelList();
                // A null list leaves the tree as it was and does not clear it.
                if (list == null)
                {
                    return;
                }
                memTypeTreeView.Items.Clear();
                foreach (var item in list)
                {
                    TreeViewItem typeItem = new TreeViewItem();
                    typeItem.Header = item.v_name;
                    // The whole type record is kept in Tag so the tree selection handler can read
                    // its v_no.
                    typeItem.Tag = item;
                    memTypeTreeView.Items.Add(typeItem);

                }
                memTypeTreeView.IsExpanded = true;
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // one.
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "获取会员类型失败，" + errorMsg, ex);

            }
        }


        /// <summary>
        /// Query Member Data    查询会员数据
        /// </summary>
        private void SerachMemberData()
        {
            int status = 0;
            if (cbxCardStatus.SelectedValue != null)
            {
                // The status code is the list index minus one. "全部" at index 0 gives -1, "正常"
                // gives 0 and "挂失" gives 4. With nothing selected the code stays 0.
                status = cbxCardStatus.SelectedIndex - 1;
            }
            string keyWord = tbMemberKeyWord.Text.Trim();
            // The filters are copied into locals here, so the background query uses the values
            // from the moment of the call even if the controls change meanwhile.
            string type_no = m_Str_lx_no;
            int version = ++m_SearchVersion;
            Action action = delegate
            {
                List<GarviTro.mem_data> memModelList = null;
                // Four query forms: with or without a keyword, and for all types (type number ""
                // or "0") or for one type.
                if (String.IsNullOrEmpty(keyWord)) //输入为空
                {
                    if (type_no == "0" || String.IsNullOrEmpty(type_no))
                    {
                        //档案类型为“全部”
                        memModelList = MemberProfileManager.Instance.getZLListByStatus(status);
                    }
                    else
                    {
                        memModelList = MemberProfileManager.Instance.getZLModelListByLxNo(type_no, status);
                    }
                }
                else
                {
                    if (type_no == "0" || String.IsNullOrEmpty(type_no))
                    {
                        //档案类型为“全部”
                        memModelList = MemberProfileManager.Instance.getZLModelListByKey(keyWord, status);
                    }
                    else
                    {
                        memModelList = MemberProfileManager.Instance.getZLModelListByKeyAndTypeNo(keyWord, status, type_no);
                    }
                }

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Example: search 1 starts, then search 2 sets the counter to 2. When search
                    // 1's rows arrive, 1 != 2, so they are dropped and cannot land in the grid
                    // cleared for search 2.
                    if (version != m_SearchVersion) return;
                    MemberSelectModel selectModel = null;
                    foreach (var item in memModelList)
                    {
                        // Members whose i_repeat is 1 are never listed.
                        if (item.i_repeat == 1) continue;
                        selectModel = new MemberSelectModel();
                        // Matching on pk lets a member chosen in an earlier search show as ticked,
                        // even though its row object here is new.
                        var selectedIDList = m_SelectItemInfo.Select(i => i.MemModel.pk).ToList();
                        if (selectedIDList.Contains(item.pk))
                        {
                            selectModel.IsChecked = true;
                        }
                        else
                        {
                            selectModel.IsChecked = false;
                        }
                        selectModel.MemModel = item;
                        this.MemberList.Add(selectModel);
                    }
                    // The loading overlay is hidden here after rows are added; if the query
                    // throws, the completion callback hides it instead.
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                }));
            };
            IsBusyVisibility = System.Windows.Visibility.Visible;
            // The grid is emptied before the query starts, so rows from an earlier search never
            // mix with the new result. Results of an earlier search that finish late are dropped.
            MemberList.Clear();
            // The query runs on a thread-pool thread through the delegate's BeginInvoke. This
            // callback runs there too when the query completes.
            action.BeginInvoke(ar =>
            {
                try
                {
                    // EndInvoke rethrows any exception the query raised, which moves the failure
                    // into this catch.
                    action.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "查询会员失败，" + errorMsg, ex);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Only the latest search may hide the overlay or report an error. A failed
                        // stale search is logged and nothing more.
                        if (version != m_SearchVersion) return;
                        IsBusyVisibility = System.Windows.Visibility.Collapsed;
                        MessageBox.Show("查询会员失败，" + errorMsg);
                    }));
                }
            }, null);

        }
        /// <summary>
        /// tvMemberTypeTree_SelectedItemChanged    树状目录变更选中查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvMemberTypeTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {


            string keyWords = tbMemberKeyWord.Text.Trim();
            // The type number falls back to "" (all types) when nothing is selected or the
            // selected item has no Tag.
            if (advTreeMemberType.SelectedItem == null)
            {
                m_Str_lx_no = "";
            }
            else
            {
                TreeViewItem item = advTreeMemberType.SelectedItem as TreeViewItem;
                if (item != null)
                {
                    if (item.Tag == null)
                    {
                        m_Str_lx_no = "";
                    }
                    else
                    {
                        GarviTro.mem_type type = item.Tag as GarviTro.mem_type;
                        // The chosen type's v_no becomes the filter for the search that follows.
                        m_Str_lx_no = type.v_no;
                    }
                }
            }
            SerachMemberData();
        }

        private void tbMemberKeyWord_OnSearch(object sender, SearchEventArgs e)
        {
            SerachMemberData();
        }

        private void cbxCardStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SerachMemberData();
        }
        #endregion
        #region Method

        private void InitCardStatus()
        {
            cbxCardStatus.Items.Add("全部");
            cbxCardStatus.Items.Add("正常");
            cbxCardStatus.Items.Add("过期");
            cbxCardStatus.Items.Add("充值");
            cbxCardStatus.Items.Add("消费");
            cbxCardStatus.Items.Add("挂失");
            this.cbxCardStatus.SelectedIndex = 0;
        }
        #endregion

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog. This button reports
            // true.
            DialogResult = true;
        }

        private void ZenrarenCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox cBox = sender as ZenrarenCheckBox;
            if (cBox == null) return;
            // With no grid selection, the per-row handler, which reads SelectedItem, returns at
            // once.
            DataGridMemInfo.SelectedIndex = -1;
            if (cBox.IsChecked == true)
            {
                // Selecting all replaces the whole selection. Members chosen in earlier searches
                // but not listed now are dropped, and listed members without a mobile number keep
                // their tick state.
                this.m_SelectItemInfo.Clear();
                foreach (var item in MemberList)
                {
                    if (!String.IsNullOrEmpty(item.MemModel.v_mobile))
                    {
                        item.IsChecked = true;
                        if (!this.m_SelectItemInfo.Contains(item))
                        {
                            this.m_SelectItemInfo.Add(item);
                        }
                    }
                }
            }
            else
            {

                // Clearing untick every listed row and also drops members chosen in other
                // searches.
                foreach (var item in MemberList)
                {
                    item.IsChecked = false;
                }
                this.m_SelectItemInfo.Clear();
            }
        }

        private void ZenrarenCheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox cBox = sender as ZenrarenCheckBox;
            if (cBox == null) return;
            // The member comes from the grid's selected row, not from the checkbox, so it relies
            // on the clicked row being the selected one. Members with no mobile number are
            // ignored.
            MemberSelectModel memberModel = DataGridMemInfo.SelectedItem as MemberSelectModel;
            if (memberModel == null) return;
            if (String.IsNullOrEmpty(memberModel.MemModel.v_mobile)) return;
            if (cBox.IsChecked == true)
            {
                if (!this.m_SelectItemInfo.Contains(memberModel))
                {
                    this.m_SelectItemInfo.Add(memberModel);
                    string des = String.Format("用户{0}(编号:{1})添加会员(编号:{2},姓名:{3})到本次消息接收人列表", PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no, memberModel.MemModel.v_no, memberModel.MemModel.v_name);
                    // An add is written to the system log with the current user and member
                    // numbers. Removals are not logged.
                    SystemLogger.InsertLoggerToSystem("用户业务", des, 0);
                }
            }
            else
            {
                // The lookup matches on v_no and pk, so an entry added from another row object is
                // still found. When nothing matches, Remove gets null and the collection is
                // unchanged.
                var deleteModel = this.m_SelectItemInfo.FirstOrDefault(i => i.MemModel.v_no == memberModel.MemModel.v_no && i.MemModel.pk == memberModel.MemModel.pk);
                this.m_SelectItemInfo.Remove(deleteModel);
            }

        }

       
    }

    /// <summary>
    /// ObservableCollection Property Bindding to use
    /// </summary>
    public class MemberSelectModel : ViewModel.ViewModelBase
    {
        private bool m_IsChecked;
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        private GarviTro.mem_data m_MemModel;
        public GarviTro.mem_data MemModel
        {
            get { return m_MemModel; }
            set { m_MemModel = value; this.OnPropertyChanged("MemModel"); }
        }

        public bool WasSelected
        {
            get
            {
                // True only when the member has a mobile number, the same test the checkbox
                // handlers use before selecting.
                if (String.IsNullOrEmpty(this.MemModel.v_mobile))
                    return false;
                return true;

            }
        }



        private string m_CheckoutDateTimeName;

        public string CheckoutDateTimeName
        {
            get { return m_CheckoutDateTimeName; }
            set { m_CheckoutDateTimeName = value; this.OnPropertyChanged("CheckoutDateTimeName"); }
        }
        
    }
}

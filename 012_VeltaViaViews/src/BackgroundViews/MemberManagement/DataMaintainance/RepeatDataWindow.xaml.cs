/*
 * Shows member records flagged as duplicates and lets the operator filter, edit and delete them.
 * On load the card-status list and the member-type tree are filled. A change of type, status or
 * keyword, a refresh, or the close of a child dialog each call QueryData. QueryData reads the
 * filter controls on the UI thread, then runs the lookup on a pool thread along with a pass that
 * rewrites stale totals and type names, and marshals the resulting list back to the grid. The
 * shared queryVersion counter lets only the latest query publish its rows or hide the busy
 * overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarviTro.BLL.MemberManagement;
using FenteTia.Controls.DataGrids;
using GarviTro;
using QuaviNex.Log;
using FenteTia.Controls.Buttons;
using GarviTro.Common;
using FenteTia.Template;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// RepeatDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RepeatDataWindow : WindowBase
    {
        System.Windows.Visibility isBusyVisibility;

        /// <summary>
        /// 加载显示界面
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            // Raises change notification so the bound busy overlay shows or hides; QueryData sets
            // it only on the UI thread, either directly or through the Dispatcher.
            set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public RepeatDataWindow()
        {
            InitializeComponent();
            this.WindowState = System.Windows.WindowState.Maximized;
            // The window is its own DataContext so that XAML bindings to IsBusyVisibility resolve
            // against this instance.
            this.DataContext = this;
        }


        #region 序号
        /// <summary>
        /// 设置序号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1 and the fifth shows 5.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region 页面加载
        /// <summary>
        /// 页面加载触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // initData fills the status list before the type tree is built, so the status combo
            // already has a selection when queries start reading it.
            initData();
            LoadData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                var lxList = MemberProfileManager.Instance.GetAllLxModelList();
                // When the type list is null, the tree keeps its current entries instead of being
                // cleared.
                if (lxList == null)
                    return;
                // Cleared first so that repeated calls from refresh or the type manager do not
                // duplicate entries.
                this.memTypeTreeView.Items.Clear();
                foreach (mem_type l in lxList)
                {
                    TreeViewItem item = new TreeViewItem();
                    item.Header = l.v_name;
                    // The mem_type in Tag is what the selection handler reads to get the type
                    // number.
                    item.Tag = l;
                    this.memTypeTreeView.Items.Add(item);
                }

                this.memTypeTreeView.IsExpanded = true;

            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present; failures are only
                // logged, and nothing is shown to the user.
                var error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "数据加载失败:" + error, ex);
            }
        }

        private void btnTypeManager_Click(object sender, RoutedEventArgs e)
        {
            MemberTypeManagerWindow pop = new MemberTypeManagerWindow();
            pop.Owner = this;
            pop.ShowDialog();
            // Types may have been added or renamed in the dialog, so the tree is rebuilt and the
            // grid requeried.
            LoadData();
            QueryData();
        }
        #endregion

        #region 关键字查询

        private void QueryData()
        {
            int i_status = 0;
            if (this.cbxCardStatus.SelectedValue != null)
                i_status = this.cbxCardStatus.SelectedIndex - 1;
            var keyWord = this.tbMemberKeyWord.Text.Trim();
            // An empty type number or "A" means no type filter in the branches below.
            string typeNo = this.hyTypeNo;
            //加载显示界面
            IsBusyVisibility = System.Windows.Visibility.Visible;
            // The queries and the total corrections run on a thread-pool thread through the
            // delegate's BeginInvoke, so the window stays responsive while the overlay shows. Only
            // locals captured above are touched here; the controls are read
            // beforehand because WPF controls must be accessed on the UI thread.
            int version = ++this.queryVersion;
            Action asyncAction = () =>
            {
                try
                {
                List<mem_data> memberData = null;
                // Four lookups are chosen from two tests: whether a keyword was entered and
                // whether a specific type is selected.
                if (string.IsNullOrEmpty(keyWord))
                {
                    if (typeNo == "A" || string.IsNullOrEmpty(typeNo))
                    {
                        memberData = MemberProfileManager.Instance.getZLListByStatus(i_status);
                    }
                    else
                    {
                        //按照类型查询
                        memberData = MemberProfileManager.Instance.getZLModelListByLxNo(
                            typeNo, i_status);
                    }


                }
                //根据姓名 会员卡号 电话 来模糊查询
                else
                {
                    if (typeNo == "A" || string.IsNullOrEmpty(typeNo))
                    {
                        memberData = MemberProfileManager.Instance.getZLModelListByKey(
                                                        keyWord, i_status);
                    }
                    else
                    {
                        memberData = MemberProfileManager.Instance.getZLModelListByKeyAndTypeNo(keyWord, i_status, typeNo);
                    }

                }

                //为了处理数据结转时数据不对的，查询的时候 处理下
                //查询--重复数据 数据
                if (memberData != null && memberData.Count > 0)
                {
                    // Keeps only rows with i_web_shop 0 and i_repeat 1; a null or empty result
                    // passes through unchanged.
                    memberData = memberData.Where(m => (m.i_web_shop == 0 && m.i_repeat == 1)).ToList();
                }



                // Time items, coupons and types are each fetched once and matched per member in
                // memory, not queried per member.
                var itemList = MemberProfileManager.Instance.GetModelListItemsTimeData();
                var memCoupnList = MemberProfileManager.Instance.GetMemDiscountCouponList();

                var lxList = MemberProfileManager.Instance.GetAllLxModelList();

                // A null result from the lookup makes the loop run zero times.
                foreach (var item in memberData ?? new List<mem_data>())
                {
                    //处理数据的
                    var itemsList = itemList.Where(i => i.v_hy_no == item.v_no).ToList();
                    if (itemsList != null && itemsList.Count > 0)
                    {
                        // The member's stored time total is compared with the sum over its items
                        // matched by member number. For example, items of 3 and 5 give 8, and a
                        // stored 6 is rewritten to 8.
                        var total_Time = itemsList.Sum(t => t.i_total_time.Value);
                        if (item.i_total_time != total_Time)
                        {
                            item.i_total_time = total_Time;
                            // Written back only when the value differs, so unchanged members cost
                            // no update.
                            MemberProfileManager.Instance.UpdateMemTimes(item);
                        }
                    }


                    //处理消费金额
                    var couponList = memCoupnList.Where(c => c.v_mem_card_no == item.v_card_no).ToList();
                    if (couponList != null && couponList.Count > 0)
                    {
                        // Coupon amounts are matched by card number, summed, and converted to int
                        // before comparison. For example, coupons of 20 and 30 compare as 50
                        // against i_total_coupon_amount.
                        var total_Coupon = DataExtensions.ConvertObjectToInt(couponList.Sum(t => t.f_amount.Value));
                        if (item.i_total_coupon_amount != total_Coupon)
                        {
                            item.i_total_coupon_amount = total_Coupon;
                            MemberProfileManager.Instance.UpdateMemCouponTimes(item);
                        }

                    }

                    //处理会员类型
                    var lx = lxList.FirstOrDefault(e => e.v_no == item.v_hy_lx_no);
                    if (lx != null)
                    {
                        if (item.v_hy_lx_name != lx.v_name)
                        {
                            item.v_hy_lx_name = lx.v_name;
                            MemberProfileManager.Instance.UpdateMemInfo(item);
                        }
                    }

                }

                // Grid and overlay changes must happen on the UI thread, so the result is posted
                // back through the Dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Discards stale results. If query 3 is still running when query 4 starts,
                    // query 3's rows are dropped here, and the overlay stays up until query 4
                    // finishes. The database corrections made by the stale query still stand.
                    if (version != this.queryVersion)
                        return;
                    this.memberData = memberData;
                    this.DataGridMemInfo.AutoGenerateColumns = false;
                    // AutoGenerateColumns is turned off so only the grid's declared columns
                    // appear.
                    this.DataGridMemInfo.ItemsSource = this.memberData;
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                }));
                }
                catch (Exception ex)
                {
                    // Any failure in the lookup or the corrections lands here; the grid keeps its
                    // previous rows.
                    LogHelper.WriteErrorLog(this.GetType(), "数据加载失败:" + ex.Message, ex);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The overlay is hidden only if no newer query has started, since a newer
                        // query still owns it.
                        if (version == this.queryVersion)
                            IsBusyVisibility = System.Windows.Visibility.Collapsed;
                    }));
                }
            };

            // Fire-and-forget with no callback; the lambda catches its own exceptions and reports
            // back through the Dispatcher.
            asyncAction.BeginInvoke(null, null);


        }
        #endregion

        #region 请求数据
        /// <summary>
        /// 请求数据
        /// </summary>
        private List<mem_data> memberData = null;
        /// <summary>
        /// 查询序号
        /// </summary>
        private int queryVersion = 0;
        /// <summary>
        /// 类型编码
        /// </summary>
        private string hyTypeNo = "";
        /// <summary>
        /// 会员类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void advTreeMemberType_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var keyWord = this.tbMemberKeyWord.Text.Trim();
            // No selection clears the type filter, so the query covers all types.
            if (advTreeMemberType.SelectedItem == null)
            {
                this.hyTypeNo = "";
            }
            else
            {
                // A selected item that is not a TreeViewItem leaves the previous type number in
                // place.
                TreeViewItem item = advTreeMemberType.SelectedItem as TreeViewItem;
                if (item != null)
                {
                    // An item without a mem_type tag acts as "all types".
                    if (item.Tag == null)
                    {
                        hyTypeNo = "";
                    }
                    else
                    {
                        var model = item.Tag as mem_type;
                        hyTypeNo = model.v_no;
                    }
                }
            }
            // Requeries with the current status and keyword in addition to the new type.
            QueryData();

        }
        #endregion

        #region 删除数据
        /// <summary>
        /// 只删除客户信息，不删除会员的储值卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing selected: the user is prompted and no deletion runs.
            if (this.DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.ShowMessage("请选择要删除记录", "提示");
                return;
            }

            mem_data model = this.DataGridMemInfo.SelectedItem as mem_data;
            if (model == null)
                return;

            // Members with the cancelled-card status are refused before any confirmation is shown.
            if (model.i_status == (int)GarviTro.BLL.MemberManagement.MemberProfileManager.MemberStatus.MemberStatusInvalid)
            {
                MessageBoxHelper.ShowMessage("卡已销卡，无法删除信息！", "提示");
                return;
            }

            if (MessageBoxHelper.ShowConfirm("确认删除选中的会员信息？", "提示") == true)
            {
                mem_data modelData = model;
                // Both prompts must be accepted; declining the second abandons the whole deletion,
                // not just the card part.
                if (MessageBoxHelper.ShowConfirm("是否同时删除选中会员的会员卡信息？", "提示") == true)
                {
                    // Identifies the member by both number and card number.
                    bool bo = DeleteMemInfo(model.v_no, model.v_card_no, true);
                    if (bo == true)
                    {
                        MessageBoxHelper.ShowMessage("删除会员信息成功", "提示");
                        // The audit entry records the operator's name and number along with the
                        // deleted member's number and name.
                        string logInfo = string.Format("[{0}]-[{1}]在重复数据清洗界面-删除[{2}]-[{3}]会员信息",
                                                   PublicVariables.CurrentUser.v_name,
                                                   PublicVariables.CurrentUser.v_no,
                                                   model.v_no,
                                                   model.v_name);
                        SystemLogger.InsertLoggerToSystem("会员管理-会员档案", logInfo, 0);
                        // The grid is requeried only on success; a false result shows no message.
                        QueryData();
                    }
                }
            }
        }
        /// <summary>
        /// 删除会员信息
        /// </summary>
        /// <param name="memNo"></param>
        /// <param name="cardNo"></param>
        /// <param name="isClear">是否将会员下的储值卡 清除 </param>
        /// <returns></returns>
        private bool DeleteMemInfo(string memNo, string cardNo, bool isClear)
        {
            bool bo = true;

            // The result is whatever zlDeleteByNo reports.
            bo = MemberProfileManager.Instance.zlDeleteByNo(memNo, cardNo);
            return bo;
        }
        #endregion

        #region 刷新操作
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the type tree before requerying, so type changes made elsewhere appear.
            LoadData();
            QueryData();
        }


        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 查询状态方法第二版
        /// <summary>
        /// 类型下拉窗选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxCardStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any status change requeries with the current type and keyword.
            QueryData();
        }


        /// <summary>
        /// 查询显示初始化
        /// </summary>
        private void initData()
        {
            // Item order matters, because QueryData derives the status code from the selected
            // index minus one.
            cbxCardStatus.Items.Add("全部");
            cbxCardStatus.Items.Add("正常");
            cbxCardStatus.Items.Add("挂失");
            cbxCardStatus.Items.Add("报损");
            cbxCardStatus.Items.Add("退回");
            cbxCardStatus.Items.Add("已销卡");
            // Selects "全部", which QueryData maps to status -1.
            this.cbxCardStatus.SelectedIndex = 0;
        }
        #endregion


        #region 关键字查询第二版
        /// <summary>
        /// 输入搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMemberKeyWord_OnSearch(object sender, SearchEventArgs e)
        {
            // Runs the query with the current keyword together with the selected type and status.
            QueryData();
        }
        #endregion


        #region 双击查看或修改
        private void DataGridMemInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.DataGridMemInfo.SelectedItem == null)
            {
                return;
            }

            mem_data model = this.DataGridMemInfo.SelectedItem as mem_data;
            if (model == null)
                return;
            string memNo = model.v_no;
            // Opens the member in edit mode, keyed by member number and card number.
            RepeatMemberAddWindow pop = new RepeatMemberAddWindow(memNo, EMemberOperate.EditorMember, model.v_card_no);
            pop.Owner = this;
            pop.ShowDialog();

            // Requeried after the modal dialog closes so edits and any recomputed totals show.
            QueryData();
        }
        #endregion



        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The handler never reads its sender or event args, so passing null reuses it for the
            // edit button.
            DataGridMemInfo_MouseDoubleClick(null, null);
        }

    }
}

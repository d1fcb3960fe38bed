/*
 * Shows the front-desk list of members for lookup, editing, and opening their time-item and coupon
 * details. When the window loads, it fills the member-type combo box with a "-1" entry for all
 * types, then builds the member list on a background task. That task keeps only qualifying
 * members, recalculates each member's total time and coupon amount, and saves any totals that
 * differ. The result is handed back to the UI thread. _allMemberDataList holds the full loaded
 * set, and MemberDataList is the filtered copy the grid shows and each search replaces.
 * IsBusyVisibility shows the loading indicator while work is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.DocumentsQuery
{
    /// <summary>
    /// MemberInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberInfoWindow : WindowBase
    {
        #region 可绑定属性

        /// <summary>
        /// Starts as Visible so the indicator shows before the first background load finishes and
        /// hides it.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;
        /// <summary>
        /// 加载控件显示类型
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        /// <summary>
        /// GetTypeList reuses this list instance, clearing and refilling it in place rather than
        /// assigning a new list.
        /// </summary>
        private List<GarviTro.mem_type> _memberTypeList = new List<GarviTro.mem_type>();
        /// <summary>
        /// 会员类型集合
        /// </summary>
        public List<GarviTro.mem_type> MemberTypeList
        {
            get
            {
                return _memberTypeList;
            }
            set {
                _memberTypeList = value;
                OnPropertyChanged("MemberTypeList");
            }
        }

        /// <summary>
        /// Rows shown in the grid. Both the load completion and every search assign a new list
        /// here, which raises the change notification.
        /// </summary>
        private List<Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel> _memberDataList = new List<Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel>();
        public List<Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel> MemberDataList
        {
            get
            {
                return _memberDataList;
            }
            set {
                _memberDataList = value;
                OnPropertyChanged("MemberDataList");
            }
        }
        #endregion

        /// <summary>
        /// 所有会员列表
        /// </summary>
        private List<Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel> _allMemberDataList = new List<Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel>();

        /// <summary>
        /// 加载完成后是否重新查询
        /// </summary>
        private bool _searchAfterLoad = false;

        /// <summary>
        /// Data is loaded from the Loaded handler, not the constructor.
        /// </summary>
        public MemberInfoWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The type list is filled synchronously first. GetDataList then returns at once and
        /// finishes later on the dispatcher.
        /// </summary>
        private void winMemberInfo_Loaded(object sender, RoutedEventArgs e)
        {
            GetTypeList();
            GetDataList();
        }

        /// <summary>
        /// 获取类型列表
        /// </summary>
        private void GetTypeList()
        {
            // If the type fetch throws, the error is only logged, and the combo box keeps whatever
            // entries were added before the failure.
            try
            {
                //清空集合
                if (MemberTypeList != null)
                {
                    MemberTypeList.Clear();
                }
                // Sentinel entry meaning no type filter. SearchTextMemberKey_OnSearch compares the
                // selected value against "-1" to choose its unfiltered branch.
                GarviTro.mem_type qbTypeModel = new GarviTro.mem_type();
                qbTypeModel.v_no = "-1";
                qbTypeModel.v_name = "全部";
                MemberTypeList.Add(qbTypeModel);
                //再另外获取具体的资料加载进去
                List<GarviTro.mem_type> mttList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetAllLxModelList();
                // A null or empty result leaves only the all-types entry, which index 0 still
                // selects.
                if (mttList != null && mttList.Count > 0)
                {
                    MemberTypeList.AddRange(mttList);
                }
                //选中第一行数据
                ComboBoxMemberType.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, because it usually carries
                // the underlying cause.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "-GetTypeList方法异常,异常信息：" + error, ex);
            }
        }

        /// <summary>
        /// 获取所有会员数据
        /// </summary>
        private void GetDataList()
        {
            //清空列表
            if (MemberDataList != null)
            {
                // Both lists are cleared before reloading, so the grid's source and the search
                // source start empty while the load runs.
                MemberDataList.Clear();
                _allMemberDataList.Clear();
            }
            //加载提示
            IsBusyVisibility = Visibility.Visible;
            //顺序执行获取
            Task.Factory.StartNew(()=> {
                // All data fetching and recalculation run off the UI thread. Any exception is
                // logged, and the indicator is then hidden through the dispatcher.
                try
                {
                    //获取所有会员信息
                    List<Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel> loadedList = new List<Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel>();
                    List<GarviTro.mem_data> memDataList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getAllZLList();
                    // Consumption records are matched to members below by v_hy_no equal to the
                    // member's v_no. A member with no match shows the no-consumption text.
                    List<GarviTro.mem_consumption> memConModelList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetGroupMemberConsumptionModelList();
                    GarviTro.mem_consumption memConModel = null;
                    Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel model = null;
                    //获取所有会员计时数据
                    List<GarviTro.mem_items_time_data> memTimeDataList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetModelListItemsTimeData();
                    //获取所有会员优惠券数据
                    List<GarviTro.mem_discount_coupon> memCpList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemDiscountCouponList();
                    // Runs once per member row and builds a MemberSelectModel for each member that
                    // passes both filters below.
                    foreach (GarviTro.mem_data md in memDataList)
                    {
                        // Only status 0 or 4 is kept. For example, a row with status 4 passes this
                        // check, while status 1 is skipped.
                        if (md.i_status != 0 && md.i_status != 4)
                        {
                            continue;
                        }
                        // Also skips rows flagged as deleted or as web shop, and any row whose
                        // i_repeat is not zero.
                        if (md.i_delete == 1 || md.i_web_shop == 1 || md.i_repeat != 0)
                        {
                            continue;
                        }
                        model = new Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel();
                        model.MemModel = md;
                        //消费记录数据
                        if (memConModelList != null && memConModelList.Count() > 0)
                        {
                            // Takes the first consumption record whose v_hy_no equals this
                            // member's v_no, or null when there is none.
                            memConModel = memConModelList.FirstOrDefault(e => e.v_hy_no == md.v_no);
                        }
                        //消费记录的单独设置
                        if (memConModel != null)
                        {
                            // Formats the matched record's creation time as text for the grid
                            // column.
                            model.CheckoutDateTimeName = memConModel.t_create_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            model.CheckoutDateTimeName = "无消费记录";
                        }
                        //计时数据统计
                        List<GarviTro.mem_items_time_data> memTimeDList = memTimeDataList.Where(e => e.v_card_no == md.v_card_no).ToList();
                        // The total is recalculated only when the member has at least one
                        // time-item row matched by card number.
                        if (memTimeDList != null && memTimeDList.Count > 0)
                        {
                            // Adds up i_total_time across the matched rows. For example, rows of
                            // 10, 20 and 5 give 35. If the member's stored total differs, it is
                            // written back through UpdateMemTimes.
                            int totalTimes = memTimeDList.Sum(e=>e.i_total_time.Value);
                            if (md.i_total_time != totalTimes)
                            {
                                md.i_total_time = totalTimes;
                                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemTimes(md);
                                // model.MemModel is the same object as md, so this repeats the
                                // value already set above.
                                model.MemModel.i_total_time = totalTimes;
                            }
                        }
                        //优惠券数据统计
                        List<GarviTro.mem_discount_coupon> memCpDataList = memCpList.Where(e => e.v_mem_card_no == md.v_card_no).ToList();
                        if (memCpDataList != null && memCpDataList.Count > 0)
                        {
                            // Adds up the coupon amounts matched by card number, and the cast to
                            // int drops any fractional part. For example, 12.5 and 7.8 sum to
                            // 20.3, which becomes 20 before comparing and saving.
                            int totalCouponAmount = (int)memCpDataList.Sum(e => e.f_amount.Value);

                            if (md.i_total_coupon_amount != totalCouponAmount)
                            {
                                md.i_total_coupon_amount = totalCouponAmount;
                                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.UpdateMemCouponTimes(md);
                                model.MemModel.i_total_coupon_amount = totalCouponAmount;
                            }
                        }
                        // Only rows that passed both filters reach the list handed to the UI
                        // thread.
                        loadedList.Add(model);
                    }
                    //调用主线程加载属性
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(()=> {
                            // Runs on the UI thread. MemberDataList gets its own copy, so later
                            // searches can replace the displayed list without touching the full
                            // set.
                            this._allMemberDataList = loadedList;
                            if (this._allMemberDataList != null)
                            {
                                this.MemberDataList = _allMemberDataList.ToList();
                            }
                            else
                            {
                                this.MemberDataList = null;
                            }
                            IsBusyVisibility = Visibility.Collapsed;
                            // Set by btnEdit_Click so that the search reruns once with the current
                            // combo selection and text after a reload.
                            if (_searchAfterLoad)
                            {
                                _searchAfterLoad = false;
                                // Null arguments are enough, because the search handler reads only
                                // the controls and fields.
                                SearchTextMemberKey_OnSearch(null, null);
                            }
                        }));               
                }
                catch (Exception ex)
                {
                    // Clears the indicator even on failure; otherwise it would stay visible with
                    // no data.
                    string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "-GetDataList方法异常,异常信息：" + error, ex);
                    //加载提示
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(()=> {
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                }
            });            
        }

        /// <summary>
        /// 查询条件搜索时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextMemberKey_OnSearch(object sender, SearchEventArgs e)
        {
            // The selected type number, where "-1" means all types. This assumes an item is
            // selected, which GetTypeList ensures by selecting index 0.
            var k = ComboBoxMemberType.SelectedValue.ToString();
            string key = this.SearchTextMemberKey.Text.Trim();
            //显示加载提示
            this.IsBusyVisibility = Visibility.Visible;
            // This catch covers only failures before the task is queued. Filtering errors are
            // handled inside the dispatched action.
            try
            {
                //当前所有会员列表的副本
                List<Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel> memberList = _allMemberDataList.ToList();
                // The task only queues work back to the dispatcher, so filtering itself runs on
                // the UI thread at Background priority. The Visible indicator set above can render
                // first.
                Task.Factory.StartNew(() => {
                    //调用主线程更改会员列表属性
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Background, 
                        new Action(()=> {
                            // Exceptions during filtering are swallowed, which leaves the previous
                            // MemberDataList in place. The indicator is then collapsed either way.
                            try
                            {
                                //如果是全部查询的话
                                if (k == "-1")
                                {
                                    // Normalizes a numeric key by parsing and reprinting it. For
                                    // example, "007" becomes "7", while "abc" or "0" stays
                                    // unchanged because the parse yields 0.
                                    long longKey = 0;
                                    long.TryParse(key, out longKey);
                                    if (longKey != 0)
                                    {
                                       key = longKey.ToString();
                                    }
                                    //是否为模糊查询
                                    if (radioButtonVague.IsChecked.GetValueOrDefault())
                                    {
                                        // Fuzzy mode keeps a member if card number, member number,
                                        // mobile, name or inlay number contains the key.
                                        // string.Contains is ordinal and case-sensitive.
                                        MemberDataList = memberList.Where(m => 
                                           (m.MemModel.v_card_no != null && m.MemModel.v_card_no.Contains(key)) ||
                                           (m.MemModel.v_no != null && m.MemModel.v_no.Contains(key)) ||
                                           (m.MemModel.v_mobile != null && m.MemModel.v_mobile.Contains(key)) ||
                                           (m.MemModel.v_name != null && m.MemModel.v_name.Contains(key)) ||
                                           (m.MemModel.v_inlay_no != null && m.MemModel.v_inlay_no.Contains(key))).ToList();
                                    }
                                    else
                                    {
                                        // Exact mode rereads the raw trimmed text, undoing the
                                        // numeric normalization, so "007" must equal a field
                                        // exactly.
                                        key = SearchTextMemberKey.Text.Trim();
                                        MemberDataList = memberList.Where(m =>
                                            (m.MemModel.v_card_no != null && m.MemModel.v_card_no == key) ||
                                            (m.MemModel.v_no != null && m.MemModel.v_no == key) ||
                                            (m.MemModel.v_mobile != null && m.MemModel.v_mobile == key) ||
                                            (m.MemModel.v_name != null && m.MemModel.v_name == key) ||
                                            m.MemModel.v_inlay_no == key).ToList();
                                    }
                                }
                                else
                                {
                                    // Same numeric normalization as the all-types branch, applied
                                    // before the type-restricted match.
                                    long longKey = 0;
                                    long.TryParse(key, out longKey);
                                    if (longKey != 0)
                                    {
                                        key = longKey.ToString();
                                    }
                                    //是否为模糊查询
                                    if (radioButtonVague.IsChecked.GetValueOrDefault())
                                    {
                                        // Same fuzzy match as above, but only for members whose
                                        // v_hy_lx_no equals the selected type number.
                                        MemberDataList = memberList.Where(m => m.MemModel.v_hy_lx_no == k &&
                                           ((m.MemModel.v_card_no != null && m.MemModel.v_card_no.Contains(key)) ||
                                           (m.MemModel.v_no != null && m.MemModel.v_no.Contains(key)) ||
                                           (m.MemModel.v_mobile != null && m.MemModel.v_mobile.Contains(key)) ||
                                           (m.MemModel.v_name != null && m.MemModel.v_name.Contains(key)) ||
                                           (m.MemModel.v_inlay_no != null && m.MemModel.v_inlay_no.Contains(key)))).ToList();
                                    }
                                    else
                                    {
                                        key = SearchTextMemberKey.Text.Trim();
                                        // Exact match restricted to the selected type. This branch
                                        // filters _allMemberDataList directly rather than the
                                        // snapshot.
                                        MemberDataList = _allMemberDataList.Where(m => m.MemModel.v_hy_lx_no == k &&
                                           ((m.MemModel.v_card_no != null && m.MemModel.v_card_no == key) ||
                                           (m.MemModel.v_no != null && m.MemModel.v_no == key) ||
                                           (m.MemModel.v_mobile != null && m.MemModel.v_mobile == key) ||
                                           (m.MemModel.v_name != null && m.MemModel.v_name == key) ||
                                           m.MemModel.v_inlay_no == key)).ToList();
                                    }
                                }
                            }
                            catch
                            {
                            }                      
                            //关闭加载提示
                            this.IsBusyVisibility = Visibility.Collapsed;
                        }));
                });
            }
            catch
            {
                //关闭加载提示
                this.IsBusyVisibility = Visibility.Collapsed;
            }           
        }

        /// <summary>
        /// 点击计时信息连接时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewEditTimeData_Click(object sender, RoutedEventArgs e)
        {
            //获取当前选中的会员数据
            Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel model = dataGridMemberList.SelectedItem as Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel;
            //判断数据为空或者没有计时记录时不执行操作
            if (model == null || model.MemModel == null || model.MemModel.i_total_time <= 0)
            {
                // Members with no recorded time total get no detail window.
                return;
            }
            //弹出计时详细窗口
            MemberTimeInfoWindow winTimeInfo = new MemberTimeInfoWindow();
            // Passes the selected member's data object to the detail window.
            winTimeInfo.memDataModel = model.MemModel;
            // Setting the owner keeps the dialog tied to this window. ShowDialog blocks until the
            // dialog closes.
            winTimeInfo.Owner = this;
            winTimeInfo.ShowDialog();           
        }

        /// <summary>
        /// 编辑会员信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            //获取当前选中的会员数据
            Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel model = dataGridMemberList.SelectedItem as Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel;
            //如果为空不操作
            if (model == null || model.MemModel == null)
            {
                // Editing needs a selected row, so a message box prompts the user instead of
                // opening the editor.
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("请选择会员数据进行操作");
                return;
            }
            // The member number and card number identify the member for the edit window's
            // constructor.
            string memberNo = model.MemModel.v_no;
            //会员卡卡号
            string mCardNo = model.MemModel.v_card_no;
            //调起编辑会员窗体
            Views.BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow memAddWin = new Views.BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow(memberNo, Views.BackgroundViews.MemberManagement.DataMaintainance.EMemberOperate.EditorMember, mCardNo);
            memAddWin.Owner = this;
            memAddWin.isForntEdit = true;
            // Blocks until the edit window closes, so the reload below sees any saved changes.
            memAddWin.ShowDialog();
            //重新加载属性数据
            GetTypeList();
            // The flag is set after GetDataList starts, but this still works. The completion is
            // queued to this same UI thread and cannot run until this handler returns.
            GetDataList();
            //重新查询
            _searchAfterLoad = true;
        }

        /// <summary>
        /// 点击关闭按钮时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Closing requires no cleanup here.
            this.Close();
        }

        /// <summary>
        /// 点击优惠券连接时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewEditCouponData_Click(object sender, RoutedEventArgs e)
        {
            //获取当前选中的会员数据
            Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel model = dataGridMemberList.SelectedItem as Views.BackgroundViews.MemberManagement.SmsReminder.MemberSelectModel;
            //判断数据为空或者没有优惠券记录时不执行操作
            if (model == null || model.MemModel == null || model.MemModel.i_total_coupon_amount <= 0)
            {
                // Members with a coupon amount of zero or less get no detail window.
                return;
            }
            //弹出优惠券详细窗口
            MemberCouponInfoWindow winCouponInfo = new MemberCouponInfoWindow();
            // Gives the coupon window the selected member's data. It opens modally, owned by this
            // window.
            winCouponInfo.memDataModel = model.MemModel;
            winCouponInfo.Owner = this;
            winCouponInfo.ShowDialog();
        }
    }
}

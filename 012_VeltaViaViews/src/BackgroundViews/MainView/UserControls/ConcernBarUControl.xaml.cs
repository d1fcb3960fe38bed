/*
 * Builds a side panel of reminder and ranking shortcuts and opens the matching dialog when one is
 * picked. When the control loads, LoadMsgForRemind counts today's birthdays, members due for
 * expiry and today's sign-ins from the business layer, and fills funTipsList with nine entries
 * keyed by Modelid. Group then binds those entries to SystemFunTips as a view grouped by
 * GroupName. Selecting an entry runs DoSelectItem through SelectItemCommand, which shows a modal
 * window and then recounts the reminder badge for that entry. The member list loaded into
 * mem_datas is kept and reused for the recounts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit;
using VeltaVia.Views.BackgroundViews.ReportsCenter.DataRankingList;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MainView.UserControls
{
    /// <summary>
    /// ConcernBarUControl.xaml 的交互逻辑
    /// </summary>
    public partial class ConcernBarUControl : UserControl
    {
        /// <summary>
        /// 右侧栏功能项
        /// </summary>
        private List<AttentionModel> funTipsList;

        /// <summary>
        /// Member list cached by LoadMsgForRemind or by the SelectItemCommand getter, reused by the
        /// birthday and expiry recounts in DoSelectItem.
        /// </summary>
        public List<GarviTro.mem_data> mem_datas;

        /// <summary>
        /// Days before a validity date at which a member starts being counted; it stays 0 unless
        /// the member setting parses as an integer.
        /// </summary>
        int expiredReminderDays = 0;

        /// <summary>
        /// Setting DataContext to the control itself makes bindings resolve against its own public
        /// members, such as SelectItemCommand.
        /// </summary>
        public ConcernBarUControl()
        {
            funTipsList = new List<AttentionModel>();

            mem_datas = null;

            InitializeComponent();

            //消息源绑定
            this.DataContext = this;
        }

        #region 读取右菜单栏数据

        /// <summary>
        /// 获取快捷菜单栏目消息
        /// </summary>
        private void LoadMsgForRemind()
        {
            string todate = DateTime.Now.ToString("yyyy-MM-dd");
            //获取当前系统所有会员信息
            mem_datas = MemberProfileManager.Instance.getAllZLList();

            // Stays 0 when no member list could be loaded, so the birthday badge then shows zero.
            int day_memInfo_count = 0;
            if (mem_datas != null)
            {
                // Only the month and day of the stored date are compared with today's, so a
                // birthday matches every year.
                var DayServiceReminds = mem_datas.Where(e => (!string.IsNullOrEmpty(e.v_yl_birthday)) && Convert.ToDateTime(e.v_yl_birthday).ToString("MM-dd") == DateTime.Now.ToString("MM-dd")).ToList();
                if (DayServiceReminds != null)
                {
                    day_memInfo_count = DayServiceReminds.Count;
                }
            }

            // Entries 11 to 15 form the reminder group and 21 to 24 the statistics group;
            // DoSelectItem switches on these Modelid values, so they must stay in step.
            funTipsList.Add(new AttentionModel() { Modelid = 11, ChildCount = 0, FunTips = "生日提醒", FunIco = null, NoReadMsgCount = day_memInfo_count, GroupName = "信息提醒" });

            // The setting is read as text; a value that does not parse leaves expiredReminderDays
            // at 0 because TryParse writes 0 on failure.
            string expire_date = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_expired_reminder_days);
            if (!string.IsNullOrEmpty(expire_date))
            {
                int.TryParse(expire_date, out expiredReminderDays);
            }
            List<mem_data> memdata_list = new List<mem_data>();
            // Only members with i_qyyxq equal to 1 are candidates for the expiry reminder; with no
            // member list an empty list keeps the loop below harmless.
            var mem_datas2 = mem_datas != null ? mem_datas.Where(e => e.i_qyyxq == 1).ToList() : new List<mem_data>();
            if (mem_datas2 != null && mem_datas2.Count > 0)
            {
                // Drops rows with i_delete 1, a nonzero i_web_shop or a nonzero i_repeat, the same
                // filter DoSelectItem applies when it recounts.
                mem_datas2 = mem_datas2.Where(e => e.i_delete != 1 && e.i_web_shop == 0 && e.i_repeat == 0).ToList();
            }

            foreach (var memberProfileModel in mem_datas2)
            {
                // An exception while checking one member is swallowed, so that member is simply
                // left out of the count.
                try
                {
                    // A member counts once the validity date minus the reminder days is today or
                    // earlier. Example with 7 days: a date five days ahead gives two days ago, so
                    // it counts; with 3 days the result is two days ahead, so it does not. Members
                    // already past their date always count.
                    if (memberProfileModel.t_youxiao_time.HasValue &&
                       memberProfileModel.t_youxiao_time.Value.AddDays(-expiredReminderDays) <= DateTime.Today)
                    {
                        memdata_list.Add(memberProfileModel);
                    }
                }
                catch { }
            }

            var expi_date_count = memdata_list.Count();

            funTipsList.Add(new AttentionModel() { Modelid = 12, ChildCount = 0, FunTips = "到期提醒", FunIco = null, NoReadMsgCount = expi_date_count, GroupName = "信息提醒" });

            // Each record's creation time is cut to its date by formatting and reparsing, so a
            // sign-in at any hour of the current day equals DateTime.Today.
            var SignInRecord = GarviTro.BLL.PointManagement.IntegralManager.Instance.GetSignInRecordModelList().Where(e => Convert.ToDateTime(e.t_create_time.Value.ToString("yyyy-MM-dd")) == DateTime.Today).ToList();
            var day_sign_count = SignInRecord.Count();

            funTipsList.Add(new AttentionModel() { Modelid = 13, ChildCount = 0, FunTips = "顾客到访提醒", FunIco = null, NoReadMsgCount = day_sign_count, GroupName = "信息提醒" });

            // Entries 14 and up start with a zero badge and are never recounted by DoSelectItem.
            funTipsList.Add(new AttentionModel() { Modelid = 14, ChildCount = 0, FunTips = "商品库存不足提醒", FunIco = null, NoReadMsgCount = 0, GroupName = "信息提醒" });

            funTipsList.Add(new AttentionModel() { Modelid = 15, ChildCount = 0, FunTips = "协议消费提醒", FunIco = null, NoReadMsgCount = 0, GroupName = "信息提醒" });

            funTipsList.Add(new AttentionModel() { Modelid = 21, ChildCount = 0, FunTips = "会员消费排行榜", FunIco = null, NoReadMsgCount = 0, GroupName = "统计分析" });
            funTipsList.Add(new AttentionModel() { Modelid = 22, ChildCount = 0, FunTips = "商品销售排行榜", FunIco = null, NoReadMsgCount = 0, GroupName = "统计分析" });
            funTipsList.Add(new AttentionModel() { Modelid = 23, ChildCount = 0, FunTips = "服务项目消费排行榜", FunIco = null, NoReadMsgCount = 0, GroupName = "统计分析" });
            funTipsList.Add(new AttentionModel() { Modelid = 24, ChildCount = 0, FunTips = "员工提成排行榜", FunIco = null, NoReadMsgCount = 0, GroupName = "统计分析" });
        }

        /// <summary>
        /// 加载菜单数据
        /// </summary>
        private void ConcernBarUControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The list must be filled before it is bound; Group then replaces the plain binding
            // with the grouped view, and SelectedIndex -1 keeps any entry from starting out
            // selected.
            LoadMsgForRemind();
            SystemFunTips.ItemsSource = funTipsList;
            Group();
            SystemFunTips.SelectedIndex = -1;
        }

        /// <summary>
        /// 分组
        /// </summary>
        public void Group()
        {
            // Wrapping the same funTipsList in a new view means badge changes made to its entries
            // show up after the next regroup.
            ListCollectionView lcv = new ListCollectionView(funTipsList);
            PropertyGroupDescription groupByBatch = new PropertyGroupDescription("GroupName");
            lcv.GroupDescriptions.Add(groupByBatch);
            SystemFunTips.ItemsSource = lcv;
        }

        /// <summary>
        /// 对分组排序
        /// </summary>
        public void Sort()
        {
            // The change is queued on the application dispatcher, so Sort returns before the sort
            // takes effect. Groups are ordered by GroupName ascending and entries inside them by
            // Modelid descending.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(delegate
                {
                    SortDescriptionCollection sorts = SystemFunTips.Items.SortDescriptions;
                    sorts.Clear();
                    sorts.Add(new SortDescription("GroupName", ListSortDirection.Ascending));
                    sorts.Add(new SortDescription("Modelid", ListSortDirection.Descending));
                }));
        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion

        #region 按键单击事件

        private ICommand _selectItemCommand;

        /// <summary>
        /// 选中项命令
        /// </summary>
        public ICommand SelectItemCommand
        {
            get
            {
                // The command is created once, on first read; the member list is loaded here too
                // if Loaded has not yet filled it.
                if (_selectItemCommand == null)
                {
                    if (mem_datas == null)
                    {
                        mem_datas = MemberProfileManager.Instance.getAllZLList();
                    }
                    _selectItemCommand = new RelayCommand(DoSelectItem);
                }
                return _selectItemCommand;
            }
            // Assignments are ignored, so the command always stays the lazily created one.
            set { return; }
        }

        public bool Cancm2Click
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 当前关注栏点击事件
        /// </summary>
        public void attentionModelClick()
        {
        }

        #endregion

        #region 重新载入粉刷

        private void DoSelectItem()
        {
            AttentionModel item = SystemFunTips.SelectedItem as AttentionModel;
            // Clearing the selection at the end of this method raises no usable item, so that pass
            // stops here.
            if (item == null)
            {
                return;
            }
            // Stays 0 for entries whose case does no recount, which resets their badge to zero
            // after the dialog closes.
            int msgCount = 0;

            switch (item.Modelid)
            {
                case 11:    //生日提醒
                    DataMaintainanceWindow DMM_window = new DataMaintainanceWindow();
                    DMM_window.Owner = PublicVariables.CurrentWindow;
                    DMM_window.m_IsMemBrithdayRemind = true;
                    // ShowDialog blocks until the window closes, so the recount below reflects any
                    // edits made in it.
                    DMM_window.ShowDialog();

                    var CurrentTime = DateTime.Now.ToString("MM-dd");
                    var todayBirthday = mem_datas.Where(e => (!string.IsNullOrEmpty(e.v_yl_birthday)) && Convert.ToDateTime(e.v_yl_birthday).ToString("MM-dd") == CurrentTime).ToList();
                    msgCount = todayBirthday.Count();
                    break;

                case 12:    //会员到期提醒/顾客到期提醒
                    DataMaintainanceWindow DMM_window2 = new DataMaintainanceWindow();
                    DMM_window2.Owner = PublicVariables.CurrentWindow;
                    DMM_window2.m_IsMemValidityRemind = true;
                    DMM_window2.ShowDialog();
                    if (mem_datas != null && mem_datas.Count > 0)
                    {
                        // mem_datas is replaced by the filtered list, so later recounts work on
                        // the reduced set.
                        mem_datas = mem_datas.Where(e => e.i_delete != 1 && e.i_web_shop == 0 && e.i_repeat == 0).ToList();
                    }

                    // Same rule as in LoadMsgForRemind, using the reminder days read at load time.
                    var needContactMembers = mem_datas.Where(e => (e.i_qyyxq == 1 && e.t_youxiao_time.HasValue && e.t_youxiao_time.Value.AddDays(-expiredReminderDays) <= DateTime.Today)).ToList();
                    msgCount = needContactMembers.Count();
                    break;

                case 13: //顾客到访提醒
                    MemberSignInWindow mem_sign_window = new MemberSignInWindow();
                    mem_sign_window.Owner = PublicVariables.CurrentWindow;
                    mem_sign_window.ShowDialog();

                    var SignInRecords = GarviTro.BLL.PointManagement.IntegralManager.Instance.GetSignInRecordModelList().Where(e => Convert.ToDateTime(e.t_create_time.Value.ToString("yyyy-MM-dd")) == DateTime.Today).ToList();
                    msgCount = SignInRecords.Count();
                    break;

                case 14:    //商品库存不足提醒
                    InventoryAlarmReport InventoryAlarmReport = new InventoryAlarmReport();
                    InventoryAlarmReport.Owner = PublicVariables.CurrentWindow;
                    InventoryAlarmReport.ShowDialog();
                    break;

                case 15: //协议消费提醒
                    ProtocolConsumptionFrm protoCosW = new ProtocolConsumptionFrm();
                    protoCosW.Owner = PublicVariables.CurrentWindow;
                    protoCosW.ShowDialog();
                    break;

                case 21: //会员消费排行榜
                    MemberConsumerRankings memConWin = new MemberConsumerRankings();
                    memConWin.Owner = PublicVariables.CurrentWindow;
                    memConWin.ShowDialog();
                    break;

                case 22: //商品销售排行榜
                    GoodsConsumerRankings goodConWin = new GoodsConsumerRankings();
                    goodConWin.Owner = PublicVariables.CurrentWindow;
                    goodConWin.ShowDialog();
                    break;

                case 23: //服务项目消费排行榜
                    ServerConsumerRankings SerConWin = new ServerConsumerRankings();
                    SerConWin.Owner = PublicVariables.CurrentWindow;
                    SerConWin.ShowDialog();
                    break;

                case 24: //员工提成排行榜
                    EmpCommissionRankings empComWin = new EmpCommissionRankings();
                    empComWin.Owner = PublicVariables.CurrentWindow;
                    empComWin.ShowDialog();
                    break;

                default:
                    break;
            }

            {
                // The entry is looked up again in funTipsList by Modelid so the badge is written
                // onto the object the grouped view displays.
                var lastMsgCount = funTipsList.FirstOrDefault(e => e.Modelid == item.Modelid);
                //更新信息提示数
                if (lastMsgCount != null)
                {
                    lastMsgCount.NoReadMsgCount = msgCount;
                }
                SystemFunTips.ItemsSource = funTipsList;
                Group();
                // Rebinding, regrouping and refreshing make the list redraw the new badge value;
                // clearing the selection lets the next click register as a fresh selection.
                SystemFunTips.Items.Refresh();
                SystemFunTips.SelectedItem = null;
            }
        }

        #endregion
    }
}

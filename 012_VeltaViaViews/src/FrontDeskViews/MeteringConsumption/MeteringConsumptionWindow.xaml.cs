/*
 * Lets the front desk use up a member's prepaid timed items and record that use. A member is found
 * by card reader, by typed key, by face scan, or from a preset m_memberData. Their non-zero item
 * balances are then loaded into memMeteringlists and shown through ItemsDataLists. Each pick adds
 * one unit as a row in DataLists and lowers the matching balance in memory at once, and deleting a
 * row or editing its amount moves units back or forth. Before anything is saved, those in-memory
 * balances already reflect the rows picked. On confirm, ExecuteClose checks rights, member state
 * and swipe limits, and may wait for a fingerprint; MemberDeductionTimes then writes the records
 * in one Entity Framework transaction, after which the screen is cleared, a receipt is printed and
 * an SMS may be sent.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using System.Windows.Media.Media3D;
using System.Reflection;
using QuaviNex.Log;
using QuaviNex.Device;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.SMSFunction;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Common;
using VeltaVia.Models.Model;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.FrontDeskViews;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using VeltaVia.Views.FrontDeskViews.FrontUserControl;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using ElmeVia.Models.Model;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;


namespace VeltaVia.Views.FrontDeskViews.MeteringConsumption
{
    public partial class MeteringConsumptionWindow : WindowBase
    {
        #region 属性
        
        /// <summary>
        /// Rows picked for this settlement. Each row's DataSource points at a balance entry in
        /// memMeteringlists, and that entry is found again by pk when an amount changes, when a row
        /// is deleted and when records are written.
        /// </summary>
        private ObservableCollection<DatagridModel> m_DataLists = new ObservableCollection<DatagridModel>();

        /// <summary>
        /// The setter raises a change notice for bindings. Add and Remove on the collection notify
        /// through ObservableCollection itself.
        /// </summary>
        public ObservableCollection<DatagridModel> DataLists
        {
            get
            {
                return m_DataLists;
            }
            set
            {
                m_DataLists = value;
                OnPropertyChanged("DataLists");
            }
        }

        /// <summary>
        /// Row selected in the picked-rows grid. Delete, the amount LostFocus handler,
        /// SetStaffInfoList and SelectionChanged all act on it and do nothing when it is null.
        /// </summary>
        private DatagridModel _DataModels;

        public DatagridModel DataModels
        {
            get
            {
                return _DataModels;
            }
            set
            {
                _DataModels = value;
                OnPropertyChanged("DataModels");
            }
        }

        /// <summary>
        /// Balances shown in the item grid. This is either the same list object as memMeteringlists
        /// or a filtered copy holding the same entry objects, so a balance changed through either
        /// one shows in both. The item filter sets it to null when there is no member.
        /// </summary>
        private List<mem_items_time_data> m_itemsDataLists = new List<mem_items_time_data>();

        public List<mem_items_time_data> ItemsDataLists
        {
            get { return m_itemsDataLists; }
            set { m_itemsDataLists = value; OnPropertyChanged("ItemsDataLists"); }
        }

        /// <summary>
        /// Item highlighted in the item grid; memberConsumptionTime turns it into a picked row.
        /// </summary>
        private mem_items_time_data m_ItemsDataModels;

        public mem_items_time_data ItemsDataModels
        {
            get { return m_ItemsDataModels; }
            set { m_ItemsDataModels = value; OnPropertyChanged("ItemsDataModels"); }
        }

        /// <summary>
        /// All of the current member's item balances with non-zero i_total_time, as loaded.
        /// Balances here are lowered as rows are picked, before anything is saved.
        /// </summary>
        public List<mem_items_time_data> memMeteringlists = new List<mem_items_time_data>();

        #endregion

        /// <summary>
        /// Current member. It is public so a caller can set it before showing the window, in which
        /// case Window_Loaded runs the full member search with its card number. It is null whenever
        /// no member has passed the search checks.
        /// </summary>
        public mem_data m_memberData = null;

        /// <summary>
        /// Time record of the last deduction. MemberDeductionTimes builds it, and it is handed to
        /// the SMS notice after a successful save.
        /// </summary>
        private mem_recharge_time_record uploadConsumptionTimeInfo = null;

        /// <summary>
        /// Receipt model built in MemberDeductionTimes and serialized to JSON for printing after a
        /// successful save.
        /// </summary>
        private RechargeTimeModel meteringConsumptionModel = null;

        #region 构造函数
        /// <summary>
        /// The window is its own DataContext, so XAML bindings resolve to the properties above and
        /// update through their OnPropertyChanged calls.
        /// </summary>
        public MeteringConsumptionWindow()
        {
            InitializeComponent();
            //设置窗体的DataContext
            this.DataContext = this;
        }

        #endregion

        #region  方法

        #region 1.鼠标事件处理
        
        /// <summary>
        /// Registers SetStaffInfoList as the staff control's callback, so staff chosen there are
        /// stored on the selected row. A preset member is not used as given: its card number is fed
        /// to the normal search, which reloads the member and applies the lock, status and password
        /// checks again.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StaffCommissionUCtrl.SetStaffInfoListDelegate = SetStaffInfoList;
            if (m_memberData != null)
            {
                SearchTextMemberKey.Text = m_memberData.v_card_no;
                zenrarenSearchTextBoxExMemberInfo_OnSearch(null, null);
            }
            // The face button is shown only when the setting is exactly "1"; any other value hides
            // it.
            string result = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device);
            if (result == "1")
            {
                ZenrarenButtonExFaceMemberInfo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ZenrarenButtonExFaceMemberInfo.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Search event of the item box. It runs the two-argument overload, which filters items,
        /// not the parameterless one that looks up a member.
        /// </summary>
        private void zenrarenMemberKeySearch(object sender, SearchEventArgs e)
        {
            KeyDownSearchKeyPress(null, null);
        }

        /// <summary>
        /// 根据服务项名称查询服务项
        /// </summary>
        private void KeyDownSearchKeyPress(object sender, KeyEventArgs e)
        {
            // With no member, the item list is set to null rather than emptied; this is why
            // ClearMemberScreen checks for null before clearing it.
            if (m_memberData == null)
            {
                memberQueryUCtrl.MemberData = null;
                ItemsDataLists = null;
            }
            else
            {
                // A blank box shows the full balance list object. Otherwise the filter keeps
                // entries whose name or number contains the trimmed text, using string.Contains,
                // which is case-sensitive: "Spa" matches "Spa 60" but not "spa 60".
                if (string.IsNullOrEmpty(zenrarenTextBoxExSearch.Text.Trim()))
                {
                    //3、添加服务项信息到计时数据
                    ItemsDataLists = memMeteringlists;
                }
                else
                {
                    ItemsDataLists = memMeteringlists.Where(q => q.v_good_name.Contains(zenrarenTextBoxExSearch.Text.Trim()) || q.v_good_no.Contains(zenrarenTextBoxExSearch.Text.Trim())).ToList();
                }
                // Items.Refresh re-reads the bound rows, so balances changed in place on existing
                // entries are redrawn.
                zenrarenDataGrid.Items.Refresh();
            }
        }

        /// <summary>
        /// 查询会员
        /// </summary>
        private void zenrarenSearchTextBoxExMemberInfo_OnSearch(object sender, SearchEventArgs e)
        {
            // The member search box runs the parameterless overload, which finds and checks a
            // member and then loads their items.
            KeyDownSearchKeyPress();
        }

        /// <summary>
        /// 加载部分会员计时数据
        /// </summary>
        private void LoadedMemberModelFunction()
        {
            // m_memberData must be set. Zero balances are dropped, and ItemsDataLists gets the
            // same list object. Picked rows are cleared because they belonged to the previous
            // lookup.
            try
            {
                memMeteringlists = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemModelListItemsTimeData(m_memberData.v_no).Where(q => q.i_total_time != 0).ToList();

                ItemsDataLists = memMeteringlists;
                DataLists.Clear();
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one. The balance list and
                // picked rows are cleared so nothing from the failed load stays on screen.
                string errorMessage = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "您的操作有误" + errorMessage, ex);
                memMeteringlists.Clear();
                ItemsDataLists = memMeteringlists;
                DataLists.Clear();
                zenrarenDataGrid.Items.Refresh();
            }
        }

        /// <summary>
        /// 双击添加项目
        /// </summary>
        private void dataGridStyle_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click adds the highlighted item as one unit.
            memberConsumptionTime();
        }



        /// <summary>
        /// 添加一项消费项目进入DataGrid
        /// </summary>
        public void memberConsumptionTime()
        {
            // Nothing happens without a highlighted item or a non-empty list. A balance of exactly
            // 0 is refused with a message.
            if (ItemsDataLists == null || ItemsDataLists.Count == 0 || ItemsDataModels == null)
            {
                return;
            }
            if (ItemsDataModels.i_total_time == 0)
            {
                MessageBoxHelper.promptMessageInfo("剩余时长为0，不能计时", "提示");
                return;
            }
            //项目剩余时长-
            ItemsDataModels.i_total_time -= 1;

            // The balance was lowered by one just above, before the price lookup. The only early
            // return after this point is the type-2 cancel, and it puts the unit back. Each new
            // row starts at Amount 1 and DefaultAmount 1 to match that one unit.
            DatagridModel model = new DatagridModel();

            // Type 0 is a single service item looked up by pk. A missing item gives price 0 and
            // ItemType 0, and the integral is still computed from the item type and that price.
            if (ItemsDataModels.i_type == 0)
            {
                base_server_item_info serverModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(ItemsDataModels.i_good_pk.Value);
                if (serverModel != null)
                {
                    model.Price = serverModel.f_retail_price.Value;
                }
                else
                {
                    model.Price = 0;
                }
                model.Integral = IntegralManager.Instance.calMemberIntegral(m_memberData, serverModel, ItemsDataModels.i_type.Value, model.Price);
                model.ItemType = serverModel != null ? serverModel.i_type_pk : 0;
            }
            else if (ItemsDataModels.i_type == 1)
            {
                // Type 1 is a goods item, handled the same way as a service item.
                base_goods_info goods = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModel(ItemsDataModels.i_good_pk.Value);
                if (goods != null)
                {
                    model.Price = goods.f_retail_price.Value;
                }
                else
                {
                    model.Price = 0;
                }
                model.Integral = IntegralManager.Instance.calMemberIntegral(m_memberData, goods, ItemsDataModels.i_type.Value, model.Price);
                model.ItemType = goods != null ? goods.i_type_pk : 0;
            }
            else if (ItemsDataModels.i_type == 2)
            {
                // For type 2, the good number is a service type number. Every service whose
                // v_type_no equals it is offered in a dialog, and the chosen timed service
                // supplies price, integral and ItemType. If no service matches, no dialog opens
                // and the row is added without price or integral being set here.
                List<base_server_item_info> newServerInfoList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
                List<base_server_item_info> serverInfoList = newServerInfoList.Where(e => e.v_type_no == ItemsDataModels.v_good_no).ToList();
                if (serverInfoList != null && serverInfoList.Count > 0)
                {
                    MeteringTypeTimeConsumptionWindow window = new MeteringTypeTimeConsumptionWindow(); ;
                    window.Owner = this;
                    window.ServerInfoList = serverInfoList;
                    window.ShowDialog();
                    if (window.isClose)
                    {
                        MeteringTypeTime selectModel = window.selectModel;
                        if (selectModel != null)
                        {
                            model.Price = selectModel.serverTimeModel.f_retail_price.Value;
                        }
                        else
                        {
                            model.Price = 0;
                        }
                        model.Integral = IntegralManager.Instance.calMemberIntegral(m_memberData, selectModel.serverTimeModel, ItemsDataModels.i_type.Value, model.Price);
                        model.ItemType = selectModel.serverTimeModel.i_type_pk;
                    }
                    else
                    {
                        // A closed or cancelled dialog restores the unit taken above and adds no
                        // row.
                        ItemsDataModels.i_total_time += 1;
                        return;
                    }
                }
            }
            else if (ItemsDataModels.i_type == 3)
            {
                // Type 3 is a package. Its price comes from the package record, its integral is
                // computed with kind 2 rather than the item's own type, and ItemType is fixed at
                // 0.
                sale_package_data pageData = MarketingProgramManager.Instance.GetPackageDataModel(ItemsDataModels.i_good_pk.Value);
                if (pageData != null)
                {
                    model.Price = pageData.f_price;
                }
                else
                {
                    model.Price = 0;
                }
                model.Integral = IntegralManager.Instance.calMemberIntegral(m_memberData, pageData, 2, model.Price);
                model.ItemType = 0;
            }
            // Each row gets a new Guid, and it is later copied onto its detail and commission
            // records. Picking the same item twice gives two rows, each pointing at the same
            // balance entry.
            model.DataSource = ItemsDataModels;
            model.Amount = 1;
            model.DefaultAmount = 1;
            model.Guid = Guid.NewGuid().ToString();
            DataLists.Add(model);

            // Totals are recomputed from all rows before the grid is redrawn.
            calculateIntegralAndMoney();

            zenrarenDataGrid.Items.Refresh();
        }



        /// <summary>
        /// 删除已选的项目
        /// </summary>
        private void Delete_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Adds the row's whole Amount back to the matching balance by pk; for example, a
            // balance of 3 with Amount 2 becomes 5. The row is then removed, the totals are
            // recomputed, and the item filter is re-run so the restored balance is displayed.
            if (DataModels == null)
            {
                return;
            }
            //恢复项目时长
            foreach (mem_items_time_data pageD in memMeteringlists)
            {
                if (pageD.pk == DataModels.DataSource.pk)
                {
                    //恢复项目时长
                    pageD.i_total_time = pageD.i_total_time + DataModels.Amount;
                    break;
                }
            }
            DataLists.Remove(DataModels);
            calculateIntegralAndMoney();

            KeyDownSearchKeyPress(null, null);
        }

        /// <summary>
        /// 数量输入框失去焦点时
        /// </summary>
        private void ZenrarenDecmalTextBoxEx_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // DefaultAmount holds the amount already taken from the balance, so an unchanged
            // amount needs no work.
            if (DataModels == null || DataModels.Amount == DataModels.DefaultAmount)
            {
                return;
            }
            int number = DataModels.Amount;
            if (string.IsNullOrEmpty(number.ToString()))
            {
                MessageBoxHelper.promptMessageInfo("您输入项目数量有误", "提示");
                DataModels.Amount = DataModels.DefaultAmount;
                return;
            }
            // Amounts below 1 are refused and reverted to DefaultAmount, so the balance stays as
            // it was.
            if (DataModels.Amount < 1)
            {
                MessageBoxHelper.promptMessageInfo("您输入项目数量有误", "提示");
                DataModels.Amount = DataModels.DefaultAmount;
                return;
            }
            //增量等于当前数量-默认数量
            int octSetAmount = DataModels.Amount - DataModels.DefaultAmount;
            // Example: DefaultAmount 1, Amount 3 and balance 5 give a delta of 2, so the balance
            // becomes 3 and DefaultAmount becomes 3. Lowering 3 back to 1 gives a delta of -2; the
            // check passes for any non-negative balance, and the balance grows by 2. A delta
            // larger than the balance is refused, and the amount reverts.
            foreach (mem_items_time_data pageD in memMeteringlists)
            {
                if (pageD.pk == DataModels.DataSource.pk)
                {
                    if (pageD.i_total_time >= octSetAmount)
                    {
                        pageD.i_total_time = pageD.i_total_time - octSetAmount;
                        DataModels.DefaultAmount = DataModels.Amount;
                        //刷新页面
                        zenrarenDataGrid.Items.Refresh();
                        calculateIntegralAndMoney();
                    }
                    else
                    {
                        MessageBoxHelper.promptMessageInfo("超出项目的总消费次数", "提示");
                        DataModels.Amount = DataModels.DefaultAmount;
                    }
                    break;
                }
            }
        }

        #endregion

        #region 会员扣除项目

        /// <summary>
        /// 扣除项目结果
        /// </summary>
        /// <param name="bVerificationSuccess">true 通过</param>
        /// <param name="strIdentifyFingerprintBase64">指纹模板</param>
        private void IdentifyFingerprintReceived(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // Dispatcher.Invoke runs CalllbackFinger synchronously on the window's dispatcher
            // thread, so it can touch controls and show message boxes.
            this.Dispatcher.Invoke(new CallbackControl5(CalllbackFinger), new object[] { bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore });
        }

        /// <summary>
        /// Runs after the fingerprint step that ExecuteClose started. It finds the member by the
        /// returned template together with the current card number, and re-checks web membership
        /// and use status. It then runs the same deduction and post-save steps as ExecuteClose. A
        /// successful match with an empty template does nothing.
        /// </summary>
        void CalllbackFinger(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            if (bVerificationSuccess)//指纹验证通过
            {
                if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                {
                    mem_data memInfo = MemberProfileManager.Instance.getNormalZLModelByFinger(strIdentifyFingerprintBase64, m_memberData.v_card_no);
                    if (memInfo == null)
                    {
                        MessageBoxHelper.promptMessageInfo("未检测会员信息");

                        return;
                    }
                    else
                    {
                        //判断是否为线上会员
                        if (!MemberManager.IsWebMemberInfo(ref memInfo))
                        {
                            return;
                        }
                        //判断会员状态
                        if (!MemberManager.Instance.checkMemberUseStatus(memInfo))
                        {
                            return;
                        }
                        // zlList carries the matched member to the SMS notice.
                        List<mem_data> zlList = new List<mem_data>();
                        zlList.Add(memInfo);
                        // The deduction writes its records from m_memberData, the member loaded by
                        // the search; memInfo is used only for the checks and the SMS decision.
                        bool bSuccess = MemberDeductionTimes();
                        if (bSuccess)
                        {
                            MessageBoxHelper.promptMessageInfo("计时成功", "提示");

                            // The log text reads the total labels before they are reset below.
                            string remarkInfo = string.Format("操作员：{0},({1}) 服务项计时，结果金额：{2}，积分：{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, labelCountTotal.Content, labelIntegralTotal.Content);
                            //日志记录
                            SystemLogger.InsertLoggerToSystem(Constants.ModuleFunctionOperation, remarkInfo, 0);

                            // Resets the screen to its no-member state. The receipt is printed
                            // afterwards from meteringConsumptionModel, which the deduction filled
                            // and this reset does not touch.
                            m_memberData = null;
                            memberQueryUCtrl.MemberData = null;
                            memMeteringlists.Clear();
                            ItemsDataLists.Clear();
                            DataLists.Clear();
                            zenrarenDataGrid.Items.Refresh();
                            SearchTextMemberKey.Text = "";
                            zenrarenTextBoxExSearch.Text = "";
                            labelCountTotal.Content = 0;
                            labelIntegralTotal.Content = 0;
                            StaffCommissionUCtrl.StaffCommissionModelList.Clear();
                            PrintManager.MeteringConsumptionPrint(JsonHelper.ToJson(meteringConsumptionModel));
                            // The SMS is sent only when the member's i_send_sms is 0 and a mobile
                            // number is present.
                            if (memInfo.i_send_sms == 0 && (!string.IsNullOrEmpty(memInfo.v_mobile)))
                            {
                                //short message
                                SMSFunctionManager.SendSMSNofityForDeductionTimes(zlList, "", uploadConsumptionTimeInfo);
                            }
                        }
                        else
                        {
                            MessageBoxHelper.promptMessageInfo("计时失败", "提示");
                        }
                    }
                }
            }
            else//指纹验证不通过
            {
                MessageBoxHelper.promptMessageInfo("指纹验证失败");
            }
        }

        /// <summary>
        /// 指纹机连接结果
        /// </summary>
        /// <param name="openCode"></param>
        private void OpenDeviceComplite(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Same dispatcher marshalling as the fingerprint result; the handler only reports
            // whether the reader opened.
            this.Dispatcher.Invoke(new CallbackControl4(OpenDeviceCallCompliete), new object[] { openCode });
        }

        void OpenDeviceCallCompliete(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            if (openCode != FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
            {
                MessageBoxHelper.promptMessageInfo("指纹连接失败");
                return;
            }
            MessageBoxHelper.promptMessageInfo("指纹连接成功");
        }

        /// <summary>
        /// 会员扣除计时
        /// </summary>
        private void ExecuteClose(object sender, System.Windows.RoutedEventArgs e)
        {
            // Confirm sequence: rights, a member and at least one row, web membership, commission
            // settings, member type, debt block, swipe frequency, then either a fingerprint wait
            // or a direct deduction.
            bool bExtraDeduction = false;
            //验证操作权限
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("会员计时"))
            {
                return;
            }
            if (m_memberData == null || DataLists.Count == 0)
            {
                return;
            }
            //判断是否为线上会员
            if (!MemberManager.IsWebMemberInfo(ref m_memberData))
            {
                return;
            }

            List<mem_data> zlList = new List<mem_data>();
            // The SMS decision is taken here from the member as loaded, before the deduction
            // changes anything.
            if (m_memberData.i_send_sms == 0 && (!string.IsNullOrEmpty(m_memberData.v_mobile)))
            {
                bExtraDeduction = true;
            }

            zlList.Add(m_memberData);
            // Commission settings are loaded before the deduction reads
            // m_i_enabled_staff_or_Duty_commission for each commission record.
            CommissionManger.Instance.LoadedParameter();
            //读取会员的计时类型
            mem_type type = MemberProfileManager.Instance.getLxModel(m_memberData.v_hy_lx_no);
            // Without a member type, confirm stops with no message.
            if (type == null)
            {
                return;
            }
            //首先检查会员的刷卡受限制的状态
            if (MemberManager.Instance.swipingCardLimitType(type) == 4) //受限，没有继续往下面执行
            {
                // A limit type of 4 means the member is blocked for owing money. Any other value
                // goes on to the per-period swipe check.
                MessageBoxHelper.promptMessageInfo("该会员已经欠款，不能计时，请联系客服充值", "提示");
                return;
            }
            else
            {
                //检查会员刷卡是否收到限制，（单位时间刷卡次数是否超标）
                if (!MemberManager.Instance.detectMemberSlotCardPayment(m_memberData, type))
                {
                    MessageBoxHelper.promptMessageInfo("该会员刷卡次数过于频繁，请稍后再刷卡", "提示");
                    return;
                }
            }

            // For fingerprint-password members, up to three stored templates are collected. If any
            // exist, verification starts and this method returns; the deduction then continues in
            // CalllbackFinger. With no stored template, it falls through to the direct deduction
            // below.
            if (m_memberData.i_pwd_type == (int)MemberProfileManager.EMemberPasswordType.FingerPwd)//指纹密码，fastid算法生成的指纹密码
            {
                List<string> fingerList = new List<string>();
                if (!string.IsNullOrEmpty(m_memberData.v_zhiwen1)) fingerList.Add(m_memberData.v_zhiwen1);
                if (!string.IsNullOrEmpty(m_memberData.v_zhiwen2)) fingerList.Add(m_memberData.v_zhiwen2);
                if (!string.IsNullOrEmpty(m_memberData.v_zhiwen3)) fingerList.Add(m_memberData.v_zhiwen3);

                if (fingerList.Count > 0)
                {
                    FingerReaderManager.FingerprintVerification(fingerList, IdentifyFingerprintReceived, OpenDeviceComplite);
                    MessageBoxHelper.promptMessageInfo("请按卡验证指纹记录!");
                    return;
                }
            }

            // Direct path, used when no fingerprint wait was started.
            bool bSuccess = MemberDeductionTimes();
            if (bSuccess)
            {
                //4、提示消费成功

                MessageBoxHelper.promptMessageInfo("计时成功", "提示");

                // Built from the labels before they are reset, so the log holds this settlement's
                // count and integral.
                string remarkInfo = string.Format("操作员：{0},({1}) 服务项计时，结果金额：{2}，积分：{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, labelCountTotal.Content, labelIntegralTotal.Content);
                //日志记录
                SystemLogger.InsertLoggerToSystem(Constants.ModuleFunctionOperation, remarkInfo, 0);

                m_memberData = null;
                memberQueryUCtrl.MemberData = null;
                memMeteringlists.Clear();
                ItemsDataLists.Clear();
                DataLists.Clear();
                zenrarenDataGrid.Items.Refresh();
                SearchTextMemberKey.Text = "";
                zenrarenTextBoxExSearch.Text = "";
                labelCountTotal.Content = 0;
                labelIntegralTotal.Content = 0;
                // The remark applies to one settlement and is cleared after it is saved.
                JFRemarkInfo = "";
                StaffCommissionUCtrl.StaffCommissionModelList.Clear();

                PrintManager.MeteringConsumptionPrint(JsonHelper.ToJson(meteringConsumptionModel));
                if (bExtraDeduction)
                {
                    //short message
                    SMSFunctionManager.SendSMSNofityForDeductionTimes(zlList, "", uploadConsumptionTimeInfo);
                }
            }
            else
            {
                MessageBoxHelper.promptMessageInfo("计时失败", "提示");
            }
        }

        #endregion

        #region 会员计时方法
        /// <summary>
        /// 会员计时方法
        /// </summary>
        private bool MemberDeductionTimes()
        {
            // Writes one settlement inside a single context and transaction. Steps: consumption
            // header, integral, time header, one detail per row, balance and member updates, the
            // consumption update, and commission records. It returns true only when the first
            // SaveChanges reports at least one row written. Any exception rolls back and returns
            // false.
            bool bSuccess = false;
            string remarkRecord = "";
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                using (var transaction = conn.Database.BeginTransaction())
                {
                    try
                    {
                        //根据会员卡号读取会员信息
                        mem_type lxModel = MemberProfileManager.Instance.getLxModel(m_memberData.v_hy_lx_no);
                        // One id serves as the order number on the consumption record, the time
                        // record and every commission record, tying them together.
                        string guid = CommonFunction.getUniquenessIDString();
                        #region 消费信息
                        //添加会员消费
                        mem_consumption xfModel = this.saveMenberXfInfo(m_memberData, guid);

                        #endregion

                        #region 会员剩余积分 积分 会员距离某个时间的记录

                        //添加会员积分
                        saveMemberJifenInfo(m_memberData, lxModel, xfModel, Convert.ToDecimal(labelIntegralTotal.Content));

                        #endregion


                        //生产消费时长单
                        uploadConsumptionTimeInfo = new mem_recharge_time_record();
                        // Time record header of type 1 (timing). Its pk is used as i_correlate_pk
                        // on every detail and commission record.
                        uploadConsumptionTimeInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                        ///1：计时操作，2：项目充值
                        uploadConsumptionTimeInfo.i_type = 1;
                        uploadConsumptionTimeInfo.v_card_no = m_memberData.v_card_no;
                        uploadConsumptionTimeInfo.v_hy_lx_name = m_memberData.v_hy_lx_name;
                        uploadConsumptionTimeInfo.v_hy_lx_no = m_memberData.v_hy_lx_no;
                        uploadConsumptionTimeInfo.v_hy_name = m_memberData.v_name;
                        uploadConsumptionTimeInfo.v_hy_no = m_memberData.v_no;
                        uploadConsumptionTimeInfo.v_dd_no = guid;
                        uploadConsumptionTimeInfo.t_pay_time = System.DateTime.Now;
                        #region 操作时间和员工
                        uploadConsumptionTimeInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                        //业绩录入，计算收银员当班业绩
                        emp_shift currentSHiftModel = PublicVariables.CurrentShiftModel;
                        // Shift fields are filled only when a shift is open.
                        if (currentSHiftModel != null)
                        {
                            uploadConsumptionTimeInfo.i_jb_pk = currentSHiftModel.pk;
                            uploadConsumptionTimeInfo.v_jb_name = currentSHiftModel.v_jiaoban_name;
                        }
                        #endregion
                        MemberProfileManager.Instance.AddRechargeTimeRecord(uploadConsumptionTimeInfo);

                        // Receipt model. Its lines are added per row below, and the remaining
                        // balances are added after a successful save.
                        meteringConsumptionModel = new RechargeTimeModel();
                        meteringConsumptionModel.MemCardNo = uploadConsumptionTimeInfo.v_card_no;
                        meteringConsumptionModel.MemName = uploadConsumptionTimeInfo.v_hy_name;
                        meteringConsumptionModel.MemTypeName = uploadConsumptionTimeInfo.v_hy_lx_name;
                        meteringConsumptionModel.Operator = PublicVariables.CurrentUser.v_name;
                        // A null payment amount prints as 0.
                        if (uploadConsumptionTimeInfo.f_pay_money != null)
                        {
                            meteringConsumptionModel.Money = (decimal)uploadConsumptionTimeInfo.f_pay_money;
                        }
                        else
                        {
                            meteringConsumptionModel.Money = 0;
                        }

                        meteringConsumptionModel.PayName = uploadConsumptionTimeInfo.v_pay_kind_name;
                        meteringConsumptionModel.DateTime = System.DateTime.Now;
                        meteringConsumptionModel.Remark = uploadConsumptionTimeInfo.v_mark;

                        //生产消费时长子单
                        List<mem_recharge_time_detail_record> listDetailFK = new List<mem_recharge_time_detail_record>();
                        // Sum of the negative per-row times; rows of Amount 2 and 1 give -3. This
                        // sum is passed to the profile update and the operator record.
                        int totalPercentageConsumption = 0;
                        RechargeTimeItemModel probjectModel = null;
                        foreach (DatagridModel dataModel in DataLists)
                        {
                            //生产消费时长子单
                            mem_recharge_time_detail_record detailFK = new mem_recharge_time_detail_record();
                            //会员交易记录 消费时长记录
                            detailFK.v_good_no = dataModel.DataSource.v_good_no;
                            detailFK.i_good_pk = dataModel.DataSource.i_good_pk;

                            //会员交易表-消费记录项目时长表
                            detailFK.i_good_time = -dataModel.Amount;             //每一项目消费的时长放在一个记录中

                            detailFK.i_operator_pk = PublicVariables.CurrentUser.pk;
                            detailFK.t_create_time = System.DateTime.Now;
                            detailFK.v_card_no = m_memberData.v_card_no;
                            detailFK.v_good_name = dataModel.DataSource.v_good_name;
                            detailFK.v_hy_no = m_memberData.v_no;
                            detailFK.v_mem_name = m_memberData.v_name;
                            detailFK.v_operator_name = PublicVariables.CurrentUser.v_name;
                            detailFK.i_type = dataModel.DataSource.i_type;
                            detailFK.i_operation_type = 1;
                            detailFK.i_correlate_pk = uploadConsumptionTimeInfo.pk;
                            detailFK.v_guid = dataModel.Guid;
                            detailFK.f_integral = dataModel.Integral;
                            detailFK.v_mark = JFRemarkInfo;
                            if (xfModel != null)
                            {
                                detailFK.i_package_pk = xfModel.pk;
                            }
                            // Remark text is built row by row, for example "name2小时， ", and stored
                            // on the consumption record and the operator record.
                            remarkRecord += dataModel.DataSource.v_good_name + dataModel.Amount + "小时， ";

                            probjectModel = new RechargeTimeItemModel();
                            probjectModel.ItemName = detailFK.v_good_name;
                            probjectModel.ItemTime = (int)detailFK.i_good_time;

                            // The member's overall total drops by the row's Amount. The detail's
                            // remaining time comes from the balance entry, which was already
                            // lowered when the row was picked, or from the member total if the
                            // entry is not found.
                            m_memberData.i_total_time -= dataModel.Amount;
                            mem_items_time_data itemData = memMeteringlists.FirstOrDefault(q => q.pk == dataModel.DataSource.pk);
                            if (itemData != null)
                            {
                                detailFK.i_now_total_time = itemData.i_total_time;
                            }
                            else
                            {
                                detailFK.i_now_total_time = m_memberData.i_total_time;
                            }
                            conn.mem_recharge_time_detail_record.Add(detailFK);

                            // Finds the balance entry for this row, adds a receipt line (only when
                            // found), and attaches the entry as modified so its lowered balance is
                            // saved by SaveChanges.
                            foreach (mem_items_time_data itemsData in memMeteringlists)
                            {
                                if (itemsData.pk == dataModel.DataSource.pk)
                                {
                                    probjectModel.ItemTotalTime = (int)itemsData.i_total_time;

                                    meteringConsumptionModel.RechargeTimeItemModelList.Add(probjectModel);

                                    //扣除会员的项目计时
                                    conn.mem_items_time_data.Attach(itemsData);
                                    conn.Entry(itemsData).State = System.Data.Entity.EntityState.Modified;
                                    break;
                                }
                            }

                            totalPercentageConsumption += (int)detailFK.i_good_time;
                            //保存预约记录
                            listDetailFK.Add(detailFK);
                        }

                        meteringConsumptionModel.MemRemainingModelList = new List<RechargeTimeItemModel>();

                        //扣除会员的项目计时
                        conn.mem_data.Attach(m_memberData);
                        conn.Entry(m_memberData).State = System.Data.Entity.EntityState.Modified;

                        // If the profile time update is refused, nothing has been saved through
                        // conn yet, and the rollback ends the whole settlement.
                        if (!MemberManager.IsUpdateMemberProfileTime(m_memberData, uploadConsumptionTimeInfo, listDetailFK, totalPercentageConsumption, ""))
                        {
                            transaction.Rollback();
                            return false;
                        }

                        #region 更新会员消费记录

                        // The consumption record gets the member's remaining total and the remark
                        // text, and is saved in this transaction.
                        if (xfModel != null)
                        {
                            xfModel.f_sum_time = m_memberData.i_total_time;
                            xfModel.v_consume_content = remarkRecord;
                            conn.mem_consumption.Attach(xfModel);
                            conn.Entry(xfModel).State = System.Data.Entity.EntityState.Modified;
                        }

                        #endregion

                        #region 员工提成对象添加
                        List<emp_commission_record> listEcr = new List<emp_commission_record>();
                        emp_commission_record newModel = null;
                        foreach (DatagridModel datagridModel in DataLists)
                        {
                            // One commission record is made per row per staff entry that has a
                            // selected staff member. Rows without a staff list add nothing.
                            if (datagridModel == null || datagridModel.StaffModelCommissionList == null || datagridModel.StaffModelCommissionList.Count == 0)
                            {
                                continue;
                            }
                            foreach (StaffCommissionModel item in datagridModel.StaffModelCommissionList)
                            {
                                if (item.SelectStaffInfo == null)
                                {
                                    continue;
                                }

                                newModel = new emp_commission_record();
                                #region 获取提成数据
                                //提成服务项成交价格
                                newModel.f_commission_money = item.FixedMoney;
                                //固定金额提成比例，为传递计算后的提成数据
                                newModel.f_commission_rate_money = (datagridModel.Price * item.Ratio) / 100;
                                // Example: Price 80 and Ratio 10 give a rate money of 80*10/100 =
                                // 8; with Amount 3, the goods total is 240.
                                newModel.f_goods_money = datagridModel.Price;
                                newModel.f_goods_total_money = datagridModel.Price * datagridModel.Amount;
                                // Type 2 is recorded as good type 0 and type 3 as good type 2;
                                // types 0 and 1 are kept as they are.
                                if (datagridModel.DataSource.i_type == 2)
                                {
                                    newModel.i_good_type = 0;
                                }
                                else if (datagridModel.DataSource.i_type == 3)
                                {
                                    newModel.i_good_type = 2;
                                }
                                else
                                {
                                    newModel.i_good_type = datagridModel.DataSource.i_type;
                                }
                                newModel.i_item_type = datagridModel.ItemType;
                                newModel.i_goods_pk = datagridModel.DataSource.i_good_pk;
                                newModel.v_dd_no = guid;
                                newModel.i_item_type = datagridModel.ItemType;
                                newModel.v_goods_name = datagridModel.DataSource.v_good_name;
                                //记录正记录负记录关联的记录
                                newModel.i_correlate_pk = uploadConsumptionTimeInfo.pk;
                                // Cost deduction is set to 0 only for good type 0 after this
                                // mapping.
                                if (newModel.i_good_type == 0)
                                {
                                    newModel.i_deduct_cost = 0;
                                }
                                //提成方式
                                //0-提成服务项提成；1-一般方式
                                if (item.CommissionType == 0)
                                {
                                   
                                    // Fixed commission: FixedMoney times Amount, for example 5*3 =
                                    // 15, with way 1. Otherwise it is a ratio commission with way
                                    // 0. For service items (type 0), calculateServeRatioMoney
                                    // works from the goods total; for other types the money is
                                    // Price*Ratio/100, which is not multiplied by Amount.
                                    newModel.f_money = item.FixedMoney * datagridModel.Amount;
                                    newModel.i_commission_way = 1;
                                }
                                else
                                {
                                    //服务项按比例提成                                    
                                    if (datagridModel.DataSource.i_type == 0)
                                    {
                                        CommissionManger.Instance.calculateServeRatioMoney(newModel, datagridModel.DataSource.i_good_pk.Value, (decimal)newModel.f_goods_total_money, item, datagridModel.Amount);
                                    }
                                    else
                                    {
                                        //不是服务项默认并且比例按照这种情况处理
                                        newModel.f_money = (datagridModel.Price * item.Ratio) / 100;
                                    }
                                    //按比例提成
                                    newModel.i_commission_way = 0;
                                }
                                #endregion
                                //提成类型
                                newModel.i_commission_type = item.CommissionState;
                                //提成分类
                                newModel.i_commission_kind = CommissionManger.Instance.m_i_enabled_staff_or_Duty_commission;
                                //提成比例
                                newModel.i_commission_rate = (int)item.Ratio;
                                //操作方式-消费
                                newModel.i_operation_type = 2;
                                newModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                                newModel.t_create_time = System.DateTime.Now;
                                // The member name field holds the card number and name joined with
                                // full-width commas.
                                newModel.v_mem_name = m_memberData.v_card_no + "，" + m_memberData.v_name + "，";
                                newModel.v_mem_no = m_memberData.v_no;
                                newModel.v_mem_type_name = m_memberData.v_hy_lx_name;
                                newModel.v_mem_type_no = m_memberData.v_hy_lx_no;
                                newModel.i_mem_pk = m_memberData.pk;
                                newModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                                newModel.v_staff_name = item.SelectStaffInfo.v_name;
                                newModel.v_staff_no = item.SelectStaffInfo.v_no;
                                newModel.i_staff_pk = item.SelectStaffInfo.pk;
                                newModel.v_duty_name = item.Position;
                                newModel.f_goods_amount = datagridModel.Amount;
                                newModel.v_guid = datagridModel.Guid;
                                listEcr.Add(newModel);
                            }
                        }
                        if (listEcr != null && listEcr.Count > 0)
                        {
                            conn.emp_commission_record.AddRange(listEcr);
                        }

                        #endregion

                        // Save and commit come first, and success is then judged by the count of
                        // rows written.
                        int nCount = conn.SaveChanges();
                        transaction.Commit();
                        if (nCount > 0)
                        {
                            bSuccess = true;
                            #region 分布式网络-批量添加员工提成数据

                            // Web service sync happens only after a successful commit, so these
                            // calls are not part of the transaction.
                            WebServiceManager.Instance.batchAddEmpCommissionRecord(listEcr);

                            WebServiceManager.Instance.UpdateBossMemberProfileTime(uploadConsumptionTimeInfo.pk);

                            #endregion
                            // Remaining balances are reloaded from the store for the receipt,
                            // dropping zero balances just as the item list does.
                            List<mem_items_time_data> itemtimeList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(m_memberData.v_no).Where(q => q.i_total_time != 0).ToList();

                            foreach (mem_items_time_data itemsData in itemtimeList)
                            {
                                RechargeTimeItemModel objectModel = new RechargeTimeItemModel();
                                objectModel.ItemName = itemsData.v_good_name;
                                objectModel.ItemTotalTime = (int)itemsData.i_total_time;
                                meteringConsumptionModel.MemRemainingModelList.Add(objectModel);
                            }

                            if (!string.IsNullOrEmpty(remarkRecord))
                            {
                                remarkRecord = "消费服务项记录：" + remarkRecord;
                                // The prefixed remark is cut to its first 250 characters before
                                // being stored.
                                if (remarkRecord != null && remarkRecord.Length > 250)//长度超过数据库字段长度，截取部分信息
                                {
                                    remarkRecord = remarkRecord.Substring(0, 250);
                                }
                                MemberManager.Instance.addMemberOperatorRecord(m_memberData, MemberProfileManager.MemberOperationType.EditMemberRemarkType, conn, 0, remarkRecord, 0, 0, 0, totalPercentageConsumption);
                                // This SaveChanges runs after Commit, so the operator record is
                                // written outside the committed transaction.
                                conn.SaveChanges();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Rolling back leaves bSuccess false, so the caller shows the failure
                        // message.
                        transaction.Rollback();
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// 保存会员消费信息
        /// </summary>
        /// <param name="zlModel">会员信息-消费前的会员</param>
        public mem_consumption saveMenberXfInfo(mem_data zlModel, string ddno)
        {
            // The money fields are 0 because this records time used, not money paid;
            // i_consume_type is 1. The record is saved immediately through hyXfAdd and returned so
            // later steps can update it.
            mem_consumption xfModel = new mem_consumption()
            {
                v_hy_lx_name = zlModel.v_hy_lx_name,
                v_hy_lx_no = zlModel.v_hy_lx_no,
                v_hy_name = zlModel.v_name,
                v_hy_no = zlModel.v_no,
                v_operator_name = PublicVariables.CurrentUser.v_name,
                i_operator_pk = PublicVariables.CurrentUser.pk,
                f_sc_money = 0,
                f_total_money = 0,
                f_xiaofei_money = 0,
                f_zs_money = 0,
                f_bc_qk_money = 0,
                t_create_time = System.DateTime.Now,
                v_card_no = zlModel.v_card_no,
                v_mobile = zlModel.v_mobile,
                i_hy_cp_pc = zlModel.i_hy_cp_pc,
                v_dd_no = ddno,
                i_consume_type = 1,
            };
            MemberProfileManager.Instance.hyXfAdd(xfModel);
            return xfModel;
        }

        /// <summary>
        /// 添加会员积分记录
        /// </summary>
        /// <param name="zlModel">会员信息-消费前会员</param>
        /// <param name="lxModel">会员类型</param>
        /// <param name="xfModel">会员消费类型</param>
        /// <param name="jifen">累计的积分</param>
        public void saveMemberJifenInfo(mem_data zlModel, mem_type lxModel, mem_consumption xfModel, decimal jifen)
        {
            // A missing member type, or an integral kind of 0, means no integral is recorded.
            if (lxModel == null || lxModel.i_integral_kind == 0)
            {
                return;
            }
            //添加会员积分历史
            mem_integral jfModel = new mem_integral();
            jfModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            jfModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            jfModel.t_create_time = System.DateTime.Now;
            jfModel.v_hy_no = zlModel.v_no;
            jfModel.i_kind = lxModel.i_integral_kind;
            jfModel.v_card_no = zlModel.v_card_no;
            jfModel.v_hy_lx_name = zlModel.v_hy_lx_name;
            jfModel.v_hy_lx_no = zlModel.v_hy_lx_no;
            jfModel.v_hy_name = zlModel.v_name;
            jfModel.f_value = jifen;  //获得积分
            if (xfModel != null)
            {
                jfModel.v_dd_no = xfModel.v_dd_no;
            }

            //会员累计积分
            zlModel.f_total_jifen += jifen;

            if (!MemberManager.IsUpdateMemberIntegral(zlModel, jfModel))
            {
                return;
            }

            //会员累计积分
            MemberProfileManager.Instance.UpdateMemJiFen(zlModel);
            // The member total is saved first, then the integral history record, then that
            // record's pk is sent to the web service.
            GarviTro.BLL.PointManagement.IntegralManager.Instance.hyJfAdd(jfModel);

            WebServiceManager.Instance.UpdateBossMemberIntegral(jfModel.pk);

            //修正消费表的总积分
            if (xfModel != null)
            {
                // The consumption record gets this settlement's integral and the member's totals,
                // and is saved again through hyXfUpdate.
                xfModel.f_jifen = jifen;
                xfModel.f_last_total_money = zlModel.f_total_money;
                xfModel.f_sum_jifen = zlModel.f_total_jifen;
                MemberProfileManager.Instance.hyXfUpdate(xfModel);
            }
        }

        #endregion

        #region 会员计算积分和消费金额
        /// <summary>
        /// 计算结算信息
        /// </summary>
        private void calculateIntegralAndMoney()
        {
            // With no rows, both labels show 0.
            if (DataLists == null || DataLists.Count == 0)
            {
                labelIntegralTotal.Content = 0;
                labelCountTotal.Content = 0;
                return;
            }

            int intAmountNum = 0;   // 项目数量
            decimal intIntegralNum = 0.00m; //本次积分


            // Sums Amount into the count label and Integral into the integral label. For example,
            // rows with Amount 2 and 1 and Integral 3 and 1.5 give a count of 3 and an integral of
            // 4.5. Each row's Integral is set once when it is added; editing Amount does not
            // change it.
            foreach (DatagridModel pageD in DataLists)
            {
                intAmountNum += pageD.Amount;
                intIntegralNum += pageD.Integral;
            }

            labelIntegralTotal.Content = intIntegralNum;
            labelCountTotal.Content = intAmountNum;
            
        }
        #endregion

        #region 指派服务员
        /// <summary>
        /// 委派独立提成
        /// </summary>
        public void SetStaffInfoList(ObservableCollection<StaffCommissionModel> List)
        {
            // Copies the control's collection into a new List, so the row keeps this set of
            // entries even if the control's collection changes later. With no selected row, the
            // choice is dropped.
            if (DataModels != null)
            {
                DataModels.StaffModelCommissionList = new List<StaffCommissionModel>(List);
            }
        }

        void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataModels == null)
            {
                return;
            }
            // Gives the staff control the selected row's own list, plus the item pk and type, then
            // asks it to redraw.
            StaffCommissionUCtrl.m_StaffCommissionModelList = DataModels.StaffModelCommissionList;
            StaffCommissionUCtrl.m_ItemPk = (int)DataModels.DataSource.i_good_pk;
            StaffCommissionUCtrl.m_ItemType = (int)DataModels.DataSource.i_type;
            StaffCommissionUCtrl.RefreshData();
        }
        #endregion

        #region 手指的双击时间
        /// <summary>
        /// Timestamp of the last tap that did not count as a double tap.
        /// </summary>
        private int lastTouchTime = 0;
        /// <summary>
        /// 双击添加项目
        /// </summary>
        private void ZenrarenDataGridMemeber_TouchDown(object sender, TouchEventArgs e)
        {
            // The tapped grid's current item becomes the highlighted item before the timing test.
            DataGrid menuItem = sender as DataGrid;
            if (menuItem != null)
            {
                if (menuItem != null && menuItem.DataContext != null)
                {
                    ItemsDataModels = (menuItem.CurrentItem as mem_items_time_data);
                }
            }

            // The int difference is cast to uint, so a timestamp earlier than lastTouchTime
            // becomes a very large value and counts as a first tap. Example: taps at 1000 and 1200
            // give 200 < 300, which adds the item. lastTouchTime is not updated on this branch, so
            // a further tap at 1250 also adds.
            if (unchecked((uint)(e.Timestamp - lastTouchTime)) < 300)
            {
                memberConsumptionTime();
            }
            else
            {
                lastTouchTime = e.Timestamp;
            }
        }


        #endregion

        #region 加载完毕，指纹检测会员
        private void Window_Closed(object sender, EventArgs e)
        {
            // Releases the member lock taken during the search, and stops the fingerprint
            // callbacks.
            MemberLockManager.Instance.UnLockMemeber();
            //断开指纹设备
            FingerReaderManager.FreeFingerprintDelegate();
        }

        /// <summary>
        /// Remark stored in v_mark on every detail record of the next settlement.
        /// </summary>
        string JFRemarkInfo = "";

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the remark dialog with the current text; the text is replaced only when the
            // dialog reports it was saved.
            OrederRemarkWindow InputMoneyWindow = new OrederRemarkWindow();
            InputMoneyWindow.Owner = PublicVariables.CurrentWindow;
            InputMoneyWindow.RemarkType = OrederRemarkWindow.OrderRemarkType.TimeRemake;
            InputMoneyWindow.Remark = JFRemarkInfo;
            InputMoneyWindow.ShowDialog();
            if (InputMoneyWindow.IsSaveRemake)
            {
                JFRemarkInfo = InputMoneyWindow.Remark;
            }
        }

        #endregion

        #region 键盘盲打输入
        private void KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the member search. Marking the event handled stops the key from being
            // handled further along the route.
            if (Key.Return == e.Key)
            {
                e.Handled = true;
                KeyDownSearchKeyPress();
            }
        }
        /// <summary>
        /// 刷VIP卡查询会员
        /// </summary>
        private void KeyDownSearchKeyPress()
        {
            /* 非本地会员锁住会员执行*/
            MemberLockManager.Instance.UnLockMemeber();

            // Member search: release the old lock and clear the member, find by card reader or
            // typed key, drop card type 1, take the lock, drop web-shop members, then check status
            // and password before loading items.
            m_memberData = null;

            // An empty key reads the IC card. If the web member lookup fails, the method returns
            // with no member and the screen is left as it was.
            if (string.IsNullOrEmpty(SearchTextMemberKey.Text.Trim()))
            {
                bool bSearchSuccess = VeltaVia.Modules.DeviceInterface.ICCardFunction.ReadInfoFromICCard(true, true);
                if (bSearchSuccess)
                {
                    if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true))
                    {
                        return;
                    }
                    m_memberData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                }
            }
            else
            {
                bool bNeedIDCard = false;
                // When the search reports that an ID card is needed, the method returns without
                // updating the screen.
                m_memberData = MemberManager.searchMemberModel(SearchTextMemberKey.Text.Trim(), this, ref bNeedIDCard);
                if (bNeedIDCard)
                {
                    return;
                }
                // Members with card type 1 are not accepted here.
                if (m_memberData != null && m_memberData.i_card_type.GetValueOrDefault() == 1)
                {
                    m_memberData = null;
                }
            }
            if (m_memberData != null)
            {
                string hyNo = m_memberData.v_no;
                string cardNo = m_memberData.v_card_no;
                // Fails when another operation holds this member. The search then stops and the
                // screen is cleared without loading its items.
                bool lockStatus = MemberLockManager.Instance.GetMemberStatus(hyNo, cardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.MemberOperation);
                if (!lockStatus)
                {                    
                    ClearMemberScreen();
                    return;
                }
            }

            /*结束*/
            if (m_memberData != null && m_memberData.i_web_shop.GetValueOrDefault() == 1)
            {
                // Web-shop members are dropped, leaving null for the checks below.
                m_memberData = null;
            }
            
            /* 会员密码验证 */
            bool isPassageRight = false;
            // Both the use status check and the password check must pass before the member is
            // shown and their items are loaded. Otherwise the screen is cleared.
            if (MemberManager.Instance.checkMemberUseStatus(m_memberData))
            {
                if (MemberManager.Instance.judgeMemberPassword(this, m_memberData))
                {
                    isPassageRight = true;
                }
            }
            if (isPassageRight)
            {
                memberQueryUCtrl.MemberData = m_memberData;

                LoadedMemberModelFunction();
            }
            else
            {
                ClearMemberScreen();
            }

        }

        /// <summary>
        /// Drops the current member and clears the items and picked rows shown for them.
        /// </summary>
        private void ClearMemberScreen()
        {
            // ItemsDataLists may be null here because the item filter sets it to null when there
            // is no member.
            m_memberData = null;
            memberQueryUCtrl.MemberData = null;
            memMeteringlists.Clear();
            if (ItemsDataLists != null)
            {
                ItemsDataLists.Clear();
            }
            DataLists.Clear();
            zenrarenDataGrid.Items.Refresh();
        }

        /// <summary>
        /// Clears the current member before the face dialog opens. A confirmed dialog with a member
        /// shows that member and loads their items; otherwise the member stays null and the screen
        /// is not redrawn.
        /// </summary>
        private void StackPanel_Confirm_Face(object sender, RoutedEventArgs e)
        {
            /* 非本地会员锁住会员执行*/
            MemberLockManager.Instance.UnLockMemeber();

            m_memberData = null;

            FaceScanView faceScanView = new FaceScanView();
            faceScanView.Owner = this;
            bool isTrue = faceScanView.ShowDialog().GetValueOrDefault();
            if (isTrue && faceScanView.CurrentMemData != null)
            {
                m_memberData = faceScanView.CurrentMemData;
                memberQueryUCtrl.MemberData = m_memberData;

                LoadedMemberModelFunction();
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Delegate types matching the two device handlers, used to pass them to Dispatcher.Invoke.
        /// </summary>
        private delegate void CallbackControl4(FingerReaderManager.FingerprintDeviceOpenCode openCode);

        private delegate void CallbackControl5(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
    }
}

/*
 * Backs a maximized member-maintenance window that lists the members of one type, or of all types,
 * and runs batch actions on that list. InitGird loads the member types and puts a synthetic "ALL"
 * entry first. The two selection-changed handlers call queryCardByCardStatus, which fills the
 * shared field m_list and binds it to the grid. The clear actions for balance, times and points
 * refuse "ALL" or an empty m_list, ask for confirmation and an administrator password, then loop
 * over m_list and write per-member log records. Add, import, charge, time-recharge, export and
 * face-sync actions hand m_list or the selected type number to other windows or managers, and the
 * dialog-opening handlers reload through InitGird once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using VeltaVia.Modules;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.FaceDeviceManager;
using VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement;
using GarviTro.BLL.PointManagement;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// MemberBatchManagement.xaml 的交互逻辑
    /// </summary>
    public partial class MemberBatchManagement : WindowBase
    {
        /// <summary>
        /// Matches the signature of MemberManager.memberExportToExcel (target path, member list,
        /// int result), so btnPrint_Click can run the export through the delegate's
        /// BeginInvoke/EndInvoke pair instead of on the UI thread.
        /// </summary>
        private delegate int MemberExportHandler(String str, List<mem_data> memberList);

        /// <summary>
        /// Backing field for the type chosen in cbxCardType. Every batch handler reads its v_no,
        /// and the value "ALL" means the synthetic all-types entry that InitGird inserts.
        /// </summary>
        private mem_type m_selectMemType;

        /// <summary>
        /// Setter raises OnPropertyChanged so a binding on the type combo box sees the new
        /// selection; InitGird assigns it after rebuilding MemTypeList.
        /// </summary>
        public mem_type SelectMemType
        {
            get { return m_selectMemType; }
            set { m_selectMemType = value; OnPropertyChanged("SelectMemType"); }
        }

        /// <summary>
        /// Holds the type list shown in the combo box, including the synthetic "ALL" entry at index
        /// 0.
        /// </summary>
        private List<mem_type> m_memTypeList;

        public List<mem_type> MemTypeList
        {
            // Replaced as a whole by InitGird rather than edited in place, so the change
            // notification from the setter is what tells the view to refresh.
            get { return m_memTypeList; }
            set { m_memTypeList = value; OnPropertyChanged("MemTypeList"); }
        }

        //会员数据集合
        List<mem_data> m_list = null;

        public MemberBatchManagement()
        {
            this.InitializeComponent();
            // The grid columns are declared in XAML, which is why automatic column generation is
            // turned off.
            this.WindowState = System.Windows.WindowState.Maximized;
            DataGridMemInfo.AutoGenerateColumns = false;
        }

        /// <summary>
        /// 新增会员
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnAdd_Click(object e, System.Windows.RoutedEventArgs i)
        {
            //获取界面上选择的 会员类型
            String lxNo = this.m_selectMemType.v_no;

            // When the all-types entry is selected there is no concrete type to pass to the add
            // window. The code falls back to the first type returned by GetAllLxModelList. If that
            // list is empty, FirstOrDefault yields null and model.v_no cannot be read.
            if (lxNo == "ALL")
            {
                mem_type model = (from n in MemberProfileManager.Instance.GetAllLxModelList()
                                  select n).FirstOrDefault();
                MemberAddWindow addWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow(model.v_no);
                addWindow.Owner = this;
                // ShowDialog blocks until the add window closes, so InitGird runs only after any
                // new member has been saved.
                addWindow.ShowDialog();

                this.InitGird();
            }
            else
            {

                MemberAddWindow addWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow(lxNo);
                addWindow.Owner = this;
                addWindow.ShowDialog();

                this.InitGird();
            }

        }

        private void BatchMemberAdd_Click(object e, System.Windows.RoutedEventArgs i)
        {
            //获取界面上选择的 会员类型
            String lxNo = this.m_selectMemType.v_no;

            // Uses the same fallback as btnAdd_Click: "ALL" is replaced by the first real member
            // type, which is handed to the batch-add window through lastMemberType_no.
            if (lxNo == "ALL")
            {
                mem_type model = (from n in MemberProfileManager.Instance.GetAllLxModelList()
                                  select n).FirstOrDefault();

                BatchMembenAddWindow window =new BatchMembenAddWindow();
                window.lastMemberType_no = model.v_no;
                window.Owner = this;
                window.ShowDialog();

                this.InitGird();
            }
            else
            {
                BatchMembenAddWindow window = new BatchMembenAddWindow();
                window.lastMemberType_no = lxNo;
                window.Owner = this;
                window.ShowDialog();

                this.InitGird();
            }
           
        }

        /// <summary>
        /// 导入会员资料
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BatchMemberImport_Click(object e, System.Windows.RoutedEventArgs i)
        {
            //获取界面上选择的 会员类型
            String lxNo = this.m_selectMemType.v_no;

            // Uses the same "ALL" fallback as the add handlers before opening ExportMemberWindow
            // with a concrete type number. After the modal window closes, the grid is reloaded.
            if (lxNo == "ALL")
            {
                mem_type model = (from n in MemberProfileManager.Instance.GetAllLxModelList()
                                  select n).FirstOrDefault();

                ExportMemberWindow window = new ExportMemberWindow(model.v_no);
                window.Owner = this;
                window.ShowDialog();
                this.InitGird();
            }
            else
            {

                ExportMemberWindow window = new ExportMemberWindow(lxNo);
                window.Owner = this;
                window.ShowDialog();

                this.InitGird();
            }
         
        }

        /// <summary>
        /// 批量清结余额
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BatchMemberClearBalance_Click(object e, System.Windows.RoutedEventArgs i)
        {
            String lxNo = this.m_selectMemType.v_no;
            // Batch clearing must target one concrete type, because the type number is also passed
            // to IsBatchMemberProfileClearType. The guards run in this order: type check, then
            // non-empty m_list, then the confirmation prompt, then the password dialog.
            if (lxNo == "ALL")
            {
                MessageBoxHelper.ShowTip("请选择具体的会员类型进行操作");
            }
            else
            {
                if (this.m_list == null || this.m_list.Count == 0)
                {
                    MessageBoxHelper.ShowTip("请先查询数据");
                }
                else
                {
                     if(MessageBoxHelper.ShowAsk("请确认是否真的对该查询结果批量清空余额"))
                     {

                         //打开管理员验证窗口
                         PasswordVerfityView view = new PasswordVerfityView();
                         view.Owner = this;
                         view.ShowDialog();

                         // The administrator check is modal. Closing the dialog without passing
                         // leaves VerfityPassed false, and nothing is changed.
                         if (!view.VerfityPassed)
                         {
                             return;
                         }

                        this.IsNowBusyVisibility = System.Windows.Visibility.Visible;
                        // The second argument selects the kind of clear; the three batch handlers
                        // pass 0 for balance, 1 for times and 2 for points. A false result hides
                        // the busy indicator again and aborts before any member is touched.
                        if (!MemberManager.IsBatchMemberProfileClearType(lxNo, 0))
                        {
                            this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
                            return;
                        }
                        // The per-member loop is queued on the UI dispatcher at Background
                        // priority instead of running inline. The busy indicator is collapsed
                        // inside the queued action, once the loop and the grid reload have
                        // finished.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            foreach (mem_data data in this.m_list)
                            {
                                ClearBalanceOperatorAction(data);
                            }

                            this.InitGird();

                            this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
                        }));

                        MessageBoxHelper.ShowTip("批量清结余额完成");
                    }
                    this.InitGird();
                }
            }
        }

        /// <summary>
        /// 清空余额需要添加会员充值记录表并重新登记 余额清零 的充值记录和会员总操作记录
        /// </summary>
        /// <param name="mm"></param>
        private void ClearBalanceOperatorAction(mem_data mm)
        {
            // A null total fails this comparison, and so does zero, so only members with a
            // positive balance are changed and logged.
            if (mm.f_total_money > 0) ////只处理不为0的
            {
                // The three amounts are captured before they are zeroed because the log records
                // need the old values. Example: f_sc_money 80 and f_zs_money 20 give f_pay_money
                // -80, f_donate_money -20 and f_benci_money -100. Both fields must hold values,
                // since .Value on an empty nullable throws InvalidOperationException.
                decimal dsc = mm.f_sc_money.Value;
                decimal dzs = mm.f_zs_money.Value;
                decimal dtotal = mm.f_total_money.Value;

                // The member row is zeroed and saved first, and the recharge record is written
                // after it.
                mm.f_total_money = 0;
                mm.f_zs_money = 0;
                mm.f_sc_money = 0;

                //修改此会员的余额
                MemberProfileManager.Instance.UpdateMemMoney(mm);


                //添加此次会员充值记录
                mem_recharge_record hyczjl = new mem_recharge_record();
                // The recharge record carries the member's identity, the current operator from
                // PublicVariables.CurrentUser, and fixed markers (-1 for i_jb_pk, i_operation_type
                // and i_pay_kind, 2 for i_revocation_type) that set this entry apart from a normal
                // top-up.
                hyczjl.v_hy_no = mm.v_no;
                hyczjl.v_hy_name = mm.v_name;
                hyczjl.v_mark = "余额清零";
                hyczjl.t_pay_time = System.DateTime.Now;
                hyczjl.v_operator_name = PublicVariables.CurrentUser.v_name;
                hyczjl.i_operator_pk = PublicVariables.CurrentUser.pk;
                hyczjl.v_hy_lx_no = mm.v_hy_lx_no;
                hyczjl.v_hy_lx_name = mm.v_hy_lx_name;
                hyczjl.i_jb_pk = -1;
                hyczjl.i_delete = 0;
                hyczjl.i_revocation_type = 2;
                hyczjl.v_card_no = mm.v_card_no;

                // Amounts are stored as negatives of the captured balances, and both after-totals
                // are 0, so the record describes the drop from the old balance to zero.
                hyczjl.f_donate_money = -dzs;
                hyczjl.f_pay_money = -dsc;
                hyczjl.f_sc_total_money = 0;
                hyczjl.f_zs_total_money = 0;
                hyczjl.f_benci_money = -(dzs + dsc);
                hyczjl.f_total_money = 0;
                hyczjl.i_operation_type = -1;
                hyczjl.i_hy_cp_pc = mm.i_hy_cp_pc;
                hyczjl.i_pay_kind = -1;
                hyczjl.v_pay_kind_name = "银行卡";

                //会员充值记录
                MemberProfileManager.Instance.hyCzjlAdd(hyczjl);

                // The record's pk is read after hyCzjlAdd, so the web-service update refers to the
                // record that was just added.
                WebServiceManager.Instance.UpdateBossMemberProfileMoney(hyczjl.pk);
                //登记会员的总操作日志表
                using (zenraren_vip_proEntitiesConn mycon = new zenraren_vip_proEntitiesConn())
                {
                    // The general operation log is written through its own entity connection, and
                    // SaveChanges at the end of the using block commits only that entry.
                    MemberManager.Instance.addMemberOperatorRecord(
                        mm,
                        MemberProfileManager.MemberOperationType.MemberOperationTypeCancelMoney,
                        mycon,
                        (Decimal)hyczjl.f_benci_money,//会员余额操作金额
                        "余额清零",//操作原因
                        (Decimal)hyczjl.f_pay_money, //会员账户变动前（实余额）
                        (Decimal)hyczjl.f_donate_money, //会员账户变动前（赠送余额）
                        (Decimal)hyczjl.f_benci_money, //会员账户变动后（实余额）
                        0    //会员赠送余额
                        );
                    mycon.SaveChanges();
                }

                //登记会员的余额操作日志表
                mem_manage_operation hykCz = new mem_manage_operation();
                hykCz.v_hy_no = mm.v_no;
                hykCz.v_operator_name = PublicVariables.CurrentUser.v_name;
                hykCz.i_operation_type = (int)MemberProfileManager.MemberManageOperationType.数据维护;
                hykCz.i_operator_pk = PublicVariables.CurrentUser.pk;
                hykCz.t_create_time = System.DateTime.Now;
                hykCz.v_mark = "银行卡";
                MemberProfileManager.Instance.hykCzAdd(hykCz);
            }
        }

        /// <summary>
        /// 清空次数
        /// </summary>
        /// <param name="mm"></param>
        private void ClearTimeOperatorAction(mem_data mm)
        {
            // Members whose total count is zero or null are skipped, matching the balance rule.
            if (mm.i_total_time > 0) ////只处理不为0的
            {

                Int32 dvalue = 0;

                // The member's total count is zeroed and saved before the per-item counts are
                // handled.
                mm.i_total_time = 0;
                MemberProfileManager.Instance.UpdateMemTimes(mm);

                //会员子项次数清零
                List<mem_items_time_data> itemsList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(mm.v_no);
                if (itemsList != null && itemsList.Count > 0)
                {
                    // The sum must be taken before the loop below, because the loop zeroes each
                    // item's i_total_time. Example: items holding 3 and 5 give dvalue 8, detail
                    // records of -3 and -5, and -8 in the operation log.
                    dvalue = (from hh in itemsList select hh).Sum(hh => hh.i_total_time.Value);

                    foreach (mem_items_time_data t in itemsList)
                    {

                        // The old count is kept so that the detail record can log it as a negative
                        // change, with 0 as the count after the change.
                        int tt_value = t.i_total_time.Value;
                        t.i_total_time = 0;
                        //更新会员子项次数
                        MemberProfileManager.Instance.UpdateItemsTimeData(t);

                        //插入数据表
                        mem_recharge_time_detail_record rtdr = new mem_recharge_time_detail_record();
                        rtdr.v_hy_no = mm.v_no;
                        rtdr.v_mem_name = mm.v_name;
                        rtdr.i_good_pk = t.i_good_pk;
                        rtdr.i_good_time = -tt_value;//变动次数
                        rtdr.v_good_no = t.v_good_no;
                        rtdr.i_operator_pk = PublicVariables.CurrentUser.pk;
                        rtdr.v_operator_name = PublicVariables.CurrentUser.v_name;
                        rtdr.v_mark = "次数清零";
                        rtdr.i_delete = 0;
                        rtdr.v_card_no = mm.v_card_no;
                        rtdr.t_create_time = DateTime.Now;
                        rtdr.i_now_total_time = 0; //变动后次数
                        rtdr.f_money = 0;
                        rtdr.f_price = 0;
                        rtdr.i_type = 0; //次数收费 为0
                        rtdr.f_modify_price = 0;
                        MemberProfileManager.Instance.AddRechargeTimeDetail(rtdr);
                    }
                }

                //插入次数充值表
                mem_recharge_time_record hycsczjlH = new GarviTro.mem_recharge_time_record();
                hycsczjlH.v_hy_no = mm.v_no;
                hycsczjlH.v_hy_name = mm.v_name;
                hycsczjlH.f_pay_money = 0;
                hycsczjlH.i_pay_kind = -1;//会员消费次数方式
                hycsczjlH.t_pay_time = DateTime.Now;
                hycsczjlH.v_pay_kind_name = "银行卡";
                hycsczjlH.v_mark = "次数清零";
                hycsczjlH.i_operator_pk = PublicVariables.CurrentUser.pk;
                hycsczjlH.v_operator_name = PublicVariables.CurrentUser.v_name;
                hycsczjlH.i_delete = 0;
                hycsczjlH.v_hy_lx_no = mm.v_hy_lx_no;
                hycsczjlH.v_hy_lx_name = mm.v_hy_lx_name;
                hycsczjlH.v_card_no = mm.v_card_no;
                hycsczjlH.i_type = -1;
                hycsczjlH.i_jb_pk = -1;
                hycsczjlH.f_money = 0;
                MemberProfileManager.Instance.AddRechargeTimeRecord(hycsczjlH);

                //登记会员的总操作日志表
                using (zenraren_vip_proEntitiesConn mycon = new zenraren_vip_proEntitiesConn())
                {
                    // Only the last argument carries the cleared quantity (-dvalue); every other
                    // amount is 0. If the member has no item rows, dvalue stays 0.
                    MemberManager.Instance.addMemberOperatorRecord(
                        mm,
                        MemberProfileManager.MemberOperationType.MemberOperationTypeClearing,
                        mycon,
                        0,//会员次数操作次数
                        "次数清零",//操作原因
                        0, //会员次数账户变动前（实余额次数，给赠送次数小计）
                        0, //会员次数账户变动前（赠送次数小计）
                        0, //会员次数账户变动后（实余额次数，给赠送次数小计）
                        -dvalue    //会员赠送次数
                        );
                    mycon.SaveChanges();
                }
            }
        }

        /// <summary>
        /// 批量清结次数
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BatchMemberClearTime_Click(object e, System.Windows.RoutedEventArgs i)
        {
            String lxNo = this.m_selectMemType.v_no;
            // Same guard chain as the balance clear, but the clear kind passed to
            // IsBatchMemberProfileClearType is 1 and each member goes through
            // ClearTimeOperatorAction.
            if (lxNo == "ALL")
            {
                MessageBoxHelper.ShowTip("请选择具体的会员类型进行操作");
            }
            else
            {
                if (this.m_list == null || this.m_list.Count == 0)
                {
                    MessageBoxHelper.ShowTip("请先查询数据");
                }
                else
                {
                    if (MessageBoxHelper.ShowAsk("请确认是否真的对该查询结果批量清空余额"))
                    {
                        //打开管理员验证窗口
                        PasswordVerfityView view = new PasswordVerfityView();
                        view.Owner = this;
                        view.ShowDialog();

                        if (!view.VerfityPassed)
                        {
                            return;
                        }

                        this.IsNowBusyVisibility = System.Windows.Visibility.Visible;
                        if (!MemberManager.IsBatchMemberProfileClearType(lxNo, 1))
                        {
                            this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
                            return;
                        }
                        // Queued on the dispatcher like the balance loop. The grid reload and the
                        // hiding of the busy indicator happen inside the queued action.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            foreach (mem_data data in this.m_list)
                            {
                                this.ClearTimeOperatorAction(data);
                            }
                            this.InitGird();
                            this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
                        }));

                        MessageBoxHelper.ShowTip("批量清结次数完成");
                    }

                    this.InitGird();
                }
            }
        }

        /// <summary>
        /// 清空积分
        /// </summary>
        /// <param name="datalist"></param>
        private void ClearIntegralOperatorAction(List<mem_data> datalist)
        {
            // Unlike the balance and times clears, this loop has no positive-value check: every
            // member in the list gets an integral record, even when f_total_jifen is already 0.
            foreach (mem_data mdata in datalist)
            {
                //添加会员积分操作记录
                mem_integral jfmx = new mem_integral();
                jfmx.t_create_time = System.DateTime.Now;
                jfmx.v_card_no = mdata.v_card_no;
                jfmx.v_hy_lx_name = mdata.v_hy_lx_name;
                jfmx.v_hy_lx_no = mdata.v_hy_lx_no;
                jfmx.v_hy_name = mdata.v_name;
                jfmx.v_hy_no = mdata.v_no;
                jfmx.v_mark = "后台积分清零";
                jfmx.v_operator_name = PublicVariables.CurrentUser.v_name;
                jfmx.i_operator_pk = PublicVariables.CurrentUser.pk;//操作员  
                // Kind 5 marks this entry as a back-office points clear; the value is the negative
                // of the member's current points.
                jfmx.i_kind = 5; //后台积分清零
                jfmx.f_value = -mdata.f_total_jifen;
                IntegralManager.Instance.hyJfAdd(jfmx);
                // The record's pk is read after hyJfAdd, so the remote update refers to the stored
                // record. Only after that is the member's own total zeroed and saved.
                WebServiceManager.Instance.UpdateBossMemberIntegral(jfmx.pk);
                mdata.f_total_jifen = 0;
                MemberProfileManager.Instance.UpdateMemJiFen(mdata);
            }
        }

        /// <summary>
        /// 批量清空积分
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BatchMemberClearIntegral_Click(object e, System.Windows.RoutedEventArgs i)
        {
            String lxNo = this.m_selectMemType.v_no;
            // Same guard chain as the other clears, with clear kind 2. The whole m_list is passed
            // to ClearIntegralOperatorAction in one queued call.
            if (lxNo == "ALL")
            {
                MessageBoxHelper.ShowTip("请选择具体的会员类型进行操作");
            }
            else
            {
                if (this.m_list == null || this.m_list.Count == 0)
                {
                    MessageBoxHelper.ShowTip("请先查询数据");
                }
                else
                {
                    if (MessageBoxHelper.ShowAsk("请确认是否真的对该查询结果批量清空余额"))
                    {
                        //打开管理员验证窗口
                        PasswordVerfityView view = new PasswordVerfityView();
                        view.Owner = this;
                        view.ShowDialog();

                        if (!view.VerfityPassed)
                        {
                            return;
                        }

                        this.IsNowBusyVisibility = System.Windows.Visibility.Visible;
                        if (!MemberManager.IsBatchMemberProfileClearType(lxNo, 2))
                        {
                            this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
                            return;
                        }
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            this.ClearIntegralOperatorAction(this.m_list);
                            this.InitGird();
                            this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
                        }));
                        MessageBoxHelper.ShowTip("批量清结积分完成");
                    }
                    this.InitGird();
                }
            }
        }

        /// <summary>
        /// 批量充值会员
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BatchMemberChargeMoney_Click(object e, System.Windows.RoutedEventArgs i)
        {
            String lxNo = this.m_selectMemType.v_no;
            // The web refresh runs before the "ALL" and empty-list checks. When it fails, the
            // handler exits without any message from this code.
            if (!this.UpdateWebMemberData())
            {
                return;
            }
            if (lxNo == "ALL")
            {
                MessageBoxHelper.ShowTip("请选择具体的会员类型进行操作");
            }
            else
            {
                if (this.m_list == null || this.m_list.Count == 0)
                {
                    MessageBoxHelper.ShowTip("请先查询数据");
                }
                else
                {
                    if (MessageBoxHelper.ShowAsk("请确认是否真的对该查询结果批量清空余额"))
                    {
                        // The charge window receives the current m_list and the concrete type
                        // number; this handler does not change balances itself.
                        BatchMemberChargeWindow view = new BatchMemberChargeWindow(this.m_list, lxNo);
                        view.Owner = this;
                        view.ShowDialog();
                    }

                    this.InitGird();
                }
            }
        }

        /// <summary>
        /// 刷新表格
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnRefresh_Click(object e, System.Windows.RoutedEventArgs i)
        {
            this.InitGird();
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnPrint_Click(object e, System.Windows.RoutedEventArgs i)
        {
            //获取文件保存路径
            SaveFileDialog sf = new SaveFileDialog();//添加文件系统控件
            // SaveFileDialog here is the Windows Forms dialog, so its result is compared to
            // System.Windows.Forms.DialogResult.OK; cancelling ends the export.
            sf.Filter = ("(文件类型.xls)|*.xls");
            if (sf.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            // Assigning a method group always yields a non-null delegate, so the null check below
            // always passes.
            MemberExportHandler exportHandler = VeltaVia.Modules.MemberManager.MemberManager.memberExportToExcel;
            if (exportHandler != null)
                exportHandler.BeginInvoke(sf.FileName, this.m_list, asyncResult =>
                {
                    // The handler was passed as the async state, which lets the callback recover
                    // it and call EndInvoke. The callback runs off the UI thread, so the success
                    // tip is marshalled back with Dispatcher.Invoke. A code of 0 or less shows
                    // nothing.
                    int reCode = (asyncResult.AsyncState as MemberExportHandler).EndInvoke(asyncResult);
                    base.Dispatcher.Invoke(() =>
                    {
                        if (reCode > 0)
                        {
                            MessageBoxHelper.ShowTip(Constants.ExportSuccessTip);
                        }
                    });
                }, exportHandler);
        }


        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnExit_Click(object e, System.Windows.RoutedEventArgs i)
        {
            this.Close();
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void Window_Loaded(object e, System.Windows.RoutedEventArgs i)
        {
            // The face-sync button is shown only when the stored setting equals the literal "是";
            // any other value leaves it as the XAML declares it.
            String faceDevice = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device);
            if (faceDevice == "是")
            {
                this.btnSyncFaceAdd.Visibility = Visibility.Visible;
            }
            // InitGird runs before the status list is filled. Setting SelectedIndex in
            // InitComboBoxList raises SelectionChanged, and cbxCardStatus_SelectionChanged returns
            // early while m_selectMemType is still null.
            this.InitGird();
            this.InitComboBoxList();
        }

        /// <summary>
        /// 初始化下拉框
        /// </summary>
        private void InitComboBoxList()
        {
            // Item order sets the status filter in queryCardByCardStatus: index minus one is
            // compared to i_status, so the entries after the first map to 0 through 4. Items are
            // appended, so calling this method again would duplicate them.
            this.cbxCardStatus.Items.Add("全部状态");
            this.cbxCardStatus.Items.Add("正常");
            this.cbxCardStatus.Items.Add("注销");
            this.cbxCardStatus.Items.Add("挂失");
            this.cbxCardStatus.Items.Add("临时挂失");
            this.cbxCardStatus.Items.Add("解绑");
            this.cbxCardStatus.SelectedIndex = 0;
        }

        private void cbxCardType_SelectionChanged(object e, System.Windows.Controls.SelectionChangedEventArgs i)
        {
            // Nothing can be queried until InitGird has set a selected type.
            if (m_selectMemType == null)
                return;
            queryCardByCardStatus(m_selectMemType.v_no);
        }

        private void queryCardByCardStatus(String cardNo)
        {
            // "ALL" loads members of every type; any other value is passed as the type number.
            // Both calls pass -1 as their status argument.
            if (cardNo == "ALL")
            {
                m_list = MemberProfileManager.Instance.getZLListByStatus(-1);
            }
            else
            {
                m_list = MemberProfileManager.Instance.getZLModelListByLxNo(cardNo, -1);
            }

            // A null result keeps the previous m_list reference and grid contents; only the busy
            // indicator is hidden.
            if (m_list == null)
            {
                this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
                return;
            }

            // Rows flagged as deleted, web-shop or repeat are removed, so m_list, and every batch
            // action that reads it, sees only members with all three flags at 0.
            m_list = m_list.Where(n => (n.i_delete == 0 && n.i_web_shop == 0 && n.i_repeat == 0)).ToList();

            // Index 0 ("all states") gives -1 and no status filter. Example: index 3 gives 2,
            // which keeps only members whose i_status is 2.
            int statusIndex = this.cbxCardStatus.SelectedIndex - 1;
            if ((statusIndex >= 0) && m_list != null)
            {
                m_list = m_list.Where(e => e.i_status == statusIndex).ToList();
            }

            // The filtered list is both the grid source and the shared working set for every batch
            // handler, so whatever is shown is what a batch action will touch.
            this.DataGridMemInfo.ItemsSource = m_list;
            this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 加载界面数据
        /// </summary>
        private void InitGird()
        {
            // The type list is reloaded on every call. An empty or null result shows a tip and
            // leaves MemTypeList and SelectMemType unchanged.
            List<mem_type> typeList = MemberProfileManager.Instance.GetAllLxModelList();
            if (typeList == null || typeList.Count == 0)
            {
                this.IsNowBusyVisibility = System.Windows.Visibility.Collapsed;
                MessageBoxHelper.ShowTip(Constants.MSG0378);
                return;
            }

            // The synthetic entry uses pk 0 and v_no "ALL", which the handlers and
            // queryCardByCardStatus test for. It is inserted at index 0 so that it is the default
            // selection.
            mem_type tType = new mem_type();
            tType.pk = 0;
            tType.v_no = "ALL";
            tType.v_name = "全部";
            typeList.Insert(0, tType);

            this.MemTypeList = typeList;
            // v_name is shown in the combo box and v_no is used as its selected value.
            this.cbxCardType.DisplayMemberPath = "v_name";
            this.cbxCardType.SelectedValuePath = "v_no";

            // The selection is reset to "ALL" on every reload. InitGird does not fill m_list
            // itself; that happens when a selection-changed handler calls queryCardByCardStatus.
            this.SelectMemType = this.MemTypeList.FirstOrDefault();
        }

        /// <summary>
        /// 改变下拉框
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void cbxCardStatus_SelectionChanged(object e, System.Windows.Controls.SelectionChangedEventArgs i)
        {
            if (m_selectMemType == null)
                return;
            // Re-runs the query for the current type so that the status filter is applied to a
            // freshly loaded list.
            queryCardByCardStatus(m_selectMemType.v_no);
        }

        /// <summary>
        /// 查询会员列表数据
        /// </summary>
        /// <returns></returns>
        private Boolean UpdateWebMemberData()
        {
            Boolean value = true;
            // The web sync happens only when uploads are allowed, a list has already been queried,
            // and a concrete type is selected. In every other case the method returns true and
            // nothing is refreshed.
            if (WebServiceManager.Instance.isAllowUpload() && m_list != null && m_list.Count > 0
                && this.m_selectMemType.v_no != "ALL")
            {
                // A failed web query returns false, and BatchMemberChargeMoney_Click stops. On
                // success, the list is queried again so that m_list reflects the synced data
                // before the charge window opens.
                if (!MemberManager.SelectWebMemberInfo(m_selectMemType.v_no, (int)MemberManager.ConditionalSale.allMemberInfo, true))
                    return false;
                queryCardByCardStatus(m_selectMemType.v_no);
            }
            return value;
        }

        /// <summary>
        /// 批量充值会员时限 会员时限
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void btnRechageMemTime_Click(object e, System.Windows.RoutedEventArgs i)
        {
            // Same type and empty-list guards as the other batch actions. The time-recharge window
            // receives the selected type and the list through its public fields instead of
            // constructor arguments.
            String lxNo = this.m_selectMemType.v_no;
            if (lxNo == "ALL")
            {
                MessageBoxHelper.ShowTip("请选择具体的会员类型进行操作");
            }
            else
            {
                if (this.m_list == null || this.m_list.Count == 0)
                {
                    MessageBoxHelper.ShowTip("请先查询数据");
                }
                else
                {
                    if (MessageBoxHelper.ShowAsk("请确认是否真的对该查询结果批量清空余额"))
                    {
                        BatchMemberRechargeTimeWindow view = new BatchMemberRechargeTimeWindow();
                        view.Owner = this;
                        view.m_selectMemType = this.m_selectMemType;
                        view.m_memlists = this.m_list;
                        view.ShowDialog();
                    }

                    this.InitGird();
                }
            }
        }

        /// <summary>
        /// 批量同步
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BtnSyncFaceAdd_Click(object e, RoutedEventArgs i)
        {
            // The face sync has no type guard, so it also runs for "ALL". It reports success only
            // when BatchAddFace returns a positive count, and the message shows that count.
            if (m_list == null || m_list.Count == 0)
            {
                MessageBoxHelper.ShowTip("请先查询数据");
            }
            else
            {
                int sCount = FaceDeviceManagerment.BatchAddFace(m_list);
                if (sCount > 0)
                    MessageBoxHelper.ShowTip("成功同步会员数据 " + sCount.ToString() + " 条");
                else
                    MessageBoxHelper.ShowTip("同步会员数据失败");
            }
        }
    }
}

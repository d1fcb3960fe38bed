/*
 * Loads, shows and saves the settings that control what a printed bill contains and which font
 * sizes it uses. When the window loads, it first shows or hides checkboxes and renames some of
 * them according to the current software version. It then fills the four font-size lists with 8 to
 * 22 and reads each stored setting back into its control. Saving writes every checkbox as "1" or
 * "0", the trimmed welcome text and each selected font size, each through
 * FrontOfficeParameterSetting.SetParamSettingForKey. Only the result of the shop-address write
 * decides whether the change is logged and the window closed, or a failure message is shown
 * instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// BillAccountSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BillAccountSetupWindow : WindowBase
    {
        /// <summary>
        /// Builds the window from its XAML; nothing is read from storage until the Loaded handler
        /// runs.
        /// </summary>
        public BillAccountSetupWindow()
        {

            InitializeComponent();
        }


        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            #region 小票打印设置
            //服务员
            string server = cbxServer.IsChecked == true ? "1" : "0";
            // Each checkbox is stored as "1" only when IsChecked is exactly true; unchecked or
            // indeterminate (null) both give "0". Every write happens whether or not the checkbox
            // is currently visible, so boxes hidden for this software version still save whatever
            // state the binding gave them.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_server, server, "");
            // The server-name flag uses the same "1"/"0" encoding, and loading reads it back as a
            // raw string: any value other than empty or "0" shows as checked.
            string serverName = cbxServerName.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_server_name, serverName, "");

            string jifen = cbxJifen.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_jifen, jifen, "");
            //合计积分
            string totajifen = cbxTotalJifen.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_totajifen, totajifen, "");
            //上次余额 
            string lastmoney = cbxLastMoney.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_lastmoney, lastmoney, "");
            //合计余额 
            string totalmoney = cbxTotalMoney.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_totalmoney, totalmoney, "");
            //是否打印商家电话
            string shopTel = cbxShopTel.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_shoptel, shopTel, "");
            //是否打印地点
            string shopaddr = cbxShopAddr.IsChecked == true ? "1" : "0";
            // This is the only write whose result is kept. It alone decides, further down, whether
            // the save is logged and the window closed. The results of all the other writes in
            // this method are discarded.
            bool prt = FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_shopaddr, shopaddr, "");

            //是否打印台号
            string roomname = cbxRoomName.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_roomname, roomname, "");
            //是否打印剩余服务时间 
            string remainingServer = cbxRemainingServer.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_remaining_server, remainingServer, "");
            //是否打手牌号 
            string handno = cbxHandNo.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_handno, handno, "");
            string handname = cbxPrintHandName.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_handname, handname, "");
            //会员等级 
            string membertype = cbxMemberType.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_membertype, membertype, "");
            //会员券
            string memberCoupon = cbxMemberCoupon.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_member_coupon, memberCoupon, "");
            //会员折扣 
            string memberDiscount = cbxMemberDiscountRate.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_memberDiscount, memberDiscount, "");
            //消费 
            string conExpenses = cbxConExpenses.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_conExpenses, conExpenses, "");
            //房间费 
            string roomCharge = cbxRoomCharge.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_roomCharge, roomCharge, "");
            //服务费 
            string serviceCharge = cbxServiceCharge.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_serviceCharge, serviceCharge, "");
            //房间抵扣
            string roomGDMoney = cbxRoomGDMoney.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_room_gd_Money, roomGDMoney, "");
            // These amounts are still saved when their checkboxes are collapsed; the Loaded
            // handler makes them visible only for Version_4A.
            string plMoney = cbxPLMoney.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_plMoney, plMoney, "");
            string qcMoney = cbxQCMoney.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_qcMoney, qcMoney, "");
            string dxcMoney = cbxDXCMoney.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_dxcMoney, dxcMoney, "");

            //开台时间
            string opentableTime = cbxOpenTableTime.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_openTableTime, opentableTime, "");
            //消费时间
            string consumptionTime = cbxConsumptionTime.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_consumptionTime, consumptionTime, "");
            //打印出单人
            string billingOperator = cbxOperator.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_print_billing_operator, billingOperator, "");
            //打印收银员
            string billingCashier = cbxCashier.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_print_billing_cashier, billingCashier, "");
            //打印组号
            string printgroupNumber = cbxGroupNumber.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_groupNumber, printgroupNumber, "");
            //打印退单
            string printreturnItem = cbxReturnItem.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_returnItem, printreturnItem, "");
            //天梯竞赛
            string printladderPlayer = cbxLadderPlayerInfo.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_ladderplayer, printladderPlayer, "");

            // Stored under the key for including the title statement on the bill, next to the
            // separate branch-statement flag saved below.
            string titleStatement = TitleContainStatement.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_contain_title, titleStatement, "");
            //打印商品备注
            string printitemRemake = cbxPrintItemRemake.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_item_remake, printitemRemake, "");
            //是否包含总店/分店描述
            string branchStatement = TitleContainStatementBranch.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_contain_title_branch, branchStatement, "");
            // Leading and trailing spaces are removed before saving. A blank box is stored as an
            // empty string rather than skipped.
            string welcome = txtWelcome.Text.Trim();

            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_bills_print_welcome, welcome, "");

            //是否打印时间
            string printingTime = cbxBillingTime.IsChecked == true ? "1" : "0";
            // The print-time and default-info-size flags are saved after the welcome text, but
            // they use the same checkbox-to-"1"/"0" rule.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_print_billing_time, printingTime, "");
            //默认信息字号
            string defaultInfoSize  = cbxDefaultInfoSize.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_default_info_size, defaultInfoSize, "");

            //是否打印套餐内容
            string packageItem = cbxPrintPackageItem.IsChecked == true ? "1" : "0";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_package_item, packageItem, "");

            #endregion

            //打印基本设置
            if (cmbPrintBaseSize.SelectedItem != null)
            {
                // Items are boxed ints added in the Loaded handler, so ToString gives plain
                // digits; for example, selecting 12 stores "12". When nothing is selected, this
                // block is skipped and the stored size is left unchanged.
                string baseSize = cmbPrintBaseSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_print_base_size, baseSize, "");
            }
            // Same rule for the order-info size: it is written only when an item is selected.
            if (cmbPrintOrderInfoSize.SelectedItem != null)
            {
                string printinfoSize = cmbPrintOrderInfoSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_print_order_info_size, printinfoSize, "");
            }

            // Same rule for the member-info size.
            if (cmbPrintMemInfoSize.SelectedItem != null)
            {
                string menbinfoSize = cmbPrintMemInfoSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_print_mem_info_size, menbinfoSize, "");
            }
            // Same rule for the title size; an empty selection keeps whatever value was stored
            // before.
            if (cmbPrintTitleSize.SelectedItem != null)
            {
                string printtitleSize = cmbPrintTitleSize.SelectedItem.ToString();

                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_print_title_size, printtitleSize, "");
            }


            // Success depends only on the shop-address write captured earlier. Every other setting
            // has already been written by this point whatever the outcome, and nothing is undone
            // on failure.
            if (prt)
            {


                // Records which user, by name and number, changed the bill settings; the final
                // argument is passed as 0.
                SystemLogger.InsertLoggerToSystem("计费设置", "用户【" + PublicVariables.CurrentUser.v_name + "/" + PublicVariables.CurrentUser.v_no + "】修改计费账单设置成功！", 0);

                // The window closes only after a successful save. On failure it stays open with
                // the user's edits still in place.
                this.Close();
            }
            else
            {
                // On failure, a system message box reports that saving failed, and the user can
                // press save again.
                MessageBoxHelper.ShowMessageWindow("系统", "保存失败");
            }
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing anything. Settings are stored only in the save handler, so
            // any edits made in the window are dropped.
            this.Close();
        }
        /// <summary>
        /// Prepares the window in a required order: version-specific visibility and labels first,
        /// then the font-size lists, then the stored values. Binding must come after the lists are
        /// filled, because a stored size can only be selected if an equal item already exists in
        /// its list.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Baseline before the version switch: the two amount boxes start hidden and
            // server-name starts shown. Only the Version_4A branch makes the amounts visible
            // again.
            this.cbxPLMoney.Visibility = Visibility.Collapsed;
            this.cbxQCMoney.Visibility = Visibility.Collapsed;
            this.cbxServerName.Visibility = Visibility.Visible;

            // Each branch adjusts the baseline for one software version. Versions without their
            // own case fall through to the default branch, which hides and renames the same
            // controls as Version_4A but leaves the amount boxes hidden.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Version_kt:
                    //开台时间
                    string kopenTableTime = ConfigManager.Instance.GetSettingValueByKey(Constants.openTableTime);
                    if (string.IsNullOrEmpty(kopenTableTime))
                    {
                        this.cbxOpenTableTime.Visibility = Visibility.Collapsed;
                    }
                    else if (!string.IsNullOrEmpty(kopenTableTime) && kopenTableTime != "1")
                    {
                        this.cbxOpenTableTime.Visibility = Visibility.Collapsed;
                    }
                    break;
                // These three versions keep the baseline unchanged.
                case SoftVersionType.Version_ds:
                case SoftVersionType.Version_qp:
                case SoftVersionType.Version_yl:
                    break;
                // Version_dz hides the open-table time, the amount box saved under the dxcMoney
                // key and the hand-number box, but keeps their stored values.
                case SoftVersionType.Version_dz:
                    this.cbxOpenTableTime.Visibility = Visibility.Collapsed;
                    this.cbxDXCMoney.Visibility = Visibility.Collapsed;
                    this.cbxHandNo.Visibility = Visibility.Collapsed;
                    break;
                // Version_4A shows the two amount boxes that are hidden by default, hides the
                // dxcMoney box and clears and hides hand number and group number.
                case SoftVersionType.Version_4A:
                    {
                        this.cbxPLMoney.Visibility = Visibility.Visible;
                        this.cbxQCMoney.Visibility = Visibility.Visible;
                        cbxDXCMoney.Visibility = Visibility.Collapsed;

                        ////手牌控制
                        this.cbxHandNo.IsChecked = false;
                        this.cbxHandNo.Visibility = Visibility.Collapsed;
                        ////组积分控制
                        this.cbxGroupNumber.IsChecked = false;
                        this.cbxGroupNumber.Visibility = Visibility.Collapsed;

                        // Only the displayed text changes here; these checkboxes still save under
                        // the same open-table-time and server keys.
                        cbxOpenTableTime.Content = "包房时间";
                        cbxServer.Content = "开单员";
                        cbxServer.IsChecked = false;
                        // Version_4A sets the ladder-player box visible explicitly; other branches
                        // leave it as the XAML defines it.
                        cbxLadderPlayerInfo.Visibility = Visibility.Visible;
                        break;

                    }
                // Any version not listed above gets the same hand-number, group-number and
                // relabelling changes as Version_4A, but without showing the two amount boxes or
                // the ladder box.
                default:
                    ////手牌控制
                    this.cbxHandNo.IsChecked = false;
                    this.cbxHandNo.Visibility = Visibility.Collapsed;
                    ////组积分控制
                    this.cbxGroupNumber.IsChecked = false;
                    this.cbxGroupNumber.Visibility = Visibility.Collapsed;

                    cbxOpenTableTime.Content = "包房时间";
                    cbxServer.Content = "开单员";
                    cbxServer.IsChecked = false;
                    break;
            }
            // Fills all four size lists with the same 15 boxed ints, i + 8 for i from 0 to 14,
            // giving 8 to 22. These items must exist before the binding below sets SelectedItem,
            // and they are what the save handler turns back into strings.
            for (int i = 0; i < 15; i++)
            {                
                this.cmbPrintBaseSize.Items.Add(i + 8);
                this.cmbPrintOrderInfoSize.Items.Add(i + 8);
                this.cmbPrintMemInfoSize.Items.Add(i + 8);
                this.cmbPrintTitleSize.Items.Add(i + 8);
            }
          
            //绑定
            OnBindBillParameter();
        }

        /// <summary>
        /// Copies stored settings into the controls. It is called only at the end of the Loaded
        /// handler, after the size lists are filled, so it overwrites any IsChecked value that the
        /// version switch set just before. Most flags come back as booleans from GetParamSetting or
        /// GetParamSettingDefault, while the server-name flag and the four sizes are read as raw
        /// strings.
        /// </summary>
        private void OnBindBillParameter()
        {
            //是否打印服务员
            bool server = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_server, "");
            cbxServer.IsChecked = server;
            // This flag is read as a raw string rather than a boolean; empty and "0" mean
            // unchecked, and anything else means checked.
            string sever_number = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bills_print_server_name, "");
            if (string.IsNullOrEmpty(sever_number) || sever_number == "0")
            {
                cbxServerName.IsChecked = false;
            }
            else
            {
                cbxServerName.IsChecked = true;
            }
            //是否打印积分
            bool jifen = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_jifen, "");
            cbxJifen.IsChecked = jifen;
            //是否打印合计积分
            bool totajifen = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totajifen, "");
            cbxTotalJifen.IsChecked = totajifen;
            //是否打印上次余额
            bool lastmoney = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_lastmoney, "");
            cbxLastMoney.IsChecked = lastmoney;
            //是否打印合计余额
            bool totalmoney = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totalmoney, "");
            cbxTotalMoney.IsChecked = totalmoney;
            //是否打印商家电话
            bool shoptel = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shoptel, "");
            cbxShopTel.IsChecked = shoptel;
            //是否打印地址
            bool shopaddr = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shopaddr, "");
            cbxShopAddr.IsChecked = shopaddr;
            //是否打印台号
            bool roomname = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_roomname, "");
            cbxRoomName.IsChecked = roomname;
            //是否打印手牌
            bool handNo = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_handno, "");
            cbxHandNo.IsChecked = handNo;
            //是否打印手牌名称
            bool handName = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_handname, "");
            cbxPrintHandName.IsChecked = handName;

          

            //是否打印剩余服务时间
            bool remainingServer = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_remaining_server, "");
            cbxRemainingServer.IsChecked = remainingServer;
            //是否打印会员等级
            bool memberType = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_membertype, "");
            cbxMemberType.IsChecked = memberType;
            //是否打印会员券
            bool memberCoupon = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_member_coupon, "");
            cbxMemberCoupon.IsChecked = memberCoupon;
            //是否打印会员折扣
            bool memberDiscount = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_memberDiscount, "");
            cbxMemberDiscountRate.IsChecked = memberDiscount;
            //是否打印消费
            bool conExpenses = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_conExpenses, "");
            cbxConExpenses.IsChecked = conExpenses;
            //是否打印房间费
            bool roomCharge = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_roomCharge, "");
            cbxRoomCharge.IsChecked = roomCharge;
            //是否打印服务费
            bool serviceCharge = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_serviceCharge, "");
            cbxServiceCharge.IsChecked = serviceCharge;
            //是否打印房间抵扣券
            bool roomGdMoney = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_room_gd_Money, "");
            cbxRoomGDMoney.IsChecked = roomGdMoney;
            //是否打印赔付金额
            bool plMoney = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_plMoney, "");
            // These two flags are bound whatever the version, even though their checkboxes stay
            // collapsed outside Version_4A.
            cbxPLMoney.IsChecked = plMoney;
            //是否打印确操金额
            bool qcMoney = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_qcMoney, "");
            cbxQCMoney.IsChecked = qcMoney;
            //是否打印赊账金额
            bool dxcMoney = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_dxcMoney, "");
            cbxDXCMoney.IsChecked = dxcMoney;

            //是否打印开台时间
            bool opentableTime = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_openTableTime, "");
            cbxOpenTableTime.IsChecked = opentableTime;
            //是否打印消费时间
            bool consumptionTime = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_consumptionTime, "");
            cbxConsumptionTime.IsChecked = consumptionTime;
            //打印出单人
            bool billingOperator = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_print_billing_operator, "");
            cbxOperator.IsChecked = billingOperator;
            //打印收银员
            bool billingCashier = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_print_billing_cashier, "");
            cbxCashier.IsChecked = billingCashier;
            //打印组号
            bool groupNumber = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_groupNumber, "");
            cbxGroupNumber.IsChecked = groupNumber;
            //打印退单
            bool returnItem = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_returnItem, "");
            cbxReturnItem.IsChecked = returnItem;
            //打印天梯竞赛
            bool ladderPlayer = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_ladderplayer, "");
            cbxLadderPlayerInfo.IsChecked = ladderPlayer;

            //是否打印商品备注
            bool cabinetCategory = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_item_remake, "");
            cbxPrintItemRemake.IsChecked = cabinetCategory;
            //自定义模板欢迎语
            this.txtWelcome.Text = FrontOfficeParameterSetting.GetParamSettingWelcome(FrontOfficeParameterSetting.v_bills_print_welcome, "");

            // The title and branch statement flags load into the two TitleContainStatement
            // checkboxes, matching the keys the save handler writes for them.
            bool BilltitleStatement = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_contain_title, "");
            TitleContainStatement.IsChecked = BilltitleStatement;
            bool BillbranchStatement = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_contain_title_branch, "");
            TitleContainStatementBranch.IsChecked = BillbranchStatement;
            //是否打印时间
            bool printingTime = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_print_billing_time, "");
            cbxBillingTime.IsChecked = printingTime;
            //默认信息字号
            bool defaultInfoSize = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_default_info_size, "");
            cbxDefaultInfoSize.IsChecked = defaultInfoSize;
            //是否打印套餐内容
            bool packageItem = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_package_item, "");
            cbxPrintPackageItem.IsChecked = packageItem;
            //显示字体大小
            string printBaseSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_base_size, "");
            // Each stored size string is converted to an int and used as the selected item. It is
            // matched against the boxed ints 8 to 22 by value. For example, "12" selects 12, while
            // a size outside that range leaves the list without a selection, so saving will not
            // overwrite that stored size.
            cmbPrintBaseSize.SelectedItem = printBaseSize.ConvertStringToInt();
            string printOrderInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size, "");
            // Same conversion and range rule for the order-info size list.
            cmbPrintOrderInfoSize.SelectedItem = printOrderInfoSize.ConvertStringToInt();

            string printMemInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_mem_info_size, "");
            // Same conversion and range rule for the member-info size list.
            cmbPrintMemInfoSize.SelectedItem = printMemInfoSize.ConvertStringToInt();


            string printTitleSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_title_size, "");
            // Same conversion and range rule for the title size list, the last of the four.
            cmbPrintTitleSize.SelectedItem = printTitleSize.ConvertStringToInt();
        }




    }
}

/*
 * Loads the front-desk receipt print options from FrontOfficeParameterSetting into this window's
 * checkboxes, font-size lists and welcome text, and writes them back when the user saves.
 * Window_Loaded runs the version setup first, because it hides or relabels controls for the
 * current soft version and fills the six font-size lists. The four loaders run after it, since
 * their size selections only match once those list items exist. Each saver writes every checkbox
 * of its section as "1" when checked and "2" otherwise. Save runs all four savers and then closes
 * the window; cancel closes it without writing anything.
 */
using System;
using System.Windows;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.Common;
using ElmeVia.Modules.StaticVariables;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.FrontSettings
{
    /// <summary>
    /// PrintSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrintSettingWindow
    {
        /// <summary>
        /// Only builds the XAML-defined controls. No setting is read here; all values are loaded
        /// later in Window_Loaded, so code that touches control state belongs there rather than in
        /// the constructor.
        /// </summary>
        public PrintSettingWindow()
        {
            InitializeComponent();
        }

        #region 窗口加载

        /// <summary>
        /// The order of these calls matters. SoftVesionInitialize must come first because it adds
        /// the 8–22 entries that FinancialPrintSetting and xfPrintConfigInitialize then select by
        /// value. If the loaders ran first, every size list would have no selection, and the savers
        /// would skip those keys.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //1、软件版本初始化
            SoftVesionInitialize();
            //2、点单打印设置
            FinancialPrintSetting();
            //3、消费打印设置
            xfPrintConfigInitialize();
            //4、开台打印设置
            printOpenConfigInitialize();
            //5、钟当班打印设置
            printEmpWorkConfigInitialize();
        }

        /// <summary>
        /// 软件版本初始化
        /// </summary>
        private void SoftVesionInitialize()
        {
            // Sets a baseline before the switch: the three checkboxes are hidden and cbxServerName
            // is shown. Among the cases below, only the 拔天酒馆 case makes the three checkboxes
            // visible again.
            cbxPLMoney.Visibility = cbxLadderPlayerInfo.Visibility = cbxQCMoney.Visibility = Visibility.Collapsed;
            cbxServerName.Visibility = Visibility.Visible;
            // Chooses the layout from the current soft version. Cases that only break keep the
            // baseline above together with whatever the XAML defines.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // In this version, the open-table-time checkbox stays in its XAML state only when
                // the config value is exactly "1".
                case SoftVersionType.暖庐版:
                    {
                        // Reads a raw config string, not a print parameter. Traced through the two
                        // branches: a null or "" value hides cbxOpenTableTime, as do "0" and "2",
                        // while "1" reaches neither branch and leaves the checkbox as it is.
                        var isShowSelectUserroom = ConfigManager.Instance.GetSettingValueByKey(Constants.是否选择会所);
                        if (string.IsNullOrEmpty(isShowSelectUserroom))
                        {
                            cbxOpenTableTime.Visibility = Visibility.Collapsed;
                        }
                        else if (!string.IsNullOrEmpty(isShowSelectUserroom) && isShowSelectUserroom != "1")
                        {
                            cbxOpenTableTime.Visibility = Visibility.Collapsed;
                        }
                        break;
                    }
                // These three versions keep the baseline with no extra changes, so the money and
                // player checkboxes stay hidden and the tabs stay visible.
                case SoftVersionType.当贝纳米版:
                case SoftVersionType.当贝纳米私人版:
                case SoftVersionType.京江名苑版:
                    break;
                // Hides the two employee print tabs as well as three bill checkboxes. The controls
                // still exist, so the loaders still fill them and the savers still write their
                // keys.
                case SoftVersionType.粟广通用版:
                    tabEmpUpClock.Visibility = Visibility.Collapsed;
                    tabEmpWork.Visibility = Visibility.Collapsed;
                    cbxDXCMoney.Visibility = Visibility.Collapsed;
                    cbxHandNo.Visibility = Visibility.Collapsed;
                    cbxOpenTableTime.Visibility = Visibility.Collapsed;
                    break;
                // Hides the same two tabs as the case above, and is the only case that shows the
                // PL money, ladder player and QC money checkboxes.
                case SoftVersionType.拔天酒馆:
                    tabEmpUpClock.Visibility = Visibility.Collapsed;
                    tabEmpWork.Visibility = Visibility.Collapsed;
                    cbxPLMoney.Visibility = cbxLadderPlayerInfo.Visibility = cbxQCMoney.Visibility = Visibility.Visible;
                    cbxDXCMoney.Visibility = Visibility.Collapsed;
                    // FinancialPrintSetting runs after this method and assigns IsChecked on
                    // cbxHandNo, cbxGroupNumber and cbxServer from the stored settings. Those
                    // stored values are what the window ends up holding and saving.
                    cbxHandNo.IsChecked = false;
                    cbxHandNo.Visibility = Visibility.Collapsed;
                    cbxGroupNumber.IsChecked = false;
                    cbxGroupNumber.Visibility = Visibility.Collapsed;
                    // Changes only the displayed text. The checkbox is still loaded from and saved
                    // to i_bill_print_openTableTime.
                    cbxOpenTableTime.Content = "刷卡间日期";
                    cbxServer.Content = "服务员：";
                    cbxServer.IsChecked = false;
                    break;
                // Any version not listed above gets the same hand-number, group and server changes
                // as 拔天酒馆. It keeps both employee tabs and cbxDXCMoney visible, and leaves the
                // three money and player checkboxes hidden.
                default:
                    {
                        cbxHandNo.IsChecked = false;
                        cbxHandNo.Visibility = Visibility.Collapsed;
                        cbxGroupNumber.IsChecked = false;
                        cbxGroupNumber.Visibility = Visibility.Collapsed;
                        cbxOpenTableTime.Content = "刷卡间日期";
                        cbxServer.Content = "服务员：";
                        cbxServer.IsChecked = false;
                        break;
                    }
            }

            // Fills each of the six size lists with 15 boxed ints: i = 0..14 plus 8 gives 8
            // through 22. Because the items are ints, the loaders must select them with an int,
            // not with the stored string.
            for (int i = 0; i < 15; i++)
            {
                cmbPrintBaseSize.Items.Add(i + 8);
                cmbPrintOrderInfoSize.Items.Add(i + 8);
                cmbPrintMemInfoSize.Items.Add(i + 8);
                cmbPrintTitleSize.Items.Add(i + 8);
                cmbPrintOrderBaseSize.Items.Add(i + 8);
                cmbPrintOrderShopSize.Items.Add(i + 8);
            }
        }

        /// <summary>
        /// 点单打印设置加载
        /// </summary>
        private void FinancialPrintSetting()
        {
            //服务员
            cbxServer.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_server);
            //服务员名称
            string serverName = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bills_print_server_name);
            // The server-name box is unchecked only for an empty value or "2". Any other stored
            // value, such as "1", checks it. Saving then normalizes the value to "1" or "2".
            if (string.IsNullOrEmpty(serverName) || serverName == "2")
            {
                cbxServerName.IsChecked = false;
            }
            else
            {
                cbxServerName.IsChecked = true;
            }

            // These six bill options are read through GetParamSetting, the same helper cbxServer
            // uses. The options after them use GetParamSettingDefault.
            cbxJifen.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_jifen);
            cbxTotalJifen.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totajifen);
            cbxLastMoney.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_lastmoney);
            cbxTotalMoney.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totalmoney);
            cbxShopTel.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shoptel);
            cbxShopAddr.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shopaddr);

            // From here on, the bill options are read through GetParamSettingDefault. Each one has
            // a matching write in FinancialPrintSave under the same key, so a new option needs a
            // line in both methods to round-trip.
            cbxRoomName.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_roomname);
            cbxHandNo.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_handno);
            cbxPrintHandName.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_handname);
            cbxRemainingServer.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_remaining_server);
            cbxMemberType.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_membertype);
            cbxMemberCoupon.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_member_coupon);
            cbxMemberDiscountRate.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_memberDiscount);
            cbxConExpenses.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_conExpenses);
            cbxRoomCharge.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_roomCharge);
            cbxServiceCharge.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_serviceCharge);
            cbxRoomGDMoney.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_room_gd_Money);
            cbxQCMoney.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_qcMoney);
            cbxDXCMoney.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_dxcMoney);
            // Loaded even when version setup hid the checkbox, so its stored value is kept and
            // written back unchanged on save.
            cbxOpenTableTime.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_openTableTime);
            cbxConsumptionTime.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_consumptionTime);
            cbxBillingTime.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_print_billing_time);
            cbxOperator.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_print_billing_operator);
            cbxCashier.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_print_billing_cashier);
            cbxGroupNumber.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_groupNumber);
            cbxReturnItem.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_returnItem);
            cbxPLMoney.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_plMoney);
            cbxLadderPlayerInfo.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_ladderplayer);
            cbxPrintItemRemake.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_item_remake);

            //欢迎语
            txtWelcome.Text = FrontOfficeParameterSetting.GetParamSettingWelcome(FrontOfficeParameterSetting.v_bills_print_welcome);

            // These two title checkboxes are written back through i_bill_print_contain_title and
            // i_bill_print_contain_title_branch in FinancialPrintSave.
            TitleContainStatement.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_contain_title);
            TitleContainStatementBranch.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_contain_title_branch);
            cbxDefaultInfoSize.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_default_info_size);
            cbxPrintPackageItem.IsChecked = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_package_item);

            //字体大小
            string baseSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_base_size);
            // Converts the stored text to int so it can equal one of the boxed int items. For
            // example, "12" becomes 12 and selects that entry. A value outside 8–22 matches no
            // entry, so the list has no selection, and FinancialPrintSave leaves that key
            // unwritten.
            cmbPrintBaseSize.SelectedItem = DataExtensions.ConvertObjectToInt(baseSize);
            string orderInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size);
            cmbPrintOrderInfoSize.SelectedItem = DataExtensions.ConvertObjectToInt(orderInfoSize);
            string memInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_mem_info_size);
            cmbPrintMemInfoSize.SelectedItem = DataExtensions.ConvertObjectToInt(memInfoSize);
            string titleSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_title_size);
            cmbPrintTitleSize.SelectedItem = DataExtensions.ConvertObjectToInt(titleSize);
        }

        /// <summary>
        /// 消费打印设置加载
        /// </summary>
        private void xfPrintConfigInitialize()
        {
            // Every consumption-print option is read through GetParamSetting. Each key here is
            // written back in xfPrintConfigSave in the same order.
            cbxXfPrintBillNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_billNo);
            cbxXfPrintRoomNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_roomNo);
            cbxXfPrintHandNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_handNo);
            cbxXfPrintOperator.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_operator);
            cbxXfPrintTime.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_time);
            cbxXfPrintRemarks.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_remarks);
            cbxXfPrintHandName.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_HandName);
            cbxXfPrintTel.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_tel);
            cbxXfPrintAdress.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_adress);

            // Uses the same int matching as the bill sizes, for the two size lists on this
            // section. Their keys carry an i_ prefix but hold numeric text such as "10".
            string baseSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_xf_print_base_size);
            cmbPrintOrderBaseSize.SelectedItem = DataExtensions.ConvertObjectToInt(baseSize);
            string shopSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_xf_print_shop_info_size);
            cmbPrintOrderShopSize.SelectedItem = DataExtensions.ConvertObjectToInt(shopSize);
        }

        /// <summary>
        /// 开台打印设置加载
        /// </summary>
        private void printOpenConfigInitialize()
        {
            // Every open-table option is read through GetParamSetting and written back in
            // printOpenConfigSave under the same key.
            cbxEmpPrintBillNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_billNo);
            cbxEmpPrintRoomNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_roomNo);
            cbxEmpPrintHandNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_handNo);
            cbxEmpPrintOperator.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_operator);
            cbxEmpPrintTime.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_time);
            cbxEmpPrintTel.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_tel);
            cbxEmpPrintAdress.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_adress);
            // cbxServerNo is paired with i_emp_print_staff_no, a different key from the staff-name
            // checkbox below it.
            cbxServerNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_staff_no);

            //员工姓名只在明确设置为打印时勾选
            bool printStaffName = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_print_staff_name);
            // The same key is read twice, once as a flag and once as its raw text, so the check
            // below can require both.
            string staffNameValue = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_emp_print_staff_name);
            // Checks the box only when the raw value is exactly "1" and the flag read is also
            // true. For example, raw "2", an empty value or a false flag all leave it unchecked.
            // Saving a checked box writes "1", which meets this rule on the next load.
            if (staffNameValue == "1" && printStaffName)
            {
                cbxServerStaffName.IsChecked = printStaffName;
            }
            else
            {
                cbxServerStaffName.IsChecked = false;
            }
        }

        /// <summary>
        /// 钟当班打印设置加载
        /// </summary>
        private void printEmpWorkConfigInitialize()
        {
            // Loads the six employee-work options. This tab may be hidden by version setup, but
            // these keys are still read here and written in printEmpWorkConfigSave.
            cbxEmpWorkBillNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_work_billNo);
            cbxEmpWorkRoomNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_work_roomNo);
            cbxEmpWorkHandNo.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_work_handNo);
            cbxEmpWorkEmpName.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_work_empName);
            cbxEmpWorkShopTel.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_work_shopTel);
            cbxEmpWorkShopAddress.IsChecked = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_emp_work_shopAddress);
        }

        #endregion 窗口加载

        #region 控件功能

        #region 保存

        /// <summary>
        /// Each saver reads only control state and writes its own keys, so their order does not
        /// change what is stored. Every saver runs before the window closes.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            //1、点单打印设置
            FinancialPrintSave();
            //2、消费打印设置
            xfPrintConfigSave();
            //3、开台打印设置
            printOpenConfigSave();
            //4、打印钟当班设置
            printEmpWorkConfigSave();
            // Closing comes last so that all four sections are written first. Cancel skips
            // straight to this step.
            this.Close();
        }

        /// <summary>
        /// 打印钟当班设置
        /// </summary>
        private void printEmpWorkConfigSave()
        {
            // IsChecked is a nullable bool. Convert.ToBoolean turns null, the indeterminate state,
            // into false, so only a checked box stores "1", and unchecked or indeterminate boxes
            // store "2". Every saver uses this same mapping.
            string printbillConfigValue = Convert.ToBoolean(cbxEmpWorkBillNo.IsChecked) ? "1" : "2";
            //保存单号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_work_billNo, printbillConfigValue);

            string printroomConfigValue = Convert.ToBoolean(cbxEmpWorkRoomNo.IsChecked) ? "1" : "2";
            //保存房间号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_work_roomNo, printroomConfigValue);
            string printhandConfigValue = Convert.ToBoolean(cbxEmpWorkHandNo.IsChecked) ? "1" : "2";
            //保存手牌号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_work_handNo, printhandConfigValue);

            string printEmpNameConfigValue = Convert.ToBoolean(cbxEmpWorkEmpName.IsChecked) ? "1" : "2";
            //保存员工姓名
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_work_empName, printEmpNameConfigValue);

            string printstelConfigValue = Convert.ToBoolean(cbxEmpWorkShopTel.IsChecked) ? "1" : "2";
            //保存联系方式
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_work_shopTel, printstelConfigValue);

            string printaddrConfigValue = Convert.ToBoolean(cbxEmpWorkShopAddress.IsChecked) ? "1" : "2";
            //保存门店地址
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_work_shopAddress, printaddrConfigValue);
        }

        /// <summary>
        /// 开台打印保存
        /// </summary>
        private void printOpenConfigSave()
        {
            // Writes the same eight keys that printOpenConfigInitialize reads, with the same
            // "1"/"2" mapping.
            string printbillConfigValue = Convert.ToBoolean(cbxEmpPrintBillNo.IsChecked) ? "1" : "2";
            //保存单号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_billNo, printbillConfigValue);

            string printroomConfigValue = Convert.ToBoolean(cbxEmpPrintRoomNo.IsChecked) ? "1" : "2";
            //保存房间号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_roomNo, printroomConfigValue);

            string printhandConfigValue = Convert.ToBoolean(cbxEmpPrintHandNo.IsChecked) ? "1" : "2";
            //保存手牌号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_handNo, printhandConfigValue);

            string printempnameConfigValue = Convert.ToBoolean(cbxEmpPrintOperator.IsChecked) ? "1" : "2";
            //保存操作员
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_operator, printempnameConfigValue);

            string printTimeConfigValue = Convert.ToBoolean(cbxEmpPrintTime.IsChecked) ? "1" : "2";
            //保存操作时间
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_time, printTimeConfigValue);

            string printStelConfigValue = Convert.ToBoolean(cbxEmpPrintTel.IsChecked) ? "1" : "2";
            //保存联系方式
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_tel, printStelConfigValue);

            string printAddrConfigValue = Convert.ToBoolean(cbxEmpPrintAdress.IsChecked) ? "1" : "2";
            //保存门店地址
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_adress, printAddrConfigValue);

            // cbxServerNo saves to i_emp_print_staff_no, matching how it was loaded.
            string printstaffnoConfigValue = Convert.ToBoolean(cbxServerNo.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_staff_no, printstaffnoConfigValue);

            // Saving checked as "1" sets both the raw value and the flag that the loader's
            // staff-name rule checks, so a checked box reloads as checked.
            string printstaffnameConfigValue = Convert.ToBoolean(cbxServerStaffName.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_emp_print_staff_name, printstaffnameConfigValue);
        }
        /// <summary>
        /// 消费打印保存
        /// </summary>
        private void xfPrintConfigSave()
        {
            // Writes the nine consumption-print checkbox keys that xfPrintConfigInitialize reads,
            // then the two size lists.
            string xf_printbillConfigValue = Convert.ToBoolean(cbxXfPrintBillNo.IsChecked) ? "1" : "2";
            //保存单号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_billNo, xf_printbillConfigValue);

            string xf_printroomConfigValue = Convert.ToBoolean(cbxXfPrintRoomNo.IsChecked) ? "1" : "2";
            //保存房间号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_roomNo, xf_printroomConfigValue);

            string xf_printhandConfigValue = Convert.ToBoolean(cbxXfPrintHandNo.IsChecked) ? "1" : "2";
            //保存手牌号
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_handNo, xf_printhandConfigValue);

            string xf_printempnameConfigValue = Convert.ToBoolean(cbxXfPrintOperator.IsChecked) ? "1" : "2";
            //保存操作员
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_operator, xf_printempnameConfigValue);

            string xf_printTimeConfigValue = Convert.ToBoolean(cbxXfPrintTime.IsChecked) ? "1" : "2";
            //保存操作时间
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_time, xf_printTimeConfigValue);

            string xf_printRemarksConfigValue = Convert.ToBoolean(cbxXfPrintRemarks.IsChecked) ? "1" : "2";
            //保存备注信息
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_remarks, xf_printRemarksConfigValue);

            string xf_printHandNameConfigValue = Convert.ToBoolean(cbxXfPrintHandName.IsChecked) ? "1" : "2";
            //保存手牌名称
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_HandName, xf_printHandNameConfigValue);

            string xf_printStelConfigValue = Convert.ToBoolean(cbxXfPrintTel.IsChecked) ? "1" : "2";
            //保存联系方式
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_tel, xf_printStelConfigValue);

            string xf_printAddrConfigValue = Convert.ToBoolean(cbxXfPrintAdress.IsChecked) ? "1" : "2";
            //保存门店地址
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_adress, xf_printAddrConfigValue);

            // Writes the size only when an entry is selected; otherwise the stored value stays as
            // it was. For example, choosing 14 writes "14", the ToString of the boxed int.
            if (cmbPrintOrderBaseSize.SelectedItem != null)
            {
                string basesize = cmbPrintOrderBaseSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_base_size, basesize);
            }

            if (cmbPrintOrderShopSize.SelectedItem != null)
            {
                string shopsize = cmbPrintOrderShopSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_xf_print_shop_info_size, shopsize);
            }
        }
        /// <summary>
        /// 点单打印保存
        /// </summary>
        private void FinancialPrintSave()
        {
            //是否打印服务员
            string printServerConfigValue = Convert.ToBoolean(cbxServer.IsChecked) ? "1" : "2";
            //保存服务员
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_server, printServerConfigValue);
            //服务员名称
            string serverName = Convert.ToBoolean(cbxServerName.IsChecked) ? "1" : "2";
            //保存服务员名称
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_server_name, serverName);

            //消费是否显示积分
            string jifen = Convert.ToBoolean(cbxJifen.IsChecked) ? "1" : "2";
            // The six options from here through the shop address are the ones the loader reads
            // through GetParamSetting.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_jifen, jifen);

            //消费是否显示总积分
            string totajifen = Convert.ToBoolean(cbxTotalJifen.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_totajifen, totajifen);

            //消费是否显示上次消费余额
            string lastmoney = Convert.ToBoolean(cbxLastMoney.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_lastmoney, lastmoney);

            //消费是否显示总余额
            string totalmoney = Convert.ToBoolean(cbxTotalMoney.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_totalmoney, totalmoney);

            //打印门店电话
            string shoptel = Convert.ToBoolean(cbxShopTel.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_shoptel, shoptel);

            //打印门店地址
            string shopaddr = Convert.ToBoolean(cbxShopAddr.IsChecked) ? "1" : "2";
            var shopAddrResult = FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_shopaddr, shopaddr);
            //打印房间名称
            string roomname = Convert.ToBoolean(cbxRoomName.IsChecked) ? "1" : "2";
            // From here on, the keys are those the loader reads through GetParamSettingDefault.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_roomname, roomname);

            //打印剩余服务
            string remainingServer = Convert.ToBoolean(cbxRemainingServer.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_remaining_server, remainingServer);

            //打印手牌编号
            string handno = Convert.ToBoolean(cbxHandNo.IsChecked) ? "1" : "2";
            // Written even when version setup hid cbxHandNo, so its stored value carries over
            // unchanged unless it was changed elsewhere.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_handno, handno);

            //打印手牌名称
            string handname = Convert.ToBoolean(cbxPrintHandName.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_handname, handname);

            //打印会员类型
            string membertype = Convert.ToBoolean(cbxMemberType.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_membertype, membertype);

            //打印会员卡券
            string coupon = Convert.ToBoolean(cbxMemberCoupon.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_member_coupon, coupon);

            //打印会员折扣率
            string memberDiscount = Convert.ToBoolean(cbxMemberDiscountRate.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_memberDiscount, memberDiscount);

            //打印消费费用
            string conExpenses = Convert.ToBoolean(cbxConExpenses.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_conExpenses, conExpenses);

            //打印是否打印客房费用
            string roomCharge = Convert.ToBoolean(cbxRoomCharge.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_roomCharge, roomCharge);

            //打印是否打印服务费
            string serviceCharge = Convert.ToBoolean(cbxServiceCharge.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_serviceCharge, serviceCharge);

            //打印GD中金额
            string gdMoney = Convert.ToBoolean(cbxRoomGDMoney.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_room_gd_Money, gdMoney);

            // cbxPLMoney is shown only for 拔天酒馆, but its key is written for every version from
            // whatever state it was loaded with.
            string plMoney = Convert.ToBoolean(cbxPLMoney.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_plMoney, plMoney);

            // The same applies to the QC money checkbox: it is visible only for 拔天酒馆 but saved for
            // all versions.
            string qcMoney = Convert.ToBoolean(cbxQCMoney.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_qcMoney, qcMoney);

            // Written even for the versions whose layout hides cbxDXCMoney.
            string dxcMoney = Convert.ToBoolean(cbxDXCMoney.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bills_print_dxcMoney, dxcMoney);

            //打印开台时间
            string opentable = Convert.ToBoolean(cbxOpenTableTime.IsChecked) ? "1" : "2";
            // Saved under the open-table key, whatever label version setup gave the checkbox.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_openTableTime, opentable);
            //打印消费时间
            string constable = Convert.ToBoolean(cbxConsumptionTime.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_consumptionTime, constable);

            //打印点单时间
            string billingTime = Convert.ToBoolean(cbxBillingTime.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_print_billing_time, billingTime);

            //打印点单人
            string billingOperator = Convert.ToBoolean(cbxOperator.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_print_billing_operator, billingOperator);

            //打印收银员
            string cashier = Convert.ToBoolean(cbxCashier.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_print_billing_cashier, cashier);

            //打印分组信息
            string groupNumber = Convert.ToBoolean(cbxGroupNumber.IsChecked) ? "1" : "2";
            // Also written when version setup hid cbxGroupNumber.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_groupNumber, groupNumber);

            //打印退单商品
            string printReturnCook = Convert.ToBoolean(cbxReturnItem.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_returnItem, printReturnCook);

            // This key is written on every save, although its checkbox is visible only for 拔天酒馆.
            string printLadderPlayerInfo = Convert.ToBoolean(cbxLadderPlayerInfo.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_ladderplayer, printLadderPlayerInfo);

            //打印商品备注
            string dishRemakePrint = Convert.ToBoolean(cbxPrintItemRemake.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_item_remake, dishRemakePrint);

            //标题包含设置
            string iscontaintitle = Convert.ToBoolean(TitleContainStatement.IsChecked) ? "1" : "2";
            // Writes the two title-content flags loaded into TitleContainStatement and
            // TitleContainStatementBranch.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_contain_title, iscontaintitle);
            string isContainTitleBranch = Convert.ToBoolean(TitleContainStatementBranch.IsChecked) ? "1" : "2";
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_contain_title_branch, isContainTitleBranch);

            // Trims leading and trailing whitespace before storing. For example, "  Welcome  "
            // becomes "Welcome", and a box holding only spaces stores an empty string.
            string welcome = txtWelcome.Text.Trim();
            // Stored under the same key the loader reads through GetParamSettingWelcome.
            var welcomeResult = FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_bills_print_welcome, welcome);

            //打印信息设置
            string contain_islandaddr_order = Convert.ToBoolean(cbxDefaultInfoSize.IsChecked) ? "1" : "2";
            // Writes the flag loaded into cbxDefaultInfoSize.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_default_info_size, contain_islandaddr_order);
            //是否打印套餐内容
            string isContainPackageItemOrder = Convert.ToBoolean(cbxPrintPackageItem.IsChecked) ? "1" : "2";
            // Writes the package-item flag loaded into cbxPrintPackageItem.
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_bill_print_package_item, isContainPackageItemOrder);

            //打印点单字体大小
            if (cmbPrintBaseSize.SelectedItem != null)
            {
                // Each of the four bill size lists is checked for a selection on its own, so one
                // list with no selection does not block writing the others.
                string basesize = cmbPrintBaseSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_print_base_size, basesize);
            }

            //打印消费信息字体大小
            if (cmbPrintOrderInfoSize.SelectedItem != null)
            {
                // Writes the order-info size as the selected int's text, for example "11".
                string basesize = cmbPrintOrderInfoSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_print_order_info_size, basesize);
            }

            //打印会员信息字体大小
            if (cmbPrintMemInfoSize.SelectedItem != null)
            {
                // Writes the member-info size only when that list has a selection.
                string basesize = cmbPrintMemInfoSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_print_mem_info_size, basesize);
            }
            //打印结账小票标题大小
            if (cmbPrintTitleSize.SelectedItem != null)
            {
                // Writes the title size only when that list has a selection.
                string basesize = cmbPrintTitleSize.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.v_print_title_size, basesize);
            }
        }

        #endregion 保存

        #region 取消
        /// <summary>
        /// Closes without calling any saver, so changes made in the window are not written. The
        /// next open reloads the stored values.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion 取消
        #endregion 控件功能
    }
}

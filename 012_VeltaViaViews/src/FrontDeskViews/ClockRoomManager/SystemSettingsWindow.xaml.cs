/*
 * Loads the front-desk clock, display, broadcast and print parameters into this settings window,
 * lets the user change them, and saves back only the values that changed. The constructor fills
 * the fixed combo-box entries. The Loaded handler then lists local printers and voice speeds
 * before InitOtherContrl reads each parameter key into a snapshot field and sets the matching
 * control, so the items exist before a stored index or text selects one. btnSave compares each
 * control with its snapshot, writes the keys that differ, logs six of them with the current user,
 * then closes the window. haveigonreNum is shared by the six display-zone Checked and Unchecked
 * handlers, which are attached only after loading and undo any check that would show more than
 * four zones.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// SystemSettingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingsWindow : FenteTia.Template.WindowBase
    {
        #region  参数定义
        //标识是时钟管理过来的
        private bool isFromClockWindow = false;

        //时钟排列方式
        int paraIdenticalSortway = 0;
        //下钟回牌方式
        int paraClockReceiveSkip = 0;
        //点钟设置
        int paraClockSetPointClock = 0;
        //轮钟设置
        int paraClockBeginWheel = 2;
        //选钟设置
        int paraClockSelectClock = 0;
        //Call钟设置
        int paraClockCallClock = 0;
        //加班设置
        int paraClockRule = 0;
        //加钟设置
        int paraClockJiaSetPointClock = 0;

        //员工自动排序
        int passiveArrangSwitch = -1;
        //批量创建排钟时小类项不可单击
        int SmallItemsClick = 0;
        //启动服务端就派服务生
        int iSentKxWaiter = 0;
        //排钟时间不排序
        int paraAskIsShowRoom = 0;

        /// <summary>
        /// Snapshot of the stored index for cmbRowClockNumber. btnSave writes i_click_number_type
        /// only when the combo's SelectedIndex no longer equals this number.
        /// </summary>
        int idRowClockNumber = 0;
        /// <summary>
        /// Stored v_card_insertion_allowed flag. The -1 start is replaced in InitOtherContrl when
        /// the window loads, so the comparison on save uses the converted stored value and not this
        /// default.
        /// </summary>
        int izCardInsertionAllowed = -1;

        //数据库中行牌方式,初始化的时候用
        int d_bdhzpldfs = -1;

        //数据库中排钟方式
        int d_dzsz = -1;

        //技师下钟回牌情况
        int d_jsxzhp = -1;
        //技师换钟回牌情况
        int d_jshzhp = -1;

        //数据库中班次重叠
        int d_shifOverlap = -1;

        //加钟不累计金额与钟数
        int d_addClockAmountNoAccumulate = 0;
        //Call钟/选钟自动加一位排钟
        int d_callSelectClockAddOneWheel = 0;

        //显示轮钟区
        int d_lunclk = 0;
        //显示点钟区
        int d_dianclock = 0;
        //显示加班区
        int d_jiaban = 0;
        //显示Call钟区
        int d_call = 0;
        //显示选钟区
        int d_xuanzhong = 0;
        //显示加钟区
        int d_jiaClock = 0;

        //已勾选显示的钟区数量
        int haveigonreNum = 0;

        //行牌排钟钟序排序是否按类型轮派
        int paraSortClockwayNo = 0;

        //等钟表示
        int paraClockWaitFor = 0;

        //步钟钟是第一步下一步 0 下一步 1第一步
        int paraWaitfirst = 0;

        //互斥房上钟
        int paraBackClockHint = 0;

        /// <summary>
        /// Snapshot of i_pre_sent_emp_setting. On load, 1 checks TzxRadioButtonXiaZhongTimeYuPai, 2
        /// checks TzxRadioButtonXiaZhongAmountYuPai, and any other value checks
        /// TzxRadioButtonXiaZhongYuPai. btnSave maps the three buttons back to 1, 2 and 0.
        /// </summary>
        int d_yuPaiSetting = 0;

        /// <summary>
        /// Stored index of the receipt format in cmbCasherBill (i_print_format). It is compared
        /// with SelectedIndex on save, so the order in which InitControlItem adds the format
        /// entries defines what each stored number means.
        /// </summary>
        int caegoryNameorno = -1;

        //员工头顶是否显示点钟号
        int d_showEmpCallNum = 0;

        //窗体宽
        int d_empareawidth = 0;
        //窗体高
        int d_empareaheight = 0;
        //是否显示部门
        int d_showDepartment = -1;
        //是否显示课休
        int ShowKX = 0;
        //是否显示排工
        int ShowPG = 0;
        //是否显示赏罚
        int ShowSZ = 0;
        //是否显示休假
        int ShowXB = 0;
        //是否显示小计
        int ShowXJ = 0;
        //是否休息
        int ShowXX = 0;

        //后台播报
        public bool isBackstage = false;

        /// <summary>
        /// Stored i_broadcast_times, used directly as the index into cmbBroadcastTimes. That
        /// combo's entries are built for 0 to 10, so the index and the broadcast count are the same
        /// number.
        /// </summary>
        int BroadcastTimes = 0;
        /// <summary>
        /// Stored i_paiZhong_print flag. Only the value 1 checks cbPaiZhongPrint, and save writes 1
        /// or 0 when the box state differs from this number.
        /// </summary>
        int PrintTimes = -1;
        /// <summary>
        /// Stored i_play_clock_itme flag mirrored by TzxCheckBoxPlayItemName. btnSave copies the
        /// new 0 or 1 into it before writing the key.
        /// </summary>
        int PlayItemName = 0;
        /// <summary>
        /// Stored i_play_clock_itme_way flag mirrored by TzxCheckBoxPlayItemWay, handled the same
        /// way as PlayItemName.
        /// </summary>
        int PlayItemWay = 0;

        //播报语速
        int d_voiceSpeed = 0;

        /// <summary>
        /// Printer name currently held in the parameter store. InitOtherContrl fills it either from
        /// the stored key or from the first local printer it persists. btnSave writes
        /// cmbPrinterName's item only when its text differs from this string.
        /// </summary>
        string v_print_name = "";

        /// <summary>
        /// Stays -1 when the i_print_count key returns null. In that case any selected page-count
        /// entry that parses to another number differs from it and is written on save.
        /// </summary>
        int d_PrintPageCount = -1;

        /// <summary>
        /// Numeric form of i_play_room_way. RadioButtonRoomName is checked by a text comparison
        /// with Constants.One, while save compares the button's 0 or 1 with this converted number.
        /// </summary>
        int v_play_room_way = 0;

        /// <summary>
        /// Starts at 1 and is forced back to 1 when the stored i_play_handno is null or empty. This
        /// matches the checked default of TzxCheckBoxPlayHandNo, so an empty key is written only if
        /// the user clears the box.
        /// </summary>
        int v_play_handno = 1;
        #endregion

        #region
        /// <summary>
        /// Item lists are filled right after InitializeComponent, before Loaded runs
        /// InitOtherContrl. That method selects entries by index or by text, and it would find
        /// empty combo boxes if the lists were not filled first.
        /// </summary>
        public SystemSettingsWindow()
        {
            InitializeComponent();
            this.InitControlItem();
        }
        /// <summary>
        /// 构造一个参数，标识改窗口是从时钟管理调过来
        /// </summary>
        /// <param name="isFromClockWindow"></param>
        public SystemSettingsWindow(bool isFromClockWindow)
            : this()
        {
            // Runs after the chained parameterless constructor, so the controls and their fixed
            // combo items already exist when the flag is set.
            this.isFromClockWindow = isFromClockWindow;
        }
        #endregion

        #region  事件

        /// <summary>
        /// ButtonDepartment is set to Hidden rather than Collapsed. It keeps its layout space, so
        /// the surrounding panel does not shift when the option is toggled.
        /// </summary>
        private void TzxCheckBoxSelectDepartmentShow_Click(object sender, RoutedEventArgs e)
        {
            if (TzxCheckBoxSelectDepartmentShow.IsChecked == true)
            {
                ButtonDepartment.Visibility = Visibility.Visible;

            }
            else
            {
                ButtonDepartment.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Opens SelectDepartmentWindow modally, with this window as owner so it stays on top of
        /// the settings window. The dialog result is not read here.
        /// </summary>
        private void ButtonDepartment_Click(object sender, RoutedEventArgs e)
        {
            SelectDepartmentWindow window = new SelectDepartmentWindow();
            window.Owner = this;
            window.ShowDialog();
        }
        /// <summary>
        /// 窗口界面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Printers are listed before InitOtherContrl so that a stored printer name can be
            // selected from cmbPrinterName's items. When no name is stored, the first listed
            // printer is persisted instead.
            this.SystemType();
            // isBackstage is a public field, not a constructor parameter. A caller must set it
            // after construction and before the window loads for these four panels to collapse.
            if (isBackstage)
            {
                wpDepartmentShow.Visibility = System.Windows.Visibility.Collapsed;
                wpEmpWidth.Visibility = Visibility.Collapsed;
                wpNotes.Visibility = System.Windows.Visibility.Collapsed;
                wpBroadcastTimes.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Fills cmbVoiceSpeed with the strings -5 to 5. InitOtherContrl then selects the
            // stored speed among these entries, so this call has to come first.
            this.GetVoiceSpeedValue();
            // Reads every stored parameter into its snapshot field and control. btnSave later
            // compares the controls against these snapshots to decide which keys to write.
            this.InitOtherContrl();

            // The zone-checkbox handlers are attached only after InitOtherContrl has set their
            // IsChecked values. Attached earlier, each programmatic check could raise Checked and
            // add to haveigonreNum on top of the manual count made while loading, so three stored
            // zones would count as six.
            this.cbShowLunClock.Checked += new RoutedEventHandler(cbShowLunClock_Checked);
            this.cbShowLunClock.Unchecked += new RoutedEventHandler(cbShowLunClock_UnChecked);
            this.cbShowDianClock.Checked += new RoutedEventHandler(cbShowDianClock_Checked);
            this.cbShowDianClock.Unchecked += new RoutedEventHandler(cbShowDianClock_UnChecked);
            this.cbShowJiaBan.Checked += new RoutedEventHandler(cbShowJiaBan_Checked);
            this.cbShowJiaBan.Unchecked += new RoutedEventHandler(cbShowJiaBan_UnChecked);
            this.cbShowCallClock.Checked += new RoutedEventHandler(cbShowCallClock_Checked);
            this.cbShowCallClock.Unchecked += new RoutedEventHandler(cbShowCallClock_UnChecked);
            this.cbShowSelectClock.Checked += new RoutedEventHandler(cbShowSelectClock_Checked);
            this.cbShowSelectClock.Unchecked += new RoutedEventHandler(cbShowSelectClock_UnChecked);
            this.cbShowJiaClock.Checked += new RoutedEventHandler(cbShowJiaClock_Checked);
            this.cbShowJiaClock.Unchecked += new RoutedEventHandler(cbShowJiaClock_UnChecked);

            // When automatic arrangement is off after loading, the collapsed layout from
            // TzxCheckBox609_UnChecked is applied directly. That handler reads neither argument,
            // so null is passed for both.
            if (this.cbAutomaticClockArrangement.IsChecked == false)
            {
                this.TzxCheckBox609_UnChecked(null, null);
            }
        }
        #endregion

        #region  初始化控件
        /// <summary>
        /// Adds the fixed entries of each combo box. Most stored settings are item indices, so each
        /// entry's position is its stored value. For cmbRowClockMode, index 0 is
        /// Constants.SingleClick and index 1 is Constants.DoubleClick, and inserting an entry ahead
        /// of them would change what every saved number selects.
        /// </summary>
        private void InitControlItem()
        {
            //记牌方式行牌排钟
            this.cmbRowClockNumber.Items.Add(Constants.CP);
            this.cmbRowClockNumber.Items.Add(Constants.RCP);
            //行牌方式
            this.cmbRowClockType.Items.Add(Constants.AutoTypeClock);//按排钟方式
            this.cmbRowClockType.Items.Add(Constants.ClockOrder);//按钟情顺序

            //排钟方式
            this.cmbRowClockMode.Items.Add(Constants.SingleClick);//单击排钟
            this.cmbRowClockMode.Items.Add(Constants.DoubleClick);//双击排钟
            this.cmbRowClockMode.Items.Add(Constants.MultipleClick);//多次排钟
            this.cmbRowClockMode.Items.Add(Constants.RapidMultipleClick);//快速多次排钟
            this.cmbRowClockMode.Items.Add(Constants.AccumulationMachinery);//积累排钟
            // The last two modes come only from constants. Their positions, 5 and 6, are the
            // numbers v_row_clock_mode stores for them.
            this.cmbRowClockMode.Items.Add(Constants.RowClockModeSix);
            this.cmbRowClockMode.Items.Add(Constants.RowClockModeSeven);
            //班次重叠
            this.cmbShifOverlap.Items.Add(Constants.ArrangeClock);
            // cmbShifOverlap follows the same rule: v_shif_overlap stores the position of the
            // chosen entry, 0 to 2.
            this.cmbShifOverlap.Items.Add(Constants.CheckInTime);
            this.cmbShifOverlap.Items.Add(Constants.Overlapping);

            //播报设计
            for (int i = 0; i < 11; i++)
            {
                // Adding the integer to Constants.Times builds eleven entries for i = 0 to 10.
                // SelectedIndex and the broadcast count are therefore the same number; for
                // example, index 3 is the entry built from 3.
                this.cmbBroadcastTimes.Items.Add(i + Constants.Times);
            }

            #region 打印设置

            //宽度
            this.cmbPrintPageCount.Items.Clear();
            // The list is cleared first so only these fixed entries are present. Save later runs
            // int.Parse on the selected entry's text, so each entry must read as an integer.
            this.cmbPrintPageCount.Items.Add(Constants.One);
            this.cmbPrintPageCount.Items.Add(Constants.Log50);
            this.cmbPrintPageCount.Items.Add(Constants.Log56);
            this.cmbPrintPageCount.Items.Add(Constants.Log58);
            this.cmbPrintPageCount.Items.Add(Constants.Log80);
            // Index 0 is shown until InitOtherContrl selects the stored i_print_count text. If the
            // key returns null, it stays selected.
            this.cmbPrintPageCount.SelectedIndex = 0;

            //单据格式

            this.cmbCasherBill.Items.Add(Constants.WindowsReceipt);
            this.cmbCasherBill.Items.Add(Constants.BWCheckOut);

            // This default is replaced by the stored i_print_format index in InitOtherContrl.
            this.cmbCasherBill.SelectedItem = Constants.WindowsReceipt;

            #endregion
        }

        /// <summary>
        /// Adds every name returned by LocalSystemPrinter.GetLocalPrinters to cmbPrinterName. If
        /// the lookup or an add throws, an error prompt is shown and loading continues, with
        /// cmbPrinterName holding whatever was added before the failure.
        /// </summary>
        private void SystemType()
        {
            try
            {
                List<string> localPrinters = ElmeVia.Modules.DeviceManager.LocalSystemPrinter.GetLocalPrinters();

                foreach (string printerName in localPrinters)
                {
                    this.cmbPrinterName.Items.Add(printerName);

                }
            }
            catch (Exception)
            {
                MessageBoxHelper.ShowError(Constants.PrinterExceptionPrompt, Constants.Prompt);
            }
        }

        /// <summary>
        /// 初始化控件点钟设置和班次重叠
        /// </summary>
        private void InitOtherContrl()
        {
            #region
            this.cbAutomaticClockArrangement.IsChecked = true;
            // This flag comes from FrontOfficeParameterSetting's device settings. The other keys
            // in this method come from WorkParamenterSetting's system parameters. btnSave writes
            // this flag back to the same device store.
            string Is_autosort_staff = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_autosort_staff_state);
            passiveArrangSwitch = GarviTro.Common.DataExtensions.ConvertStringToInt(Is_autosort_staff);
            // Only the value 1 checks the box, and save writes 1 or 0. A stored 2, for instance,
            // shows as unchecked and is rewritten as 0 on the next save.
            this.cbAutomaticClockArrangement.IsChecked = passiveArrangSwitch == 1;

            string sellSmallItemsClick = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_small_items_no_click);
            SmallItemsClick = GarviTro.Common.DataExtensions.ConvertStringToInt(sellSmallItemsClick);
            this.TzxCheckBoxSmallItemsBuDong.IsChecked = SmallItemsClick == 1;

            #region
            string paraIdenticalSortwayTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_clock_identical_sort_mode);
            paraIdenticalSortway = GarviTro.Common.DataExtensions.ConvertStringToInt(paraIdenticalSortwayTemp);
            // 1 checks the fixed-sort button and every other value checks the up-and-down button.
            // btnSave maps them back to 1 and 0, so any stored value other than 0 or 1 would be
            // rewritten.
            if (paraIdenticalSortway == 1)
            {
                this.TzxRadioBuononFixedSort.IsChecked = true;
            }
            else
            {
                this.TzxRadioButtonUpAndDownSort.IsChecked = true;
            }

            #endregion

            #region

            string clockLockNoTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_click_number_type);
            idRowClockNumber = GarviTro.Common.DataExtensions.ConvertStringToInt(clockLockNoTemp);
            // The stored number is used directly as an index into cmbRowClockNumber, which
            // InitControlItem filled with two entries.
            this.cmbRowClockNumber.SelectedIndex = idRowClockNumber;
            #endregion

            #region
            string cardInsertionAllowed = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_card_insertion_allowed);
            izCardInsertionAllowed = GarviTro.Common.DataExtensions.ConvertStringToInt(cardInsertionAllowed);
            this.cbCardInsertionAllowed.IsChecked = izCardInsertionAllowed == 1;

            #endregion

            #region  行牌钟的类型选择

            string rowClockTypeTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_row_clock_type);
            this.d_bdhzpldfs = GarviTro.Common.DataExtensions.ConvertStringToInt(rowClockTypeTemp);
            // Setting SelectedIndex here can raise cmbRowClockType's SelectionChanged event. Index
            // 1 is the value for which cmbRowClockType_SelectionChanged shows the row-clock
            // panels.
            this.cmbRowClockType.SelectedIndex = d_bdhzpldfs;

            #endregion


            #region 行牌排钟的排钟方式

            string rowClockModeTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_row_clock_mode);
            this.d_dzsz = GarviTro.Common.DataExtensions.ConvertStringToInt(rowClockModeTemp);
            this.cmbRowClockMode.SelectedIndex = d_dzsz;
            // The handler is called directly with null arguments because it reads only
            // cmbRowClockMode. This keeps cmbRowClockNumber's enabled state in line with the
            // loaded mode even when setting the index raised no change.
            this.cmbRowClockMode_SelectionChanged(null, null);
            #endregion

            #region 相同时钟按时钟编号排序

            // The same temporary string is reused for two keys. Each value is converted into its
            // own field before the string is overwritten.
            string paraIdenticalManualSortwayTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
            d_addClockAmountNoAccumulate = GarviTro.Common.DataExtensions.ConvertStringToInt(paraIdenticalManualSortwayTemp);
            this.cbAddClockAmountNoAccumulate.IsChecked = d_addClockAmountNoAccumulate == 1;


            paraIdenticalManualSortwayTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_call_select_clock_add_one_wheel);
            d_callSelectClockAddOneWheel = GarviTro.Common.DataExtensions.ConvertStringToInt(paraIdenticalManualSortwayTemp);
            this.cbAddClockCALLSelectClockWheel.IsChecked = d_callSelectClockAddOneWheel == 1;

            string paraIdenticalArrangementSortwayTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_accordance_take_turns_clock_number_sort);
            paraSortClockwayNo = GarviTro.Common.DataExtensions.ConvertStringToInt(paraIdenticalArrangementSortwayTemp);
            this.cbAccordanceTakeTurnsNumberSort.IsChecked = paraSortClockwayNo == 1;

            #endregion

            #region  当前所有空钟技师等钟排列

            string waitForClock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_waitfor_clock);
            paraClockWaitFor = GarviTro.Common.DataExtensions.ConvertStringToInt(waitForClock);
            this.cbWaitforClock.IsChecked = paraClockWaitFor == 1;

            #endregion

            #endregion

            #region
            string paraElectricAllClockTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_arrange_time_clock_no_sort);
            paraAskIsShowRoom = GarviTro.Common.DataExtensions.ConvertStringToInt(paraElectricAllClockTemp);
            this.cbAccordanceArrangeSort.IsChecked = paraAskIsShowRoom == 1;

            #endregion

            #region  下钟回牌方式

            string xzhphfsTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_clock_return_way);
            paraClockReceiveSkip = GarviTro.Common.DataExtensions.ConvertStringToInt(xzhphfsTemp);
            // Each branch sets all three buttons explicitly. A stored value other than 0, 1 or 2
            // leaves them untouched, and btnSave treats no selection as 0.
            if (paraClockReceiveSkip == 0)
            {
                this.TzxRadioButtonQiZhongHuiPai.IsChecked = true;
                this.TzxRadioButtonLuoZhongHuiPai.IsChecked = false;
                this.TzxRadioButtonAnPaiHuiPai.IsChecked = false;
            }
            else if (paraClockReceiveSkip == 1)
            {
                this.TzxRadioButtonQiZhongHuiPai.IsChecked = false;
                this.TzxRadioButtonLuoZhongHuiPai.IsChecked = true;
                this.TzxRadioButtonAnPaiHuiPai.IsChecked = false;
            }
            else if (paraClockReceiveSkip == 2)
            {
                this.TzxRadioButtonQiZhongHuiPai.IsChecked = false;
                this.TzxRadioButtonLuoZhongHuiPai.IsChecked = false;
                this.TzxRadioButtonAnPaiHuiPai.IsChecked = true;
            }

            #endregion

            #region
            string xzhphgzTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_oclock_return_rules);
            this.paraClockSetPointClock = GarviTro.Common.DataExtensions.ConvertStringToInt(xzhphgzTemp);
            // Values 0, 1 and 2 check TzxRadioButtonDianZhongHuiPaiBu, Tou and Wei. Any other
            // value checks none. Because btnSave starts from 0 and tests only the Tou and Wei
            // buttons, such a value is saved as 0.
            switch (this.paraClockSetPointClock)
            {
                case 0:
                    this.TzxRadioButtonDianZhongHuiPaiBu.IsChecked = true;
                    break;
                case 1:
                    this.TzxRadioButtonDianZhongHuiPaiTou.IsChecked = true;
                    break;
                case 2:
                    this.TzxRadioButtonDianZhongHuiPaiWei.IsChecked = true;
                    break;
            }

            #endregion
            #region
            string lczhphgzTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_wheel_clock_return_rules);
            this.paraClockBeginWheel = GarviTro.Common.DataExtensions.ConvertStringToInt(lczhphgzTemp);
            // paraClockBeginWheel's initial 2 is replaced here, so that default never decides what
            // is saved.
            switch (this.paraClockBeginWheel)
            {
                case 0:
                    this.TzxRadioButtonLunZhongHuiPaiBu.IsChecked = true;
                    break;
                case 1:
                    this.TzxRadioButtonLunZhongHuiPaiTou.IsChecked = true;
                    break;
                case 2:
                    this.TzxRadioButtonLunZhongHuiPaiWei.IsChecked = true;
                    break;
            }

            #endregion
            #region
            string callzhphgzTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_call_return_rules);
            this.paraClockCallClock = GarviTro.Common.DataExtensions.ConvertStringToInt(callzhphgzTemp);
            // Same 0, 1 and 2 mapping as the other return-rule groups. The save side reads only
            // the Tou and Wei buttons and counts everything else as 0.
            switch (this.paraClockCallClock)
            {
                case 0:
                    this.TzxRadioButtonCallZhongHuiPaiBu.IsChecked = true;
                    break;
                case 1:
                    this.TzxRadioButtonCallZhongHuiPaiTou.IsChecked = true;
                    break;
                case 2:
                    this.TzxRadioButtonCallZhongHuiPaiWei.IsChecked = true;
                    break;
            }

            #endregion

            #region
            string xzzhphgzTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_select_clock_return_rules);
            this.paraClockSelectClock = GarviTro.Common.DataExtensions.ConvertStringToInt(xzzhphgzTemp);
            switch (this.paraClockSelectClock)
            {
                case 0:
                    this.TzxRadioButtonXuanZhongHuiPaiBu.IsChecked = true;
                    break;
                case 1:
                    this.TzxRadioButtonXuanZhongHuiPaiTou.IsChecked = true;
                    break;
                case 2:
                    this.TzxRadioButtonXuanZhongHuiPaiWei.IsChecked = true;
                    break;
            }
            #endregion

            #region
            string jbzhphTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_overtime_return_rules);
            this.paraClockRule = GarviTro.Common.DataExtensions.ConvertStringToInt(jbzhphTemp);
            switch (this.paraClockRule)
            {
                case 0:
                    this.TzxRadioButtonJiaBanHuiPaiBu.IsChecked = true;
                    break;
                case 1:
                    this.TzxRadioButtonJiaBanHuiPaiTou.IsChecked = true;
                    break;
                case 2:
                    this.TzxRadioButtonJiaBanHuiPaiWei.IsChecked = true;
                    break;
            }
            #endregion

            #region  加钟区
            string jzzhphTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_jia_clock_return_rules);
            this.paraClockJiaSetPointClock = GarviTro.Common.DataExtensions.ConvertStringToInt(jzzhphTemp);
            switch (this.paraClockJiaSetPointClock)
            {
                case 0:
                    this.TzxRadioButtonJiaZhongHuiPaiBu.IsChecked = true;
                    break;
                case 1:
                    this.TzxRadioButtonJiaZhongHuiPaiTou.IsChecked = true;
                    break;
                case 2:
                    this.TzxRadioButtonJiaZhongHuiPaiWei.IsChecked = true;
                    break;
            }

            #endregion

            string jsxzhphTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_clock_rules_return_technician);
            this.d_jsxzhp = GarviTro.Common.DataExtensions.ConvertStringToInt(jsxzhphTemp);
            // Only 0 and 1 have buttons in this pair. Save writes 1 when
            // TzxRadioButtonTuiZhongNoHuiPai is checked and 0 otherwise.
            switch (this.d_jsxzhp)
            {
                case 0:
                    this.TzxRadioButtonTuiZhongHuiPai.IsChecked = true;
                    break;
                case 1:
                    this.TzxRadioButtonTuiZhongNoHuiPai.IsChecked = true;
                    break;
            }

            string jshzhphTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_clock_rules_change_technician);
            this.d_jshzhp = GarviTro.Common.DataExtensions.ConvertStringToInt(jshzhphTemp);
            switch (this.d_jshzhp)
            {
                case 0:
                    this.TzxRadioButtonHuanZhongHuiPai.IsChecked = true;
                    break;
                case 1:
                    this.TzxRadioButtonHuanZhongNoHuiPai.IsChecked = true;
                    break;
            }



            #region 获取数据
            // The zone counter restarts at zero before the six display-zone keys below add to it.
            // It then equals the number of zones stored as Constants.One.
            this.haveigonreNum = 0;
            string v_name = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_shif_overlap);
            this.d_shifOverlap = GarviTro.Common.DataExtensions.ConvertStringToInt(v_name);
            this.cmbShifOverlap.SelectedIndex = this.d_shifOverlap;
            #endregion
         
            #region
            //部门
            string show_select_department = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_select_department_show);
            d_showDepartment = GarviTro.Common.DataExtensions.ConvertStringToInt(show_select_department);
            this.TzxCheckBoxSelectDepartmentShow.IsChecked = d_showDepartment == 1;

            // Setting IsChecked in code does not raise Click. For that reason, the visibility rule
            // from TzxCheckBoxSelectDepartmentShow_Click is repeated here.
            if (this.TzxCheckBoxSelectDepartmentShow.IsChecked == true)
            {
                ButtonDepartment.Visibility = Visibility.Visible;

            }
            else
            {
                ButtonDepartment.Visibility = Visibility.Hidden;
            }

            //员工头顶编号
            string empCallNumShow = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_emp_callNum_show);
            d_showEmpCallNum = GarviTro.Common.DataExtensions.ConvertStringToInt(empCallNumShow);
            this.cbShowEmpCallNum.IsChecked = d_showEmpCallNum == 1;

            string roomNameShow = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_roomname_show);
            // The value is compared as text rather than converted, so only the exact string 1
            // checks the box. Save writes this key on every save.
            if (!string.IsNullOrEmpty(roomNameShow) && roomNameShow == "1")
            {
                this.cbShowRoomName.IsChecked = true;
            }
            else
            {
                this.cbShowRoomName.IsChecked = false;
            }

            string nameornoShow = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_nameorno_show);
            // Only the exact text 0 selects rbtnCheckOutNo. Null, empty or any other text selects
            // rbtnCheckOutName, which save stores as 1.
            if (nameornoShow == "0")
            {
                this.rbtnCheckOutNo.IsChecked = true;
            }
            else
            {
                this.rbtnCheckOutName.IsChecked = true;
            }

            //员工大小

            string empAreaSizeWidth = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_staff_area_size_width);
            d_empareawidth = GarviTro.Common.DataExtensions.ConvertStringToInt(empAreaSizeWidth);
            // The stored width is shown as text. btnSave converts it again, raises anything under
            // 76 to 76, and compares that with this snapshot.
            this.TzxDecmalTextBoxExWidth.Text = d_empareawidth.ToString();

            string empAreaSizeHeigth = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_staff_area_size_height);
            d_empareaheight = GarviTro.Common.DataExtensions.ConvertStringToInt(empAreaSizeHeigth);
            this.TzxDecmalTextBoxExHeight.Text = d_empareaheight.ToString();

            //员工显示课休
            string showStaffKX = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_kx);
            // These six display flags are parsed with int.Parse only when the key returns non-null
            // text, so the stored text must be an integer. On null, the field stays 0 and the
            // checkbox keeps its initial state.
            if (showStaffKX != null)
            {
                ShowKX = int.Parse(showStaffKX);
                this.cbShowkxKX.IsChecked = ShowKX == 1;
            }

            //员工显示排工
            string showStaffPG = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_pg);
            if (showStaffPG != null)
            {
                ShowPG = int.Parse(showStaffPG);
                this.cbShowPG.IsChecked = ShowPG == 1;
            }
            //员工显示赏罚
            string showStaffSZ = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_sz);
            if (showStaffSZ != null)
            {
                ShowSZ = int.Parse(showStaffSZ);
                this.cbShowSZ.IsChecked = ShowSZ == 1;
            }
            //员工显示休假
            string showStaffXB = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_xb);
            if (showStaffXB != null)
            {
                ShowXB = int.Parse(showStaffXB);
                this.cbShowXB.IsChecked = ShowXB == 1;
            }

            //员工显示小计
            string showStaffXJ = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_xj);
            if (showStaffXJ != null)
            {
                ShowXJ = int.Parse(showStaffXJ);
                this.cbShowXJ.IsChecked = ShowXJ == 1;
            }

            //员工显示休息
            string showStaffXX = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_xx);
            if (showStaffXX != null)
            {
                ShowXX = int.Parse(showStaffXX);
                this.cbShowXX.IsChecked = ShowXX == 1;
            }
            #endregion

            #region 播报



            string paraPlayTimes = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_broadcast_times);
            this.BroadcastTimes = GarviTro.Common.DataExtensions.ConvertStringToInt(paraPlayTimes);
            // The stored count is used directly as the index into the eleven broadcast entries, 0
            // to 10.
            this.cmbBroadcastTimes.SelectedIndex = BroadcastTimes;

            #endregion


            #region 打印

            string sIsPaiZhongPrint = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_paiZhong_print);
            this.PrintTimes = GarviTro.Common.DataExtensions.ConvertStringToInt(sIsPaiZhongPrint);
            this.cbPaiZhongPrint.IsChecked = PrintTimes == 1;


            string sPrintFormat = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_print_format);
            this.caegoryNameorno = GarviTro.Common.DataExtensions.ConvertStringToInt(sPrintFormat);
            // The stored format number selects an entry by position in cmbCasherBill. It replaces
            // the Constants.WindowsReceipt default set in InitControlItem.
            this.cmbCasherBill.SelectedIndex = caegoryNameorno;

            string printDependinColumns = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_print_name);
            // A stored name is selected as an item. If no listed printer has exactly that name,
            // cmbPrinterName shows no selection while v_print_name still holds the stored name,
            // and save then skips the printer key because SelectedItem is null.
            if (printDependinColumns != null && printDependinColumns.Length > 0)
            {
                this.v_print_name = printDependinColumns;
                this.cmbPrinterName.SelectedItem = printDependinColumns;
            }
            else
            {
                // With no stored name, the first listed printer is chosen and persisted
                // immediately, during loading rather than on save. With no printer listed, an
                // empty name is written instead.
                this.cmbPrinterName.SelectedIndex = 0;
                if (this.cmbPrinterName.SelectedItem != null)
                {
                    ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_print_name, this.cmbPrinterName.SelectedItem.ToString());
                    this.v_print_name = this.cmbPrinterName.SelectedItem.ToString();
                }
                else
                {
                    ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_print_name, "");
                    this.v_print_name = "";
                }

            }
            string sPrintPageCount = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_print_count);
            if (sPrintPageCount != null)
            {
                // Selection is by the stored text, so it takes effect only when that text equals
                // one of the page-count entries. The converted number is kept for the comparison
                // on save.
                this.cmbPrintPageCount.SelectedItem = sPrintPageCount;
                this.d_PrintPageCount = GarviTro.Common.DataExtensions.ConvertStringToInt(sPrintPageCount);
            }
            else
            {

                this.cmbPrintPageCount.SelectedIndex = 0;
            }


            #endregion

            #region 播报项目

            //播报项目：钟种
            string sPlayClockItme = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_clock_itme);
            this.PlayItemName = GarviTro.Common.DataExtensions.ConvertStringToInt(sPlayClockItme);
            this.TzxCheckBoxPlayItemName.IsChecked = PlayItemName == 1;

            string sPlayClockItmeWay = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_clock_itme_way);
            this.PlayItemWay = GarviTro.Common.DataExtensions.ConvertStringToInt(sPlayClockItmeWay);
            this.TzxCheckBoxPlayItemWay.IsChecked = PlayItemWay == 1;





            //播报项目：语速
            string sPlayVoiceSpeed = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_voice_speed);
            // The speed is selected as a string among the -5 to 5 entries built by
            // GetVoiceSpeedValue. Text such as +2 or 02 matches no entry and leaves the previous
            // selection.
            this.d_voiceSpeed = GarviTro.Common.DataExtensions.ConvertStringToInt(sPlayVoiceSpeed);
            if (!string.IsNullOrEmpty(sPlayVoiceSpeed))
            {
                this.cmbVoiceSpeed.SelectedItem = sPlayVoiceSpeed;

            }
            else
            {
                this.cmbVoiceSpeed.SelectedItem = Constants.Zero;
            }


            //播报项目：房间名
            string sPlayRoomWay = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_room_way);
            this.v_play_room_way = GarviTro.Common.DataExtensions.ConvertStringToInt(sPlayRoomWay);
            // The radio button follows a text comparison with Constants.One, while the field holds
            // the converted number. Save compares the button's 0 or 1 with that number.
            if (sPlayRoomWay == Constants.One)
            {
                this.RadioButtonRoomName.IsChecked = true;
            }
            else
            {
                this.RadioButtonRoomName.IsChecked = false;
            }

            //播报项目:客人编号
            string sPlayHandno = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_handno);
            this.v_play_handno = GarviTro.Common.DataExtensions.ConvertStringToInt(sPlayHandno);
            // An empty key counts as enabled. The field is set to 1 to match the checked box, so
            // the key is written only if the user clears it.
            if (string.IsNullOrEmpty(sPlayHandno))
            {
                this.v_play_handno = 1;
                this.TzxCheckBoxPlayHandNo.IsChecked = true;
            }
            else
            {
                if (sPlayHandno == Constants.One)
                {
                    this.TzxCheckBoxPlayHandNo.IsChecked = true;
                }
                else
                {
                    this.TzxCheckBoxPlayHandNo.IsChecked = false;
                }
            }


            #region 是否显示轮钟区

            string paraIsShow = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_lun_clock);
            this.d_lunclk = GarviTro.Common.DataExtensions.ConvertStringToInt(paraIsShow);
            // Each zone stored as Constants.One adds one to haveigonreNum. The Checked handlers
            // are not yet attached, so this manual count is the only counting done while loading.
            if (paraIsShow == Constants.One)
            {
                haveigonreNum++;
                this.cbShowLunClock.IsChecked = true;
            }
            else
            {
                this.cbShowLunClock.IsChecked = false;
            }
            #endregion

            #region 是否显示点钟钟区

            string paraIsCommonTalk = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_dian_clock);
            this.d_dianclock = GarviTro.Common.DataExtensions.ConvertStringToInt(paraIsCommonTalk);
            if (paraIsCommonTalk == Constants.One)
            {
                haveigonreNum++;
                this.cbShowDianClock.IsChecked = true;
            }
            else
            {
                this.cbShowDianClock.IsChecked = false;
            }
            #endregion

            #region 是否显示加班钟区

            string paraIsExchangeClock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_jia_ban);
            this.d_jiaban = GarviTro.Common.DataExtensions.ConvertStringToInt(paraIsExchangeClock);
            if (paraIsExchangeClock == Constants.One)
            {
                haveigonreNum++;
                this.cbShowJiaBan.IsChecked = true;
            }
            else
            {
                this.cbShowJiaBan.IsChecked = false;
            }
            #endregion

            #region 是否显示Call钟区

            string paraShowTakeClock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_call_clock);
            this.d_call = GarviTro.Common.DataExtensions.ConvertStringToInt(paraShowTakeClock);
            if (paraShowTakeClock == Constants.One)
            {
                haveigonreNum++;
                this.cbShowCallClock.IsChecked = true;
            }
            else
            {
                this.cbShowCallClock.IsChecked = false;
            }
            #endregion

            #region  选钟区

            string paraShowChoosClock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_select_clock);
            this.d_xuanzhong = GarviTro.Common.DataExtensions.ConvertStringToInt(paraShowChoosClock);
            if (paraShowChoosClock == Constants.One)
            {
                haveigonreNum++;
                this.cbShowSelectClock.IsChecked = true;
            }
            else
            {
                this.cbShowSelectClock.IsChecked = false;
            }

            #endregion

            #region   加钟区
            string paraShowJiaClock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_jia_clock);
            this.d_jiaClock = GarviTro.Common.DataExtensions.ConvertStringToInt(paraShowJiaClock);
            if (paraShowJiaClock == Constants.One)
            {
                haveigonreNum++;
                this.cbShowJiaClock.IsChecked = true;
            }
            else
            {
                this.cbShowJiaClock.IsChecked = false;
            }
            #endregion


            #region 等钟
            string firstWaitTemp = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_first_wait_clock);
            this.paraWaitfirst = GarviTro.Common.DataExtensions.ConvertStringToInt(firstWaitTemp);
            // Any non-zero stored value checks TzxRadioButtonFirstWait. Save maps checked to 1, so
            // a stored 2 would be written back as 1 and logged.
            this.TzxRadioButtonFirstWait.IsChecked = paraWaitfirst != 0;

            #endregion

            #region  下钟评定提示与自动上钟
            string paraBackClockHintValue = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_back_clock_hint);
            this.paraBackClockHint = GarviTro.Common.DataExtensions.ConvertStringToInt(paraBackClockHintValue);
            cbBackClockHint.IsChecked = this.paraBackClockHint == 1;

            #endregion

            #region  Pre派钟，未计时情况返回预排设置
            string preSentEmpValue = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_pre_sent_emp);
            this.iSentKxWaiter = GarviTro.Common.DataExtensions.ConvertStringToInt(preSentEmpValue);
            this.cbPreSentEmp.IsChecked = this.iSentKxWaiter == 1;

            string preSentEmpSetting = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_pre_sent_emp_setting);
            this.d_yuPaiSetting = GarviTro.Common.DataExtensions.ConvertStringToInt(preSentEmpSetting);
            if (this.d_yuPaiSetting == 1)
            {
                this.TzxRadioButtonXiaZhongTimeYuPai.IsChecked = true;
            }
            else if (this.d_yuPaiSetting == 2)
            {
                this.TzxRadioButtonXiaZhongAmountYuPai.IsChecked = true;
            }
            else
            {
                this.TzxRadioButtonXiaZhongYuPai.IsChecked = true;
            }
            #endregion 


            
            #endregion
        }
        /// <summary>
        /// 保存参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Every block below puts the current control value in num and compares it with the
            // snapshot taken in InitOtherContrl, so unchanged settings are not rewritten. Four
            // keys further down are written on every save regardless.
            int num = -1;
            #region  参数设置
            #region  点钟师钟排列情况

            num = this.cbAutomaticClockArrangement.IsChecked == true ? 1 : 0;
            if (this.passiveArrangSwitch != num)
            {
                // Written through FrontOfficeParameterSetting.SetDeviceSettingForKey, the same
                // device store InitOtherContrl read this flag from.
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_autosort_staff_state,
                                                                                                                   num.ToString());
            }

            //批量创建排钟时那么小类项不可单击
            num = this.TzxCheckBoxSmallItemsBuDong.IsChecked == true ? 1 : 0;
            if (this.SmallItemsClick != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_small_items_no_click,
                                       num.ToString());
            }

            //时钟排列方式
            num = TzxRadioButtonUpAndDownSort.IsChecked == true ? 0 : 1;
            // An up-and-down selection gives 0 and anything else gives 1, matching the load rule
            // that checks the fixed-sort button only for 1.
            if (this.paraIdenticalSortway != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_clock_identical_sort_mode, num.ToString());
            }
            //排钟钟序
            num = this.cmbRowClockNumber.SelectedIndex;
            if (this.idRowClockNumber != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_click_number_type, num.ToString());
            }

            //行牌排钟进来是否插牌
            num = this.cbCardInsertionAllowed.IsChecked == true ? 1 : 0;
            if (this.izCardInsertionAllowed != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_card_insertion_allowed, num.ToString());
            }
            //行牌排钟选项
            num = this.cmbRowClockType.SelectedIndex;
            if (this.d_bdhzpldfs != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_row_clock_type, num.ToString());
            }
            //行牌排钟方式
            num = this.cmbRowClockMode.SelectedIndex;
            if (this.d_dzsz != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_row_clock_mode, num.ToString());
            }

            //仅本人号排技师时间无序，自动衔接
            num = this.cbAccordanceArrangeSort.IsChecked == true ? 1 : 0;
            // From here on, each block copies num into its snapshot field before writing. The
            // logging blocks below depend on this, because they pick their log text from the
            // updated field.
            if (this.paraAskIsShowRoom != num)
            {
                paraAskIsShowRoom = num;
                // This key and several later ones are written through SetSystemParameterSetForKey,
                // while the blocks above use SetSystemParameterSettingForKey. Both setter names
                // appear throughout this method.
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_arrange_time_clock_no_sort, num.ToString());
            }
            //加钟不累计金额与钟数
            num = this.cbAddClockAmountNoAccumulate.IsChecked == true ? 1 : 0;
            if (this.d_addClockAmountNoAccumulate != num)
            {
                d_addClockAmountNoAccumulate = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_add_Clock_Amount_no_accumulate, num.ToString());
            }

            //Call钟/选钟自动加一位排钟
            num = this.cbAddClockCALLSelectClockWheel.IsChecked == true ? 1 : 0;
            if (this.d_callSelectClockAddOneWheel != num)
            {
                d_callSelectClockAddOneWheel = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_call_select_clock_add_one_wheel, num.ToString());
            }
            //相同号码的技师派钟时按钟序号排列
            num = this.cbAccordanceTakeTurnsNumberSort.IsChecked == true ? 1 : 0;
            if (this.paraSortClockwayNo != num)
            {
                paraSortClockwayNo = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_accordance_take_turns_clock_number_sort, num.ToString());

                //修改记录，全类轮点按钟序排钟
                string typeValue = "";
                // The field already holds the new value, so the log text describes the new state:
                // Constants.Start when switched on and Constants.Close when switched off.
                if (this.paraSortClockwayNo == 1)
                {
                    typeValue =  Constants.Start;
                }
                else
                {
                    typeValue = Constants.Close;
                }

                // The log entry combines the current user's v_name and v_no with the chosen text
                // through Constants.ChangeTheParameterSetFormat and is recorded under
                // Constants.ParameterSetting. The next five logged settings follow the same
                // pattern.
                string contentValue = string.Format(Constants.ChangeTheParameterSetFormat, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, typeValue);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ParameterSetting, contentValue);
            }



            //等钟
            num = this.cbWaitforClock.IsChecked == true ? 1 : 0;
            if (this.paraClockWaitFor != num)
            {
                paraClockWaitFor = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_waitfor_clock, num.ToString());
                //修改记录，等钟
                string typeValue = "";
                if (this.paraClockWaitFor == 1)
                {
                    typeValue =  Constants.Enable;
                }
                else
                {
                    typeValue = Constants.Prohibit;
                }
                string contentValue = string.Format(Constants.ChangeTheParameterSetFormat, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, typeValue);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ParameterSetting, contentValue);
            }
            //步钟时钟按第几步下一步
            num = this.TzxRadioButtonFirstWait.IsChecked == true ? 1 : 0;
            if (this.paraWaitfirst != num)
            {
                paraWaitfirst = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_first_wait_clock, num.ToString());

                //修改记录，按下一步选择技师
                string typeValue = "";
                if (this.paraWaitfirst == 1)
                {
                    typeValue =  Constants.FirstStep;
                }
                else
                {
                    typeValue =  Constants.NextStep;
                }

                string contentValue = string.Format(Constants.ChangeTheParameterSetFormat, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, typeValue);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ParameterSetting, contentValue);
            }
            //截钟技师不自动回牌
            num = this.cbBackClockHint.IsChecked == true ? 1 : 0;
            if (this.paraBackClockHint != num)
            {
                paraBackClockHint = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_back_clock_hint, num.ToString());

                //修改记录，互斥房上钟
                string typeValue = "";
                if (this.paraBackClockHint == 1)
                {
                    typeValue =  Constants.BackClockHintStart;
                }
                else
                {
                    typeValue = Constants.BackClockHintClose;
                }
                string contentValue = string.Format(Constants.ChangeTheParameterSetFormat, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, typeValue);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ParameterSetting, contentValue);
            }

            num = this.cbPreSentEmp.IsChecked == true ? 1 : 0;
            if (this.iSentKxWaiter != num)
            {
                iSentKxWaiter = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_pre_sent_emp, num.ToString());

                //修改记录，启动服务端就派服务生
                string typeValue = "";
                if (this.iSentKxWaiter == 1)
                {
                    typeValue =  Constants.Open;
                }
                else
                {
                    typeValue =  Constants.PreSentEmpClose;
                }


                string contentValue = string.Format(Constants.ChangeTheParameterSetFormat, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, typeValue);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ParameterSetting, contentValue);
            }

            // num starts at 0, so when none of the three buttons is checked the setting is saved
            // as the value of TzxRadioButtonXiaZhongYuPai.
            num = 0;
            if (this.TzxRadioButtonXiaZhongYuPai.IsChecked == true)
            {
                num = 0;
            }
            else if (this.TzxRadioButtonXiaZhongTimeYuPai.IsChecked == true)
            {
                num = 1;
            }
            else if (this.TzxRadioButtonXiaZhongAmountYuPai.IsChecked == true)
            {
                num = 2;
            }
            if (this.d_yuPaiSetting != num)
            {
                d_yuPaiSetting = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_pre_sent_emp_setting, num.ToString());

                //修改记录，预排设置
                string typeValue = Constants.OperationTip;
                // The log text starts with Constants.OperationTip and gets one of three suffixes
                // appended, for 1, for 2 or for any other value.
                if (this.d_yuPaiSetting == 1)
                {
                    typeValue += Constants.TimesSentYu;
                }
                else if (this.d_yuPaiSetting == 2)
                {
                    typeValue += Constants.IncomeYu;
                }
                else
                {
                    typeValue += Constants.IntervalYu;


                }

                string contentValue = string.Format(Constants.ChangeTheParameterSetFormat, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, typeValue);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ParameterSetting, contentValue);
            }
            #endregion
            #endregion
            #region  下钟回牌方式
            // Same fallback as on load: when no button is checked, the value counts as 0.
            num = 0;
            if (this.TzxRadioButtonQiZhongHuiPai.IsChecked == true)
            {
                num = 0;
            }
            else if (this.TzxRadioButtonLuoZhongHuiPai.IsChecked == true)
            {
                num = 1;
            }
            else if (this.TzxRadioButtonAnPaiHuiPai.IsChecked == true)
            {
                num = 2;
            }
            if (num != this.paraClockReceiveSkip)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_clock_return_way, num.ToString());
            }

            #endregion

            #region  下钟判定情况
            // Only the Tou and Wei buttons are tested, and 0 covers both the Bu button and no
            // selection. For example, with Wei checked num becomes 2, and if 2 was loaded nothing
            // is written.
            num = 0;
            if (this.TzxRadioButtonDianZhongHuiPaiTou.IsChecked == true)
            {
                num = 1;
            }
            else if (this.TzxRadioButtonDianZhongHuiPaiWei.IsChecked == true)
            {
                num = 2;
            }
            if (num != this.paraClockSetPointClock)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_oclock_return_rules, num.ToString());
            }

            //轮钟
            num = 0;
            if (this.TzxRadioButtonLunZhongHuiPaiTou.IsChecked == true)
            {
                num = 1;
            }
            else if (this.TzxRadioButtonLunZhongHuiPaiWei.IsChecked == true)
            {
                num = 2;
            }
            // As with the other groups, a loaded value outside 0 to 2 always differs from the
            // computed num here, so the key is rewritten on save.
            if (num != this.paraClockBeginWheel)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_wheel_clock_return_rules, num.ToString());
            }

            //Call钟
            num = 0;
            if (this.TzxRadioButtonCallZhongHuiPaiTou.IsChecked == true)
            {
                num = 1;
            }
            else if (this.TzxRadioButtonCallZhongHuiPaiWei.IsChecked == true)
            {
                num = 2;
            }
            if (num != this.paraClockCallClock)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_call_return_rules, num.ToString());
            }

            num = 0;
            if (this.TzxRadioButtonXuanZhongHuiPaiTou.IsChecked == true)
            {
                num = 1;
            }
            else if (this.TzxRadioButtonXuanZhongHuiPaiWei.IsChecked == true)
            {
                num = 2;
            }
            if (num != this.paraClockSelectClock)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_select_clock_return_rules, num.ToString());
            }

            //加班
            num = 0;
            if (this.TzxRadioButtonJiaBanHuiPaiTou.IsChecked == true)
            {
                num = 1;
            }
            else if (this.TzxRadioButtonJiaBanHuiPaiWei.IsChecked == true)
            {
                num = 2;
            }
            if (num != this.paraClockRule)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_overtime_return_rules, num.ToString());
            }

            num = 0;
            if (this.TzxRadioButtonJiaZhongHuiPaiTou.IsChecked == true)
            {
                num = 1;
            }
            else if (this.TzxRadioButtonJiaZhongHuiPaiWei.IsChecked == true)
            {
                num = 2;
            }
            if (num != this.paraClockJiaSetPointClock)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_jia_clock_return_rules, num.ToString());
            }

            // This is a two-way choice: num is 1 only when TzxRadioButtonTuiZhongNoHuiPai is
            // checked, and 0 otherwise.
            num = 0;
            if (this.TzxRadioButtonTuiZhongNoHuiPai.IsChecked == true)
            {
                num = 1;
            }

            if (num != this.d_jsxzhp)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_clock_rules_return_technician, num.ToString());
            }

            num = 0;
            if (this.TzxRadioButtonHuanZhongNoHuiPai.IsChecked == true)
            {
                num = 1;
            }

            if (num != this.d_jshzhp)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_clock_rules_change_technician, num.ToString());
            }



            #endregion





            #region   排钟提示分类设置

            //是否显示轮钟区
            num = this.cbShowLunClock.IsChecked == true ? 1 : 0;
            // Each zone checkbox is compared with its own snapshot. haveigonreNum is not saved; it
            // only limits checking in the Checked handlers.
            if (num != this.d_lunclk)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_lun_clock, num.ToString());
            }

            //是否显示点钟钟区
            num = this.cbShowDianClock.IsChecked == true ? 1 : 0;
            if (num != this.d_dianclock)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_dian_clock, num.ToString());
            }

            //是否显示加班钟区
            num = this.cbShowJiaBan.IsChecked == true ? 1 : 0;
            if (num != this.d_jiaban)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_jia_ban, num.ToString());
            }

            //是否显示Call钟区
            num = this.cbShowCallClock.IsChecked == true ? 1 : 0;
            if (num != this.d_call)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_call_clock, num.ToString());
            }

            //是否显示选钟钟区
            num = this.cbShowSelectClock.IsChecked == true ? 1 : 0;
            if (num != this.d_xuanzhong)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_select_clock, num.ToString());
            }
            //是否显示加钟钟区
            num = this.cbShowJiaClock.IsChecked == true ? 1 : 0;
            if (num != this.d_jiaClock)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_jia_clock, num.ToString());
            }

            #endregion


            #region  显示设置
            // The shift-overlap position is stored as is, using the order of entries added in
            // InitControlItem.
            num = this.cmbShifOverlap.SelectedIndex;
            if (this.d_shifOverlap != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_shif_overlap, num.ToString());
            }

            num = this.TzxCheckBoxSelectDepartmentShow.IsChecked == true ? 1 : 0;
            if (this.d_showDepartment != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_select_department_show, num.ToString());
            }

            // The room-name display, the name-or-number choice and the call-number flag are
            // written on every save without comparing them with the loaded values.
            num = this.cbShowRoomName.IsChecked == true ? 1 : 0;
            ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_roomname_show, num.ToString());

            if (this.rbtnCheckOutNo.IsChecked == true)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_nameorno_show, "0");
            }
            else
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_nameorno_show, "1");
            }

            num = this.cbShowEmpCallNum.IsChecked == true ? 1 : 0;
            ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_emp_callNum_show, num.ToString());

            // The width text is converted and raised to at least 76. An entry of 50 is saved as
            // 76, and the snapshot comparison uses the raised value while the text box still shows
            // 50.
            num = GarviTro.Common.DataExtensions.ConvertStringToInt(this.TzxDecmalTextBoxExWidth.Text.Trim());
            if (num < 76) num = 76;
            if (this.d_empareawidth != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_staff_area_size_width, num.ToString());
            }
            num = GarviTro.Common.DataExtensions.ConvertStringToInt(this.TzxDecmalTextBoxExHeight.Text.Trim());
            // Height has a floor of 58. ButtonRecover_Click's 1024 by 768 passes both floors
            // unchanged.
            if (num < 58) num = 58;
            if (this.d_empareaheight != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_staff_area_size_height, num.ToString());
            }

            num = this.cbShowkxKX.IsChecked == true ? 1 : 0;
            if (this.ShowKX != num)
            {
                this.ShowKX = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_kx, this.ShowKX.ToString());
            }

            num = this.cbShowPG.IsChecked == true ? 1 : 0;
            if (this.ShowPG != num)
            {
                this.ShowPG = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_pg, this.ShowPG.ToString());
            }

            num = this.cbShowSZ.IsChecked == true ? 1 : 0;
            if (this.ShowSZ != num)
            {
                this.ShowSZ = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_sz, this.ShowSZ.ToString());
            }

            num = this.cbShowXB.IsChecked == true ? 1 : 0;
            if (this.ShowXB != num)
            {
                this.ShowXB = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_xb, this.ShowXB.ToString());
            }

            num = this.cbShowXJ.IsChecked == true ? 1 : 0;
            if (this.ShowXJ != num)
            {
                this.ShowXJ = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_xj, this.ShowXJ.ToString());
            }

            num = this.cbShowXX.IsChecked == true ? 1 : 0;
            if (this.ShowXX != num)
            {
                this.ShowXX = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_show_staff_xx, this.ShowXX.ToString());
            }


            #endregion

            #region 播报次数

            //播报次数
            num = this.cmbBroadcastTimes.SelectedIndex;
            // The combo index is stored, and it equals the broadcast count because of how
            // InitControlItem built the entries.
            if (this.BroadcastTimes != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_broadcast_times, num.ToString());
            }

            //打印设置
            num = this.cbPaiZhongPrint.IsChecked == true ? 1 : 0;
            if (this.PrintTimes != num)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_paiZhong_print, num.ToString());
            }

            // Compared directly with cmbCasherBill's SelectedIndex, so the stored number is the
            // position of the format entry.
            if (this.caegoryNameorno != this.cmbCasherBill.SelectedIndex)
            {
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_print_format, this.cmbCasherBill.SelectedIndex.ToString());
            }

            // Nothing is written when no printer is selected. This includes a stored name that
            // matched no listed printer on load.
            if (this.cmbPrinterName.SelectedItem != null)
            {
                if (this.v_print_name != this.cmbPrinterName.SelectedItem.ToString())
                {
                    ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_print_name, this.cmbPrinterName.SelectedItem.ToString());
                }
            }

            if (this.cmbPrintPageCount.SelectedItem != null)
            {
                // int.Parse runs on the entry text, so every page-count entry from InitControlItem
                // must read as an integer. With the snapshot still at -1 from a missing key, any
                // other parsed value is written.
                int temp = int.Parse(this.cmbPrintPageCount.SelectedItem.ToString());
                if (this.d_PrintPageCount != temp)
                {
                    ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_print_count, temp.ToString());
                }
            }


            //播报项目
            num = this.TzxCheckBoxPlayItemName.IsChecked == true ? 1 : 0;
            if (this.PlayItemName != num)
            {
                this.PlayItemName = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_clock_itme, num.ToString());
            }

            num = this.TzxCheckBoxPlayItemWay.IsChecked == true ? 1 : 0;
            if (this.PlayItemWay != num)
            {
                this.PlayItemWay = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_clock_itme_way, num.ToString());
            }

            // Voice speed is written on every save. With no selection, the text 0 is stored.
            string playVoiceSpeedTemp = "0";
            if (this.cmbVoiceSpeed.SelectedItem != null)
            {
                playVoiceSpeedTemp = this.cmbVoiceSpeed.SelectedItem.ToString();
            }
            ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_voice_speed, playVoiceSpeedTemp);

            num = this.TzxCheckBoxPlayHandNo.IsChecked == true ? 1 : 0;
            if (num != this.v_play_handno)
            {
                this.v_play_handno = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_handno, num.ToString());
            }

            num = this.RadioButtonRoomName.IsChecked == true ? 1 : 0;
            if (num != this.v_play_room_way)
            {
                this.v_play_room_way = num;
                ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSetForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_room_way, num.ToString());
            }


            #endregion

            // After all writes, the prompt shows Constants.ApplySuccess and the window closes, so
            // the snapshot fields are never reused for a second save.
            MessageBoxHelper.ShowError(Constants.ApplySuccess, Constants.Prompt);
            this.Close();
        }

        /// <summary>
        /// Resets only the two size boxes, to 1024 and 768. Nothing is stored until save, where
        /// both values pass the 76 and 58 floors.
        /// </summary>
        private void ButtonRecover_Click(object sender, RoutedEventArgs e)
        {
            this.TzxDecmalTextBoxExWidth.Text = "1024";
            this.TzxDecmalTextBoxExHeight.Text = "768";
        }

        private void TzxCheckBoxPlayItemName_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Index 1 of cmbRowClockType shows the row-clock panels, the clock-setting tab, the
        /// return-rule group and cmbRowClockMode. Any other index collapses them together with
        /// wpRowClockType. Exceptions from these changes are swallowed, so a failure leaves the
        /// panels changed up to that point.
        /// </summary>
        void cmbRowClockType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.cmbRowClockType.SelectedIndex == 1)

                {
                    this.WrapPanelQuFenBanCi.Visibility = Visibility.Visible;
                    this.tabClockSetting.Visibility = Visibility.Visible;
                    this.gpClockRulesReturn.Visibility = Visibility.Visible;
                    this.TzxCheckBoxSmallItemsBuDong.Visibility = Visibility.Visible;
                    this.GroupBoxHP.Visibility = Visibility.Visible;
                    this.LabelsPZFS.Visibility = Visibility.Visible;
                    this.cmbRowClockMode.Visibility = Visibility.Visible;
                    this.wpRowClockType.Visibility = Visibility.Visible;

                }
                else
                {
                    this.wpRowClockType.Visibility = Visibility.Collapsed;
                    this.WrapPanelQuFenBanCi.Visibility = Visibility.Collapsed;
                    this.tabClockSetting.Visibility = Visibility.Collapsed;
                    this.gpClockRulesReturn.Visibility = Visibility.Collapsed;
                    this.TzxCheckBoxSmallItemsBuDong.Visibility = Visibility.Collapsed;
                    this.GroupBoxHP.Visibility = Visibility.Collapsed;
                    this.LabelsPZFS.Visibility = Visibility.Collapsed;
                    this.cmbRowClockMode.Visibility = Visibility.Collapsed;

                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows wpRowClockType and WrapPanelType unconditionally, then applies the same index-1
        /// rule as cmbRowClockType_SelectionChanged to the remaining panels. Unlike that handler,
        /// it keeps wpRowClockType visible for other indices.
        /// </summary>
        private void TzxCheckBox609_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.wpRowClockType.Visibility = Visibility.Visible;
                this.WrapPanelType.Visibility = Visibility.Visible;

                if (this.cmbRowClockType.SelectedIndex == 1)

                {
                    this.WrapPanelQuFenBanCi.Visibility = Visibility.Visible;
                    this.tabClockSetting.Visibility = Visibility.Visible;
                    this.gpClockRulesReturn.Visibility = Visibility.Visible;
                    this.TzxCheckBoxSmallItemsBuDong.Visibility = Visibility.Visible;
                    this.GroupBoxHP.Visibility = Visibility.Visible;
                    this.LabelsPZFS.Visibility = Visibility.Visible;
                    this.cmbRowClockMode.Visibility = Visibility.Visible;

                }
                else
                {
                    this.WrapPanelQuFenBanCi.Visibility = Visibility.Collapsed;
                    this.tabClockSetting.Visibility = Visibility.Collapsed;
                    this.gpClockRulesReturn.Visibility = Visibility.Collapsed;
                    this.TzxCheckBoxSmallItemsBuDong.Visibility = Visibility.Collapsed;
                    this.GroupBoxHP.Visibility = Visibility.Collapsed;
                    this.LabelsPZFS.Visibility = Visibility.Collapsed;
                    this.cmbRowClockMode.Visibility = Visibility.Collapsed;
                }

            }
            catch
            {

            }

        }

        /// <summary>
        /// Collapses both wrap panels and every panel governed by the row-clock type, whatever
        /// index is selected. Loaded calls it with null arguments because neither argument is read.
        /// </summary>
        void TzxCheckBox609_UnChecked(object sender, RoutedEventArgs e)
        {


            try
            {

                this.wpRowClockType.Visibility = Visibility.Collapsed;
                this.WrapPanelType.Visibility = Visibility.Collapsed;

                this.WrapPanelQuFenBanCi.Visibility = Visibility.Collapsed;
                this.tabClockSetting.Visibility = Visibility.Collapsed;
                this.gpClockRulesReturn.Visibility = Visibility.Collapsed;
                this.TzxCheckBoxSmallItemsBuDong.Visibility = Visibility.Collapsed;
                this.GroupBoxHP.Visibility = Visibility.Collapsed;
                this.LabelsPZFS.Visibility = Visibility.Collapsed;
                this.cmbRowClockMode.Visibility = Visibility.Collapsed;
            }
            catch
            {

            }
        }
        #endregion

        #region 播报、钟单单击事件

        //播报语速增减音

        private void GetVoiceSpeedValue()
        {
            try
            {
                // The list is cleared before filling, so repeated calls do not duplicate the
                // eleven entries -5 to 5.
                cmbVoiceSpeed.Items.Clear();
                for (int i = -5; i <= 5; i++)
                {
                    this.cmbVoiceSpeed.Items.Add(i.ToString());
                }

                string speedValue = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_voice_speed);
                if (!string.IsNullOrEmpty(speedValue))
                {
                    // With no SelectedValuePath, SelectedValue is compared against the items
                    // themselves, so the stored text must match an entry exactly.
                    this.cmbVoiceSpeed.SelectedValue = speedValue;
                }
                else
                {
                    // With no stored speed, both the text and the selection are set to
                    // Constants.Zero. The selection takes effect only if that constant equals one
                    // of the entries.
                    this.cmbVoiceSpeed.Text = Constants.Zero;
                    this.cmbVoiceSpeed.SelectedItem = Constants.Zero;
                }
            }
            catch
            {
            }
        }

        //排钟方式为双击或多次排钟时才可选择记牌方式
        private void cmbRowClockMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Case 1 falls through to case 2, so both indices enable cmbRowClockNumber and return
            // early. Every other index, including -1 for no selection, reaches the line that
            // disables it.
            switch (this.cmbRowClockMode.SelectedIndex)
            {
                case 1:
                case 2:
                    this.cmbRowClockNumber.IsEnabled = true;
                    return;
            }
            this.cmbRowClockNumber.IsEnabled = false;
        }

        /// <summary>
        /// Adds the newly checked zone to haveigonreNum. Past four, the prompt appears and the box
        /// is unchecked, which raises Unchecked and brings the count back. For example, with four
        /// zones checked, a fifth makes the count 5, and the revert makes it 4 again.
        /// </summary>
        private void cbShowLunClock_Checked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum++;
            if (this.haveigonreNum > 4)
            {
                MessageBoxHelper.ShowError(Constants.ClockCategory, Constants.Prompt);
                cbShowLunClock.IsChecked = false;
            }

        }

        /// <summary>
        /// Same limit of four shown zones as cbShowLunClock_Checked. The revert relies on
        /// cbShowDianClock_UnChecked to undo the increment.
        /// </summary>
        private void cbShowDianClock_Checked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum++;
            if (this.haveigonreNum > 4)
            {
                MessageBoxHelper.ShowError(Constants.ClockCategory, Constants.Prompt);
                cbShowDianClock.IsChecked = false;
            }
        }

        /// <summary>
        /// Same limit and revert as the other zone handlers, applied to cbShowJiaBan.
        /// </summary>
        private void cbShowJiaBan_Checked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum++;
            if (this.haveigonreNum > 4)
            {
                MessageBoxHelper.ShowError(Constants.ClockCategory, Constants.Prompt);
                cbShowJiaBan.IsChecked = false;
            }
        }

        /// <summary>
        /// Same limit and revert as the other zone handlers, applied to cbShowCallClock.
        /// </summary>
        private void cbShowCallClock_Checked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum++;
            if (this.haveigonreNum > 4)
            {
                MessageBoxHelper.ShowError(Constants.ClockCategory, Constants.Prompt);
                cbShowCallClock.IsChecked = false;
            }
        }

        /// <summary>
        /// Same limit and revert as the other zone handlers, applied to cbShowSelectClock.
        /// </summary>
        private void cbShowSelectClock_Checked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum++;
            if (this.haveigonreNum > 4)
            {
                MessageBoxHelper.ShowError(Constants.ClockCategory, Constants.Prompt);
                cbShowSelectClock.IsChecked = false;
            }

        }

        /// <summary>
        /// Same limit and revert as the other zone handlers, applied to cbShowJiaClock.
        /// </summary>
        private void cbShowJiaClock_Checked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum++;
            if (this.haveigonreNum > 4)
            {
                MessageBoxHelper.ShowError(Constants.ClockCategory, Constants.Prompt);
                cbShowJiaClock.IsChecked = false;
            }
        }

        /// <summary>
        /// Each Unchecked handler decrements the shared counter. It also runs when a Checked
        /// handler reverts a box over the limit, and that is what undoes that handler's increment.
        /// </summary>
        private void cbShowLunClock_UnChecked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum--;
        }

        private void cbShowDianClock_UnChecked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum--;
        }

        private void cbShowJiaBan_UnChecked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum--;
        }

        private void cbShowCallClock_UnChecked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum--;
        }

        private void cbShowSelectClock_UnChecked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum--;
        }

        private void cbShowJiaClock_UnChecked(object sender, RoutedEventArgs e)
        {
            this.haveigonreNum--;
        }
        #endregion

    }
}

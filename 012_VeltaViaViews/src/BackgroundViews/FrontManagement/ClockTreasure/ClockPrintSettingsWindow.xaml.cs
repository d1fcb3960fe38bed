/*
 * Backs a printing settings window for room areas and local bill printing. It shows four per-area
 * lists of printing parameters for this client site, plus the product-type print flags of one
 * selected area. On Loaded it reads two system parameters for the site, sets the window title from
 * IsClockOrMove, builds the four area lists and the area/product-type view, then fills the combo
 * boxes and checkboxes from front-office settings, keeping each loaded value in a field.
 * Double-clicking a row opens a modal child dialog for that row and reloads the matching list when
 * it closes. Save writes the checkbox flags and the margin every time, writes most other settings
 * only when they differ from the kept values, and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using QuaviNex.Log;
using ElmeVia.Common;
using ElmeVia.Modules.DeviceManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro;
using QuaviNex.Common;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint;
using System.Windows.Input;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// 打印设置
    /// </summary>
    public partial class ClockPrintSettingsWindow
    {
        /// <summary>
        /// 判断钟表的打印，还是走菜的打印设置
        /// </summary>
        public bool IsClockOrMove = false;

        /// <summary>
        /// 本地结账单打印
        /// </summary>
        int RNativePrinterBill = -1;

        /// <summary>
        /// 本地开房凭证打印
        /// </summary>
        int RHandDepsotPrinterBill = -1;

        /// <summary>
        /// 维持开房凭证打印
        /// </summary>
        int RKeepHandPrinterBill = -1;

        /// <summary>
        /// 客户买单类型
        /// </summary>
        int ROldPrintPage = -1;

        /// <summary>
        /// 打印页数
        /// </summary>
        int RoldPrintPageCount = -1;

        /// <summary>
        /// 打印方式
        /// </summary>
        int ROldPrintType = -1;

        /// <summary>
        /// 打印机
        /// </summary>
        string RoldPrinterName = "";

        /// <summary>
        /// 客户买单路径
        /// </summary>
        string ROriginalOrCode = null;

        /// <summary>
        /// Only builds the XAML tree; all data loading waits for Window_Loaded, so a caller can set
        /// IsClockOrMove between construction and showing and it still decides the title.
        /// </summary>
        public ClockPrintSettingsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 待叫钟表的上菜单区域列表
        /// </summary>
        List<RoomAreaItemInfo> roomAreaList=null;
        /// <summary>
        /// Backs the first grid: one row per room area with the printing parameter fetched under
        /// category argument 1. Bindings are notified only when a new list is assigned here, as
        /// loadDataSendClock does; adding to the existing list does not pass through this setter.
        /// </summary>
        public List<RoomAreaItemInfo> RoomAreaList
        {
            get { return roomAreaList; }
            set
            {
                roomAreaList = value;
                this.OnPropertyChanged("RoomAreaList");
            }
        }

        /// <summary>
        /// 下叫钟表的区域列表
        /// </summary>
        List<RoomAreaItemInfo> downClockList = null;
        /// <summary>
        /// Row source for the grid that loadDataDownClock fills using category argument 3; each
        /// reload replaces it with a whole new list.
        /// </summary>
        public List<RoomAreaItemInfo> DownClockList
        {
            get { return downClockList; }
            set
            {
                downClockList = value;
                this.OnPropertyChanged("DownClockList");
            }
        }

        /// <summary>
        /// 派钟表的区域列表
        /// </summary>
        List<RoomAreaItemInfo> sendClockList = null;
        /// <summary>
        /// Filled by loadDataSendGood with category argument 2 and reloaded by
        /// TzxDataGridSendClock_MouseDoubleClick after its dialog closes.
        /// </summary>
        public List<RoomAreaItemInfo> SendClockList
        {
            get { return sendClockList; }
            set
            {
                sendClockList = value;
                this.OnPropertyChanged("SendClockList");
            }
        }

        /// <summary>
        /// 做品打印的区域列表
        /// </summary>
        List<RoomAreaItemInfo> goodPrintList = null;
        /// <summary>
        /// Filled by loadDataGoodPrint with category argument 4; its grid is the one hidden while
        /// the product-type checkbox is checked.
        /// </summary>
        public List<RoomAreaItemInfo> GoodPrintList
        {
            get { return goodPrintList; }
            set
            {
                goodPrintList = value;
                this.OnPropertyChanged("GoodPrintList");
            }
        }

        /// <summary>
        /// 区域列表
        /// </summary>
        List<RoomAreaInfoModel> areaInfoModelList = new List<RoomAreaInfoModel>();
        /// <summary>
        /// Unlike the four lists above, this one starts non-null, and loadAreaData clears and
        /// refills the same instance rather than assigning a new list, so no change notification is
        /// raised for it on reload.
        /// </summary>
        public List<RoomAreaInfoModel> AreaInfoModelList
        {
            get { return areaInfoModelList; }
            set
            {
                areaInfoModelList = value;
                this.OnPropertyChanged("AreaInfoModelList");
            }
        }

        /// <summary>
        /// 选中
        /// </summary>
        RoomAreaInfoModel selectAreaInfoModel = null;
        /// <summary>
        /// The area whose product-type print settings are shown. loadAreaData sets it and the
        /// product-type dialog receives it; loaddata falls back to selectedAreaInfoModel when it is
        /// null.
        /// </summary>
        public RoomAreaInfoModel SelectAreaInfoModel
        {
            get { return selectAreaInfoModel; }
            set
            {
                selectAreaInfoModel = value;
                this.OnPropertyChanged("SelectAreaInfoModel");
            }
        }

        /// <summary>
        /// 商品类型列表
        /// </summary>
        List<GoodTypeInfoModel> goodTypeInfoList = new List<GoodTypeInfoModel>();
        /// <summary>
        /// loaddata clears the current list and then assigns a freshly built one, so this setter's
        /// notification fires on every area load.
        /// </summary>
        public List<GoodTypeInfoModel> GoodTypeInfoList
        {
            get { return goodTypeInfoList; }
            set
            {
                goodTypeInfoList = value;
                this.OnPropertyChanged("GoodTypeInfoList");
            }
        }

        /// <summary>
        /// 钟表待叫打印设置 双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // When no row is selected the cast yields null and no dialog opens, but the list is
            // still reloaded below.
            RoomAreaItemInfo item = tzxDataGrid.SelectedItem as RoomAreaItemInfo;
            if (item != null)
            {
                VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting.RoomAreaPrintSetingWindow printSet = new FrontDeskViews.BusinessParameterSetting.PrintSetting.RoomAreaPrintSetingWindow();
                printSet.RoomAreaItemaModel = item;
                // The flag is forwarded so the child dialog sees the same mode as this window;
                // setting Owner ties the modal dialog to this window.
                printSet.IsClockOrMove = IsClockOrMove;
                printSet.Owner = this;
                printSet.ShowDialog();
            }

            // ShowDialog blocks until the child closes, so this reload reads whatever the child
            // stored; it also runs when no row was selected.
            loadDataSendClock();
        }

        /// <summary>
        /// 下叫钟表打印设置 双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGridDownClock_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RoomAreaItemInfo item = tzxDataGridDownClock.SelectedItem as RoomAreaItemInfo;
            if (item != null)
            {
                VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint.ClockNextBellPrintWindow clockNext = new ClockPrint.ClockNextBellPrintWindow();
                clockNext.RoomAreaItemaModel = item;
                clockNext.IsClockOrMove = IsClockOrMove;
                clockNext.Owner = this;
                clockNext.ShowDialog();
            }

            // Reloads only the list this grid shows, after the modal dialog has closed.
            loadDataDownClock();
        }

        /// <summary>
        /// 需要派钟表的区域双击 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDataGridSendClock_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RoomAreaItemInfo item = tzxDataGridSendClock.SelectedItem as RoomAreaItemInfo;
            if (item != null)
            {
                VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting.PaiZhongPrintSetingWindow printSet = new FrontDeskViews.BusinessParameterSetting.PrintSetting.PaiZhongPrintSetingWindow();
                printSet.RoomAreaItemaModel = item;
                printSet.IsClockOrMove = IsClockOrMove;
                printSet.Owner = this;
                printSet.ShowDialog();
            }

            // loadDataSendGood is the loader that fills SendClockList, the source for this grid.
            loadDataSendGood();
        }

        /// <summary>
        /// 菜品设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDataGridGoodPrint_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RoomAreaItemInfo item = tzxDataGridGoodPrint.SelectedItem as RoomAreaItemInfo;

            // Same pattern as the other grids. The row goes to ClockGoodsPrintSetting without a
            // settingType, whereas the product-type grid below sets setGoodType.
            if (item != null)
            {
                VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint.ClockGoodsPrintSetting goods = new ClockPrint.ClockGoodsPrintSetting();
                goods.RoomAreaItemaModel = item;
                goods.IsClockOrMove = IsClockOrMove;
                goods.Owner = this;
                goods.ShowDialog();
            }

            // Refreshes GoodPrintList after the dialog closes, whether or not a row was opened.
            loadDataGoodPrint();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup result for this machine's MAC address scopes the two system parameters
            // read next. The later loaders compute their own value through
            // GetSystemInfo.GetMacAddress instead of Computer.MacAddress.
            string macAddress = ClientSiteManager.Instance.getSiteNoByMac(Computer.MacAddress);
            //获取当前打印设置是否商品类型是否打印 1 是 0否
            string goodtypes = WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB(WorkParamenterSetting.i_good_type_print, macAddress);
            // A null result leaves the checkbox in its XAML state; any stored value other than "1"
            // unchecks it.
            if (goodtypes != null)
            {               
                cbGoodTypePrintBill.IsChecked = (goodtypes == "1" ? true : false);               
            }

            //获取当前打印设置是否菜品业务员是否打印 1 是 0否
            string name_no_print = WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB(WorkParamenterSetting.i_salesman_name_no_print, macAddress);
            if (name_no_print != null)
            {
                cbSalesmanPrintBill.IsChecked = (name_no_print == "1" ? true : false);
            }

            // The title is chosen only here, so IsClockOrMove must already be set when the window
            // loads.
            if (IsClockOrMove)
            {
                WindowTitle = "钟表打印设置";
            }
            else
            {
                WindowTitle = "走菜打印设置";
            }

            //加载打印待叫设置数据
            loadDataSendClock();
            //加载下叫打印设置数据
            loadDataDownClock();
            //加载派钟打印数据
            loadDataSendGood();
            //加载菜品打印设置数据
            loadDataGoodPrint();
            //加载区域列表
            loadAreaData();
            //初始化界面数据
            InitData();
        }

        /// <summary>
        /// 初始化下拉框数据
        /// </summary>
        void InitData()
        {
            //加载打印机
            loadPrintter();
            //打印页数
            cmbPrintPageCount.Items.Clear();
            // The page-count items are the strings "1" to "5", so a stored count is matched by its
            // text and Save parses the selected text back to an int.
            cmbPrintPageCount.Items.Add("1");
            cmbPrintPageCount.Items.Add("2");
            cmbPrintPageCount.Items.Add("3");
            cmbPrintPageCount.Items.Add("4");
            cmbPrintPageCount.Items.Add("5");
            cmbPrintPageCount.SelectedIndex = 0;
            //打印方式 文本或点阵
            cmbPrintMode.Items.Add("文本");
            // Item order matters: index 0 is "文本" and index 1 is "点阵", and i_app_print_type is
            // applied and saved as this index.
            cmbPrintMode.Items.Add("点阵");
            cmbPrintMode.SelectedItem = "点阵";
            //顾客买单
            cmbCasherBill.Items.Add("一匹纸");
            cmbCasherBill.Items.Add("二匹纸");
            // As with the print mode, i_app_pay_bills_page is applied to and saved from
            // cmbCasherBill's index, so "一匹纸" is 0 and "二匹纸" is 1.
            cmbCasherBill.SelectedItem = "一匹纸";

            //本地右击买单生成
            string nativeBill = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_app_pay_bills_print);
            // A null setting leaves RNativePrinterBill at -1, so Save treats any checkbox state as
            // a change and writes it. Values other than 0 or 1 are kept but leave the checkbox
            // untouched; a non-numeric value makes int.Parse throw, and nothing in InitData
            // catches it.
            if (nativeBill != null)
            {
                RNativePrinterBill = int.Parse(nativeBill);
                if (RNativePrinterBill == 0)
                {
                    cbNativePrintBill.IsChecked = false;
                }
                else if (RNativePrinterBill == 1)
                {
                    cbNativePrintBill.IsChecked = true;
                }
            }

            //本地开房凭证打印
            string handDepsit = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_app_HandDeposit_Print);
            // Same handling as above for the hand-deposit flag: -1 when absent, and the checkbox
            // is set only for 0 or 1.
            if (handDepsit != null)
            {
                RHandDepsotPrinterBill = int.Parse(handDepsit);
                if (RHandDepsotPrinterBill == 0)
                {
                    cbHandDepositPrint.IsChecked = false;
                }
                else if (RHandDepsotPrinterBill == 1)
                {
                    cbHandDepositPrint.IsChecked = true;
                }
            }

            //维持开房凭证打印
            string keepHand = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_app_KeepHand_Print);
            // Same handling again for the keep-hand flag, which Save compares against
            // RKeepHandPrinterBill.
            if (keepHand != null)
            {
                RKeepHandPrinterBill = int.Parse(keepHand);
                if (RKeepHandPrinterBill == 0)
                {
                    cbKeepHandPrint.IsChecked = false;
                }
                else if (RKeepHandPrinterBill == 1)
                {
                    cbKeepHandPrint.IsChecked = true;
                }
            }

            //客户买单类型
            string printType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_app_pay_bills_page);
            if (printType != null)
            {
                // The stored text is parsed twice, once to keep it and once as the combo index;
                // for example "1" keeps 1 and selects "二匹纸".
                ROldPrintPage = int.Parse(printType);
                cmbCasherBill.SelectedIndex = int.Parse(printType);
            }

            //打印页数
            string printPageCount = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_app_bills_print_amount);
            if (printPageCount != null)
            {
                // Matched by item text, so "3" selects the third entry and RoldPrintPageCount
                // becomes 3. When the setting is absent the count stays -1 and "1" is selected, so
                // Save writes 1.
                cmbPrintPageCount.SelectedItem = printPageCount;
                RoldPrintPageCount = int.Parse(printPageCount);
            }
            else
            {
                cmbPrintPageCount.SelectedIndex = 0;
            }

            //打印方式 
            string printMode = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_app_print_type);
            if (printMode != null)
            {
                // For example, a stored "0" selects "文本" in place of the "点阵" default chosen
                // above. When absent, "点阵" stays and ROldPrintType is -1, so Save writes both the
                // type and the bill page settings.
                ROldPrintType = int.Parse(printMode);
                cmbPrintMode.SelectedIndex = int.Parse(printMode);
            }

            //打印机
            RoldPrinterName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_app_printer_name);
            // loadPrintter ran at the start of InitData, so the combo already holds the local
            // printers when the stored name is selected by value.
            if (RoldPrinterName != null && RoldPrinterName.Length > 0)
            {
                cmbPrinterName.SelectedItem = RoldPrinterName;
            }
            else
            {
                // With no stored name the first local printer is chosen and written to the device
                // settings at once, so this default is kept even if the window closes without
                // saving. RoldPrinterName is updated so Save does not write it again. With no
                // printers SelectedItem stays null and nothing is written.
                cmbPrinterName.SelectedIndex = 0;
                if (cmbPrinterName.SelectedItem != null)
                {
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_app_printer_name, cmbPrinterName.SelectedItem.ToString());
                    RoldPrinterName = cmbPrinterName.SelectedItem.ToString();
                }
            }

            //客户买单路径
            string codePath = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_app_pay_bills_page_or_code_path);
            // An empty stored path leaves ROriginalOrCode null, so Save sees a difference from the
            // textbox text and writes the path setting.
            if (!string.IsNullOrEmpty(codePath))
            {
                ROriginalOrCode = codePath;
                txtORCodeImagePath.Text = codePath;
            }

            //获取买单边距
            string leftMargin = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.f_checkout_bills_margin_left);
            // loadDataSendClock ran earlier during Loaded and put f_bzq_print_margin_left into
            // this same textbox; this checkout margin overwrites it when present.
            if (!string.IsNullOrEmpty(leftMargin))
            {
                txtMarginLeft.Text = leftMargin;
            }
        }

        /// <summary>
        /// 获取本地打印机列表
        /// </summary>
        void loadPrintter()
        {
            try
            {
                // Printers added before a failure stay in the combo. A failure only shows a hint
                // dialog, and InitData then goes on with whatever entries exist.
                List<string> printers = LocalSystemPrinter.GetLocalPrinters();
                foreach (var item in printers)
                {
                    cmbPrinterName.Items.Add(item);
                }
            }
            catch (Exception)
            {
                MessageBoxHelper.showHintDlg("未获取到打印机","提示");
            }
        }

        #region 数据加载
        /// <summary>
        /// 获取待叫钟表的区域列表
        /// </summary>
        void loadDataSendClock()
        {
            try
            {
                //加载可用的资料区域数据列表
                List<base_room_area> roomAreaList = RoomInfoManager.Instance.GetRoomAreaModelList();
                List<RoomAreaItemInfo> itemList = new List<RoomAreaItemInfo>();
                // Only a non-empty list is walked; otherwise an empty list is assigned, which
                // empties the grid.
                if (roomAreaList != null && roomAreaList.Count > 0)
                {
                    //获取当前mac地址
                    string macAddress = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                    foreach (var row in roomAreaList)
                    {
                        RoomAreaItemInfo item = new RoomAreaItemInfo();
                        item.RoomArea = row;
                        //根据类型 获取打印设置
                        base_hand_type_parameter handTypePr = HandManager.Instance.GetMACHandTypeParameterModel(row.pk, macAddress, 1);
                        // An area with no parameter record for this site is still listed, with
                        // RoomAreaParameter and printMode left unset.
                        if (handTypePr != null)
                        {
                            item.RoomAreaParameter = handTypePr;
                            // i_printer_type 0 and 1 map to the same two labels that cmbPrintMode
                            // uses; any other value leaves printMode unset.
                            if (handTypePr.i_printer_type == 0)
                            {
                                item.printMode = "文本";
                            }
                            else if (handTypePr.i_printer_type == 1)
                            {
                                item.printMode = "点阵";
                            }
                        }
                        itemList.Add(item);
                    }
                }
                // Assigning through the property raises the notification. On an exception this
                // line is skipped and the grid keeps its previous list.
                RoomAreaList = itemList;
            }
            catch (Exception ex)
            {
                // The inner exception's message is used when there is one; the full exception is
                // also passed to the log.
                string innerExStr = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "事件[获取可用的操作人员数据列表]处理中发生错误!" + innerExStr, ex);
            }

            //获取打印边距
            string marginLeft = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.f_bzq_print_margin_left);
            // This runs on every reload, including after the first grid's dialog closes, so at
            // that point it also resets the margin textbox to f_bzq_print_margin_left.
            if (!string.IsNullOrEmpty(marginLeft))
            {
                txtMarginLeft.Text = marginLeft;
            }
        }

        /// <summary>
        /// 加载区域列表
        /// </summary>
        void loadAreaData()
        {
            try
            {
                // The same list instance is cleared and refilled, and every new entry starts
                // unselected.
                AreaInfoModelList.Clear();

                List<base_room_area> dataRoomAreaList = RoomInfoManager.Instance.GetRoomAreaModelList();
                if (dataRoomAreaList != null && dataRoomAreaList.Count > 0)
                {
                    RoomAreaInfoModel itemRoom;
                    foreach (var row in dataRoomAreaList)
                    {
                        itemRoom = new RoomAreaInfoModel();
                        itemRoom.RoomArea = row;
                        itemRoom.IsSelect = false;
                        AreaInfoModelList.Add(itemRoom);
                    }
                    if (AreaInfoModelList != null && AreaInfoModelList.Count > 0)
                    {
                        // selectedAreaInfoModel is null only before the first product-type load.
                        // After that it holds the previously shown area, which belongs to the
                        // discarded entries, so the new entry is found by pk.
                        if (selectedAreaInfoModel == null)
                        {
                            AreaInfoModelList.FirstOrDefault().IsSelect = true;
                            SelectAreaInfoModel = AreaInfoModelList.FirstOrDefault();
                        }
                        else
                        {
                            RoomAreaInfoModel roomAreaInfo = AreaInfoModelList.FirstOrDefault(t => t.RoomArea.pk == selectedAreaInfoModel.RoomArea.pk);
                            SelectAreaInfoModel = roomAreaInfo;
                            SelectAreaInfoModel.IsSelect = true;
                        }
                        // Trace after a reload: SelectAreaInfoModel is the new entry with pk P and
                        // selectedAreaInfoModel the old one with pk P. loaddata finds the new
                        // entry by P, clears its IsSelect and refreshes the list box, then marks
                        // it selected again and stores it as selectedAreaInfoModel.
                        loaddata(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                string innerExStr = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "事件[获取可用的操作人员数据列表]处理中发生错误!" + innerExStr, ex);
            }
        }

        /// <summary>
        /// 加载请钟表的区域列表
        /// </summary>
        void loadDataGoodPrint()
        {
            try
            {
                //加载可用的资料区域数据列表
                List<base_room_area> roomAreaList = RoomInfoManager.Instance.GetRoomAreaModelList();
                List<RoomAreaItemInfo> itemList = new List<RoomAreaItemInfo>();
                // Unlike loadDataSendClock this checks only for null; an empty area list still
                // gives an empty result.
                if (roomAreaList != null)
                {
                    //获取当前mac地址
                    string macAddress = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                    foreach (var row in roomAreaList)
                    {
                        RoomAreaItemInfo item = new RoomAreaItemInfo();
                        item.RoomArea = row;
                        //根据类型 获取打印设置
                        base_hand_type_parameter handTypePr = HandManager.Instance.GetMACHandTypeParameterModel(row.pk, macAddress, 4);
                        // Category argument 4 picks this list's records; i_printer_type maps to
                        // labels exactly as in the other loaders.
                        if (handTypePr != null)
                        {
                            item.RoomAreaParameter = handTypePr;
                            if (handTypePr.i_printer_type == 0)
                            {
                                item.printMode = "文本";
                            }
                            else if (handTypePr.i_printer_type == 1)
                            {
                                item.printMode = "点阵";
                            }
                        }
                        itemList.Add(item);
                    }
                }
                // Replaces GoodPrintList, the source of the grid that the product-type checkbox
                // hides.
                GoodPrintList = itemList;
            }
            catch (Exception ex)
            {
                string innerExStr = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "事件[获取可用的操作人员数据列表]处理中发生错误!" + innerExStr, ex);
            }
        }

        /// <summary>
        /// 加载需要派钟表的数据列表
        /// </summary>
        void loadDataSendGood()
        {
            try
            {
                //加载可用的资料区域数据列表
                List<base_room_area> roomAreaList = RoomInfoManager.Instance.GetRoomAreaModelList();
                List<RoomAreaItemInfo> itemList = new List<RoomAreaItemInfo>();
                if (roomAreaList != null)
                {
                    //获取当前mac地址
                    string macAddress = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                    foreach (var row in roomAreaList)
                    {
                        RoomAreaItemInfo item = new RoomAreaItemInfo();
                        item.RoomArea = row;
                        //根据类型 获取打印设置
                        base_hand_type_parameter handTypePr = HandManager.Instance.GetMACHandTypeParameterModel(row.pk, macAddress, 2);
                        // Category argument 2; otherwise the same as the other three loaders.
                        if (handTypePr != null)
                        {
                            item.RoomAreaParameter = handTypePr;
                            if (handTypePr.i_printer_type == 0)
                            {
                                item.printMode = "文本";
                            }
                            else if (handTypePr.i_printer_type == 1)
                            {
                                item.printMode = "点阵";
                            }
                        }
                        itemList.Add(item);
                    }
                }
                // Feeds SendClockList, the grid that TzxDataGridSendClock_MouseDoubleClick opens
                // dialogs from.
                SendClockList = itemList;
            }
            catch (Exception ex)
            {
                string innerExStr = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "事件[获取可用的操作人员数据列表]处理中发生错误!" + innerExStr, ex);
            }
        }

        /// <summary>
        /// 加载下叫钟表的区域列表
        /// </summary>
        void loadDataDownClock()
        {
            try
            {
                //加载可用的资料区域数据列表
                List<base_room_area> roomAreaList = RoomInfoManager.Instance.GetRoomAreaModelList();
                List<RoomAreaItemInfo> itemList = new List<RoomAreaItemInfo>();
                if (roomAreaList != null)
                {
                    //获取当前mac地址
                    string macAddress = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                    foreach (var row in roomAreaList)
                    {
                        RoomAreaItemInfo item = new RoomAreaItemInfo();
                        item.RoomArea = row;
                        //根据类型 获取打印设置
                        base_hand_type_parameter handTypePr = HandManager.Instance.GetMACHandTypeParameterModel(row.pk, macAddress, 3);
                        // Category argument 3; records of other categories never reach this list.
                        if (handTypePr != null)
                        {
                            item.RoomAreaParameter = handTypePr;
                            if (handTypePr.i_printer_type == 0)
                            {
                                item.printMode = "文本";
                            }
                            else if (handTypePr.i_printer_type == 1)
                            {
                                item.printMode = "点阵";
                            }
                        }
                        itemList.Add(item);
                    }
                }
                // Replaces DownClockList; on an exception the previous list stays bound.
                DownClockList = itemList;
            }
            catch (Exception ex)
            {
                string innerExStr = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "事件[获取可用的操作人员数据列表]处理中发生错误!" + innerExStr, ex);
            }
        }
        #endregion

        /// <summary>
        /// 点击保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            //保存打印规则
            string bGoodsTypePrint = cbGoodTypePrintBill.IsChecked.GetValueOrDefault() ? "1" : "0";
            // The product-type and salesman flags are saved as "1" or "0" on every click; an
            // indeterminate checkbox counts as "0" through GetValueOrDefault.
            WorkParamenterSetting.SetSystemParameterSetForKey(WorkParamenterSetting.i_good_type_print, bGoodsTypePrint, false);
            //保存边距
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.f_bzq_print_margin_left, this.txtMarginLeft.InputValue.ToString());

            //保存本地业务员打印参数
            string bSaleManNameNoPrint = cbSalesmanPrintBill.IsChecked.GetValueOrDefault() ? "1" : "0";
            WorkParamenterSetting.SetSystemParameterSetForKey(WorkParamenterSetting.i_salesman_name_no_print, bSaleManNameNoPrint, false);

            //保存本地开房结账单参数
            var currLocalBillpritner = cbNativePrintBill.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Written only when the checkbox differs from the value loaded in InitData. A missing
            // setting was kept as -1, so it is written on the first save whatever the checkbox
            // shows.
            if (RNativePrinterBill != currLocalBillpritner)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_app_pay_bills_print, currLocalBillpritner.ToString());
            }

            //保存本地开房凭证打印参数
            var currHandDepsitprinter = cbHandDepositPrint.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Same rule: compared with RHandDepsotPrinterBill, which is -1 when the setting was
            // absent.
            if (RHandDepsotPrinterBill != currHandDepsitprinter)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_app_HandDeposit_Print, currHandDepsitprinter.ToString());
            }

            //保持开房凭证打印参数
            var currKeepHanprinter = cbKeepHandPrint.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Same rule for the keep-hand flag.
            if (RKeepHandPrinterBill != currKeepHanprinter)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_app_KeepHand_Print, currKeepHanprinter.ToString());
            }

            //客户结账类型
            if ((ROldPrintType != cmbPrintMode.SelectedIndex) || (ROldPrintPage != cmbCasherBill.SelectedIndex))
            {
                // Both settings are written when either index differs from its loaded value, so
                // changing only the bill type also rewrites the print mode.
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_app_print_type, cmbPrintMode.SelectedIndex.ToString());
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_app_pay_bills_page, cmbCasherBill.SelectedIndex.ToString());
            }
            //打印页数
            if (cmbPrintPageCount.SelectedItem != null)
            {
                // The selected item is one of the strings "1" to "5", so this parse succeeds. With
                // no selection the count setting is left alone.
                int printPageCount = int.Parse(cmbPrintPageCount.SelectedItem.ToString());
                if (RoldPrintPageCount != printPageCount)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_app_bills_print_amount, printPageCount.ToString());
                }
            }

            //保存打印机
            if (cmbPrinterName.SelectedItem != null)
            {
                // Compared with the name loaded or auto-selected in InitData; choosing a different
                // printer writes its name.
                if (RoldPrinterName != cmbPrinterName.SelectedItem.ToString())
                {
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_app_printer_name, cmbPrinterName.SelectedItem.ToString());
                }
            }

            //保存买单路径
            if (ROriginalOrCode != txtORCodeImagePath.Text)
            {
                // The comparison uses the untrimmed text but the trimmed text is saved. For
                // example, a kept null against an empty textbox counts as a change and writes an
                // empty path.
                string imageFile = txtORCodeImagePath.Text.Trim();
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_app_pay_bills_page_or_code_path, imageFile);
                //打印小票 二维码
                string payBillImagePath = imageFile;
                // The cached image is refreshed only when the file exists; otherwise the path is
                // saved but CurrentBillsORCodeImage keeps its previous image.
                if (System.IO.File.Exists(payBillImagePath))
                {
                    FrontOfficeParameterSetting.CurrentBillsORCodeImage = VeltaVia.Modules.Common.ImageSourceHelper.BitmapToBitmapImage(payBillImagePath);
                }
            }

            //结账单边距
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.f_checkout_bills_margin_left, this.txtMarginLeft.InputValue.ToString());
            // The margin textbox value has now been saved under both margin keys; the window
            // closes without setting DialogResult.
            this.Close();
        }

        /// <summary>
        /// 商品双击打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDataGridGoodTypePrint_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The product-type dialog receives the selected area and setGoodType, and no
            // IsClockOrMove value.
            GoodTypeInfoModel item = tzxDataGridGoodTypePrint.SelectedItem as GoodTypeInfoModel;
            if (item != null)
            {
                VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint.ClockGoodsPrintSetting goods = new ClockPrint.ClockGoodsPrintSetting();
                goods.GoodTypeModel = item;
                goods.settingType = ClockGoodsPrintSetting.SettingType.setGoodType;
                goods.SelectAreaInfoModel = SelectAreaInfoModel;
                goods.Owner = this;
                goods.ShowDialog();
            }

            // Afterwards the whole area list and its product types are rebuilt. loadAreaData keeps
            // the shown area by matching its pk, so the refreshed IsPrint values belong to the
            // same area.
            loadAreaData();
        }

        /// <summary>
        /// Holds the area whose product types were last loaded. It outlives rebuilds of
        /// AreaInfoModelList and is used to find the matching new entry by pk and to unselect it.
        /// </summary>
        RoomAreaInfoModel selectedAreaInfoModel = null;
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loaddata(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Clears the highlight on the entry matching the previous area, found by pk because
            // the list may hold new objects, and refreshes the list box so the change shows.
            if (selectedAreaInfoModel != null)
            {
                RoomAreaInfoModel model = AreaInfoModelList.FirstOrDefault(t => t.RoomArea.pk == selectedAreaInfoModel.RoomArea.pk);
                if (model != null)
                {
                    model.IsSelect = false;
                    listBoxRoomState.Items.Refresh();
                }
            }
            // When nothing is selected, the previous area is used again.
            if(SelectAreaInfoModel == null)
            {
                SelectAreaInfoModel = selectedAreaInfoModel;
            }
            //选中
            if (SelectAreaInfoModel != null)
            {
                // Marks the area selected and remembers it before its product types are loaded.
                SelectAreaInfoModel.IsSelect = true;
                selectedAreaInfoModel = SelectAreaInfoModel;
                GoodTypeInfoList.Clear();
                List<GoodTypeInfoModel> items = new List<GoodTypeInfoModel>();

                //获取资料房态加载数据列表
                List<base_goods_type> itemList = GoodsManagement.Instance.GetGoodTypeModelList(1);
                // Product types come from GetGoodTypeModelList with argument 1, and each one gets
                // the print record for the selected area and type, if there is one.
                if (itemList != null && itemList.Count > 0)
                {
                    GoodTypeInfoModel goodTypeInfo;
                    foreach (var item in itemList)
                    {
                        goodTypeInfo = new GoodTypeInfoModel();
                        goodTypeInfo.GoodTypeModel = item;
                        //获取商品类型打印对象
                        base_good_type_print typePrint = GoodTypePrintManagement.Instance.GetGoodTypePrint(selectedAreaInfoModel.RoomArea.pk, item.pk);
                        // A type without a record stays in the list with IsPrint and
                        // GoodTypePrintModel unset; i_is_print 1 shows "是" and any other value
                        // "否".
                        if (typePrint != null)
                        {
                            goodTypeInfo.GoodTypePrintModel = typePrint;
                            goodTypeInfo.IsPrint = typePrint.i_is_print == 1 ? "是" : "否";
                        }
                        items.Add(goodTypeInfo);
                    }
                }

                // Assigning the new list raises the notification that the product-type grid relies
                // on.
                GoodTypeInfoList = items;
            }
        }

        /// <summary>
        /// 显示商品类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbGoodTypePrintBill_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the product-type option swaps the product-type grid in for the per-area
            // goods grid; each of these two handlers leaves exactly one of them visible.
            gridGoodType.Visibility = System.Windows.Visibility.Visible;
            tzxDataGridGoodPrint.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 隐藏商品类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbGoodTypePrintBill_UnChecked(object sender, RoutedEventArgs e)
        {
            // Reverse of the checked handler: the per-area goods grid returns and the product-type
            // grid is collapsed.
            gridGoodType.Visibility = System.Windows.Visibility.Collapsed;
            tzxDataGridGoodPrint.Visibility = System.Windows.Visibility.Visible;
        }

        #region 打印二维码图片
        /// <summary>
        /// 选择客户账单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImagePath_Click(object sender, RoutedEventArgs e)
        {
            // The Windows Forms dialog is used from WPF. A chosen file name is copied into the
            // textbox and logged, and it is only saved when Save is clicked; Cancel changes nothing.
            System.Windows.Forms.OpenFileDialog openFile = new System.Windows.Forms.OpenFileDialog();
            openFile.Multiselect = false;
            openFile.Title = "请选择账单二维码图";
            openFile.Filter = "选择图片|*.bmp;*.gif;*.png;*.jpg;*.jpeg";
            if (openFile.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            txtORCodeImagePath.Text = openFile.FileName;

            // The log entry names the current user's v_name and v_no together with the chosen
            // file.
            string logstring = string.Format("操作员 {0}（{1}）的账户，修改客户账单二维码为：{2}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, openFile.FileName);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("操作日志", logstring, 0);
        }
        #endregion

        #region 打印机处理
        /// <summary>
        /// 打印方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPrintMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (cmbPrintMode.SelectedItem != null)
            {
                // Any item containing "文本" switches to port selection and loads the stored port;
                // any other item shows the printer combo instead.
                if (cmbPrintMode.SelectedItem.ToString().Contains("文本"))
                {
                    lbPort.Visibility = cmbPort.Visibility = System.Windows.Visibility.Visible;
                    lbPrinterName.Visibility = cmbPrinterName.Visibility = System.Windows.Visibility.Collapsed;

                    LoadPort();
                }
                else
                {
                    lbPort.Visibility = cmbPort.Visibility = System.Windows.Visibility.Collapsed;
                    lbPrinterName.Visibility = cmbPrinterName.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 自动列出端口号
        /// </summary>
        void LoadPort()
        {
            LogHelper.WriteInfoLog(this.GetType(), "开始调用方法[自动探测端口[cmbPort_SelectionChanged]");

            try
            {
                // The stored port is applied only when nothing or the first entry is selected, so
                // a port already picked is not overwritten. With no stored port the first entry is
                // selected.
                if (cmbPort.SelectedIndex < 1)
                {
                    string v_port = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_ltpport_name);
                    if (!string.IsNullOrEmpty(v_port))
                    {
                        cmbPort.Text = v_port;
                    }
                    else
                    {
                        cmbPort.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                string innerExStr = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                // Errors are logged with the inner exception's message when there is one, and the
                // end-of-method info log still runs.
                LogHelper.WriteErrorLog(this.GetType(), "自动列出端口号出错:" + innerExStr, ex);
            }

            LogHelper.WriteInfoLog(this.GetType(), "结束调用方法[自动探测端口[cmbPort_SelectionChanged]");
        }

        /// <summary>
        /// 端口号改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPort_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only entries after the first trigger the check; index 0 and no selection are
            // skipped.
            if (cmbPort.SelectedIndex > 0)
            {
                IsPosPrintNum();
            }
        }

        /// <summary>
        /// 端口打印检查
        /// </summary>
        /// <returns></returns>
        bool IsPosPrintNum()
        {
            bool bPrint = true;
            return bPrint;
        }
        #endregion
    }
}

/*
 * A WPF dialog where the user picks a print mode, a printer and a voucher template for one ticket
 * type. The choices are read from and written back to the member-management parameter store. The
 * constructors fill the three combo boxes: local printers, two print modes, and voucher templates
 * that depend on the ticket type. Window_Loaded then refreshes the parameters from the database
 * and applies the stored values as combo indices, so the combo items must already be in place by
 * then. The caller sets IsRechage between construction and showing the window. Saving writes the
 * selections under the keys for the current ticket type, logs the change and closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
namespace VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting
{
    /// <summary>
    /// 会员系统打印设置
    /// 功能：设置会员系统打印模式及凭单模板
    /// </summary>
    public partial class MemberPrintSettingWindow : FenteTia.Template.WindowBase
    {
        //-----------------属性区域----------------------

        /// <summary>
        /// 凭单类型
        /// </summary>
        private TicketType ticketType = TicketType.MemberCharge;

        /// <summary>
        /// 打印模式下标
        /// </summary>
        private int member_print_type = 1;

        /// <summary>
        /// 打印设备名称
        /// </summary>
        private string member_printer_name = null;

        /// <summary>
        /// 凭单模板下标
        /// </summary>
        private int member_receipt_page_index = 0;

        /// <summary>
        /// 是否打印营销员提成
        /// </summary>
        private int memberSettle_isPrintMarketCommission = 0;
        //-----------------会员充值凭单设置-------------
        /// <summary>
        /// 是否是充值凭单设置  由页面调用时进行设置
        /// </summary>
        public bool IsRechage = false;

        //-------------------预付账凭单设置--------------

        /// <summary>
        /// 打印模式下标
        /// </summary>
        private int unitprepay_print_type = 1;

        /// <summary>
        /// 打印设备名称
        /// </summary>
        private string unitprepay_printer_name = null;

        /// <summary>
        /// 凭单模板下标
        /// </summary>
        private int unitprepay_receipt_page_index = 0;

        //---------------------单位结账凭单设置---------------

        /// <summary>
        /// 打印模式下标
        /// </summary>
        private int unitsettle_print_type = 1;

        /// <summary>
        /// 打印设备名称
        /// </summary>
        private string unitsettle_printer_name = null;

        /// <summary>
        /// 凭单模板下标
        /// </summary>
        private int unitsettle_receipt_page_index = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberPrintSettingWindow()
        {
            InitializeComponent();
            //初始化打印设备
            LoadPrinters();

            // The order of these two items is the stored value: index 0 is the first entry and
            // index 1 the second. Selecting the second entry here matches the field default
            // member_print_type = 1 when no stored value exists.
            this.comboBoxPrintMode.Items.Add("锁打印");
            this.comboBoxPrintMode.Items.Add("不锁打印");
            this.comboBoxPrintMode.SelectedItem = "不锁打印";

            //票据选择
            if (ticketType == TicketType.MemberCharge)
            {
                // ticketType still has its field default MemberCharge here, so this block always
                // runs. The typed constructor below clears these items before adding its own.
                this.comboBoxVoucher.Items.Add("小票");
                this.comboBoxVoucher.Items.Add("A4纸");

                this.comboBoxVoucher.SelectedItem = "小票";
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eType"></param>
        public MemberPrintSettingWindow(TicketType eType)
            : this()
        {
            // Without this Clear, the items added by this() would stay and the list would hold
            // four entries, shifting what a stored index selects.
            comboBoxVoucher.Items.Clear();
            ticketType = eType;
            // Init_MemberPrintSettingWindow and saveBtn_Click have no MemberSettle branch. For
            // that type these defaults are shown and saving stores no settings, only the log
            // entry.
            if (ticketType == TicketType.MemberCharge || ticketType == TicketType.MemberSettle)
            {
                this.comboBoxVoucher.Items.Add("小票");
                this.comboBoxVoucher.Items.Add("A4纸");

                this.comboBoxVoucher.SelectedItem = "小票";
            }
            else if (ticketType == TicketType.UnitPrePay)
            {
                // For UnitPrePay the saved voucher index picks a receipt width: 0 is the first
                // entry and 1 the second.
                this.comboBoxVoucher.Items.Add("40宽小票");
                this.comboBoxVoucher.Items.Add("80宽小票");

                this.comboBoxVoucher.SelectedItem = "40宽小票";
            }
            else if (ticketType == TicketType.UnitSettle)
            {
                this.comboBoxVoucher.Items.Add("小票");
                this.comboBoxVoucher.Items.Add("A4纸");

                this.comboBoxVoucher.SelectedItem = "小票";
            }
        }

        //------------------------------公共方法区域----------------------
        #region 公共方法区域
        /// <summary>
        /// 枚举打印机
        /// </summary>
        private void LoadPrinters()
        {
            // The combo lists printer names exactly as returned, so a stored printer name must
            // match one of these strings to be selected on load.
            List<string> PriterList = LocalSystemPrinter.GetLocalPrinters();
            foreach (string Print in PriterList)
            {
                this.comboBoxPrinterName.Items.Add(Print);
            }
            // Preselects the first listed printer. This selection stays when the stored name is
            // empty, because the fallback branches below change only the field and the stored
            // value, not the combo.
            this.comboBoxPrinterName.SelectedIndex = 0;
        }

        /// <summary>
        /// 初始化设置参数
        /// </summary>
        private void Init_MemberPrintSettingWindow()
        {
            try
            {
                //确保从系统参数中取得值
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

                // The printSetting panel is shown only for a MemberCharge window opened with
                // IsRechage set; every other case leaves it hidden.
                printSetting.Visibility = System.Windows.Visibility.Hidden;
                //会员系统打印设置
                if (ticketType == TicketType.MemberCharge)
                {
                    if (IsRechage)
                    {
                        printSetting.Visibility = System.Windows.Visibility.Visible;
                    }

                    //打印模式
                    string _print_type = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_print_type_index);
                    // A null value means the key is absent, so the field default and the
                    // constructor's selection stay. A non-numeric value makes int.Parse throw into
                    // the catch below, which skips every later setting in this method.
                    if (_print_type != null)
                    {
                        this.member_print_type = int.Parse(_print_type);
                        this.comboBoxPrintMode.SelectedIndex = this.member_print_type;
                    }

                    //打印设备名称
                    string _printer_name = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_printer_name);
                    // A null or empty name falls back to the system default printer and writes it
                    // to the store at once. That write happens during loading, so it persists even
                    // if the user then cancels.
                    if (_printer_name != null && _printer_name != "")
                    {
                        this.member_printer_name = _printer_name;
                        this.comboBoxPrinterName.SelectedItem = _printer_name;
                    }
                    else
                    {
                        this.member_printer_name = LocalSystemPrinter.DefaultPrinter();
                        MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_printer_name, this.member_printer_name);
                    }

                    //凭单方式
                    string _receipt_page_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_receipt_page_index);
                    if (_receipt_page_index != null)
                    {
                        this.member_receipt_page_index = int.Parse(_receipt_page_index);
                        // The stored index is applied directly. For example, a stored "1" selects
                        // the second voucher entry ("A4纸" for member charge), and "-1" clears the
                        // selection.
                        this.comboBoxVoucher.SelectedIndex = this.member_receipt_page_index;
                    }

                    // The marketer commission flag is read only in recharge mode. The checkbox is
                    // checked only for the exact string "1"; any other number leaves it unchecked.
                    if (IsRechage)
                    {
                        string isPrintMarketCommission = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_print_marketers_commission);
                        if (isPrintMarketCommission != null)
                        {
                            this.memberSettle_isPrintMarketCommission = int.Parse(isPrintMarketCommission);
                            this.cbPrintMarketersCommission.IsChecked = isPrintMarketCommission == "1" ? true : false;
                        }
                    }
                }
                //会员预付账打印设置
                else if (ticketType == TicketType.UnitPrePay)
                {
                    //打印模式
                    string _print_type = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_unitprepay_print_type_index);
                    // Same three-step pattern as the member branch, using the unitprepay keys and
                    // fields. A null printer name again falls back to the default printer and is
                    // written to the store immediately.
                    if (_print_type != null)
                    {
                        this.unitprepay_print_type = int.Parse(_print_type);
                        this.comboBoxPrintMode.SelectedIndex = this.unitprepay_print_type;
                    }

                    //打印设备名称
                    string _printer_name = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_unitprepay_printer_name);
                    if (_printer_name != null && _printer_name != "")
                    {
                        this.unitprepay_printer_name = _printer_name;
                        this.comboBoxPrinterName.SelectedItem = _printer_name;
                    }
                    else
                    {
                        this.unitprepay_printer_name = LocalSystemPrinter.DefaultPrinter();
                        MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_unitprepay_printer_name, this.unitprepay_printer_name);
                    }

                    //凭单方式
                    string _receipt_page_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_unitprepay_receipt_page_index);
                    if (_receipt_page_index != null)
                    {
                        this.unitprepay_receipt_page_index = int.Parse(_receipt_page_index);
                        this.comboBoxVoucher.SelectedIndex = this.unitprepay_receipt_page_index;
                    }
                }
                //会员结账打印设置
                else if (ticketType == TicketType.UnitSettle)
                {
                    //打印模式
                    string _print_type = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_unitsettle_print_type_index);
                    // Same pattern again, using the unitsettle keys and fields.
                    if (_print_type != null)
                    {
                        this.unitsettle_print_type = int.Parse(_print_type);
                        this.comboBoxPrintMode.SelectedIndex = this.unitsettle_print_type;
                    }

                    //打印设备名称
                    string _printer_name = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.v_unitsettle_printer_name);
                    if (_printer_name != null && _printer_name != "")
                    {
                        this.unitsettle_printer_name = _printer_name;
                        this.comboBoxPrinterName.SelectedItem = _printer_name;
                    }
                    else
                    {
                        this.unitsettle_printer_name = LocalSystemPrinter.DefaultPrinter();
                        MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_unitsettle_printer_name, this.unitsettle_printer_name);
                    }

                    //凭单方式
                    string _receipt_page_index = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_unitsettle_receipt_page_index);
                    if (_receipt_page_index != null)
                    {
                        this.unitsettle_receipt_page_index = int.Parse(_receipt_page_index);
                        this.comboBoxVoucher.SelectedIndex = this.unitsettle_receipt_page_index;
                    }
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when present, since that usually holds the
                // underlying cause of a wrapped failure. The full exception is still passed to the
                // logger.
                string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "会员系统默认设置读取失败：" + str, ex);
            }
        }

        #endregion

        //-------------------------事件处理区域-----------------------

        #region 事件处理区域

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded rather than in the constructor, so IsRechage, set by the caller after
            // construction, is already in effect when the panel and checkbox are initialised.
            Init_MemberPrintSettingWindow();
        }

        /// <summary>
        /// 保存凭单设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            //会员系统打印设置
            if (ticketType == TicketType.MemberCharge)
            {
                //打印模式
                int _print_type_index = this.comboBoxPrintMode.SelectedIndex;
                // If nothing is selected, SelectedIndex is -1 and "-1" is stored. On the next load
                // that value clears the selection instead of throwing.
                this.member_print_type = _print_type_index;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_print_type_index, _print_type_index.ToString());

                //打印设备名称
                string _printer_name = this.comboBoxPrinterName.SelectedItem == null ? "" : this.comboBoxPrinterName.SelectedItem.ToString();
                this.member_printer_name = _printer_name;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_member_printer_name, _printer_name);

                //凭单方式
                int _receipt_page_index = this.comboBoxVoucher.SelectedIndex;
                this.member_receipt_page_index = _receipt_page_index;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_member_receipt_page_index, _receipt_page_index.ToString());

                // GetValueOrDefault maps an indeterminate (null) checkbox to false, so only "1" or
                // "0" is stored. This flag is written on every MemberCharge save, whether or not
                // IsRechage is set.
                string isPrintMarketCommission = cbPrintMarketersCommission.IsChecked.GetValueOrDefault() ? "1" : "0";
                this.memberSettle_isPrintMarketCommission = int.Parse(isPrintMarketCommission);
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_print_marketers_commission, isPrintMarketCommission.ToString());
            }
            //会员系统预付账打印设置
            else if (ticketType == TicketType.UnitPrePay)
            {
                //打印模式
                int _print_type_index = this.comboBoxPrintMode.SelectedIndex;
                this.member_print_type = _print_type_index;
                // The value is stored under the unitprepay print-type key, which the UnitPrePay
                // branch of Init_MemberPrintSettingWindow reads back.
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_unitprepay_print_type_index, _print_type_index.ToString());

                //打印设备名称
                string _printer_name = this.comboBoxPrinterName.SelectedItem == null ? "" : this.comboBoxPrinterName.SelectedItem.ToString();
                this.unitprepay_printer_name = _printer_name;
                // Persisted under the unitprepay printer key. An empty string here makes the next
                // load substitute the system default printer.
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_unitprepay_printer_name, _printer_name);

                //凭单方式
                int _receipt_page_index = this.comboBoxVoucher.SelectedIndex;
                this.unitprepay_receipt_page_index = _receipt_page_index;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_unitprepay_receipt_page_index, _receipt_page_index.ToString());
            }
            //会员系统结账打印设置
            else if (ticketType == TicketType.UnitSettle)
            {
                //打印模式
                int _print_type_index = this.comboBoxPrintMode.SelectedIndex;
                this.unitsettle_print_type = _print_type_index;
                // Same save pattern as the prepay branch, using the unitsettle keys. Each value is
                // written as the combo's index in string form.
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_unitsettle_print_type_index, _print_type_index.ToString());

                //打印设备名称
                string _printer_name = this.comboBoxPrinterName.SelectedItem == null ? "" : this.comboBoxPrinterName.SelectedItem.ToString();
                this.unitsettle_printer_name = _printer_name;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.v_unitsettle_printer_name, _printer_name);

                //凭单方式
                int _receipt_page_index = this.comboBoxVoucher.SelectedIndex;
                this.unitsettle_receipt_page_index = _receipt_page_index;
                MemberManagerParameterSetting.SetMemberManagerSettingForKey(MemberManagerParameterSetting.i_unitsettle_receipt_page_index, _receipt_page_index.ToString());
            }
            // The log records the combo display texts rather than the stored indices. It is built
            // after the branches, so it is written for every ticket type, including types whose
            // settings were not saved.
            string str = string.Format("操作人「{0}」工号「{1}」对打印机设置做了修改，打印模式「{2}」打印设备「{3}」",
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, comboBoxPrintMode.Text, comboBoxPrinterName.Text);
            SystemLogger.InsertLoggerToSystem("21001", str, 0);
            // All values have been passed to SetMemberManagerSettingForKey before the window
            // closes. Nothing else is written after this point.
            this.Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing any selection. A default printer name stored during loading
            // by the fallback branches still remains.
            this.Close();
        }
        #endregion
    }
}

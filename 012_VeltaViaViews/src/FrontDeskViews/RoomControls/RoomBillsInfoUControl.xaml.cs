/*
 * Shows the open bill of one room in a fixed set of WPF labels and text blocks, and adjusts which
 * panels appear for the installed software edition. The caller passes a room record to
 * LoadRoomTabelOrderData. It clears every field, then either combines all hand records attached to
 * the room (LoadPhoneData, when App.m_isHandPattern is set) or shows the room's single order
 * (LoadOrderData). LoadPhoneData falls back to LoadOrderData when the room has no hand records.
 * Both loaders read the hide-money device setting into the hideRoomMoney field, which keeps its
 * value between loads. InitializeComponent must have bound the named elements through Connect
 * before any loading runs.
 */
namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    using rx3yOOWEHP65iZQubr8;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using QuaviNex.Common;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using ElmeVia.Modules.ParameterSetting;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.ViewModel;

    public class RoomBillsInfoUControl : UserControl, INotifyPropertyChanged, IComponentConnector
    {
        /// <summary>
        /// Set once the XAML has been loaded, so a second InitializeComponent call does not load
        /// the component again.
        /// </summary>
        private bool _contentLoaded;
        internal Label LabelRoomNo;
        internal Label labDdno;
        internal Label LabelDdNO;
        internal Label LabelRoomName;
        internal WrapPanel wpHandInfo;
        internal Label LabelHandNo;
        internal TextBlock TextBlockKaTaiTime;
        internal TextBlock TextBlockToTalMoney;
        internal Label labYXName;
        internal TextBlock LableMarketName;
        internal Label labJSMoney;
        internal TextBlock LableJSMoney;
        internal WrapPanel wpPLMoney;
        internal Label labPLMoney;
        internal TextBlock LablePLMoney;
        internal StackPanel StackPanel;
        internal Label labelUsedtime;
        internal Label labDeposit;
        internal TextBlock LableDeposit;
        internal Label labTimeRule;
        internal TextBlock LableTimeRule;
        internal Label labServerMoney;
        internal TextBlock LableServerMoney;
        internal WrapPanel wpQCMoney;
        internal Label labQCTime;
        internal TextBlock LableQCTime;
        internal Label labremarks;
        internal TextBlock txbremarks;
        /// <summary>
        /// When this is 1, the total amount is replaced by fixed text; any other value shows the
        /// number. Only the constructor resets it to 0, so a value parsed on one load stays in
        /// force if the device setting later comes back null.
        /// </summary>
        private int hideRoomMoney;

        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call means raising the event with no subscribers does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoomBillsInfoUControl()
        {
            this.hideRoomMoney = 0;
            this.InitializeComponent();
            // Makes XAML bindings in the control resolve against this instance.
            base.DataContext = this;
            // Runs after InitializeComponent because the named panels stay null until Connect has
            // assigned them.
            this.EditStaticLable();
        }

        /// <summary>
        /// Changes layout by software edition: the billiards edition hides the hand panel, and the
        /// package-room edition also fixes the height and shows the equipment and PL panels. Any
        /// other edition keeps the layout declared in XAML.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditStaticLable()
        {
            switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.SoftVersionBilliards:
                    // Hidden, unlike Collapsed, still reserves the panel's space in the layout.
                    this.wpHandInfo.Visibility = System.Windows.Visibility.Hidden;
                    break;

                case GarviTro.VersionManager.SoftVersionType.PackageRoomSoftware:
                    this.Height = 215.0;
                    this.wpHandInfo.Visibility = System.Windows.Visibility.Hidden;
                    this.wpQCMoney.Visibility = System.Windows.Visibility.Visible;
                    this.wpPLMoney.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Application.LoadComponent parses the XAML named by the relative URI and calls Connect
        /// once for each named element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
            }
            else
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf678), UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        /// <summary>
        /// Every call starts from blank fields. A null room or one whose i_status is 0 is left
        /// blank.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadRoomTabelOrderData(GarviTro.base_room_Info roomTableData)
        {
            // Clearing first matters because LoadPhoneData appends to LabelHandNo and
            // LableMarketName instead of overwriting them, and because the early returns in
            // LoadOrderData would otherwise leave the previous room's values on screen.
            this.ClearData();
            if ((roomTableData == null) || (roomTableData.i_status == 0))
            {
            }
            else if (App.m_isHandPattern)
            {
                // If LoadPhoneData falls back to LoadOrderData, this caption is overwritten there.
                this.labDdno.Content = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf658);
                this.LoadPhoneData(roomTableData);
                // Holds the market-name text to the panel width minus 80, e.g. a 300-wide
                // StackPanel gives 220. A panel of 80 or less leaves the width untouched.
                if (this.StackPanel.ActualWidth > 80.0)
                {
                    this.LableMarketName.Width = this.StackPanel.ActualWidth - 80.0;
                }
            }
            else
            {
                this.LoadOrderData(roomTableData);
                // In this branch the width is only narrowed when the text is already wider than
                // the available space.
                if ((this.LableMarketName.ActualWidth > (this.StackPanel.ActualWidth - 80.0)) && (this.StackPanel.ActualWidth > 80.0))
                {
                    this.LableMarketName.Width = this.StackPanel.ActualWidth - 80.0;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearData()
        {
            this.LabelRoomNo.Content = "";
            this.LabelRoomName.Content = "";
            this.LabelDdNO.Content = "";
            this.LabelHandNo.Content = "";
            this.TextBlockKaTaiTime.Text = "";
            this.TextBlockToTalMoney.Text = "";
            this.labelUsedtime.Content = "";
            this.LableMarketName.Text = "";
            this.LableDeposit.Text = "";
            this.txbremarks.Text = "";
            this.LableTimeRule.Text = "";
            this.LableJSMoney.Text = "";
            this.LableServerMoney.Text = "";
            this.LablePLMoney.Text = "";
            this.LableQCTime.Text = "";
        }

        /// <summary>
        /// Fills the fields from a room's single open order. Nothing beyond the two captions is
        /// shown when the room has no order number, the room cannot be re-read, or no bill is
        /// found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadOrderData(GarviTro.base_room_Info e)
        {
            // int.Parse throws FormatException if the stored setting is not an integer. A null
            // setting keeps the previous hideRoomMoney.
            string deviceSettingForKey = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_table_hide_room_money);
            if (deviceSettingForKey != null)
            {
                this.hideRoomMoney = int.Parse(deviceSettingForKey);
            }
            this.labDdno.Content = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf662);
            this.labYXName.Content = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xc73e);
            if (!string.IsNullOrEmpty(e.v_dd_no))
            {
                // Re-reads the room by primary key, so the fields show stored values rather than
                // those in the passed record.
                e = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(e.pk);
                if (e == null)
                {
                    return;
                }
                GarviTro.bill_order_data billOrderDataModel = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(e.v_dd_no);
                if (billOrderDataModel == null)
                {
                    return;
                }
                long nowStamp = long.Parse(QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now));
                long openStamp = long.Parse(QuaviNex.Common.ToolsFunction.timeToTimeStamp(billOrderDataModel.t_open_room_time));
                // Elapsed time is measured from the bill's open time. The opening time shown below
                // comes from the room's t_kaitai_time.
                long elapsedSeconds = nowStamp - openStamp;
                // Converts seconds to hours as a decimal, e.g. 5430 seconds gives 1.508333….
                decimal num4 = decimal.Parse(((((double) elapsedSeconds) * 1.0) / 3600.0).ToString());
                this.LabelRoomNo.Content = e.v_no;
                this.LabelRoomName.Content = e.v_name;
                this.LabelDdNO.Content = e.v_dd_no;
                this.LabelHandNo.Content = billOrderDataModel.v_hand_no;
                TextBlock textBlockKaTaiTime = this.TextBlockKaTaiTime;
                DateTime? nullable = e.t_kaitai_time;
                // Requires t_kaitai_time to have a value; .Value throws InvalidOperationException
                // otherwise.
                textBlockKaTaiTime.Text = nullable.Value.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf494));
                if (this.hideRoomMoney == 1)
                {
                    this.TextBlockToTalMoney.Text = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xcb32);
                }
                else
                {
                    this.TextBlockToTalMoney.Text = e.f_dd_money.Value.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                }
                this.txbremarks.Text = billOrderDataModel.v_mark;
                // The fractional hour becomes whole minutes, truncated: 0.508333… × 60 = 30.5
                // gives 30, so 5430 seconds shows as 1 and 30 with the two fixed texts.
                int num6 = (int) ((num4 - ((int) num4)) * new decimal(0x3c));
                this.labelUsedtime.Content = ((int) num4).ToString() + QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf4be) + num6.ToString() + QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xe144);
                this.LableMarketName.Text = billOrderDataModel.v_yx_name;
                TextBlock lableDeposit = this.LableDeposit;
                lableDeposit.Text = billOrderDataModel.f_deposit_money.Value.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                this.LableTimeRule.Text = e.v_jfgz_name;
                // A null amount shows the fixed text from fLIYIYyCOPf(0x5aba) in place of a
                // number.
                this.LableJSMoney.Text = (e.f_room_money == null) ? QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba) : e.f_room_money.Value.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                this.LableServerMoney.Text = (e.f_fwf_money == null) ? QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba) : e.f_fwf_money.Value.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                List<GarviTro.bill_order_emp_time_rules> billOrderEmpTimeRuleList = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(e.v_dd_no);
                if ((billOrderEmpTimeRuleList != null) && (billOrderEmpTimeRuleList.Count > 0))
                {
                    // Sums f_checkout_money over the order's time-rule entries. Every entry must
                    // have a value, or .Value throws. An empty list leaves the field blank.
                    this.LablePLMoney.Text = billOrderEmpTimeRuleList.Sum<GarviTro.bill_order_emp_time_rules>((Func<GarviTro.bill_order_emp_time_rules, decimal>) (rule => rule.f_checkout_money.Value)).ToString();
                }
                List<GarviTro.base_equipment_record> equipmentRecordModelList = GarviTro.BLL.BaseDataManagement.EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(e.v_dd_no);
                if ((equipmentRecordModelList != null) && (equipmentRecordModelList.Count > 0))
                {
                    // Sums f_original_price over the order's equipment records. The same non-null
                    // rule applies as for the time-rule sum.
                    this.LableQCTime.Text = equipmentRecordModelList.Sum<GarviTro.base_equipment_record>((Func<GarviTro.base_equipment_record, decimal>) (record => record.f_original_price.Value)).ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                }
            }
        }

        /// <summary>
        /// Combines every hand record tied to the room with the room's own order. It sums money,
        /// people and deposits, and joins hand numbers and operator names into single strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPhoneData(GarviTro.base_room_Info e)
        {
            string deviceSettingForKey = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_table_hide_room_money);
            if (deviceSettingForKey != null)
            {
                this.hideRoomMoney = int.Parse(deviceSettingForKey);
            }
            List<GarviTro.base_hand_info> roomPkHandInfoModelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(e.pk);
            // With no hand records the room is treated as an ordinary order.
            if ((roomPkHandInfoModelList == null) || (roomPkHandInfoModelList.Count == 0))
            {
                this.LoadOrderData(e);
            }
            else
            {
                // Here elapsed time is measured from the room's t_kaitai_time, which must have a
                // value.
                long nowStamp = long.Parse(QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now));
                long openStamp = long.Parse(QuaviNex.Common.ToolsFunction.timeToTimeStamp(e.t_kaitai_time.Value));
                long elapsedSeconds = nowStamp - openStamp;
                decimal num4 = decimal.Parse(((((double) elapsedSeconds) * 1.0) / 3600.0).ToString());
                this.LabelRoomNo.Content = e.v_no;
                this.LabelRoomName.Content = e.v_name;
                this.TextBlockKaTaiTime.Text = e.t_kaitai_time.Value.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aee));
                // Unlike LoadOrderData, the minutes are not truncated. The fractional part is
                // formatted with the fLIYIYyCOPf(0xd9a) format string.
                this.labelUsedtime.Content = ((int) num4).ToString() + QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xd740) + ((num4 - ((int) num4)) * new decimal(60)).ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xd9a)) + QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xb062);
                GarviTro.bill_order_data billOrderDataModel = null;
                // Running total of bill money, starting at zero.
                decimal num5 = new decimal(0, 0, 0, false, (byte) 1);
                int peopleCount = 0;
                this.labYXName.Content = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf66c);
                // Running total of deposits. The room's own deposit is added after the loop.
                decimal num7 = new decimal();
                foreach (GarviTro.base_hand_info info2 in roomPkHandInfoModelList)
                {
                    billOrderDataModel = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(info2.v_dd_no);
                    // Hands whose bill is missing or has i_status 2 add nothing to any total.
                    if ((billOrderDataModel == null) || (billOrderDataModel.i_status == 2))
                    {
                    }
                    else
                    {
                        num5 += info2.f_dd_money.Value;
                        peopleCount += billOrderDataModel.i_people.Value;
                        // The first hand number goes in without a separator and later ones follow
                        // a separator. This relies on ClearData having set Content to an empty
                        // string; a null Content would throw here.
                        if (string.IsNullOrEmpty(this.LabelHandNo.Content.ToString()))
                        {
                            Label labelHandNo = this.LabelHandNo;
                            labelHandNo.Content = (labelHandNo.Content?.ToString() + info2.v_no);
                        }
                        else
                        {
                            Label labelHandNo = this.LabelHandNo;
                            labelHandNo.Content = (labelHandNo.Content?.ToString() + QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x3bbe) + info2.v_no);
                        }
                        if (!string.IsNullOrEmpty(billOrderDataModel.v_operator_name))
                        {
                            TextBlock lableMarketName = this.LableMarketName;
                            // Each operator name is followed by the separator, so the finished
                            // text ends with one.
                            lableMarketName.Text = lableMarketName.Text + billOrderDataModel.v_operator_name + QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x3bbe);
                        }
                        num7 += billOrderDataModel.f_deposit_money.Value;
                    }
                }
                // Adds the room's own order, if any, on top of the hand totals. For example, hands
                // of 100 and 50 plus a room order of 30 give 180.
                if (!string.IsNullOrEmpty(e.v_dd_no))
                {
                    GarviTro.bill_order_data data2 = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(e.v_dd_no);
                    if (data2 != null)
                    {
                        num5 += e.f_dd_money.Value;
                        peopleCount += data2.i_people.Value;
                        if (!string.IsNullOrEmpty(data2.v_operator_name))
                        {
                            TextBlock lableMarketName = this.LableMarketName;
                            lableMarketName.Text = lableMarketName.Text + data2.v_operator_name + QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x3bbe);
                        }
                        this.txbremarks.Text = data2.v_mark;
                    }
                }
                if (this.hideRoomMoney == 1)
                {
                    this.TextBlockToTalMoney.Text = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xcb32);
                }
                else
                {
                    this.TextBlockToTalMoney.Text = num5.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                }
                // In this mode the field shows the summed people count rather than an order
                // number.
                this.LabelDdNO.Content = peopleCount;
                // The room's order is looked up again to add its deposit. If it is missing, only
                // the hand deposits are shown.
                if (!string.IsNullOrEmpty(e.v_dd_no))
                {
                    GarviTro.bill_order_data data3 = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(e.v_dd_no);
                    if (data3 != null)
                    {
                        num7 += data3.f_deposit_money.Value;
                        this.LableDeposit.Text = num7.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                    }
                    else
                    {
                        this.LableDeposit.Text = num7.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                    }
                }
                else
                {
                    this.LableDeposit.Text = num7.ToString(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x5aba));
                }
            }
        }

        /// <summary>
        /// Assigns each named XAML element to its field by connection id. The ids follow the
        /// element order in the compiled XAML, so they must match it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.LabelRoomNo = (Label) target;
                    break;

                case 2:
                    this.labDdno = (Label) target;
                    break;

                case 3:
                    this.LabelDdNO = (Label) target;
                    break;

                case 4:
                    this.LabelRoomName = (Label) target;
                    break;

                case 5:
                    this.wpHandInfo = (WrapPanel) target;
                    break;

                case 6:
                    this.LabelHandNo = (Label) target;
                    break;

                case 7:
                    this.TextBlockKaTaiTime = (TextBlock) target;
                    break;

                case 8:
                    this.TextBlockToTalMoney = (TextBlock) target;
                    break;

                case 9:
                    this.labYXName = (Label) target;
                    break;

                case 10:
                    this.LableMarketName = (TextBlock) target;
                    break;

                case 11:
                    this.labJSMoney = (Label) target;
                    break;

                case 12:
                    this.LableJSMoney = (TextBlock) target;
                    break;

                case 13:
                    this.wpPLMoney = (WrapPanel) target;
                    break;

                case 14:
                    this.labPLMoney = (Label) target;
                    break;

                case 15:
                    this.LablePLMoney = (TextBlock) target;
                    break;

                case 0x10:
                    this.StackPanel = (StackPanel) target;
                    break;

                case 0x11:
                    this.labelUsedtime = (Label) target;
                    break;

                case 0x12:
                    this.labDeposit = (Label) target;
                    break;

                case 0x13:
                    this.LableDeposit = (TextBlock) target;
                    break;

                case 20:
                    this.labTimeRule = (Label) target;
                    break;

                case 0x15:
                    this.LableTimeRule = (TextBlock) target;
                    break;

                case 0x16:
                    this.labServerMoney = (Label) target;
                    break;

                case 0x17:
                    this.LableServerMoney = (TextBlock) target;
                    break;

                case 0x18:
                    this.wpQCMoney = (WrapPanel) target;
                    break;

                case 0x19:
                    this.labQCTime = (Label) target;
                    break;

                case 0x1a:
                    this.LableQCTime = (TextBlock) target;
                    break;

                case 0x1b:
                    this.labremarks = (Label) target;
                    break;

                case 0x1c:
                    this.txbremarks = (TextBlock) target;
                    break;

                // An unknown connection id marks the content as loaded.
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}

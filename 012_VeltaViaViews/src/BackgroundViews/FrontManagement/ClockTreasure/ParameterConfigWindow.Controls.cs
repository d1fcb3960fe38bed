/*
 * Builds the parameter window's whole visual tree in code and wires its events: a tab control with
 * three tabs, each a panel filled in order with check boxes, text boxes and buttons whose
 * references are kept in the fields below. Once built, the check and click handlers keep dependent
 * controls consistent by showing, hiding, enabling or clearing them. The colour helpers turn a
 * three-digit on/off string into a demo label's background. The bell-parameter methods save and
 * push settings to devices, either directly or queued on the UI dispatcher.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QuaviNex.Core;
using FenteTia.Template;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.TextBoxs;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    public partial class ParameterConfigWindow : WindowBase
    {

        /// <summary>
        /// Every field stays null until InitializeComponent assigns it, so handlers and helpers
        /// that touch them rely on that method having run first.
        /// </summary>
        internal TabControl tabControlsParams;
        internal TabItem tabFXTParams;
        internal ZenrarenCheckBox cbxGuestsHaveCards;
        internal ZenrarenCheckBox cbxServiceSecondaryMenu;
        internal ZenrarenCheckBox cbxGoodSecondaryMenu;
        internal ZenrarenCheckBox cbxChoiceClockMode;
        internal ZenrarenCheckBox cbxMuteOrNot;
        internal ZenrarenCheckBox cbxMemPwdRequiredQuery;
        internal ZenrarenCheckBox cbxStartCheckout;
        internal ZenrarenCheckBox cbxStartFreeDrinks;
        internal ZenrarenCheckBox cbxStartDispatch;
        internal ZenrarenCheckBox cbxCancelDispatch;
        internal ZenrarenCheckBox cbxStartTechnicianRebound;
        internal ZenrarenCheckBox cbxStartTechnicianEvaluation;
        internal ZenrarenCheckBox cbxStartTips;
        internal ZenrarenCheckBox cbxStartBeautyPager;
        internal ZenrarenCheckBox cbxStartCheckWorkAttendance;
        internal ZenrarenCheckBox cbxCancelDispatchCard;
        internal ZenrarenCheckBox cbxDisplayRoomIdOrTime;
        internal ZenrarenCheckBox cbxDefaultStandby;
        internal ZenrarenCheckBox cbxStartFastService;
        internal ZenrarenCheckBox cbxDispatchingStartNumber;
        internal ZenrarenCheckBox cbxMemBillPwdRequired;
        internal ZenrarenCheckBox cbxOpenRoomBrushHand;
        internal ZenrarenCheckBox cbxFreeDrinksBrushHand;
        internal ZenrarenCheckBox cbxQueryTechniciansAssignedBrushHand;
        internal ZenrarenCheckBox cbxQueryAppointedTechnicianBrushHand;
        internal ZenrarenCheckBox cbxDispatchClockBrushHand;
        internal ZenrarenCheckBox cbxClockSelectionBrushHand;
        internal ZenrarenCheckBox cbxSchedulingDispatchingBrushHand;
        internal ZenrarenCheckBox cbxCancelDispatchBrushHand;
        internal ZenrarenCheckBox cbxTightenClockBrushHand;
        internal ZenrarenCheckBox cbxFastServiceBrushHand;
        internal ZenrarenCheckBox cbxReplacementItemsBrushHand;
        internal ZenrarenCheckBox cbxChangingRoomsBrushHand;
        internal ZenrarenCheckBox cbxCancelSubscribeTechnicianBrushHand;
        internal ZenrarenCheckBox cbxReturnGoodsBrushHand;
        internal ZenrarenCheckBox cbxReturnRoomBrushHand;
        internal ZenrarenCheckBox cbxQueryOrderedGoodsBrushHand;
        internal ZenrarenCheckBox cbxCommodityOrderBrushHand;
        internal ZenrarenCheckBox cbxTipsBrushHand;
        internal ZenrarenCheckBox cbxAddClockBrushHand;
        internal ZenrarenCheckBox cbxCALLClockBrushHand;
        internal ZenrarenCheckBox cbxClosingNoticeBrushHand;
        internal ZenrarenCheckBox cbxConsumptionInfoBrushHand;
        internal ZenrarenCheckBox cbxMemNoticePayBrushHand;
        internal ZenrarenCheckBox cbxQueryTechnician;
        internal ZenrarenCheckBox cbxQueryNextBellTechnician;
        internal ZenrarenCheckBox cbxPaging;
        internal ZenrarenCheckBox cbxBulkDownloadParameter;
        internal ZenrarenCheckBox cbxRoomNameEmpty;
        internal ImageButton btnSynchronizationParmaeter;
        internal ZenrarenTextBoxEx txtStanyWelcomeSpeech;
        internal ImageButton btnSynchronizationWelcom;
        internal ZenrarenTextBoxEx txtRecommendProject;
        internal ImageButton btnRecommendableProjects;
        internal TabItem tabJXDParams;
        internal ZenrarenCheckBox cbxGuestsHandCard;
        internal ZenrarenCheckBox cbxSelectBellType;
        internal ZenrarenCheckBox cbxSelectBellServer;
        internal ZenrarenTextBoxEx txtJXDWelcomeSpeecs;
        internal ZenrarenTextBoxEx txtJXDRecProject;
        internal ZenrarenTextBoxEx txtJXDContact;
        internal ImageButton btnSynchronizationParmaeterJXD;
        internal ZenrarenCheckBox cbxOpenTable;
        internal ZenrarenCheckBox cbxSendHand;
        internal ZenrarenCheckBox cbxBragHand;
        internal ZenrarenCheckBox cbxDispatchEmpStartClock;
        internal ZenrarenCheckBox cbxAutoOpenTable;
        internal GroupBox gpLightStrip;
        internal ZenrarenCheckBox cbxGuestsHandLightStrip;
        internal WrapPanel wpOnLightStrip;
        internal ZenrarenCheckBox cbxOnLightColorRed;
        internal ZenrarenCheckBox cbxOnLightColorGreen;
        internal ZenrarenCheckBox cbxOnLightColorBlue;
        internal Label labelOnColorDemo;
        internal WrapPanel wpOffLightStrip;
        internal ZenrarenCheckBox cbxOffLightColorRed;
        internal ZenrarenCheckBox cbxOffLightColorGreen;
        internal ZenrarenCheckBox cbxOffLightColorBlue;
        internal Label labelOffColorDemo;
        internal WrapPanel wpClearLightStrip;
        internal ZenrarenCheckBox cbxClearLightColorRed;
        internal ZenrarenCheckBox cbxClearLightColorGreen;
        internal ZenrarenCheckBox cbxClearLightColorBlue;
        internal Label labelClearColorDemo;
        internal ZenrarenCheckBox cbxBellHasRoomControl;
        internal ZenrarenCheckBox zenrarenCheckEnabledServeArrivalTimeTheClock;
        internal WrapPanel LabelsTheClockRemind;
        internal ZenrarenDecmalTextBoxEx zenrarenCheckResidueServeMinuteTheClock;
        internal ZenrarenButtonSave btnSave;
        internal ZenrarenButtonCancel btnCancle;
        internal ZenrarenRadioButton ZenrarenRadioButtonMinisterSalesman;
        internal ZenrarenCheckBox cbxMinisterSalesmanServiceCom;
        internal ZenrarenCheckBox cbxMinisterSalesmanGoodCom;
        internal ZenrarenRadioButton ZenrarenRadioButtonMinisterKaitai;
        internal ZenrarenCheckBox cbxMinisterServiceCom;
        internal ZenrarenCheckBox cbxMinisterGoodCom;

        /// <summary>
        /// Controls appear in the order they are added, because each AddTo call appends to the end
        /// of its panel, so reordering these lines reorders the window. The window's Content is set
        /// only at the very end, after all three tabs are filled.
        /// </summary>
        public void InitializeComponent()
        {
            Loaded += WindowBase_Loaded;

            tabControlsParams = new TabControl();

            var fxtPanel = new WrapPanel();
            tabFXTParams = new TabItem { Content = fxtPanel };
            cbxGuestsHaveCards = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxServiceSecondaryMenu = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxGoodSecondaryMenu = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxChoiceClockMode = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxMuteOrNot = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxMemPwdRequiredQuery = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartCheckout = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartFreeDrinks = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartDispatch = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxCancelDispatch = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartTechnicianRebound = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartTechnicianEvaluation = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartTips = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartBeautyPager = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartCheckWorkAttendance = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxCancelDispatchCard = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxDisplayRoomIdOrTime = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxDefaultStandby = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxStartFastService = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxDispatchingStartNumber = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxMemBillPwdRequired = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxOpenRoomBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxFreeDrinksBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxQueryTechniciansAssignedBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxQueryAppointedTechnicianBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxDispatchClockBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxClockSelectionBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxSchedulingDispatchingBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxCancelDispatchBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxTightenClockBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxFastServiceBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxReplacementItemsBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxChangingRoomsBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxCancelSubscribeTechnicianBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxReturnGoodsBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxReturnRoomBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxQueryOrderedGoodsBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxCommodityOrderBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxTipsBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxAddClockBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxCALLClockBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxClosingNoticeBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxConsumptionInfoBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxMemNoticePayBrushHand = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxQueryTechnician = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxQueryNextBellTechnician = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxPaging = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxBulkDownloadParameter = AddTo<ZenrarenCheckBox>(fxtPanel);
            cbxRoomNameEmpty = AddTo<ZenrarenCheckBox>(fxtPanel);
            btnSynchronizationParmaeter = AddTo<ImageButton>(fxtPanel);
            btnSynchronizationParmaeter.Click += BtnDovnDispatchingStartNumber_Click;
            var helpLink = new Hyperlink();
            helpLink.Click += BtnConfigurationDescription_Click;
            fxtPanel.Children.Add(new TextBlock(helpLink));
            txtStanyWelcomeSpeech = AddTo<ZenrarenTextBoxEx>(fxtPanel);
            btnSynchronizationWelcom = AddTo<ImageButton>(fxtPanel);
            btnSynchronizationWelcom.Click += BtnDovnStanyWelcomeWord_Click;
            txtRecommendProject = AddTo<ZenrarenTextBoxEx>(fxtPanel);
            btnRecommendableProjects = AddTo<ImageButton>(fxtPanel);
            btnRecommendableProjects.Click += BtnDovnRecommendProject_Click;
            tabControlsParams.Items.Add(tabFXTParams);

            var jxdPanel = new WrapPanel();
            tabJXDParams = new TabItem { Content = jxdPanel };
            cbxGuestsHandCard = AddTo<ZenrarenCheckBox>(jxdPanel);
            cbxSelectBellType = AddTo<ZenrarenCheckBox>(jxdPanel);
            cbxSelectBellServer = AddTo<ZenrarenCheckBox>(jxdPanel);
            cbxSelectBellServer.Unchecked += cbxSelectBellServer_Unchecked;
            cbxSelectBellServer.Checked += cbxSelectBellServer_Checked;
            txtJXDWelcomeSpeecs = AddTo<ZenrarenTextBoxEx>(jxdPanel);
            txtJXDRecProject = AddTo<ZenrarenTextBoxEx>(jxdPanel);
            txtJXDContact = AddTo<ZenrarenTextBoxEx>(jxdPanel);
            btnSynchronizationParmaeterJXD = AddTo<ImageButton>(jxdPanel);
            btnSynchronizationParmaeterJXD.Click += btnSubmit_Click;
            cbxOpenTable = AddTo<ZenrarenCheckBox>(jxdPanel);
            cbxSendHand = AddTo<ZenrarenCheckBox>(jxdPanel);
            cbxBragHand = AddTo<ZenrarenCheckBox>(jxdPanel);
            cbxDispatchEmpStartClock = AddTo<ZenrarenCheckBox>(jxdPanel);
            cbxAutoOpenTable = AddTo<ZenrarenCheckBox>(jxdPanel);

            var lightStripPanel = new StackPanel();
            gpLightStrip = new GroupBox { Content = lightStripPanel };
            jxdPanel.Children.Add(gpLightStrip);
            cbxGuestsHandLightStrip = AddTo<ZenrarenCheckBox>(lightStripPanel);
            cbxGuestsHandLightStrip.Checked += WpIsLightsStripSetting_Checked;
            cbxGuestsHandLightStrip.Unchecked += WpIsLightsStripSetting_Unchecked;

            wpOnLightStrip = AddTo<WrapPanel>(lightStripPanel);
            cbxOnLightColorRed = AddTo<ZenrarenCheckBox>(wpOnLightStrip);
            cbxOnLightColorRed.Checked += TestRingingLightEvent;
            cbxOnLightColorRed.Unchecked += cbx_OnLightColor_Red_checked;
            cbxOnLightColorGreen = AddTo<ZenrarenCheckBox>(wpOnLightStrip);
            cbxOnLightColorGreen.Checked += TestRingingLightEvent;
            cbxOnLightColorGreen.Unchecked += cbx_OnLightColor_Red_checked;
            cbxOnLightColorBlue = AddTo<ZenrarenCheckBox>(wpOnLightStrip);
            cbxOnLightColorBlue.Checked += TestRingingLightEvent;
            cbxOnLightColorBlue.Unchecked += cbx_OnLightColor_Red_checked;
            labelOnColorDemo = AddTo<Label>(wpOnLightStrip);

            wpOffLightStrip = AddTo<WrapPanel>(lightStripPanel);
            cbxOffLightColorRed = AddTo<ZenrarenCheckBox>(wpOffLightStrip);
            cbxOffLightColorRed.Checked += cbx_OffLightColor_Red_checked;
            cbxOffLightColorRed.Unchecked += cbx_OffLightColor_Green_checked;
            cbxOffLightColorGreen = AddTo<ZenrarenCheckBox>(wpOffLightStrip);
            cbxOffLightColorGreen.Checked += cbx_OffLightColor_Red_checked;
            cbxOffLightColorGreen.Unchecked += cbx_OffLightColor_Green_checked;
            cbxOffLightColorBlue = AddTo<ZenrarenCheckBox>(wpOffLightStrip);
            cbxOffLightColorBlue.Checked += cbx_OffLightColor_Red_checked;
            cbxOffLightColorBlue.Unchecked += cbx_OffLightColor_Green_checked;
            labelOffColorDemo = AddTo<Label>(wpOffLightStrip);

            wpClearLightStrip = AddTo<WrapPanel>(lightStripPanel);
            cbxClearLightColorRed = AddTo<ZenrarenCheckBox>(wpClearLightStrip);
            cbxClearLightColorRed.Checked += cbx_ClearLightColor_Red_checked;
            cbxClearLightColorRed.Unchecked += cbx_ClearLightColor_Green_checked;
            cbxClearLightColorGreen = AddTo<ZenrarenCheckBox>(wpClearLightStrip);
            cbxClearLightColorGreen.Checked += cbx_ClearLightColor_Red_checked;
            cbxClearLightColorGreen.Unchecked += cbx_ClearLightColor_Green_checked;
            cbxClearLightColorBlue = AddTo<ZenrarenCheckBox>(wpClearLightStrip);
            cbxClearLightColorBlue.Checked += cbx_ClearLightColor_Red_checked;
            cbxClearLightColorBlue.Unchecked += cbx_ClearLightColor_Green_checked;
            labelClearColorDemo = AddTo<Label>(wpClearLightStrip);

            cbxBellHasRoomControl = AddTo<ZenrarenCheckBox>(jxdPanel);
            zenrarenCheckEnabledServeArrivalTimeTheClock = AddTo<ZenrarenCheckBox>(jxdPanel);
            zenrarenCheckEnabledServeArrivalTimeTheClock.Checked += zenrarenCheckEnabledServeArrivalTimeTheClock_CheckedChanged;
            zenrarenCheckEnabledServeArrivalTimeTheClock.Unchecked += zenrarenCheckEnabledServeArrivalTimeTheClock_CheckedChanged;
            LabelsTheClockRemind = AddTo<WrapPanel>(jxdPanel);
            zenrarenCheckResidueServeMinuteTheClock = AddTo<ZenrarenDecmalTextBoxEx>(LabelsTheClockRemind);
            btnSave = AddTo<ZenrarenButtonSave>(jxdPanel);
            btnSave.Click += BtnsaveConfiguration_Click;
            btnCancle = AddTo<ZenrarenButtonCancel>(jxdPanel);
            btnCancle.Click += CloseButton;
            tabControlsParams.Items.Add(tabJXDParams);

            var ministerPanel = new WrapPanel();
            var ministerTab = new TabItem { Content = ministerPanel };
            ZenrarenRadioButtonMinisterSalesman = AddTo<ZenrarenRadioButton>(ministerPanel);
            ZenrarenRadioButtonMinisterSalesman.Click += MinisterRadioButton_Click;
            cbxMinisterSalesmanServiceCom = AddTo<ZenrarenCheckBox>(ministerPanel);
            cbxMinisterSalesmanGoodCom = AddTo<ZenrarenCheckBox>(ministerPanel);
            ZenrarenRadioButtonMinisterKaitai = AddTo<ZenrarenRadioButton>(ministerPanel);
            ZenrarenRadioButtonMinisterKaitai.Click += MinisterRadioButton_Click;
            cbxMinisterServiceCom = AddTo<ZenrarenCheckBox>(ministerPanel);
            cbxMinisterGoodCom = AddTo<ZenrarenCheckBox>(ministerPanel);
            var ministerSave = AddTo<ZenrarenButtonSave>(ministerPanel);
            ministerSave.Click += SetPaging_Click;
            var ministerCancel = AddTo<ZenrarenButtonCancel>(ministerPanel);
            ministerCancel.Click += CloseButton;
            tabControlsParams.Items.Add(ministerTab);

            Content = tabControlsParams;
        }

        /// <summary>
        /// Uses the parameterless constructor the constraint requires, appends the element as the
        /// panel's last child and returns it, so the caller can store and wire it in one line.
        /// </summary>
        private static T AddTo<T>(Panel panel) where T : UIElement, new()
        {
            var element = new T();
            panel.Children.Add(element);
            return element;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateOffColorDemo(string onString)
        {
            // Does nothing while the off-colour label is still null.
            if (labelOffColorDemo != null)
            {
                int rColor = 0;
                int gColor = 0;
                int bColor = 0;
                // Only an input of exactly three characters is drawn; any other length leaves the
                // current background unchanged.
                if (onString.Length != 3)
                {
                    return;
                }
                else
                {
                    // Each character is parsed as a whole number and scaled by 255, so "1" gives
                    // full intensity and "0" gives none; a character that is not a digit makes
                    // int.Parse throw.
                    rColor = int.Parse(onString[0].ToString()) * 255;
                    // The second character feeds blue and the third feeds green, while the output
                    // string below is still written in red, green, blue order. For example, "010"
                    // gives r=0, b=255, g=0, which becomes "#0000FF".
                    bColor = int.Parse(onString[1].ToString()) * 255;
                    gColor = int.Parse(onString[2].ToString()) * 255;
                    if (rColor < 0)
                    {
                        rColor = 0;
                    }
                    if (gColor < 0)
                    {
                        gColor = 0;
                    }
                    if (bColor < 0)
                    {
                        bColor = 0;
                    }
                    var redString = rColor.ToString("X2");
                    var greenString = gColor.ToString("X2");
                    var blueString = bColor.ToString("X2");
                    // Each channel is formatted as at least two hex digits, so 255 becomes "FF"
                    // and 0 becomes "00", giving a #RRGGBB string that ColorConverter parses.
                    string colorString = System.String.Format(@"#{0}{1}{2}", redString, greenString, blueString);
                    System.Windows.Media.Color color = (Color)ColorConverter.ConvertFromString(colorString);
                    SolidColorBrush myBrush = new SolidColorBrush(color);
                    labelOffColorDemo.Background = myBrush;
                }
            }
            else
            {
                return;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateClearColorDemo(string onString)
        {
            if (labelOffColorDemo != null)
            {
                int rColor = 0;
                int gColor = 0;
                int bColor = 0;
                // Parses the same way as UpdateOffColorDemo, with the same character-to-channel
                // mapping, but paints the clear-colour label.
                if (onString.Length != 3)
                {
                    return;
                }
                else
                {
                    rColor = int.Parse(onString[0].ToString()) * 255;
                    bColor = int.Parse(onString[1].ToString()) * 255;
                    gColor = int.Parse(onString[2].ToString()) * 255;
                    if (rColor < 0)
                    {
                        rColor = 0;
                    }
                    if (gColor < 0)
                    {
                        gColor = 0;
                    }
                    if (bColor < 0)
                    {
                        bColor = 0;
                    }
                    var redString = rColor.ToString("X2");
                    var greenString = gColor.ToString("X2");
                    var blueString = bColor.ToString("X2");
                    string colorString = System.String.Format(@"#{0}{1}{2}", redString, greenString, blueString);
                    System.Windows.Media.Color color = (Color)ColorConverter.ConvertFromString(colorString);
                    SolidColorBrush myBrush = new SolidColorBrush(color);
                    labelClearColorDemo.Background = myBrush;
                }
            }
            else
            {
                return;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void cbxSelectBellServer_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // When the bell-server option is turned off, the start-clock option is forced on and
            // collapsed, so it takes no layout space and keeps a checked value the user cannot
            // change.
            if (cbxSelectBellServer.IsChecked == false)
            {
                cbxDispatchEmpStartClock.IsChecked = true;
                cbxDispatchEmpStartClock.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void cbxSelectBellServer_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Turning the bell-server option back on only shows the start-clock box again and
            // leaves its checked state as it was.
            if (cbxSelectBellServer.IsChecked == true)
            {
                cbxDispatchEmpStartClock.Visibility = System.Windows.Visibility.Visible;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MinisterRadioButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // While the salesman option is selected, the other pair of commission boxes is cleared
            // and disabled and the salesman pair is enabled.
            if (ZenrarenRadioButtonMinisterSalesman.IsChecked == true)
            {
                cbxMinisterServiceCom.IsChecked = false;
                cbxMinisterServiceCom.IsEnabled = false;
                cbxMinisterGoodCom.IsChecked = false;
                cbxMinisterGoodCom.IsEnabled = false;
                cbxMinisterSalesmanGoodCom.IsEnabled = true;
                cbxMinisterSalesmanServiceCom.IsEnabled = true;

            }
            else
            {
                // Every other state, whether the other radio button is selected or nothing is,
                // clears and disables the salesman pair and enables the other pair. Only one pair
                // can ever hold checked values.
                cbxMinisterSalesmanGoodCom.IsChecked = false;
                cbxMinisterSalesmanServiceCom.IsChecked = false;
                cbxMinisterSalesmanGoodCom.IsEnabled = false;
                cbxMinisterSalesmanServiceCom.IsEnabled = false;
                cbxMinisterServiceCom.IsEnabled = true;
                cbxMinisterGoodCom.IsEnabled = true;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void zenrarenCheckEnabledServeArrivalTimeTheClock_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // An indeterminate (null) state counts as unchecked.
            if (zenrarenCheckEnabledServeArrivalTimeTheClock.IsChecked ?? false)
            {
                LabelsTheClockRemind.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the reminder row's space in the layout, so
                // nearby controls do not shift when it toggles.
                LabelsTheClockRemind.Visibility = Visibility.Hidden;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InvokeParameterAction()
        {
            SaveServerAddressValues();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BeginSaveAndDownloadBellParams()
        {
            // BeginInvoke only queues the work on the UI thread and returns at once, so the caller
            // goes on before the save and download have run.
            Application.Current.Dispatcher.BeginInvoke(new Action(SaveAndDownloadBellParams));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveAndDownloadBellParams()
        {
            // Saves the bell-server parameters first, then refreshes the bell devices' parameters,
            // then asks the data server to download with code 5 for the rooms in roomArray.
            SaveBellServerParameter();
            ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.UpdateBellDevicesParames();
            QuaviNex.Core.DataServerHelper.IServer.DownloadData(5, roomArray);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BeginDownloadBellParams()
        {
            // Queues the same device refresh and download as the save variant, but without saving
            // the bell-server parameters first.
            Application.Current.Dispatcher.BeginInvoke(new Action(DownloadBellParams));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DownloadBellParams()
        {
            ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.UpdateBellDevicesParames();
            QuaviNex.Core.DataServerHelper.IServer.DownloadData(5, roomArray);
        }
    }
}

/*
 * Runs a gate test window that checks the link to a front-end server, lists the turnstile card
 * readers in a grouped list, lets the user open a selected gate, and shows card codes read at the
 * reader. Loading starts a shared two-second timer. Both the load handler and each tick test the
 * connection until it succeeds once, and only then is the gate list filled. After that, each tick
 * reads log records newer than the previous tick, pulls a card code and card type out of each
 * record's text, and writes them to the log box and the code box. It also passes the code to any
 * code-writing dialog opened from this window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using QuaviNex.Core;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.GateTestView
{
    /// <summary>
    /// GateTestView.xaml 的交互逻辑
    /// </summary>
    public partial class GateDeviceView : WindowBase
    {
        /// <summary>
        /// Replaced as a whole by LoadGateItems and used as the source of the grouped view built in
        /// Group.
        /// </summary>
        public List<ItemModel> groupedItems = new List<ItemModel>();
        /// <summary>
        /// Static, so all instances share one timer slot: a second window replaces the reference,
        /// and closing either window stops whichever timer the slot holds at that moment.
        /// </summary>
        public static DispatcherTimer timerGateCode;
        /// <summary>
        /// Lower time bound for the log query. It is set on load and moved to the current time at
        /// the end of each tick that reaches the query.
        /// </summary>
        private DateTime sysDateTime;
        /// <summary>
        /// Last dialog opened by either write button; ticks push newly read codes into it.
        /// </summary>
        GateCodeView gateCodeView = null;
        /// <summary>
        /// Set after the first successful connection check and never cleared, so the check and the
        /// gate list load run only until that first success.
        /// </summary>
        private bool isLoaded = false;
        public GateDeviceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both write buttons open the same modal dialog with the current reader code and differ
        /// only in the second argument (1 here, 0 for the hand button). ShowDialog blocks this
        /// handler, but the DispatcherTimer keeps ticking in the dialog's message loop, so the
        /// dialog keeps receiving codes.
        /// </summary>
        private void BtnWriteToStaff_Click(object sender, RoutedEventArgs e)
        {
            string innerCode = TzxGateInnerCode.Text.Trim();
            gateCodeView = new GateCodeView(innerCode, 1);
            gateCodeView.Owner = this;
            gateCodeView.ShowDialog();
        }

        private void BtnWriteToHand_Click(object sender, RoutedEventArgs e)
        {
            string innerCode = TzxGateInnerCode.Text.Trim();
            gateCodeView = new GateCodeView(innerCode, 0);
            gateCodeView.Owner = this;
            gateCodeView.ShowDialog();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The timer starts before the connection check, so retries happen even when this first
            // check fails.
            timerGateCode = new DispatcherTimer();
            timerGateCode.Interval = TimeSpan.FromMilliseconds(2000);
            timerGateCode.Tick += TimerGateCode_Tick;
            timerGateCode.Start();
            sysDateTime = DateTime.Now;

            bool isConn = true;
            if (!isLoaded)
            {
                isConn = DataServerHelper.IServer.GetAccessGateConnStatus();
                if (isConn)
                {
                    TextRange textRange1 = new TextRange(txbLog.Document.ContentEnd, txbLog.Document.ContentEnd);
                    if (textRange1 != null) textRange1.Text = "与前置机建立连接，成功。" + Environment.NewLine;
                    txbLog.ScrollToEnd();
                    isLoaded = true;
                }
                else
                {
                    TextRange textRange1 = new TextRange(txbLog.Document.ContentEnd, txbLog.Document.ContentEnd);
                    if (textRange1 != null) textRange1.Text = "与前置机建立连接，失败。" + Environment.NewLine;
                    txbLog.ScrollToEnd();
                    // On failure LoadGateItems is skipped; the tick retries the connection and
                    // loads the gate list once it succeeds.
                    return;
                }
            }

            LoadGateItems();
        }

        private void TimerGateCode_Tick(object sender, EventArgs e)
        {
            string device = "gate";
            string targetExecUser = "读卡器";

            bool isConn = true;
            if (!isLoaded)
            {
                isConn = DataServerHelper.IServer.GetAccessGateConnStatus();
                if (isConn)
                {
                    TextRange textRange1 = new TextRange(txbLog.Document.ContentEnd, txbLog.Document.ContentEnd);
                    if (textRange1 != null) textRange1.Text = "与前置机建立连接，成功。" + Environment.NewLine;
                    txbLog.ScrollToEnd();
                    isLoaded = true;
                    LoadGateItems();
                }
                else
                {
                    TextRange textRange1 = new TextRange(txbLog.Document.ContentEnd, txbLog.Document.ContentEnd);
                    if (textRange1 != null) textRange1.Text = "与前置机建立连接，失败。" + Environment.NewLine;
                    txbLog.ScrollToEnd();
                    return;
                }
            }

            // Asks for records after sysDateTime for the "gate" device and the reader user; a null
            // result skips parsing but still moves the time bound.
            var query = LoggerAndDataBackupManager.Instance.GetZtrzModel(sysDateTime, device, targetExecUser);
            if (query != null)
            {
                // Reset on each tick, so it only stops the same code from being logged twice in a
                // row within one batch.
                string lastInnerCode = "";
                foreach (var item in query)
                {
                    string msg = item.v_description;
                    // The code is taken from four characters after the start of the marker, which
                    // is two characters past its end.
                    string innerCode = msg.Substring(msg.IndexOf("为：") + 4);
                    string cardType = "IC卡";
                    // The card type depends on "100512" appearing anywhere in the remaining text,
                    // including the part after the full-width parenthesis, because this check runs
                    // before the cut below.
                    if (innerCode.Contains("100512"))
                    {
                        cardType = "腕带";
                    }
                    // Keeps only the text before the first full-width "（".
                    innerCode = innerCode.Substring(0, innerCode.IndexOf("（"));

                    // Set for every record, so after the loop the box shows the last record's
                    // code.
                    TzxGateInnerCode.Text = innerCode.Trim();
                    if (lastInnerCode != innerCode.Trim())
                    {
                        TextRange textRange = new TextRange(txbLog.Document.ContentEnd, txbLog.Document.ContentEnd);
                        if (textRange != null) textRange.Text = item.t_opera_date.ToString() + ":呼叫发卡器，读出卡号为：" + innerCode + "。类型：" + cardType + Environment.NewLine;
                        txbLog.ScrollToEnd();

                        if (gateCodeView != null)
                        {
                            gateCodeView.SetInnerCode(innerCode);
                        }
                        lastInnerCode = innerCode.Trim();
                    }
                }
            }
            sysDateTime = DateTime.Now;
        }

        private void WindowBase_Closed(object sender, EventArgs e)
        {
            gateCodeView = null;
            if (timerGateCode != null)
            {
                timerGateCode.Stop();
            }
            timerGateCode = null;
        }

        private void TzxCardInnerCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter only compares the two boxes: a non-empty card code that differs from
            // the reader code shows the success text, and an equal one shows the unchanged text.
            // Empty input does nothing.
            if (e.Key == Key.Enter)
            {
                if (!string.IsNullOrEmpty(TzxCardInnerCode.Text.Trim()))
                {
                    if (TzxCardInnerCode.Text.Trim() != TzxGateInnerCode.Text.Trim())
                    {
                        TzxCodeRes.Text = "写入成功！";
                    }
                    else
                    {
                        TzxCodeRes.Text = "卡片码和以往一样！";
                    }
                }
            }
        }

        #region 功能菜单项
        public void Group()
        {
            // Groups by Name, which is "<gate number> 进门发卡器". Gates with the same number on
            // different controllers therefore fall into one group.
            ListCollectionView view = new ListCollectionView(groupedItems);
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("Name");
            view.GroupDescriptions.Add(groupDescription);
            SystemFunTips.ItemsSource = view;
        }

        private void LoadGateItems()
        {
            // Any failure is swallowed. A failure before the assignment to groupedItems leaves the
            // previous list in place.
            try
            {
                var modelList = AccessGateManager.Instance.GetMdzInfoSetModelList();

                ObservableCollection<ItemModel> items = new ObservableCollection<ItemModel>();
                var gates = DataServerHelper.IServer.GetTurnstileGates();
                if (gates != null)
                {
                    foreach (var gate in gates)
                    {
                        string name = gate.ControllSN;
                        if (modelList != null)
                        {
                            // Matches the model's v_id against the controller SN. For example, SN
                            // "C01" with remark "Lobby" is shown as "C01(Lobby)". With no match or
                            // an empty remark, the bare SN is used.
                            var query = modelList.FirstOrDefault(e => e.v_id == name);
                            if (query != null)
                            {
                                if (!string.IsNullOrEmpty(query.v_remark))
                                {
                                    name = gate.ControllSN + "(" + query.v_remark + ")";
                                }
                            }
                        }

                        var item = new ItemModel
                        {
                            Category = name,
                            ControllerSN = gate.ControllSN,
                            Name = gate.GateNum.ToString() + " 进门发卡器",
                            RefreshTime = gate.RefreshTime,
                            GateIndex = gate.GateNum
                        };
                        items.Add(item);
                    }
                }

                groupedItems = items.ToList();
                // Group replaces this plain source right after with the grouped view.
                SystemFunTips.ItemsSource = groupedItems;
                Group();

                // Clears the selection, so Btn_Click does nothing until the user picks a gate.
                SystemFunTips.SelectedIndex = -1;
            }
            catch
            {
            }
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            var item = SystemFunTips.SelectedItem as ItemModel;
            if (item != null)
            {
                string error = "";
                // The gate number is sent as text. Success is judged only by whether the error
                // string comes back empty.
                DataServerHelper.IServer.OpenAccessGate(item.ControllerSN, item.GateIndex.ToString(), ref error);
                if (string.IsNullOrEmpty(error))
                {
                    // A system log entry is written only on success, naming the current user's
                    // name and number, the controller SN and the item's Name.
                    string msg = string.Format("{0} {1} 对通道机 {2}.{3}，进行了【手动开门】操作。", 
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.ControllerSN, item.Name);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("门禁通道机", msg, 0);

                    MessageBoxHelper.ShowShortTipsWindow("和门禁通道机通讯，成功。");
                }
                else
                {
                    MessageBoxHelper.ShowShortTipsWindow("和门禁通道机通讯，失败！");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Row model for the gate list: Category holds the SN plus an optional remark, Name the
    /// gate-number label, GateIndex the number sent by Btn_Click, and RefreshTime is copied from
    /// the gate but not read in this window.
    /// </summary>
    public class ItemModel
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string ControllerSN { get; set; }
        public string RefreshTime { get; set; }
        public int GateIndex { get; set; }
    }
}

/*
 * Imports a spreadsheet of hand-number-to-cabinet assignments into a bound grid, saves those rows
 * as lock records, and can also write a bundled template spreadsheet to disk. ImportBtn_Click
 * reads the sheet named sheet1 and fills HandInputLockList with HandLockInfo rows. btnSave_Click
 * then matches each row by hand number against the stored lock records and hand models, and either
 * adds or updates a record. Both handlers do their slow work on a worker thread through delegate
 * BeginInvoke and return to the UI thread through the Dispatcher. IsBusyVisibility is shared by
 * both handlers and switches the busy indicator on and off around that work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Data;

using System.Windows.Forms;
using VeltaVia.Modules.DataOperation;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.LockView
{
    /// <summary>
    /// ExportLockView.xaml 的交互逻辑
    /// </summary>
    public partial class ExportLockView : WindowBase
    {
        /// <summary>
        /// Starts Visible so the busy indicator covers the window until WindowBase_Loaded collapses
        /// it; each background operation sets it Visible again and collapses it from its Dispatcher
        /// callback.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility { get => _IsBusyVisibility; set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); } }

        /// <summary>
        /// Filled on the UI thread by ImportBtn_Click and read on a worker thread by btnSave_Click;
        /// it is cleared at the start of every import, so a save only sees the rows of the last
        /// file read.
        /// </summary>
        private ObservableCollection<HandLockInfo> _HandInputLockList = new ObservableCollection<HandLockInfo>();
        public ObservableCollection<HandLockInfo> HandInputLockList { get => _HandInputLockList; set { _HandInputLockList = value; OnPropertyChanged("HandInputLockList"); } }
        public ExportLockView()
        {
            InitializeComponent();
            // Makes this window its own binding source, so the XAML binds straight to
            // IsBusyVisibility and HandInputLockList.
            this.DataContext = this;
        }
        private void canelBtn_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing imported, a message is shown and no worker is started.
            if (HandInputLockList == null || HandInputLockList.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("数据为空，请导入数据!", "提示");
            }
            else
            {
                // errorCount is captured by both the worker delegate and the Dispatcher callback;
                // the callback is queued only after the loop ends, so it reads the final count.
                int errorCount = 0;
                this.IsBusyVisibility = Visibility.Visible;
                Action action = new Action(delegate
                {
                    try
                    {
                        // Both lists are loaded once, before the loop, so each row's lookup runs
                        // in memory; records added during this run are not put into
                        // baseHandLockInfoList, so a hand number repeated in the file finds no
                        // match and reaches AddHandLock again.
                        List<base_hand_info> baseHandInfoList = HandManager.Instance.GetHandModelList();
                        List<base_hand_lock_info> baseHandLockInfoList = HandManager.Instance.GetHandLockList();
                        foreach (var item in HandInputLockList)
                        {
                            try
                            {
                                // The first stored lock record with the same hand number is reused
                                // for an update; if there is none, a new record is built below.
                                GarviTro.base_hand_lock_info inserOrUpdateModel = baseHandLockInfoList.FirstOrDefault(m => m.v_hand_no == item.HandNo);
                                if (inserOrUpdateModel == null)
                                {
                                    // A new record is created only for a hand number found among
                                    // the hand models; otherwise the row is counted as an error
                                    // and skipped. For example, 10 rows with 2 unknown numbers
                                    // give 8 writes and an errorCount of 2.
                                    var handInfo = baseHandInfoList.FirstOrDefault(m => m.v_no == item.HandNo);
                                    if (handInfo == null)
                                    {
                                        errorCount++;
                                        continue;
                                    }
                                    inserOrUpdateModel = new base_hand_lock_info();
                                    inserOrUpdateModel.v_hand_no = item.HandNo;
                                }
                                if (inserOrUpdateModel != null)
                                {
                                    inserOrUpdateModel.v_shoe_ctrl = item.ShoeCrtlNo;
                                    inserOrUpdateModel.v_lockers_ctrl = item.LockerCtrlNo;
                                    inserOrUpdateModel.v_shoe_card_no = item.HandRFID;
                                    inserOrUpdateModel.v_shoe_box_no = item.ShoeBoxNo;
                                    inserOrUpdateModel.v_lockers_box_no = item.LockerBoxNo;
                                    // t_create is set to the current time on updates as well as
                                    // inserts.
                                    inserOrUpdateModel.t_create = DateTime.Now;
                                    // A pk of 0, as on an object built above, sends the record to
                                    // AddHandLock; any other value updates the stored record.
                                    if (inserOrUpdateModel.pk == 0)
                                    {
                                        HandManager.Instance.AddHandLock(inserOrUpdateModel);
                                    }
                                    else
                                    {
                                        HandManager.Instance.UpdateHandLockInfo(inserOrUpdateModel);
                                    }
                                }
                            }
                            catch
                            {
                                // An exception on one row only adds to the count; the loop goes on
                                // with the next row.
                                errorCount++;
                            }
                        }
                        // The worker thread can't touch WPF elements, so the result is shown
                        // through the Dispatcher: a plain message when errorCount is 0, otherwise
                        // a message that includes the count.
                        this.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            this.IsBusyVisibility = Visibility.Collapsed;
                            if (errorCount == 0)
                            {
                                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("导入手牌信息成功!", "提示");
                            }
                            else
                            {
                                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("导入手牌信息成功,其中" + errorCount.ToString() + "条手牌信息有误未能参与导入!", "提示");
                            }
                        }));
                    }
                    catch
                    {

                    }
                });
                // Runs the delegate asynchronously with no callback, so the click handler returns
                // at once while the save goes on.
                action.BeginInvoke(null, null);
            }
        }
        private void XzImportBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writes the embedded template_lock resource bytes to the chosen path and logs the
            // export with the current user's name and number; any exception is swallowed.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "excel文件(.xls)|*.xls";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = dialog.FileName;
                var fileContent = VeltaVia.Properties.Resources.template_lock;
                if (fileContent != null)
                {
                    try
                    {
                        System.IO.File.WriteAllBytes(fileName, fileContent);
                        //新增系统日志
                        string content = string.Format("操作员: {0} ({1}),导出手牌电子柜信息导入模板",
                                          PublicVariables.CurrentUser.v_name,
                                          PublicVariables.CurrentUser.v_no);
                        // Sits after WriteAllBytes in the same try, so a log entry is made only
                        // when the file was written.
                        SystemLogger.InsertLoggerToSystem("导出手牌电子柜信息导入模板", content);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void ImportBtn_Click(object sender, RoutedEventArgs e)
        {
            // The list is cleared before the dialog opens, so cancelling the dialog also leaves
            // the grid empty.
            this.HandInputLockList.Clear();
            System.Windows.Forms.OpenFileDialog m_Dialog = new System.Windows.Forms.OpenFileDialog();
            m_Dialog.Filter = "excel文件(.xls)|*.xls";
            m_Dialog.Multiselect = false;
            if (m_Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.IsBusyVisibility = Visibility.Visible;
                Action action = new Action(delegate
                {
                    try
                    {
                        string excelfile = m_Dialog.FileName;
                        ExcelDataExportHelper MyExcelTool = new ExcelDataExportHelper(excelfile);
                        // Reads the sheet named sheet1 into a DataTable; only dt is used after the
                        // helper is disposed on the next line.
                        var dt = MyExcelTool.ExcelToDataTable("sheet1", true);
                        MyExcelTool.Dispose();
                        MyExcelTool = null;
                        this.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            (this.tzxTextBoxCardNo as System.Windows.Controls.TextBox).Text = excelfile;
                            // Rejects a null table, a table with no rows, or one that lacks any of
                            // the six header columns read below; the list stays empty and the busy
                            // indicator is collapsed before returning.
                            if (dt == null || dt.Rows.Count == 0 || !new[] { "台牌号", "手牌RFID", "鞋柜控制器", "鞋柜门号", "储物柜控制器", "储物柜门号" }.All(c => dt.Columns.Contains(c)))
                            {
                                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("数据导入失败,请重新导入!", "提示");
                                this.IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                foreach (DataRow dataRow in dt.Rows)
                                {
                                    // Every cell goes through ToString, so an empty DBNull cell
                                    // becomes an empty string rather than null.
                                    HandLockInfo model = new HandLockInfo();
                                    // Every column read here was checked for above, before the
                                    // loop starts.
                                    model.HandNo = dataRow["台牌号"].ToString();
                                    model.HandRFID = dataRow["手牌RFID"].ToString();
                                    model.ShoeCrtlNo = dataRow["鞋柜控制器"].ToString();
                                    model.ShoeBoxNo = dataRow["鞋柜门号"].ToString();
                                    model.LockerCtrlNo = dataRow["储物柜控制器"].ToString();
                                    model.LockerBoxNo = dataRow["储物柜门号"].ToString();
                                    // Rows are added on the UI thread, which lets the
                                    // ObservableCollection's change notifications reach the bound
                                    // grid.
                                    this.HandInputLockList.Add(model);
                                }
                            }
                            this.IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                    catch
                    {
                        // Any exception while opening or reading the file gives the same failure
                        // message as a table with bad content.
                        this.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("数据导入失败,请重新导入!", "提示");
                            this.IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                });
                action.BeginInvoke(null, null);
            }
        }
        private void dataGridInput_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }
        private void dataGridPhicGroup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Collapses the busy indicator that was Visible from construction.
            this.IsBusyVisibility = Visibility.Collapsed;
        }
    }
    /// <summary>
    /// Holds one spreadsheet row with every value kept as a string; btnSave_Click copies these onto
    /// base_hand_lock_info, for example HandRFID into v_shoe_card_no and ShoeCrtlNo into
    /// v_shoe_ctrl.
    /// </summary>
    public class HandLockInfo
    {
        public string HandNo { get; set; }
        public string HandRFID { get; set; }
        public string ShoeCrtlNo { get; set; }
        public string ShoeBoxNo { get; set; }
        public string LockerCtrlNo { get; set; }
        public string LockerBoxNo { get; set; }
    }
}

/*
 * Lists passage gates in a grid and lets an operator open a settings dialog or send manual free,
 * normally-open and return-to-normal commands to the chosen gate. Window_Loaded rebuilds
 * PassageGateInfoList from AccessGateManager device records, pairs each one with its gate record
 * and derives a status text; the refresh button reuses it. SelectPassageGateModel holds the chosen
 * row, and each action handler checks it first. A manual command is confirmed in a
 * MessageFunctionRemind dialog, sent through DataServerHelper.IServer.ManualOperateGate, and then
 * logged through SystemLogger with any text the server returns.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Core;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;
using VeltaVia.Views.FunctionViews;
using System.Collections.Generic;
using GarviTro;
using DataGrid = FenteTia.Controls.DataGrids.ZenrarenDataGrid;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate
{
    /// <summary>
    /// PassageGateManageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PassageGateManageWindow : WindowBase
    {
        /// <summary>
        /// 模型数据集合
        /// </summary>
        private ObservableCollection<PassageGateInfoModel> _PassageGateInfoList;
        /// <summary>
        /// The constructor and Window_Loaded keep the same instance and change only its contents,
        /// so bound views follow each Add and Clear without this setter being called.
        /// </summary>
        public ObservableCollection<PassageGateInfoModel> PassageGateInfoList
        {
            get { return _PassageGateInfoList; }
            set
            {
                _PassageGateInfoList = value;
                OnPropertyChanged(nameof(PassageGateInfoList));
            }
        }
        /// <summary>
        /// 选中的通道闸模型
        /// </summary>
        private PassageGateInfoModel _SelectPassageGateModel;
        /// <summary>
        /// Null means no row is chosen, and the handlers then show an error and stop. The same
        /// object, not a copy, is handed to the settings window.
        /// </summary>
        public PassageGateInfoModel SelectPassageGateModel
        {
            get { return _SelectPassageGateModel; }
            set
            {
                _SelectPassageGateModel = value;
                OnPropertyChanged(nameof(SelectPassageGateModel));
            }
        }
        public PassageGateManageWindow()
        {
            // The collection is created through the field before InitializeComponent, so the
            // property is non-null when the XAML is built and no change notification is raised for
            // it.
            _PassageGateInfoList = new ObservableCollection<PassageGateInfoModel>();
            //初始化
            this.InitializeComponent();
        }
        /// <summary>
        /// 窗体Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first lets the refresh button call this method again without duplicating
            // rows.
            PassageGateInfoList.Clear();
            // A null or empty result leaves the grid empty.
            List<base_mdz_device_info> mdzList = AccessGateManager.Instance.GetMdzInfoDeviceSetToInfoModelList();
            if (mdzList != null && mdzList.Count > 0)
            {
                PassageGateInfoModel model;
                foreach (base_mdz_device_info item in mdzList)
                {
                    model = new PassageGateInfoModel();
                    //设备信息
                    model.MdzDeviceInfo = item;
                    //状态
                    model.State = "异常";
                    // Only a door flag of 1 gives 复位; any other value keeps the default 异常.
                    if (item.i_door_flag == 1)
                    {
                        model.State = "复位";
                    }
                    //闸机信息
                    base_mdz_info mdzInfo = AccessGateManager.Instance.GetMdzInfoSetModel(item.i_mdz_info_pk.Value);
                    // When no gate record is found, the row is still added with MdzInfo null, and
                    // the manual command handlers later refuse that row.
                    if (mdzInfo != null)
                    {
                        model.MdzInfo = mdzInfo;
                    }
                    PassageGateInfoList.Add(model);
                }
            }
        }
        /// <summary>
        /// 通道闸设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPassageGateConfig_Click(object sender, RoutedEventArgs e)
        {
            // Only the selection itself is checked, so a row with MdzInfo null can still reach the
            // settings window.
            if (SelectPassageGateModel == null)
            {
                MessageBoxHelper.ShowError("请选择要配置的通道闸！");
                return;
            }
            // The log entry is written before the dialog opens, so it records the attempt even if
            // no setting is changed.
            string remark = string.Format("操作员姓名：{0};操作员编号:{1}",
                                                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("通道闸设置", remark);
            //打开通道闸设置页面
            PassageGateSettingWindow _view = new PassageGateSettingWindow();
            _view.Owner = this;
            //将设置传入窗体进行通道闸的初始化
            _view.SelectPassageGateModel = this.SelectPassageGateModel;
            // ShowDialog blocks until the settings window closes. The list is not reloaded
            // afterwards.
            _view.ShowDialog();
        }
        /// <summary>
        /// 刷新设备按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Passes null arguments, which Window_Loaded never reads.
            Window_Loaded(null, null);
        }
        /// <summary>
        /// 退出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 双击打开通道闸设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridPassageGate_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Delegating here gives a double-click the same selection check, logging and dialog as
            // the button.
            btnPassageGateConfig_Click(null, null);
        }
        /// <summary>
        /// 手动控制闸机常闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNormallyShut_Click(object sender, RoutedEventArgs e)
        {
            // Both records are required because the command uses MdzInfo.v_id and
            // MdzDeviceInfo.v_no.
            if (SelectPassageGateModel == null || SelectPassageGateModel.MdzInfo == null || SelectPassageGateModel.MdzDeviceInfo == null)
            {
                MessageBoxHelper.ShowError("请选择要常开的通道闸！");
                return;
            }
            string txtInfo = "确定通道闸常开?";
            string txtContent = "常开后闸机将处于开启状态，解除常开请执行[回归正常]操作！";
            #region 消息确认框
            MessageFunctionRemind _win = new MessageFunctionRemind();
            _win.TextBlockTs.Text = txtInfo;
            _win.TextBlockXw.Text = txtContent;
            _win.ShowDialog();
            // saveFlag is read after the modal dialog returns. When it is false, nothing is sent
            // or logged.
            if (_win.saveFlag)//点击了"确定"按钮
            {
                // result starts empty and is passed by ref, so the server call can fill it with a
                // message.
                string result = "";
                //调用Server进行闸机手动操作，返回执行结果
                DataServerHelper.IServer.ManualOperateGate(SelectPassageGateModel.MdzInfo.v_id, SelectPassageGateModel.MdzDeviceInfo.v_no, TzxMdzAPI.TzxMdzController.TzxMdzStatus.TzxModeFree, ref result);
                //写入日志
                string remark = string.Format("闸机编号:{0}，闸门GUID:{1},闸机设备操作：关闭",
                                                        SelectPassageGateModel.MdzInfo.v_id, SelectPassageGateModel.MdzDeviceInfo.v_no);
                // Example: if result comes back as X, remark ends in 操作：关闭X!. An empty result
                // leaves remark unchanged.
                if (!string.IsNullOrEmpty(result))
                {
                    remark = remark + result + "!";
                }
                SystemLogger.InsertLoggerToSystem("手动通道闸关闭", remark);
                // This handler writes the same remark under two log titles.
                SystemLogger.InsertLoggerToSystem("闸机手动操作", remark);
            }
            #endregion
        }
        /// <summary>
        /// 手动控制闸机回归正常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btxReturnNormal_Click(object sender, RoutedEventArgs e)
        {
            // Both records are needed for the identifiers that the command sends.
            if (SelectPassageGateModel == null || SelectPassageGateModel.MdzInfo == null || SelectPassageGateModel.MdzDeviceInfo == null)
            {
                MessageBoxHelper.ShowError("请选择要复位的通道闸！");
                return;
            }

            string txtInfo = "确定通道闸复位?";
            string txtContent = "确定通道闸复位?!";
            #region 消息确认框
            MessageFunctionRemind _win = new MessageFunctionRemind();
            _win.TextBlockTs.Text = txtInfo;
            _win.TextBlockXw.Text = txtContent;
            _win.ShowDialog();
            // When the dialog is not confirmed, the gate is left untouched and no log is written.
            if (_win.saveFlag)//点击了"确定"按钮
            {
                string result = "";
                //调用Server进行闸机手动操作，返回执行结果
                DataServerHelper.IServer.ManualOperateGate(SelectPassageGateModel.MdzInfo.v_id, SelectPassageGateModel.MdzDeviceInfo.v_no, TzxMdzAPI.TzxMdzController.TzxMdzStatus.TzxModeReturnNormal, ref result);
                //写入日志
                string remark = string.Format("闸机编号:{0}，闸门GUID:{1},闸机设备操作：回归正常",
                                                        SelectPassageGateModel.MdzInfo.v_id, SelectPassageGateModel.MdzDeviceInfo.v_no);
                // A server message is appended directly after 回归正常, followed by !.
                if (!string.IsNullOrEmpty(result))
                {
                    remark = remark + result + "!";
                }
                // The entry goes under the same title that btnNormallyShut_Click uses for its
                // first entry.
                SystemLogger.InsertLoggerToSystem("手动通道闸关闭", remark);
            }
            #endregion
        }
        /// <summary>
        /// 手动控制闸机常开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNormallyOpen_Click(object sender, RoutedEventArgs e)
        {
            // This uses the same rejection rule as the other manual handlers: selection, gate
            // record and device record must all be present.
            if (SelectPassageGateModel == null || SelectPassageGateModel.MdzInfo == null || SelectPassageGateModel.MdzDeviceInfo == null)
            {
                MessageBoxHelper.ShowError("请选择要常开的通道闸！");
                return;
            }

            string txtInfo = "确定通道闸常开?";
            string txtContent = "常开后闸机将处于开启状态，解除常开请执行[回归正常]操作！";
            #region 消息确认框
            MessageFunctionRemind _win = new MessageFunctionRemind();
            _win.TextBlockTs.Text = txtInfo;
            _win.TextBlockXw.Text = txtContent;
            _win.ShowDialog();
            // The command is only sent after the operator confirms in the dialog.
            if (_win.saveFlag)//点击了"确定"按钮
            {
                string result = "";
                //调用Server进行闸机手动操作，返回执行结果
                DataServerHelper.IServer.ManualOperateGate(SelectPassageGateModel.MdzInfo.v_id, SelectPassageGateModel.MdzDeviceInfo.v_no, TzxMdzAPI.TzxMdzController.TzxMdzStatus.TzxModeNormalOpen, ref result);
                //写入日志
                string remark = string.Format("闸机编号:{0}，闸门GUID:{1},闸机设备操作：常开",
                                                        SelectPassageGateModel.MdzInfo.v_id, SelectPassageGateModel.MdzDeviceInfo.v_no);
                // Example: result X gives a remark ending in 操作：常开X!.
                if (!string.IsNullOrEmpty(result))
                {
                    remark = remark + result + "!";
                }
                // This is the only handler that logs under 手动通道闸常开.
                SystemLogger.InsertLoggerToSystem("手动通道闸常开", remark);
            }
            #endregion
        }
    }
}

/*
 * Loads the turnstile gates from the data server when the window opens and labels each gate by its
 * controller serial number, adding a stored remark when there is one. It then shows the gates in a
 * list grouped by controller. Pressing the save button or the context menu item sends an open
 * command for the selected controller and gate number. An empty reply string counts as success: it
 * is logged with the current user and reported in a notice. MdzInfoInit must fill allList before
 * Group runs, because Group builds its grouped view from that list.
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
using FenteTia.Consts;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using System.Data.Entity;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.GateTestView;
using QuaviNex.Core;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate
{
    /// <summary>
    /// TemporaryOpenDoorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TemporaryOpenDoorWindow : WindowBase
    {
        /// <summary>
        /// Flat list of gate items that MdzInfoInit fills and Group reads; it starts empty, so
        /// Group never receives null.
        /// </summary>
        private List<VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.GateTestView.ItemModel> allList = new List<Views.BackgroundViews.SystemManagement.ParameterSetting.GateTestView.ItemModel>();
        private List<MdzInfoMode> mdzInfoModeList = new List<MdzInfoMode>();
        /// <summary>
        /// 门禁集合
        /// </summary>
        public List<MdzInfoMode> MdzInfoModeList
        {
            get { return mdzInfoModeList; }
            set
            {
                mdzInfoModeList = value;
                OnPropertyChanged("MdzInfoModeList");
            }
        }

        private List<GarviTro.base_mdz_device_info> mdzDeviceInfoList;
        /// <summary>
        /// 设备集合
        /// </summary>
        public List<GarviTro.base_mdz_device_info> MdzDeviceInfoList
        {
            get { return mdzDeviceInfoList; }
            set { mdzDeviceInfoList = value; OnPropertyChanged("MdzDeviceInfoList"); }
        }

        public TemporaryOpenDoorWindow()
        {
            InitializeComponent();
        }

        private void windowbase_loaded(object sender, RoutedEventArgs e)
        {
            // Gates are fetched after the window has loaded, not in the constructor.
            MdzInfoInit();
        }
        /// <summary>
        /// 开单门禁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_ButtonClick(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when nothing is picked (MdzInfoInit sets the index to -1), so
            // the click does nothing until a gate is selected.
            var model = SystemFunTips.SelectedItem as ItemModel;
            if (null != model)
            {
                string info = "";
                // The gate number is sent as text, and the server writes any error into info, so a
                // non-empty string means the open failed.
                DataServerHelper.IServer.OpenAccessGate(model.ControllerSN, model.GateIndex.ToString(), ref info);
                //服务端接受指令
                if (string.IsNullOrEmpty(info))
                {
                    // Example: user A with number 01 opening gate "2号门" on controller SN123
                    // produces a log entry naming A-01 and SN123:2号门.
                    var content = string.Format("用户\"{0}-{1}\"开启设备\"{2}:{3}\"", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.ControllerSN, model.Name);
                    SystemLogger.InsertLoggerToSystem(FenteTia.Consts.SystemFunConst.SYSTEM_FUN_GATETEST_TITLE, content);

                    MessageBoxHelper.ShowNoticeNoCloseWindow("门禁开启成功", MsgButtons.OK);
                }
                else {
                    MessageBoxHelper.ShowNoticeNoCloseWindow("门禁开启失败", MsgButtons.OK);
                }
            }
        }

        /// <summary>
        /// 初始化设备软件对应的门禁信息
        /// </summary>
        /// <returns></returns>
        private void MdzInfoInit()
        {
            // 重新加载数据
            try
            {
                // Remark records are matched by v_id against each controller serial; if this
                // returns null, every group keeps the bare serial.
                List<GarviTro.base_mdz_info> listmdz = AccessGateManager.Instance.GetMdzInfoSetModelList();

                ObservableCollection<VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.GateTestView.ItemModel> list = new ObservableCollection<Views.BackgroundViews.SystemManagement.ParameterSetting.GateTestView.ItemModel>();
                var lstControllerModel = DataServerHelper.IServer.GetTurnstileGates();
                if (lstControllerModel != null)
                {
                    foreach (var model in lstControllerModel)
                    {
                        string groupName = model.ControllSN;
                        if (listmdz != null)
                        {
                            // Only the first record with a matching v_id is used; a missing record
                            // or an empty remark leaves the bare serial number.
                            var mdzModel = listmdz.FirstOrDefault(e => e.v_id == groupName);
                            if (null != mdzModel)
                            {
                                if (!string.IsNullOrEmpty(mdzModel.v_remark))
                                {
                                    // Example: serial SN01 with remark Lobby gives the group
                                    // SN01(Lobby); every gate of that controller shares this
                                    // Category, so they appear together.
                                    groupName = model.ControllSN + "(" + mdzModel.v_remark + ")";
                                }
                            }
                        }
                        ItemModel item = new ItemModel();
                        item.Category = groupName;
                        item.ControllerSN = model.ControllSN;
                        // The display name is the gate number followed by the door suffix, so gate
                        // 3 becomes 3号门.
                        item.Name = (model.GateNum.ToString() + "号门");
                        item.RefreshTime = model.RefreshTime;
                        item.GateIndex = model.GateNum;
                        list.Add(item);
                    }
                }
                // If the server returned no gates, list stays empty and the window shows no items;
                // any exception above is caught and discarded, leaving the earlier contents in
                // place.
                allList = list.ToList();
                SystemFunTips.ItemsSource = allList;
                Group();
                // The selection is cleared after grouping, so neither open action works until the
                // user picks a gate.
                SystemFunTips.SelectedIndex = -1;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Group设备
        /// </summary>
        public void Group()
        {
            // Wraps allList in a collection view grouped by the Category string and replaces the
            // flat ItemsSource set earlier.
            ListCollectionView lcv = new ListCollectionView(allList);
            PropertyGroupDescription pgd = new PropertyGroupDescription("Category");
            lcv.GroupDescriptions.Add(pgd);
            SystemFunTips.ItemsSource = lcv;
        }
        /// <summary>
        /// 右键菜单开启门禁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCloseDoor_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same open-and-log steps as the save button, for the gate selected when the
            // right-click menu is used.
            var model = SystemFunTips.SelectedItem as ItemModel;
            if (null != model)
            {
                string info = "";
                DataServerHelper.IServer.OpenAccessGate(model.ControllerSN, model.GateIndex.ToString(), ref info);
                //服务端接受指令
                if (string.IsNullOrEmpty(info))
                {
                    var content = string.Format("用户\"{0}-{1}\"开启设备\"{2}:{3}\"", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.ControllerSN, model.Name);
                    SystemLogger.InsertLoggerToSystem(FenteTia.Consts.SystemFunConst.SYSTEM_FUN_GATETEST_TITLE, content);

                    MessageBoxHelper.ShowNoticeNoCloseWindow("门禁开启成功", MsgButtons.OK);
                }
                else {
                    MessageBoxHelper.ShowNoticeNoCloseWindow("门禁开启失败", MsgButtons.OK);
                }
            }
        }
    }
}

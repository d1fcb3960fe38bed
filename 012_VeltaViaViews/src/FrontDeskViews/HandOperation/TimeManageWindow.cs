/*
 * Shows the hand tags and rooms that are currently on a timed billing rule in one grid, and lets
 * staff pause or resume billing for the selected row. When the window loads it adjusts the visible
 * columns and then rebuilds the list; each button handler reloads the selected record, updates it
 * and related records, and then rebuilds the grid. The row's Type decides which record is used: 1
 * means a hand tag, and anything else means a room. Two text boxes narrow the grid by filtering a
 * saved copy of the full list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Media.Converters;
using System.Windows.Media.Media3D;
using Newtonsoft.Json;

using QuaviNex.Common;
using Microsoft.Win32;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using VeltaVia.Models;
using VeltaVia.Models.Model;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using FenteTia.Template;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.RulesManager;
using GarviTro.BLL.WebUploadRecordManagement;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// 计时查看
    /// </summary>
    public partial class TimeManageWindow : WindowBase
    {
        private DatagridTimeModelManage p_selectModel;
        /// <summary>
        /// Raises a change notification on every set. Both button handlers require this to be
        /// non-null and read its Type, Pk and StatusName.
        /// </summary>
        public DatagridTimeModelManage SelectDatagridModel { get => p_selectModel; set { p_selectModel = value; this.OnPropertyChanged("SelectDatagridModel"); } }

        /// <summary>
        /// The collection shown in the grid. Searches replace it with a new filtered collection
        /// rather than editing it.
        /// </summary>
        private ObservableCollection<DatagridTimeModelManage> _datagridModelList=new ObservableCollection<DatagridTimeModelManage>();
        public ObservableCollection<DatagridTimeModelManage> DatagridModelList { get => _datagridModelList; set { _datagridModelList = value; this.OnPropertyChanged("DatagridModelList"); } }
        /// <summary>
        /// The unfiltered source that searches filter against. It is assigned at the end of inint,
        /// and a search swaps DatagridModelList for a new collection, so afterwards this still
        /// holds the full list.
        /// </summary>
        public ObservableCollection<DatagridTimeModelManage> m_DatagridModelList = new ObservableCollection<DatagridTimeModelManage>();
        public List<base_room_Info> m_roomInfoList;
        public List<base_hand_info> m_handInfoList;
        /// <summary>
        /// Exactly one of handInfo and roomInfo is loaded by init for the current operation, and
        /// the other stays null. The button handlers use whichever one is set.
        /// </summary>
        public base_hand_info handInfo = null;
        public base_room_Info roomInfo = null;

        /// <summary>
        /// 计时查看
        /// </summary>
        public TimeManageWindow()
        {
            InitializeComponent();

            
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            ShowTileToVersion();

            // Visibility is set before the data loads, so hidden hand columns are never briefly
            // shown.
            inint();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void inint()
        {
            // Both collections are cleared before rebuilding. After a search they are different
            // objects, and until the first search they are the same object.
            m_DatagridModelList.Clear();
            DatagridModelList.Clear();
            DatagridTimeModelManage model = null;


            // Keeps only rooms that have a billing rule (i_jfgz_pk > 0) and an i_op_type other
            // than 1. init later rejects rooms with i_op_type 1 as not timed.
            m_roomInfoList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList(0, null, 0).Where(e => e.i_jfgz_pk > 0 && e.i_op_type != 1).ToList();
            m_handInfoList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetStatusHandInfoModelList(0, 1).Where(e => e.i_jfgz_pk > 0 && e.i_op_type != 1).ToList();
            if (m_handInfoList != null)
            {
                foreach (var item in m_handInfoList)
                {
                    model = new DatagridTimeModelManage();
                    model.RoomNo = item.v_room_no;
                    model.HandNo = item.v_no;
                    model.TimeWay = item.v_jfgz_name;
                    // Requires t_deal_time to have a value. A null value throws
                    // InvalidOperationException when Value is read.
                    model.StartTime = item.t_deal_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    model.Pk = item.pk;

                    // A paused row shows the time of the pause as its end time. A running row
                    // leaves the end time empty.
                    if (item.i_ztjf.GetValueOrDefault() == 1)
                    {
                        model.EndTime = item.t_zanting_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        model.StatusName = "暂停";
                    }
                    else
                    {
                        model.EndTime = "";
                        model.StatusName = "计费中";
                    }
                    // Type 1 tells init to reload this row by Pk through HandManager rather than
                    // RoomInfoManager.
                    model.Type = 1;
                    DatagridModelList.Add(model);
                }
            }
            if (m_roomInfoList != null)
            {
                foreach (var item in m_roomInfoList)
                {
                    model = new DatagridTimeModelManage();
                    // Room rows have an empty HandNo, so a non-empty hand search never matches
                    // them.
                    model.RoomNo = item.v_no;
                    model.HandNo = "";
                    model.TimeWay = item.v_jfgz_name;
                    model.StartTime = item.t_kaitai_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    model.Pk = item.pk;

                    if (item.i_ztjf.GetValueOrDefault() == 1)
                    {
                        model.EndTime = item.t_zanting_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        model.StatusName = "暂停";
                    }
                    else
                    {
                        model.EndTime = "";
                        model.StatusName = "计费中";
                    }
                    model.Type = 0;
                    DatagridModelList.Add(model);
                }

            }
            // This makes the saved full list the same object as the grid list, until the next
            // search replaces the grid list.
            m_DatagridModelList = DatagridModelList;


        }
       
        /// <summary>
        /// 开始计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonBegin_Click(object sender, RoutedEventArgs e)
        {
            // init reloads the current record from the business layer. The checks below then work
            // on fresh data, not on the grid row.
            if (!init())
            {
                return;
            }
            // This guard reads the displayed status. The branches below check i_ztjf again on the
            // reloaded record, so when the row is out of date neither branch runs and the grid is
            // only refreshed.
            if (this.SelectDatagridModel.StatusName == "计费中")
            {
                MessageBoxHelper.ShowMesage("当前状态不能操作", "提示信息");
                return;

            }
            //手牌
            if (handInfo != null && handInfo.i_ztjf == 1 && handInfo.i_op_type != 1)
            {
                // Both stamps are strings from timeToTimeStamp. They are parsed to long and
                // subtracted below, so the paused length is in whatever unit those stamps use.
                string endTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                string startTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(handInfo.t_zanting_time.Value);

                var jfgzModel = GarviTro.BLL.BaseDataManagement.TimeRulesManager.Instance.getJfgzModel((int)handInfo.i_jfgz_pk);
                if (jfgzModel == null)
                {
                    MessageBoxHelper.ShowMesage("房间使用的计费规则不存在", "提示信息");
                    return;
                }
                // The service-fee pause time is added only when the rule has i_xs_fwf == 1. If
                // getFwfModel returns null, fwftime stays 0 and the total does not change.
                if (jfgzModel.i_xs_fwf == 1)
                {
                    long fwftime = 0;
                    var jfModel = GarviTro.BLL.BaseDataManagement.TimeRulesManager.Instance.getFwfModel(jfgzModel.pk, (int)jfgzModel.i_jfgz_type, (int)jfgzModel.i_fsdjf_type);
                    if (jfModel != null)
                    {
                        fwftime = PaymentRuleManager.Instance.getFWTimeInDay((DateTime)handInfo.t_zanting_time, DateTime.Now, jfgzModel);
                    }
                    handInfo.i_fwf_ztsc = handInfo.i_fwf_ztsc + (int)fwftime;
                }


                // Example: if the stamps are 5000 at the pause and 5600 now, then 600 is added to
                // the running total i_ztsc. The difference is cast to int before the add.
                long timeds = long.Parse(endTime) - long.Parse(startTime);
                handInfo.i_ztsc = handInfo.i_ztsc + (int)timeds;
                // Clearing i_ztjf marks the tag as billing again. The record is saved before the
                // bill order is synced.
                handInfo.i_ztjf = 0;
                GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(handInfo);
                this.SelectDatagridModel.StatusName = "计费中";

                var billOrderRecord = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(handInfo.v_dd_no);
                if (billOrderRecord != null)
                {
                    // The bill order gets the full accumulated pause total, not just this pause.
                    // Billing from the order therefore leaves out every paused span so far.
                    billOrderRecord.i_ztjfsc = handInfo.i_ztsc;
                    GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(billOrderRecord);
                }

                SystemLogger.InsertLoggerToSystem("操作信息", string.Format("{0}({1})_{2}计费开始计费,操作人:{3},操作人账号:{4}", handInfo.v_name, handInfo.v_no, handInfo.v_dd_no, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no));
            }
            else if (roomInfo != null && roomInfo.i_ztjf == 1 && roomInfo.i_op_type != 1)
            {
                string endTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(DateTime.Now);
                string startTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(roomInfo.t_zanting_time.Value);

                var jfgzModel = GarviTro.BLL.BaseDataManagement.TimeRulesManager.Instance.getJfgzModel((int)roomInfo.i_jfgz_pk);
                if (jfgzModel == null)
                {
                    MessageBoxHelper.ShowMesage("房间使用的计费规则不存在", "提示信息");
                    return;
                }
                if (jfgzModel.i_xs_fwf == 1)
                {
                    long fwftime = 0;
                    var jfModel = GarviTro.BLL.BaseDataManagement.TimeRulesManager.Instance.getFwfModel(jfgzModel.pk, (int)jfgzModel.i_jfgz_type, (int)jfgzModel.i_fsdjf_type);
                    if (jfModel != null)
                    {
                        fwftime = PaymentRuleManager.Instance.getFWTimeInDay((DateTime)roomInfo.t_zanting_time, DateTime.Now, jfgzModel);
                    }
                    roomInfo.i_fwf_ztsc = roomInfo.i_fwf_ztsc + (int)fwftime;
                }

                long timeds = long.Parse(endTime) - long.Parse(startTime);
                roomInfo.i_ztsc = roomInfo.i_ztsc + (int)timeds;
                roomInfo.i_ztjf = 0;
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);

                var billOrderRecord = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
                if (billOrderRecord != null)
                {
                    billOrderRecord.i_ztjfsc = roomInfo.i_ztsc;
                    GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(billOrderRecord);
                }

                // Called with the rule and the room's i_jfsc. The pause handler calls the same
                // method with null and 0.
                FourHardwareClass.Instance.KtLEDFourHardware(roomInfo, jfgzModel, roomInfo.i_jfsc.Value);

                // The three time fields are sent empty. Only the order and room numbers identify
                // the record.
                Dictionary<string, object> jsonDic = new Dictionary<string, object>();
                jsonDic.Add("v_dd_no", roomInfo.v_dd_no);
                jsonDic.Add("v_room_no", roomInfo.v_no);
                jsonDic.Add("t_kt_time", "");
                jsonDic.Add("t_start_time", "");
                jsonDic.Add("t_end_time", "");
                web_sjscjl sjscjl = new web_sjscjl();
                // Queued as a pending record (i_status 0) of type TC_RESETUITIME through
                // WebUploadRecordManager. The pause handler queues an identical record for the
                // room.
                sjscjl.i_status = 0;
                sjscjl.i_way = 1;
                sjscjl.v_info = JsonHelper.ToJson(jsonDic);
                sjscjl.i_type = (int)ZOperationalType.TC_RESETUITIME;
                sjscjl.t_create_time = DateTime.Now;
                WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);
                this.SelectDatagridModel.StatusName = "计费中";

                SystemLogger.InsertLoggerToSystem("操作信息", string.Format("{0}({1})_{2}计费开始计费,操作人:{3},操作人账号:{4}", roomInfo.v_name, roomInfo.v_no, roomInfo.v_dd_no, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no));
                // Only the resume path for rooms calls this, with true. Pausing a room does not
                // call it.
                TableInfoManager.IsRoomLightControlDevice(roomInfo, true);
            }
            // Runs whether or not a branch ran, so the grid always shows the stored state after
            // the click.
            this.inint();
        }

        /// <summary>
        /// 暂停计费
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonStop_Click(object sender, RoutedEventArgs e)
        {
            if (!init())
            {
                return;
            }
            // Mirrors the resume guard: a row that already shows as paused is refused before any
            // record changes.
            if (this.SelectDatagridModel.StatusName == "暂停")
            {
                MessageBoxHelper.ShowMesage("当前状态不能操作", "提示信息");
                return;
            }

            if (handInfo != null && handInfo.i_ztjf == 0)
            {
                // The pause moment is stored so that the next resume can measure the paused span
                // from it.
                handInfo.t_zanting_time = DateTime.Now;
                handInfo.i_ztjf = 1;
                GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(handInfo);

                SystemLogger.InsertLoggerToSystem("操作信息", string.Format("{0}({1})_{2}计费暂停计费,操作人:{3},操作人账号:{4}", handInfo.v_name, handInfo.v_no, handInfo.v_dd_no, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no));

            }
            else if (roomInfo != null && roomInfo.i_ztjf == 0)
            {
                // Unlike the hand branch, this one also requires nothing about i_op_type, because
                // init has already rejected rooms with i_op_type 1.
                roomInfo.t_zanting_time = DateTime.Now;
                roomInfo.i_ztjf = 1;
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
                // Passes no rule and a zero value, in contrast to the rule and i_jfsc passed on
                // resume.
                FourHardwareClass.Instance.KtLEDFourHardware(roomInfo, null, 0);

                Dictionary<string, object> jsonDic = new Dictionary<string, object>();
                jsonDic.Add("v_dd_no", roomInfo.v_dd_no);
                jsonDic.Add("v_room_no", roomInfo.v_no);
                jsonDic.Add("t_kt_time", "");
                jsonDic.Add("t_start_time", "");
                jsonDic.Add("t_end_time", "");
                web_sjscjl sjscjl = new web_sjscjl();
                sjscjl.i_status = 0;
                sjscjl.i_way = 1;
                sjscjl.v_info = JsonHelper.ToJson(jsonDic);
                sjscjl.i_type = (int)ZOperationalType.TC_RESETUITIME;
                sjscjl.t_create_time = DateTime.Now;
                WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);

                SystemLogger.InsertLoggerToSystem("操作信息", string.Format("{0}({1})_{2}计费暂停计费,操作人:{3},操作人账号:{4}", roomInfo.v_name, roomInfo.v_no, roomInfo.v_dd_no, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no));
            }
            // Rebuilding the grid also replaces the rows, so any active search filter is dropped
            // after the operation.
            this.inint();
        }
        /// <summary>
        /// Returns false after showing a message when nothing is selected or the record cannot be
        /// used. Both fields are reset first, so a record from an earlier click is never reused.
        /// </summary>
        private bool init()
        {
            if (SelectDatagridModel == null)
            {
                MessageBoxHelper.ShowMesage("请先选择要操作的记录", "提示信息");
                return false;
            }
            roomInfo = null;
            handInfo = null;
            if (SelectDatagridModel.Type == 1)
            {
                // The hand must exist and have i_status 1. Otherwise the same message is shown for
                // both failures.
                handInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(SelectDatagridModel.Pk);
                if (handInfo == null)
                {
                    MessageBoxHelper.ShowMesage("手牌记录不存在或者已开房", "提示信息");
                    return false;
                }
                if (handInfo.i_status != 1)
                {
                    MessageBoxHelper.ShowMesage("手牌记录不存在或者已开房", "提示信息");
                    return false;
                }
            }
            else
            {
                // A room is refused when it is missing or when i_op_type is 1.
                roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(SelectDatagridModel.Pk);
                if (roomInfo == null)
                {
                    MessageBoxHelper.ShowMesage("房间记录不存在", "提示信息");
                    return false;
                }
                if (roomInfo.i_op_type == 1)
                {
                    MessageBoxHelper.ShowMesage("该房间不是计时状态", "提示信息");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 根据手牌号搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExHandNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When the saved list is empty the handler returns at once, so clearing the box does
            // not reload in that case.
            if (m_DatagridModelList == null || m_DatagridModelList.Count == 0)
                return;
            string key = TzxTextBoxExHandNo.Text.Trim();
            if (string.IsNullOrEmpty(key))
            {
                // An empty key rebuilds everything from the database instead of restoring the
                // saved list.
                inint();
            }
            else
            {
                // Case-sensitive substring match on HandNo. Only hand rows can match, because room
                // rows carry an empty HandNo.
                var newList = m_DatagridModelList.Where(item => item.HandNo != null && item.HandNo.Contains(key)).ToList();
                this.DatagridModelList = new ObservableCollection<DatagridTimeModelManage>(newList);
            }

        }

        /// <summary>
        /// 根据房间号搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExRoomNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_DatagridModelList == null || m_DatagridModelList.Count == 0)
                return;
            string key = TzxTextBoxExRoomNo.Text.Trim();
            if (string.IsNullOrEmpty(key))
            {
                inint();
            }
            else
            {
                // Matches on RoomNo, which both hand rows and room rows fill, so one key can
                // return rows of both kinds.
                var newList = m_DatagridModelList.Where(item => item.RoomNo != null && item.RoomNo.Contains(key)).ToList();
                this.DatagridModelList = new ObservableCollection<DatagridTimeModelManage>(newList);
            }
        }

        /// <summary>
        /// 版本切换
        /// </summary>
        private void ShowTileToVersion()
        {
            // Only the unknown and Version_ZenraLia versions hide the hand label, the hand box and
            // the hand column. All other versions show everything.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // The hand controls are collapsed here and never shown again later, so for these
                // versions the hand search cannot be used in this window.
                case GarviTro.VersionManager.SoftVersionType.Version_UNKNOW:
                case GarviTro.VersionManager.SoftVersionType.Version_ZenraLia:
                    lbHandInfo.Visibility = Visibility.Collapsed;
                    TzxTextBoxExHandNo.Visibility = Visibility.Collapsed;
                    TableHeaderNoColumn.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.Version_XiaoKang:
                    break;
                case GarviTro.VersionManager.SoftVersionType.Version_Restaurant:
                    break;
                case GarviTro.VersionManager.SoftVersionType.Version_Abnormal:
                    break;
                case GarviTro.VersionManager.SoftVersionType.version_Hotel:
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// 上传记录类型（web_sjscjl.i_type）：重置房台计时显示没有已存的取值，取 200 以免与已用的 116-119 相撞
    /// </summary>
    public enum ZOperationalType
    {
        /// <summary>
        /// Used as the i_type of the upload records queued by both the resume and the pause
        /// handlers for rooms.
        /// </summary>
        TC_RESETUITIME = 200
    }
}

/*
 * Lets the user pick a target room for the room held in m_roomTableModel, then passes both rooms
 * to ChangeRoomManager.ChangedUsingSelectTable. On load it fills the grid with the active rooms
 * and fills the charging-rule combo. Choosing a grid row copies its number into the textbox and
 * narrows the rule list to that room type's rules. Pressing Enter in the textbox selects the
 * matching row. Save checks the typed number, may ask for options in ChangeTableOptionWindow, runs
 * the change, can report it to the boss service, refreshes the main screen for both rooms and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.WebManager;
using FenteTia;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    /// <summary>
    /// Interaction logic for ChangeTableWindow.xaml
    /// </summary>
    public partial class ChangeTableWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Rows shown in the grid; Window_Loaded adds to this collection and nothing here replaces
        /// it.
        /// </summary>
        private ObservableCollection<RoomInfoModel> _roomInfoDataLists = new ObservableCollection<RoomInfoModel>();

        public ObservableCollection<RoomInfoModel> RoomInfoDataLists
        {
            get { return _roomInfoDataLists; }
            set
            {
                _roomInfoDataLists = value;
                OnPropertyChanged("RoomInfoDataLists");
            }
        }

        /// <summary>
        /// Starts as an empty model rather than null; TzxDataGrid_SelectionChanged reads RoomInfo
        /// and NO from it.
        /// </summary>
        private RoomInfoModel _selectRoomInfoData = new RoomInfoModel();

        public RoomInfoModel SelectRoomInfoData
        {
            get { return _selectRoomInfoData; }
            set
            {
                _selectRoomInfoData = value;
                OnPropertyChanged("SelectRoomInfoData");
            }
        }

        /// <summary>
        /// Rule chosen in the combo; it can be null, so every use in BtnSave_Click checks for that
        /// first.
        /// </summary>
        private base_time_rules _selectTimeRulesData;

        public base_time_rules SelectTimeRulesData
        {
            get { return _selectTimeRulesData; }
            set
            {
                _selectTimeRulesData = value;
                OnPropertyChanged("SelectTimeRulesData");
            }
        }

        /// <summary>
        /// The caller must set this before the window loads, because Window_Loaded reads v_dd_no
        /// from it without a null check.
        /// </summary>
        public base_room_Info m_roomTableModel = null;     //转让房台
        /// <summary>
        /// Any value the caller sets is replaced by CheckIsCanChangeTable, which looks the room up
        /// again by the typed number.
        /// </summary>
        public base_room_Info m_selectRoomTableModel = null;     //接受转让房台 

        // 所有房间信息
        private List<base_room_Info> m_AllRoomTablelist = new List<base_room_Info>();

        public ChangeTableWindow()
        {
            InitializeComponent();
            // The window is its own DataContext, so the XAML binds straight to the properties
            // above.
            this.DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化时间规则标准
            LoadTimeRulesManager();

            // 获取当前所有房间信息
            m_AllRoomTablelist = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList().Where(
                  it => it.i_status == 0
                     && it.i_temp != 1
                     && it.i_disable != 1).ToList();

            //房台类型
            List<base_room_type> roomTypelist = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelList();
            //房台区域
            List<base_room_area> allAreaList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModelList();

            base_room_area filterAreaModel = null;
            base_room_type filterTypeModel = null;

            var item = new RoomInfoModel();
            foreach (var roomTable in m_AllRoomTablelist)
            {
                item = new RoomInfoModel();
                item.RoomInfo = roomTable;
                item.NO = roomTable.v_no;
                item.Name = roomTable.v_name;
                item.People = roomTable.i_number_people.ToString();

                filterTypeModel = roomTypelist.FirstOrDefault(o => o.pk == roomTable.i_czlx_pk);
                if (filterTypeModel != null)
                {
                    item.TypeName = filterTypeModel.v_name;

                    // In the hotel version, rooms whose type has a positive guest room rule are
                    // left out of the grid, but they stay in m_AllRoomTablelist.
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Hotel && filterTypeModel.i_guest_room_rule_pk > 0)
                    {
                        continue;
                    }
                }

                // When the type or area is not found, TypeName or AreaName stays unset and the row
                // is still added.
                filterAreaModel = allAreaList.FirstOrDefault(o => o.pk == roomTable.i_czqy_pk);
                if (filterAreaModel != null)
                {
                    item.AreaName = filterAreaModel.v_name;
                }

                RoomInfoDataLists.Add(item);
            }

            // Starts the grid on its first row.
            tzxDataGrid.SelectedIndex = 0;

            // 如果让房中无未结束的结算单时，隐藏计费规则
            if (string.IsNullOrEmpty(m_roomTableModel.v_dd_no))
            {
                labTime.Visibility = Visibility.Collapsed;
                TzxComboBoxTimeMoneyRule.Visibility = Visibility.Collapsed;
            }
        }

        //加载时间规则管理
        private void LoadTimeRulesManager()
        {
            try
            {
                // Copies the manager's rules into a new list that the combo then uses as its
                // source.
                var timeRulesmodelList = new List<base_time_rules>();
                timeRulesmodelList.AddRange(TimeRulesManager.Instance.GetTimeRulesModelList());

                TzxComboBoxTimeMoneyRule.ItemsSource = timeRulesmodelList;
                TzxComboBoxTimeMoneyRule.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // If loading fails, the inner message is logged when there is one, and the combo
                // stays empty.
                var exInnerMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "时间规则初始化错误:" + exInnerMsg, ex);
            }
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Besides the yes/no answer, this call sets m_selectRoomTableModel, which the rest of
            // the method uses.
            bool
                bIsCanChangeTable =
                    CheckIsCanChangeTable();

            if (bIsCanChangeTable == false) return;

            // Kept before the change runs, for the boss message below.
            var sOldNumber = m_roomTableModel.v_dd_no;

            // && binds tighter than ||. The option window opens when a positive rule is selected
            // and the source has a positive rule, or when the source has any room charge or
            // service fee. Example: rule pk 0, f_room_money 0 and f_fwf_money 0 take the else
            // branch.
            if (SelectTimeRulesData != null && SelectTimeRulesData.pk > 0 && m_roomTableModel.i_jfgz_pk > 0
                || m_roomTableModel.f_room_money > 0
                || m_roomTableModel.f_fwf_money > 0)
            {
                // Modal dialog. A null m_ChangeTableParam afterwards means no option was chosen,
                // and the method returns without changing anything.
                var changeTableOption = new ChangeTableOptionWindow();
                changeTableOption.m_roomTableModel = m_roomTableModel;
                changeTableOption.m_selectRoomTableModel = m_selectRoomTableModel;
                changeTableOption.m_TimeRulesName = SelectTimeRulesData == null ? null : SelectTimeRulesData.v_name;
                changeTableOption.ShowDialog();

                var param = changeTableOption.m_ChangeTableParam;
                if (changeTableOption.m_ChangeTableParam == null)
                {
                    return;
                }

                // Here the rule is copied whenever one is selected, even with pk 0; the else
                // branch needs pk > 0.
                if (SelectTimeRulesData != null)
                {
                    m_selectRoomTableModel.i_jfgz_pk = SelectTimeRulesData.pk;
                    m_selectRoomTableModel.v_jfgz_name = SelectTimeRulesData.v_name;
                }

                //如果有结算单，修改结算单
                ChangeRoomManager.ChangedUsingSelectTable(m_roomTableModel, m_selectRoomTableModel, param);
            }
            else
            {
                if (SelectTimeRulesData != null && SelectTimeRulesData.pk > 0)
                {
                    m_selectRoomTableModel.i_jfgz_pk = SelectTimeRulesData.pk;
                    m_selectRoomTableModel.v_jfgz_name = SelectTimeRulesData.v_name;
                }
                // With no bill amounts or rule to carry over, the change runs with a null option
                // parameter.
                ChangeRoomManager.ChangedUsingSelectTable(m_roomTableModel, m_selectRoomTableModel, null);
            }

            //换房，如果前端是开启上報老板消息，则老板消息
            if (WebServiceManager.Instance.isBossAllowUpload())
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("id", BossManager.Instance.getMessageID());
                param.Add("pk", PublicVariables.CurrentShiftModel.pk);
                param.Add("tableno", sOldNumber);
                param.Add("menuType", "8");
                param.Add("menuName", "换房");
                param.Add("newtablenos", m_selectRoomTableModel.v_no);

                WebServiceManager.Instance.BossUpdateOrderInfo(JsonHelper.ToJson(param));
            }

            // Main-screen info goes out for the source room, then for the target room after a
            // one-second pause; the sleep blocks the UI thread.
            BellMessageManager.Instance.SendMainScreenInfo(m_roomTableModel.pk);

            System.Threading.Thread.Sleep(1000);

            BellMessageManager.Instance.SendMainScreenInfo(m_selectRoomTableModel.pk);

            this.Close();
        }

        /// <summary>
        /// Checks in order: the trimmed number is not empty, it is in m_AllRoomTablelist, and a
        /// fresh lookup finds the room with status 0. The last two failures show the same message.
        /// </summary>
        private bool CheckIsCanChangeTable(bool bIsTip = false)
        {
            string shd_no = TzxTextBoxExRoomNo.Text.Trim();
            if (string.IsNullOrEmpty(shd_no))
            {
                MessageBoxHelper.ShowMessage("请输入换台房台", "提示");
                return false;
            }

            var item = m_AllRoomTablelist.FirstOrDefault(it => it.v_no == shd_no);
            if (item == null)
            {
                MessageBoxHelper.ShowMessage("房号有误,请检查饭店或房间设置", "提示");
                return false;
            }

            //验证目标房状态
            m_selectRoomTableModel = RoomInfoManager.Instance.getCzzlLbModelByNo(shd_no);
            if (m_selectRoomTableModel == null || m_selectRoomTableModel.i_status != 0)
            {
                MessageBoxHelper.ShowMessage("房号有误,请检查饭店或房间设置", "提示");
                return false;
            }

            return true;
        }

        private void TzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against a cleared selection, where there is no row to read.
            if (SelectRoomInfoData == null) return;

            TzxTextBoxExRoomNo.Text = SelectRoomInfoData.NO;

            //计费规则
            var roomType = RoomInfoManager.Instance.GetRoomTypeModel(SelectRoomInfoData.RoomInfo.i_czlx_pk.Value);
            if (roomType == null)
            {
                return;
            }

            // Builds the target room's rule list with its default rule first, then each optional
            // pk from the comma-separated v_kx_jfgz_pk, skipping the default. Example: default 3
            // and "3,5" give [rule 3, rule 5].
            var timeRulesmodelList = TimeRulesManager.Instance.GetTimeRulesModelList();
            if (timeRulesmodelList == null) return;

            var timeRules = new List<base_time_rules>();
            //默认
            var currentTimeRules = timeRulesmodelList.FirstOrDefault(o => o.pk == roomType.i_mr_jfgz_pk);
            if (currentTimeRules != null) timeRules.Add(currentTimeRules);

            // Optional rules are used only when both the pk string and the name string are
            // non-empty.
            if (!string.IsNullOrEmpty(roomType.v_kx_jfgz_pk) && !string.IsNullOrEmpty(roomType.v_kx_jfgz_name))
            {
                var pkArr = roomType.v_kx_jfgz_pk.Split(',');
                if (pkArr.Length > 0)
                {
                    //可选
                    for (var i = 0; i < pkArr.Length; i++)
                    {
                        var pk = int.Parse(pkArr[i]);
                        if (roomType.i_mr_jfgz_pk == pk) continue;

                        var item = timeRulesmodelList.FirstOrDefault(o => o.pk == pk);
                        timeRules.Add(item);
                    }
                }
            }

            TzxComboBoxTimeMoneyRule.ItemsSource = timeRules;
            // Selects the default rule by pk, or the first entry when the room type has no
            // default.
            if (currentTimeRules != null)
            {
                TzxComboBoxTimeMoneyRule.SelectedValue = currentTimeRules.pk;
            }
            else
            {
                TzxComboBoxTimeMoneyRule.SelectedIndex = 0;
            }
        }

        private void TextBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter acts; any other key leaves the grid as it is.
            if (e.Key != Key.Return) return;

            var shd_no = TzxTextBoxExRoomNo.Text;
            // The match is exact and untrimmed, while CheckIsCanChangeTable trims the text; when
            // there is no match the selection does not change.
            var item = RoomInfoDataLists.FirstOrDefault(o => o.NO == shd_no);

            if (item != null)
            {
                tzxDataGrid.SelectedItem = item;
            }
        }
    }
}

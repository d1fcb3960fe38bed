/*
 * Lets an operator choose other tables to merge into the table held in m_modeCurrentUseRoom, which
 * must be set before the window loads. Window_Loaded shows that table's bill number and linked
 * table names, then InitTableList fills RoomInfoDataLists with candidate RoomInfoModel rows that
 * the XAML binds to through DataContext. The check-all and uncheck-all buttons flip IsChecked on
 * every row and write a log entry. Accept checks the bill of each checked row, then passes the
 * accepted rows to MergeRoomManager.MergeUsingSelectTable, logs the operation and closes the
 * window.
 */
namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using ElmeVia.Modules.RoomManager;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.StaticVariables;

    /// <summary>
    /// 合并台位的信息数据model
    /// </summary>
    public class RoomInfoModel : VeltaVia.ViewModel.ViewModelBase
    {
        /// <summary>
        /// 房间对象
        /// </summary>
        private GarviTro.base_room_Info _roomInfo;

        /// <summary>
        /// 房间对象
        /// </summary>
        public GarviTro.base_room_Info RoomInfo { get => _roomInfo; set => _roomInfo = value; }

        /// <summary>
        /// 类型名称
        /// </summary>
        private string _typeName;

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get => _typeName; set => _typeName = value; }

        /// <summary>
        /// 区域名称
        /// </summary>
        private string _areaName;

        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName { get => _areaName; set => _areaName = value; }

        /// <summary>
        /// 可住人数
        /// </summary>
        private string _people;

        /// <summary>
        /// 可住人数
        /// </summary>
        public string People { get => _people; set => _people = value; }

        /// <summary>
        /// 是否被选中
        /// </summary>
        private bool _isChecked = false;

        /// <summary>
        /// 台位编号
        /// </summary>
        public string no;

        /// <summary>
        /// 台位编号
        /// </summary>
        public string NO
        {
            get { return no; }
            set
            {
                no = value;
                // The property name is passed as a literal string, so renaming NO means updating
                // this string too or bindings stop refreshing.
                this.OnPropertyChanged("NO");
            }
        }

        /// <summary>
        /// 台位名称
        /// </summary>
        private string name;

        /// <summary>
        /// 台位名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // As with NO, the literal "Name" must match the property name for bound views to
                // update.
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // Raising the notification is what makes the checkboxes follow the check-all and
                // uncheck-all loops, which set this property from code.
                this.OnPropertyChanged("IsChecked");
            }
        }
    }

    /// <summary>
    /// MergeTablesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MergeTablesWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 合并台位的信息数据
        /// </summary>
        private ObservableCollection<RoomInfoModel> _roomInfoDataLists = new ObservableCollection<RoomInfoModel>();

        /// <summary>
        /// 合并台位的信息数据
        /// </summary>
        public ObservableCollection<RoomInfoModel> RoomInfoDataLists { get => _roomInfoDataLists; set {
                _roomInfoDataLists = value;
                // Only replacing the whole collection raises this; InitTableList adds to the
                // existing collection, whose own change events keep the list in sync.
                this.OnPropertyChanged("RoomInfoDataLists");
            } }

        /// <summary>
        /// 选中的台位数据
        /// </summary>
        private RoomInfoModel _selectRoomInfoData = new RoomInfoModel();

        /// <summary>
        /// 选中的台位数据
        /// </summary>
        public RoomInfoModel SelectRoomInfoData { get => _selectRoomInfoData; set {
                _selectRoomInfoData = value;
                // Raised so a binding on the selected row sees a new instance; the field starts as
                // an empty model rather than null.
                this.OnPropertyChanged("SelectRoomInfoData");
            } }

        /// <summary>
        /// 执行构造
        /// </summary>
        public MergeTablesWindow()
        {
            InitializeComponent();
            // Binding to the window itself lets the XAML reach RoomInfoDataLists and
            // SelectRoomInfoData directly.
            this.DataContext = this;
        }

        /// <summary>
        /// 当前使用的台位
        /// </summary>
        public base_room_Info m_modeCurrentUseRoom = null;

        /// <summary>
        /// 窗口加载信息
        /// </summary>
        /// <param name="sender"> 传入的参数</param>
        /// <param name="e"> 传入的参数</param>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Without a current table there is nothing to merge into, so the labels and the
            // candidate list stay empty.
            if (m_modeCurrentUseRoom == null)
            {
                return;
            }

            this.labelBillNo.Content = m_modeCurrentUseRoom.v_dd_no;
            this.labelBillTableName.Text = "";       
            List<base_room_Info> tempList = null;
            // A non-empty v_gl_no is used as the group key to find linked tables; otherwise the
            // table's own v_no is used as the key.
            if (!string.IsNullOrEmpty(m_modeCurrentUseRoom.v_gl_no))
            {
                tempList = RoomInfoManager.Instance.getCzzlLBListByGLNo(m_modeCurrentUseRoom.v_gl_no);
            }
            else
            {
                tempList = RoomInfoManager.Instance.getCzzlLBListByGLNo(m_modeCurrentUseRoom.v_no);
            }

            if (null != tempList && tempList.Count > 0)
            {
                // Builds a comma-separated list of names; the empty check keeps a comma off the
                // front, so tables named A, B and C show as "A,B,C".
                string temp = "";
                foreach (base_room_Info roomInfo in tempList)
                {
                    if (!string.IsNullOrEmpty(temp))
                    {
                        temp += ",";
                    }
                    temp += roomInfo.v_name;
                }

                this.labelBillTableName.Text = temp;
            }

            // Called only after the null check, because InitTableList reads m_modeCurrentUseRoom
            // without checking it.
            this.InitTableList();
        }

        /// <summary>
        /// 加载可合并的台位数据
        /// </summary>
        private void InitTableList()
        {
            try
            {
                List<base_room_Info> listRoomInfo = RoomInfoManager.Instance.GetRoomInfoModelList();
                // Rows with i_op_type 6 are dropped before the status filters below.
                listRoomInfo = listRoomInfo.Where(e => e.i_op_type != 6).ToList();
                // When the current table's i_op_type is 3 or 4, candidates must have i_op_type 0
                // or 2; in every other case any i_op_type except 1 is allowed. Both branches also
                // require i_delete 0, i_disable 0 and i_status 1 or 2.
                if (m_modeCurrentUseRoom.i_op_type == 3|| m_modeCurrentUseRoom.i_op_type == 4)
                {
                    listRoomInfo = listRoomInfo.Where(e => e.i_delete == 0 && (e.i_status == 1 || e.i_status == 2) && e.i_disable == 0 && (e.i_op_type == 0|| e.i_op_type == 2)).ToList();
                }
                else
                {
                    listRoomInfo = listRoomInfo.Where(e => e.i_delete == 0 && (e.i_status == 1 || e.i_status == 2) && e.i_disable == 0 && e.i_op_type != 1).ToList();
                }
                List<base_room_type> listRoomType = RoomInfoManager.Instance.GetRoomTypeModelList();
                List<base_room_area> listRoomAreas = RoomInfoManager.Instance.GetRoomAreaModelList();

                bill_order_data tempBillData;
                base_room_area tempRoomArea;
                base_room_type tempRoomType;
                RoomInfoModel roomInfoModel = null;

                foreach (base_room_Info roomInfo in listRoomInfo)
                {
                    // The current table is never offered as a merge target for itself.
                    if (roomInfo.pk == m_modeCurrentUseRoom.pk)
                    {
                        continue;
                    }

                    // Tables whose bill has i_leave_order set to 1 are skipped; a table with no
                    // bill at all is still listed.
                    tempBillData = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
                    if (tempBillData != null && tempBillData.i_leave_order == 1)
                    {
                        continue;
                    }

                    roomInfoModel = new RoomInfoModel();
                    roomInfoModel.RoomInfo = roomInfo;
                    roomInfoModel.NO = roomInfo.v_no;
                    roomInfoModel.Name = roomInfo.v_name;
                    roomInfoModel.People = roomInfo.i_number_people.ToString();
                    
                    // Type and area names are matched by pk; with no match TypeName or AreaName is
                    // left null and shows blank.
                    tempRoomType = listRoomType.FirstOrDefault(e => e.pk == roomInfo.i_czlx_pk);
                    if(tempRoomType != null)
                    {
                        roomInfoModel.TypeName = tempRoomType.v_name;
                    }

                    tempRoomArea = listRoomAreas.FirstOrDefault(e => e.pk == roomInfo.i_czqy_pk);
                    if (tempRoomArea != null)
                    {
                        roomInfoModel.AreaName = tempRoomArea.v_name;
                    }

                    roomInfoModel.IsChecked = false;
                    // Rows are appended to the existing collection without clearing it first.
                    this.RoomInfoDataLists.Add(roomInfoModel);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one; rows added before the
                // failure stay in the list.
                string temp = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "分台数据异常：" + temp, ex);
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"> 传入的参数</param>
        /// <param name="e"> 传入的参数</param>
        private void CheckAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Every row is checked, whether or not it passed any later accept check; the log
            // records the current user's name and number.
            foreach (RoomInfoModel temp in this.RoomInfoDataLists)
            {
                temp.IsChecked = true;
            }

            string temOprateInfo = string.Format("操作人:  {0}_{1};操作类型:合并台位(全选)",
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Modules.StaticVariables.PublicVariables.LogType_CoreOperation, temOprateInfo, 0);
        }

        /// <summary>
        /// 全不选
        /// </summary>
        /// <param name="sender"> 传入的参数</param>
        /// <param name="e"> 传入的参数</param>
        private void TzxButt_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clears every row's checkbox and records the action with the current user, like the
            // check-all handler.
            foreach (RoomInfoModel temp in this.RoomInfoDataLists)
            {
                temp.IsChecked = false;
            }

            string temOprateInfo = string.Format("操作人:  {0}_{1};操作类型:合并台位(全不选)",
                      VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Modules.StaticVariables.PublicVariables.LogType_CoreOperation, temOprateInfo, 0);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"> 传入的参数</param>
        /// <param name="e"> 传入的参数</param>
        private void TzxButtonAcceptOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The log text starts with the current table and grows by one entry per accepted
            // table, and is written only after a merge.
            string log = string.Format("操作人: {0}_{1}, 操作：合并台，当前台位：{2}_{3}，分台位：",
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                m_modeCurrentUseRoom.v_no, m_modeCurrentUseRoom.v_name);
            List<base_room_Info> listAddBill = new List<base_room_Info>();
            bill_order_data existBillOrder = null;
            foreach (RoomInfoModel temp in this.RoomInfoDataLists)
            {
                if (temp.IsChecked == true)
                {
                    // Each checked row's bill is fetched again at accept time, so the checks use
                    // the latest bill data.
                    existBillOrder = BillsManager.Instance.GetBillOrderDataModel(temp.RoomInfo.v_dd_no);
                    if (null == existBillOrder)
                    {
                        // In the mode where App.m_isHandPattern is true, a table with no bill
                        // passes and is merged; otherwise it is rejected.
                        if (!App.m_isHandPattern)
                        {
                            string tempError1 = string.Format("合并失败：台位编号为：{0}未开台，不允许合并本台位", temp.NO);
                            FenteTia.MessageBoxs.ZenrarenMessageBox.Show(tempError1, "提示");
                            // Returning here aborts the whole merge; rows already collected are
                            // discarded and nothing is merged or logged.
                            return;
                        }
                    }
                    else if (existBillOrder.i_member_pk > 0)
                    {
                        string tempError1 = string.Format("合并失败：台位编号为：{0}存在会员，不允许合并本台位", temp.NO);
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show(tempError1, "提示");
                        // A bill with a positive i_member_pk blocks the whole merge, even if other
                        // checked tables are fine.
                        return;
                    }

                    // Reached only for a row whose bill has no member, or a row without a bill
                    // while App.m_isHandPattern is true.
                    listAddBill.Add(temp.RoomInfo);
                    log += string.Format(",台位编号：{0}，台位名称：{1}，单号：{2} ;", temp.RoomInfo.v_no, temp.RoomInfo.v_name, temp.RoomInfo.v_dd_no);
                }
            }


            // Reached when no row was checked, since any failed check returns earlier.
            if (listAddBill == null || listAddBill.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("合并失败：请选择要合并的台位", "提示");
                return;
            }

            // The merge runs before the log entry is written and the window closes, so the entry
            // is written only after MergeUsingSelectTable returns.
            MergeRoomManager.MergeUsingSelectTable(m_modeCurrentUseRoom, listAddBill);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Modules.StaticVariables.PublicVariables.LogType_CoreOperation, log, 0);
            this.Close();
        }
    }
}

/*
 * A WPF window that either adds a new storage_items record or edits an existing one, chosen by
 * isAddOrUpdate. The caller must set isAddOrUpdate, m_StorageModel and code before the window
 * loads, because the Loaded handler reads them. initData fills the room, item type and location
 * lists from the manager singletons, then either copies m_StorageModel into the controls or writes
 * add-mode defaults. On save, btnSave_Click validates the input, copies the controls into a model
 * through getNewStorageItems, and calls the matching Add or Update. It logs only on success, sets
 * m_IsRefresh, and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.StorageServiceManagement;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.FrontDeskViews.StorageService
{
    public partial class StorageServiceEditWindow : WindowBase
    {
        /// <summary>
        /// initData appends to this existing list through the getter instead of assigning a new
        /// one, so those additions never raise the setter's change notification.
        /// </summary>
        private List<base_room_Info> _RoomInfoList = new List<base_room_Info>();

        /// <summary>
        /// 房间信息集合
        /// </summary>
        public List<base_room_Info> RoomInfoList
        {
            get { return _RoomInfoList; }
            set
            {
                _RoomInfoList = value;
                this.OnPropertyChanged("RoomInfoList");
            }
        }

        private List<storage_items_type> _itemsTypeList = new List<storage_items_type>();

        /// <summary>
        /// 仓储物品类型集合
        /// </summary>
        public List<storage_items_type> ItemsTypeList
        {
            get { return _itemsTypeList; }
            set {
                _itemsTypeList = value;
                this.OnPropertyChanged("ItemsTypeList");
            }
        }
        private List<storage_items_location> _itemsLocationList = new List<storage_items_location>();

        /// <summary>
        /// 仓储物品位置集合
        /// </summary>
        public List<storage_items_location> ItemsLocationList
        {
            get { return _itemsLocationList; }
            set
            {
                _itemsLocationList = value;
                this.OnPropertyChanged("ItemsLocationList");
            }
        }

        /// <summary>
        /// 新增/编辑 状态 
        /// </summary>
        public bool isAddOrUpdate = false;
        /// <summary>
        /// 仓储物品信息
        /// </summary>
        public storage_items m_StorageModel = null;
        /// <summary>
        /// 是否刷新
        /// </summary>
        public bool m_IsRefresh = false;
        /// <summary>
        /// Passed unchanged to getAutogenerationCode in add mode to produce the item code.
        /// </summary>
        public int code = 0;


        public StorageServiceEditWindow()
        {
            InitializeComponent();

            //设置MessageBox所属窗口
            MessageBoxHelper.Owner = this;
        }

        private void StorageServiceEditWindow_Loaded(object sender, RoutedEventArgs e)
        {

            this.initData();
        }

        /// <summary>
        /// 初始数据
        /// </summary>
        private void initData()
        {
            //增加集合的第一行为空
            var roomTypeZero = new base_room_Info();
            // A blank entry with pk 0 is placed first, so SelectedIndex 0 on the room combo shows
            // an empty choice ahead of the real rooms.
            roomTypeZero.pk = 0;
            roomTypeZero.v_no = "0";
            roomTypeZero.v_name = "";
            RoomInfoList.Add(roomTypeZero);

            // If the fetched room list is null or empty, only the blank entry remains and no
            // selection is set here.
            var newguestPositionList = RoomInfoManager.Instance.GetRoomInfoModelList();
            if (newguestPositionList != null && newguestPositionList.Count > 0)
            {
                RoomInfoList.AddRange(newguestPositionList);
                cmbGuestPosition.SelectedIndex = 0;
            }

            // Types and locations get no blank entry, so index 0 selects the first real record. If
            // the fetch returns null or empty, nothing is added and no selection is made.
            var newGoodsTypeList = StorageServiceManager.Instance.getItemsTypeList();
            if (newGoodsTypeList != null && newGoodsTypeList.Count > 0)
            {
                ItemsTypeList.AddRange(newGoodsTypeList);
                comboBoxExGoodsType.SelectedIndex = 0;
            }

            var newitemsLocationList = StorageServiceManager.Instance.getItemsLocationList();
            if (newitemsLocationList != null && newitemsLocationList.Count > 0)
            {
                ItemsLocationList.AddRange(newitemsLocationList);
                comboBoxExLocation.SelectedIndex = 0;
            }


            // Edit mode returns early so the add-mode defaults below cannot overwrite the values
            // loaded from m_StorageModel.
            if (isAddOrUpdate)
            {
                //当页面是修改时执行的初始数据
                this.initData_Update();
                return;
            }

            this.Title = "新增仓储物品";

            // 放入各种初始数据
            textBoxClientName.Text = "";                         //贵宾人称呼
            textBoxXPhone.Text = "";                             //联系电话
            textBoxXGoodsName.Text = "";                         //物品名称
            // The code comes from the manager and is read-only in both modes, so the user never
            // types it.
            textBoxXCode.Text = StorageServiceManager.Instance.getAutogenerationCode(this.code);           //物品编码
            textBoxXCode.IsReadOnly = true;
            comboBoxExGoodsType.SelectedIndex = 0;               //物品类型
            textBoxAmount.Text = "1";                            //数量
            textBoxXColor.Text = "";                             //物品颜色
            textBoxXSpecification.Text = "";                     //物品说明
            tzxDecimalTxtEstimatePrice.Text = "0.00";            //估价
            textBoxXRemark.Text = "";                            //备注
            // The start is fixed to the moment the window loaded and cannot be changed, so the
            // saved start is load time, not save time.
            dateTimeInputStart.SelectedDateTime = DateTime.Now;
            dateTimeInputStart.IsEnabled = false;
            // Formatting to yyyy-MM-dd and parsing back drops the time of day: at 14:30 the end
            // becomes 00:00 of the same day. That is earlier than the start set just above, so the
            // save check rejects it until a later end is picked.
            dateTimeInputEnd.SelectedDateTime =
                DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd"));
            textBoxXOperator.Text = PublicVariables.CurrentUser.v_name;
            textBoxXOperator.IsReadOnly = true;
            comboBoxExLocation.SelectedIndex = 0;                 //物品位置
        }

        /// <summary>
        /// 修改仓储物品时，初始化数据
        /// </summary>
        private void initData_Update()
        {
            this.Title = "编辑仓储物品";

            // This requires m_StorageModel to be non-null and f_money, t_start_time and t_end_time
            // to hold values, because .Value and the casts below throw otherwise.
            textBoxClientName.Text = m_StorageModel.v_kh_name;
            textBoxXPhone.Text = m_StorageModel.v_phone;
            // The room is matched by its displayed text, while type and location are matched by
            // stored pk through SelectedValue.
            cmbGuestPosition.Text = m_StorageModel.v_czzl_name;
            textBoxXGoodsName.Text = m_StorageModel.v_wp_name;
            textBoxXCode.Text = m_StorageModel.v_wp_no;  // 物品编码
            comboBoxExGoodsType.SelectedValue = m_StorageModel.i_wp_lx_pk;
            textBoxAmount.Text = m_StorageModel.f_amount.ToString();
            textBoxXColor.Text = m_StorageModel.v_wp_color;
            textBoxXCode.IsReadOnly = true;   // 设置物品编码不能修改

            textBoxXSpecification.Text = m_StorageModel.v_wp_specs;
            // Shown with two decimals, for example 12.5 becomes "12.50".
            tzxDecimalTxtEstimatePrice.Text = m_StorageModel.f_money.Value.ToString("0.00");
            textBoxXRemark.Text = m_StorageModel.v_wp_mark;
            dateTimeInputStart.SelectedDateTime = (DateTime)m_StorageModel.t_start_time;
            dateTimeInputStart.IsEnabled = false;
            dateTimeInputEnd.SelectedDateTime = (DateTime)m_StorageModel.t_end_time;  

            // The current user is shown, not the stored operator, and getNewStorageItems also
            // writes the current user into the operator fields on save.
            textBoxXOperator.Text = PublicVariables.CurrentUser.v_name;
            textBoxXOperator.IsReadOnly = true;
            comboBoxExLocation.SelectedValue = m_StorageModel.i_wp_wz_pk;

        }



        /// <summary>
        /// 保存时重新建立新的物品
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private storage_items getNewStorageItems(storage_items e)
        {
            // Fills the given object in place and returns the same reference. Fields not assigned
            // here keep their prior values, which in edit mode include whatever identifies the
            // stored record.
            e.v_kh_name = textBoxClientName.Text.Trim();
            e.v_phone = textBoxXPhone.Text.Trim();
            // Each combo value is turned into an int via ToString and int.Parse, so a selection
            // must exist and its value must be numeric.
            e.i_czzl_pk = int.Parse(cmbGuestPosition.SelectedValue.ToString());
            e.v_czzl_name = cmbGuestPosition.Text;
            e.v_wp_name = textBoxXGoodsName.Text.Trim();
            e.v_wp_no = textBoxXCode.Text.Trim();
            e.i_wp_lx_pk = int.Parse(comboBoxExGoodsType.SelectedValue.ToString());
            e.v_wp_lx_name = comboBoxExGoodsType.Text.Trim();
            // Amount and estimate come from the custom controls' InputValue rather than their
            // text.
            e.f_amount = textBoxAmount.InputValue;
            e.v_wp_color = textBoxXColor.Text.Trim();
            e.v_wp_specs = textBoxXSpecification.Text.Trim();
            e.f_money = tzxDecimalTxtEstimatePrice.InputValue;
            e.v_wp_mark = textBoxXRemark.Text.Trim();
            e.t_start_time = dateTimeInputStart.SelectedDateTime;

            e.t_end_time = dateTimeInputEnd.SelectedDateTime;

            e.i_operator_pk = PublicVariables.CurrentUser.pk;
            e.v_operator_name = PublicVariables.CurrentUser.v_name;
            e.i_wp_wz_pk = int.Parse(comboBoxExLocation.SelectedValue.ToString());
            e.v_wp_wz_name = comboBoxExLocation.Text.Trim();
            return e;
        }

        /// <summary>
        /// 新增房间物品时保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //保存前做一些检查
            if (textBoxClientName.Text.Trim() == "")
            {
                // Blank checks trim first, so input made only of spaces counts as empty.
                MessageBoxHelper.Show("请输入客人称呼", "提示");
                return;
            }
            if (this.textBoxXGoodsName.Text.Trim() == "")
            {
                MessageBoxHelper.Show("请输入物品名称", "提示");
                return;
            }
            // Equal start and end times pass; only a start later than the end is rejected.
            if (this.dateTimeInputStart.SelectedDateTime > this.dateTimeInputEnd.SelectedDateTime)
            {
                MessageBoxHelper.Show("结束时间不能小于开始时间", "提示");
                return;
            }

            //保存
            m_IsRefresh = true;
            // m_IsRefresh was already set to true above, whether or not the save then succeeds, so
            // the caller reloads in either case.
            if (isAddOrUpdate)
            {
                //修改
                m_StorageModel = getNewStorageItems(m_StorageModel);
                // The edit path hands the mutated m_StorageModel to the manager. On false, no
                // message is shown and the window still closes.
                bool state = StorageServiceManager.Instance.UpdateStorageItems(m_StorageModel);
                if (state)
                {
                    //日志
                    var Logstr = string.Format("{0}于{1}编辑了客人为{2}的{3}物品{4}件，时间起止时间：{5} 至 {6 }", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                          this.textBoxClientName.Text, this.textBoxXCode.Text, this.textBoxXGoodsName.Text, this.textBoxAmount.Text, this.dateTimeInputStart.SelectedDateTime, this.dateTimeInputEnd.SelectedDateTime);
                    // The log entry goes under the front-desk category and is written only after a
                    // successful update.
                    SystemLogger.InsertLoggerToSystem(Constants.FrontDesk, Logstr, 0);

                    MessageBoxHelper.Show("修改成功", "成功");

                }

            }
            else
            {
                //新增
                storage_items model = new storage_items();
                // A fresh instance is filled here, so nothing from m_StorageModel carries into a
                // new record.
                model = getNewStorageItems(model);
                bool state = StorageServiceManager.Instance.AddStorageItems(model);
                if (state)
                {
                    //日志
                    var Logstr = string.Format("{0}于{1}新增了客人为{2}的{3}物品{4}件，时间起止时间：{5} 至 {6 }", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                          this.textBoxClientName.Text, this.textBoxXCode.Text, this.textBoxXGoodsName.Text, this.textBoxAmount.Text, this.dateTimeInputStart.SelectedDateTime, this.dateTimeInputEnd.SelectedDateTime);
                    SystemLogger.InsertLoggerToSystem(Constants.FrontDesk, Logstr, 0);

                    MessageBoxHelper.Show("新增成功", "成功");

                }
            }
            // Reached on every path that passed validation, including a failed add or update.
            this.Close();

        }
    }
}

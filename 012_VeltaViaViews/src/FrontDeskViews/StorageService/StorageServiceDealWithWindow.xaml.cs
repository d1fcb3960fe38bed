/*
 * Lets a front-desk operator process an item held in storage. The caller assigns m_StorageModel
 * before the window loads. Start then fills the room, item-type and location lists behind the
 * combo boxes, and update copies the record into locked fields. Saving marks the record as
 * handled, stamps the handling time, retention time and current user, and writes it back through
 * StorageServiceManager. After the window closes, m_IsRefresh tells the caller whether the update
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using System.Windows.Media.Effects;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.StorageServiceManagement;
using FenteTia.Controls;

namespace VeltaVia.Views.FrontDeskViews.StorageService
{
    /// <summary>
    /// StorageServiceDealWithWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StorageServiceDealWithWindow : WindowBase
    {
        /// <summary>
        /// Backing fields for the three lists shown in the combo boxes. The setters raise
        /// OnPropertyChanged only when a whole list is replaced; items added later with Add or
        /// AddRange raise no notification through these setters.
        /// </summary>
        private List<base_room_Info> _RoomInfoList;
        private List<storage_items_type> _ItemsTypeList;
        private List<storage_items_location> _ItemsLocationList;

       public List<base_room_Info> RoomInfoList
        {
            get {
                return _RoomInfoList;
            }
            set
            {
                _RoomInfoList = value;
                OnPropertyChanged("RoomInfoList");
            }
        }
        public List<storage_items_type> ItemsTypeList
        {
            get
            {
                return _ItemsTypeList;
            }
            set
            {
                _ItemsTypeList = value;
                OnPropertyChanged("ItemsTypeList");
            }
        }
        public List<storage_items_location> ItemsLocationList
        {
            get
            {
                return _ItemsLocationList;
            }
            set
            {
                _ItemsLocationList = value;
                OnPropertyChanged("ItemsLocationList");
            }
        }
        /// <summary>
        /// Starts with empty lists and no record. m_StorageModel must be set after construction and
        /// before the Loaded event, because Start reads it only then.
        /// </summary>
        public StorageServiceDealWithWindow()
        {
            InitializeComponent();
            RoomInfoList = new List<base_room_Info>();
            ItemsTypeList = new List<storage_items_type>();
            ItemsLocationList = new List<storage_items_location>();
            m_StorageModel = null;
            m_IsRefresh = false;
        }
        /// <summary>
        /// Record being processed. update reads it for display, and btnSave_Click changes and saves
        /// this same object, so a caller holding the reference sees the new status and times.
        /// </summary>
        public storage_items m_StorageModel;
        //是否需要刷新界面
        public bool m_IsRefresh;

        private void winStorageServiceDealWith_Loaded(object sender, RoutedEventArgs e)
        {
            Start();
        }

        /// <summary>
        /// Runs on Loaded. update runs last so that its SelectedValue assignments find entries in
        /// lists that are already filled.
        /// </summary>
        private void Start()
        {
            // Placeholder room with pk 0 goes first, so index 0 exists even when no rooms come
            // back; a record whose i_czzl_pk is 0 selects this entry.
            base_room_Info rinfo = new base_room_Info();
            rinfo.pk = 0;
            rinfo.v_no = "0";
            rinfo.v_name = "";
            RoomInfoList.Add(rinfo);
            // Can be set before the rooms are appended because the placeholder already sits at
            // index 0.
            cmbGuestPosition.SelectedIndex = 0;
            List<base_room_Info> roomInfoList = RoomInfoManager.Instance.GetRoomInfoModelList();
            if (roomInfoList != null && roomInfoList.Count > 0)
            {
                RoomInfoList.AddRange(roomInfoList);
            }

            List<storage_items_type> itemsTypeList = StorageServiceManager.Instance.getItemsTypeList();
            if (itemsTypeList != null && itemsTypeList.Count > 0)
            {
                ItemsTypeList.AddRange(itemsTypeList);
                // A type or location is preselected only when the manager returned data; with null
                // or an empty list that combo box stays unselected.
                comboBoxExGoodsType.SelectedIndex = 0;
            }

            List<storage_items_location> itemsLocationList = StorageServiceManager.Instance.getItemsLocationList();
            if (itemsLocationList != null && itemsLocationList.Count > 0)
            {
                ItemsLocationList.AddRange(itemsLocationList);
                comboBoxExLocation.SelectedIndex = 0;
            }
            if (m_StorageModel != null)
            {
                update();
            }
        }
        /// <summary>
        /// Edit mode copies the record and locks each copied field, leaving only the handling
        /// explanation and the retention date dateTimeInputLater editable.
        /// </summary>
        private void update()
        {
            this.Title = "RvrFPEc4gh9VnPlXeu1xTDH87zCHN/4YqItND5fvnlTD3RjXv9648DB5FAFzd8jI";
            textBoxClientName.Text = m_StorageModel.v_kh_name;
            textBoxClientName.IsReadOnly = true;
            textBoxXPhone.Text = m_StorageModel.v_phone;
            textBoxXPhone.IsReadOnly = true;

            cmbGuestPosition.SelectedValue = m_StorageModel.i_czzl_pk;
            cmbGuestPosition.IsReadOnly = true;
            textBoxXGoodsName.Text = m_StorageModel.v_wp_name;
            textBoxXGoodsName.IsReadOnly = true;
            textBoxXCode.Text = m_StorageModel.v_wp_no;
            textBoxXCode.IsReadOnly = true;

            comboBoxExGoodsType.SelectedValue = m_StorageModel.i_wp_lx_pk;
            comboBoxExGoodsType.IsReadOnly = true;
            textBoxAmount.Text = m_StorageModel.f_amount.ToString();
            textBoxAmount.IsReadOnly = true;
            textBoxXColor.Text = m_StorageModel.v_wp_color;
            textBoxXColor.IsReadOnly = true;

            textBoxXSpecification.Text = m_StorageModel.v_wp_specs;
            textBoxXSpecification.IsReadOnly = true;
            // The "F" format gives two decimals under the current culture, so 12.5 shows as 12.50.
            tzxDecimalTxtEstimatePrice.Text = m_StorageModel.f_money.Value.ToString("F");
            tzxDecimalTxtEstimatePrice.IsReadOnly = true;
            textBoxXRemark.Text = m_StorageModel.v_wp_mark;
            textBoxXRemark.IsReadOnly = true;

            dateTimeInputStart.SelectedDateTime = m_StorageModel.t_start_time.Value;
            dateTimeInputStart.IsEnabled = false;
            dateTimeInputEnd.SelectedDateTime = m_StorageModel.t_end_time.Value;
            dateTimeInputEnd.IsEnabled = false;
            // Shows the signed-in user, not an operator stored on the record.
            textBoxXOperator.Text = PublicVariables.CurrentUser.v_name;
            textBoxXOperator.IsReadOnly = true;

            comboBoxExLocation.SelectedValue = m_StorageModel.i_wp_wz_pk;
            comboBoxExLocation.IsReadOnly = true;
            // Handling time is fixed at the moment the window opens, and btnSave_Click saves this
            // value as t_chuli_time.
            dateTimeInputDealWith.SelectedDateTime = DateTime.Now;
            dateTimeInputDealWith.IsEnabled = false;
            // Retention date defaults to today at midnight: formatting as yyyy-MM-dd and parsing
            // back drops the time, so 14:35 becomes 00:00 of the same day.
            dateTimeInputLater.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
            textBoxDealWithOperator.Text = PublicVariables.CurrentUser.v_name;
            textBoxDealWithOperator.IsReadOnly = true;
        }
        /// <summary>
        /// Writes the handling details onto m_StorageModel and saves it. The window closes whether
        /// or not the update succeeds, and only success sets m_IsRefresh.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Status 2 is the value this window assigns to a processed item.
            m_StorageModel.i_status = 2;
            m_StorageModel.t_chuli_time = dateTimeInputDealWith.SelectedDateTime;
            m_StorageModel.t_baocun_time = dateTimeInputLater.SelectedDateTime;

            m_StorageModel.i_cl_operator_pk = PublicVariables.CurrentUser.pk;
            m_StorageModel.v_cl_operator_name = PublicVariables.CurrentUser.v_name;
            m_StorageModel.v_chuli_reason = textBoxXDealWithExplain.Text;

            // The model is changed before this call, so on failure it still holds the new values
            // in memory even though the store was not updated.
            bool isSucces = StorageServiceManager.Instance.UpdateStorageItems(m_StorageModel);
            if (isSucces)
            {
                // The log text takes seven arguments: operator name and number, client, item code,
                // item name, handling time and retention time, read from the form controls rather
                // than the model.
                string strLog = string.Format("LkKEAd0xM/rgrn18PBT90NIQsgMKHXxtEfobn+kGGjSzbcXd5A7/FejOdHjTpWvDRiIHt4aQT7P7daIO7ScTRD1YSspgyvEKu6GfyvWEYXQcfluWVxyFuxPgBWJHV8J1XnbBs2VXGQ2l4O9Z2JM102OeoqkacVWUla11819Efzs=", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, textBoxClientName.Text, textBoxXCode.Text, textBoxXGoodsName.Text, dateTimeInputDealWith.SelectedDateTime, dateTimeInputLater.SelectedDateTime);
                SystemLogger.InsertLoggerToSystem("QBdJFlLmbLitgL5MilvfJWipWa0i3r8VxYYVyEmOH56Soi+wmBJ5eFxJp0l3Y6ra", strLog, 0);  //添加日志信息
                MessageBoxHelper.ShowMessage("AHGBEOHOzAZ6MrvjJi8EjzwhGhtfeqzRUaRPUMphbHXXONncszT2Fw3vo8z4s8nJ/r8TxP6gq9iW7E9fDiz5qgLB5reCFuuZHGVndVNIo9k=", "oLyKoeuHcWw1kca/Lc9zjRxmFGGyci8aVEoXpqSsbCo=");
                m_IsRefresh = true;
            }
            this.Close();
        }
    }
}

/*
 * A window for replacing the service item on an existing prestore order line, with the staff, room
 * and hand shown for context. Window_Loaded resolves the prestore item, its staff and its order
 * from whichever of m_staffModel or m_prestoreItem the caller set, then fills the type combo box.
 * A type selection loads m_serverItemLists, and search and touch narrow that list down to one
 * SelectedItemsData. tzxButtonSave_Click reloads the prestore item and checks it before calling
 * ReplaceServer. Only after a successful replacement does it set flag and close the window.
 */
using System;

using System.Collections.Generic;

using System.Linq;



using System.Windows;

using System.Windows.Controls;


using System.Windows.Documents;

using System.Windows.Input;





using System.Windows.Threading;



using GarviTro;



using VeltaVia.Modules.StaticVariables;



namespace VeltaVia.Views.FrontDeskViews.HandOperation

{
    /// <summary>

    /// StaffSelectItemsWindow.xaml 的交互逻辑

    /// </summary>

    public partial class StaffSelectItemsWindow : FenteTia.Template.WindowBase

    {

        private GarviTro.base_server_item_info selectedItemsData;

        /// <summary>

        /// 选择的商品数据

        /// </summary>

        public GarviTro.base_server_item_info SelectedItemsData

        {

            get { return selectedItemsData; }

            set

            {

                selectedItemsData = value;

                // Raising the change notification lets bindings on the DataContext refresh; touch,
                // search auto-select and save all read or write selection through this property.
                OnPropertyChanged("SelectedItemsData");

            }

        }



        private GarviTro.base_goods_type selectedItemsTypeData;



        /// <summary>
        /// Read by TzxComboBoxItemsType_SelectionChanged to decide which item list to load; a type
        /// whose pk is 0 means all service items.
        /// </summary>
        public GarviTro.base_goods_type SelectedItemsTypeData

        {

            get { return selectedItemsTypeData; }

            set

            {

                selectedItemsTypeData = value;

                OnPropertyChanged("SelectedItemsTypeData");

            }

        }



        /// <summary>
        /// Displayed list, which may be a filtered subset of m_serverItemLists; assigning a new
        /// list raises a change notification so the view rebinds.
        /// </summary>
        private List<GarviTro.base_server_item_info> serverOtemDataLists = new List<base_server_item_info>();



        public List<GarviTro.base_server_item_info> ServerOtemDataLists

        {

            get { return serverOtemDataLists; }

            set

            {

                serverOtemDataLists = value;

                OnPropertyChanged("ServerOtemDataLists");

            }

        }



        /// <summary>

        /// 手牌信息

        /// </summary>

        public GarviTro.base_hand_info m_handModel = null;



        public GarviTro.emp_staff_info m_staffModel = null;

        public GarviTro.bill_order_data m_orderData = null;

        public GarviTro.bill_prestore_item m_prestoreItem = null;

        public GarviTro.base_room_Info m_RoonInfo = null;

        public GarviTro.mem_data m_CurrentMember = null;



        /// <summary>
        /// Unfiltered items of the current type; SearchData always filters from this list, so each
        /// search starts from the full type list rather than the previous result.
        /// </summary>
        public List<GarviTro.base_server_item_info> m_serverItemLists = new List<base_server_item_info>();



        /// <summary>
        /// Set to true only after a successful replacement, just before closing; it stays false if
        /// the window closes any other way.
        /// </summary>
        public bool flag;



        /// <summary>
        /// Holds the prestore item as resolved during loading; tzxButtonSave_Click reloads
        /// m_prestoreItem but leaves this reference as it was.
        /// </summary>
        public GarviTro.bill_prestore_item m_TqPrestoreItem = null;

        private string ItemNewName="";

        private string ItemOldNo = "";



        public StaffSelectItemsWindow()

        {

            InitializeComponent();

            // Binding to the window itself lets the XAML reach SelectedItemsData,
            // SelectedItemsTypeData and ServerOtemDataLists.
            this.DataContext = this;

        }



        //滚动支持函数

        public void UseTheScrollViewerScrolling(FrameworkElement fElement)

        {

            // Each preview wheel on the element is raised again as a MouseWheel event with the
            // same device, timestamp and delta and the sender as source; any exception while
            // raising is ignored.
            fElement.PreviewMouseWheel += (s, e) =>

            {

                try

                {

                    MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)

                    {

                        RoutedEvent = MouseWheelEvent,

                        Source = s

                    };

                    fElement.RaiseEvent(eventArg);

                }

                catch (Exception)

                {



                }

            };

        }



        private void Window_Loaded(object sender, RoutedEventArgs e)

        {



            // The caller must set a staff record or a prestore item before the window loads.
            if (m_staffModel == null&& m_prestoreItem==null)

            {

                this.Close();

            }

            if (m_staffModel != null)

            {

                // Given a staff, the prestore item is looked up from the staff's item key and
                // replaces any item passed in.
                m_prestoreItem = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(m_staffModel.v_prestore_item_key);

                labStaffNo.Content = m_staffModel.v_no;

            }

            m_TqPrestoreItem = m_prestoreItem;

            if (m_prestoreItem != null)

            {



                // The log entry records the operator and the bill number of the item being
                // changed.
                string dest = string.Format("操作员：{0}工号：{1} - 修改[{2}]的下单项目", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_prestoreItem.v_bills_no);

                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("X2", dest, 0);



                ItemNewName = m_prestoreItem.v_item_name;

                ItemOldNo = m_prestoreItem.v_item_no;
                // Resolves the staff from the item's dish key; when no staff matches, the label is
                // built from the role numbers on the item instead.
                m_staffModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelForItemGuid(m_prestoreItem.v_dishes_key);

                if (m_staffModel != null)

                {

                    labStaffNo.Content = m_staffModel.v_no;

                }

                else

                {

                    // Each role whose name and number are both set appends its number with no
                    // separator, in the order below; e.g. a specify number "12" and an overtime
                    // number "30" give "1230". With none set, the label keeps its earlier content.
                    string strStaffNo = "";

                    if (m_prestoreItem.v_no_specify_guest_name != null && m_prestoreItem.v_no_specify_guest_no != null)

                    {

                        strStaffNo += m_prestoreItem.v_no_specify_guest_no;

                    }

                    if (m_prestoreItem.v_specify_guest_name != null && m_prestoreItem.v_specify_guest_no != null)

                    {

                        strStaffNo += m_prestoreItem.v_specify_guest_no;

                    }

                    if (m_prestoreItem.v_overtime_name != null && m_prestoreItem.v_overtime_no != null)

                    {

                        strStaffNo += m_prestoreItem.v_overtime_no;

                    }

                    if (m_prestoreItem.v_call_clock_name != null && m_prestoreItem.v_call_clock_no != null)

                    {

                        strStaffNo += m_prestoreItem.v_call_clock_no;

                    }

                    if (m_prestoreItem.v_select_clock_name != null && m_prestoreItem.v_select_clock_no != null)

                    {

                        strStaffNo += m_prestoreItem.v_select_clock_no;

                    }

                    if (m_prestoreItem.v_addbell_clock_name != null && m_prestoreItem.v_addbell_clock_no != null)

                    {

                        strStaffNo += m_prestoreItem.v_addbell_clock_no;

                    }

                    if (!string.IsNullOrEmpty(strStaffNo))

                    {

                        labStaffNo.Content = strStaffNo;

                    }

                }



                TzxTextBoxExItem.Text = m_prestoreItem.v_item_name;



                //下单信息

                m_orderData = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(m_prestoreItem.v_bills_no);



                // The order supplies the member later passed to ReplaceServer and the hand or room
                // shown on the labels.
                if (m_orderData != null)

                {

                    // i_member_pk is optional; an order with no member leaves m_CurrentMember null.
                    m_CurrentMember = m_orderData.i_member_pk.HasValue ? GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel(m_orderData.i_member_pk.Value) : null;

                    // A positive hand pk shows the hand's room and hand number; otherwise only the
                    // room is shown, taken from i_room_pk, which is read with .Value.
                    if (m_orderData.i_hand_pk > 0)

                    {

                        m_handModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(m_orderData.i_hand_pk.Value);

                        if (m_handModel != null)

                        {

                            this.labRoomNo.Content = m_handModel.v_room_no;



                            this.labHandNo.Content = m_handModel.v_no;

                        }

                    }

                    else

                    {

                        m_RoonInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(m_orderData.i_room_pk.Value);

                            if (m_RoonInfo != null)

                            {

                                this.labRoomNo.Content = m_RoonInfo.v_no;

                   

                            }

                    }

                }





            }

            else

            {

                // Without a prestore item, only the operator is logged.
                string dest = string.Format("操作员：{0}工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);

                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("X2", dest, 0);

            }



            // Fills the type combo box; focus then goes to the search box with its text selected,
            // so typing replaces it.
            ItemsTypeInit();



            this.TzxTextBoxExSearch.SelectAll();
            this.TzxTextBoxExSearch.Focus();





        }



        /// <summary>

        /// 商品类型Items

        /// </summary>

        private void ItemsTypeInit()

        {





            // A made-up entry with pk 0 is placed first, and TzxComboBoxItemsType_SelectionChanged
            // treats pk 0 as all service items.
            List<GarviTro.base_goods_type> lists = new List<base_goods_type>();

            GarviTro.base_goods_type baseGoods = new base_goods_type();

            baseGoods.pk = 0;

            baseGoods.v_name = "全部项目";

            lists.Add(baseGoods);



            // Types returned by GetTypeModelList(0) whose v_parent_no is "1" are left out.
            List<GarviTro.base_goods_type> lists1 = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(0).Where(e => e.v_parent_no != "1").ToList();



            lists.AddRange(lists1);



            this.TzxComboBoxItemsType.ItemsSource = lists;

            // Index 0 is the all-items entry, so it is the default selection.
            this.TzxComboBoxItemsType.SelectedIndex = 0;





        }



        /// <summary>

        /// 更换项目

        /// </summary>

        /// <param name="sender"></param>

        /// <param name="e"></param>

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)

        {
           
            // Checks run in order: a selected item, the item's consumption type, then (after
            // reloading) an existing order line and an empty trade number. The first check that
            // fails shows a prompt and returns.
            if (this.SelectedItemsData == null)

            {

                MessageBoxHelper.Show("请选择项目", "温馨提示");

                return;

            }

            else if (m_prestoreItem != null && m_prestoreItem.i_item_list_type == "5")

            {

                // Items whose i_item_list_type is "5" cannot be replaced; the prompt shows
                // Constants.ConsumeType5.
                MessageBoxHelper.Show("消费类型为：" + Constants.ConsumeType5, "温馨提示");

                return;

            }



            if (m_staffModel != null)

            {

                // Reloads the prestore item and staff, so the checks and the replacement use
                // current data rather than what was loaded when the window opened.
                m_prestoreItem = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(m_staffModel.v_prestore_item_key);

                m_staffModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(m_staffModel.pk);

            }



            if (this.m_prestoreItem == null)
            {
                MessageBoxHelper.Show("对不起，未下单不能更换", "温馨提示");

                return;
            }

          

            //已经传钟不让更换

            if (m_prestoreItem.v_trade_no != null && m_prestoreItem.v_trade_no != "")

            {

                MessageBoxHelper.Show("传钟后不能更换项目", "温馨提示");

                return;

            }

            bool result = false;
   
                // ReplaceServer receives the current item, the chosen service item, the order's
                // member (which may be null) and the staff. On false the window stays open and no
                // message is shown here.
                result = ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.ReplaceServer(m_prestoreItem, this.SelectedItemsData, m_CurrentMember, m_staffModel);


            if (result == true)

            {

                MessageBoxHelper.Show("替换成功", "温馨提示");

                // flag tells the caller the replacement went through.
                flag = true;

                //替换完成

                this.Close();

            }
        }

        /// <summary>
        /// 项目类型选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxComboBoxItemsType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Reads the bound SelectedItemsTypeData rather than the event args; null leaves both
            // lists unchanged.
            if (this.SelectedItemsTypeData == null)
            {
                return;
            }

            if (this.SelectedItemsTypeData.pk == 0)
            {
                m_serverItemLists = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
            }
            else
            {
                m_serverItemLists = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServerItemModelList(this.SelectedItemsTypeData.v_no);
            }

            // The cache and the displayed list now refer to the same list, and the search text is
            // cleared so the shown list matches the new type.
            this.ServerOtemDataLists = m_serverItemLists;

            this.TzxTextBoxExSearch.Text = "";

        }



        /// <summary>

        /// 搜索

        /// </summary>

        /// <param name="sender"></param>

        /// <param name="e"></param>

        private void TzxButtonExSearch_Click(object sender, RoutedEventArgs e)

        {

            SearchData();

        }
        /// <summary>
        /// 查询商品
        /// </summary>
        private void SearchData()

        {



            string searchContent = this.TzxTextBoxExSearch.Text;



            // An empty search restores the full list of the current type.
            if (string.IsNullOrEmpty(searchContent))

            {

                //清空查询数据

                this.ServerOtemDataLists = m_serverItemLists;

            }

            else

            {





                // Matches when v_no or v_name contains the text as typed, or when v_barcode
                // contains the upper-cased text; null fields never match. E.g. "ab" matches
                // barcode "XAB1", while name and number matching stay case-sensitive.
                ServerOtemDataLists = m_serverItemLists.Where(e => (e.v_no != null && e.v_no.Contains(searchContent)) || (e.v_name != null && e.v_name.Contains(searchContent)) || (e.v_barcode != null && e.v_barcode.Contains(searchContent.ToUpper()))).ToList();

            }

            //搜索框获取光标

            this.TzxTextBoxExSearch.Focus();

            // A single match is selected automatically and focus moves to the save button, so the
            // operator can confirm without touching the list. Zero or several matches leave the
            // selection unchanged.
            if (ServerOtemDataLists != null && ServerOtemDataLists.Count == 1)

            {

                SelectedItemsData = ServerOtemDataLists.FirstOrDefault();

                //保存按钮获取光标

                this.tzxButtonSave.Focus();



              

            }





        }
        /// <summary>
        /// 搜索框按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {

            // Return runs the same search as the search button.
            if (Key.Return == e.Key)

            {

                SearchData();

            }
        }


        private void listBoxsGoods_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)

        {

            // A double or later click that carries a stylus device (pen or touch) is marked
            // handled so it goes no further, while plain mouse double clicks pass through.
            if (e.LeftButton == MouseButtonState.Pressed&&e.ClickCount>=2)

            {
                if (e.StylusDevice != null)

                {
                    e.Handled = true;

                }

            }

        }
        /// <summary>
        /// 选择项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panelItems_TouchDown(object sender, TouchEventArgs e)

        {

            // For touch selection, the tapped WrapPanel's DataContext is the item bound to that
            // tile; anything that is not a base_server_item_info is ignored.
            WrapPanel grid = sender as WrapPanel;

            if (grid != null)

            {

                if(grid != null && grid.DataContext != null)

                {



                    var items = grid.DataContext as GarviTro.base_server_item_info;

                    if(items != null)

                    {

                        SelectedItemsData = items;



                    }

                 

                }

                

            }





        }
    }

}

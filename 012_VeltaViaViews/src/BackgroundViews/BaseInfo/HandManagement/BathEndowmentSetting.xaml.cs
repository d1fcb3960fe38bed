/*
 * Edits and stores a group of front-desk device settings: automatic reduction when a table opens,
 * reduction records per hand type, a deposit threshold, reduction on automatic room extension,
 * room-charge reduction and a derate-service flag. On load, four Init methods fill the combo boxes
 * and read each key through FrontOfficeParameterSetting.GetDeviceSettingForKey. When a key exists,
 * its value goes into a matching m_ field and is shown in a control. Those fields hold the last
 * loaded or saved values. On save, each of the four Save methods compares the controls with its
 * fields, writes only the keys that differ, updates the fields, and adds one system log entry if
 * anything was written; the derate flag is saved the same way in BtnSave_Click, without a log
 * entry. Selection-changed handlers show or hide panels for the chosen mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    /// <summary>
    /// BathEndowmentSetting.xaml 的交互逻辑
    /// </summary>
    public partial class BathEndowmentSetting : WindowBase
    {

        //是否启用自动减免  10.1新增
        int m_startReducedTicketsItem = 0;

        //免入场费折扣或固定金额   10.1新增
        int m_nFullReductionMoney = 0;

        //免消费金额
        decimal m_nFreeEntryConsumption = 500;

        //是否免入场
        int m_nFreeEntryway = 0;

        //免入场场景设置 ---开台--免入场_1校牌开台 2收台自动结算 3.收台自动结算+打印 
        int m_nFreeEntrywayType = 0;

        //开启押金功能
        int m_nStartCashPledge = 0;

        //押金不足允许消费
        decimal m_nCashPledgeMoney = 50;


        //续房启用自动减免   10.1新增
        int m_startReducedTicketsOverTimeItem = 0;

        //免入场费折扣或固定金额 自动续房   10.1新增
        int m_nFreeEntryOverTimeway = 0;

        //免消费金额 自动续房   10.1新增
        decimal m_nFreeEntryOverTimeConsumption = 500;

        //免入场场景设置 ---开台--免入场_1校牌开台 2收台自动结算 3.收台自动结算+打印  自动续房   10.1新增
        int m_nOverTimeFreeEntrywayType = 0;

        //商品服务图片  自动续房   10.1新增
        int m_nOverTimeOpenBillItem = 0;
        /// <summary>
        /// Service item used for the extension reduction. InitOverTimeItem sets it from the stored
        /// pk, or the picker in TzxButtonExItem_Click sets it. BtnSave_Click refuses to save while
        /// it is null and the extension mode is index 1. SaveCurrentReducedOverTimeSetting takes
        /// the pk it stores from this field.
        /// </summary>
        base_server_item_info m_itemModel = null;



        //包房消费启用自动减免   11.10新增
        int m_startReducedRoomMoney = 0;

        //免入场费折扣或固定金额 自动续房   11.10新增
        int m_nRoomMoneyReductionType = 0;

        //房费传减消费金额    11.10新增
        decimal m_nReducedRoomMoney = 500;


        //是否减免服务项目 12.23新增
        int m_nDerateServer = -1;



        /// <summary>
        /// 项目分类设置集合
        /// </summary>
        public ObservableCollection<HandTypeJmClass> HandTypeJmList
        {
            get
            {
                return m_handTypeJmList;
            }
            set
            {
                // Raising the change notification lets bindings pick up a replaced collection.
                // InitData does not replace it; it clears and refills the existing instance, and
                // that instance raises its own collection notifications.
                m_handTypeJmList = value;
                OnPropertyChanged("HandTypeJmList");
            }
        }
        /// <summary>
        /// Created up front so the getter never returns null before InitData runs. InitData and
        /// SaveFreeTicketsSetting both work on this same instance.
        /// </summary>
        ObservableCollection<HandTypeJmClass> m_handTypeJmList = new ObservableCollection<HandTypeJmClass>();
        public BathEndowmentSetting()
        {
            InitializeComponent();
            // Binding the window to itself makes bindings such as HandTypeJmList resolve against
            // this class.
            this.DataContext = this;

            // The routed Click handler forwards to the bool overload, so the deposit amount row
            // follows the checkbox. InitcashPledgData calls the same overload once so the row
            // matches the stored state.
            TzxCheckBoxStartCashPledge.Click += TzxCheckBoxStartCashPledge_Click;
        }

        #region 界面事件

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="">send.</param>
        /// <param name="">e.</param>
        private void WindowBase_Loaded( object sender, RoutedEventArgs e )
        {

            // The four sections load in this order, each inside its own try block. An error in one
            // section is logged and the later sections still load.
            InitData();
            InitcashPledgData();
            InitOverTimeItem();
            InitRoomMoneyData();
            // When this key is missing, m_nDerateServer stays -1, which differs from both 0 and 1.
            // The first save therefore writes the key whichever way the checkbox is set.
            string textDerateServer = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_derate_server);

            if(textDerateServer != null)
            {
                m_nDerateServer = DataExtensions.ConvertStringToInt(textDerateServer);
                TzxCheckBoxDerateServer.IsChecked = (m_nDerateServer == 1);
            }
        }

        /// <summary>
        /// 初始包房消费设置
        /// </summary>
        private void InitRoomMoneyData()
        {
            try
            {

                // Item order defines the stored value, because SaveRoomMoneyItemSetting persists
                // SelectedIndex: 0 is the first text and 1 the second. Reordering these lines
                // changes the meaning of settings that are already saved.
                TzxComboBoxRoomMoney.Items.Add("传减消费");
                TzxComboBoxRoomMoney.Items.Add("只按比例");
                TzxComboBoxRoomMoney.SelectedIndex = 0;

                string startReducedRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_room_money);
                if(startReducedRoomMoney != null)
                {
                    // A stored 1 checks the box; any other number leaves it unchecked, and that
                    // number stays in the field as the baseline for the next save.
                    m_startReducedRoomMoney = DataExtensions.ConvertStringToInt(startReducedRoomMoney);
                    TzxCheckBoxStartReducedRoomMoney.IsChecked = (m_startReducedRoomMoney == 1);
                }

                string RoomMoneyReductionType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_reduced_type);
                if(RoomMoneyReductionType != null)
                {
                    m_nRoomMoneyReductionType = DataExtensions.ConvertStringToInt(RoomMoneyReductionType);
                    // The stored number is used directly as an index into the two items added
                    // above.
                    TzxComboBoxRoomMoney.SelectedIndex = m_nRoomMoneyReductionType;
                }

                string reducedRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_consumption_money);
                if(reducedRoomMoney != null)
                {
                    // decimal.Parse throws on text that isn't a decimal. The catch below logs the
                    // error; this is the last step of the method, so nothing else is skipped.
                    m_nReducedRoomMoney = decimal.Parse(reducedRoomMoney);
                    TzxDecmalTextBoxExMjXFMoney.Text = m_nReducedRoomMoney.ToString();
                }

            }
            catch ( Exception er )
            {
                // Uses the inner exception's message when there is one, so the log shows the
                // underlying cause. The same pattern appears in each of the four Init methods.
                string message = er.InnerException == null ? er.Message : er.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "初始化包房消费设置出错，" + message, er);
            }
        }

        /// <summary>
        /// 初始化自动减免设置界面
        /// </summary>
        private void InitData()
        {
            try
            {
                // This three-item list is used for every reduction type except 4. Type 4 gets a
                // two-item list, both below and in TzxComboBoxReducedTicketsType_SelectionChanged.
                TzxComboBoxJm.Items.Add("单项目");
                TzxComboBoxJm.Items.Add("项目分类");
                TzxComboBoxJm.Items.Add("总消费");
                TzxComboBoxJm.SelectedIndex = 0;
                // The index of these five texts is the stored free-entry type. Index 0 shows the
                // amount panel, 3 shows spDataGrid, and 4 switches TzxComboBoxJm to allocation
                // choices.
                TzxComboBoxReducedTicketsType.Items.Add("传减消费");
                TzxComboBoxReducedTicketsType.Items.Add("传减工时");
                TzxComboBoxReducedTicketsType.Items.Add("只按比例");
                TzxComboBoxReducedTicketsType.Items.Add("传减商品数量");
                TzxComboBoxReducedTicketsType.Items.Add("项目计数");
                TzxComboBoxReducedTicketsType.SelectedIndex = 0;

                // Cleared so the merge below starts from an empty list.
                HandTypeJmList.Clear();

                #region 是否启用自动减免
                string startReducedTicketsItem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Tickets_item);
                if(startReducedTicketsItem != null)
                {
                    m_startReducedTicketsItem = DataExtensions.ConvertStringToInt(startReducedTicketsItem);
                    // The reduction flag is kept as 0/1 in the field. SaveFreeTicketsSetting
                    // compares against it and also uses it to pick the enable or disable text for
                    // the log.
                    TzxCheckBoxStartReducedTicketsItem.IsChecked = (m_startReducedTicketsItem == 1);
                }
                #endregion

                #region 判断自动减免类型
                string tcketsType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way_type);
                if(tcketsType != null)
                {
                    m_nFreeEntrywayType = DataExtensions.ConvertStringToInt(tcketsType);
                    // If TzxComboBoxReducedTicketsType_SelectionChanged is attached to this combo
                    // box, this assignment runs it. The handler rebuilds TzxComboBoxJm and resets
                    // its selection to 0, so the stored free-entry way must be applied after this
                    // step, as it is further down.
                    TzxComboBoxReducedTicketsType.SelectedIndex = m_nFreeEntrywayType;
                }
                #endregion

                #region 免入场费 是否启用打折或固定金额
                string fullReductionMoeny = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_FullReductionMoney);
                if(null != fullReductionMoeny)
                {
                    m_nFullReductionMoney = DataExtensions.ConvertStringToInt(fullReductionMoeny);
                    // Same 0/1 convention as the other flags: only a stored 1 checks the box.
                    TzxCheckBoxFullReductionMoney.IsChecked = (m_nFullReductionMoney == 1);
                }

                #endregion

                #region 免消费金额
                string tickets = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_money);
                if(tickets != null)
                {
                    // A value that isn't a decimal throws here. The catch then skips the entry way
                    // and the whole category merge below.
                    m_nFreeEntryConsumption = decimal.Parse(tickets);
                    TzxDecmalTextBoxExXFMoney.Text = m_nFreeEntryConsumption.ToString();
                }
                #endregion
                #region 免入场方式
                string entryWay = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way);

                if(entryWay != null)
                {
                    // For type 4, the list must hold the two allocation choices before the stored
                    // index is applied; otherwise index 1 would point at the second text of the
                    // three-item list. This rebuild runs only when the entry-way key exists.
                    if(m_nFreeEntrywayType == 4) //项目计数设置 ,项目按钮为总消费，折扣固定金额为固定分配
                    {
                        TzxComboBoxJm.Items.Clear();
                        TzxComboBoxJm.Items.Add("固定分配");
                        TzxComboBoxJm.Items.Add("按比例分配");
                        TzxComboBoxJm.SelectedIndex = 0;
                    }
                    m_nFreeEntryway = DataExtensions.ConvertStringToInt(entryWay);
                    // Example: with type 4 and a stored way of 1, the second allocation choice is
                    // selected. With type 0, the same 1 selects the second of the three texts.
                    TzxComboBoxJm.SelectedIndex = m_nFreeEntryway;
                }
                #endregion

                // Merges every hand type with its reduction record by matching i_hand_type_pk to
                // the type's pk. A type without a record gets a new one, stored at once through
                // AddHandTypeJM. After this loop, each listed type has a record that
                // SaveFreeTicketsSetting can update.
                List<base_hand_type_jm> handTypeJmList = HandManager.Instance.GetHandTypeJMmodelList();

                List<base_hand_type> handTypeTeoms = HandManager.Instance.GetHandTypeModelList();
                if(handTypeTeoms != null && handTypeTeoms.Count > 0)
                {
                    HandTypeJmClass vipCardTitemSetting = null;
                    foreach(base_hand_type hand in handTypeTeoms)
                    {
                        vipCardTitemSetting = new HandTypeJmClass();
                        vipCardTitemSetting.HandTypeModel = hand;
                        if(handTypeJmList != null && handTypeJmList.Count > 0)
                        {
                            // FirstOrDefault takes the first match. If two records share a type
                            // pk, only the first is shown and later updated.
                            base_hand_type_jm vipCardTypeSeting = handTypeJmList.FirstOrDefault(e => e.i_hand_type_pk == hand.pk);

                            if(vipCardTypeSeting != null)
                            {
                                vipCardTitemSetting.HandTypeJmModel = vipCardTypeSeting;
                            }
                            else
                            {
                                // The new record is stamped with the current operator and time. It
                                // is also added to handTypeJmList, so a later hand type with the
                                // same pk finds it instead of creating another.
                                vipCardTypeSeting = new base_hand_type_jm();
                                vipCardTypeSeting.i_hand_type_pk = hand.pk;
                                vipCardTypeSeting.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                                vipCardTypeSeting.v_operator_name = PublicVariables.CurrentUser.v_name;
                                vipCardTypeSeting.t_create_time = DateTime.Now;
                                HandManager.Instance.AddHandTypeJM(vipCardTypeSeting);
                                if(handTypeJmList == null)
                                {
                                    handTypeJmList = new List<base_hand_type_jm>();
                                }
                                handTypeJmList.Add(vipCardTypeSeting);
                                vipCardTitemSetting.HandTypeJmModel = vipCardTypeSeting;
                            }
                        }
                        else
                        {
                            // With no existing records at all, the first type gets a fresh record
                            // as in the branch above. After that, handTypeJmList is non-null and
                            // non-empty, so later types go through the lookup branch.
                            base_hand_type_jm vipCardTypeSeting = new base_hand_type_jm();
                            vipCardTypeSeting.i_hand_type_pk = hand.pk;
                            vipCardTypeSeting.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                            vipCardTypeSeting.v_operator_name = PublicVariables.CurrentUser.v_name;
                            vipCardTypeSeting.t_create_time = DateTime.Now;
                            HandManager.Instance.AddHandTypeJM(vipCardTypeSeting);
                            if(handTypeJmList == null)
                            {
                                handTypeJmList = new List<base_hand_type_jm>();
                            }
                            handTypeJmList.Add(vipCardTypeSeting);
                            vipCardTitemSetting.HandTypeJmModel = vipCardTypeSeting;

                        }

                        // Each hand type yields exactly one row, whether its record was found or
                        // just created.
                        HandTypeJmList.Add(vipCardTitemSetting);
                    }
                }
            }
            catch ( Exception er )
            {
                // Errors here are only logged; rows added to HandTypeJmList before the failure
                // stay in the list.
                string message = er.InnerException == null ? er.Message : er.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "初始化开台手牌设置界面报错，" + message, er);
            }
        }
        #endregion


        #region 押金设置

        /// <summary>
        /// 初始化押金设置
        /// </summary>
        private void InitcashPledgData()
        {
            try
            {
                // The stored flag drives both the checkbox and the visibility of the amount row.
                // When the key is missing, the row keeps whatever visibility it already had.
                string startCashPledgeInsufficient = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_cash_pledge_insufficient_no_consumption);
                if(startCashPledgeInsufficient != null)
                {
                    m_nStartCashPledge = DataExtensions.ConvertStringToInt(startCashPledgeInsufficient);
                    TzxCheckBoxStartCashPledge.IsChecked = (m_nStartCashPledge == 1);
                    // .Value is read directly; the line above has just set IsChecked to true or
                    // false from the stored flag.
                    TzxCheckBoxStartCashPledge_Click(TzxCheckBoxStartCashPledge.IsChecked.Value);

                }

                string cashPledge = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_cash_pledge_insufficient_money_no_consumption);
                if(cashPledge != null)
                {
                    // Parse failure is caught below and logged; the amount box then keeps its
                    // previous text and the field keeps its default of 50.
                    m_nCashPledgeMoney = decimal.Parse(cashPledge);
                    TzxDecmalTextBoxExCashPledgeRemainMoney.Text = m_nCashPledgeMoney.ToString();
                }
            }
            catch ( Exception er )
            {
                string message = er.InnerException == null ? er.Message : er.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "初始化押金设置报错，" + message, er);
            }
        }


        /// <summary>
        /// 开启押余金设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TzxCheckBoxStartCashPledge_Click( object sender, RoutedEventArgs e )
        {
            // Delegates to the bool overload, so clicks and initial loading share one visibility
            // rule.
            TzxCheckBoxStartCashPledge_Click(TzxCheckBoxStartCashPledge.IsChecked.Value);
        }

        /// <summary>
        /// 开启押余金设置
        /// </summary>
        /// <param name="isStart"></param>
        private void TzxCheckBoxStartCashPledge_Click( bool isStart )
        {
            // Hidden, rather than Collapsed, keeps the labels and the box in the layout, so the
            // surrounding rows don't move when the checkbox toggles.
            if(isStart)
            {
                lblDeposit.Visibility = System.Windows.Visibility.Visible;
                TzxDecmalTextBoxExCashPledgeRemainMoney.Visibility = System.Windows.Visibility.Visible;
                lbldeposit.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                lblDeposit.Visibility = System.Windows.Visibility.Hidden;
                TzxDecmalTextBoxExCashPledgeRemainMoney.Visibility = System.Windows.Visibility.Hidden;
                lbldeposit.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        #endregion


        #region 续房界面
        /// <summary>
        /// 初始化自动续房设置界面
        /// </summary>
        private void InitOverTimeItem()
        {
            try
            {
                // The index of these two texts is the stored extension way
                // (i_free_entry_Over_Time_way). Unlike TzxComboBoxJm, this list is never rebuilt.
                TzxComboBoxJmOverTime.Items.Add("单项目");
                TzxComboBoxJmOverTime.Items.Add("项目分类");
                TzxComboBoxJmOverTime.SelectedIndex = 0;
                // Index 0 passes down consumption, 1 uses a chosen service item, and 2 turns
                // extension reduction off. The same indices drive
                // TzxComboBoxReducedTicketsOver_SelectionChanged, BtnSave_Click and
                // SaveCurrentReducedOverTimeSetting.
                TzxComboBoxReducedTicketsOver.Items.Add("传减消费");
                TzxComboBoxReducedTicketsOver.Items.Add("指定商品服务");
                TzxComboBoxReducedTicketsOver.Items.Add("不启用");
                TzxComboBoxReducedTicketsOver.SelectedIndex = 0;

                #region 是否启用自动减免
                string startReducedTicketsOverTimeItem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Over_Time_item);
                if(startReducedTicketsOverTimeItem != null)
                {
                    m_startReducedTicketsOverTimeItem = DataExtensions.ConvertStringToInt(startReducedTicketsOverTimeItem);
                    TzxCheckBoxStartReducedTicketsOverTimeItem.IsChecked = (m_startReducedTicketsOverTimeItem == 1);
                }
                #endregion

                #region 商品服务
                // The stored value is a service item pk. It is resolved to the item so its name
                // can be shown and the model kept for saving.
                string openbillItem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_overnight_fee_item);

                if(openbillItem != null)
                {
                    m_nOverTimeOpenBillItem = DataExtensions.ConvertStringToInt(openbillItem);
                    base_server_item_info item = GoodsManagement.Instance.GetServiceItemModel(m_nOverTimeOpenBillItem);
                    // If the pk no longer resolves, m_itemModel stays null and the text box stays
                    // empty. Saving with mode 1 is then refused until an item is chosen.
                    if(item != null)
                    {
                        TextBoxOpenBillItem.Text = item.v_name;
                        m_itemModel = item;
                    }
                }
                #endregion


                #region 免消费金额
                string tickets = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_Over_Time_money);
                if(tickets != null)
                {
                    // A value that isn't a decimal throws here and skips the way and mode steps
                    // below.
                    m_nFreeEntryOverTimeConsumption = decimal.Parse(tickets);
                    TzxDecmalTextBoxExXFMoneyOverTime.Text = m_nFreeEntryOverTimeConsumption.ToString();
                }
                #endregion
                #region 免入场方式
                string entryWay = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way);

                if(entryWay != null)
                {
                    m_nFreeEntryOverTimeway = DataExtensions.ConvertStringToInt(entryWay);
                    TzxComboBoxJmOverTime.SelectedIndex = m_nFreeEntryOverTimeway;
                }
                #endregion

                #region 免入场场景设置
                string overTimeType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way_type);
                if(overTimeType != null)
                {
                    m_nOverTimeFreeEntrywayType = DataExtensions.ConvertStringToInt(overTimeType);
                    // Setting this index runs TzxComboBoxReducedTicketsOver_SelectionChanged if
                    // that handler is attached, which shows the panel for the stored mode.
                    TzxComboBoxReducedTicketsOver.SelectedIndex = m_nOverTimeFreeEntrywayType;
                }
                #endregion



            }
            catch ( Exception er )
            {
                string message = er.InnerException == null ? er.Message : er.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "初始化自动续房设置界面报错，" + message, er);
            }
        }
        #endregion


        #region 保存设置
        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BtnSave_Click( object e, RoutedEventArgs i )
        {

            // Sections are saved in this order, and each writes its keys at once. If the check
            // below returns early, the reduction and deposit settings are already stored, while
            // extension, room charge and the derate flag are not, and the window stays open.
            SaveFreeTicketsSetting();
            SaveCashPledgeSetting();  //保存押金设置
            // Mode 1 takes its discount from a chosen service item, so saving without one is
            // refused with an error message.
            if(TzxComboBoxReducedTicketsOver.SelectedIndex == 1)
            {
                if(null == m_itemModel)
                {
                    MessageBoxHelper.ShowErr("您已表示自动续房消费打折，请选择商品服务");
                    return;
                }
            }




            SaveCurrentReducedOverTimeSetting();  //保存自动续房设置
            SaveRoomMoneyItemSetting();

            // GetValueOrDefault turns an unset checkbox into 0. Example: the key was missing at
            // load (m_nDerateServer is -1) and the box is unchecked; that gives 0, which differs,
            // so "0" is written.
            int nChecked = TzxCheckBoxDerateServer.IsChecked.GetValueOrDefault() ? 1 : 0;
            if(nChecked != m_nDerateServer)
            {
                m_nDerateServer = nChecked;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_derate_server, nChecked.ToString());
            }
            // Reached only after all four Save methods and the derate flag have run.
            this.Close();

        }



        /// <summary>
        /// 保存包房消费设置
        /// </summary>
        /// <returns></returns>
        private  bool SaveRoomMoneyItemSetting()
        {
            // istrue records whether any key was written in this section. It gates the log entry
            // and is the return value.
            bool istrue = false;
            int startReducedRoomMoney = TzxCheckBoxStartReducedRoomMoney.IsChecked.GetValueOrDefault() ? 1 : 0;
            if(startReducedRoomMoney != m_startReducedRoomMoney)
            {
                m_startReducedRoomMoney = startReducedRoomMoney;
                // Checkbox state is stored as "1" or "0"; the field is updated first so a second
                // save in the same session compares against the new value.
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_room_money, startReducedRoomMoney.ToString());
                istrue = true;
            }
            // SelectedIndex is stored as is, matching how InitRoomMoneyData applies it back to the
            // combo box.
            int nReducedRoomMoneyType = TzxComboBoxRoomMoney.SelectedIndex;
            if(nReducedRoomMoneyType != m_nRoomMoneyReductionType)
            {
                m_nRoomMoneyReductionType = nReducedRoomMoneyType;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_reduced_type, nReducedRoomMoneyType.ToString());
                istrue = true;
            }

            // InputValue is converted to decimal and compared with the last loaded or default
            // amount. Example: loaded 500 and the box holds 500, so nothing is written; 450 writes
            // "450" and updates the field.
            decimal nMoney = Convert.ToDecimal(TzxDecmalTextBoxExMjXFMoney.InputValue);
            if(nMoney != m_nReducedRoomMoney)
            {
                m_nReducedRoomMoney = nMoney;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_consumption_money, nMoney.ToString());
                istrue =true;
            }

            if(istrue)
            {
                // One log line covers the whole section, however many keys changed.
                string logs = string.Format("操作员【{0}】编号【{1}】设置包房消费", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("系统设置日志", logs);
            }

            return istrue;


        }


        /// <summary>
        /// 保存自动减免设置
        /// </summary>
        /// <returns></returns>
        private  bool SaveFreeTicketsSetting()
        {
            bool istrue = false;
            // content collects a readable summary that is appended to the log entry. Only the
            // steps below fill it.
            string content = "";
            #region 是否启用自动减免
            int startReducedTicketsItem = TzxCheckBoxStartReducedTicketsItem.IsChecked.GetValueOrDefault() ? 1 : 0;
            if(startReducedTicketsItem != m_startReducedTicketsItem)
            {
                m_startReducedTicketsItem = startReducedTicketsItem;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Tickets_item, startReducedTicketsItem.ToString());
                istrue = true;
                // Text for enabling or disabling starts content only when the flag actually
                // changed in this save.
                if(startReducedTicketsItem == 0)
                {
                    content = "禁用减免服务项目";
                }
                else
                {
                    content = "启用减免服务项目";
                }
            }
            #endregion

            #region 判断自动减免类型
            int nCurrentIndex = TzxComboBoxReducedTicketsType.SelectedIndex;
            if(nCurrentIndex != m_nFreeEntrywayType)
            {
                m_nFreeEntrywayType = nCurrentIndex;
                // The type index is stored as is; InitData uses it both to select this combo box
                // and to decide whether TzxComboBoxJm needs the two-item list.
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way_type, nCurrentIndex.ToString());
                istrue = true;
            }
            #endregion

            #region 免入场费 是否启用打折或固定金额
            int fullReductionMoeny = TzxCheckBoxFullReductionMoney.IsChecked.GetValueOrDefault() ? 1 : 0;
            if(fullReductionMoeny != m_nFullReductionMoney)
            {
                m_nFullReductionMoney = fullReductionMoeny;
                // Same 0/1 pattern as the main reduction flag.
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_FullReductionMoney, fullReductionMoeny.ToString());
                istrue = true;
            }

            #endregion

            #region 免消费金额
            // Compared with the loaded amount, or with the default of 500 when the key was
            // missing. In that case a box showing 500 writes nothing.
            decimal nAmountMoney = Convert.ToDecimal(TzxDecmalTextBoxExXFMoney.InputValue);
            if(nAmountMoney != m_nFreeEntryConsumption)
            {
                m_nFreeEntryConsumption = nAmountMoney;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_money, nAmountMoney.ToString());
                istrue = true;
            }
            #endregion

            #region 折扣或固定金额
            // Taken from whichever list TzxComboBoxJm currently holds. Under type 4, index 0 or 1
            // means an allocation choice; otherwise it indexes the three-item list.
            int fullReductionway = TzxComboBoxJm.SelectedIndex;

            if(fullReductionway != m_nFreeEntryway)
            {
                m_nFreeEntryway = fullReductionway;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way, fullReductionway.ToString());
                istrue =  true;

            }
            // The summary is built whenever reduction is enabled, even if none of its values
            // changed, but it reaches the log only when istrue is set. Example: flag unchanged,
            // type 0, amount 300 and way 1 give ",免入场金额300 ,折扣消费". Types 2, 3 and 4 all fall to
            // the last branch.
            if(startReducedTicketsItem != 0)
            {
                if(nCurrentIndex == 0)
                {
                    content += "," + "免入场金额" + nAmountMoney.ToString();
                    if(fullReductionway == 0)
                    {
                        content += " ,固定分配";
                    }
                    else if(fullReductionway == 1)
                    {
                        content += " ,折扣消费";
                    }
                    else if(fullReductionway == 2)
                    {
                        content += " ,免费入场";
                    }
                }
                else if(nCurrentIndex == 1)
                {
                    content += " ,传减工时";
                }
                else
                {
                    content += " ,传减消费数量";
                }
            }


            #endregion


            #region 保存项目分类
            // Every category record is written back through UpdateHandTypeJM on each save. These
            // writes don't set istrue, so on their own they produce no log entry and no true
            // return.
            if(HandTypeJmList != null && HandTypeJmList.Count > 0)
            {
                foreach(HandTypeJmClass item in HandTypeJmList)
                {
                    HandManager.Instance.UpdateHandTypeJM(item.HandTypeJmModel);
                }
            }
            #endregion


            if(istrue)
            {
                // The operator's name and number come from PublicVariables.CurrentUser, and the
                // summary is appended after them.
                string logs = string.Format("操作员【{0}】编号【{1}】设置开台手牌", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                if(!String.IsNullOrEmpty(content))
                {
                    logs += content;
                }
                SystemLogger.InsertLoggerToSystem("系统设置日志", logs);
            }

            return istrue;
        }


     

        /// <summary>
        /// 保存开台自动减免押金设置
        /// </summary>
        /// <returns></returns>
        private  bool SaveCashPledgeSetting()
        {
            bool istrue = false;
            // Checkbox state as 0 or 1, compared with the value loaded by InitcashPledgData.
            int startCashPledge = TzxCheckBoxStartCashPledge.IsChecked.GetValueOrDefault() ? 1 : 0;
            if(startCashPledge != m_nStartCashPledge)
            {
                m_nStartCashPledge = startCashPledge;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_cash_pledge_insufficient_no_consumption, startCashPledge.ToString());
                istrue = true;
            }
            // Example: with the key missing, the baseline is the default 50. A box holding 50
            // writes nothing; 80 writes "80".
            decimal nAmount = Convert.ToDecimal(TzxDecmalTextBoxExCashPledgeRemainMoney.InputValue);
            if(nAmount != m_nCashPledgeMoney)
            {
                m_nCashPledgeMoney = nAmount;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_cash_pledge_insufficient_money_no_consumption, nAmount.ToString());
                istrue = true;
            }
            if(istrue)
            {
                // Logged once when the flag, the amount or both changed.
                string logs = string.Format("操作员【{0}】编号【{1}】押金余额设置", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("系统设置日志", logs);
            }
            return istrue;


        }


        /// <summary>
        /// 保存自动续房设置
        /// </summary>
        /// <returns></returns>
        private bool SaveCurrentReducedOverTimeSetting()
        {
            bool istrue = false;
            // Same compare-and-write pattern as the other Save methods, applied to the extension
            // keys.
            int startReducedTicketsItem = TzxCheckBoxStartReducedTicketsOverTimeItem.IsChecked.GetValueOrDefault() ? 1 : 0;
            if(startReducedTicketsItem != m_startReducedTicketsOverTimeItem)
            {
                m_startReducedTicketsOverTimeItem = startReducedTicketsItem;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Over_Time_item, startReducedTicketsItem.ToString());
                istrue = true;
            }

            int nCurrentIndex = TzxComboBoxReducedTicketsOver.SelectedIndex;
            if(nCurrentIndex != m_nOverTimeFreeEntrywayType)
            {
                m_nOverTimeFreeEntrywayType = nCurrentIndex;
                // The mode index is stored even when it is 1 and no item is chosen, but
                // BtnSave_Click returns before calling this method in that case.
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way_type, nCurrentIndex.ToString());
                istrue = true;
            }

            // The item pk is written only in mode 1 with a chosen item. In other modes the stored
            // pk is left unchanged, and InitOverTimeItem still resolves and shows it on the next
            // load.
            if(m_itemModel != null)
            {
                if(nCurrentIndex == 1)
                {
                    int titckemsItem = m_itemModel.pk;
                    if(titckemsItem != m_nOverTimeOpenBillItem)
                    {
                        m_nOverTimeOpenBillItem = titckemsItem;
                        FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_overnight_fee_item, titckemsItem.ToString());
                        istrue = true;
                    }
                }

            }

            #region 免消费金额
            // Same amount comparison as the other sections, here against the default of 500 for
            // extension consumption.
            decimal nAmountMoney = Convert.ToDecimal(TzxDecmalTextBoxExXFMoneyOverTime.InputValue);
            if(nAmountMoney != m_nFreeEntryOverTimeConsumption)
            {
                m_nFreeEntryOverTimeConsumption = nAmountMoney;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_Over_Time_money, nAmountMoney.ToString());
                istrue = true;
            }
            #endregion

            #region 折扣或固定金额
            // The index into the two-item list (single item or item category) is stored directly.
            int fullReductionway = TzxComboBoxJmOverTime.SelectedIndex;

            if(fullReductionway != m_nFreeEntryOverTimeway)
            {
                m_nFreeEntryOverTimeway = fullReductionway;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way, fullReductionway.ToString());
                istrue = true;

            }
            #endregion

            if(istrue)
            {
                // One log line for the extension section, without a summary of what changed.
                string logs = string.Format("操作员【{0}】编号【{1}】设置临时续房", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("系统设置日志", logs);
            }


            return istrue;

        }
        #endregion

        /// <summary>
        /// 选择项目分类设置
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private  void TzxComboBoxReducedTicketsType_SelectionChanged( object e, SelectionChangedEventArgs i )
        {
            // Every change first restores the visible rows and the three-item list, then case 4
            // overrides them. Any type change therefore resets the chosen way to index 0.
            wpXFMoney.Visibility = System.Windows.Visibility.Visible;
            wpXFMoneyRemake.Visibility = System.Windows.Visibility.Visible;
            wpJMTypeRemake.Visibility = Visibility.Visible;
            TzxComboBoxJm.Items.Clear();
            TzxComboBoxJm.Items.Add("单项目");
            TzxComboBoxJm.Items.Add("项目分类");
            TzxComboBoxJm.Items.Add("总消费");
            TzxComboBoxJm.SelectedIndex = 0;
            if(TzxComboBoxReducedTicketsType.SelectedIndex == 0)
            {
                // Type 0 shows the amount panel and hides spDataGrid.
                spReducedTicketsMoney.Visibility = Visibility.Visible;
                spDataGrid.Visibility = Visibility.Collapsed;
            }
            else if(TzxComboBoxReducedTicketsType.SelectedIndex == 3)
            {
                // Type 3 shows spDataGrid instead of the amount panel.
                spReducedTicketsMoney.Visibility = Visibility.Collapsed;
                spDataGrid.Visibility = Visibility.Visible;
            }
            else if(TzxComboBoxReducedTicketsType.SelectedIndex == 4) //开台自动减免设置为项目计数，默认固定分配
            {
                spReducedTicketsMoney.Visibility = Visibility.Visible;
                spDataGrid.Visibility = Visibility.Collapsed;
                // Project counting keeps the amount panel but hides its amount and remark rows
                // with Hidden, which keeps their space. It swaps in the two allocation choices,
                // matching the rebuild in InitData.
                wpXFMoney.Visibility = System.Windows.Visibility.Hidden;
                wpXFMoneyRemake.Visibility = System.Windows.Visibility.Hidden;
                wpJMTypeRemake.Visibility = Visibility.Hidden;
                TzxComboBoxJm.Items.Clear();
                TzxComboBoxJm.Items.Add("固定分配");
                TzxComboBoxJm.Items.Add("按比例分配");
                TzxComboBoxJm.SelectedIndex = 0;
            }
            else
            {
                // Types 1 and 2 show neither panel.
                spReducedTicketsMoney.Visibility = Visibility.Collapsed;
                spDataGrid.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 选择续房自动减免设置
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private  void TzxComboBoxReducedTicketsOver_SelectionChanged( object e, SelectionChangedEventArgs i )
        {
            // Mode 0 shows the amount and way settings, mode 1 the service item picker, and mode 2
            // neither.
            if(TzxComboBoxReducedTicketsOver.SelectedIndex == 0)
            {
                spOverTimeSettings.Visibility = Visibility.Visible;
                spServerItem.Visibility = Visibility.Collapsed;
            }
            else if(TzxComboBoxReducedTicketsOver.SelectedIndex == 1)
            {
                spOverTimeSettings.Visibility = Visibility.Collapsed;
                spServerItem.Visibility = Visibility.Visible;
            }
            else if(TzxComboBoxReducedTicketsOver.SelectedIndex == 2)
            {
                spOverTimeSettings.Visibility = Visibility.Collapsed;
                spServerItem.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 选择商品服务
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private  void TzxButtonExItem_Click( object e, RoutedEventArgs i )
        {
            // Shown modally with this window as its owner. After it closes, m_currentSelectpk
            // tells whether a row was picked.
            ServeCommoditySelect selectServerItem = new ServeCommoditySelect();
            selectServerItem.Owner = this;
            selectServerItem.ShowDialog();
            if(selectServerItem.m_currentSelectpk != null)
            {

                // The picked row is reloaded by pk. If that lookup returns null, m_itemModel
                // becomes null while the box keeps the earlier name, and saving in mode 1 is
                // refused.
                m_itemModel = GoodsManagement.Instance.GetServiceItemModel(selectServerItem.m_currentSelectpk.pk);
                if(m_itemModel != null)
                {
                    TextBoxOpenBillItem.Text = m_itemModel.v_name;
                }
            }
            else
            {
                // Closing the picker without a pick clears any earlier choice, including one
                // loaded from settings.
                m_itemModel = null;
                TextBoxOpenBillItem.Text = "";
            }
        }

        #region 收台设置信息
        /// <summary>
        /// 收台设置
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ButtonReductionType_Click( object e, RoutedEventArgs i )
        {
            // Opens the shared type-setting dialog in its reduction mode and waits for it to
            // close. This window reads nothing back from it.
            SelectItemsTypeSetting selectItem = new SelectItemsTypeSetting();
            selectItem.m_showType = SelectItemsTypeSetting.showType.ReductionType;
            selectItem.ShowDialog();
        }

        #endregion

        #region 包房消费设置

        /// <summary>
        /// 包房消费设置
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private  void ButtonReductionRoomMoneyType_Click( object e, RoutedEventArgs i )
        {
            // Same dialog as ButtonReductionType_Click, opened in room-charge mode; nothing is
            // read back here either.
            SelectItemsTypeSetting selectItem = new SelectItemsTypeSetting();
            selectItem.m_showType = SelectItemsTypeSetting.showType.RoomMoneyType;
            selectItem.ShowDialog();
        }

        /// <summary>
        /// 选择类型
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private  void TzxComboBoxRoomMoney_SelectionChanged( object e, SelectionChangedEventArgs i )
        {
            // Only index 0, passing down consumption, uses the amount rows. Index 1 collapses both
            // panels.
            if(TzxComboBoxRoomMoney.SelectedIndex == 0)
            {
                spRoomMoneySettings.Visibility = System.Windows.Visibility.Visible;
                spRoomMoney.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                spRoomMoneySettings.Visibility = System.Windows.Visibility.Collapsed;
                spRoomMoney.Visibility = System.Windows.Visibility.Collapsed;
            }
        }


        #endregion

    }
}

/*
 * Drives a dialog that moves a hand tag onto a room, or detaches it from any room, by hand number.
 * InitData checks the entered numbers and loads m_handInfo and, unless the relevance box is
 * ticked, m_RoomNo. exchangeHand then logs the operation, calls handChangeRoom and, if the waiver
 * box is ticked, marks qualifying prestore items of the hand's order. m_RoomNo can also come from
 * the constructor and m_handInfo from a caller, and Window_Loaded copies both into the text boxes.
 * A smart cabinet lock path can fill the hand number from the lock's serial code, and the
 * default-waiver box stores its state as a front-office parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Speech;
using System.Speech.Synthesis;
using System.Media;
using System.Timers;
using System.Data;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;


using System.Linq;
using ElmeVia.Modules.RoomManager;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;

using GarviTro.VersionManager;
using VeltaVia.Modules.SmartCabinetLock;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.HandManagers;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using GarviTro.VersionManager;
namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// ExchangeHandRommWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExchangeHandRommWindow : WindowBase
    {
     
        /// <summary>
        /// Public so a caller can preset the hand before the window loads; InitData replaces it
        /// with the hand found by the typed number.
        /// </summary>
        public base_hand_info m_handInfo;
        /// <summary>
        /// Target room, where null means the hand is detached from its room. It is set by the
        /// second constructor, replaced in InitData and cleared when the relevance box is ticked.
        /// </summary>
        base_room_Info m_RoomNo;
        public ExchangeHandRommWindow()
        {
            InitializeComponent();
            // In hand reception mode the room box cannot be typed into; the select-room button is
            // left as it is.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandPattern)
            {
                this.TzxTextBoxEx.IsEnabled = false;
            }
        }
        /// <summary>
        /// Chains to the default constructor so the controls exist before the room is stored;
        /// Window_Loaded later shows its v_no.
        /// </summary>
        public ExchangeHandRommWindow(base_room_Info roomInfo)
            : this()
        {
            m_RoomNo = roomInfo;
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            exchangeHand();
        }
        /// <summary>
        /// Runs the whole exchange and stops after InitData has shown its own message for any
        /// failed check.
        /// </summary>
        private void exchangeHand()
        {
            if (!InitData()) return;
            // Rejects a move onto the room the hand already belongs to, compared by room pk. With
            // m_RoomNo null this check is skipped and the call below detaches the hand.
            if (m_RoomNo!=null&&m_handInfo.i_room_pk==m_RoomNo.pk)
            {
                MessageBoxHelper.MessageShow("该手牌已在该房间上！");
                return;
            }
            string roomPk = "";
            string roomName = "";
            // roomPk takes the room's v_no and roomName its v_name; both stay empty when no room
            // is set, which picks the detach message below.
            if (m_RoomNo != null)
            {
                roomPk =m_RoomNo.v_no;
                roomName=m_RoomNo.v_name;
            }
            string log_content = "";
            
            if (string.IsNullOrEmpty(roomPk))
            { log_content = string.Format("操作人:{0};操作人编号:{1};手牌名称:{2};手牌编号:{3};{4};号手牌解除绑定关系", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_handInfo.v_name, m_handInfo.v_no, roomName, roomPk); }
            else
            { log_content = string.Format("操作人:{0};操作人编号:{1};手牌名称:{2};手牌编号:{3};{4}号手牌绑定{5}号房间", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_handInfo.v_name, m_handInfo.v_no, roomName, roomPk); }

            if (TzxCheckBoxJianMianYuZi.IsChecked == true)
            {
                log_content = log_content + ";发生减免预支行为;";
            }
            // The log entry is written before handChangeRoom runs and carries the waiver marker
            // when that box is ticked.
            SystemLogger.InsertLoggerToSystem("换牌", log_content);
            // m_RoomNo is null here in the detach case.
            HandInfoManager.Instance.handChangeRoom(m_handInfo, m_RoomNo);
            //减免预支
            if (TzxCheckBoxJianMianYuZi.IsChecked == true)
            {
                // Loads the prestore items of the hand's order (v_dd_no) and keeps those with
                // i_op_status 1, i_pay_status 0 and i_ydc 1.
                List<bill_prestore_item> listRoomPrestoreItem = BillsManager.Instance.GetPrestoreItemsDDModel(m_handInfo.v_dd_no, false).Where(a => a.i_op_status == 1 && a.i_pay_status == 0 && a.i_ydc == 1).ToList();
                foreach (var item in listRoomPrestoreItem)
                {
                    // Items that carry a trade number are left untouched; each other item gets
                    // i_ydc 3 and is saved one at a time.
                    if (!string.IsNullOrEmpty(item.v_trade_no)) continue;
                    item.i_ydc = 3;
                    BillsManager.Instance.UpdatePrestoreItem(item);
                }
            }
            // The window closes only after a completed exchange; each failed check returns earlier
            // and leaves it open.
            this.Close();
        }

        /// <summary>
        /// Checks in order that the hand number is present, the hand exists and its i_status is 1.
        /// Unless the relevance box is ticked, it then checks that the room number is present, the
        /// room exists and, in the standalone homestay version, the room type has no guest room
        /// rule. It returns false at the first failure, after showing a message.
        /// </summary>
        private bool InitData()
        {
            string handNo = this.TzxDecmalTextBoxHandNo.Text.Trim();
            if (string.IsNullOrEmpty(handNo))
            {
                MessageBoxHelper.MessageShow("卡号不能为空");
                return false;
            }
            m_handInfo = HandManager.Instance.GetNoHandModel(handNo);
            if (m_handInfo == null)
            {
                MessageBoxHelper.MessageShow("该手牌不存在");
                return false;
            }
            if (m_handInfo.i_status != 1)
            {
                MessageBoxHelper.MessageShow("该手牌不在空闲状态，不能换牌");
                return false;
            }
            // A null (indeterminate) IsChecked does not equal false, so only an explicitly
            // unticked box triggers the room lookup; otherwise m_RoomNo keeps what it held.
            if (TzxCheckBoxRelevance.IsChecked == false)
            {
                string roomNumber = this.TzxTextBoxEx.Text.Trim();
                if (string.IsNullOrEmpty(roomNumber))
                {
                    MessageBoxHelper.MessageShow("客房不能为空");
                    return false;
                }
                m_RoomNo = RoomInfoManager.Instance.getCzzlLbModelByNo(roomNumber);
                if (m_RoomNo == null)
                {
                    MessageBoxHelper.MessageShow("没有名称为： " + roomNumber + "的房间");
                    return false;
                }
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.民宿版_单机)
                {
                    var roomTypeInfo = RoomInfoManager.Instance.GetRoomTypeModel(m_RoomNo.i_czlx_pk.Value);
                    // A room type with i_guest_room_rule_pk above zero blocks the binding; when no
                    // type is found the check passes.
                    if (roomTypeInfo != null && roomTypeInfo.i_guest_room_rule_pk > 0)
                    {
                        MessageBoxHelper.MessageShow("不能绑定独立房间");
                        return false;
                    }
                }
            }
            return true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Prefills the boxes from values set before showing, such as the room passed to the
            // constructor.
            if (m_handInfo != null)
            {
                this.TzxDecmalTextBoxHandNo.Text = m_handInfo.v_no;
            }
            if (this.m_RoomNo != null)
            {
                this.TzxTextBoxEx.Text = m_RoomNo.v_no;
            }
            this.TzxDecmalTextBoxHandNo.Focus();
            // Both the default-waiver box and the per-operation waiver box start from the stored
            // i_mr_jm_hand_mp parameter.
            bool i_mr_jm_hand_mp = FrontOfficeParameterSetting.GetBaseParamSetting(FrontOfficeParameterSetting.i_mr_jm_hand_mp);
            this.TzxCheckBoxMoRenJianMianYuZi.IsChecked = i_mr_jm_hand_mp;
            this.TzxCheckBoxJianMianYuZi.IsChecked = i_mr_jm_hand_mp;
        }
        private void TzxDecmalTextBoxHandNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with a hand number moves focus to the room box. If that box already has text,
            // the exchange runs at once, so a prefilled room allows a one-key confirm.
            if (e.Key == Key.Return&&!string.IsNullOrEmpty(this.TzxDecmalTextBoxHandNo.Text.Trim()))
            {
                this.TzxTextBoxEx.Focus();
                if (!string.IsNullOrEmpty(this.TzxTextBoxEx.Text.Trim()) && e.Key == Key.Return)
                {
                    exchangeHand();
                }
            }
        }
        private void btnSelectRoom_Click(object sender, RoutedEventArgs e)
        {
            // Opens the room state window modally and copies its SelectRoomNo into the room box
            // after it closes.
            var detail = new RoomStateWindow();
            detail.Owner = this;
            detail.Title = string.Format("客房信息");
            detail.isSelectRoom = false;
            detail.ShowDialog();
            this.TzxTextBoxEx.Text = detail.SelectRoomNo;
        }

        private void TzxCheckBoxRelevance_Click(object sender, RoutedEventArgs e)
        {
            // Ticking clears the target room and locks room entry, so the next exchange detaches
            // the hand; unticking only re-enables the controls.
            if (TzxCheckBoxRelevance.IsChecked == true)
            {
                this.m_RoomNo = null;
                this.TzxTextBoxEx.Text = "";
                this.TzxTextBoxEx.IsEnabled = false;
                this.btnSelectRoom.IsEnabled = false;
            }
            else
            {
                this.TzxTextBoxEx.IsEnabled = true;
                this.btnSelectRoom.IsEnabled = true;
            }
        }

        private void TzxCheckBoxMoRenJianMianYuZi_Click(object sender, RoutedEventArgs e)
        {
            // When the Tag holds a non-numeric value, the click is undone by flipping IsChecked
            // back and marking the event handled, so the box does not change and no parameter is
            // written.
            if (this.TzxCheckBoxMoRenJianMianYuZi.Tag != null)
            {
                string tagValue = this.TzxCheckBoxMoRenJianMianYuZi.Tag.ToString();
                if (!CommonFormat.IsNumber(tagValue))
                {
                    this.TzxCheckBoxMoRenJianMianYuZi.IsChecked = !this.TzxCheckBoxMoRenJianMianYuZi.IsChecked;
                    e.Handled = true;
                    return;
                }
            }
            // Stores the new state as the string 1 or 0 under i_mr_jm_hand_mp, which Window_Loaded
            // reads when the window next opens.
            string v_paramValue = this.TzxCheckBoxMoRenJianMianYuZi.IsChecked == true ? "1" : "0";
            bool retValue = FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_mr_jm_hand_mp, v_paramValue);
        }

        private void tzxButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            base_hand_info handInfo = null;
            decimal dev_main_pk = 0;
            // Acts only when a smart cabinet lock is enabled.
            if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.HasEnableSmartLock(out dev_main_pk))//启用了智能柜门锁
            {
                string strUniq = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(strUniq))
                {
                    MessageBoxHelper.WarnShow("智能柜门锁参数未设置");
                    return;
                }
                // Looks the hand up by the lock's serial code and, when found, only fills the hand
                // number box; the exchange still needs Save or Enter.
                handInfo = HandManager.Instance.GetLockHandModel(strUniq);
                if (handInfo == null)
                {
                    MessageBoxHelper.WarnShow("通过序列号：" + strUniq + "，获取手牌信息失败，注意：手牌必须绑定唯一的智能柜维护的序列号");
                    this.TzxDecmalTextBoxHandNo.SelectAll();
                    this.TzxDecmalTextBoxHandNo.Focus();
                    return;
                }
                else
                {
                    this.TzxDecmalTextBoxHandNo.Text = handInfo.v_no;
                }
            }
        }

        private void TzxCheckBoxJianMianYuZi_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same Tag guard as the default-waiver box, but this box's state is only read
            // by exchangeHand and is never stored.
            if (this.TzxCheckBoxJianMianYuZi.Tag != null)
            {
                string tagValue = this.TzxCheckBoxJianMianYuZi.Tag.ToString();
                if (!CommonFormat.IsNumber(tagValue))
                {
                    this.TzxCheckBoxJianMianYuZi.IsChecked = !this.TzxCheckBoxJianMianYuZi.IsChecked;
                    e.Handled = true;
                    return;
                }
            }
        }
    }
}

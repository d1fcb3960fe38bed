/*
 * Binds a hand tag to a guest room, unbinds it, or clears every hand tag bound to a room,
 * depending on a cancel checkbox. The caller may set RoomInfoModel before showing the window, and
 * Window_Loaded copies its number into the room box. Both save paths then look the room up again
 * from the typed number and overwrite RoomInfoModel. Each path checks the room's status and its
 * room type's rule, writes the hand records through HandManager, logs the operator, and closes the
 * window on success.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    public partial class AssociatedHandWindow
    {

        /// <summary>
        /// Optional preset room set by the caller; it is replaced by a fresh lookup on save, and
        /// set to null when binding with an empty room number.
        /// </summary>
        public base_room_Info RoomInfoModel;

        public AssociatedHandWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (RoomInfoModel != null)
            {
                txtRoomNo.Text = RoomInfoModel.v_no;
            }
        }

        /// <summary>
        /// The cancel checkbox picks the mode: unchecked binds the typed hand (or unbinds it when
        /// the room box is empty), and checked clears all hands on the typed room.
        /// </summary>
        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            if (TzxCheckBoxCancelHand.IsChecked == false)
            {
                BindHand();
            }
            else
            {
                CancelHandBinding();
            }
        }

        /// <summary>
        /// Validation runs in order (hand number, hand lookup and status 1, then room lookup,
        /// status 1 and room-type rule), and it stops at the first failure with a tip. Leaving the
        /// room box empty skips every room check and unbinds the hand.
        /// </summary>
        private void BindHand()
        {
            if (string.IsNullOrEmpty(txtHandNo.Text.Trim()))
            {
                MessageBoxHelper.ShowTipWindow("请输入手牌号！", "");
                return;
            }
            var handModel = HandManager.Instance.GetHandInfoModelToNo(txtHandNo.Text);
            if (handModel == null)
            {
                MessageBoxHelper.ShowTipWindow("未找到该手牌信息！", "");
                return;
            }
            if (handModel.i_status != 1)
            {
                MessageBoxHelper.ShowTipWindow("该手牌不是有效状态！", "");
                return;
            }
            if (string.IsNullOrEmpty(txtRoomNo.Text.Trim()))
            {
                RoomInfoModel = null;
            }
            else
            {
                RoomInfoModel = RoomInfoManager.Instance.getCzzlLbModelByNo(
                    txtRoomNo.Text.Trim());
                if (RoomInfoModel == null)
                {
                    MessageBoxHelper.ShowTipWindow("未找到该房间信息！", "");
                    return;
                }
                if (RoomInfoModel.i_status != 1)
                {
                    MessageBoxHelper.ShowTipWindow("该房间不是有效状态！", "");
                    return;
                }
                // Value throws if i_czlx_pk is null, so a room with no type set fails here before
                // the rule check.
                var roomTypeModel = RoomInfoManager.Instance.GetRoomTypeModel(RoomInfoModel.i_czlx_pk.Value);
                if (roomTypeModel == null || roomTypeModel.i_guest_room_rule_pk == 0)
                {
                    MessageBoxHelper.ShowTipWindow("该房间的类型没有设置客房规则，请先设置房型客房规则后再进行手牌绑定！", "");
                    return;
                }
            }

            // Only a new binding is refused for a hand that already has a room; an unbind, where
            // RoomInfoModel is null, passes through.
            if (handModel.i_guest_room_pk > 0 && RoomInfoModel != null)
            {
                MessageBoxHelper.ShowTipWindow("该手牌已经和房间绑定，请先解绑后再重新绑定！", "");
                return;
            }

            // These three fields carry the binding, so unbinding resets the name and number to
            // empty and the pk to 0.
            if (RoomInfoModel != null)
            {
                handModel.v_room_name = RoomInfoModel.v_name;
                handModel.v_room_no = RoomInfoModel.v_no;
                handModel.i_guest_room_pk = RoomInfoModel.pk;
            }
            else
            {
                handModel.v_room_name = "";
                handModel.v_room_no = "";
                handModel.i_guest_room_pk = 0;
            }
            var issuccess = HandManager.Instance.UpdateHand(handModel);
            if (issuccess)
            {
                if (RoomInfoModel != null)
                {
                    MessageBoxHelper.ShowTipWindow("房间绑定手牌成功！", "");
                    // Only for a successful bind with the box ticked: prestore items of the hand's
                    // v_dd_no that match op status 1, pay status 0 and i_ydc 1 are moved to i_ydc
                    // 3. Items that already have a trade number are left unchanged.
                    if (TzxCheckBoxJianMianYuZi.IsChecked == true)
                    {
                        List<bill_prestore_item> items =
                            BillsManager.Instance.GetPrestoreItemsDDModel(
                                handModel.v_dd_no, false).Where(
                                e => e.i_op_status == 1 && e.i_pay_status == 0 && e.i_ydc == 1).ToList();
                        foreach (var item in items)
                        {
                            if (string.IsNullOrEmpty(item.v_trade_no))
                            {
                                item.i_ydc = 3;
                                BillsManager.Instance.UpdatePrestoreItem(item);
                            }
                        }
                    }
                }
                else
                {
                    MessageBoxHelper.ShowTipWindow("手牌解绑房间成功！", "");
                }

                var _Log_Desci = string.Format("操作人：{0}(no:{1}),为手牌:{2},绑定房间no:{3}！",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handModel.v_room_no,
                    handModel.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.FrontDeskManagement, _Log_Desci);
                Close();
            }
            else
            {
                MessageBoxHelper.ShowTipWindow("绑定操作失败！", "");
            }
        }

        /// <summary>
        /// In WPF the checkbox has already toggled when Click fires. While its Tag holds a
        /// non-empty value, this flips it back and marks the event handled, so a click leaves the
        /// box as it was.
        /// </summary>
        private void TzxCheckBoxJianMianYuZi_Click(object sender, RoutedEventArgs e)
        {
            if (TzxCheckBoxJianMianYuZi.Tag != null)
            {
                var ddno = TzxCheckBoxJianMianYuZi.Tag.ToString();
                if (!string.IsNullOrEmpty(ddno))
                {
                    TzxCheckBoxJianMianYuZi.IsChecked = !TzxCheckBoxJianMianYuZi.IsChecked;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Needs a room number, because it clears by room and not by hand. The room must pass the
        /// same status and room-type rule checks as a bind.
        /// </summary>
        private void CancelHandBinding()
        {
            if (string.IsNullOrEmpty(txtRoomNo.Text.Trim()))
            {
                MessageBoxHelper.ShowTipWindow("请输入房间号！", "");
                return;
            }
            RoomInfoModel = RoomInfoManager.Instance.getCzzlLbModelByNo(
                txtRoomNo.Text.Trim());
            if (RoomInfoModel == null)
            {
                MessageBoxHelper.ShowTipWindow("未找到该房间信息！", "");
                return;
            }
            if (RoomInfoModel.i_status != 1)
            {
                MessageBoxHelper.ShowTipWindow("该房间不是有效状态！", "");
                return;
            }

            var roomTypeModel = RoomInfoManager.Instance.GetRoomTypeModel(RoomInfoModel.i_czlx_pk.Value);
            if (roomTypeModel == null || roomTypeModel.i_guest_room_rule_pk == 0)
            {
                MessageBoxHelper.ShowTipWindow("该房间的类型没有设置客房规则，请先设置房型客房规则后再进行手牌绑定！", "");
                return;
            }

            // Every hand whose i_guest_room_pk matches the room is reset and saved one by one. If
            // the room has no bound hands, the loop does nothing, but the success tip and log
            // still run.
            var HandInfoList = HandManager.Instance.GetGuestRoomPkHandInfoModelList(RoomInfoModel.pk);
            if (HandInfoList != null && HandInfoList.Count > 0)
            {
                foreach (var item in HandInfoList)
                {
                    item.v_room_name = "";
                    item.v_room_no = "";
                    item.i_guest_room_pk = 0;
                    HandManager.Instance.UpdateHand(item);
                }
            }
            MessageBoxHelper.ShowTipWindow("手牌解绑房间成功！", "");
            var _Log_Desci = string.Format("操作人：{0}(no:{1}),手牌解绑房间,房间no:{2}！",
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, RoomInfoModel.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.FrontDeskManagement, _Log_Desci);
            Close();
        }

        private void TzxCheckBoxCancelHand_Unchecked(object sender, RoutedEventArgs e)
        {
            txtHandNo.IsEnabled = true;
        }

        /// <summary>
        /// Cancel mode ignores the hand number, so the box is emptied and locked. Unchecking the
        /// cancel box enables it again but does not restore the text.
        /// </summary>
        private void TzxCheckBoxCancelHand_Checked(object sender, RoutedEventArgs e)
        {
            txtHandNo.Text = "";
            txtHandNo.IsEnabled = false;
        }
    }
}

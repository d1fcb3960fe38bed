/*
 * Handles item copying across linked rooms, product-panel and item-grid input, shortcut keys and
 * bill-status checks for the room consumption window. Product clicks and touches set the selected
 * product, then pass it to the shared add handler. Shortcut keys are turned into function codes
 * and gated by an authority check before the matching item action runs. SyncLinkedRooms drives
 * CopyItemsToRoom for each other room in roomLists, then recalculates and saves that room's totals
 * and bill. Grid touches turn a quick second tap on a cell into an edit and use a stored timestamp
 * that is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Common;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex;
using QuaviNex.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation;
using ElmeVia.Modules.CheckoutManager;
using EBillStatus = QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public partial class RoomTableConsumptionWindow : WindowBase
    {
        private void CopyItemsToRoom(List<bill_prestore_item> e, base_room_Info i)
        {
            // The target room's bill and member profile are looked up once, before the loop, so
            // every copied item gets the same member discount.
            bill_order_data l = BillsManager.Instance.GetBillOrderDataModel(i.v_dd_no);
            mem_data o = null;
            // A member discount applies only when the bill exists, has a member key above zero and
            // the profile lookup returns a record.
            if (l != null && l.i_member_pk > 0)
            {
                o = MemberProfileManager.Instance.getZLModel(l.i_member_pk.Value);
            } //if
            bill_prestore_item s = null;
            foreach (bill_prestore_item model in e)
            {
                s = new bill_prestore_item();
                s.i_chuda = model.i_chuda;
                s.i_chuda_type = model.i_chuda_type;
                s.i_cpzs_type = model.i_cpzs_type;
                s.i_cuicai = model.i_cuicai;
                s.i_czqy_pk = model.i_czqy_pk;
                s.i_delete = model.i_delete;
                // The copy starts with no discount (100) and at the original price, so a discount
                // on the source item does not carry over.
                s.i_discount = 100;
                s.i_item_classify = model.i_item_classify;
                s.i_item_list_type = model.i_item_list_type;
                s.i_item_pk = model.i_item_pk;
                s.i_jfjz = model.i_jfjz;
                s.i_ldpc = model.i_ldpc;
                s.i_fkpc = model.i_fkpc;
                s.i_operator_pk = model.i_operator_pk;
                s.i_op_status = model.i_op_status;
                s.i_pay_status = model.i_pay_status;
                s.i_service_duration = model.i_service_duration;
                s.i_kq_dstx = model.i_kq_dstx;
                s.i_kq_yybb = model.i_kq_yybb;
                s.i_dstx_time = model.i_dstx_time;
                s.i_status = model.i_status;
                s.i_ydc = model.i_ydc;
                s.t_create_time = model.t_create_time;
                s.t_dc_time = model.t_dc_time;
                s.t_place_order_time = model.t_place_order_time;
                s.t_tc_time = model.t_tc_time;
                s.v_assistant_code = model.v_assistant_code;
                s.v_bills_no = i.v_dd_no;
                s.v_danwei_name = model.v_danwei_name;
                // A new key is made for each copy so that it never shares a dish key with the
                // source item or with copies in other rooms.
                s.v_dishes_key = Guid.NewGuid().ToString();
                s.v_hand_no = model.v_hand_no;
                s.v_item_name = model.v_item_name;
                s.v_item_no = model.v_item_no;
                s.v_item_type_name = model.v_item_type_name;
                s.v_item_type_no = model.v_item_type_no;
                s.v_mark = model.v_mark;
                s.v_operator_name = model.v_operator_name;
                s.v_pinyin_code = model.v_pinyin_code;
                s.v_room_name = i.v_name;
                s.v_room_no = i.v_no;
                s.v_salesman_name = model.v_salesman_name;
                s.v_salesman_no = model.v_salesman_no;
                s.v_specs = model.v_specs;
                s.v_zsyy = model.v_zsyy;
                s.f_amount = model.f_amount; //数量
                s.f_price = model.f_price; //原价
                s.f_modify_price = model.f_price; //原价
                // The total comes from quantity times the reset price. For example, 2 at 15 gives
                // 30 before any member discount is applied.
                s.f_total_money = model.f_amount * s.f_modify_price;
                s.f_item_integral = 0;
                s.f_member_price = 0;
                if (o != null)
                {
                    // SetMemberDiscount returns the item that is saved, so its result replaces the
                    // copy instead of changing it in place.
                    s = DiscountManager.Instance.SetMemberDiscount(o, s);
                } //if
                BillsManager.Instance.AddPrestoreItem(s);
            } //foreach
        }

        private void SyncLinkedRooms(List<bill_prestore_item> e)
        {
            // Nothing happens when there are no linked rooms.
            if (roomLists != null && roomLists.Count > 0)
            {
                bill_order_data l = null;
                List<bill_prestore_item> o = null;
                foreach (base_room_Info model in roomLists)
                {
                    // The current room is skipped, because its own items are already held in this
                    // window.
                    if (model.pk == m_CurrentRoomModel.pk)
                    {
                        continue;
                    } //if
                    // With a null or empty item list no items are copied, but each linked room's
                    // totals are still recalculated and saved.
                    if (e != null && e.Count > 0)
                    {
                        CopyItemsToRoom(e, model);
                    } //if
                    l = BillsManager.Instance.GetBillOrderDataModel(model.v_dd_no);
                    // A room with no bill is skipped after any copy, so its room record and bill
                    // totals are left unchanged.
                    if (l == null)
                    {
                        continue;
                    } //if
                    // Only items that are not deleted count toward the item money.
                    o = BillsManager.Instance.GetPrestoreItemsDDModel(l.v_no, false).Where(p => p.i_delete == 0).ToList();
                    model.f_sp_money = o.Sum(p => p.f_total_money);
                    // The room total adds item money to the room, service, kt-room and guest-room
                    // amounts. For example, 30 + 100 + 10 + 0 + 0 gives 140.
                    model.f_dd_money = model.f_sp_money + model.f_room_money + model.f_fwf_money + model.f_kt_room_money + model.f_guest_room_money;
                    RoomInfoManager.Instance.UpdateRoomInfo(model); //更新房间
                    l.f_items_money = model.f_sp_money;
                    l.f_room_money = model.f_room_money;
                    l.f_fwf_money = model.f_fwf_money;
                    l.f_kt_room_money = model.f_kt_room_money;
                    l.f_guest_room_money = model.f_guest_room_money;
                    l.f_money = model.f_dd_money;
                    // Each synced bill is set to ConsumptionOnHold, whatever its status was
                    // before.
                    l.i_status = (int)EBillStatus.ConsumptionOnHold;
                    BillsManager.Instance.UpdateBillOrderData(l); //更新账单
                } //foreach
            } //if
        }

        private void ProductPanel_MouseLeftButtonDown(object e, MouseButtonEventArgs i)
        {
            WrapPanel l = e as WrapPanel;
            if (l != null && l.DataContext != null)
            {
                // The product comes from the panel's DataContext. When the sender is not such a
                // panel, the product chosen earlier stays selected.
                ProductInfoModel = l.DataContext as AllProductInfoModel;
            }
            string o = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_double_click_bealone);
            // When this device setting equals the fixed value, a product is added only on a double
            // click. Otherwise a single click adds it.
            if (o == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482))
            {
                if (i.LeftButton == MouseButtonState.Pressed && i.ClickCount >= 2)
                {
                    // Stylus-promoted mouse events are marked handled and add nothing, so a touch
                    // is not counted twice alongside ProductPanel_TouchDown.
                    if (i.StylusDevice != null)
                    {
                        i.Handled = true;
                    }
                    else
                    {
                        if (ProductInfoModel != null)
                        {
                            TzxAddServerGridButton_OnMouseDowen(null);
                        } //if
                    } //if
                }
                // The double-click mode returns here so that the single-click branch below never
                // runs as well.
                return;
            } //if
            // ClickCount must be exactly 1, so the second click of a double click does not add the
            // product again.
            if (i.LeftButton == MouseButtonState.Pressed && i.ClickCount == 1)
            {
                if (i.StylusDevice != null)
                {
                    i.Handled = true;
                    return;
                }
                if (ProductInfoModel != null)
                {
                    TzxAddServerGridButton_OnMouseDowen(null);
                } //if
            } //if
        }

        private void ProductPanel_TouchDown(object e, TouchEventArgs i)
        {
            // On touch, each tap on a product panel adds the product at once, without checking the
            // double-click setting.
            WrapPanel l = e as WrapPanel;
            if (l != null)
            {
                if (l != null && l.DataContext != null)
                {
                    ProductInfoModel = l.DataContext as AllProductInfoModel;
                    if (ProductInfoModel != null)
                    {
                        TzxAddServerGridButton_OnMouseDowen(null);
                    } //if
                }
            } //if
        }

        private void LoadShortcutKeyCaptions()
        {
            // Each caption is rebuilt by the shortcut manager from the button's function code and
            // its current text, in mode 1.
            btnAdd.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnAdd.FunctionCode, btnAdd.Content.ToString(), 1);
            btnDec.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnDec.FunctionCode, btnDec.Content.ToString(), 1);
            btnDel.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnDel.FunctionCode, btnDel.Content.ToString(), 1);
            btnUpdate.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnUpdate.FunctionCode, btnUpdate.Content.ToString(), 1);
            btnGive.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnGive.FunctionCode, btnGive.Content.ToString(), 1);
            btnReturn.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnReturn.FunctionCode, btnReturn.Content.ToString(), 1);
            btnChangeRoom.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnChangeRoom.FunctionCode, btnChangeRoom.Content.ToString(), 1);
            btnReplace.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnReplace.FunctionCode, btnReplace.Content.ToString(), 1);
            btnPlaceOrder.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnPlaceOrder.FunctionCode, btnPlaceOrder.Content.ToString(), 1);
            // The check-out caption uses a fixed function code in place of the button's own
            // FunctionCode.
            btnCheckOut.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58594), btnCheckOut.Content.ToString(), 1);
        }

        private void ExecuteShortcutKey(string e)
        {
            // An empty or null key is ignored before the shortcut manager is asked.
            if (string.IsNullOrEmpty(e))
            {
                return;
            } //if
            // The key is mapped to a function code. A code that matches no branch below does
            // nothing.
            string i = ShortCutKeysToolStripManager.responseShortcutKey(e, 1);
            if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49522))
            {
                // Each branch checks authority for its own function code and returns without
                // acting when the check fails.
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                UpdateNumorReduceNum(true);
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49538))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                UpdateNumorReduceNum(false);
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49554))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                DeleteItem();
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49570))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                UpdateItem();
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49586))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                GiveOrCancelGiveSelectedItem();
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49602))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                RefundSelectedItem();
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49618))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                TransferItem();
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49634))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                replacedEmp();
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49236))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(i))
                {
                    return;
                }
                SubmitButton_Click(null, null);
            }
            else if (i == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58594))
            {
                // This branch checks authority against a fixed code that differs from the one it
                // matched.
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(27136)))
                {
                    return;
                }
                ClickConsumption(null, null);
            }
        }

        /// <summary>
        /// Returns true when the item needs a marketing employee chosen. It requires a non-null
        /// item and returns false for any item classification other than 0 or 1.
        /// </summary>
        public bool loadParameter(bill_prestore_item prestoreItemModel)
        {
            bool e = false;
            // For classification 1 the result is true whenever the device setting differs from the
            // fixed value.
            if (prestoreItemModel.i_item_classify == 1)
            {
                string o = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_goods_item_select_marketing_emp);
                if (o != rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
                {
                    e = true;
                } //if
            }
            else
            {
                if (prestoreItemModel.i_item_classify == 0)
                {
                    // For classification 0 the setting is read only under the two listed software
                    // versions. Under any other version the result stays false.
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KTV || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Taobao)
                    {
                        if (prestoreItemModel.i_item_classify == 0)
                        {
                            string s = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                            if (s != rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7284))
                            {
                                e = true;
                            } //if
                        } //if
                    } //if
                } //if
            }
            return e;
        }

        private void CheckBillStatus(object e, EventArgs i)
        {
            // The bill is fetched again by its number, so the status check uses stored data and
            // not the copy held in the window.
            bill_order_data l = GetBillOrderData();
            if (l != null)
            {
                l = BillsManager.Instance.GetBillOrderDataModel(l.v_no);
                // Only bills that are committed or on hold are reported. Any other status, or a
                // bill that is missing, ends the check.
                if (l == null || (l.i_status != (int)EBillStatus.CommitOrder && l.i_status != (int)EBillStatus.ConsumptionOnHold))
                {
                    return;
                } //if
                // The server is told the bill is on hold. The window is brought back to the front
                // unless the server answers that payment succeeded.
                EBillStatus o = SiteBillManager.NoticeServerBillStatus(l.v_no, EBillStatus.ConsumptionOnHold);
                if (o != EBillStatus.PaySuccess)
                {
                    base.Activate();
                } //if
            } //if
        }

        private void ScanInput_KeyUp(object e, KeyEventArgs i)
        {
            // While an earlier scan is still in progress, this waits for it to end before the new
            // keystroke's scan starts.
            if (isOperating)
            {
                WaitForScanInputEnd();
            }
            isOperating = true;
            // The flag and time are set before CheckScanInput runs, so a later keystroke can see
            // that a scan is still in progress.
            lastOperateTime = DateTime.Now;
            CheckScanInput();
        }

        private void BeginBackgroundLoad()
        {
            // loadBaseData is queued at Background priority, so it runs after higher-priority
            // dispatcher work such as input and rendering. This method returns at once.
            base.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(loadBaseData));
        }

        private void btnUpdateMark_Click(object e, RoutedEventArgs i)
        {
            // The button switches between two captions. When it shows the editing caption, this
            // click saves the mark and locks the text box.
            if (btnUpdateMark.Content.ToString() == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58610))
            {
                btnUpdateMark.Content = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58618);
                TextBoxMark.IsEnabled = false;
                // The mark is written only when base_hand_info_model is set. It is then stored on
                // the current bill, saved and pushed to the web service.
                if (base_hand_info_model != null)
                {
                    currentBillOrder.v_mark = TextBoxMark.Text;
                    BillsManager.Instance.UpdateBillOrderData(currentBillOrder);
                    WebServiceManager.Instance.UpdateOrderInfo(currentBillOrder.v_no);
                } //if
                return;
            } //if
            // Otherwise the button switches to the editing caption and the text box is enabled and
            // focused for input.
            btnUpdateMark.Content = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58610);
            TextBoxMark.IsEnabled = true;
            TextBoxMark.Focus();
        }

        private void ItemGrid_TouchDown(object e, TouchEventArgs i)
        {
            DependencyObject l = (DependencyObject)i.OriginalSource;
            // Walks up the visual tree from the touched element until it reaches a cell, a column
            // header or the root.
            for (; l != null && !(l is DataGridCell) && !(l is System.Windows.Controls.Primitives.DataGridColumnHeader); l = VisualTreeHelper.GetParent(l))
            {
            }
            // Touches on headers or outside any cell are ignored.
            if (l == null || !(l is DataGridCell))
            {
                return;
            } //if
            int num = i.Timestamp - m_lastTouchTimestamp;
            // Casting the difference to unsigned makes a negative gap count as very large, so only
            // a tap 0–499 ms after the last one is a double tap. For example, taps at 1000 and
            // 1300 give 300, which opens the edit.
            if (unchecked((uint)num) < 500)
            {
                UpdateItem();
                // The timestamp is reset to zero so that a third tap does not count as another
                // double tap. Any later tap with a timestamp of 500 or more is treated as a single
                // tap.
                m_lastTouchTimestamp = 0;
            }
            else
            {
                try
                {
                    DataGridCell dataGridCell = l as DataGridCell; // 得到当前单元格所对应的DataGridCell对象
                    DataGridCellInfo dataGridCellInfo = new DataGridCellInfo(dataGridCell); // 得到DataGridCell所对应的DataGridCellInfo对象
                    DataRowView dataRowView = dataGridCellInfo.Item as DataRowView; // 获取当前的 DataRowView 对象
                    if (dataRowView != null)
                    {
                        DataRow currentDataRow = dataRowView.Row; //获取 当前 DataRow 对象
                        DataTable dataTable = currentDataRow.Table;//获取 当前 DataTable 对象
                        int indexOfCurrentRow = dataTable.Rows.IndexOf(currentDataRow);//得到当前行在表中的 索引
                        // The row index is used on PrestoreItemList, so grid rows must be in the
                        // same order as that list. Any exception here is caught, leaving the
                        // selection as it was.
                        PrestoreItemSelect = PrestoreItemList[indexOfCurrentRow];
                    } //if
                }
                catch
                {
                }
                // Only single taps record their time, which becomes the baseline for detecting the
                // next double tap.
                m_lastTouchTimestamp = i.Timestamp;
            }
        }

        private void Button_PreviewMouseDown(object e, MouseButtonEventArgs i)
        {
            Point point = default(Point);
            Point point2 = default(Point);
            if (i.StylusDevice != null)
            {
                point = i.StylusDevice.GetPosition(this);
                point2 = i.GetPosition(this);
                // A mouse event is marked handled when its stylus position differs from its mouse
                // position.
                if (point.X != point2.X || point.Y != point2.Y)
                {
                    i.Handled = true;
                } //if
            } //if
        }

        private void ItemGrid_MouseUp(object e, MouseButtonEventArgs i)
        {
        }
    }
}

/*
 * Handles the consumed-items and coupon parts of the room-table consumption window. Touching a
 * category tile filters _allProductInfoList into a new AllProductInfoModelList sorted by ShotNum
 * and tracks the highlighted tile through SelectGoodType and _lastSelectGoodType. Touching or
 * double-clicking a consumed item sets PrestoreItemSelect or opens the editor. The add-clock
 * button closes the window, may show a lock screen, and can then book the logged-in employee's
 * prestore item against its hand or room. Scanned coupons for a bill each set ProductInfoModel,
 * and the coupon is then passed to AddGoodsInList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ThirdParty;
using FenteTia.Controls.Loadings;
using FenteTia.Controls.ListBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.StaticVariables;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;


namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 房台项目消费
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        #region 构造函数

        /// <summary>
        /// Runs once, before the type is first used, so every window instance shares these static
        /// values from the same starting point; lastLoadTime starts at the moment the type is
        /// initialized.
        /// </summary>
        static BathHallAloneWindow()
        {
            sellProductModelListDelegate = null;
            firstClickTime = 0;
            lastLoadTime = DateTime.Now;
            SearchBoxTextContent = string.Empty;
            IsSelectMemberMini = false;
        }

        #endregion

        private void BtnAddClick_Click(object sender, RoutedEventArgs e)
        {
            // The window is closed first, so the lock screen below is owned by
            // PublicVariables.CurrentWindow rather than by this window.
            base.Close();

            string deviceSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                       FrontOfficeParameterSetting.i_add_clock_lock_screen);

            // Only the exact string "1" enables the lock screen and the booking that follows; any
            // other value ends the handler.
            if (deviceSetting == "1")
            {
                LockScreenWindow win = new LockScreenWindow();
                win.Owner = PublicVariables.CurrentWindow;
                // ShowDialog blocks until the lock screen closes, so the booking below runs only
                // after the screen is unlocked.
                win.ShowDialog();

                var ucOrder = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                   FrontOfficeParameterSetting.i_uclock_order);

                //先进行开启钟钟前提是开启了员工自动加钟
                //且当前登录的员工不是管理员 且 存在 开钟项目的时 开启
                if (!PublicVariables.CurrentLoginMinister && PublicVariables.CurrentLoginEmp != null
                      && !string.IsNullOrEmpty(PublicVariables.CurrentLoginEmp.v_prestore_item_key)
                      && PublicVariables.CurrentLoginEmp.t_alone_time != null
                      && ucOrder == "1")
                {
                    // The prestore item comes from the key stored on the logged-in employee; a
                    // null result ends the handler without any message.
                    var beaItem = BillsManager.Instance.GetPrestoreItemModel(PublicVariables.CurrentLoginEmp.v_prestore_item_key);

                    if (beaItem != null)
                    {
                        // A hand number takes precedence: when v_sp_no is set, v_room_no is never
                        // checked, even if it is also filled.
                        if (!string.IsNullOrEmpty(beaItem.v_sp_no))
                        {
                            var item = HandManager.Instance.GetHandInfoModelToNo(beaItem.v_sp_no);

                            if (item != null)
                            {
                                OperateShowManager.HandConsumptionBooked(item, null, false);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(beaItem.v_room_no))
                            {
                                var item = RoomInfoManager.Instance.getCzzlLbModelByNo(beaItem.v_room_no);

                                if (item != null)
                                {
                                    OperateShowManager.HandConsumptionBooked(null, item, false);
                                }
                            }
                        }

                    }


                }
            }
        }

        private void ConsumedItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The double-click check comes before the stylus check, so a double click promoted
            // from a stylus still opens the editor.
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount >= 2 && sender is WrapPanel)
            {
                EditItem();

                return;
            }

            //只要是触控模式 都不执行任何操作 就直接退掉
            if (e.StylusDevice != null)
            {
                // Marking the event handled keeps the promoted mouse event from bubbling further;
                // touch selection happens in ConsumedItem_TouchDown instead.
                e.Handled = true;
                return;
            }
        }

        private void ConsumedItem_TouchDown(object sender, TouchEventArgs e)
        {
            WrapPanel tem = sender as WrapPanel;
            if (tem == null)
                return;

            // A DataContext that is not a PrestoreItemModel leaves the previous PrestoreItemSelect
            // unchanged.
            if (tem != null && tem.DataContext != null)
            {
                PrestoreItemModel pr = tem.DataContext as PrestoreItemModel;

                if (pr != null)
                {
                    PrestoreItemSelect = pr;
                }
            }
        }

        private void ClearBillInfo()
        {
            lbBillsNo.Content = "";

            lbRoomNo.Text = "";
            lbRoomName.Content = "";
            // LbRoomTableNo is set through a property rather than a control, unlike the other
            // fields here.
            LbRoomTableNo = "";
            lbSalesman.Content = "";
            lbHand.Content = "";
            lbOpenRoom.Content = "";
            lbMember.Content = "";
            TextBoxHandNo.Text = "";
            lbHandNo.Content = "";
            labelRoomNo.Text = "";
            txtSearch.Text = "";
            // The count and total are reset to "0" and "¥0" rather than left empty.
            labelCount.Content = "0";
            labelTotalMoney.Content = "¥0";
        }

        //点击类别标签执行操作
        private void GoodTypeItem_TouchDown(object sender, TouchEventArgs e)
        {
            var s = sender as WrapPanel;

            if (s == null)
                return;

            if (s != null && s.DataContext != null)
            {
                // When DataContext is null, SelectGoodType keeps its previous value and that
                // category is re-applied. When DataContext is not a GoodTypeItem, SelectGoodType
                // becomes null and the old highlight stays.
                SelectGoodType = s.DataContext as GoodTypeItem;
            }

            if (SelectGoodType == null)
                return;

            // The new category is flagged before the previous one is cleared. If the same tile is
            // touched twice, _lastSelectGoodType is the same object, so it ends up unselected.
            SelectGoodType.IsSelect = true;

            if (_lastSelectGoodType != null)
            {
                _lastSelectGoodType.IsSelect = false;
            }

            _lastSelectGoodType = SelectGoodType;



            // Category -1 stands for "all". It merges every other category's goods, then sorts the
            // merged list by ShotNum, so goods are no longer grouped by category. For example,
            // categories {1, 2} with ShotNums {5, 1} and {3} give 1, 3, 5.
            if (SelectGoodType.GoodType == -1)
            {
                // The -1 tile is skipped inside the loop so that it does not match itself. A
                // category listed twice in GoodTypeList would add its goods twice.
                List<AllProductInfoModel> list = new List<AllProductInfoModel>();

                foreach (var item in GoodTypeList)
                {
                    if (item.GoodType == -1)
                        continue;

                    list.AddRange(_allProductInfoList.Where(p => p.Type == item.GoodType).ToList());
                }

                if (list != null)
                {
                    list = list.OrderBy(p => p.ShotNum).ToList();
                }

                // Each branch builds a new collection instead of changing the existing one.
                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(list);

            }
            else if (SelectGoodType.GoodType == 2)
            {
                // This branch gives the same filter and sort as the general branch below.
                var ps = _allProductInfoList.Where(p => p.Type == 2).ToList();

                if (ps != null)
                {
                    ps = ps.OrderBy(p => p.ShotNum).ToList();
                }

                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(ps);
            }
            else
            {
                var u = _allProductInfoList.Where(p => p.Type == SelectGoodType.GoodType).ToList();

                if (u != null)
                {
                    u = u.OrderBy(p => p.ShotNum).ToList();
                }

                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(u);
            }

            // Handling the touch stops it from reaching parent elements.
            e.Handled = true;
        }

        //扫码枪优惠操作调用此方法
        private void ScanCouponAddGoods(string billNo)
        {
            // Coupons verified for billNo are fetched; a null or empty result adds nothing.
            var videriList = ThirdPartyCouponVerification.getDishesYqjlList(billNo);

            if (videriList == null || videriList.Count == 0)
                return;

            foreach (var z in videriList)
            {
                // Only coupon type 1 is handled. A null type counts as 0 and is skipped.
                if (z.i_coupon_type.GetValueOrDefault() != 1)
                    continue;

                // The match key depends on i_tg_type: 1 matches by category, 2 by item number, 3
                // by item name. Each takes the first match in _allProductInfoList.
                switch (z.i_tg_type)
                {
                    // An i_tg_type outside 1 to 3 matches no case, so ProductInfoModel keeps its
                    // earlier value, which may come from the previous coupon in this loop.
                    case 1:
                        //类别
                        ProductInfoModel = _allProductInfoList.FirstOrDefault(e => e.TypeNo == z.v_gl_no);
                        break;
                    case 2:
                        ProductInfoModel = _allProductInfoList.FirstOrDefault(e => e.No == z.v_gl_no);
                        break;
                    case 3:
                        // Unlike the other cases, this one matches on v_gl_name with exact,
                        // case-sensitive string equality.
                        ProductInfoModel = _allProductInfoList.FirstOrDefault(e => e.Name == z.v_gl_name);
                        break;
                }

                // ProductInfoModel can be null here when nothing matched, and the coupon is still
                // passed to AddGoodsInList.
                AddGoodsInList(z);
            }
        }
    }
}

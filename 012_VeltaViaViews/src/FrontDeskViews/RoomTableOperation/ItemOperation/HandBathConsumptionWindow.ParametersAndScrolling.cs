/*
 * Reads front-office device settings to decide which items need an employee check, whether placing
 * an order rings the bell, the selection style and rights codes, and the size and font of the item
 * tiles; it also adds shortcut text to the operation buttons. Shortcut names resolved by the
 * shortcut manager go to the window's own item, room and checkout handlers. Dish coupons found by
 * verification are added as ordered items. Touch and mouse handlers select the touched grid row,
 * treat two touches within 500 ms as an edit, scroll the grid to its end and swallow stylus
 * presses whose position moved. A static constructor seeds the key-input timing state that
 * WaitScrollStop polls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Speech.Synthesis;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ElmeVia.Models.Model;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Modules;
using ElmeVia.Modules.ParameterSetting;
using System.Linq.Expressions;
using ElmeVia.Models;
using VeltaVia.Modules.ForegroundManager;
using ElmeVia.Common;
using NAudio.Mixer;
using NAudio;
using System.Windows.Threading;
using FenteTia.Controls.TextBoxs;
using System.Data.SqlClient;
using VeltaVia.Modules.StaticVariables;
using System.Data.Entity;
using FenteTia.Controls.DataGrids;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ThirdParty;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 单桌点菜页面
    /// </summary>
    public partial class HandBathConsumptionWindow : WindowBase
    {
        /// <summary>
        /// The fields set here are static, so all windows of this type share them: the last input
        /// time starts at type initialisation, the buffer is empty and scanning is off until other
        /// code changes them.
        /// </summary>
        static HandBathConsumptionWindow()
        {
            _lastKeyInputTime = DateTime.Now;
            _keyInputBuffer = "";
            _isKeyScanning = false;
        }

        /// <summary>
        /// 部分厅的消费点动单皮不能菜品
        /// </summary>
        /// <returns></returns>
        public bool loadParameter(bill_prestore_item prestoreItemModel)
        {
            // Decides whether an item needs the employee check. For classify 1 it is true unless
            // the setting i_start_goods_item_select_marketing_emp is exactly "1", so a null or
            // empty setting also gives true. For classify 0 it can only be true under the BCenter
            // or ERPBBK versions, and then only when i_consumption_item_set is not "2". Any other
            // classify value gives false. For example, a classify 0 item on any other version
            // returns false whatever the settings say.
            bool isCheckEmp = false;
            if (prestoreItemModel.i_item_classify == 1)
            {
                string showType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_goods_item_select_marketing_emp);
                if (showType != "1")
                {
                    isCheckEmp = true;
                }
            }
            else if (prestoreItemModel.i_item_classify == 0)
            {
                //商品是否允许点菜
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.BCenter || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.ERPBBK)
                {
                    if (prestoreItemModel.i_item_classify == 0)
                    {
                        string showType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                        if (showType != "2")
                        {
                            isCheckEmp = true;
                        }
                    }
                }
            }
            return isCheckEmp;
        }

        /// <summary>
        /// 加载点动模式参数
        /// </summary>
        private void loadParameter()
        {
            // If the setting is empty, _StyleCode keeps the value it already had rather than being
            // reset.
            string showType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show);
            // int.Parse throws on a non-numeric value; null and empty values are skipped here.
            if (!string.IsNullOrEmpty(showType))
            {
                _StyleCode = int.Parse(showType);
            }

            // _DDBH keeps the raw setting and _rightCodes its comma-separated parts: "A,B" gives
            // two codes, and "A,,B" keeps an empty middle entry because Split is called without
            // options. An empty setting leaves _rightCodes unchanged.
            _DDBH = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_Items_type_show);
            if (!string.IsNullOrEmpty(_DDBH))
            {
                _rightCodes = _DDBH.Split(',');
            }
        }

        /// <summary>
        /// 按钮显示快捷键
        /// </summary>
        private void SetRightsButtonEx()
        {
            ((ContentControl)this.btnAdd).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnAdd.FunctionCode, ((ContentControl)this.btnAdd).Content.ToString(), 1);
            ((ContentControl)this.btnDec).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnDec.FunctionCode, ((ContentControl)this.btnDec).Content.ToString(), 1);
            ((ContentControl)this.btnDel).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnDel.FunctionCode, ((ContentControl)this.btnDel).Content.ToString(), 1);
            ((ContentControl)this.btnUpdate).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnUpdate.FunctionCode, ((ContentControl)this.btnUpdate).Content.ToString(), 1);
            ((ContentControl)this.btnGive).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnGive.FunctionCode, ((ContentControl)this.btnGive).Content.ToString(), 1);
            ((ContentControl)this.btnReturn).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnReturn.FunctionCode, ((ContentControl)this.btnReturn).Content.ToString(), 1);
            ((ContentControl)this.btnChangeRoom).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnChangeRoom.FunctionCode, ((ContentControl)this.btnChangeRoom).Content.ToString(), 1);
            ((ContentControl)this.btnPlaceOrder).Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnPlaceOrder.FunctionCode, ((ContentControl)this.btnPlaceOrder).Content.ToString(), 1);
        }

        private void setkeydata(string s)
        {
            // A null or empty input does nothing; so does a key the shortcut manager resolves to
            // an empty name, and so does a name that no case matches, which falls out of the
            // switch.
            if (s != null && (!string.IsNullOrEmpty(s)))
            {
                // The second argument 1 is the same one passed when SetRightsButtonEx builds the
                // button labels.
                string shortcutKey = ShortCutKeysToolStripManager.responseShortcutKey(s, 1);
                if (string.IsNullOrEmpty(shortcutKey))
                {
                    return;
                }
                switch (shortcutKey)
                {           //快捷键               
                    case "宾客加座By快捷键":
                        // One method serves both seat shortcuts; only the boolean flag tells them
                        // apart.
                        RecruitMember(true);
                        break;
                    case "宾客减座By快捷键":
                        RecruitMember(false);
                        break;
                    case "宾客删除By快捷键":
                        btn_DeleteItem_Click();
                        break;
                    case "宾客赠送By快捷键":
                        WholeDesk();
                        break;
                    case "宾客退菜By快捷键":
                        ItemReturn();
                        break;
                    case "宾客调席By快捷键":
                        btn_ChangeRoom_Click();
                        break;
                    case "宾客下单By快捷键":
                        // The checkout handler is called with a null sender and null arguments, so
                        // it must not rely on either when reached through a shortcut.
                        btnCheckout_Click(null, null);
                        break;
                    case "宾客打印By快捷键":
                        btn_UpdateItem_Click();
                        break;
                }
            }
        }

        /// <summary>
        /// 下单不发送铃声
        /// </summary>
        /// <returns></returns>
        private bool isUpperBell()
        {
            // Starts at true, so a missing or empty setting, or any value other than "1", returns
            // true.
            bool resultValue = true;
            string showType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_place_an_order_no_upper_bell);
            if (!string.IsNullOrEmpty(showType))
            {
                if (showType == "1")
                {
                    // With the setting at "1", BCenter returns true only when
                    // i_consumption_item_set is "1", and every other version returns false. For
                    // example, setting "1" on ERPBBK gives false, and setting "0" on any version
                    // gives true.
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.BCenter)
                    {
                        string parameterValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                        if (parameterValue != null && parameterValue == "1")
                        {
                            resultValue = true;
                        }
                        else
                        {
                            resultValue = false;
                        }
                    }
                    else
                    {
                        resultValue = false;
                    }
                }
            }
            return resultValue;
        }

        /// <summary>
        /// 加载列表上面显示的值
        /// </summary>
        private void loadShowParameter()
        {
            string showType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_no);
            // Only the value "1" hides the item number; null, empty and other values show it.
            // Hidden keeps the column's layout space, unlike Collapsed.
            if (showType == "1")
            {
                this.ShowItemNo = Visibility.Hidden;
            }
            else
            {
                this.ShowItemNo = Visibility.Visible;
            }

            string showTypeP = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_price);
            if (showTypeP == "1")
            {
                this.ShowItemPrice = Visibility.Hidden;
            }
            else
            {
                this.ShowItemPrice = Visibility.Visible;
            }


            //宽度
            string shwowWidth = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_show_width);
            // Width defaults to 120 when the setting is empty; otherwise the text is converted
            // with ConvertObjectToInt.
            if (string.IsNullOrEmpty(shwowWidth))
            {
                this.ShowItemSizeWidth = 120;
            }
            else
            {
                this.ShowItemSizeWidth = shwowWidth.ConvertObjectToInt();
            }

            // The child cell is 6 wider than the item, so the default 120 gives 126.
            this.ShowChildWidth = this.ShowItemSizeWidth + 6;

            //高度
            string shwowHeight = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_show_height);
            if (string.IsNullOrEmpty(shwowHeight))
            {
                this.ShowItemSizeHeight = 70;
            }
            else
            {
                this.ShowItemSizeHeight = shwowHeight.ConvertObjectToInt();
            }

            // The child cell is 12 taller than the item, so the default height 70 gives 82.
            this.ShowChildHeight = this.ShowItemSizeHeight + 12;

            //设置品项字体大小
            string itemShowFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_name_fontsize);
            // Name font defaults to 16 and price font to 14 when their settings are empty.
            if (string.IsNullOrEmpty(itemShowFontSize))
            {
                this.ItemNameFontSize = 16;
            }
            else
            {
                this.ItemNameFontSize = itemShowFontSize.ConvertObjectToInt();
            }

            //设置价格字体大小
            string itemShowPriceFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_price_fontsize);
            if (string.IsNullOrEmpty(itemShowPriceFontSize))
            {
                this.ItemPriceFontSize = 14;
            }
            else
            {
                this.ItemPriceFontSize = itemShowPriceFontSize.ConvertObjectToInt();
            }
        }

        /// <summary>
        /// 获取到优惠数据 ,记录 增加品项商品数量
        /// </summary>
        /// <param name="couponVerificationNo"></param>
        private void getDiscontCouponList(string couponVerificationNo)
        {
            // Returns early on a null or empty list, so no item is added.
            List<bill_coupon_verification_record> billcouponModelList = ThirdPartyCouponVerification.getDishesYqjlList(couponVerificationNo);

            if (billcouponModelList == null || billcouponModelList.Count == 0)
            {
                return;
            }

            foreach (var billCouponModel in billcouponModelList)
            {
                // Only dish coupons add items; tg_type 1 matches the category, 2 the item number
                // and 3 the item name.
                if (billCouponModel.i_coupon_type == 1) //菜品券
                {
                    switch (billCouponModel.i_tg_type)
                    {
                        case 1:
                            // FirstOrDefault may yield null; with an unknown tg_type
                            // ProductInfoModel keeps its previous value, and the item is still added
                            // in both cases.
                            ProductInfoModel = _mixProductInfoModelList.FirstOrDefault(x => x.TypeNo == billCouponModel.v_gl_no);
                            break;
                        case 2:
                            ProductInfoModel = _mixProductInfoModelList.FirstOrDefault(x => x.No == billCouponModel.v_gl_no);
                            break;
                        case 3:
                            ProductInfoModel = _mixProductInfoModelList.FirstOrDefault(x => x.Name == billCouponModel.v_gl_name);
                            break;
                    }

                    //添加点菜
                    AddOrEditOperatoCommData_Click(billCouponModel);
                }
            }
        }

        /// <summary>
        /// 由于TouchDown 机制不是单击而是下压触发的事件，当快速滑动的时候
        /// 减少GD页面响应双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataGridPreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Walks up the visual tree from the touched element until it reaches a cell or a
            // column header. A header ends the walk, and the check below then returns without
            // selecting anything.
            var hit = e.OriginalSource as DependencyObject;
            while (hit != null && !(hit is DataGridCell) && !(hit is System.Windows.Controls.Primitives.DataGridColumnHeader))
            {
                hit = VisualTreeHelper.GetParent(hit);
            }

            if (hit == null || !(hit is DataGridCell))
            {
                return;
            }
            //通过间隔时间500毫秒判定为是Double点击事件
            if (unchecked((uint)(e.Timestamp - m_lastTouchTimestamp)) < 500)
            {
                btn_UpdateItem_Click();
                // Resetting to 0 stops a third quick touch from pairing with the second as another
                // double touch.
                m_lastTouchTimestamp = 0;
                return;
            }
            try
            {
                DataGridCell cell = hit as DataGridCell;
                DataGridCellInfo dcInfo = new DataGridCellInfo(cell);
                DataRowView dv = dcInfo.Item as DataRowView;
                if (dv != null)
                {
                    DataRow row = dv.Row;
                    DataTable table = row.Table;
                    // The row's index in the DataTable is used as the index into PrestoreItemList,
                    // so the grid's table rows must stay in the same order as that list. Any
                    // exception here, such as an index out of range, is ignored and the selection
                    // keeps its previous value.
                    int rowIndex = table.Rows.IndexOf(row);
                    PrestoreItemSelect = this.PrestoreItemList[rowIndex];
                }
            }
            catch
            {

            }
            // The timestamp is recorded even when no row could be selected, so the next touch is
            // still measured from this one.
            m_lastTouchTimestamp = e.Timestamp;
        }

        private void ResetScrollValue()
        {
            // Only scrolls when the list has items. It expects the grid's first visual child to be
            // a Decorator that wraps the ScrollViewer; with any other template one of the casts
            // yields null and nothing scrolls.
            if (this.PrestoreItemList.Count > 0)
            {
                //滚动到下方
                Decorator decorator = VisualTreeHelper.GetChild(dataGridSelectItemList, 0) as Decorator;
                if (decorator != null)
                {
                    ScrollViewer scroll = decorator.Child as ScrollViewer;
                    if (scroll != null)
                        scroll.ScrollToEnd();
                }
            }
        }

        private bool itemEqualPrestoreItemModel(PrestoreItemModel m)
        {
            // Match test used to find the row last selected: a model with no BillPrestoreItem
            // never matches; otherwise its v_dishes_key must equal _lastSelectedItemId.
            if (m.BillPrestoreItem == null)
            {
                return false;
            }
            if (m.BillPrestoreItem.v_dishes_key == this._lastSelectedItemId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 等待滑动停止两秒后执行
        /// </summary>
        private void WaitScrollStop()
        {
            // Blocks the calling thread, checking every 500 ms until more than two seconds have
            // passed since _lastKeyInputTime. For example, with the last input at time t,
            // ScrollStopped runs at the first check after t+2s, which can be up to about 2.5 s
            // after t.
            while (true)
            {
                if (_lastKeyInputTime.AddSeconds(2) >= DateTime.Now)
                {
                    System.Threading.Thread.Sleep(500);
                }
                else
                {
                    ScrollStopped();
                    _isKeyScanning = false;
                    break;
                }
            }
            _isKeyScanning = false;
        }

        /// <summary>
        /// 鼠标手势执行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WrapPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        // 第二次防护
        /// <summary>
        /// 鼠标事件执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point mouseDown;
            Point mouseUp;
            // Only mouse events raised from a stylus are examined; a plain mouse press has no
            // StylusDevice and passes through untouched.
            if (e.StylusDevice != null)
            {
                mouseDown = e.StylusDevice.GetPosition(this);

                mouseUp = e.GetPosition(this);

                // If the stylus position and the mouse position differ, the press is marked
                // handled, so controls in the window never receive it.
                if (mouseDown.X != mouseUp.X || mouseDown.Y != mouseUp.Y)
                {
                    e.Handled = true;
                }
            }
        }
    }
}

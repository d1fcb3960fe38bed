/*
 * Connects this order window's button captions and key commands to its order actions, and drives a
 * product picker in which a paged bar of sub-category tiles filters the product list. The bar's
 * current width sets how many tiles fit on a page. Key presses in the search box start a
 * background task, which is not started again while _isBusy is set, and the search itself is
 * handed back to the UI thread through the Dispatcher. Layout sizes come from the primary screen
 * width through the shared _zoom factor, which is set before tile sizes are derived, and device
 * settings can override those sizes. Paging shares _currentPage and _totalPages between the arrow
 * buttons and UpdateXListGoodType, and selection shares SelectGoodType and _lastSelectGoodType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using ElmeVia.Modules;
using ElmeVia.Common;
using GarviTro.Common;
using ElmeVia.Modules.CheckoutManager;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Data;
using System.Windows.Threading;
using VeltaVia.Modules.ForegroundManager;
using System.Windows.Media.Effects;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        private void __init_UI()
        {
            // Each caption is replaced with what loadShortCutKeysDic returns for the button's
            // FunctionCode and current caption, with the same argument 1 that responseShortcutKey
            // receives below, so the captions are computed from whatever text the buttons hold
            // when this runs.
            btnAdd.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnAdd.FunctionCode, btnAdd.Content.ToString(), 1);
            btnDec.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnDec.FunctionCode, btnDec.Content.ToString(), 1);
            btnDel.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnDel.FunctionCode, btnDel.Content.ToString(), 1);
            btnUpdate.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnUpdate.FunctionCode, btnUpdate.Content.ToString(), 1);
            btnGive.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnGive.FunctionCode, btnGive.Content.ToString(), 1);
            btnReturn.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnReturn.FunctionCode, btnReturn.Content.ToString(), 1);
            btnChangeRoom.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnChangeRoom.FunctionCode, btnChangeRoom.Content.ToString(), 1);
            btnReplace.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnReplace.FunctionCode, btnReplace.Content.ToString(), 1);
            btnUpClick.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnUpClick.FunctionCode, btnUpClick.Content.ToString(), 1);
            btnAddClick.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnAddClick.FunctionCode, btnAddClick.Content.ToString(), 1);
            // The place-order caption is emptied first, so loadShortCutKeysDic receives an empty
            // caption for this button instead of the text it had.
            btnPlaceOrder.Content = "";
            btnPlaceOrder.Content = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.loadShortCutKeysDic(btnPlaceOrder.FunctionCode, btnPlaceOrder.Content.ToString(), 1);
        }

        /// <summary>
        /// 窗体快捷键
        /// </summary>
        /// <param name="e"></param>
        private void __receiveAndHandlePluginKeyOperation(string e)
        {
            // A null key string is ignored before any lookup is made.
            if (e == null) return;
            // responseShortcutKey turns the raw key text into a command tag; a blank result means
            // the key has no command here and nothing runs.
            string _command = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.responseShortcutKey(e, 1);
            if (string.IsNullOrWhiteSpace(_command)) return;
            switch (_command)
            {
                // Execute goes straight to _GideOrder_Click, while Operate passes through
                // BtnPlaceOrder_Click, which first requires ProductInfoModel. BtnPlaceOrder_Click
                // and btnDel_Click never read their arguments, which is why null can be passed to
                // them.
                case KeyBoardOperateTag.OrderInformationSettingsAdd: AddOrReduceItemAmount(true); break;
                case KeyBoardOperateTag.OrderInformationSettingsDec: AddOrReduceItemAmount(false); break;
                case KeyBoardOperateTag.OrderInformationSettingsDelete: RemovePackage(); break;
                case KeyBoardOperateTag.OrderInformationSettingsUpdate: EditItem(); break;
                case KeyBoardOperateTag.OrderInformationSettingsGive: GideItem_MouseDoubleClick(); break;
                case KeyBoardOperateTag.OrderInformationSettingsReturn: GideItem_MouseDoubleClickL(); break;
                case KeyBoardOperateTag.OrderInformationSettingsChangeRoom: btnTransferItemMethod(); break;
                case KeyBoardOperateTag.OrderInformationSettingsReplace: AddNextBellPeopple(false); break;
                case KeyBoardOperateTag.OrderInformationSettingsExecute: _GideOrder_Click(null, null); break;
                case KeyBoardOperateTag.OrderInformationSettingsOperate: BtnPlaceOrder_Click(null, null); break;
                /*清空订单*/ case KeyBoardOperateTag.OrderInformationSettingsClear: btnDel_Click(null, null); break;
                // Any tag without a case here is ignored.
                default: break;
            }
        }


        #region 方法

        /// <summary>
        /// 小类选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbSubClasss_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// 小类选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Change_Click(object sender, MouseButtonEventArgs e)
        {
            // Only a WrapPanel sender is handled; any other sender returns without setting
            // e.Handled, so the click keeps routing.
            WrapPanel _wc = sender as WrapPanel;
            if (_wc == null) { return; }
            if (_wc != null && _wc.DataContext != null)
            {
                Point down = new Point();
                Point up = new Point();
                if (_wc != null)
                {
                    if (e.StylusDevice != null)
                    {
                        up = e.StylusDevice.GetPosition(this);
                    }
                    else
                    {
                        up = e.GetPosition(this);
                    }
                    down = e.GetPosition(this);
                    // The tile's DataContext is cast to GoodTypeItem; when the DataContext is
                    // null, SelectGoodType keeps its earlier value and the list below is rebuilt
                    // for that earlier type.
                    SelectGoodType = _wc.DataContext as GoodTypeItem;
                }
            }

            // A null here comes from a DataContext of another type, or from no DataContext and no
            // earlier selection, and leaves both the highlight and the product list unchanged.
            if (SelectGoodType == null)
            {

                return;
            }
            // The new sub-category is flagged as selected and the previous one, held in
            // _lastSelectGoodType, is cleared, so one tile stays highlighted.
            SelectGoodType.IsSelect = true;
            if (_lastSelectGoodType != null)
            { _lastSelectGoodType.IsSelect = false; }
            _lastSelectGoodType = SelectGoodType;

            //绑定集合数据
            if (_allProductInfoList != null)
            { _allProductInfoList = _allProductInfoList.OrderBy(a => a.ShotNum).ToList(); }
            // GoodType -1 is the "all" entry. It gathers products only for the types in
            // GoodTypeList, which is the current page of sub-categories, and skips the -1 entry
            // itself. It then sorts the combined list by ShotNum.
            if (SelectGoodType.GoodType == -1)//查找全部
            {
                // Example: if the page holds the "all" entry plus types 3 and 5, products of type
                // 3 and then type 5 are appended, and the final sort by ShotNum interleaves them.
                List<AllProductInfoModel> _ProductList = new List<AllProductInfoModel>();
                foreach (var item in this.GoodTypeList)
                {
                    if (item.GoodType != -1)
                        _ProductList.AddRange(_allProductInfoList.Where(a => a.Type == item.GoodType).ToList());
                }
                if (_ProductList != null)
                {
                    _ProductList = _ProductList.OrderBy(a => a.ShotNum).ToList();
                }
                this.AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(_ProductList);
            }
            else if (SelectGoodType.GoodType == 2)//查套行
            {
                // Type 2 has its own branch but filters and sorts exactly as the general branch
                // would for GoodType 2.
                List<AllProductInfoModel> _ProductList = _allProductInfoList.Where(a => a.Type == 2).ToList();
                if (_ProductList != null)
                {
                    _ProductList = _ProductList.OrderBy(a => a.ShotNum).ToList();
                }
                // Assigning a new ObservableCollection replaces the bound list as a whole rather
                // than editing the old one.
                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(_ProductList);
            }
            else //查其他
            {
                List<AllProductInfoModel> _ProductList = this._allProductInfoList.Where(a => a.Type == SelectGoodType.GoodType).ToList();
                if (_ProductList != null)
                {
                    _ProductList = _ProductList.OrderBy(a => a.ShotNum).ToList();
                }
                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(_ProductList);
            }
            // Marking the event handled stops it from routing further, and this is reached only
            // once a type has been applied.
            e.Handled = true;
        }

        /// <summary>
        /// 小类选项-向左移动小类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTurnLeft_Click(object sender, RoutedEventArgs e)
        {
            // _currentPage is a 1-based page number for the sub-category bar. Page 1 is the lower
            // bound, and _totalPages, the page count set in UpdateXListGoodType, is the upper
            // bound.
            if (this._currentPage <= 1)
            {
                return;
            }
            this._currentPage -= 1;
            UpdateXListGoodType();
        }
        /// <summary>
        /// 小类选项-向右移动小类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTurnRight_Click(object sender, RoutedEventArgs e)
        {
            // _totalPages is recomputed only in UpdateXListGoodType, so this limit reflects the
            // bar width at the last update.
            if (this._currentPage >= _totalPages)
            {
                return;
            }
            this._currentPage += 1;
            UpdateXListGoodType();
        }
        /// <summary>
        /// 更新小类列表
        /// </summary>
        private void UpdateXListGoodType()
        {
            // With an empty sub-category list the page is forced to 0, so Take(0) yields an empty
            // page and the page count below comes out 0.
            if (this._allGoodTypeItems == null || this._allGoodTypeItems.Count == 0)
            {
                this._currentPage = 0;
            }
            // The width is divided by 112 per tile and one is subtracted. Example: a width of 900
            // gives 900 / 112 = 8.04, floored to 8, minus 1 = 7 tiles per page.
            double ListBoxsActualWidth = this.listBoxsTabItem.ActualWidth;
            double ItemOne = ListBoxsActualWidth / 112;
            int ItemSum = (int)Math.Floor(ItemOne) - 1;
            // Take then Skip cuts out one page: for page 2 at 7 per page, Take(14).Skip(7) yields
            // items 8 through 14, and the last page may hold fewer.
            this.GoodTypeList = new List<GoodTypeItem>(this._allGoodTypeItems.Take(ItemSum * this._currentPage).Skip(ItemSum * (this._currentPage - 1)));

            // The page count rounds up: 20 items at 7 per page gives 20 / 7 = 2 with remainder 6,
            // so 3 pages, while 21 items give exactly 3.
            if (this._allGoodTypeItems.Count % ItemSum == 0)
                this._totalPages = this._allGoodTypeItems.Count / ItemSum;
            else
                this._totalPages = this._allGoodTypeItems.Count / ItemSum + 1;
            // The first tile of the new page becomes the ListBox selection and SelectGoodType, but
            // IsSelect, _lastSelectGoodType and the product list change only in Change_Click.
            if (GoodTypeList != null && GoodTypeList.Count > 0)
            {
                listBoxsTabItem.SelectedItem = GoodTypeList[0];
                this.SelectGoodType = GoodTypeList[0];
            }
        }

        /// <summary>
        /// 商品列表双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllProductInfoModelList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        private void TxtSearch_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Every key press stores its time in m_lastSearchInputTime, whether or not a new
            // background task is started.
            m_lastSearchInputTime = DateTime.Now;
            _BackGroundDoInput();
            // Focus is put back on the search box after each key.
            txtSearch.GetFocus();
        }
        private void _BackGroundDoInput()
        {
            // _isBusy stops a second waiting task from starting while one is already running,
            // so further key presses only refresh the timestamp.
            if (_isBusy) return;//正在收单，继续忙别的
            _isBusy = true;
            // Setting _isBusy before StartNew, rather than inside the task, closes the gap in
            // which a quick second key press could start another task.
            Task.Factory.StartNew(PerformSearchIfCompleted);
        }//监听输入状态

        private void _mainDoInputMethod()
        {
            // DoSearch is queued on the window's Dispatcher at Background priority, so it runs on
            // the UI thread, where WPF controls may be touched, after pending higher-priority
            // input and rendering work.
            base.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(DoSearch));
        }

        private void ZENRAREN_OnClosing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 判断下单是否需要验证上位机
        /// </summary>
        private bool _IsNeedConfirmLowerComputer()
        {
            // Outcome: setting "0" on a LowerComputerStandardE build gives true only when the
            // consumption setting is also "0". Setting "0" on any other build gives false. Any
            // other value, including empty or missing, gives true.
            string _isPlaceOrderNoUpperBell = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_place_an_order_no_upper_bell);
            if (!string.IsNullOrEmpty(_isPlaceOrderNoUpperBell) && _isPlaceOrderNoUpperBell == "0")
            {
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.LowerComputerStandardE)
                {
                    //是下位机
                    string _isConsumptionItemSetValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                    if (_isConsumptionItemSetValue != null && _isConsumptionItemSetValue == "0")
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// 调整房态需要
        /// </summary>
        private void _initRoomTableResolutionForAdjust()
        {
            // Any exception in this block is swallowed, so the sizes assigned before it remain,
            // the rest keep their old values, and the product tile sizes are not refreshed.
            try
            {
                // Scaling only grows above a 1366-wide screen. At 1920 the factor is about 1.405,
                // which gives a font of about 18.3 and bars of about 63.2. At 1366 or less,
                // _zoom keeps its existing value.
                if ((SystemParameters.PrimaryScreenWidth > 1366))
                {
                    this._zoom = (SystemParameters.PrimaryScreenWidth / 1366);
                }
                // Each size is kept in a m_last field, and the bound property is assigned only
                // when the new value differs. Example at _zoom 1: font 13, bar heights 45.
                double _newSubClasFontSize = this._zoom * 13;
                if (this.m_lastSubClassFontSize != _newSubClasFontSize)
                {
                    this.m_lastSubClassFontSize = this._zoom * 13;
                    this.SubClasFontSize = this._zoom * 13;
                }
                _newSubClasFontSize = this._zoom * 45;
                if (this.m_lastSubClassBarHeight != _newSubClasFontSize)
                {
                    this.m_lastSubClassBarHeight = this._zoom * 45;
                    this.SubClassBarHeight = this._zoom * 45;
                }

                // The selected bar height is computed like the bar height but tracked in its own
                // field, and the inner bar is 10 less, e.g. 63.25 - 10 = 53.25 at a 1920 width or
                // 35 at _zoom 1.
                _newSubClasFontSize = this._zoom * 45;
                if (this.m_lastSubSelectedClassBarHeight != _newSubClasFontSize)
                {
                    this.m_lastSubSelectedClassBarHeight = this._zoom * 45;
                    this.SubSelectedClassBarHeight = this._zoom * 45;
                    this.SubSelectedClassBar = this.SubSelectedClassBarHeight - (10);
                }
                // Tile sizes depend on _zoom, so they are recalculated after the factor is
                // updated.
                _initMerchandiseResolutionForAdjust();
            }
            catch
            {
            }
        }

        private void BtnSet_OnClick(object sender, RoutedEventArgs e)
        {
            // The settings window is shown modally, with the current window as owner and
            // isSelfHelp set, and nothing here reloads layout or settings after it closes.
            BusinessParameterSetting.ParameterSetting.RoomTableSettingWindow _window = new BusinessParameterSetting.ParameterSetting.RoomTableSettingWindow();
            _window.Owner = PublicVariables.CurrentWindow;
            _window.isSelfHelp = true;
            _window.ShowDialog();
        }

        /// <summary>
        /// 点击下单
        /// </summary>
        private void BtnPlaceOrder_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected product a tip is shown and no order is placed; otherwise ordering
            // goes through _GideOrder_Click.
            if (ProductInfoModel == null)
            {
                MessageBoxHelper.ShowTip("", "");
            }
            else
            {
                _GideOrder_Click(null, null);
            }
        }

        /// <summary>
        /// 调整商品高度-宽度-编号-价格-名称字体-价格字体
        /// </summary>
        /// <returns></returns>
        private void _initMerchandiseResolutionForAdjust()
        {
            // Any exception ends the adjustment silently, and whatever sizes were assigned up to
            // that point remain.
            try
            {
                //是否显示商品编号
                string _isShowItemNo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_no);
                Visibility _isShowItemNoTemp = Visibility.Visible;
                // Only the exact setting "0" hides the number; null, empty or any other value
                // shows it. Hidden, unlike Collapsed, keeps the space the number occupies.
                if (_isShowItemNo == "0")
                {
                    _isShowItemNoTemp = Visibility.Hidden;
                }
                else
                {
                    _isShowItemNoTemp = Visibility.Visible;
                }
                if (this.ShowItemNo != _isShowItemNoTemp)
                {
                    this.ShowItemNo = _isShowItemNoTemp;
                }
                //是否显示商品价格
                string _isShowItemPrice = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_price);
                // The price follows the same rule and reuses the same Visibility variable.
                if (_isShowItemPrice == "0")
                {
                    _isShowItemNoTemp = Visibility.Hidden;
                }
                else
                {
                    _isShowItemNoTemp = Visibility.Visible;
                }
                if (this.ShowItemPrice != _isShowItemNoTemp)
                {
                    this.ShowItemPrice = _isShowItemNoTemp;
                }
                //商品宽度
                double _itemWidth = 0;
                string _newSubClasFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_show_width);
                // An empty width setting falls back to 120 × _zoom, about 168.7 at a 1920 width; a
                // stored value is converted with ConvertObjectToInt and used without _zoom.
                if (string.IsNullOrEmpty(_newSubClasFontSize))
                {
                    _itemWidth = 120 * this._zoom;
                }
                else
                {
                    _itemWidth = _newSubClasFontSize.ConvertObjectToInt();
                }

                if (this.ItemRectWidth != _itemWidth)
                {
                    this.ItemRectWidth = _itemWidth;
                }

                // Each child slot is 12 wider than the tile, e.g. a 120 tile gives 132.
                double _ShowChildWidth = this.ItemRectWidth + 12;
                if (this.ItemRectWidth != _ShowChildWidth)
                {
                    this.ShowChildWidth = _ShowChildWidth;
                }

                //商品高度
                string _itemHeight = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_show_height);
                // Height follows the width rule with a default of 70 × _zoom, about 98.4 at 1920,
                // held in the same _itemWidth variable; the child slot adds 10, giving about
                // 108.4.
                if (string.IsNullOrEmpty(_itemHeight))
                {
                    _itemWidth = 70 * this._zoom;
                }
                else
                {
                    _itemWidth = _itemHeight.ConvertObjectToInt();
                }

                if (this.ItemRectHeight != _itemWidth)
                {
                    this.ItemRectHeight = _itemWidth;
                }
                double _ShowChildHeight = this.ItemRectHeight + 10;
                if (this.ShowChildHeight != _ShowChildHeight)
                {
                    this.ShowChildHeight = _ShowChildHeight;
                }

                int _itemFontSize = 0;
                //商品名称字体
                string _itemNameFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_name_fontsize);
                // Name and price fonts default to 16 and 14 when unset and, unlike the tile sizes,
                // are not multiplied by _zoom.
                if (string.IsNullOrEmpty(_itemNameFontSize))
                {
                    _itemFontSize = 16;
                }
                else
                {
                    _itemFontSize = _itemNameFontSize.ConvertObjectToInt();
                }

                if (this.ItemNameFontSize != _itemFontSize)
                {
                    this.ItemNameFontSize = _itemFontSize;
                }
                //商品价格字体
                string _itemPriceFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_item_price_fontsize);
                if (string.IsNullOrEmpty(_itemPriceFontSize))
                {
                    _itemFontSize = 14;
                }
                else
                {
                    _itemFontSize = _itemPriceFontSize.ConvertObjectToInt();
                }

                if (this.ItemPriceFontSize != _itemFontSize)
                {
                    this.ItemPriceFontSize = _itemFontSize;
                }
            }
            catch
            {
            }
        }
        #endregion
        /// <summary>
        /// 清空订单：确认后删除本操作员的登单并刷新列表
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Declining the confirmation returns before anything is deleted.
            if (!MessageBoxHelper.ShowDialog("确定要清空订单吗?", "提示"))
            {
                return;
            }
            DeleteCurrentUserPrestoreItems();
            // The list is reloaded only after DeleteCurrentUserPrestoreItems returns, so it is
            // read after the delete.
            GetPrestoreItemList();
        }
    }
}

/*
 * Drives the room-board filters of the front-desk window. It builds the row of room-state counters
 * and rebuilds the shown room list whenever a state, area, room type, guest source or occupancy
 * choice changes. It also handles room-number and door-card lookup and mouse presses on room
 * tiles. Every selection handler unmarks the previously tracked item, marks the new one, and
 * replaces RoomInforClassList with a new collection that listSelectRoomInfo builds from
 * allRoomModelList, so filters never stack on an already narrowed list. RefreshRoomStateData
 * instead narrows the list currently shown. Double-clicking a tile opens a modal check-in or
 * consumption window, chosen by the room's i_status, and reloads rooms through GetRsRoomList
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.SmartDoorCardLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;
using VeltaVia.Views.FrontDeskViews.HandOperation;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// GuestRoomManagerWinodw.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
        #region 加载数据
        /// <summary>
        /// 加载房间状态
        /// </summary>
        private void LoadRoomState()
        {
            // Builds seven counter rows in a fixed display order, each counted once from
            // allRoomModelList. Pk is the value that listSelectRoomInfo and RefreshRoomStateData
            // compare against i_status, and -1 marks the row that applies no state filter.
            List<GuestRoomStateClass> guestRoomStatelists = new List<GuestRoomStateClass>();


            GuestRoomStateClass guestRoomState = new GuestRoomStateClass();
            // Pk -1 is the catch-all row: both filter methods skip state filtering unless Pk is
            // above -1, and its count is the whole list, e.g. 40 rooms gives 40.
            guestRoomState.Pk = -1;

            guestRoomState.RoomNum = allRoomModelList.Count();
            guestRoomState.RoomState = "所有房间";
            guestRoomState.StateColor = "#858585";
            guestRoomState.IsSelect = false;
            guestRoomStatelists.Add(guestRoomState);

            guestRoomState = new GuestRoomStateClass();
            guestRoomState.Pk = 0;

            guestRoomState.RoomNum = allRoomModelList.Where(p => p.RoomInfoModel.i_status == (int)RoomTableState.TableStateKongXian).ToList().Count();
            guestRoomState.RoomState = "未清洁";
            guestRoomState.StateColor = "#FF4700";
            guestRoomState.IsSelect = false;
            guestRoomStatelists.Add(guestRoomState);

            guestRoomState = new GuestRoomStateClass();
            guestRoomState.Pk = 4;

            guestRoomState.RoomNum = allRoomModelList.Where(p => p.RoomInfoModel.i_status == (int)RoomTableState.TableStateYuDing).ToList().Count();
            guestRoomState.RoomState = "已清洁";
            guestRoomState.StateColor = "#006E1C";
            guestRoomState.IsSelect = false;
            guestRoomStatelists.Add(guestRoomState);

            guestRoomState = new GuestRoomStateClass();
            guestRoomState.Pk = 1;

            guestRoomState.RoomNum = allRoomModelList.Where(p => p.RoomInfoModel.i_status == (int)RoomTableState.TableStateZaiZhu).ToList().Count();
            guestRoomState.RoomState = "在住";
            guestRoomState.StateColor = "#FF4200";
            guestRoomState.IsSelect = false;
            guestRoomStatelists.Add(guestRoomState);

            guestRoomState = new GuestRoomStateClass();
            guestRoomState.Pk = 3;

            guestRoomState.RoomNum = allRoomModelList.Where(p => p.RoomInfoModel.i_status == (int)RoomTableState.TableStateTuiKe).ToList().Count();
            guestRoomState.RoomState = "预订";
            guestRoomState.StateColor = "Blue";
            guestRoomState.IsSelect = false;
            guestRoomStatelists.Add(guestRoomState);

            guestRoomState = new GuestRoomStateClass();
            guestRoomState.Pk = 5;

            guestRoomState.RoomNum = allRoomModelList.Where(p => p.RoomInfoModel.i_status == (int)RoomTableState.TableStateWeiXiu).ToList().Count();
            guestRoomState.RoomState = "维修";
            guestRoomState.StateColor = "#FF7000";
            guestRoomState.IsSelect = false;
            guestRoomStatelists.Add(guestRoomState);


            guestRoomState = new GuestRoomStateClass();
            guestRoomState.Pk = 6;
            // Unlike the other rows, which count by i_status, this row's count comes from the
            // is_trusteeship flag.
            guestRoomState.RoomNum = allRoomModelList.Where(p => p.RoomInfoModel.is_trusteeship == 1).ToList().Count();
            guestRoomState.RoomState = "代开";
            guestRoomState.StateColor = "#007C6F00";
            guestRoomState.IsSelect = false;
            guestRoomStatelists.Add(guestRoomState);


            // A new ObservableCollection replaces the bound list wholesale. The first row, the
            // catch-all, is preselected so no state filter applies at first.
            this.GuestRoomStateList = new ObservableCollection<GuestRoomStateClass>(guestRoomStatelists);
            this.SelectGuestRoomStateModel = this.GuestRoomStateList[0];

        }

        /// <summary>
        /// 刷新房间状态
        /// </summary>
        private void RefreshRoomStateData()
        {
            // There is nothing to recount before LoadRoomState has built the rows.
            if (GuestRoomStateList == null || GuestRoomStateList.Count == 0)
            {
                return;
            }
            //房间状态数量处理
            foreach (var item in GuestRoomStateList)
            {
                GuestRoomStateClass tempGuestRoomStateModel = item;
                //-1为全部
                if (tempGuestRoomStateModel.Pk > -1)
                {
                    // Every row except the catch-all is recounted as the rooms whose i_status
                    // equals its Pk; the catch-all keeps the count set at load.
                    tempGuestRoomStateModel.RoomNum = allRoomModelList
                        .Where(p => p.RoomInfoModel.i_status == tempGuestRoomStateModel.Pk).ToList().Count();
                }
            }

            // Unlike listSelectRoomInfo, this narrows the list currently shown rather than
            // allRoomModelList, applying state, area and type in turn; guest source and occupancy
            // are not reapplied. The empty catch swallows any failure and leaves
            // RoomInforClassList at whichever stage was reached.
            try
            {
                //按房间状态处理
                if (RoomInforClassList == null || RoomInforClassList.Count == 0)
                {
                    // An empty shown list is left as it is, since filtering can only remove rooms.
                    return;
                }
            
                // Only a chosen state other than the catch-all narrows the list.
                if (SelectGuestRoomStateModel != null && SelectGuestRoomStateModel.Pk > -1)
                {
                    //按房型状态处理
                    var tempRoomInfoClassList = RoomInforClassList.Where(p => p.RoomInfoModel.i_status
                                                                              == SelectGuestRoomStateModel.Pk)
                        .ToList();
                    // Each stage publishes a fresh collection, even an empty one, so the next
                    // stage filters what the previous one kept. For example, 12 shown rooms with 5
                    // in the chosen state and 2 of those in the chosen area leaves 2.
                    if (tempRoomInfoClassList != null && tempRoomInfoClassList.Count > 0)
                    {
                        RoomInforClassList = new ObservableCollection<RoomInforClass>(tempRoomInfoClassList);
                    }
                    else
                    {
                        RoomInforClassList = new ObservableCollection<RoomInforClass>();
                    }
                }


                //按房间位置处理
                if (SelectRoomAreaModel != null && SelectRoomAreaModel.AreaModel.pk > 0)
                {
                    // Area and room type count as chosen only when pk > 0, whereas state uses Pk >
                    // -1, so an area or type with pk 0 or below applies no filter.
                    List<RoomInforClass> tempRoomInfoClassList = RoomInforClassList
                        .Where(p => p.RoomInfoModel.i_czqy_pk == SelectRoomAreaModel.AreaModel.pk).ToList();
                    if (tempRoomInfoClassList != null && tempRoomInfoClassList.Count > 0)
                    {
                        RoomInforClassList = new ObservableCollection<RoomInforClass>(tempRoomInfoClassList);
                    }
                    else
                    {
                        RoomInforClassList = new ObservableCollection<RoomInforClass>();
                    }
                }

                //按房型处理
                if (SelectRoomTypeModel != null && SelectRoomTypeModel.RoomTypeModel.pk > 0)
                {
                    List<RoomInforClass> tempRoomInfoClassList = RoomInforClassList
                        .Where(p => p.RoomInfoModel.i_czlx_pk == SelectRoomTypeModel.RoomTypeModel.pk).ToList();
                    if (tempRoomInfoClassList != null && tempRoomInfoClassList.Count > 0)
                    {
                        RoomInforClassList = new ObservableCollection<RoomInforClass>(tempRoomInfoClassList);
                    }
                    else
                    {
                        RoomInforClassList = new ObservableCollection<RoomInforClass>();
                    }
                }

            }
            catch
            {

            }



        }
        #endregion

        #region 查询房间

        #region 查询事件
        /// <summary>
        /// 展开状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GuestRoomStateImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the state list and swaps the arrow image: a right arrow when collapsed, a
            // down arrow when shown.
            if (listBoxRoomState.Visibility == Visibility.Visible)
            {
                listBoxRoomState.Visibility = Visibility.Collapsed;
                GuestRoomStateImage.Source = new BitmapImage(new Uri("/Images/ToRightWhite.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                listBoxRoomState.Visibility = Visibility.Visible;
                GuestRoomStateImage.Source = new BitmapImage(new Uri("/Images/ToDownWhite.png", UriKind.RelativeOrAbsolute));
            }

        }

        /// <summary>
        /// 展开楼层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GuestFloorListImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same toggle as for the state list, applied to the floor list.
            if (listBoxFloorList.Visibility == Visibility.Visible)
            {
                listBoxFloorList.Visibility = Visibility.Collapsed;
                GuestFloorListImage.Source = new BitmapImage(new Uri("/Images/ToRightWhite.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                listBoxFloorList.Visibility = Visibility.Visible;
                GuestFloorListImage.Source = new BitmapImage(new Uri("/Images/ToDownWhite.png", UriKind.RelativeOrAbsolute));
            }

        }
        /// <summary>
        /// 房间类型菜单开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoomTypeImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same toggle again, applied to the room type list.
            if (listBoxRoomType.Visibility == Visibility.Visible)
            {
                listBoxRoomType.Visibility = Visibility.Collapsed;
                RoomTypeImage.Source = new BitmapImage(new Uri("/Images/ToRightWhite.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                listBoxRoomType.Visibility = Visibility.Visible;
                RoomTypeImage.Source = new BitmapImage(new Uri("/Images/ToDownWhite.png", UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// 房间状态菜单改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxRoomState_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

            // Clears the highlight of the previously selected row. The lookup is by reference, so
            // it finds the same object that _guestRoomState tracks.
            if (_guestRoomState != null)
            {
                var _tempPayTypeClass = GuestRoomStateList
                    .FirstOrDefault(p => p == _guestRoomState);

                _tempPayTypeClass.IsSelect = false;
            }


            // A cleared selection stops here, after the old row is unmarked but before
            // refiltering, and _guestRoomState still points at the old row.
            if (SelectGuestRoomStateModel == null)
            {
                return;
            }
            _guestRoomState = SelectGuestRoomStateModel;
            var tempGuestRoomStateClass = GuestRoomStateList
                .FirstOrDefault(p => p == SelectGuestRoomStateModel);

            if (tempGuestRoomStateClass != null)
            {
                tempGuestRoomStateClass.IsSelect = true;
            }

            // Refilters from allRoomModelList so that state, area, type, guest source and
            // occupancy apply together rather than on top of the previous result.
            RoomInforClassList = new ObservableCollection<RoomInforClass>(listSelectRoomInfo(allRoomModelList));
        }
        /// <summary>
        /// 楼层改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxFloorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same highlight bookkeeping as for the state list, tracked in _roomAreaClassClass.
            if (_roomAreaClassClass != null)
            {
                var _tempPayTypeClass = RoomAreaClassList
                    .FirstOrDefault(p => p == _roomAreaClassClass);

                _tempPayTypeClass.IsSelect = false;
            }


            if (SelectRoomAreaModel == null)
            {
                return;
            }
            _roomAreaClassClass = SelectRoomAreaModel;
            var tempRoomAreaClass = RoomAreaClassList
                .FirstOrDefault(p => p == SelectRoomAreaModel);

            if (tempRoomAreaClass != null)
            {
                tempRoomAreaClass.IsSelect = true;
            }


            // Refilters from the full list with every current condition.
            RoomInforClassList = new ObservableCollection<RoomInforClass>(listSelectRoomInfo(allRoomModelList));
        }

        /// <summary>
        /// 房间改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxRoomType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same highlight bookkeeping, tracked in _roomTypeClassClass.
            if (_roomTypeClassClass != null)
            {
                var _tempPayTypeClass = RoomTypeClassList
                    .FirstOrDefault(p => p == _roomTypeClassClass);

                _tempPayTypeClass.IsSelect = false;
            }


            if (SelectRoomTypeModel == null)
            {
                return;
            }
            _roomTypeClassClass = SelectRoomTypeModel;
            var tempRoomTypeClass = RoomTypeClassList
                .FirstOrDefault(p => p == SelectRoomTypeModel);

            if (tempRoomTypeClass != null)
            {
                tempRoomTypeClass.IsSelect = true;
            }

            RoomInforClassList = new ObservableCollection<RoomInforClass>(listSelectRoomInfo(allRoomModelList));
        }

        /// <summary>
        /// 房客来源条件改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTouristSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection bookkeeping is needed here, because listSelectRoomInfo reads the
            // combo's SelectedIndex directly.
            RoomInforClassList = new ObservableCollection<RoomInforClass>(listSelectRoomInfo(allRoomModelList));
        }

        /// <summary>
        /// 条件查询
        /// </summary>
        /// <param name="listOld"></param>
        /// <returns></returns>
        private List<RoomInforClass> listSelectRoomInfo(List<RoomInforClass> listOld)
        {
            //按房间状态处理
            if (SelectGuestRoomStateModel != null && SelectGuestRoomStateModel.Pk > -1)
            {
                //按房型状态处理
                List<RoomInforClass> tempRoomInfoClassList = listOld
                    .Where(p => p.RoomInfoModel.i_status == SelectGuestRoomStateModel.Pk).ToList();
                // Each active condition replaces listOld with a narrowed copy, so the conditions
                // combine with AND. When none applies, the list passed in is returned as is, and
                // callers copy it into a new ObservableCollection. Example: state Pk 1 with area
                // pk 3 keeps only rooms with i_status 1 and i_czqy_pk 3.
                listOld = tempRoomInfoClassList;
            }


            //按房间位置处理
            if (SelectRoomAreaModel != null && SelectRoomAreaModel.AreaModel.pk > 0)
            {
                List<RoomInforClass> tempRoomInfoClassList = listOld.Where(p => p.RoomInfoModel.i_czqy_pk == SelectRoomAreaModel.AreaModel.pk).ToList();
                listOld = tempRoomInfoClassList;
            }

            //按房型处理
            if (SelectRoomTypeModel != null && SelectRoomTypeModel.RoomTypeModel.pk > 0)
            {
                List<RoomInforClass> tempRoomInfoClassList = listOld.Where(p => p.RoomInfoModel.i_czlx_pk == SelectRoomTypeModel.RoomTypeModel.pk).ToList();
                listOld = tempRoomInfoClassList;
            }


            //按房客来源
            if (cmbTouristSource.SelectedIndex > 0)
            {
                // SelectedIndex is compared directly with i_guest_source_type, so index 0 means no
                // filter and the combo's item order has to line up with the source codes. A room
                // with no RoomCheckInfo yields null and is dropped.
                List<RoomInforClass> tempRoomInfoClassList = listOld.Where(p => p.RoomCheckInfo?.i_guest_source_type == cmbTouristSource.SelectedIndex).ToList();
                listOld = tempRoomInfoClassList;
            }

            // A No value that converts to -1 or below applies no filter. Otherwise rooms are
            // matched on i_sex, and rooms without RoomCheckInfo are dropped.
            if (SelectOccupancyType != null && Convert.ToInt32(SelectOccupancyType.No) > -1)
            {
                var tempRoomInfoClassList = listOld.Where(p=>p.RoomCheckInfo?.i_sex==Convert.ToInt32(SelectOccupancyType.No)).ToList();
                listOld = tempRoomInfoClassList;
            }

            // Returns whichever list the last applied condition produced.
            return listOld;
        }


        #region 其他状态选择
        /// <summary>
        /// 其他状态选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOccupancyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared occupancy selection refilters nothing, so the previous list stays shown.
            if (SelectOccupancyType == null)
            {
                return;
            }
            RoomInforClassList = new ObservableCollection<RoomInforClass>(listSelectRoomInfo(allRoomModelList));

        }

      
        #endregion

        #region 房号查询

        /// <summary>
        /// 输入房号查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxBedsNum_KeyUp(object sender, KeyEventArgs e)
        {
            string RoomNum = "";
            // Only Enter and F4 do anything; other keys fall through.
            if (e.Key == Key.Return)
            {
                RoomNum = textBoxBedsNum.Text;
                // Empty text restores the list under the current filters.
                if (string.IsNullOrEmpty(RoomNum))
                {

                    var tempList = listSelectRoomInfo(allRoomModelList);
                    RoomInforClassList = new ObservableCollection<RoomInforClass>(tempList);
                    return;
                }
                else
                {
                    // Matches v_no as a substring over all rooms and ignores every active filter.
                    // For example, typing 10 matches 101, 210 and 1010. String.Contains is ordinal
                    // and case-sensitive.
                    List<RoomInforClass> tempList = allRoomModelList.Where(p => p.RoomInfoModel.v_no.Contains(RoomNum)).ToList();
                    RoomInforClassList = new ObservableCollection<RoomInforClass>(tempList);
                    if (RoomInforClassList != null)
                    {
                        // Selects the first match in allRoomModelList order, or null when nothing
                        // matches.
                        SelectRoomInfo = RoomInforClassList.FirstOrDefault();
                    }

                    return;
                }
            }
            else if (e.Key == Key.F4)
            {
                string s_problem;
                // F4 reads a door card. If the read fails the method returns silently, and
                // s_problem is not shown.
                var dorModel = SmartDoorCardLockManagment.ReadCard(out s_problem, "");
                if (dorModel == null)
                {
                    return;
                }

                // Maps the card's lock number to a room record; an unknown lock ends the lookup.
                var roomInfoModel = RoomInfoManager.Instance.GetDorToRoomInfoModel(dorModel.LockNo);
                if (roomInfoModel == null)
                {
                    return;
                }
                RoomNum = roomInfoModel.v_no;
                // The room number is again used as a substring, so the first room containing it,
                // in list order, is selected. Only SelectRoomInfo changes, and the shown
                // RoomInforClassList stays as it was.
                List<RoomInforClass> tempList = allRoomModelList.Where(p => p.RoomInfoModel.v_no.Contains(RoomNum)).ToList();
                ObservableCollection<RoomInforClass> tempRoomInfoClassList = new ObservableCollection<RoomInforClass>(tempList);
                if (tempRoomInfoClassList != null)
                {
                    SelectRoomInfo = tempRoomInfoClassList.FirstOrDefault();
                }
               

            }
        }

        #endregion


        #endregion


        #endregion
        #region 弹出选择菜单以及点击操作
        /// <summary>
        /// 右击点Rect右击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wrap_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // The tile's DataContext carries the RoomInforClass of the room it shows.
            WrapPanel wrap = sender as WrapPanel;
            if (wrap == null)
                return;


            // The right button selects the tile's room and opens the context popup near the
            // cursor.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                SelectRoomInfo = wrap.DataContext as RoomInforClass;
                if (SelectRoomInfo != null)
                {
                    this.roomPop.Placement = PlacementMode.Custom;
                    this._startPoint = e.GetPosition(wrap);
                    // Shifts the anchor 10 units up and to the left of the press point, relative
                    // to the tile; CustomPopupPlacementCallBack returns this point.
                    this._startPoint = new Point(this._startPoint.X - 10, this._startPoint.Y - 10);
                    this.roomPop.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(CustomPopupPlacementCallBack);

                    // The tile is the placement target because the callback's point is interpreted
                    // relative to the target.
                    this.roomPop.PlacementTarget = wrap;

                    roomPop.IsOpen = true;
                }
            }
            else if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 1)
            {
                Point currentPoint = new Point();
                Point Pressd = new Point();
                // A single left click selects the room only when the press position equals the
                // current position.
                if (e.StylusDevice != null)
                {
                    Pressd = e.StylusDevice.GetPosition(this);
                }
                else
                {
                    Pressd = e.GetPosition(this);
                }


                currentPoint = e.GetPosition(this);

                if (wrap != null && wrap.DataContext != null && Pressd.X == currentPoint.X && currentPoint.Y == Pressd.Y)
                {
                    SelectRoomInfo = wrap.DataContext as RoomInforClass;
                }
            }
            else if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount >= 2)
            {
                // Double-clicks from a stylus are ignored, so pen input never opens the dialogs
                // below.
                if (e.StylusDevice != null)
                {
                    return;
                }

                if (wrap != null && wrap.DataContext != null)
                {
                    SelectRoomInfo = wrap.DataContext as RoomInforClass;
                    if (SelectRoomInfo != null)
                    {

                        // Both this branch and the next open the same modal check-in window, and
                        // GetRsRoomList reloads the rooms once it closes. Statuses other than the
                        // three handled here get no action.
                        if (SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateYuDing)
                        {
                            GuestCheckInWindow frm = new GuestCheckInWindow();
                            frm.SelectRoomInfo = SelectRoomInfo;
                            frm.Owner = this;
                            frm.ShowDialog();

                            GetRsRoomList();

                        }
                        else if (SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateKongXian)
                        {
                            GuestCheckInWindow frm = new GuestCheckInWindow();
                            frm.SelectRoomInfo = SelectRoomInfo;
                            frm.Owner = this;
                            frm.ShowDialog();

                            GetRsRoomList();
                        }
                        else if (SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateZaiZhu)
                        {

                            emp_staff_info OccupancyOperator = null;

                            // When this front-office setting equals "1", an operator must be
                            // chosen first, and cancelling aborts the whole action. Otherwise
                            // OccupancyOperator stays null.
                            var tempConsumptionSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                            if (!string.IsNullOrEmpty(tempConsumptionSetting) && tempConsumptionSetting == "1")
                            {
                                HandSelectEmpWindow dialog = new HandSelectEmpWindow();
                                dialog.Owner = PublicVariables.CurrentWindow;
                                dialog.ShowDialog();
                                if (dialog.DialogResult == false)
                                {
                                    return;
                                }
                                OccupancyOperator = dialog.m_empInfo;
                            }
                          

                            // Repeats until the consumption window is shown without throwing. If
                            // ShowDialog throws, the shared window is dropped and a fresh one is
                            // built and loaded on the next pass. If a freshly built window also
                            // throws, the loop ends.
                            while (true)
                            {
                                bool freshWindow = false;
                                // The shared consumption window is reused while it exists and is
                                // not in the VideClosed state; otherwise a new one replaces it.
                                if (PublicVariables.RoomTableConsView == null||PublicVariables.RoomTableConsView.CurrentViewState== RoomTableOperation.ItemOperation.ViewState.VideClosed)
                                {
                                    PublicVariables.RoomTableConsView = new RoomTableOperation.ItemOperation.RoomTableConsumptionWindow();
                                    freshWindow = true;
                                }
                                // Loading runs on every pass, so a rebuilt window also receives
                                // the room, the operator and the current room list before it is
                                // shown.
                                PublicVariables.RoomTableConsView.LoadConsumptionWindow(SelectRoomInfo.RoomInfoModel, SelectRoomInfo, OccupancyOperator, this.RoomInforClassList);
                                PublicVariables.RoomTableConsView.Owner = this;
                                
                                try
                                {
                                    PublicVariables.RoomTableConsView.ShowDialog();
                                }
                                catch (Exception)
                                {
                                    PublicVariables.RoomTableConsView = null;
                                    if (freshWindow)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                                break;
                                
                            }
                            
                            // Runs after the consumption window closes or the loop gives up, so
                            // the board picks up any changes.
                            GetRsRoomList();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 自定义菜单的位置
        /// </summary>
        /// <param name="popupSize"></param>
        /// <param name="targetSize"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private CustomPopupPlacement[] CustomPopupPlacementCallBack(Size popupSize, Size targetSize, Point offset)
        {
            // CustomPopupPlacement is a struct, so the single array element already exists and
            // only its Point needs setting. A single entry gives the popup one candidate position.
            CustomPopupPlacement[] ttplaces = new CustomPopupPlacement[1];

            // wrap_MouseDown sets _startPoint just before opening the popup; popupSize, targetSize
            // and offset are ignored.
            ttplaces[0].Point = _startPoint;

            return ttplaces;
        }

        #endregion
    }
}

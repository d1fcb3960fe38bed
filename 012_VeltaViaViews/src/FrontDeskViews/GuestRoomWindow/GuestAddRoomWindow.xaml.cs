/*
 * Lets the user pick more free rooms to add. On load it reads the free rooms and the billing
 * rules, then builds type and area filter lists, each headed by a 全部 entry with pk -1, and a
 * priced list of candidate rooms. Rooms whose type has billing rule 0 are dropped before any
 * counting. Rooms already in the caller-supplied selectedRoomList are left out. Every filter
 * control leads to ProductionRoomInfoByTypeAndArea, which re-filters the full candidate list
 * _tem_RoomInfoList into the displayed RoomInfoClassList. Checked rooms collect in RoomDataLists,
 * and the confirm button sets dialogResult and closes so the caller can read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ElmeVia.Models.Model;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using System.Collections.ObjectModel;
using ElmeVia.Modules;
using GarviTro;
using FenteTia.Controls.CheckBoxs;
using GarviTro.BLL;
using ParameterSetting = ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// GuestAddRoomWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuestAddRoomWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// The caller reads this after the window closes. Only the confirm button sets it to true,
        /// so cancelling or closing the window any other way leaves it false.
        /// </summary>
        public bool dialogResult = false;

        /// <summary>
        /// 空房数据
        /// </summary>
        private List<GarviTro.base_room_Info> _xg_Room_InfoList;
        /// <summary>
        /// 可选房间信息列表
        /// </summary>
        private List<RoomInforClass> _tem_RoomInfoList;
        /// <summary>
        /// 房间计费规则列表
        /// </summary>
        private List<GarviTro.guest_room_rule_info> _xg_GuestRoomRuleList;

        /// <summary>
        /// 房间类型 全部为-1
        /// </summary>
        public ObservableCollection<RoomTypeClass> RoomTypeClassList
        {
            get { return _roomTypeClassList; }
            set
            {
                _roomTypeClassList = value;
                base.OnPropertyChanged(nameof(RoomTypeClassList));
            }
        }
        private ObservableCollection<RoomTypeClass> _roomTypeClassList = new ObservableCollection<RoomTypeClass>();
        /// <summary>
        /// 选中房间类型
        /// </summary>
        public RoomTypeClass RoomTypeClassSelect
        {
            get { return _roomTypeClassSelect; }
            set
            {
                _roomTypeClassSelect = value;
                base.OnPropertyChanged(nameof(RoomTypeClassSelect));
            }
        }
        private RoomTypeClass _roomTypeClassSelect;
        /// <summary>
        /// 区域列表
        /// </summary>
        public ObservableCollection<RoomAreaClass> RoomAreaClassList
        {
            get { return _roomAreaClassList; }
            set
            {
                _roomAreaClassList = value;
                base.OnPropertyChanged(nameof(RoomAreaClassList));
            }
        }
        private ObservableCollection<RoomAreaClass> _roomAreaClassList = new ObservableCollection<RoomAreaClass>();
        /// <summary>
        /// 选中项
        /// </summary>
        public RoomAreaClass RoomAreaClassSelect
        {
            get { return _roomAreaClassSelect; }
            set
            {
                _roomAreaClassSelect = value;
                base.OnPropertyChanged(nameof(RoomAreaClassSelect));
            }
        }
        private RoomAreaClass _roomAreaClassSelect;




        /// <summary>
        /// 房间信息列表
        /// </summary>
        public ObservableCollection<RoomInforClass> RoomInfoClassList
        {
            get { return _roomInfoClassList; }
            set
            {
                _roomInfoClassList = value;
                base.OnPropertyChanged(nameof(RoomInfoClassList));
            }
        }
        private ObservableCollection<RoomInforClass> _roomInfoClassList = new ObservableCollection<RoomInforClass>();
        /// <summary>
        /// 选中项
        /// </summary>
        public RoomInforClass RoomInfoClassSelect
        {
            get { return _roomInfoClassSelect; }
            set
            {
                _roomInfoClassSelect = value;
                base.OnPropertyChanged(nameof(RoomInfoClassSelect));
            }
        }
        private RoomInforClass _roomInfoClassSelect;
        /// <summary>
        /// 选中的房间数据源
        /// </summary>
        public ObservableCollection<ElmeVia.Models.Model.GuestTreeViewModel> selectedRoomList;
        /// <summary>
        /// 选择的房间列表
        /// </summary>
        public ObservableCollection<RoomInforClass> RoomDataLists
        {
            get { return _roomDataLists; }
            set
            {
                _roomDataLists = value;
                base.OnPropertyChanged(nameof(RoomDataLists));
            }
        }
        /// <summary>
        /// Holds the rooms the user has checked. Only the checkbox handlers add to or remove from
        /// it, so it keeps its contents when RoomInfoClassList is rebuilt by filtering.
        /// </summary>
        private ObservableCollection<RoomInforClass> _roomDataLists = new ObservableCollection<RoomInforClass>();

        /// <summary>
        /// 点击添加房间的对象 = 确定添加房间
        /// </summary>
        public RoomInforClass SelectItemRoom
        {
            get { return _selectItemRoom; }
            set
            {
                _selectItemRoom = value;
                base.OnPropertyChanged(nameof(SelectItemRoom));
            }
        }
        private RoomInforClass _selectItemRoom;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GuestAddRoomWindow()
        {
            InitializeComponent();
            // Starts as an empty list so it is non-null before Window_Loaded replaces it with the
            // free-room query result.
            _xg_Room_InfoList = new List<GarviTro.base_room_Info>();
        }
        /// <summary>
        /// 窗体加载完成后执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //可用小时房设置
            int hour = DataExtensions.ConvertStringToInt(ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ParameterSetting.GuestRoomParameterSetting.i_enabled_hour_room));
            // Each optional rent-mode radio button is made visible only when its system parameter
            // converts to 1. Any other value leaves the button at its XAML visibility.
            if (hour == 1) HourRoom.Visibility = Visibility.Visible;
            //可用自由房设置
            int free = DataExtensions.ConvertStringToInt(ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ParameterSetting.GuestRoomParameterSetting.i_enabled_free_room));
            if (free == 1) FreeRoom.Visibility = Visibility.Visible;
            //可用长包房
            int longp = DataExtensions.ConvertStringToInt(ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ParameterSetting.GuestRoomParameterSetting.i_enabled_long_booking_room));
            if (longp == 1) LongPrivateRoom.Visibility = Visibility.Visible;
            //可用晨房
            int o = DataExtensions.ConvertStringToInt(ParameterSetting.GuestRoomParameterSetting.GetSystemParameterSettingForKey(ParameterSetting.GuestRoomParameterSetting.i_morning_room));
            if (o == 1) MorningRoom.Visibility = Visibility.Visible;



   

            //获取到空房的房间数据
            _xg_Room_InfoList = RoomInfoManager.Instance.GetFreeRoomInfoModelList();
            //获取房间计费规则
            _xg_GuestRoomRuleList = GuestRoomManager.Instance.GetGuestRoomRuleList();


            #region 产生房间类型列表
            // The order of these three calls matters. ProductionRoomDatas removes rooms of rule-0
            // types from _xg_Room_InfoList, so the area counts built next already exclude them.
            // ProductionRoomInfoLists then looks up each room's type in the RoomTypeClassList
            // built here.
            ProductionRoomDatas();
            #endregion

            #region 产生区域列表
            ProductionRoomArea();
            #endregion


            #region 初始化房间列表数据
            ProductionRoomInfoLists();
            #endregion

        }
        /// <summary>
        /// 产生房型列表
        /// </summary>
        private void ProductionRoomDatas()
        {
            //获取房间类型列表
            List<RoomTypeClass> RoomTypeClassLists = new List<RoomTypeClass>();
            //添加“全部”项
            var p = new RoomTypeClass();
            // The 全部 entry uses pk -1. ProductionRoomInfoByTypeAndArea filters on type only when
            // pk is above zero, so this entry means no type filter.
            p.RoomTypeModel.pk = -1;
            p.RoomTypeModel.v_name = "全部";
            // This count is provisional; it is set again after the loop below.
            p.RoomTypeNum = _xg_Room_InfoList.Count();
            RoomTypeClassLists.Add(p);
            //常规的房型列表
            var RoomTypeList = RoomInfoManager.Instance.GetRoomTypeModelList();
            if (RoomTypeList != null && RoomTypeList.Count > 0)
            {
                foreach (var item in RoomTypeList)
                {
                    //计费规则为0的房型，移除其房间；其余房型加入列表
                    if (item.i_guest_room_rule_pk == 0)
                    {
                        // Rooms of a type whose billing rule pk is 0 are removed from the shared
                        // free-room list itself, so every later count and list omits them. The
                        // type is also not offered as a filter entry.
                        _xg_Room_InfoList.RemoveAll((e) => { return e.i_czlx_pk == item.pk; });
                    }
                    else
                    {
                        p = new RoomTypeClass();
                        p.RoomTypeModel = item;
                        // Counts the type's rooms in the list as it stands. Removals only take out
                        // rooms of other types, so each count stays correct. Example: 10 free
                        // rooms, 3 of them of a rule-0 type, leaves 7 rooms spread over the listed
                        // types.
                        p.RoomTypeNum = _xg_Room_InfoList.Where((e) => { return e.i_czlx_pk == item.pk; }).ToList().Count();
                        RoomTypeClassLists.Add(p);
                    }
                }
            }
            // Recounted because the removals above may have shrunk the list after the 全部 entry was
            // created. In the example above, 全部 ends up showing 7, not 10.
            RoomTypeClassLists[0].RoomTypeNum = _xg_Room_InfoList.Count();
            RoomTypeClassList = new ObservableCollection<RoomTypeClass>(RoomTypeClassLists);
            // The 全部 entry is selected by default, so nothing is filtered out at first.
            RoomTypeClassSelect = RoomTypeClassList[0];
        }
        /// <summary>
        /// 产生区域列表
        /// </summary>
        private void ProductionRoomArea()
        {
            //获取区域列表
            var RoomAreaLists = new List<RoomAreaClass>();
            //添加“全部”项
            var p = new RoomAreaClass();
            // Uses the same pk -1 convention as the type list, so choosing 全部 applies no area
            // filter.
            p.AreaModel.pk = -1;
            p.AreaModel.v_name = "全部";
            p.AreaNum = _xg_Room_InfoList.Count();
            RoomAreaLists.Add(p);
            //常规的区域列表
            var RoomAreaList = RoomInfoManager.Instance.GetRoomAreaModelList();
            if (RoomAreaList != null && RoomAreaList.Count > 0)
            {
                RoomAreaClass r;
                foreach (var item in RoomAreaList)
                {
                    r = new RoomAreaClass();
                    r.AreaModel = item;
                    // Counts come from the list already trimmed by ProductionRoomDatas. A room
                    // whose i_czqy_pk matches no listed area is counted only under 全部.
                    r.AreaNum = _xg_Room_InfoList.Where((e) => { return e.i_czqy_pk == item.pk; }).ToList().Count();
                    RoomAreaLists.Add(r);
                }
            }
            RoomAreaClassList = new ObservableCollection<RoomAreaClass>(RoomAreaLists);
            // Selects 全部 by default.
            RoomAreaClassSelect = RoomAreaClassList[0];
        }

        /// <summary>
        /// 产生房间列表
        /// </summary>
        private void ProductionRoomInfoLists()
        {
            //获取空房列表
            if (_xg_Room_InfoList == null || _xg_Room_InfoList.Count == 0) return;

            //获取房间信息列表
            var DataLists = new List<RoomInforClass>();
            RoomInforClass roomiInfo = null;
            // selectedRoomList is set by the caller before the window loads. Any room whose pk
            // appears in it is skipped, so a room already chosen is not offered again.
            foreach (var item in _xg_Room_InfoList)
            {
                //删除已选择的房间
                if (selectedRoomList != null && selectedRoomList.Count > 0)
                {
                    var isChecked = selectedRoomList.Where(e => e.Pk == item.pk).FirstOrDefault();
                    if (isChecked != null) continue;
                }
                roomiInfo = new RoomInforClass();
                roomiInfo.IsChecked = false;
                roomiInfo.RoomInfoModel = item;
                // Looks up the room's type by pk in the list built by ProductionRoomDatas. If no
                // type matches, RoomTypeInfo stays null and no price is set, and
                // ProductionRoomInfoByTypeAndArea later drops the room.
                RoomTypeClass type = RoomTypeClassList.FirstOrDefault(e => e.RoomTypeModel.pk == item.i_czlx_pk);
                if (type != null)
                {
                    // The price comes from GuestRoomClass.roomMoney, which is given both the room
                    // type and the room.
                    roomiInfo.RoomTypeInfo = type.RoomTypeModel;
                    //请求房间金额
                    roomiInfo.RoomPrice = ElmeVia.Modules.GuestRoomMcb.GuestRoomClass.roomMoney(type.RoomTypeModel, item);
                }

                DataLists.Add(roomiInfo);
            }
            RoomInfoClassList = new ObservableCollection<RoomInforClass>(DataLists);
            // _tem_RoomInfoList keeps this unfiltered set as the base for every later filter pass;
            // RoomInfoClassList is the part the view shows.
            _tem_RoomInfoList = DataLists;
        }


        /// <summary>
        /// 打开和关闭控件列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wpFloorList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the area list open or closed and swaps the arrow image to match its state.
            if (listBoxFloorList.Visibility == Visibility.Visible)
            {
                listBoxFloorList.Visibility = Visibility.Collapsed;
                GuestFloorListImage.Source = new BitmapImage(new Uri("/Images/ImagesRoom/btn_xiala@3x.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                listBoxFloorList.Visibility = Visibility.Visible;
                GuestFloorListImage.Source = new BitmapImage(new Uri("/Images/ImagesRoom/btn_shouqi@3x.png", UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// Toggles the room-type list open or closed and swaps the arrow image the same way as the
        /// area list.
        /// </summary>
        private void wpRoomType_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (listBoxRoomType.Visibility == Visibility.Visible)
            {
                listBoxRoomType.Visibility = Visibility.Collapsed;
                RoomTypeImage.Source = new BitmapImage(new Uri("/Images/ImagesRoom/btn_xiala@3x.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                listBoxRoomType.Visibility = Visibility.Visible;
                RoomTypeImage.Source = new BitmapImage(new Uri("/Images/ImagesRoom/btn_shouqi@3x.png", UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// 添加房间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave1_Click(object sender, RoutedEventArgs e)
        {
            //检测索引是否可用
            if (SelectItemRoom == null)
            {
                // Nothing can happen without a clicked room, so the user is told and the handler
                // stops.
                MessageBoxHelper.Instance.ShowInfo("未选择可添加房间", "提示");
                return;
            }
            else
            {
                //检测选择的房间是否已在选择好的房间列表中，不在就返回
                var s = RoomDataLists.FirstOrDefault(e2 => e2.RoomInfoModel.pk == SelectItemRoom.RoomInfoModel.pk);
                // Acts only when SelectItemRoom is among the picked rooms. It then clears
                // IsChecked on the matching row of the displayed list. A room currently filtered
                // out of RoomInfoClassList is left untouched.
                if (s == null) return;
                else
                {
                    //改变房间列表中对应数据的选中状态
                    var p = RoomInfoClassList.FirstOrDefault(e1 => { return e1.RoomInfoModel.pk == SelectItemRoom.RoomInfoModel.pk; });
                    if (p == null) return;
                    p.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// 确定开房
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The flag must be set before Close so the caller sees it once the window has closed.
            dialogResult = true;
            Close();
        }
        /// <summary>
        /// 上一次选中的房型
        /// </summary>
        RoomTypeClass _temporaryDatePass;
        /// <summary>
        /// 上一次选中的区域
        /// </summary>
        RoomAreaClass _temporaryDataPass;
        /// <summary>
        /// Clears the highlight on the previously chosen type, found by pk in RoomTypeClassList,
        /// then remembers and highlights the new choice and re-filters. A null selection only
        /// clears the old highlight.
        /// </summary>
        private void listBoxRoomType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_temporaryDatePass != null)
            {
                var p = RoomTypeClassList.FirstOrDefault(e1 => { return e1.RoomTypeModel.pk == _temporaryDatePass.RoomTypeModel.pk; });
                p.IsSelect = false;
            }
            if (RoomTypeClassSelect == null) return;
            _temporaryDatePass = RoomTypeClassSelect;
            var pk_type = RoomTypeClassList.FirstOrDefault(e1 => { return e1.RoomTypeModel.pk == RoomTypeClassSelect.RoomTypeModel.pk; });
            if (pk_type != null) pk_type.IsSelect = true;

            ProductionRoomInfoByTypeAndArea();
        }
        /// <summary>
        /// Handles area selection the same way: clears the previous area's highlight by pk,
        /// highlights and remembers the new area, then re-filters.
        /// </summary>
        private void listBoxFloorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_temporaryDataPass != null)
            {
                var p = RoomAreaClassList.FirstOrDefault(e1 => { return e1.AreaModel.pk == _temporaryDataPass.AreaModel.pk; });
                p.IsSelect = false;
            }
            if (RoomAreaClassSelect == null) return;
            _temporaryDataPass = RoomAreaClassSelect;
            var area_pk = RoomAreaClassList.FirstOrDefault(e1 => { return e1.AreaModel.pk == RoomAreaClassSelect.AreaModel.pk; });
            if (area_pk != null) area_pk.IsSelect = true;

            ProductionRoomInfoByTypeAndArea();
        }
        /// <summary>
        /// 按条件产生房间信息列表
        /// </summary>
        private void ProductionRoomInfoByTypeAndArea()
        {
            //获取判断条件  房型 房态 区域 类型
            var guestRoomRuleInfo_normal = NormalRoom.IsChecked;
            // Only NormalRoom and HourRoom are read. When neither is checked, every other checked
            // button falls to the last branch below.
            var guestRoomRuleInfo_hour = HourRoom.IsChecked;

            List<RoomInforClass> InfoClassList = new List<RoomInforClass>();

            // If there are no candidate rooms, the method returns without touching
            // RoomInfoClassList, so the displayed list stays as it was.
            if (_tem_RoomInfoList == null || _tem_RoomInfoList.Count == 0) return;

            foreach (var item in _tem_RoomInfoList)
            {
                //判断对象是否为空
                if (item.RoomTypeInfo == null) continue;

                //计费规则
                var type = _xg_GuestRoomRuleList.FirstOrDefault((e) => { return e.pk == item.RoomTypeInfo.i_guest_room_rule_pk; });
                // A room whose type's rule pk matches no entry in _xg_GuestRoomRuleList is left
                // out in every mode.
                if (type == null) continue;

                //判断房间状态
                if (guestRoomRuleInfo_normal == true)
                {
                    // Normal mode keeps every room that has a billing rule.
                    InfoClassList.Add(item);
                }
                else if (guestRoomRuleInfo_hour == true)
                {
                    // Hour mode keeps only rooms whose rule has i_hour_room_flag 1, and the final
                    // branch keeps the opposite set. For example, a room whose rule flag is 1
                    // shows under hour mode, hides under every mode other than normal, and shows
                    // again under normal.
                    if (type.i_hour_room_flag == 1) InfoClassList.Add(item);
                    else continue;
                }
                else
                {
                    if (type.i_hour_room_flag == 1) continue;
                    else
                    {
                        InfoClassList.Add(item);
                    }
                }


            }
            //判断房型是否为空
            if (RoomTypeClassSelect != null && RoomTypeClassSelect.RoomTypeModel.pk > 0) InfoClassList = InfoClassList.Where((e) => { return e.RoomInfoModel.i_czlx_pk == RoomTypeClassSelect.RoomTypeModel.pk; }).ToList();
            // Area narrows the result only for a real pk above zero, just as type does on the line
            // above. Example: type 3 with area 全部 keeps only rooms whose i_czlx_pk is 3, in any
            // area.
            if (RoomAreaClassSelect != null && RoomAreaClassSelect.AreaModel.pk > 0) InfoClassList = InfoClassList.Where((e) => { return e.RoomInfoModel.i_czqy_pk == RoomAreaClassSelect.AreaModel.pk; }).ToList();

            // Builds a new collection rather than changing the old one, and the property setter
            // raises the change notification for the view.
            RoomInfoClassList = new ObservableCollection<RoomInforClass>(InfoClassList);
        }
        /// <summary>
        /// 筛选房间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton1_Checked(object sender, RoutedEventArgs e)
        {
            // All five mode handlers re-run the same filter. The filter reads the checked state of
            // the buttons itself, so these handlers pass nothing along.
            ProductionRoomInfoByTypeAndArea();
        }

        private void radioButton2_Checked(object sender, RoutedEventArgs e)
        {
            ProductionRoomInfoByTypeAndArea();
        }

        private void radioButton3_Checked(object sender, RoutedEventArgs e)
        {
            ProductionRoomInfoByTypeAndArea();
        }

        private void radioButton4_Checked(object sender, RoutedEventArgs e)
        {
            ProductionRoomInfoByTypeAndArea();
        }

        private void radioButton5_Checked(object sender, RoutedEventArgs e)
        {
            ProductionRoomInfoByTypeAndArea();
        }

        private void zenrarenButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting dialogResult, so the caller sees it as false.
            this.Close();
        }

        /// <summary>
        /// 添加房间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The Tag is expected to carry the row's base_room_Info. The matching entry is found
            // by pk in the full _tem_RoomInfoList, and that same RoomInforClass object is added to
            // RoomDataLists.
            var zenrarenCheckBox = (sender as ZenrarenCheckBox);
            if (zenrarenCheckBox == null || zenrarenCheckBox.Tag == null) return;
            //更改对应ListView的（选择变量）
            var roomSelect = zenrarenCheckBox.Tag as GarviTro.base_room_Info;
            if (roomSelect == null) return;
            var isChecked = _tem_RoomInfoList.FirstOrDefault(e1 => { return e1.RoomInfoModel.pk == roomSelect.pk; });
            if (isChecked == null) return;
            //将当前单击的对象添加到选中房间的数据源中去
            RoomDataLists.Add(isChecked);
        }

        private void zenrarenCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            var zenrarenCheckBox = (sender as ZenrarenCheckBox);
            if (zenrarenCheckBox == null || zenrarenCheckBox.Tag == null) return;
            //将当前Tag对象的实体类拿出来
            var roomSelect = zenrarenCheckBox.Tag as GarviTro.base_room_Info;
            if (roomSelect == null) return;
            //将当前选中的对象拿出来
            var isChecked = RoomDataLists.FirstOrDefault(e1 => { return e1.RoomInfoModel.pk == roomSelect.pk; });
            // A room not found among the picked rooms is ignored. Otherwise the first entry with
            // the same pk is removed.
            if (isChecked == null) return;
            RoomDataLists.Remove(isChecked);
        }



    }
}

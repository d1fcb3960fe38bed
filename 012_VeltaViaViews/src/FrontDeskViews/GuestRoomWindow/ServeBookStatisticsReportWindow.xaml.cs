/*
 * Builds a two-tab booking statistics window over a chosen date range. On load it sets the date
 * pickers, puts a pk 0 entry at the top of the room type and area lists, attaches the tab handler
 * and fills the summary grid. The summary tab (BookStatisticsSearch) fills a DataTable with
 * bookable rooms, booked rooms and an occupancy percentage for each day, first for all rooms and
 * then for each room type. The detail tab (GuestDetailSearch) builds one ExpandoObject row per
 * room, with a coloured template cell for each day. Both searches rebuild their grid's columns
 * from GetBetweenDateStr and refuse ranges that end after start day + 30 at 23:59:59. The search
 * button and tab changes run the search for the selected tab.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using FenteTia.Controls.Labels;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    public partial class ServeBookStatisticsReportWindow : WindowBase
    {
        private DateTime _selectDate;
        public DateTime SelectedDate
        {
            get => _selectDate;
            set
            {
                // A date before today is replaced by today before it is stored, so the property
                // never holds a past date; the change is raised either way.
                if (value < DateTime.Today)
                    value = DateTime.Today;
                _selectDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }
        private List<base_room_type> _roomTypeLists;

        /// <summary>
        /// Holds the manager's room type list with the pk 0 entry inserted at index 0 on load, so
        /// the combo's first item is that entry.
        /// </summary>
        public List<base_room_type> RoomTypeLists
        {
            get => _roomTypeLists;
            set
            {
                _roomTypeLists = value;
                OnPropertyChanged("RoomTypeLists");
            }
        }
        private base_room_type _selectRoomTypeData;

        /// <summary>
        /// GuestDetailSearch reads this to filter rooms by type; null or a pk of 0 keeps every
        /// type.
        /// </summary>
        public base_room_type SelectRoomTypeData
        {
            get => _selectRoomTypeData;
            set
            {
                _selectRoomTypeData = value;
                OnPropertyChanged("SelectRoomTypeData");
            }
        }

        private List<base_room_area> _roomAreaLists;

        /// <summary>
        /// Gets the same pk 0 entry on load, but the area filter in GuestDetailSearch reads
        /// cmbRoomArea.SelectedItem directly, not this property.
        /// </summary>
        public List<base_room_area> RoomAreaLists
        {
            get => _roomAreaLists;
            set
            {
                _roomAreaLists = value;
                OnPropertyChanged("RoomAreaLists");
            }
        }
        private Visibility _isBusyVisibility;

        /// <summary>
        /// Set to Visible at the start of each search and back to Collapsed on every exit: the
        /// range error, success and the catch block.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get => _isBusyVisibility;
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        public ServeBookStatisticsReportWindow()
        {
            InitializeComponent();
        }
       
        private void ServeBookStatisticsReportWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The dates are first set to today and six days ahead, then passed through
            // GetMarketingTime. The start passes true and the end passes false, so the
            // order of these assignments matters.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            // The end uses DateTime.Now, so it carries the current time of day, while the start is
            // midnight; both are then passed through GetMarketingTime.
            dtpEndDate.SelectedDateTime = DateTime.Now.AddDays(6);
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime,false);

            // The entry is inserted into the list the manager returned and the combo is pointed at
            // it; if the list is null or empty, nothing is inserted and nothing is selected.
            RoomTypeLists = RoomInfoManager.Instance.GetRoomTypeModelList();
            if (RoomTypeLists != null && RoomTypeLists.Count > 0)
            {
                RoomTypeLists.Insert(0, new base_room_type()
                {
                    pk = 0,
                    v_name = "全部"
                });
                cmbRoomType.SelectedIndex = 0;
            }

            RoomAreaLists = RoomInfoManager.Instance.GetRoomAreaModelList();
            if (RoomAreaLists != null && RoomAreaLists.Count > 0)
            {
                RoomAreaLists.Insert(0, new base_room_area()
                {
                    pk = 0,
                    v_name = "全部"
                });
                cmbRoomArea.SelectedIndex = 0;
            }

            // Attached only after the dates and lists are set, so tab selection changes raised
            // earlier run no search.
            tabControl.SelectionChanged += TabControl_SelectionChanged; 

            // Fills the summary grid directly, whichever tab is selected; only the tab handler
            // changes the visibility of the filter controls.
            BookStatisticsSearch();
        }

        /// <summary>
        /// Fills the detail grid: one row per room that passes the type and area filters, with one
        /// cell per day showing that room's earliest booking starting that day.
        /// </summary>
        private void GuestDetailSearch()
        {
            IsBusyVisibility = Visibility.Visible;
            #region
            try
            {
                zenrarenDataGridDetails.ItemsSource = null;
                zenrarenDataGridDetails.Columns.Clear();
                // The limit is the start date plus 30 days at 23:59:59. With a start on day D at
                // 14:00, any end later than D+30 23:59:59 shows the message and returns without
                // querying.
                DateTime searchDateTime = dtpStartDate.SelectedDateTime.AddDays(30).Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                if (searchDateTime < dtpEndDate.SelectedDateTime)
                {
                    MessageBoxHelper.ShowMessageBoxInfo("可预定的日期超过预定时间范围,请重新选择预定时间范围", "提示");
                    IsBusyVisibility = Visibility.Collapsed;
                    return;
                }
                var reserveGuestRoomInfoModelLists = GuestRoomManager.Instance.GetReserveGuestRoomInfoModelLists(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
                if (reserveGuestRoomInfoModelLists == null)
                {
                    reserveGuestRoomInfoModelLists = new List<guest_room_checking_in_info>();
                }
                // Keeps only reservations whose i_yd_order_status is 1 or 3, with null counted as
                // 0; the summary search applies no such status filter.
                reserveGuestRoomInfoModelLists = reserveGuestRoomInfoModelLists.Where(e =>
                        e.i_yd_order_status.GetValueOrDefault() == 1 || e.i_yd_order_status.GetValueOrDefault() == 3)
                    .ToList();
                int fullRoomCount = 0;
                var roomLists = RoomInfoManager.Instance.GetNormalRoomInfoModelList();
                // A pk of 0 or no selection leaves every room type in the list.
                if (SelectRoomTypeData != null && SelectRoomTypeData.pk > 0)
                {
                    roomLists = roomLists.Where(e => e.i_czlx_pk == SelectRoomTypeData.pk).ToList();
                }

                // The area filter reads the combo's selected item, and its pk 0 entry skips
                // filtering the same way.
                if (cmbRoomArea.SelectedItem is base_room_area selectArea)
                {
                    if (selectArea.pk>0)
                    {
                        roomLists = roomLists.Where(e => e.i_czqy_pk == selectArea.pk).ToList();
                    }
                }

                if (roomLists != null) fullRoomCount = roomLists.Count;
                var roomTypeLists = RoomInfoManager.Instance.GetRoomTypeModelList();
                var roomAreaLists = RoomInfoManager.Instance.GetRoomAreaModelList();
                // One yyyy-MM-dd string per day; its index i pairs with start + i days in the
                // loops below.
                var listTime = GetBetweenDateStr(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);

                DataGridTextColumn column = null;
                DataTable data = new DataTable();
                // These fixed text columns bind by name to keys that each row's ExpandoObject gets
                // further down.
                data.Columns.Add("#", typeof(string));
                column = new DataGridTextColumn()
                {
                    Header = "#",
                    MinWidth = 120,
                    Width = DataGridLength.Auto,
                    IsReadOnly = true,
                    Binding = new System.Windows.Data.Binding("#")
                };
                zenrarenDataGridDetails.Columns.Add(column);
                data.Columns.Add("房间号", typeof(string));
                column = new DataGridTextColumn()
                {
                    Header = "房间号",
                    MinWidth = 120,
                    Width = DataGridLength.Auto,
                    IsReadOnly = true,
                    Binding = new System.Windows.Data.Binding("房间号")
                };
                zenrarenDataGridDetails.Columns.Add(column);
                data.Columns.Add("房间名称", typeof(string));
                column = new DataGridTextColumn()
                {
                    Header = "房间名称",
                    MinWidth = 120,
                    Width = DataGridLength.Auto,
                    IsReadOnly = true,
                    Binding = new System.Windows.Data.Binding("房间名称")
                };
                zenrarenDataGridDetails.Columns.Add(column);
                data.Columns.Add("房间类型", typeof(string));
                column = new DataGridTextColumn()
                {
                    Header = "房间类型",
                    MinWidth = 120,
                    Width = DataGridLength.Auto,
                    IsReadOnly = true,
                    Binding = new System.Windows.Data.Binding("房间类型")
                };
                zenrarenDataGridDetails.Columns.Add(column);
                data.Columns.Add("所属区域", typeof(string));
                column = new DataGridTextColumn()
                {
                    Header = "所属区域",
                    MinWidth = 120,
                    Width = DataGridLength.Auto,
                    IsReadOnly = true,
                    Binding = new System.Windows.Data.Binding("所属区域")
                };
                zenrarenDataGridDetails.Columns.Add(column);
                DataGridTemplateColumn columnTemplate = null;
                var dateList = new List<string>();
                // For each day, adds a template column whose cell reads a per-day key c0, c1 and
                // so on, not the date string in the header.
                for (var i = 0; i < listTime.Count; i++)
                {
                    data.Columns.Add(listTime[i], typeof(string));

                    var binding = "c" + i;
                    dateList.Add(binding);

                    // GetCellTemplate puts Name in the upper text, Info in the lower text and
                    // Status in the cell background.
                    columnTemplate = new DataGridTemplateColumn()
                    {
                        Header = listTime[i],
                        MinWidth = 120,
                        Width = DataGridLength.Auto,
                        IsReadOnly = true,
                        CellTemplate = GetCellTemplate("{" + binding+ ".Name" + "}","{" + binding + ".Info"+ "}", "{" + binding + ".Status}")
                    };
                    zenrarenDataGridDetails.Columns.Add(columnTemplate);
                }
                
                var roomDataLists = new List<object>();
                var index = 1;
                foreach (var roomInfo in roomLists)
                {
                    // Rooms whose type or area is not found are skipped without a row, and index
                    // only advances for kept rows, so the # numbering has no gaps.
                    var type = roomTypeLists.FirstOrDefault(e => e.pk == roomInfo.i_czlx_pk);
                    if (type == null)
                        continue;
                    var area = roomAreaLists.FirstOrDefault(e => e.pk == roomInfo.i_czqy_pk);
                    if (area == null)
                        continue;
                    dynamic dyObj = new ExpandoObject();
                    var dict = (IDictionary<string, object>)dyObj;
                    dict["#"] = index;
                    dict["房间号"] = roomInfo.v_no;
                    dict["房间名称"] = roomInfo.v_name;
                    dict["房间类型"] = type.v_name;
                    dict["所属区域"] = area.v_name;
                    // v_room_no is split on commas and compared whole, so room 10 matches "10,12"
                    // but not "101".
                    var roomReserveData =
                        reserveGuestRoomInfoModelLists.Where(e => e.v_room_no != null && e.v_room_no.Split(',').Contains(roomInfo.v_no)).ToList();
                    if (roomReserveData == null)
                        roomReserveData = new List<guest_room_checking_in_info>();
                    for (var i = 0; i < listTime.Count; i++)
                    {
                        // Reservations whose start falls on the calendar date of start + i days.
                        var data1 = roomReserveData
                            .Where(e => e.t_start_time.Value.Date == dtpStartDate.SelectedDateTime.AddDays(i).Date).ToList();
                        if (data1 != null && data1.Count > 0)
                        {
                            // Also compares the time of day with the start picker. With a start at
                            // 14:00, a booking at 09:00 on day 0 is dropped; if nothing remains,
                            // this day's key is never set on the row.
                            var model = data1.Where(e => e.t_start_time.Value >= dtpStartDate.SelectedDateTime.AddDays(i)).OrderBy(e => e.t_start_time).FirstOrDefault();
                            if (model != null)
                            {
                                // Booked cells get this colour, the guest name, and the start and
                                // end times; a null end time throws here and ends in the catch
                                // block.
                                Reservation reservation = new Reservation
                                {
                                    Status = "#0A998F",
                                    Name = model.v_name,
                                    Info = "此间房预订时间为：" + model.t_start_time.Value.ToString("HH：mm") + "-" +
                                           model.t_end_time.Value.ToString("HH：mm") + "，请选择其他类型的房间"
                                };
                                dict[dateList[i]] = reservation;
                            }
                        }
                        else
                        {
                            // Days with no reservation get a grey cell with empty text.
                            Reservation reservation = new Reservation
                            {
                                Status = "#DEDEDE",
                                Name = "",
                                Info = ""
                            };
                            dict[dateList[i]] = reservation;
                        }
                    }
                    index++;

                    roomDataLists.Add(dyObj);
                }
                // The grid binds to the ExpandoObjects, so the column bindings resolve against
                // their dictionary keys.
                zenrarenDataGridDetails.ItemsSource = roomDataLists;
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
                // Any exception in the build, such as a null start time, clears the busy state and
                // shows a retry message; the grid stays cleared.
                IsBusyVisibility = Visibility.Collapsed;
                MessageBoxHelper.ShowMessageBoxInfo("统计失败,请重新统计","提示");
            }
            #endregion
        }
        /// <summary>
        /// Builds the XAML text with string.Format ({0} the background, {1} the upper text, {2} the
        /// lower text) and parses a new DataTemplate on each call, one per date column.
        /// </summary>
        private DataTemplate GetCellTemplate(string name1, string name2, string color)
        {
            string data = string.Format(@"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:d=""http://schema.example"">
<Grid Background=""{0}"" HorizontalAlignment=""Stretch"" VerticalAlignment=""Stretch"">
                <Grid.RowDefinitions>
                    <RowDefinition Height=""0.5*"" />
                    <RowDefinition Height=""0.5*"" />
                </Grid.RowDefinitions>
                    <TextBlock Foreground=""White"" d:OI.CN=""Bind"" Grid.Row=""0"" Text=""{1}"" FontSize=""14"" HorizontalAlignment=""Center"" VerticalAlignment=""Center"" />
                    <TextBlock Foreground=""White"" d:OI.CN=""Bind"" Grid.Row=""1"" Text=""{2}"" FontSize=""10"" HorizontalAlignment=""Center"" VerticalAlignment=""Center"" TextWrapping=""Wrap""
                        TextAlignment=""Center""  Height=""30""
                               TextTrimming=""None"" />
   </Grid>
            </DataTemplate>", color, name1, name2);
            return (DataTemplate) XamlReader.Parse(data);
        }
        /// <summary>
        /// Fills the summary grid: three rows of totals for all rooms, then three rows for each
        /// room type, with one column per day.
        /// </summary>
        private void BookStatisticsSearch()
        {
            IsBusyVisibility = Visibility.Visible;
            #region
            try
            {
                zenrarenDataGrid.ItemsSource = null;
                zenrarenDataGrid.Columns.Clear();
                DateTime searchDateTime = dtpStartDate.SelectedDateTime.AddDays(30).Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                if (searchDateTime < dtpEndDate.SelectedDateTime)
                {
                    MessageBoxHelper.ShowMessageBoxInfo("可预定的日期超过预定时间范围,请重新选择预定时间范围", "提示");
                    IsBusyVisibility = Visibility.Collapsed;
                    return;
                }
                // All reservations in the range are used here; GuestDetailSearch keeps only
                // statuses 1 and 3.
                var reserveGuestRoomInfoModelLists = GuestRoomManager.Instance.GetReserveGuestRoomInfoModelLists(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
                if (reserveGuestRoomInfoModelLists == null)
                {
                    reserveGuestRoomInfoModelLists = new List<guest_room_checking_in_info>();
                }
                var fullRoomCount = 0;
                var roomLists = RoomInfoManager.Instance.GetNormalRoomInfoModelList();
                if (roomLists != null)
                {
                    fullRoomCount = roomLists.Count;
                }
                var roomTypeLists = RoomInfoManager.Instance.GetRoomTypeModelList();
                // Maps room type pk, as a string, to the reservations that hold a room of that
                // type.
                Dictionary<string, List<guest_room_checking_in_info>> listTime = new Dictionary<string, List<guest_room_checking_in_info>>();
                foreach (var roomReserveInfo in reserveGuestRoomInfoModelLists)
                {
                    if (string.IsNullOrEmpty(roomReserveInfo.v_room_no))
                        continue;
                    // Trailing commas are trimmed and written back onto the reservation object, so
                    // Split gives no empty last entry.
                    roomReserveInfo.v_room_no = roomReserveInfo.v_room_no.TrimEnd(',');
                    var roomNoArr = roomReserveInfo.v_room_no.Split(',');
                    for (int i = 0; i < roomNoArr.Length; i++)
                    {
                        // Room numbers that are not in the normal room list are skipped. A
                        // reservation for rooms 101 and 102, both of type 5, is added twice under
                        // "5", so per-type counts count rooms.
                        var room = roomLists.FirstOrDefault(e => e.v_no == roomNoArr[i]);
                        if (room == null)
                            continue;
                        if (listTime.ContainsKey(room.i_czlx_pk.ToString()))
                            listTime[room.i_czlx_pk.ToString()].Add(roomReserveInfo);
                        else
                            listTime.Add(room.i_czlx_pk.ToString(), new List<guest_room_checking_in_info>()
                            {
                                roomReserveInfo
                            });
                    }
                }

                // Day columns are named by their yyyy-MM-dd strings and bound by those names to
                // the DataTable's columns.
                var listTime1 = GetBetweenDateStr(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
                DataGridTextColumn column = null;
                DataTable data = new DataTable();
                data.Columns.Add("房间类型", typeof(string));
                column = new DataGridTextColumn()
                {
                    Header = "房间类型",
                    MinWidth = 120,
                    Width = DataGridLength.Auto,
                    IsReadOnly = true,
                    Binding = new System.Windows.Data.Binding("房间类型")
                };
                zenrarenDataGrid.Columns.Add(column);
                data.Columns.Add("时间", typeof(string));
                column = new DataGridTextColumn()
                {
                    Header = "时间",
                    MinWidth = 120,
                    Width = DataGridLength.Auto,
                    IsReadOnly = true,
                    Binding = new System.Windows.Data.Binding("时间")
                };
                zenrarenDataGrid.Columns.Add(column);
                for (var i = 0; i < listTime1.Count; i++)
                {
                    data.Columns.Add(listTime1[i], typeof(string));
                    column = new DataGridTextColumn()
                    {
                        Header = listTime1[i],
                        MinWidth = 120,
                        Width = DataGridLength.Auto,
                        IsReadOnly = true,
                        Binding = new System.Windows.Data.Binding(listTime1[i])
                    };
                    zenrarenDataGrid.Columns.Add(column);
                }
                #region
                // rowIndex1 is used as a column index, starting at 2 after the type and label
                // columns; rowIndex2 is the row index, starting at 3 after the three total rows.
                int rowIndex1 = 2;
                int rowIndex2 = 3;
                // The first column holds the type name only on the first of each three rows.
                data.Rows.Add("全部", "可预订间数");
                data.Rows.Add("", "预订间数");
                data.Rows.Add("", "上座率");
                for (int i = 0; i < listTime1.Count; i++)
                {
                    data.Rows[0][rowIndex1] = fullRoomCount;
                    // Counts each reservation once by its start date, including reservations
                    // without room numbers, so this total can differ from the sum of the per-type
                    // counts.
                    int count = reserveGuestRoomInfoModelLists.Where(e => e.t_start_time.Value.Date == dtpStartDate.SelectedDateTime.AddDays(i).Date).Count();
                    data.Rows[1][rowIndex1] = count;
                    if (fullRoomCount == 0)
                    {
                        data.Rows[2][rowIndex1] = "此时间段内,房间类型暂无此类型房间";
                    }
                    else
                    {
                        // Math.Round rounds halves to even: 12 of 40 gives 0.3, shown as "30%",
                        // and 1 of 8 gives 12.5, shown as "12%".
                        double g = (double)count / fullRoomCount;
                        data.Rows[2][rowIndex1] = Math.Round(g * 100, 0) + "%";
                    }
                    rowIndex1++;
                }
                // Covers every type from the manager, with no type or area filter; roomCount
                // counts that type's normal rooms.
                foreach (var roomType in roomTypeLists)
                {
                    var roomCount = roomLists.Where(e => e.i_czlx_pk == roomType.pk).Count();
                    // Each pass adds one row and then fills it, so rowIndex2 always points at the
                    // row just added.
                    for (var i = 0; i < 3; i++)
                    {
                        if (i == 0)
                        {
                            data.Rows.Add(roomType.v_name, "可预订间数");

                        }
                        else if (i == 1)
                        {
                            data.Rows.Add("", "预订间数");
                        }
                        else if (i == 2)
                        {
                            data.Rows.Add("", "上座率");
                        }

                        // The column index restarts at 2 for each new row.
                        rowIndex1 = 2;
                        for (var j = 0; j < listTime1.Count; j++)
                        {
                            if (i == 0)
                            {
                                data.Rows[rowIndex2][rowIndex1] = roomCount;

                            }
                            else if (i == 1)
                            {
                                // A type with no booked room in the range has no key and shows 0.
                                if (listTime.ContainsKey(roomType.pk.ToString()))
                                {
                                    int count = listTime[roomType.pk.ToString()].Where(e => e.t_start_time.Value.Date == dtpStartDate.SelectedDateTime.AddDays(j).Date).Count();
                                    data.Rows[rowIndex2][rowIndex1] = count;
                                }
                                else
                                {
                                    data.Rows[rowIndex2][rowIndex1] = 0;
                                }
                            }
                            else if (i == 2)
                            {
                                if (roomCount == 0)
                                {
                                    data.Rows[rowIndex2][rowIndex1] = "此时间段内,房间类型暂无此类型房间";
                                }
                                else
                                {
                                    int count = 0;
                                    if (listTime.ContainsKey(roomType.pk.ToString()))
                                    {
                                        count = listTime[roomType.pk.ToString()].Where(e => e.t_start_time.Value.Date == dtpStartDate.SelectedDateTime.AddDays(j).Date).Count();
                                    }
                                    // Same rule as the totals: 3 booked of 4 rooms gives "75%"; a
                                    // type with no rooms shows the message text instead.
                                    double g = (double)count / roomCount;
                                    data.Rows[rowIndex2][rowIndex1] = Math.Round(g * 100, 0) + "%";
                                }
                            }
                            rowIndex1++;
                        }
                        rowIndex2++;
                    }
                }
                #endregion
                // The grid binds to the table's DefaultView, so each row is a DataRowView that the
                // name bindings read.
                zenrarenDataGrid.ItemsSource = data.DefaultView;
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
                IsBusyVisibility = Visibility.Collapsed;
                MessageBoxHelper.ShowMessageBoxInfo("统计失败,请重新统计","提示");
            }
            #endregion
        }

        /// <summary>
        /// Returns an empty list when begin is after end, which leaves both grids with only their
        /// fixed columns.
        /// </summary>
        private List<string> GetBetweenDateStr(DateTime begin, DateTime end)
        {
            List<string> listStr = new List<string>();
            if (begin > end) return listStr;
            // Steps whole days from begin and keeps begin's time, with end included. Begin on D at
            // 14:00 and end on D+2 at 00:00 give D and D+1 only, since D+2 14:00 is past end.
            for (DateTime i = begin; i <= end; i = i.AddDays(1))
            {
                listStr.Add(i.ToString("yyyy-MM-dd"));
            }
            return listStr;
        }
        
        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before the pickers exist.
            if (dtpStartDate == null || dtpEndDate == null)
                return;
            switch (cmbSelectTime.SelectedIndex)
            {
                case 0:
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    // Today: from midnight to 23:59:59 on the same day.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 1:
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    // The end is the date six days ahead at midnight; unlike on load,
                    // GetMarketingTime is not applied here.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(6).ToString("yyyy-MM-dd"));
                    break;
                case 2:
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    // Midnight 30 days ahead falls within the start + 30 days 23:59:59 limit the
                    // searches check. No search runs until the button is pressed.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(30).ToString("yyyy-MM-dd"));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs the search for the selected tab; any other tab index does nothing.
        /// </summary>
        private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
        {
            if (tabControl.SelectedIndex == 0)
            {
                BookStatisticsSearch();
            }
            else if (tabControl.SelectedIndex == 1)
            {
                GuestDetailSearch();
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from combos and grids inside
            // the tabs, so only the tab control's own changes are handled.
            if(e.Source != tabControl) return;
            // The summary tab hides the type and area filters, which it does not use; the detail
            // tab shows them and runs its own search.
            if (tabControl.SelectedIndex == 0)
            {
                labelRoomType.Visibility = Visibility.Collapsed;
                cmbRoomType.Visibility = Visibility.Collapsed;
                labelRoomArea.Visibility = Visibility.Collapsed;
                cmbRoomArea.Visibility = Visibility.Collapsed;
                BookStatisticsSearch();
            }
            else if (tabControl.SelectedIndex == 1)
            {
                labelRoomType.Visibility = Visibility.Visible;
                cmbRoomType.Visibility = Visibility.Visible;
                labelRoomArea.Visibility = Visibility.Visible;
                cmbRoomArea.Visibility = Visibility.Visible;
                GuestDetailSearch();
            }
        }
    }
}

/*
 * Builds the clock-room window's visual tree in code and handles drag-and-drop reordering of staff
 * within a shift list. InitializeComponent creates a top menu row and a three-column body: the
 * shift list, a collapsible operation column, and a right area with room-state filter buttons, a
 * time grid and a staff info list. Each shift row's template is a drop-enabled list, and its drop
 * handler checks permission, the turn-number rule and the sort-mode parameter. It then renumbers
 * the dragged staff next to the target, persists the number, recalculates the order, logs the
 * change and moves the item in the bound collection. Drag state such as m_isDragging,
 * _adornerLayer and _currentEmpStaffModel is shared with the rest of the partial class.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ElmeVia.Modules.SchedulingManager;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Loadings;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews;
using FenteTia.Controls.ListBoxs;
using static FenteTia.Controls.ListBoxs.ZenrarenListBoxEx;
using System.Collections.ObjectModel;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// ClockRoomManageMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClockRoomManageMainWindow : WindowBase
    {
        /// <summary>
        /// Points at this window; the Loaded, Closed and Closing handlers are attached through it.
        /// </summary>
        internal ClockRoomManageMainWindow windowName;
        /// <summary>
        /// Top menu buttons, created through CreateMenuButton with Tags 1 to 13 in this declaration
        /// order, from btnMemorialTabletControl = 1 to btnSignOut = 13.
        /// </summary>
        internal ZenrarenButtonEx btnMemorialTabletControl;
        internal ZenrarenButtonEx btnEmpApplaud;
        internal ZenrarenButtonEx btnTechnicianInquiry;
        internal ZenrarenButtonEx btnTechnicianAppointment;
        internal ZenrarenButtonEx btnTechnicianCommission;
        internal ZenrarenButtonEx btnRealEstateManager;
        internal ZenrarenButtonEx btnSkillSetting;
        internal ZenrarenButtonEx btnShiftMmanager;
        internal ZenrarenButtonEx btnDispatchSequence;
        internal ZenrarenButtonEx btnSystemSettings;
        internal ZenrarenButtonEx btnRefresh;
        internal ZenrarenButtonEx btnLockScreen;
        internal ZenrarenButtonEx btnSignOut;
        internal Grid gridClassesInfo;
        internal LoadingMask LoadingMask;
        internal ZenrarenListBoxEx listBox;
        internal Grid gridOperation;
        internal ZenrarenImageButtonEx btnCollapseNav;
        internal ZenrarenImageButtonEx btnVisibleNav;
        internal Grid gridBtnList;
        internal ZenrarenTextBoxEx ZenrarenTextBoxExNo;
        /// <summary>
        /// Operation column buttons; all of them start collapsed, share ToolButton_Click, and
        /// appear only where other code sets their Visibility.
        /// </summary>
        internal ZenrarenButtonEx btnTechnicianQuery;
        internal ZenrarenButtonEx btnExceptionHandling;
        internal ZenrarenButtonEx btnTakeTheLead;
        internal ZenrarenButtonEx btnTheLastCard;
        internal ZenrarenButtonEx btnTechnicianJumping;
        internal ZenrarenButtonEx btnTechnicianAppointments;
        internal ZenrarenButtonEx btnTechnicianListing;
        internal ZenrarenButtonEx btnTechnicianLosesTheLicense;
        internal ZenrarenButtonEx btnTechnicianCircle;
        internal ZenrarenButtonEx btnCircleCancellation;
        internal ZenrarenButtonEx btnTechnicianSuspension;
        internal ZenrarenButtonEx btnSuspensionCancelled;
        internal ZenrarenButtonEx btnOvertimeListing;
        internal ZenrarenButtonEx btnOvertimeCancellation;
        internal ZenrarenButtonEx btnReportForLeave;
        internal ZenrarenButtonEx btnReportonLeave;
        internal ZenrarenButtonEx btnAllShift;
        internal ZenrarenButtonEx btnTechnicianTransfer;
        internal ZenrarenButtonEx btnExchangeofTablets;
        internal ZenrarenButtonEx btnMarkAdjustment;
        internal ZenrarenButtonEx ZenrarenButtonExCXPZ;
        internal ZenrarenButtonEx ZenrarenButtonExClearClock;
        internal ZenrarenButtonEx btnClose;
        internal Grid gridState;
        internal ZenrarenListBoxEx listBoxSchedulingInfor;
        /// <summary>
        /// Room-state filter buttons; each uses the Label declared after it as its Content, so
        /// counts are shown by writing to those labels, as UpdateAllRoomCount does for
        /// btnAllRoomCount.
        /// </summary>
        internal Button BtnAll;
        internal Label btnAllRoomCount;
        internal Button BtnIdleRoom;
        internal Label btnFreeCount;
        internal Button BtnUse;
        internal Label btnBebusyCount;
        internal Button BtnMaintain;
        internal Label btnDispatchCount;
        internal Button BtnLock;
        internal Label btnGooffworkCount;
        internal Grid gridEmpList;
        internal ZenrarenDataGrid ZenrarenDataGridTime;
        internal Grid gridInfo;
        internal ZenrarenListBoxEx listBoxStaffInfor;

        /// <summary>
        /// 创建界面布局
        /// </summary>
        public void InitializeComponent()
        {
            windowName = this;
            windowName.Loaded += WindowBase_Loaded;
            windowName.Closed += Window_Closed;
            windowName.Closing += Window_Closing;

            //顶部菜单
            btnMemorialTabletControl = CreateMenuButton(1);
            btnEmpApplaud = CreateMenuButton(2);
            btnTechnicianInquiry = CreateMenuButton(3);
            btnTechnicianAppointment = CreateMenuButton(4);
            btnTechnicianAppointment.Visibility = Visibility.Collapsed;
            btnTechnicianCommission = CreateMenuButton(5);
            btnRealEstateManager = CreateMenuButton(6);
            btnSkillSetting = CreateMenuButton(7);
            btnShiftMmanager = CreateMenuButton(8);
            btnDispatchSequence = CreateMenuButton(9);
            btnSystemSettings = CreateMenuButton(10);
            btnRefresh = CreateMenuButton(11);
            btnLockScreen = CreateMenuButton(12);
            btnLockScreen.Visibility = Visibility.Collapsed;
            btnSignOut = CreateMenuButton(13);
            var menuPanel = new WrapPanel();
            AddChildren(menuPanel, btnMemorialTabletControl, btnEmpApplaud, btnTechnicianInquiry, btnTechnicianAppointment,
                btnTechnicianCommission, btnRealEstateManager, btnSkillSetting, btnShiftMmanager, btnDispatchSequence,
                btnSystemSettings, btnRefresh, btnLockScreen, btnSignOut);

            //班次列表
            gridClassesInfo = new Grid();
            LoadingMask = new LoadingMask();
            listBox = new ZenrarenListBoxEx { ItemTemplate = CreateStaffListTemplate() };
            listBox.PreviewMouseWheel += ListBox_PreviewMouseWheel;
            AddChildren(gridClassesInfo, LoadingMask, listBox);

            //操作栏
            gridOperation = new Grid { Visibility = Visibility.Collapsed };
            gridOperation.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridOperation.RowDefinitions.Add(new RowDefinition());
            btnCollapseNav = new ZenrarenImageButtonEx();
            btnCollapseNav.Click += btnVisibleNav_Click;
            btnVisibleNav = new ZenrarenImageButtonEx { Visibility = Visibility.Collapsed };
            btnVisibleNav.Click += btnVisibleNav_Click;
            var navPanel = new StackPanel { Orientation = Orientation.Horizontal };
            AddChildren(navPanel, btnCollapseNav, btnVisibleNav);

            gridBtnList = new Grid();
            Grid.SetRow(gridBtnList, 1);
            ZenrarenTextBoxExNo = new ZenrarenTextBoxEx();
            ZenrarenTextBoxExNo.KeyDown += TzxTextBoxExNo_KeyDown;
            var btnSearch = new ZenrarenButtonEx();
            btnSearch.Click += Button_Click;
            btnTechnicianQuery = CreateOperationButton();
            btnExceptionHandling = CreateOperationButton();
            btnTakeTheLead = CreateOperationButton();
            btnTheLastCard = CreateOperationButton();
            btnTechnicianJumping = CreateOperationButton();
            btnTechnicianAppointments = CreateOperationButton();
            btnTechnicianListing = CreateOperationButton();
            btnTechnicianLosesTheLicense = CreateOperationButton();
            btnTechnicianCircle = CreateOperationButton();
            btnCircleCancellation = CreateOperationButton();
            btnTechnicianSuspension = CreateOperationButton();
            btnSuspensionCancelled = CreateOperationButton();
            btnOvertimeListing = CreateOperationButton();
            btnOvertimeCancellation = CreateOperationButton();
            btnReportForLeave = CreateOperationButton();
            btnReportonLeave = CreateOperationButton();
            btnAllShift = CreateOperationButton();
            btnTechnicianTransfer = CreateOperationButton();
            btnExchangeofTablets = CreateOperationButton();
            btnMarkAdjustment = CreateOperationButton();
            ZenrarenButtonExCXPZ = CreateOperationButton();
            ZenrarenButtonExClearClock = CreateOperationButton();
            btnClose = CreateOperationButton();
            var operationPanel = new StackPanel();
            AddChildren(operationPanel, ZenrarenTextBoxExNo, btnSearch, btnTechnicianQuery, btnExceptionHandling, btnTakeTheLead,
                btnTheLastCard, btnTechnicianJumping, btnTechnicianAppointments, btnTechnicianListing,
                btnTechnicianLosesTheLicense, btnTechnicianCircle, btnCircleCancellation, btnTechnicianSuspension,
                btnSuspensionCancelled, btnOvertimeListing, btnOvertimeCancellation, btnReportForLeave, btnReportonLeave,
                btnAllShift, btnTechnicianTransfer, btnExchangeofTablets, btnMarkAdjustment, ZenrarenButtonExCXPZ,
                ZenrarenButtonExClearClock, btnClose);
            gridBtnList.Children.Add(operationPanel);
            AddChildren(gridOperation, navPanel, gridBtnList);

            //包厢状态
            gridState = new Grid();
            gridState.RowDefinitions.Add(new RowDefinition());
            gridState.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listBoxSchedulingInfor = new ZenrarenListBoxEx();
            btnAllRoomCount = new Label();
            BtnAll = new Button { Content = btnAllRoomCount };
            BtnAll.Click += FilterAll_Click;
            btnFreeCount = new Label();
            BtnIdleRoom = new Button { Content = btnFreeCount };
            BtnIdleRoom.Click += FilterType5_Click;
            btnBebusyCount = new Label();
            BtnUse = new Button { Content = btnBebusyCount };
            BtnUse.Click += FilterType6_Click;
            btnDispatchCount = new Label();
            BtnMaintain = new Button { Content = btnDispatchCount };
            BtnMaintain.Click += FilterType7_Click;
            btnGooffworkCount = new Label();
            BtnLock = new Button { Content = btnGooffworkCount };
            BtnLock.Click += BtnLock_OnClick;
            var roomPanel = new WrapPanel();
            AddChildren(roomPanel, BtnAll, BtnIdleRoom, BtnUse, BtnMaintain, BtnLock);
            Grid.SetRow(roomPanel, 1);
            AddChildren(gridState, listBoxSchedulingInfor, roomPanel);

            //员工信息
            gridEmpList = new Grid();
            ZenrarenDataGridTime = new ZenrarenDataGrid();
            gridEmpList.Children.Add(ZenrarenDataGridTime);
            gridInfo = new Grid();
            listBoxStaffInfor = new ZenrarenListBoxEx();
            gridInfo.Children.Add(listBoxStaffInfor);

            var rightGrid = new Grid();
            rightGrid.RowDefinitions.Add(new RowDefinition());
            rightGrid.RowDefinitions.Add(new RowDefinition());
            rightGrid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(gridEmpList, 1);
            Grid.SetRow(gridInfo, 2);
            AddChildren(rightGrid, gridState, gridEmpList, gridInfo);

            var mainGrid = new Grid();
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumn(gridOperation, 1);
            Grid.SetColumn(rightGrid, 2);
            AddChildren(mainGrid, gridClassesInfo, gridOperation, rightGrid);

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(mainGrid, 1);
            AddChildren(rootGrid, menuPanel, mainGrid);
            Content = rootGrid;
        }

        /// <summary>
        /// 创建菜单按钮
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private ZenrarenButtonEx CreateMenuButton(int tag)
        {
            // The shared MenuButton_Click handler receives every menu button, so this Tag is the
            // only per-button value set here that tells them apart.
            var button = new ZenrarenButtonEx { Tag = tag };
            button.Click += MenuButton_Click;
            return button;
        }

        /// <summary>
        /// 创建操作按钮，按权限显示
        /// </summary>
        /// <returns></returns>
        private ZenrarenButtonEx CreateOperationButton()
        {
            // Collapsed by default, so a newly added operation button stays hidden until something
            // makes it visible.
            var button = new ZenrarenButtonEx { Visibility = Visibility.Collapsed };
            button.Click += ToolButton_Click;
            return button;
        }

        /// <summary>
        /// 创建排班人员列表模板
        /// </summary>
        /// <returns></returns>
        private DataTemplate CreateStaffListTemplate()
        {
            // Each shift entry in listBox renders as its own inner list built from this factory;
            // handlers are attached with AddHandler because a factory cannot use +=.
            var staffListFactory = new FrameworkElementFactory(typeof(ZenrarenListBoxEx));
            // AllowDrop must be true or DragOver and Drop never fire on the inner lists.
            staffListFactory.SetValue(UIElement.AllowDropProperty, true);
            staffListFactory.AddHandler(UIElement.PreviewMouseWheelEvent, new MouseWheelEventHandler(ListBox_PreviewMouseWheel));
            // PreviewMouseMove, not a mouse-down event, is routed to Listview_MouseDown.
            staffListFactory.AddHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(Listview_MouseDown));
            staffListFactory.AddHandler(DragDrop.QueryContinueDragEvent, new QueryContinueDragEventHandler(StaffListBox_QueryContinueDrag));
            staffListFactory.AddHandler(DragDrop.DragOverEvent, new DragEventHandler(StaffListBox_DragOver));
            staffListFactory.AddHandler(DragDrop.DropEvent, new DragEventHandler(StaffListBox_Drop));
            staffListFactory.AddHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(StaffListBox_MouseUp));
            // The Border is the template root, so the inner list's logical parent is this Border,
            // which ListBox_PreviewMouseWheel relies on.
            var borderFactory = new FrameworkElementFactory(typeof(Border));
            borderFactory.AppendChild(staffListFactory);
            return new DataTemplate { VisualTree = borderFactory };
        }

        /// <summary>
        /// Adds in argument order; in a Grid, children without SetRow/SetColumn share cell 0,0 and
        /// later ones draw on top, so listBox covers LoadingMask in gridClassesInfo.
        /// </summary>
        private static void AddChildren(Panel panel, params UIElement[] children)
        {
            foreach (var child in children)
            {
                panel.Children.Add(child);
            }
        }

        /// <summary>
        /// 拖拽过程中更新拖拽图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StaffListBox_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            //图标保持更新
            if (_adornerLayer != null)
            {
                // Redraws the adorner layer on every drag query so the drag icon keeps following
                // the cursor.
                _adornerLayer.Update();
            }
        }

        /// <summary>
        /// 松开鼠标结束拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StaffListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the drag flag when the button is released without a drop reaching
            // StaffListBox_Drop.
            m_isDragging = false;
        }

        /// <summary>
        /// 鼠标拖拽值范围令其只为复制模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StaffListBox_DragOver(object sender, DragEventArgs e)
        {
            //只允许Copy拖放效果
            e.Effects = DragDropEffects.None;
            // The second assignment is the one that stands, so every position over these lists
            // reports Copy and accepts the drop.
            e.Effects = DragDropEffects.Copy;
        }

        /// <summary>
        /// 将滚轮事件交给父级元素处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The outer listBox scrolls itself; an inner list would swallow the wheel, so it marks
            // the event handled and re-raises MouseWheel on its parent, letting the outer list
            // scroll. Already handled events are left alone so they are not forwarded twice.
            if (e.Handled || sender == listBox) return;
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender
            };
            // For template-built lists this parent is the wrapping Border, and the re-raised event
            // bubbles up from there.
            var parent = ((Control)sender).Parent as UIElement;
            parent.RaiseEvent(eventArg);
        }

        /// <summary>
        /// 鼠标拖拽松开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StaffListBox_Drop(object sender, DragEventArgs e)
        {
            // Cleared before any early return so no exit path leaves the flag set.
            m_isDragging = false;//关闭拖拽标志
            ZenrarenListBoxEx listBoxEx = sender as ZenrarenListBoxEx;
            if (listBoxEx == null) return;
            // The drop point is hit-tested inside this inner list to find the visual under the
            // cursor.
            Point curPoint = e.GetPosition(listBoxEx);
            //获取鼠标悬浮的对象
            HitTestResult result = VisualTreeHelper.HitTest(listBoxEx, curPoint);
            if (result == null) return;
            // Without the swap-technician permission the drop is ignored silently, before anything
            // is read or changed.
            var hasPermission = VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(Constants.base_staff_swaptechnician); //交换轮牌号
            if (!hasPermission) return;
            // Walks up from the hit visual; a hit outside any item yields null and nothing
            // happens.
            System.Windows.Controls.ListBoxItem item = VeltaVia.Common.ZenrarenHelpr.FindAncestor<System.Windows.Controls.ListBoxItem>(result.VisualHit);
            System.Windows.Controls.ListBox parentListBox = VeltaVia.Common.ZenrarenHelpr.FindAncestor<System.Windows.Controls.ListBox>(result.VisualHit);
            if (parentListBox != null && item != null)
            {
                // Any exception in this block, including from persistence or logging, is discarded
                // without a message.
                try
                {
                    // The item under the cursor is the target; the dragged entry is
                    // _currentEmpStaffModel.
                    _oldEmpStaffModel = item.Content as AttendanceStaffInfo; //拿到对应的列表对象
                    var listBox = parentListBox.ItemsSource as ObservableCollection<AttendanceStaffInfo>;
                    //避免鼠标落在消息和小日历上删除到老对象
                    if (_oldEmpStaffModel != null && listBox != null)
                    {
                        if (_oldEmpStaffModel != null)
                        {
                            // IndexOf gives -1 when the dragged entry is not in this collection,
                            // e.g. dropped onto another shift's list, so such drops, and drops
                            // onto the entry itself, change nothing.
                            int source = listBox.IndexOf(_currentEmpStaffModel);
                            int target = listBox.IndexOf(_oldEmpStaffModel);
                            if (source != target)
                            {
                                if (!(source < 0) && !(target < 0))
                                {
                                    // Each staff member is matched by pk to a work-list record
                                    // whose i_state is OnTheMachine (0); either lookup failing
                                    // ends the drop.
                                    var staff_in = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(o => o.empData.pk == _currentEmpStaffModel.StaffModel.pk && o.ItemData.i_state == (int)EnumAttendance.OnTheMachine);
                                    var staff_int = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(o => o.empData.pk == _oldEmpStaffModel.StaffModel.pk && o.ItemData.i_state == (int)EnumAttendance.OnTheMachine);

                                    if (staff_in == null) return;
                                    if (staff_int == null) return;
                                    string message = "";
                                    // Blocks swaps between different turn numbers when that mode
                                    // is on and shows its message.
                                    if (!CanSwapShiftOrder(staff_in, staff_int, out message))
                                    {
                                        MessageBoxHelper.ShowDialog(message, "Failed");
                                        return;
                                    }
                                    //后端修改编号
                                    string rule = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_clock_identical_sort_mode);
                                    // Sort mode "1" forbids manual reordering entirely.
                                    if (rule == "1")
                                    {
                                        MessageBoxHelper.ShowDialog(Constants.ClockNumberMode, "Failed");
                                        return;
                                    }
                                    // Only the dragged staff's number changes. Dragged 5 onto 3
                                    // gives 3 - 1 = 2, ahead of the target; dragged 2 onto 7 gives
                                    // 7 + 1 = 8, behind it. The new number is then stored, the
                                    // clock order is recalculated and the swap is logged.
                                    if (staff_in.ItemData.i_now_number > staff_int.ItemData.i_now_number)
                                    {
                                        staff_in.ItemData.i_now_number = staff_int.ItemData.i_now_number - 1;
                                    }
                                    else
                                    {
                                        staff_in.ItemData.i_now_number = staff_int.ItemData.i_now_number + 1;
                                    }
                                    //单个班次修改
                                    AttendanceShiftManager.Instance.UpdateNowNumber(staff_in.ItemData);
                                    //上钟顺序重算
                                    SchedulingWorkManager.UpTrueWorkList(false);
                                    // Logs both staff as number-name pairs together with the
                                    // current user's name and account.
                                    string messageLog = string.Format("用户【{0}】账号【{1}】交换技师排班顺序【{2}-{3}】与【{4}-{5}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, staff_in.empData.v_no, staff_in.empData.v_name, staff_int.empData.v_no, staff_int.empData.v_name);
                                    // The collection Move comes last, so the visible list is
                                    // reordered only after the number has been stored and logged,
                                    // shifting the items between the two indexes.
                                    SystemLogger.InsertLoggerToSystem(Constants.base_staff_swaptechnician, messageLog, 0);
                                    //交换轮牌主机
                                    listBox.Move(source, target);
                                }
                            }
                        }
                    }
                }
                catch //鼠标落在不存在的位置上
                {

                }
            }
        }

        /// <summary>
        /// 排班人员拖拽处理逻辑
        /// </summary>
        /// <returns></returns> 
        private bool CanSwapShiftOrder(ElmeVia.Modules.SchedulingManager.WordStaffInfo staff_in, ElmeVia.Modules.SchedulingManager.WordStaffInfo staff_int, out string message)
        {
            // Swaps are allowed unless the rule below refuses them.
            message = "";
            bool result = true;
            // A null turn number is written back as 0 on the record itself, so the caller's
            // objects are changed even when the swap is refused.
            if (staff_in.ItemData.i_turn_number == null)
            {
                staff_in.ItemData.i_turn_number = 0;
            }
            if (staff_int.ItemData.i_turn_number == null)
            {
                staff_int.ItemData.i_turn_number = 0;
            }
            // Turn numbers 0 and 2 with the parameter set to "1" fail with TechnicianClockingMode;
            // equal turn numbers always pass.
            if (staff_in.ItemData.i_turn_number.Value != staff_int.ItemData.i_turn_number.Value)
            {
                var set = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_accordance_take_turns_clock_number_sort);
                if (set == "1")
                {
                    result = false;
                    message = Constants.TechnicianClockingMode;
                }
            }
            return result;
        }

        /// <summary>
        /// 取得窗口的所有者窗口（没有所有者时为 null）
        /// </summary>
        private Window GetOwnerWindow(Window child)
        {
            // Null when the window has no owner.
            return child.Owner;
        }

        /// <summary>
        /// 窗口显示
        /// </summary>
        private void ShowActiveWindow()
        {
            // Prefers the globally tracked current window over this one.
            Window child = null;
            Window owner = null;
            if (PublicVariables.CurrentShowWindow != null)
            {
                child = PublicVariables.CurrentShowWindow;
            }
            else
            {
                child = this;
            }
            owner = GetOwnerWindow(child);
            if (owner == null)
            {
                // Falls back to the child itself, so owner is never null from here on.
                owner = child;
            }
            if (owner != null)
            {
                // The minimized check and restore apply to this window, not to owner.
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                }
                // Topmost is set and then cleared so the window comes to the front without staying
                // pinned above others.
                owner.Topmost = true;
                owner.ShowInTaskbar = true;
                owner.Visibility = Visibility.Visible;
                owner.Activate();
                owner.Topmost = false;
            }
        }
        /// <summary>
        /// 判断是否为当前人员
        /// </summary>
        /// <param name="empInfo"></param>
        /// <returns></returns>
        private bool IsCurrentEmpStaff(EmpStaffInfo empInfo)
        {
            // This assumes selectEmpStaffInfoModel is set. It compares primary keys only.
            return empInfo.StaffInfo.pk == selectEmpStaffInfoModel.StaffInfo.pk;
        }

        /// <summary>
        /// 判断班次状态是否匹配
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private bool IsMatchingStatus(ElmeVia.Modules.SchedulingManager.WordStaffInfo v)
        {
            // Compares against the class's type field, which holds the status filter being
            // applied.
            return v.Status == type;
        }

        /// <summary>
        /// 判断是否为当前人员
        /// </summary>
        /// <param name="empInfo"></param>
        /// <returns></returns>
        private bool IsCurrentStaffRecord(EmpStaffInfo empInfo)
        {
            // Requires m_currentStaffRecord to be set; only primary keys are compared.
            return empInfo.StaffInfo.pk == m_currentStaffRecord.StaffPk;
        }

        /// <summary>
        /// 更新包厢总数显示
        /// </summary>
        private object UpdateAllRoomCount()
        {
            //包厢数量标识
            string str = "/" + m_clockRoomList.Sum(p => p.m_number) + "个包厢)";
            // Rooms whose m_number values are 4 and 8 produce "/12个包厢)"; the returned value is
            // that same string.
            var content = btnAllRoomCount.Content = str;
            return content;
        }
    }

    /// <summary>
    /// 排钟表的技师状态（base_new_server_work.i_state：0 为在牌上等待排钟，排钟顺序只在这些技师之间计算）
    /// </summary>
    public enum EnumAttendance
    {
        /// <summary>
        /// Cast to int and compared with i_state in the drop handler's work-list lookups.
        /// </summary>
        OnTheMachine = 0
    }
}

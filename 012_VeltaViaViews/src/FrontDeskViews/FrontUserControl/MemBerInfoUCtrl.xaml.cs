/*
 * Shows a member's data and a remark in a WPF user control and opens dialogs for consumption
 * history, service logs and return-visit records. The constructor makes the control its own
 * DataContext, so XAML bindings read MemberData and Remark, whose setters raise PropertyChanged.
 * It then overlays cell borders on GridMemberInfo and, for two soft version types, sets the
 * visibility of the service-log and return-visit buttons. Both record handlers need MemberData to
 * be set before they pass it to a modal window owned by the shared current window.
 */
using System;
using System.Linq;
using GarviTro;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VeltaVia.Views.FrontDeskViews.FrontUserControl
{
    /// <summary>
    /// MemBerInfoUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MemBerInfoUCtrl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until a member is assigned; the record handlers refuse to open their windows
        /// while it is null.
        /// </summary>
        mem_data _MemberData = null;
        public mem_data MemberData
        {
            get { return _MemberData; }
            // Raises PropertyChanged on every set, even when the value is unchanged, so bindings
            // refresh each time.
            set { _MemberData = value; OnPropertyChanged("MemberData"); }
        }
        string _Remark = "";
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; OnPropertyChanged("Remark"); }
        }


        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性改变方法
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }



        public MemBerInfoUCtrl()
        {
            InitializeComponent();
            this.DataContext = this;
            // Must run after InitializeComponent, because GridMemberInfo and its children are
            // created there.
            AddBolderToGrid(GridMemberInfo);

            if (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.迎宾服务版 || Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.会所版)
            {
                // Copies this control's own Visibility value onto both buttons; in other versions
                // the buttons keep whatever the XAML sets.
                this.btnReturnVisit.Visibility = Visibility;
                this.btnServiceLog.Visibility = Visibility;
            }
        }


        /// <summary>
        /// 给Grid内部加边框
        /// </summary>
        /// <param name="grid"></param>
        private void AddBolderToGrid(Grid grid)
        {
            var color = ColorConverter.ConvertFromString("#FF5C8AC3");
            if (color == null)
                return;

            // borderThickness 边框厚度
            double borderThickness = 1;

            var grdChildren = grid.Children;
            // The count is taken before the loop, so the Borders added inside it are not visited
            // again.
            int num = grdChildren.Count;

            for (int i = 0; i < num; ++i)
            {
                // Children that are not FrameworkElements get no border.
                var gridChild = grdChildren[i] as FrameworkElement;
                if (gridChild == null)
                    continue;

                // 获取控件所在的行、列、跨行、跨列信息
                int gridChildRow = Grid.GetRow(gridChild);
                int gridChildColumn = Grid.GetColumn(gridChild);
                int gridChildRowSpan = Grid.GetRowSpan(gridChild);
                int gridChildColumnSpan = Grid.GetColumnSpan(gridChild);


                Border border = new Border()
                {
                    BorderBrush = new SolidColorBrush((Color)color)
                };

                // Every border draws its left and top edges. It gets a right edge only when the
                // child reaches the last column, and a bottom edge only when it reaches the last
                // row, so each shared edge is drawn once. For example, in a 2x2 grid a child at
                // row 1, column 0 gets (1,1,0,1). With no row or column definitions the counts are
                // 0 and never match.
                if (gridChildRow + gridChildRowSpan == grid.RowDefinitions.Count &&
                    gridChildColumn + gridChildColumnSpan == grid.ColumnDefinitions.Count)
                    border.BorderThickness = new Thickness(borderThickness);
                else if (gridChildRow + gridChildRowSpan == grid.RowDefinitions.Count)
                    border.BorderThickness = new Thickness(borderThickness, borderThickness, 0, borderThickness);
                else if (gridChildColumn + gridChildColumnSpan == grid.ColumnDefinitions.Count)
                    border.BorderThickness = new Thickness(borderThickness, borderThickness, borderThickness, 0);
                else
                    border.BorderThickness = new Thickness(borderThickness, borderThickness, 0, 0);

                // 给要重新包装的控件设置行、列、跨行、跨列信息
                Grid.SetRow(border, gridChildRow);
                Grid.SetColumn(border, gridChildColumn);
                Grid.SetRowSpan(border, gridChildRowSpan);
                Grid.SetColumnSpan(border, gridChildColumnSpan);

                // The border is added after the child, so it comes later in Children and renders
                // above it in the same cell.
                grid.Children.Add(border);
            }
        }



        /// <summary>
        /// 历史消费
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Opens modally without MemberData, so it also works when no member is selected.
            var window = new Views.FrontDeskViews.DocumentsQuery.MemberTimeInfoWindow();
            window.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            window.ShowDialog();
        }

        /// <summary>
        /// 服务记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnServiceLog_Click(object sender, RoutedEventArgs e)
        {
            if (MemberData == null)
            {
                MessageBoxHelper.ShowInfo("请先选择会员！", "提示");
                return;
            }

            var viw = new Views.FrontDeskViews.ReturnVisitService.ServiceLogWindow();
            viw.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            // Hands over the current member before ShowDialog blocks until the window closes.
            viw.memDataModel = MemberData;
            viw.ShowDialog();
        }

        /// <summary>
        /// 回访记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddReturnVisit_Click(object sender, RoutedEventArgs e)
        {
            if (MemberData == null)
            {
                MessageBoxHelper.ShowInfo("请先选择会员！", "提示");
                return;
            }

            var viw = new Views.FrontDeskViews.ReturnVisitService.ReturnVisitRecordWindow();
            viw.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            // Same flow as the service log, but for the return-visit record window.
            viw.memDataModel = MemberData;
            viw.ShowDialog();
        }
    }
}

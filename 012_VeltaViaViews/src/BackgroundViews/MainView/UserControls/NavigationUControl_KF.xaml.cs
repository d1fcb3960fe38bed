/*
 * Keeps one highlighted button in a navigation bar and reports which page it stands for. On
 * Loaded, the ZenrarenButtonEx children of navStackPanel are listed, their original brushes and
 * icon are stored in a map keyed by Name, and tzxBtnIndex is painted as selected. Each click that
 * reaches BtnSelectNavChanged records the previously selected button's page type and paints the
 * clicked button in the pressed style. It then restores every other listed button from the stored
 * map and raises ToolsClick with the type mapped from the clicked button's Name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.Enums;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MainView.UserControls
{
    /// <summary>
    /// NavigationUControl_KF.xaml 的交互逻辑
    /// </summary>
    public partial class NavigationUControl_KF : UserControl
    {
        /// <summary>
        /// Handlers receive the original click sender together with the page type derived from that
        /// button's Name.
        /// </summary>
        public delegate void ClickHandler(object sender, EnumsHelper.NavBarBtnType btnType);

        /// <summary>
        /// Raised only after the restyle is done and only for ZenrarenButtonEx senders. With no
        /// subscriber, BtnSelectNavChanged would throw NullReferenceException when it raises this
        /// event.
        /// </summary>
        public event ClickHandler ToolsClick;

        //记录最后一次页面类型
        public EnumsHelper.NavBarBtnType LastPageType;
        //当前按钮
        public ZenrarenButtonEx CurrentNavigationBtn;
        //所有控件
        private List<ZenrarenButtonEx> _allContralBaseClass;
        //所有按钮颜色属性
        private Dictionary<string, ButtonColorBrush> _allbuttonControlClass;

        /// <summary>
        /// LastPageType starts at IndexBtn, which matches the button that Loaded highlights. Both
        /// collections stay empty until Loaded fills them, so a click handled before Loaded
        /// restores no other buttons.
        /// </summary>
        public NavigationUControl_KF()
        {
            this.LastPageType = EnumsHelper.NavBarBtnType.IndexBtn;
            this.CurrentNavigationBtn = null;

            _allContralBaseClass = new List<ZenrarenButtonEx>();
            _allbuttonControlClass = new Dictionary<string, ButtonColorBrush>();
            InitializeComponent();
        }

        #region 导航事件

        /// <summary>
        /// 导航事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSelectNavChanged(object sender, RoutedEventArgs e)
        {
            // Must run before CurrentNavigationBtn is overwritten. Before any button has been set
            // it is null, and GetBtnTypeByBtnName then returns IndexBtn.
            this.LastPageType = GetBtnTypeByBtnName(CurrentNavigationBtn);

            CurrentNavigationBtn = sender as ZenrarenButtonEx;

            // If the sender is not a ZenrarenButtonEx, CurrentNavigationBtn has already been set to
            // null. In that case nothing is restyled and ToolsClick is not raised.
            if (CurrentNavigationBtn == null) return;

            // 按钮背景
            CurrentNavigationBtn.Background = new SolidColorBrush(Color.FromRgb(64, 73, 107));
            // PressIcon replaces the icon, and the normal icon comes back only from the stored map
            // when another button is clicked.
            CurrentNavigationBtn.Icon = CurrentNavigationBtn.PressIcon;
            //按钮字体颜色
            CurrentNavigationBtn.Foreground = CurrentNavigationBtn.MousePressedForeground;
            // 鼠标放在上面的按钮背景
            CurrentNavigationBtn.MouseOverBackground = new SolidColorBrush(Color.FromRgb(64, 73, 107));
            // 鼠标按下的按钮背景
            CurrentNavigationBtn.MousePressedBackground = new SolidColorBrush(Color.FromRgb(64, 73, 107));
            //鼠标放在上面的字体颜色
            CurrentNavigationBtn.MouseOverForeground = Brushes.White;

            // Every other button goes back to the brushes captured on Loaded, so at most one
            // listed button keeps the selected look after a click.
            foreach (var key in this._allContralBaseClass)
            {
                // The match is by Name rather than by reference, so any button that shares the
                // clicked button's Name is also left in the selected style.
                if (key.Name == CurrentNavigationBtn.Name)
                {
                    continue;
                }

                // Loaded adds a map entry for every button it lists under the button's Name. When
                // names repeat, all of those buttons take the brushes of the first one captured.
                key.Background = _allbuttonControlClass[key.Name].BkGround;
                key.Icon = _allbuttonControlClass[key.Name].BtnIcon;
                key.Foreground = _allbuttonControlClass[key.Name].Fontground;
                key.MouseOverBackground =  _allbuttonControlClass[key.Name].HoverBrush;
                key.MouseOverForeground = _allbuttonControlClass[key.Name].BrushFontBrush;
                // The map stores no pressed brush, so this brush is set to the same fixed colour
                // instead of being restored.
                key.MousePressedBackground = new SolidColorBrush(Color.FromRgb(64, 73, 107)); 
            }

            // Any name not listed below, such as tzxBtnIndex, leaves the reported type as
            // IndexBtn.
            EnumsHelper.NavBarBtnType navBarBtnType = EnumsHelper.NavBarBtnType.IndexBtn;

            // This test stands apart from the else-if chain below, and none of the chain's names
            // equals tzxBtnBaseData, so BaseDataBtn survives. For example, tzxBtnMemMam fails this
            // test, then matches in the chain and gives MemberBtn. This mapping repeats
            // GetBtnTypeByBtnName, so the two must be changed together.
            if (CurrentNavigationBtn.Name=="tzxBtnBaseData")
            {
                navBarBtnType= EnumsHelper.NavBarBtnType.BaseDataBtn;
            }

            if (CurrentNavigationBtn.Name == "tzxBtnStaffMam")
            {
                navBarBtnType = EnumsHelper.NavBarBtnType.StaffBtn;
            }
            else if (CurrentNavigationBtn.Name == "tzxBtnMemMam")
            {
                navBarBtnType = EnumsHelper.NavBarBtnType.MemberBtn;
            }
            else if (CurrentNavigationBtn.Name == "tzxBtnPointsMam")
            {
                navBarBtnType = EnumsHelper.NavBarBtnType.PointsBtn;
            }
            else if (CurrentNavigationBtn.Name == "tzxBtnMarketingProgram")
            {
                navBarBtnType = EnumsHelper.NavBarBtnType.MarketingBtn;
            }
            else if (CurrentNavigationBtn.Name == "tzxBtnInvMam")
            {
                navBarBtnType = EnumsHelper.NavBarBtnType.InventoryBtn;
            }
            else if (CurrentNavigationBtn.Name == "tzxBtnFrontMam")
            {
                navBarBtnType = EnumsHelper.NavBarBtnType.FrontBtn;
            }
            else if (CurrentNavigationBtn.Name == "tzxBtnFinaMam")
            {
                navBarBtnType = EnumsHelper.NavBarBtnType.FinanceBtn;
            }
            else if (CurrentNavigationBtn.Name == "tzxBtnSysMam")
            {
                navBarBtnType = EnumsHelper.NavBarBtnType.SysBtn;
            }

            // This runs after all restyling, so subscribers see the clicked button already
            // highlighted.
            ToolsClick(sender, navBarBtnType);

        }
        #endregion

        #region 窗体加载事件
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavigationUControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The map is filled only while it is empty. Because WPF can raise Loaded again
                // when the control re-enters the visual tree, this keeps the list from receiving
                // the same buttons twice.
                if (this._allbuttonControlClass == null || this._allbuttonControlClass.Count == 0)
                {
                    foreach (var key in this.navStackPanel.Children)
                    {
                        // Children that are not ZenrarenButtonEx are skipped, so they are never
                        // restyled by clicks.
                        ZenrarenButtonEx abc = key as ZenrarenButtonEx;

                        if (abc != null)
                        {
                            this._allContralBaseClass.Add(abc);

                            // Only the first button with a given Name is stored, which avoids the
                            // exception Dictionary.Add throws on a duplicate key.
                            if (!_allbuttonControlClass.ContainsKey(abc.Name))
                            {
                                this._allbuttonControlClass.Add(abc.Name, new ButtonColorBrush()
                                {
                                    BkGround = abc.Background,
                                    BtnIcon = abc.Icon,
                                    Fontground = abc.Foreground,
                                    HoverBrush = abc.MouseOverBackground,
                                    BrushFontBrush = abc.MouseOverForeground
                                });
                            }
                        }
                    }
                }


                // The index button is highlighted on every Loaded, but LastPageType is left
                // unchanged here and no other button is restored.
                this.CurrentNavigationBtn = this.tzxBtnIndex;

                //默认按钮颜色
                // 按钮背景
                CurrentNavigationBtn.Background = new SolidColorBrush(Color.FromRgb(64, 73, 107));
                CurrentNavigationBtn.Icon = CurrentNavigationBtn.PressIcon;
                //按钮字体颜色
                CurrentNavigationBtn.Foreground = CurrentNavigationBtn.MousePressedForeground;
                // 鼠标放在上面的按钮背景
                CurrentNavigationBtn.MouseOverBackground = new SolidColorBrush(Color.FromRgb(64, 73, 107));
                // 鼠标按下的按钮背景
                CurrentNavigationBtn.MousePressedBackground = new SolidColorBrush(Color.FromRgb(64, 73, 107));
                //鼠标放在上面的字体颜色
                CurrentNavigationBtn.MouseOverForeground = Brushes.White;


            }
            catch (Exception exception)
            {
                // The inner exception's message is preferred when one exists. The full exception
                // is still passed to the log.
                var error = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "设置按钮颜色错误:" + error, exception);
            }


        }

        #endregion

        #region 根据按钮获取导航类型
        /// <summary>
        /// 根据按钮获取导航类型
        /// </summary>
        /// <param name="btnName"></param>
        /// <returns></returns>
        private EnumsHelper.NavBarBtnType GetBtnTypeByBtnName(ZenrarenButtonEx btnName)
        {
            // Serves BtnSelectNavChanged, where it gives the page type of the button that was
            // selected before the click. A null button, or one with an unlisted Name, gives
            // IndexBtn.
            EnumsHelper.NavBarBtnType btnType = EnumsHelper.NavBarBtnType.IndexBtn;
            if (btnName == null)
            {
                return btnType;
            }

            // As in BtnSelectNavChanged, this check stands outside the chain below, and the chain
            // cannot overwrite its result.
            if (btnName.Name=="tzxBtnBaseData")
            {
                btnType = EnumsHelper.NavBarBtnType.BaseDataBtn;
            }
            if (btnName.Name == "tzxBtnStaffMam")
            {
                btnType = EnumsHelper.NavBarBtnType.StaffBtn;
            }
            else if (btnName.Name == "tzxBtnMemMam")
            {
                btnType = EnumsHelper.NavBarBtnType.MemberBtn;
            }
            else if (btnName.Name == "tzxBtnPointsMam")
            {
                btnType = EnumsHelper.NavBarBtnType.PointsBtn;
            }
            else if (btnName.Name == "tzxBtnMarketingProgram")
            {
                btnType = EnumsHelper.NavBarBtnType.MarketingBtn;
            }
            else if (btnName.Name == "tzxBtnInvMam")
            {
                btnType = EnumsHelper.NavBarBtnType.InventoryBtn;
            }
            else if (btnName.Name == "tzxBtnFrontMam")
            {
                btnType = EnumsHelper.NavBarBtnType.FrontBtn;
            }
            else if (btnName.Name == "tzxBtnFinaMam")
            {
                btnType = EnumsHelper.NavBarBtnType.FinanceBtn;
            }
            else if (btnName.Name == "tzxBtnSysMam")
            {
                btnType = EnumsHelper.NavBarBtnType.SysBtn;
            }

            return btnType;
        }
        #endregion

        #region 联系售后电话
        /// <summary>
        /// 联系售后电话
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LabelTelphone_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes a tel: URI to Process.Start. What opens depends on the handler registered on
            // the machine, and any exception from the call is not caught here.
            Process.Start("tel://400-164-6935");
        }
        #endregion
    }
}

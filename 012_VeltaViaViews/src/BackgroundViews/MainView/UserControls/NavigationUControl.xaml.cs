/*
 * Navigation bar whose buttons highlight the current page and report clicks as NavBarBtnType
 * values. When the control loads, it saves each button's original look from navStackPanel into
 * btnColor, keyed by Name, and then highlights tzxBtnIndex. On a click, it stores the type of the
 * button that was current until then in LastPageType and highlights the clicked button. It then
 * restores every other button from the saved looks, maps the clicked button's Name to a type and
 * raises ToolsClick. btnList and btnColor are filled together during Loaded, so each listed button
 * has a saved entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.Enums;
using QuaviNex.Log;

using System.Diagnostics;

namespace VeltaVia.Views.BackgroundViews.MainView.UserControls
{
    /// <summary>
    /// The look a navigation button had before any highlighting, saved so that it can be put back
    /// when another button is selected.
    /// </summary>
    public class ButtonColorBrush
    {
         public Brush Fontground { get; set; }
        public Brush BkGround { get; set; }
        public ImageSource BtnIcon { get; set; }

        /// <summary>
        /// Holds the button's original MouseOverBackground.
        /// </summary>
        public Brush HoverBrush { get; set; }

        /// <summary>
        /// Holds the button's original MouseOverForeground.
        /// </summary>
        public Brush BrushFontBrush { get; set; }
    }

    /// <summary>
    /// NavigationUControl.xaml 的交互逻辑
    /// </summary>
    public partial class NavigationUControl : UserControl
    {
        public delegate void ClickHandler(object sender, EnumsHelper.NavBarBtnType btnType);

        public event ClickHandler ToolsClick;

        /// <summary>
        /// Starts as IndexBtn and, on each click, becomes the type of the button that was current
        /// just before that click.
        /// </summary>
        public EnumsHelper.NavBarBtnType LastPageType = EnumsHelper.NavBarBtnType.IndexBtn;

        public ZenrarenButtonEx CurrentNavigationBtn = null;

        /// <summary>
        /// Buttons in the order they appear in navStackPanel, filled once during Loaded.
        /// </summary>
        private List<ZenrarenButtonEx> btnList = new List<ZenrarenButtonEx>();
        /// <summary>
        /// A duplicate Name keeps only the first button's look, because Loaded skips keys that
        /// already exist.
        /// </summary>
        private Dictionary<string, ButtonColorBrush> btnColor = new Dictionary<string,ButtonColorBrush>();
        public NavigationUControl()
        {
            InitializeComponent();
        }

        private void TzxButtonEx_Click(object sender, RoutedEventArgs e)
        {
            // Must run before the next line replaces CurrentNavigationBtn. For example, the first
            // click after Loaded passes tzxBtnIndex, which matches no named branch, so
            // LastPageType stays IndexBtn.
            LastPageType = GetBtnNameByBtnObject(CurrentNavigationBtn);
            CurrentNavigationBtn = sender as ZenrarenButtonEx;
            // A sender that is not a ZenrarenButtonEx stops here. By this point LastPageType has
            // already been updated and CurrentNavigationBtn is left null.
            if (CurrentNavigationBtn == null) return;
            //背景深灰色
            CurrentNavigationBtn.Background = new SolidColorBrush(Color.FromRgb(64, 73, 107));

            //左侧图标切换
            CurrentNavigationBtn.Icon = CurrentNavigationBtn.PressIcon;

            //文字白色
            CurrentNavigationBtn.Foreground = CurrentNavigationBtn.MousePressedForeground;

            // The hover colours are set equal to the selected colours, so hovering over the
            // current button does not change how it looks.
            CurrentNavigationBtn.MouseOverBackground = new SolidColorBrush(Color.FromRgb(64, 73, 107));
            CurrentNavigationBtn.MouseOverForeground = Brushes.White;

            //恢复其他页面背景和文字颜色
            foreach (var item in btnList)
            {
                // Skipping the clicked button keeps the highlight that was just applied.
                if (item.Name == CurrentNavigationBtn.Name)
                {
                    continue;
                }
                // The lookup cannot miss for listed buttons, because Loaded adds each button to
                // btnList and btnColor in the same pass.
                item.Background = btnColor[item.Name].BkGround;
                item.Icon = btnColor[item.Name].BtnIcon;
                item.Foreground = btnColor[item.Name].Fontground;
                item.MouseOverBackground = btnColor[item.Name].HoverBrush;

                item.MouseOverForeground = btnColor[item.Name].BrushFontBrush;
            }

            //点击按钮时
            EnumsHelper.NavBarBtnType BtnType = EnumsHelper.NavBarBtnType.IndexBtn;

            // A Name that matches no branch, such as tzxBtnIndex, leaves BtnType at IndexBtn.
            if (CurrentNavigationBtn.Name == tzxBtnBaseData.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.BaseDataBtn;
            }

            if (CurrentNavigationBtn.Name == tzxBtnStaffMam.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.StaffBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnMemMam.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.MemberBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnPointsMam.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.PointsBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnMarketingProgram.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.MarketingBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnInvMam.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.InventoryBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnFrontMam.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.FrontBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnFinaMam.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.FinanceBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnSysMam.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.SysBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnCloudParam.Name)
            {
                BtnType = EnumsHelper.NavBarBtnType.CloudParamBtn;
            }

            // Listeners receive the original sender together with the mapped type.
            ToolsClick(sender, BtnType);
        }

        private void NaviUControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Taking the snapshot only once matters because Loaded can fire again when the
                // control re-enters the visual tree. By then the buttons may carry highlight
                // brushes, and a second snapshot would save those instead of the originals.
                if (btnColor == null || btnColor.Count ==0)
                {
                    foreach (UIElement btn in navStackPanel.Children)
                    {
                        // Children of navStackPanel that are not ZenrarenButtonEx are ignored and
                        // never restored.
                        if (btn is ZenrarenButtonEx)
                        {
                            ZenrarenButtonEx tbtn = btn as ZenrarenButtonEx;
                            btnList.Add(tbtn);
                            if (!btnColor.ContainsKey(tbtn.Name))
                            {
                                btnColor.Add(tbtn.Name, new ButtonColorBrush()
                                {
                                    BkGround = tbtn.Background,
                                    BtnIcon = tbtn.Icon,
                                    Fontground = tbtn.Foreground,
                                    HoverBrush = tbtn.MouseOverBackground,
                                    BrushFontBrush = tbtn.MouseOverForeground
                                });
                            }
                        }
                    }
                }
                // Each time the control loads, the index button becomes the current one and gets
                // the same highlight that a click applies.
                CurrentNavigationBtn = tzxBtnIndex;
                //背景
                CurrentNavigationBtn.Background = new SolidColorBrush(Color.FromRgb(64, 73, 107));
                //左侧图标切换
                CurrentNavigationBtn.Icon = CurrentNavigationBtn.PressIcon;
                //文字白色
                CurrentNavigationBtn.Foreground = CurrentNavigationBtn.MousePressedForeground;

                //鼠标经过
                CurrentNavigationBtn.MouseOverBackground = new SolidColorBrush(Color.FromRgb(64, 73, 107));
                CurrentNavigationBtn.MouseOverForeground = Brushes.White;
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when there is one, and passes the full
                // exception to the log as well.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(NavigationUControl), "菜单命名错误，无法跳转的异常：" + message, ex);
            }
        }

        /// <summary>
        /// 获得按钮对应的BtnType
        /// </summary>
        /// <param name="btn"></param>
        /// <returns></returns>
        private EnumsHelper.NavBarBtnType GetBtnNameByBtnObject(ZenrarenButtonEx btn)
        {
            // IndexBtn is both the result for null and the fallback when no name matches, as
            // happens for a call made before Loaded sets CurrentNavigationBtn.
            EnumsHelper.NavBarBtnType returnType = EnumsHelper.NavBarBtnType.IndexBtn;
            if (btn == null)
            {
                return returnType;
            }

            if (btn.Name == tzxBtnBaseData.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.BaseDataBtn;
            }

            if (btn.Name == tzxBtnStaffMam.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.StaffBtn;
            }
            else if (btn.Name == tzxBtnMemMam.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.MemberBtn;
            }
            else if (btn.Name == tzxBtnPointsMam.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.PointsBtn;
            }
            else if (btn.Name == tzxBtnMarketingProgram.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.MarketingBtn;
            }
            else if (btn.Name == tzxBtnInvMam.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.InventoryBtn;
            }
            else if (btn.Name == tzxBtnFrontMam.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.FrontBtn;
            }
            else if (btn.Name == tzxBtnFinaMam.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.FinanceBtn;
            }
            else if (btn.Name == tzxBtnSysMam.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.SysBtn;
            }
            else if (CurrentNavigationBtn.Name == tzxBtnCloudParam.Name)
            {
                returnType = EnumsHelper.NavBarBtnType.CloudParamBtn;
            }
            return returnType;
        }

        private void labelTelphone_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("tel://4000000000");
        }
    }
}

/*
 * Declares a window whose only behaviour is loading its layout from the matching XAML markup
 * through InitializeComponent. It holds no state, takes no arguments and adds no event handling
 * here.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using VeltaVia.Common;
using VallaNia.Models.Model;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// 配置说明窗口
    /// </summary>
    public partial class ConfigurationDescriptionWindow : WindowBase
    {
        #region 构造函数

        #region public ConfigurationDescriptionWindow() 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConfigurationDescriptionWindow()
        {
            InitializeComponent();
        }
        #endregion

        #endregion
    }
}

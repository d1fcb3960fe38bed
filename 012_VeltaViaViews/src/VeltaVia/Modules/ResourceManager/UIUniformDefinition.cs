using System.Drawing;

namespace VeltaVia.Modules.ResourceManager
{
    /// <summary>
    /// 界面统一参数配置
    /// </summary>
    public class UIUniformDefinition
    {
        /// <summary>
        /// 主窗体背景颜色
        /// </summary>
        public static Color ColorFormBackgroud = Color.FromArgb(236, 241, 245);
        /// <summary>
        /// Border colour of the main form, a mid grey in System.Drawing Color, not WPF.
        /// </summary>
        public static Color ColorBorderFormBackgroud = Color.FromArgb(200, 200, 200);

        /// <summary>
        /// 窗体导航栏背景颜色
        /// </summary>
        public static Color ColorFormNavBarBackgroud = Color.FromArgb(228, 228, 228);
        /// <summary>
        /// 查询工具栏背景颜色
        /// </summary>
        public static Color ColorSearchToolsBarBackgroud = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// 一般按钮背景颜色
        /// </summary>
        public static Color ColorGeneralButtonBackgroud = Color.FromArgb(6, 140, 151);
        /// <summary>
        /// 查询按钮背景颜色
        /// </summary>
        public static Color ColorSearchButtonBackgroud = Color.FromArgb(253, 98, 31);
        /// <summary>
        /// 选中按钮背景颜色
        /// </summary>
        public static Color ColorSelectedButtonBackgroud = Color.FromArgb(6, 140, 151);
        /// <summary>
        /// 正常按钮背景颜色
        /// </summary>
        public static Color ColorNormalButtonBackgroud = Color.Transparent;
        /// <summary>
        /// 正常文本颜色
        /// </summary>
        public static Color ColorNormalTextFore = Color.FromArgb(53, 53, 53);
        /// <summary>
        /// 14px字体大小
        /// </summary>
        public static Font Font14Px = new Font("微软雅黑", 14, GraphicsUnit.Pixel);
        /// <summary>
        /// 16px字体大小
        /// </summary>
        public static Font Font16Px = new Font("微软雅黑", 16, GraphicsUnit.Pixel);
        /// <summary>
        /// 18px字体大小
        /// </summary>
        public static Font Font18Px = new Font("微软雅黑", 18, GraphicsUnit.Pixel);
        /// <summary>
        /// 窗体导航栏字体大小
        /// </summary>
        public static Font FontNavigationBarPx = Font16Px;
    }
}

using System;
using System.Windows;

namespace CalneZa.UI
{
    /// <summary>
    /// clickStyle(点击样式)
    /// </summary>
    public enum ClickStyles
    {
        /// <summary>
        /// 经典
        /// </summary>
        Classic,
        /// <summary>
        /// 下沉
        /// </summary>
        Sink
    }
    /// <summary>
    /// 动画样式
    /// </summary>
    public enum AnimationStyles
    {
        /// <summary>
        /// 放大
        /// </summary>
        Scale,
        /// <summary>
        /// 渐变
        /// </summary>
        Gradual,
        /// <summary>
        /// 淡入
        /// </summary>
        Fade
    }
    /// <summary>
    /// Progress style types.
    /// </summary>
    public enum ProgressBarStyles
    {
        /// <summary>
        /// General
        /// </summary>
        General,
        /// <summary>
        /// 环形
        /// </summary>
        Ring
    }
    /// <summary>
    /// Progress Bar Directions
    /// </summary>
    public enum ProgressDirections
    {
        /// <summary>
        /// 左到右
        /// </summary>
        LeftToRight,
        /// <summary>
        /// 右到左
        /// </summary>
        RightToLeft,
        /// <summary>
        /// 上到下
        /// </summary>
        TopToBottom,
        /// <summary>
        /// 下到上
        /// </summary>
        BottomToTop
    }
    /// <summary>
    /// 扩展模式
    /// </summary>
    public enum ExpandModes
    {
        /// <summary>
        /// 单击
        /// </summary>
        Click,
        /// <summary>
        /// 双击
        /// </summary>
        DoubleClick
    }
    /// <summary>
    /// 选中的值通过属性
    /// </summary>
    public enum SelectedValuePaths
    {
        /// <summary>
        /// 标题
        /// </summary>
        Header,
        /// <summary>
        /// 值
        /// </summary>
        Value
    }
    /// <summary>
    /// 选择的值通过属性
    /// </summary>
    public enum ChoosedValuePaths
    {
        /// <summary>
        /// 标题
        /// </summary>
        Header,
        /// <summary>
        /// 值
        /// </summary>
        Value
    }
    /// <summary>
    /// 获取或设置一个值，该值确定结果控件将启动哪个方向的箭头。
    /// </summary>
    public enum AnglePositions
    {
        /// <summary>
        /// 左边
        /// </summary>
        Left,
        /// <summary>
        /// 左下方
        /// </summary>
        BottomLeft,
        /// <summary>
        /// 中间底部
        /// </summary>
        BottomCenter,
        /// <summary>
        /// 右下
        /// </summary>
        BottomRight,
        /// <summary>
        /// 右边
        /// </summary>
        Right,
    }
    /// <summary>
    /// 按钮样式
    /// </summary>
    public enum ButtonStyles
    {
        /// <summary>
        /// 一般
        /// </summary>
        General = 1,
        /// <summary>
        /// Hollow
        /// </summary>
        Hollow = 2,
        /// <summary>
        /// Outline
        /// </summary>
        Outline = 3,
        /// <summary>
        /// 链接
        /// </summary>
        Link = 4,

    }
    /// <summary>
    /// 重复按钮样式
    /// </summary>
    public enum RepeatButtonStyles
    {
        /// <summary>
        /// General
        /// </summary>
        General = 1,
        /// <summary>
        /// Hollow
        /// </summary>
        Hollow = 2,
        /// <summary>
        /// Outline
        /// </summary>
        Outline = 3,
        /// <summary>
        /// link
        /// </summary>
        Link = 4,
    }
    /// <summary>
    /// 一组预先设计的按钮样式。
    /// </summary>
    public enum Buttons
    {
        /// <summary>
        /// 确定
        /// </summary>
        Sure,
        /// <summary>
        /// 是
        /// </summary>
        Yes,
        /// <summary>
        /// 好的
        /// </summary>
        OK,
        /// <summary>
        /// 取消
        /// </summary>
        Cancel,
        /// <summary>
        /// 是或否
        /// </summary>
        YesOrNo,
        /// <summary>
        /// 是的或者取消
        /// </summary>
        YesOrCancel,
        /// <summary>
        /// OK或取消
        /// </summary>
        OKOrCancel,
        /// <summary>
        /// 接受或取消
        /// </summary>
        AcceptOrCancel,
        /// <summary>
        /// 接受或拒绝
        /// </summary>
        AcceptOrRefused
    }
    /// <summary>
    /// 选择框的样式
    /// </summary>
    public enum CheckBoxStyles
    {
        /// <summary>
        /// 通用样式
        /// </summary>
        General = 1,

        /// <summary>
        /// 经典样式
        /// </summary>
        Classic,

        /// <summary>
        /// switch样式
        /// </summary>
        Switch,

        /// <summary>
        /// branch样式
        /// </summary>
        Branch,

        /// <summary>
        /// 按钮样式
        /// </summary>
        Button,
    }
    /// <summary>
    /// 单选按钮样式。
    /// </summary>
    public enum RadioButtonStyles
    {
        /// <summary>
        /// General
        /// </summary>
        General = 1,
        /// <summary>
        /// Classic
        /// </summary>
        Classic,
        /// <summary>
        /// Switch
        /// </summary>
        Switch,
        /// <summary>
        /// Branch
        /// </summary>
        Branch,
        /// <summary>
        /// Button
        /// </summary>
        Button,
    }
    /// <summary>
    /// 删除模式。
    /// </summary>
    public enum DeleteModes
    {
        /// <summary>
        /// 删除
        /// </summary>
        Delete,
        /// <summary>
        /// 只有事件触发
        /// </summary>
        EventOnly
    }
    /// <summary>
    /// TabControl的样式
    /// </summary>
    public enum TabControlStyles
    {
        /// <summary>
        /// General
        /// </summary>
        General,
        /// <summary>
        /// Classic
        /// </summary>
        Classic
    }

    /// <summary>
    /// 搜索文本模式
    /// </summary>
    public enum SearchModes
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 文本改变
        /// </summary>
        TextChanged,
        /// <summary>
        /// Enter键
        /// </summary>
        Enter
    }
    /// <summary>
    /// TextBox样式类型
    /// </summary>
    public enum TextBoxStyles
    {
        /// <summary>
        /// 一般
        /// </summary>
        General = 1,
        /// <summary>
        /// 文本框后图标样式
        /// </summary>
        IconGroup
    }
    /// <summary>
    /// PasswordBox样式类型
    /// </summary>
    public enum PasswordBoxStyles
    {
        /// <summary>
        /// 一般
        /// </summary>
        General = 1,
        /// <summary>
        /// 密码框的图标组
        /// </summary>
        IconGroup
    }
    /// <summary>
    /// 格式化TextBox文本输入类型
    /// </summary>
    public enum TextTypes
    {
        /// <summary>
        /// 文本类型
        /// </summary>
        Text,
        /// <summary>
        /// 数字类型
        /// </summary>
        Number,
        /// <summary>
        /// 小数类型
        /// </summary>
        Decimal
    }
    /// <summary>
    /// 图片类型
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// 长方形
        /// </summary>
        Rectangle,
        /// <summary>
        /// 正方形
        /// </summary>
        Square
    }
    /// <summary>
    /// 下拉列表框运动方向
    /// </summary>
    public enum DropDownPlacement
    {
        /// <summary>
        /// 底部
        /// </summary>
        Bottom,
        /// <summary>
        /// 右边底部
        /// </summary>
        RightBottom,
        /// <summary>
        /// 左边底部
        /// </summary>
        LeftBottom
    }
    /// <summary>
    /// 日期时间控件的类型
    /// </summary>
    public enum DatePickerModes
    {
        /// <summary>
        /// 只日期
        /// </summary>
        DateOnly,
        /// <summary>
        /// 只时间
        /// </summary>
        TimeOnly,
        /// <summary>
        /// 日期和时间
        /// </summary>
        DateTime,
        /// <summary>
        /// 月份
        /// </summary>
        MonthOnly
    }
    /// <summary>
    /// TreeView控件样式类型
    /// </summary>
    public enum TreeViewStyles
    {
        /// <summary>
        /// 一般
        /// </summary>
        General,
        /// <summary>
        /// 经典
        /// </summary>
        Classic
    }
}

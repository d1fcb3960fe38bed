/*
 * Turns three groups of red, green and blue check boxes, for the on, off and clear light colours,
 * into a preview colour on each group's demo label. Each handler builds a three-character code of
 * '0' and '1' in R, G, B order. The sender's own position is fixed by which handler runs (1 in
 * some, 0 in others), and the other two positions copy the IsChecked state of the group's other
 * boxes. The code then becomes channel values of 0 or 255, a #RRGGBB string, a Color from
 * ColorConverter, and finally a SolidColorBrush background. SetClearlightColorCheckBox applies the
 * same conversion to a code passed in, and all of these methods do nothing until the fields they
 * read are assigned.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary> 
    /// ParameterConfigWindow.xaml 的交互逻辑 
    /// 参数设置页面
    /// </summary> 
    public partial class ParameterConfigWindow : WindowBase
    {
        /// <summary> 
        /// 开灯颜色取消选择回调事件 
        /// </summary> 
        private void cbx_OnLightColor_Red_checked(object e, RoutedEventArgs i)
        {
            //为了在初始化控件时 回调绑定的checked事件 考虑到界面已经加载进来了 所以可以能出现界面控件实例化完成之前 绑定的事件就触发了 以此禁用(检测一些常用的实例化对象) 
            if (cbxOnLightColorRed == null) return;
            // All three boxes must exist, not only the sender, because every case below reads the
            // other two boxes' IsChecked.
            if (cbxOnLightColorGreen == null) return;
            if (cbxOnLightColorBlue == null) return;
            // The sender decides which colour position this handler fixes, so one handler can
            // serve all three boxes of a group. A sender that is not an ZenrarenCheckBox leaves the
            // demo label unchanged.
            var _CbxColor = e as ZenrarenCheckBox;

            if (_CbxColor == null) return;
            // Stays empty when the sender's name matches none of the cases; the length check
            // further down then returns without touching the demo label.
            string _OnLightColor = "";

            switch (_CbxColor.Name)
            {
                // This handler always writes the sender's own digit as 0, whatever its IsChecked
                // holds, so the preview shows the group with that box cleared; the other two
                // digits copy their boxes' current state. Example: Red sender, Green checked, Blue
                // unchecked gives "010".
                case "cbxOnLightColorRed":
                    _OnLightColor = "0";
                    // Only IsChecked equal to true counts as 1; any other value writes 0.
                    if (cbxOnLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxOnLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                // Green's own digit sits in the middle, so Red is read first, then 0 is appended
                // for Green, then Blue, keeping the R, G, B order the conversion expects.
                case "cbxOnLightColorGreen":
                    if (cbxOnLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    _OnLightColor += "0";
                    if (cbxOnLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                // Blue's own digit is last, so the fixed 0 is appended after Red and Green are
                // read.
                case "cbxOnLightColorBlue":
                    if (cbxOnLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxOnLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    _OnLightColor += "0";
                    break;
                default:
                    // 未知的 
                    break;
            }
            // Without the demo label the handler ends here with no visible effect.
            if (labelOnColorDemo != null)
            {
                int r = 0;
                int b = 0;
                int g = 0;
                //颜色代码不是3位则不处理 
                if (_OnLightColor.Length != 3) return;
                // Each digit becomes 0 or 255, so the preview is one of eight fully saturated
                // colours. Example: "101" gives r = 255, g = 0, b = 255.
                r = int.Parse(_OnLightColor[0].ToString()) * 255;
                g = int.Parse(_OnLightColor[1].ToString()) * 255;
                b = int.Parse(_OnLightColor[2].ToString()) * 255;

                if (r < 0) r = 0;
                if (b < 0) b = 0;
                if (g < 0) g = 0;
                // X2 formats 255 as "FF" and 0 as "00", so each channel takes exactly two hex
                // digits.
                string rstr = r.ToString("X2");
                string bstr = b.ToString("X2");
                string gstr = g.ToString("X2");
                // The parts are joined in R, G, B order, whatever order they were formatted in;
                // "101" yields "#FF00FF".
                string getStr = "#" + rstr + gstr + bstr;
                // ConvertFromString returns object, so the cast unboxes the Color; a six-digit
                // #RRGGBB string produces a fully opaque colour.
                Color getColor = (Color)ColorConverter.ConvertFromString(getStr);

                // A new brush is created on every call and replaces the label's previous
                // background.
                labelOnColorDemo.Background = new SolidColorBrush(getColor);
            }
        }

        /// <summary> 
        /// 关灯颜色选择回调事件 
        /// </summary> 
        private void cbx_OffLightColor_Red_checked(object e, RoutedEventArgs i)
        {
            //为了在初始化控件时 回调绑定的checked事件 考虑到界面已经加载进来了 所以可以能出现界面控件实例化完成之前 绑定的事件就触发了 以此禁用(检测一些常用的实例化对象) 
            if (cbxOffLightColorRed == null) return;
            if (cbxOffLightColorGreen == null) return;
            if (cbxOffLightColorBlue == null) return;
            // Same construction as the on-light handler, applied to the off-light boxes and
            // labelOffColorDemo.
            var _CbxColor = e as ZenrarenCheckBox;

            if (_CbxColor == null) return;
            // The variable name matches the on-light handler, but here it holds the off-light
            // code.
            string _OnLightColor = "";

            switch (_CbxColor.Name)
            {
                case "cbxOffLightColorRed":
                    // This handler writes the sender's own digit as 1, so the preview shows the
                    // group with that box set. Example: Red sender, Green unchecked, Blue checked
                    // gives "101", shown as #FF00FF.
                    _OnLightColor = "1";
                    if (cbxOffLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxOffLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                case "cbxOffLightColorGreen":
                    if (cbxOffLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    // Green's fixed 1 goes in the middle, between the Red and Blue digits.
                    _OnLightColor += "1";
                    if (cbxOffLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                case "cbxOffLightColorBlue":
                    if (cbxOffLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxOffLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    // Blue's fixed 1 is appended last, after Red and Green are read.
                    _OnLightColor += "1";
                    break;
                default:
                    // 未知的 
                    break;
            }
            // The code is converted only when the off-light demo label exists.
            if (labelOffColorDemo != null)
            {
                int r = 0;
                int b = 0;
                int g = 0;
                //颜色代码不是3位则不处理 
                if (_OnLightColor.Length != 3) return;
                r = int.Parse(_OnLightColor[0].ToString()) * 255;
                g = int.Parse(_OnLightColor[1].ToString()) * 255;
                b = int.Parse(_OnLightColor[2].ToString()) * 255;

                if (r < 0) r = 0;
                if (b < 0) b = 0;
                if (g < 0) g = 0;
                string rstr = r.ToString("X2");
                string bstr = b.ToString("X2");
                string gstr = g.ToString("X2");
                string getStr = "#" + rstr + gstr + bstr;
                // Example: "110" gives "#FFFF00", a fully opaque yellow.
                Color getColor = (Color)ColorConverter.ConvertFromString(getStr);

                labelOffColorDemo.Background = new SolidColorBrush(getColor);
            }
        }

        /// <summary> 
        /// 关灯颜色取消选择回调事件 
        /// </summary> 
        private void cbx_OffLightColor_Green_checked(object e, RoutedEventArgs i)
        {
            //为了在初始化控件时 回调绑定的checked事件 考虑到界面已经加载进来了 所以可以能出现界面控件实例化完成之前 绑定的事件就触发了 以此禁用(检测一些常用的实例化对象) 
            if (cbxOffLightColorRed == null) return;
            if (cbxOffLightColorGreen == null) return;
            if (cbxOffLightColorBlue == null) return;
            // Its three cases match those of cbx_OffLightColor_Red_checked, but each writes the
            // sender's digit as 0, not 1; both handlers set the same labelOffColorDemo.
            var _CbxColor = e as ZenrarenCheckBox;

            if (_CbxColor == null) return;
            string _OnLightColor = "";

            switch (_CbxColor.Name)
            {
                case "cbxOffLightColorRed":
                    // Red sender fixed at 0. Example: Green checked, Blue checked gives "011",
                    // shown as #00FFFF.
                    _OnLightColor = "0";
                    if (cbxOffLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxOffLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                case "cbxOffLightColorGreen":
                    if (cbxOffLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    // Green's fixed 0 goes in the middle position.
                    _OnLightColor += "0";
                    if (cbxOffLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                case "cbxOffLightColorBlue":
                    if (cbxOffLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxOffLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    // Blue's fixed 0 is appended last.
                    _OnLightColor += "0";
                    break;
                default:
                    // 未知的 
                    break;
            }
            // Without the off-light demo label nothing below runs.
            if (labelOffColorDemo != null)
            {
                int r = 0;
                int b = 0;
                int g = 0;
                //颜色代码不是3位则不处理 
                if (_OnLightColor.Length != 3) return;
                // With digits '0' or '1' each channel becomes 0 or 255.
                r = int.Parse(_OnLightColor[0].ToString()) * 255;
                g = int.Parse(_OnLightColor[1].ToString()) * 255;
                b = int.Parse(_OnLightColor[2].ToString()) * 255;

                if (r < 0) r = 0;
                if (b < 0) b = 0;
                if (g < 0) g = 0;
                string rstr = r.ToString("X2");
                string bstr = b.ToString("X2");
                string gstr = g.ToString("X2");
                string getStr = "#" + rstr + gstr + bstr;
                Color getColor = (Color)ColorConverter.ConvertFromString(getStr);

                // Overwrites whatever colour the other off-light handler last set.
                labelOffColorDemo.Background = new SolidColorBrush(getColor);
            }
        }

        /// <summary> 
        /// 清灯颜色选择回调事件 
        /// </summary> 
        private void cbx_ClearLightColor_Red_checked(object e, RoutedEventArgs i)
        {
            //为了在初始化控件时 回调绑定的checked事件 考虑到界面已经加载进来了 所以可以能出现界面控件实例化完成之前 绑定的事件就触发了 以此禁用(检测一些常用的实例化对象) 
            if (cbxClearLightColorRed == null) return;
            if (cbxClearLightColorGreen == null) return;
            if (cbxClearLightColorBlue == null) return;
            // Same pattern again, here for the clear-light boxes and labelClearColorDemo.
            var _CbxColor = e as ZenrarenCheckBox;

            if (_CbxColor == null) return;
            string _OnLightColor = "";

            switch (_CbxColor.Name)
            {
                case "cbxClearLightColorRed":
                    // The sender's digit is written as 1 in this handler. Example: Red sender,
                    // Green checked, Blue unchecked gives "110", shown as #FFFF00.
                    _OnLightColor = "1";
                    if (cbxClearLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxClearLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                case "cbxClearLightColorGreen":
                    if (cbxClearLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    // Green's fixed 1 sits between the Red and Blue digits.
                    _OnLightColor += "1";
                    if (cbxClearLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                case "cbxClearLightColorBlue":
                    if (cbxClearLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxClearLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    // Blue's fixed 1 is appended after Red and Green.
                    _OnLightColor += "1";
                    break;
                default:
                    // 未知的 
                    break;
            }
            // The clear-light demo label must exist for the preview to change.
            if (labelClearColorDemo != null)
            {
                int r = 0;
                int b = 0;
                int g = 0;
                //颜色代码不是3位则不处理 
                if (_OnLightColor.Length != 3) return;
                // Each channel is 0 or 255; "001" gives r = 0, g = 0, b = 255, shown as #0000FF.
                r = int.Parse(_OnLightColor[0].ToString()) * 255;
                g = int.Parse(_OnLightColor[1].ToString()) * 255;
                b = int.Parse(_OnLightColor[2].ToString()) * 255;

                if (r < 0) r = 0;
                if (b < 0) b = 0;
                if (g < 0) g = 0;
                string rstr = r.ToString("X2");
                string bstr = b.ToString("X2");
                string gstr = g.ToString("X2");
                string getStr = "#" + rstr + gstr + bstr;
                Color getColor = (Color)ColorConverter.ConvertFromString(getStr);

                labelClearColorDemo.Background = new SolidColorBrush(getColor);
            }
        }

        /// <summary> 
        /// 清灯颜色取消选择回调事件 
        /// </summary> 
        private void cbx_ClearLightColor_Green_checked(object e, RoutedEventArgs i)
        {
            //为了在初始化控件时 回调绑定的checked事件 考虑到界面已经加载进来了 所以可以能出现界面控件实例化完成之前 绑定的事件就触发了 以此禁用(检测一些常用的实例化对象) 
            if (cbxClearLightColorRed == null) return;
            if (cbxClearLightColorGreen == null) return;
            if (cbxClearLightColorBlue == null) return;
            // Same cases as cbx_ClearLightColor_Red_checked, but the sender's digit is written as
            // 0; both handlers update labelClearColorDemo.
            var _CbxColor = e as ZenrarenCheckBox;

            if (_CbxColor == null) return;
            string _OnLightColor = "";

            switch (_CbxColor.Name)
            {
                case "cbxClearLightColorRed":
                    // Red sender fixed at 0. Example: Green unchecked, Blue checked gives "001",
                    // shown as #0000FF.
                    _OnLightColor = "0";
                    if (cbxClearLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxClearLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                case "cbxClearLightColorGreen":
                    if (cbxClearLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    // Green's fixed 0 goes in the middle.
                    _OnLightColor += "0";
                    if (cbxClearLightColorBlue.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    break;
                case "cbxClearLightColorBlue":
                    if (cbxClearLightColorRed.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    if (cbxClearLightColorGreen.IsChecked == true)
                    {
                        _OnLightColor += "1";
                    }
                    else
                    {
                        _OnLightColor += "0";
                    }
                    // Blue's fixed 0 is appended last.
                    _OnLightColor += "0";
                    break;
                default:
                    // 未知的 
                    break;
            }
            // Without the clear-light demo label the handler has no effect.
            if (labelClearColorDemo != null)
            {
                int r = 0;
                int b = 0;
                int g = 0;
                //颜色代码不是3位则不处理 
                if (_OnLightColor.Length != 3) return;
                // "000" gives all channels 0, which shows as #000000, opaque black.
                r = int.Parse(_OnLightColor[0].ToString()) * 255;
                g = int.Parse(_OnLightColor[1].ToString()) * 255;
                b = int.Parse(_OnLightColor[2].ToString()) * 255;

                if (r < 0) r = 0;
                if (b < 0) b = 0;
                if (g < 0) g = 0;
                string rstr = r.ToString("X2");
                string bstr = b.ToString("X2");
                string gstr = g.ToString("X2");
                string getStr = "#" + rstr + gstr + bstr;
                Color getColor = (Color)ColorConverter.ConvertFromString(getStr);

                labelClearColorDemo.Background = new SolidColorBrush(getColor);
            }
        }

        /// <summary> 
        /// 根据颜色代码设置开灯颜色演示 
        /// </summary> 
        private void SetClearlightColorCheckBox(string e)
        {
            //初始化开灯demo颜色
            if (labelOnColorDemo != null)
            {
                // Writes labelOnColorDemo, the on-light preview, from a ready-made code rather
                // than from check box state.
                int r = 0;
                int b = 0;
                int g = 0;
                //颜色代码不是3位则不处理 
                if (e.Length != 3) return;
                // Each character must be a decimal digit, or int.Parse throws FormatException;
                // only '0' and '1' give 0 and 255, the only values that format to exactly two hex
                // digits.
                r = int.Parse(e[0].ToString()) * 255;
                g = int.Parse(e[1].ToString()) * 255;
                b = int.Parse(e[2].ToString()) * 255;

                if (r < 0) r = 0;
                if (b < 0) b = 0;
                if (g < 0) g = 0;
                string rstr = r.ToString("X2");
                string bstr = b.ToString("X2");
                string gstr = g.ToString("X2");
                // Example: e = "011" gives r = 0, g = 255, b = 255 and the string "#00FFFF".
                string getStr = "#" + rstr + gstr + bstr;
                Color getColor = (Color)ColorConverter.ConvertFromString(getStr);

                // The label keeps this brush until one of the on-light handlers replaces it.
                labelOnColorDemo.Background = new SolidColorBrush(getColor);
            }
        }
    }
}

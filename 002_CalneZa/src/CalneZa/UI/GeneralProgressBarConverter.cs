using System;
using System.Windows;
using System.Windows.Data;
using System.Runtime.CompilerServices;

namespace CalneZa.UI
{
    /// <summary>
    /// 常规进度条的多值转换器，支持四个方向的倒角
    /// </summary>
    class GeneralProgressBarConverter : IMultiValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object[] e, Type o, object s, System.Globalization.CultureInfo @as)
        {
            // Both casts throw unless the bound values are a CornerRadius and then a
            // ProgressDirections, so the binding order matters.
            CornerRadius bc = (CornerRadius)e[0];
            ProgressDirections bd = (ProgressDirections)e[1];

            bool be = (bd == ProgressDirections.LeftToRight);
            if (be)
            {
                return new CornerRadius((bc).TopLeft, 0, 0, (bc).BottomLeft);
            }

            bool bg = (bd == ProgressDirections.RightToLeft);
            if (bg)
            {
                return new CornerRadius(0, (bc).TopRight, (bc).BottomRight, 0);
            }

            bool bh = (bd == ProgressDirections.TopToBottom);
            if (bh)
            {
                return new CornerRadius((bc).TopLeft, (bc).TopRight, 0, 0);
            }

            // Any other direction keeps only the bottom corners. The edge where the fill grows
            // always stays square.
            return new CornerRadius(0, 0, (bc).BottomRight, (bc).BottomLeft);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] ConvertBack(object e, Type[] o, object s, System.Globalization.CultureInfo @as)
        {
            return new object[] { DependencyProperty.UnsetValue, DependencyProperty.UnsetValue };
        }

    }
}

/*
 * Turns a corner radius and a fill direction into the corner radius for a progress bar's fill. It
 * keeps only the two corners on the side where filling starts, so the leading edge stays square.
 * Conversion back yields no values.
 */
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
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must be a boxed CornerRadius and values[1] a boxed ProgressDirections, or
            // the unboxing casts throw.
            CornerRadius cornerRadius = (CornerRadius)values[0];
            ProgressDirections direction = (ProgressDirections)values[1];

            if (direction == ProgressDirections.LeftToRight)
            {
                return new CornerRadius((cornerRadius).TopLeft, 0, 0, (cornerRadius).BottomLeft);
            }

            if (direction == ProgressDirections.RightToLeft)
            {
                return new CornerRadius(0, (cornerRadius).TopRight, (cornerRadius).BottomRight, 0);
            }

            if (direction == ProgressDirections.TopToBottom)
            {
                return new CornerRadius((cornerRadius).TopLeft, (cornerRadius).TopRight, 0, 0);
            }

            // Any direction other than the three above keeps only the bottom corners. For example,
            // radius 4 on every corner gives (0, 0, 4, 4).
            return new CornerRadius(0, 0, (cornerRadius).BottomRight, (cornerRadius).BottomLeft);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { DependencyProperty.UnsetValue, DependencyProperty.UnsetValue };
        }

    }
}

/*
 * Builds a WPF Geometry for an outline from four bound values: an AnglePositions value, a
 * CornerRadius, a width and a height. Convert chooses one of five outline layouts by position.
 * Within each layout it uses a straight-cornered form when every corner radius is zero, and
 * otherwise an arc-cornered form built from each corner's radius. Every form interleaves fixed
 * markup fragments, fetched by id through LookupSegment, with coordinates computed from the
 * inputs. ConcatInvariant joins them into one string, Geometry.Parse reads it, and the class holds
 * no fields, so calls share no state.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Data;

namespace CalneZa.UI
{
    /// <summary>
    /// Meant for a MultiBinding whose child bindings supply position, corner radius, width and
    /// height in that order.
    /// </summary>
    class BubbleConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each cast needs the exact boxed type at its index; a missing entry, a null, or an
            // int in place of a double makes Convert throw before any markup is built.
            AnglePositions _angle = (AnglePositions)value[0];
            CornerRadius _border_radius = (CornerRadius)value[1];
            double _width = (double)value[2];
            double _height = (double)value[3];
            // Filled by exactly one switch case; a position value with no matching case leaves it
            // as the initial empty string.
            string data = "";
            // Each flag is written and read only inside its own case, so it serves only as that
            // case's branch switch.
            bool angleleft_zero = false;
            bool anglebottomright_zero = false;
            bool anglebottomleft_zero = false;
            bool angleright_zero = false;
            bool anglebottomcenter_zero = false;

            switch (_angle)
            {
                // In the arc form the left-side x values are 5 and 5 + radius rather than 0 and
                // radius. With width 100 and radius 6 the left corners use 5 and 11, while the
                // right corners use 94 and 100.
                case AnglePositions.Left:
                    // Equality with new CornerRadius(0) holds only when all four corners are zero,
                    // so a radius such as 0,0,6,6 goes to the arc form and uses each corner's
                    // value there.
                    angleleft_zero = _border_radius == new CornerRadius(0);
                    // With width 100 and height 40 the straight form emits 20, 24, 40, 100 and 16
                    // between its fragments: half the height, 4 either side of it, and the full
                    // size.
                    if (angleleft_zero)
                        data = ConcatInvariant(
                            LookupSegment(6058), _height / 2, LookupSegment(6068), _height / 2 + 4,
                            LookupSegment(6078), _height, LookupSegment(6084), _width,
                            LookupSegment(6090), _height / 2 - 4, LookupSegment(6112));
                    else
                        data = ConcatInvariant(
                            LookupSegment(6058), _height / 2, LookupSegment(6068), _height / 2 + 4,
                            LookupSegment(6078), _height - _border_radius.BottomLeft, LookupSegment(6118), _border_radius.BottomLeft,
                            LookupSegment(6024), _border_radius.BottomLeft, LookupSegment(6124), 5 + _border_radius.BottomLeft,
                            LookupSegment(6024), _height, LookupSegment(6084), _width - _border_radius.BottomRight,
                            LookupSegment(6118), _border_radius.BottomRight, LookupSegment(6024), _border_radius.BottomRight,
                            LookupSegment(6124), _width, LookupSegment(6024), _height - _border_radius.BottomRight,
                            LookupSegment(6078), _border_radius.TopRight, LookupSegment(6118), _border_radius.TopRight,
                            LookupSegment(6024), _border_radius.TopRight, LookupSegment(6124), _width - _border_radius.TopRight,
                            LookupSegment(6024), 0, LookupSegment(6084), 5 + _border_radius.TopLeft,
                            LookupSegment(6118), _border_radius.TopLeft, LookupSegment(6024), _border_radius.TopLeft,
                            LookupSegment(6124), 5, LookupSegment(6024), _border_radius.TopLeft,
                            LookupSegment(6078), _height / 2 - 4, LookupSegment(6112));
                    break;
                case AnglePositions.Right:
                    // Right mirrors Left: it starts from the full width at half the height and
                    // insets the body's right side, using width − 5 and width − radius − 5, e.g.
                    // 95 and 89 for width 100 and radius 6.
                    angleright_zero = _border_radius == new CornerRadius(0);
                    if (angleright_zero)
                        data = ConcatInvariant(
                            LookupSegment(6182), _width, LookupSegment(6024), _height / 2,
                            LookupSegment(6188), _width - 5, LookupSegment(6024), _height / 2 - 4,
                            LookupSegment(6194), _height, LookupSegment(6152), _width - 5,
                            LookupSegment(6078), _height / 2 + 4, LookupSegment(6112));
                    else
                        data = ConcatInvariant(
                            LookupSegment(6182), _width, LookupSegment(6024), _height / 2,
                            LookupSegment(6188), _width - 5, LookupSegment(6024), _height / 2 - 4,
                            LookupSegment(6078), _border_radius.TopRight, LookupSegment(6118), _border_radius.TopRight,
                            LookupSegment(6024), _border_radius.TopRight, LookupSegment(6124), _width - _border_radius.TopRight - 5,
                            LookupSegment(6024), 0, LookupSegment(6084), _border_radius.TopLeft,
                            LookupSegment(6118), _border_radius.TopLeft, LookupSegment(6024), _border_radius.TopLeft,
                            LookupSegment(6124), 0, LookupSegment(6024), _border_radius.TopLeft,
                            LookupSegment(6078), _height - _border_radius.BottomLeft, LookupSegment(6118), _border_radius.BottomLeft,
                            LookupSegment(6024), _border_radius.BottomLeft, LookupSegment(6124), _border_radius.BottomLeft,
                            LookupSegment(6024), _height, LookupSegment(6084), _width - _border_radius.BottomRight - 5,
                            LookupSegment(6118), _border_radius.BottomRight, LookupSegment(6024), _border_radius.BottomRight,
                            LookupSegment(6124), _width - 5, LookupSegment(6024), _height - _border_radius.BottomRight,
                            LookupSegment(6078), _height / 2 + 4, LookupSegment(6112));
                    break;
                case AnglePositions.BottomLeft:
                    // BottomLeft insets the body at the bottom instead, so the second y value is
                    // height − 5, which is 35 for height 40. In the arc form the lower right
                    // corner reaches height − radius − 5, while the top corners use plain radius
                    // values.
                    anglebottomleft_zero = _border_radius == new CornerRadius(0);
                    if (anglebottomleft_zero)
                        data = ConcatInvariant(
                            LookupSegment(6058), _height, LookupSegment(6142), _height - 5,
                            LookupSegment(6152), _width, LookupSegment(6160));
                    else
                        data = ConcatInvariant(
                            LookupSegment(6058), _height, LookupSegment(6142), _height - 5,
                            LookupSegment(6084), _width - _border_radius.BottomRight, LookupSegment(6118), _border_radius.BottomRight,
                            LookupSegment(6024), _border_radius.BottomRight, LookupSegment(6124), _width,
                            LookupSegment(6024), _height - _border_radius.BottomRight - 5, LookupSegment(6078), _border_radius.TopRight,
                            LookupSegment(6118), _border_radius.TopRight, LookupSegment(6024), _border_radius.TopRight,
                            LookupSegment(6124), _width - _border_radius.TopRight, LookupSegment(6024), 0,
                            LookupSegment(6084), _border_radius.TopLeft, LookupSegment(6118), _border_radius.TopLeft,
                            LookupSegment(6024), _border_radius.TopLeft, LookupSegment(6124), 0,
                            LookupSegment(6024), _border_radius.TopLeft, LookupSegment(6112));
                    break;
                case AnglePositions.BottomRight:
                    // The straight BottomRight form uses 36 and 95 for a 100 by 40 box (height − 4
                    // and width − 5). The arc form keeps the bottom edge at height − 5, so its
                    // lower corners sit at 35 and 35 − radius.
                    anglebottomright_zero = _border_radius == new CornerRadius(0);
                    if (anglebottomright_zero)
                        data = ConcatInvariant(
                            LookupSegment(6182), _width, LookupSegment(6024), _height,
                            LookupSegment(6216), _height - 4, LookupSegment(6084), _width - 5,
                            LookupSegment(6112));
                    else
                        data = ConcatInvariant(
                            LookupSegment(6182), _width, LookupSegment(6024), _height,
                            LookupSegment(6078), _border_radius.TopRight, LookupSegment(6118), _border_radius.TopRight,
                            LookupSegment(6024), _border_radius.TopRight, LookupSegment(6124), _width - _border_radius.TopRight,
                            LookupSegment(6024), 0, LookupSegment(6084), _border_radius.TopLeft,
                            LookupSegment(6118), _border_radius.TopLeft, LookupSegment(6024), _border_radius.TopLeft,
                            LookupSegment(6124), 0, LookupSegment(6024), _border_radius.TopLeft,
                            LookupSegment(6078), _height - _border_radius.BottomRight - 5, LookupSegment(6118), _border_radius.BottomRight,
                            LookupSegment(6024), _border_radius.BottomRight, LookupSegment(6124), _border_radius.BottomRight,
                            LookupSegment(6024), _height - 5, LookupSegment(6084), _width - 5,
                            LookupSegment(6112));
                    break;
                case AnglePositions.BottomCenter:
                    // BottomCenter places its offset points around half the width: for a 100 by 40
                    // box they are x = 50, 55 and 45 with y = 40 and 36. The arc form otherwise
                    // follows the BottomLeft body, with the bottom edge at height − 5.
                    anglebottomcenter_zero = _border_radius == new CornerRadius(0);
                    if (anglebottomcenter_zero)
                        data = ConcatInvariant(
                            LookupSegment(6182), _width / 2, LookupSegment(6024), _height,
                            LookupSegment(6188), _width / 2 + 5, LookupSegment(6024), _height - 4,
                            LookupSegment(6084), _width, LookupSegment(6194), _height - 4,
                            LookupSegment(6084), _width / 2 - 5, LookupSegment(6112));
                    else
                        data = ConcatInvariant(
                            LookupSegment(6182), _width / 2, LookupSegment(6024), _height,
                            LookupSegment(6188), _width / 2 + 5, LookupSegment(6024), _height - 4,
                            LookupSegment(6084), _width - _border_radius.BottomRight, LookupSegment(6118), _border_radius.BottomRight,
                            LookupSegment(6024), _border_radius.BottomRight, LookupSegment(6124), _width,
                            LookupSegment(6024), _height - _border_radius.BottomRight - 5, LookupSegment(6078), _border_radius.TopRight,
                            LookupSegment(6118), _border_radius.TopRight, LookupSegment(6024), _border_radius.TopRight,
                            LookupSegment(6124), _width - _border_radius.TopRight, LookupSegment(6024), 0,
                            LookupSegment(6084), _border_radius.TopLeft, LookupSegment(6118), _border_radius.TopLeft,
                            LookupSegment(6024), _border_radius.TopLeft, LookupSegment(6124), 0,
                            LookupSegment(6024), _border_radius.TopLeft, LookupSegment(6078), _height - _border_radius.BottomRight - 5,
                            LookupSegment(6118), _border_radius.BottomRight, LookupSegment(6024), _border_radius.BottomRight,
                            LookupSegment(6124), _border_radius.BottomRight, LookupSegment(6024), _height - 5,
                            LookupSegment(6084), _width / 2 - 5, LookupSegment(6112));
                    break;
            }

            // Geometry.Parse reads the joined markup; if the fragments and numbers do not form
            // valid path markup, it throws and no geometry reaches the binding.
            return Geometry.Parse(data);
        }

        #region IMultiValueConverter Members

        /// <summary>
        /// Converting a geometry back into its inputs is not supported, so UnsetValue markers are
        /// returned in place of values.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { DependencyProperty.UnsetValue, DependencyProperty.UnsetValue };
        }

        #endregion

        /// <summary>
        /// Returns the fixed markup fragment stored under the given id in
        /// ObjectResolver.LiteralTable. The same ids recur across all outlines; for example, 6024
        /// sits between most adjacent numbers. Being internal, it can also be called by other code
        /// in the assembly.
        /// </summary>
        internal static object LookupSegment(int id)
        {
            return ObjectResolver.LiteralTable.F8q0W30TCw(id);
        }

        private static string ConcatInvariant(params object[] parts)
        {
            // Formatting each part with the invariant culture writes 12.5 as 12.5 even when the
            // current culture uses a comma decimal separator, where 12,5 would read as two numbers
            // in path markup. String fragments pass through unchanged.
            return string.Concat(parts.Select(p => System.Convert.ToString(p, CultureInfo.InvariantCulture)));
        }
    }
}

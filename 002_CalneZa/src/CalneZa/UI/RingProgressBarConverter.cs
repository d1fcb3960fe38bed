/*
 * Builds the outline of a ring-shaped progress indicator as path geometry from three or four
 * doubles, the optional fourth being the fraction drawn. The markup is a string of looked-up
 * tokens joined with numbers formatted invariantly, and Geometry.Parse turns it into the shape.
 * Conversion back yields no values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace CalneZa.UI
{
    class RingProgressBarConverter : IMultiValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] to values[2] must be boxed doubles. With only three values the fraction
            // defaults to 1.
            double bc = (double)values[0];
            double bd = (double)values[1];
            double be = (double)values[2];
            double bf = values.Length == 3 ? 1d : (double)values[3];
            // (bi, bj) is the end point: a point on a circle of radius (bd - be)/2 centred at
            // (bd/2, bd/2), at angle 2π·bf clockwise from the top. This holds since cos((2bf -
            // 0.5)π) = sin(2πbf) and sin((2bf + 0.5)π) = cos(2πbf). For example, bd = 100, be = 10
            // and bf = 0.25 give radius 45 and point (95, 50).
            double bi = (bd - be) / 2d * Math.Cos((2d * bf - 0.5) * 3.141592653589793) + bd / 2d;
            double bj = bd / 2d - (bd - be) / 2d * Math.Sin((2d * bf + 0.5) * 3.141592653589793);
            string bk;

            // A fraction of exactly 0 gives empty markup.
            if (bf == 0d)
            {
                bk = "";
            }
            else if (bf < 0.5)
            {
                // Below one half, the markup holds one segment from the start point (bc/2, be/2),
                // with both radii (bc - be)/2, to the end point.
                bk = ConcatInvariant(new object[] { LookupToken(6016), (object)(bc / 2d), LookupToken(6024), (object)(be / 2d), LookupToken(6030), (object)((bc - be) / 2d), LookupToken(6024), (object)((bc - be) / 2d), LookupToken(6040), (object)bi, LookupToken(6024), (object)bj });
            }
            else if (bf == 0.5)
            {
                bk = ConcatInvariant(new object[] { LookupToken(6016), (object)(bc / 2d), LookupToken(6024), (object)(be / 2d), LookupToken(6030), (object)((bc - be) / 2d), LookupToken(6024), (object)((bc - be) / 2d), LookupToken(6040), (object)(bc / 2d), LookupToken(6024), (object)(bd - be / 2d) });
            }
            else
            {
                // From one half up, the markup first reaches (bc/2, bd - be/2), opposite the
                // start, and ends there at exactly one half. Beyond that, it adds a second segment
                // with the same radii to the end point.
                bk = ConcatInvariant(new object[] { LookupToken(6016), (object)(bc / 2d), LookupToken(6024), (object)(be / 2d), LookupToken(6030), (object)((bc - be) / 2d), LookupToken(6024), (object)((bc - be) / 2d), LookupToken(6040), (object)(bc / 2d), LookupToken(6024), (object)(bd - be / 2d), LookupToken(6030), (object)((bc - be) / 2d), LookupToken(6024), (object)((bc - be) / 2d), LookupToken(6040), (object)bi, LookupToken(6024), (object)bj });
            }

            return Geometry.Parse(bk);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { DependencyProperty.UnsetValue, DependencyProperty.UnsetValue };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LookupToken(int e)
        {
            // Resolves a numeric key to a literal from the shared table; here the keys supply the
            // non-numeric pieces of the markup.
            return ObjectResolver.LiteralTable.Resolve(e);
        }

        // Path markup is parsed with invariant rules, so numbers must not take the current
        // culture's decimal comma.
        private static string ConcatInvariant(object[] parts)
        {
            return string.Concat(parts.Select(p => System.Convert.ToString(p, CultureInfo.InvariantCulture)));
        }

    }
}

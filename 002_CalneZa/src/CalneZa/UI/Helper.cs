/*
 * Lets the children of a Grid build the Grid's column and row definitions, and lets elements size
 * themselves from their parent, through attached properties. Setting ColumnDefinition or
 * RowDefinition on a child appends one definition to the parent Grid and places the child in it,
 * so children get indices in the order their values change. Height and Width take a factor that is
 * multiplied by the parent's ActualWidth once the parent raises Loaded. The callbacks share no
 * state beyond the Grid's definition collections.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalneZa.UI
{
    public class Helper : DependencyObject
    {
        /// <summary>
        /// An attached string whose change callback does all the work; the getter and setter below
        /// only read and write the stored value.
        /// </summary>
        public static readonly DependencyProperty ColumnDefinitionProperty = DependencyProperty.RegisterAttached(
            "ColumnDefinition",
            typeof(string),
            typeof(Helper),
            new PropertyMetadata(new PropertyChangedCallback(OnSetColumnDefinitionCallBack)));

        public static string GetColumnDefinition(DependencyObject obj) => (string)obj.GetValue(ColumnDefinitionProperty);

        public static void SetColumnDefinition(DependencyObject obj, string value) => obj.SetValue(ColumnDefinitionProperty, value);

        /// <summary>
        /// Runs on each value change, not on reads, and returns early unless the new value is a
        /// string, the target is a FrameworkElement and its logical Parent is a Grid.
        /// </summary>
        private static void OnSetColumnDefinitionCallBack(object d, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is string tvalue))
            {
                return;
            }

            if (!(d is FrameworkElement frameworkElement))
            {
                return;
            }

            if (!(frameworkElement.Parent is Grid grid))
            {
                return;
            }

            // The column index equals the count before the add, so the child lands in the
            // definition created just below; with two existing columns, the child gets column 2
            // and the third definition.
            Grid.SetColumn(frameworkElement, grid.ColumnDefinitions.Count);

            // A value containing "px" has every "px" removed and becomes a star weight: "3px"
            // gives 3*, and a zero or unparsable number such as "px" alone becomes 1*.
            if (tvalue.Contains("px"))
            {
                tvalue = tvalue.Replace("px", "");

                double.TryParse(tvalue, out double value);

                if (value == 0)
                {
                    value = 1;
                }

                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(value, GridUnitType.Star) });
            }
            else
            {
                // Without "px" the number is a pixel width: "120" gives 120 pixels, and a failed
                // parse leaves 0, a zero-width column.
                double.TryParse(tvalue, out double value);

                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(value, GridUnitType.Pixel) });
            }
        }

        public static readonly DependencyProperty RowDefinitionProperty = DependencyProperty.RegisterAttached("RowDefinition",
            typeof(string),
            typeof(Helper),
            new PropertyMetadata(new PropertyChangedCallback(OnSetRowDefinitionCallBack)));

        public static string GetRowDefinition(DependencyObject obj) => (string)obj.GetValue(RowDefinitionProperty);

        public static void SetRowDefinition(DependencyObject obj, string value) => obj.SetValue(RowDefinitionProperty, value);

        /// <summary>
        /// Mirrors the column callback for rows, with the same checks, the same index rule, star
        /// heights for "px" values and pixel heights for plain numbers.
        /// </summary>
        private static void OnSetRowDefinitionCallBack(object d, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is string tvalue))
            {
                return;
            }

            if (!(d is FrameworkElement frameworkElement))
            {
                return;
            }

            if (!(frameworkElement.Parent is Grid grid))
            {
                return;
            }

            Grid.SetRow(frameworkElement, grid.RowDefinitions.Count);

            if (tvalue.Contains("px"))
            {
                tvalue = tvalue.Replace("px", "");

                double.TryParse(tvalue, out double value);

                if (value == 0)
                {
                    value = 1;
                }

                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(value, GridUnitType.Star) });
            }
            else
            {
                double.TryParse(tvalue, out double value);

                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(value, GridUnitType.Pixel) });
            }
        }

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.RegisterAttached("Height", typeof(double), typeof(Helper),
            new PropertyMetadata(new PropertyChangedCallback(OnHeightChanged)));

        public static double GetHeight(DependencyObject obj) => (double)obj.GetValue(HeightProperty);

        public static void SetHeight(DependencyObject obj, double value) => obj.SetValue(HeightProperty, value);

        /// <summary>
        /// The height is computed from the parent's ActualWidth, not its height: a value of 0.5 on
        /// a child of a 400-wide parent gives a Height of 200.
        /// </summary>
        private static void OnHeightChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;

            if (element == null)
            {
                return;
            }

            FrameworkElement parent = element.Parent as FrameworkElement;

            if (parent == null)
            {
                return;
            }

            // ActualWidth is only known after layout, so the calculation waits for the parent's
            // Loaded event; the local function captures e, so it uses the value from this
            // particular change.
            void OnParentLoaded(object sender, RoutedEventArgs args)
            {
                element.Height = parent.ActualWidth * (double)e.NewValue;
            }

            // The element's size is set only when the parent raises Loaded after this line has
            // run.
            parent.Loaded += OnParentLoaded;
        }

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.RegisterAttached("Width", typeof(double), typeof(Helper),
            new PropertyMetadata(new PropertyChangedCallback(OnWidthChanged)));

        public static double GetWidth(DependencyObject obj) => (double)obj.GetValue(WidthProperty);

        public static void SetWidth(DependencyObject obj, double value) => obj.SetValue(WidthProperty, value);

        /// <summary>
        /// Works like Height: the factor times the parent's ActualWidth, so 0.25 on an 800-wide
        /// parent gives a Width of 200, applied on the parent's Loaded.
        /// </summary>
        private static void OnWidthChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;

            if (element == null)
            {
                return;
            }

            FrameworkElement parent = element.Parent as FrameworkElement;

            if (parent == null)
            {
                return;
            }

            void OnParentLoaded(object sender, RoutedEventArgs args)
            {
                element.Width = parent.ActualWidth * (double)e.NewValue;
            }

            parent.Loaded += OnParentLoaded;
        }
    }
}

/*
 * A DataGrid that draws an extra row of merged titles above its column headers. The constructor
 * applies a style from a resource dictionary and hooks Loaded. On load, the control finds the
 * header presenter and a Grid named "grid" in its visual tree. It gives that Grid one pixel-width
 * column per column header and places a bordered title for each HeaderTemplate across its span.
 * The _dictionary map from header to Grid column is shared with the SizeChanged handler, so the
 * merged row follows column resizing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace VeltaVia.Models.DataGrids.Themes
{ /// <summary>
  /// 可合并标题列，单标题列样式
  /// </summary>
    public class DataGridTitleSpan : DataGrid
    {
        ResourceDictionary resourceDictionary;
        public DataGridTitleSpan()
        {
            resourceDictionary = new ResourceDictionary();
            _dictionary = new Dictionary<DataGridColumnHeader, ColumnDefinition>();
            // An explicit Style set here takes precedence over the theme style located through the
            // DefaultStyleKey override in the static constructor.
            resourceDictionary.Source = new Uri("Models/DataGrids/Themes/DataGridTitleSpan.xaml", UriKind.Relative);
            Style style = resourceDictionary["DefaultDataGridTitleSpan"] as Style;
            this.Style = style;
            this.Loaded += new RoutedEventHandler(DataGridTitleSpan_Loaded);
        }
        /// <summary>
        /// 可合并标题列模型集合
        /// </summary>
        public static readonly DependencyProperty DataSouceGridHeaderColTemplateProperty =
            DependencyProperty.Register("DataSouceGridHeaderColTemplate", typeof(List<HeaderTemplate>),
            typeof(DataGridTitleSpan), new PropertyMetadata(null));

        /// <summary>
        /// Read only when Loaded fires. No change callback is registered, so assigning a new list
        /// afterwards does not rebuild the title row until the next Loaded.
        /// </summary>
        public List<HeaderTemplate> DataSouceGridHeaderColTemplate
        {
            get { return (List<HeaderTemplate>)GetValue(DataSouceGridHeaderColTemplateProperty); }
            set { SetValue(DataSouceGridHeaderColTemplateProperty, value); }
        }

        public static readonly DependencyProperty ColspanVisibilityProperty =
    DependencyProperty.Register("ColspanVisibility", typeof(Visibility),
    typeof(DataGridTitleSpan), new PropertyMetadata(Visibility.Visible));

        public Visibility ColspanVisibility
        {
            get { return (Visibility)GetValue(ColspanVisibilityProperty); }
            set { SetValue(ColspanVisibilityProperty, value); }
        }



        static DataGridTitleSpan()
        {
            // FrameworkElement.DefaultStyleKeyProperty 
            //     This dependency property identifies the style key that is used to style this control.
            //     Inheritance: DependencyProperty -> FrameworkElement.DefaultStyleKeyProperty
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridTitleSpan), new FrameworkPropertyMetadata((typeof(DataGridTitleSpan))));
        }
        public void DataGridTitleSpan_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridColumnHeadersPresenter dataGridColumnHeadersPresenter =
                WPFVisualTreeHelper.GetChildByName<DataGridColumnHeadersPresenter>(this, "PART_ColumnHeadersPresenter");
            Grid grid = WPFVisualTreeHelper.GetChildByName<Grid>(this, "grid");
            if (grid == null)
            {
                return;
            }
            // With no titles, the Grid's parent Border from the template is collapsed so that no
            // empty row shows.
            if (DataSouceGridHeaderColTemplate == null || DataSouceGridHeaderColTemplate.Count == 0)
            {
                (grid.Parent as Border).Visibility = Visibility.Collapsed;
                return;
            }

            List<DataGridCellsPanel> managers = WPFVisualTreeHelper.FindVisualChild<DataGridCellsPanel>(dataGridColumnHeadersPresenter);
            var manager = managers.FirstOrDefault();
            // Clearing the Grid, its columns and the map first lets Loaded run again, for example
            // after the control is re-added to the tree, without duplicating titles.
            grid.Children.Clear();
            grid.ColumnDefinitions.Clear();
            _dictionary.Clear();
            if (manager != null)
            {
                foreach (var item in manager.Children)
                {
                    var itemm = item as DataGridColumnHeader;
                    // Removing the handler before adding it keeps exactly one subscription per
                    // header across repeated Loaded events.
                    itemm.SizeChanged -= ItemSizeChanged;
                    itemm.SizeChanged += ItemSizeChanged;
                    ColumnDefinition definition = new ColumnDefinition();
                    // Grid columns mirror the header columns one to one, in order, so a
                    // HeaderTemplate span counts DataGrid columns.
                    definition.Width = new GridLength(itemm.ActualWidth, GridUnitType.Pixel);
                    grid.ColumnDefinitions.Add(definition);
                    _dictionary[itemm] = definition;
                }

            }
            SetSpanHeader(DataSouceGridHeaderColTemplate, grid);

        }

        Dictionary<DataGridColumnHeader, ColumnDefinition> _dictionary;

        private void ItemSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var item = sender as DataGridColumnHeader;
            if (_dictionary.ContainsKey(item))
            {
                // Keeps the matching Grid column as wide as its header. Headers that are not in
                // the map, such as ones created after the last Loaded, are ignored.
                _dictionary[item].Width = new GridLength(item.ActualWidth, GridUnitType.Pixel);
            }
        }

        private void SetSpanHeader(List<HeaderTemplate> headerTemplates, Grid grid)
        {
            int ColmunIndex = 0;
            for (int i = 0; i < headerTemplates.Count; i++)
            {
                HeaderTemplate ht = headerTemplates[i];
                grid.Children.Add(GetHeaderColumn(ColmunIndex, ht.ColmunSpan, ht.HeaderName));
                // The next title starts after this one's span plus its ColmunIndex, so ColmunIndex
                // acts as a gap before the following title rather than an absolute position.
                // Example: templates (index 0, span 2) and (index 1, span 3) land at columns 0 and
                // 2, and a third template would start at 6.
                ColmunIndex += ht.ColmunSpan + ht.ColmunIndex;
            }
        }
        /// <summary>
        /// 添加列头标题，乐观式
        /// </summary>
        /// <param name="gridcolindex">要添加标题的列位置</param>
        /// <param name="colspan">要合并标题的列数</param>
        /// <param name="ColmunHeader">标题内容</param>
        private UIElement GetHeaderColumn(int gridcolindex, int colspan, string ColmunHeader)
        {
            TextBlock tb = new TextBlock();
            Border border = new Border();
            border.BorderThickness = new Thickness(0, 0, 1, 0);
            // Uses the DataGrid's own BorderBrush for the right-hand separator line between
            // titles.
            border.BorderBrush = BorderBrush;
            border.Child = tb;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Text = ColmunHeader;
            Grid.SetColumn(border, gridcolindex);
            // A span of zero or less keeps the Grid's default span of one column.
            if (colspan > 0)
            {
                Grid.SetColumnSpan(border, colspan);
            }
            return border;
        }
    }
}

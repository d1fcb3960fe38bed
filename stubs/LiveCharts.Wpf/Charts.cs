// Stands in for LiveCharts 0.9's WPF controls (LiveCharts.Wpf, not served here). The charts draw
// their series themselves: lines and columns over the axis labels, a pie of the first value of
// each pie series, each with its fill and an optional label.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LiveCharts;

namespace LiveCharts.Wpf
{
    public abstract class Series
    {
        public string Title { get; set; }

        public IList Values { get; set; }

        public Brush Fill { get; set; }

        public Brush Stroke { get; set; }

        public DoubleCollection StrokeDashArray { get; set; }

        public bool DataLabels { get; set; }

        public Func<ChartPoint, string> LabelPoint { get; set; }

        internal List<double> Numbers()
        {
            List<double> list = new List<double>();
            if (Values != null)
            {
                foreach (object value in Values)
                {
                    list.Add(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                }
            }
            return list;
        }
    }

    public class LineSeries : Series
    {
    }

    public class ColumnSeries : Series
    {
        public double MaxColumnWidth { get; set; } = 35;

        public double ColumnPadding { get; set; } = 2;
    }

    public class PieSeries : Series
    {
    }

    public class Separator
    {
        /// <summary>Every Step-th label is drawn.</summary>
        public double Step { get; set; } = 1;
    }

    public class Axis : FrameworkElement
    {
        public IList<string> Labels { get; set; }

        public Separator Separator { get; set; } = new Separator();
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
    }

    public abstract class Chart : Control
    {
        private static readonly Brush[] Palette =
        {
            Brushes.SteelBlue, Brushes.IndianRed, Brushes.Goldenrod, Brushes.SeaGreen, Brushes.MediumPurple, Brushes.Chocolate
        };

        private SeriesCollection series;

        public SeriesCollection Series
        {
            get { return series; }
            set
            {
                series = value;
                InvalidateVisual();
            }
        }

        protected static Brush BrushOf(Series item, int index)
        {
            return item.Fill ?? item.Stroke ?? Palette[index % Palette.Length];
        }

        protected FormattedText Text(string text, Brush brush)
        {
            return new FormattedText(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }
    }

    /// <summary>Lines and columns over the labels of the first X axis.</summary>
    public class CartesianChart : Chart
    {
        public AxesCollection AxisX { get; } = new AxesCollection();

        public AxesCollection AxisY { get; } = new AxesCollection();

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (Series == null || Series.Count == 0 || ActualWidth <= 40 || ActualHeight <= 30)
            {
                return;
            }
            List<List<double>> all = Series.Select(s => s.Numbers()).ToList();
            int count = all.Max(v => v.Count);
            double max = all.SelectMany(v => v).DefaultIfEmpty(0).Max();
            if (count == 0)
            {
                return;
            }
            max = max <= 0 ? 1 : max;
            Rect area = new Rect(30, 5, ActualWidth - 35, ActualHeight - 25);
            Pen axisPen = new Pen(Brushes.Gray, 1);
            dc.DrawLine(axisPen, area.BottomLeft, area.BottomRight);
            dc.DrawLine(axisPen, area.BottomLeft, area.TopLeft);
            dc.DrawText(Text(max.ToString("0.##", CultureInfo.CurrentCulture), Brushes.Gray), new Point(0, area.Top));
            double slot = area.Width / count;
            Axis x = AxisX.FirstOrDefault();
            if (x != null && x.Labels != null)
            {
                int step = Math.Max(1, (int)x.Separator.Step);
                for (int i = 0; i < x.Labels.Count && i < count; i += step)
                {
                    dc.DrawText(Text(x.Labels[i], Brushes.Gray), new Point(area.Left + i * slot, area.Bottom + 3));
                }
            }
            int columns = Series.OfType<ColumnSeries>().Count();
            int columnIndex = 0;
            for (int s = 0; s < Series.Count; s++)
            {
                Brush brush = BrushOf(Series[s], s);
                List<double> values = all[s];
                ColumnSeries column = Series[s] as ColumnSeries;
                if (column != null)
                {
                    double width = Math.Min(column.MaxColumnWidth, Math.Max(1, slot / columns - column.ColumnPadding));
                    for (int i = 0; i < values.Count; i++)
                    {
                        double height = area.Height * values[i] / max;
                        dc.DrawRectangle(brush, null, new Rect(area.Left + i * slot + columnIndex * width, area.Bottom - height, width, height));
                    }
                    columnIndex++;
                    continue;
                }
                Pen pen = new Pen(brush, 2) { DashStyle = Series[s].StrokeDashArray != null && Series[s].StrokeDashArray.Count > 0 ? new DashStyle(Series[s].StrokeDashArray, 0) : DashStyles.Solid };
                for (int i = 1; i < values.Count; i++)
                {
                    dc.DrawLine(pen,
                        new Point(area.Left + (i - 1 + 0.5) * slot, area.Bottom - area.Height * values[i - 1] / max),
                        new Point(area.Left + (i + 0.5) * slot, area.Bottom - area.Height * values[i] / max));
                }
            }
        }
    }

    /// <summary>One slice for the first value of each series.</summary>
    public class PieChart : Chart
    {
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (Series == null || Series.Count == 0)
            {
                return;
            }
            List<double> values = Series.Select(s => s.Numbers().Sum()).ToList();
            double total = values.Sum();
            double radius = Math.Min(ActualWidth, ActualHeight) / 2 - 10;
            if (total <= 0 || radius <= 0)
            {
                return;
            }
            Point center = new Point(ActualWidth / 2, ActualHeight / 2);
            double angle = -Math.PI / 2;
            for (int s = 0; s < Series.Count; s++)
            {
                double sweep = 2 * Math.PI * values[s] / total;
                Point start = new Point(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle));
                Point end = new Point(center.X + radius * Math.Cos(angle + sweep), center.Y + radius * Math.Sin(angle + sweep));
                StreamGeometry slice = new StreamGeometry();
                using (StreamGeometryContext ctx = slice.Open())
                {
                    ctx.BeginFigure(center, true, true);
                    ctx.LineTo(start, true, false);
                    ctx.ArcTo(end, new Size(radius, radius), 0, sweep > Math.PI, SweepDirection.Clockwise, true, false);
                }
                dc.DrawGeometry(BrushOf(Series[s], s), new Pen(Brushes.White, 1), slice);
                if (Series[s].DataLabels && values[s] > 0)
                {
                    ChartPoint point = new ChartPoint { X = s, Y = values[s], Participation = values[s] / total };
                    string label = Series[s].LabelPoint != null ? Series[s].LabelPoint(point) : values[s].ToString(CultureInfo.CurrentCulture);
                    double middle = angle + sweep / 2;
                    dc.DrawText(Text(label, Brushes.Black), new Point(center.X + radius * 0.6 * Math.Cos(middle), center.Y + radius * 0.6 * Math.Sin(middle)));
                }
                angle += sweep;
            }
        }
    }
}

// Stands in for LiveCharts 0.9 (the LiveCharts and LiveCharts.Wpf packages, not served here): the
// value and series collections the back-office home page fills. Only the members that page uses.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>A value of a series as the label formatter sees it.</summary>
    public class ChartPoint
    {
        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>Share of this value in the sum of its series (0 to 1).</summary>
        public double Participation { get; set; }
    }

    /// <summary>The values of one series.</summary>
    public class ChartValues<T> : ObservableCollection<T>
    {
        public ChartValues()
        {
        }

        public ChartValues(IEnumerable<T> values) : base(values)
        {
        }
    }

    /// <summary>The series a chart shows.</summary>
    public class SeriesCollection : ObservableCollection<LiveCharts.Wpf.Series>
    {
    }
}

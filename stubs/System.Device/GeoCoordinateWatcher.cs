// Stands in for the .NET Framework location API (System.Device.dll, System.Device.Location),
// which Mono does not ship. This machine has no location source: the watcher never starts and
// its position stays unknown.
namespace System.Device.Location
{
    public class GeoCoordinate
    {
        public static readonly GeoCoordinate Unknown = new GeoCoordinate(double.NaN, double.NaN);

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        public bool IsUnknown
        {
            get { return double.IsNaN(Latitude) || double.IsNaN(Longitude); }
        }
    }

    public class GeoPosition<T>
    {
        public GeoPosition(DateTimeOffset timestamp, T position)
        {
            Timestamp = timestamp;
            Location = position;
        }

        public DateTimeOffset Timestamp { get; private set; }

        public T Location { get; private set; }
    }

    public class GeoCoordinateWatcher : IDisposable
    {
        private readonly GeoPosition<GeoCoordinate> m_position = new GeoPosition<GeoCoordinate>(DateTimeOffset.MinValue, GeoCoordinate.Unknown);

        public GeoPosition<GeoCoordinate> Position
        {
            get { return m_position; }
        }

        /// <summary>
        /// False: no location source answers within the timeout.
        /// </summary>
        public bool TryStart(bool suppressPermissionPrompt, TimeSpan timeout)
        {
            return false;
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }
}

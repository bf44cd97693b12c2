// Stand-in for the Plugin.Geolocator package (not served here). This machine has no GPS: the
// environment variable DRAVAREX_GPS ("lat,lng") stands for a fix; without it geolocation is off.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        bool IsGeolocationEnabled { get; }
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }

    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    class GeolocatorImplementation : IGeolocator
    {
        public bool IsGeolocationEnabled => Fix() != null;

        /// <summary>
        /// Kept but never read in this stub, unlike the plugin, which uses it as the accuracy to
        /// ask of a fix.
        /// </summary>
        public double DesiredAccuracy { get; set; }

        /// <summary>
        /// The timeout is ignored here, unlike the plugin, which gives up waiting for a fix once it
        /// passes.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var fix = Fix();
            if (fix == null)
                return Task.FromException<Position>(new InvalidOperationException("No GPS position"));
            return Task.FromResult(fix);
        }

        static Position Fix()
        {
            var parts = (Environment.GetEnvironmentVariable("DRAVAREX_GPS") ?? "").Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
                return new Position(lat, lng);
            return null;
        }
    }
}

// Stand-in for the Xamarin.Forms.GoogleMaps package (not served here): its renderer draws a
// Google map. Here the map keeps its pins and the region it was moved to, and
// SendMapLongClicked is how the platform part reports a long press; only the members the app
// calls.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public double Meters { get; private set; }

        public static Distance FromMeters(double meters)
        {
            return new Distance { Meters = meters };
        }
    }

    public class MapSpan
    {
        public Position Center { get; private set; }
        public Distance Radius { get; private set; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan { Center = center, Radius = radius };
        }
    }

    public enum PinType
    {
        Place
    }

    public enum MapType
    {
        Street
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public PinType Type { get; set; }
    }

    public class MapLongClickedEventArgs : EventArgs
    {
        public MapLongClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; }
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();
        public MapSpan VisibleRegion { get; private set; }
        public MapType MapType { get; set; }
        public bool HasZoomEnabled { get; set; }
        public bool IsShowingUser { get; set; }

        public event EventHandler<MapLongClickedEventArgs> MapLongClicked;

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            VisibleRegion = mapSpan;
        }

        public void SendMapLongClicked(Position point)
        {
            MapLongClicked?.Invoke(this, new MapLongClickedEventArgs(point));
        }
    }
}

// Stand-in for Xamarin.Forms.Maps, which is not served: only the members that the app calls, under
// their names. It holds its pins and region; the stand-in host prints them and taps a pin by its label.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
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
        public double Miles { get; private set; }

        public static Distance FromMiles(double miles)
        {
            return new Distance { Miles = miles };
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

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }

        public event EventHandler Clicked;

        /// <summary>
        /// Called by the renderer when the pin is tapped.
        /// </summary>
        public bool SendTap()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            return Clicked != null;
        }
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }
    }
}

// Stands in for GMap.NET (GMap.NET.Core and GMap.NET.WindowsPresentation): the map renderer and its
// tile servers are not rebuilt. GMapControl fetches no tiles; it only places its markers' shapes
// where they would lie on a Web Mercator map around Position at Zoom.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace GMap.NET
{
    /// <summary>
    /// Only ServerOnly is defined here, while GMap.NET's AccessMode also has ServerAndCache and
    /// CacheOnly.
    /// </summary>
    public enum AccessMode
    {
        ServerOnly
    }

    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }
    }

    public class GMapManager
    {
        /// <summary>
        /// Mode is only stored here and changes nothing; in GMap.NET it decides whether tiles come
        /// from the server, the cache or both.
        /// </summary>
        public AccessMode Mode { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// A provider here carries only a name and serves no tiles, unlike GMap.NET, where each
    /// provider loads the map's tiles.
    /// </summary>
    public class GMapProvider
    {
        public GMapProvider(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class GMapProviders
    {
        public static readonly GMapProvider GuideMap = new GMapProvider("GuideMap");
        public static readonly GMapProvider GoogleMap = new GMapProvider("GoogleMap");
        public static readonly GMapProvider GoogleSatelliteMap = new GMapProvider("GoogleSatelliteMap");
        public static readonly GMapProvider GoogleHybridMap = new GMapProvider("GoogleHybridMap");
    }
}

namespace GMap.NET.WindowsPresentation
{
    using GMap.NET.MapProviders;

    public class GMapMarker
    {
        public GMapMarker(PointLatLng pos)
        {
            Position = pos;
        }

        public PointLatLng Position { get; set; }

        public UIElement Shape { get; set; }

        /// <summary>
        /// Where the shape's top left lies from the marker's point.
        /// </summary>
        public Point Offset { get; set; }

        public int ZIndex { get; set; }
    }

    public class GMapControl : Panel
    {
        private const int MaxZoom = 18;
        private PointLatLng position;
        private double zoom;

        public GMapControl()
        {
            ClipToBounds = true;
            Markers.CollectionChanged += (s, e) =>
            {
                Children.Clear();
                foreach (GMapMarker marker in Markers)
                {
                    if (marker.Shape != null)
                    {
                        SetZIndex(marker.Shape, marker.ZIndex);
                        Children.Add(marker.Shape);
                    }
                }
            };
        }

        public GMapManager Manager { get; } = new GMapManager();

        public GMapProvider MapProvider { get; set; }

        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();

        public PointLatLng Position
        {
            get { return position; }
            set { position = value; InvalidateArrange(); }
        }

        public double Zoom
        {
            get { return zoom; }
            set { zoom = value; InvalidateArrange(); }
        }

        /// <summary>
        /// Centres the map on the markers and takes the closest zoom that shows them all.
        /// </summary>
        public void ZoomAndCenterMarkers(object overlayId)
        {
            if (Markers.Count == 0)
            {
                return;
            }
            double minLat = double.MaxValue, maxLat = double.MinValue, minLng = double.MaxValue, maxLng = double.MinValue;
            foreach (GMapMarker marker in Markers)
            {
                minLat = Math.Min(minLat, marker.Position.Lat);
                maxLat = Math.Max(maxLat, marker.Position.Lat);
                minLng = Math.Min(minLng, marker.Position.Lng);
                maxLng = Math.Max(maxLng, marker.Position.Lng);
            }
            Point a = World(new PointLatLng(maxLat, minLng)), b = World(new PointLatLng(minLat, maxLng));
            int z = MaxZoom;
            while (z > 0 && ((b.X - a.X) * Math.Pow(2, z) > ActualWidth || (b.Y - a.Y) * Math.Pow(2, z) > ActualHeight))
            {
                z--;
            }
            position = new PointLatLng((minLat + maxLat) / 2, (minLng + maxLng) / 2);
            Zoom = z;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in Children)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double scale = Math.Pow(2, Zoom);
            Point centre = World(Position);
            foreach (GMapMarker marker in Markers)
            {
                if (marker.Shape != null)
                {
                    Point p = World(marker.Position);
                    double x = finalSize.Width / 2 + (p.X - centre.X) * scale + marker.Offset.X;
                    double y = finalSize.Height / 2 + (p.Y - centre.Y) * scale + marker.Offset.Y;
                    marker.Shape.Arrange(new Rect(new Point(x, y), marker.Shape.DesiredSize));
                }
            }
            return finalSize;
        }

        /// <summary>
        /// The point's place on the 256-pixel Web Mercator world at zoom 0.
        /// </summary>
        private static Point World(PointLatLng p)
        {
            double lat = Math.Max(-85.05, Math.Min(85.05, p.Lat)) * Math.PI / 180;
            return new Point((p.Lng + 180) / 360 * 256, (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * 256);
        }
    }
}

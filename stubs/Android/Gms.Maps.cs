// Stand-in for Google Maps (Android.Gms.Maps, Android.Gms.Maps.Model): maps keep their markers; the device console taps a marker's info window.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    /// <summary>A map shown by an activity; the maps alive in the current activity take the console's marker taps.</summary>
    public sealed class GoogleMap : Java.Lang.Object
    {
        internal static readonly List<GoogleMap> Live = new List<GoogleMap>();
        internal readonly Context Owner;
        internal readonly List<Marker> Markers = new List<Marker>();

        internal GoogleMap(Context owner)
        {
            Owner = owner;
            lock (Live) Live.Add(this);
        }

        public bool MyLocationEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(12);

        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<CameraChangeEventArgs> CameraChange;
        public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;

        public void SetOnMapLoadedCallback(IOnMapLoadedCallback callback) => UiThread.Post(() => callback?.OnMapLoaded());

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options.Position);
            Markers.Add(marker);
            return marker;
        }

        public void Clear() => Markers.Clear();

        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = new CameraPosition(update.Zoom ?? CameraPosition.Zoom);
            UiThread.Post(() => CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition)));
        }

        internal void ClickInfoWindow(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));

        protected override void Dispose(bool disposing)
        {
            lock (Live) Live.Remove(this);
        }

        public interface IOnMapLoadedCallback
        {
            void OnMapLoaded();
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position) { Position = position; }
            public CameraPosition Position { get; }
        }

        public class MyLocationChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Location has no setter, so it stays null in this stub, whereas Google Maps gives the
            /// new location.
            /// </summary>
            public Location Location { get; }
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool CompassEnabled { get; set; }
        public bool MapToolbarEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; }
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(float? zoom) { Zoom = zoom; }
        internal float? Zoom { get; }
    }

    public static class CameraUpdateFactory
    {
        /// <summary>
        /// Bounds and padding are ignored here and the zoom is fixed at 14, whereas Google Maps
        /// fits the camera to the bounds with that padding.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(14);
        /// <summary>
        /// The target point is dropped and only the zoom reaches the camera position, whereas
        /// Google Maps also moves the camera to latLng.
        /// </summary>
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(zoom);
        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate(zoom);
    }

    public class MapFragment : Fragment
    {
        private GoogleMap _map;

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            var map = _map ?? (_map = new GoogleMap(Activity));
            UiThread.Post(() => callback.OnMapReady(map));
        }
    }

    public class MapView : FrameLayout
    {
        private GoogleMap _map;

        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void OnCreate(Bundle savedInstanceState) { }
        public void OnResume() { }
        public void OnDestroy() => _map?.Dispose();

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            var map = _map ?? (_map = new GoogleMap(Context));
            UiThread.Post(() => callback.OnMapReady(map));
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => FormattableString.Invariant($"lat/lng: ({Latitude},{Longitude})");
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            /// <summary>
            /// Include keeps no point and Build always succeeds with empty bounds here, whereas the
            /// real builder grows the bounds by each point and throws IllegalStateException when
            /// none was included.
            /// </summary>
            public Builder Include(LatLng point) => this;
            public LatLngBounds Build() => new LatLngBounds();
        }
    }

    public class CameraPosition : Java.Lang.Object
    {
        internal CameraPosition(float zoom) { Zoom = zoom; }
        public float Zoom { get; }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object { internal string Pin; }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor { Pin = image.Source.Replace("@drawable/", "") + " " + image.Text };
    }

    public sealed class Marker : Java.Lang.Object
    {
        private readonly GoogleMap _map;

        internal Marker(GoogleMap map, LatLng position) { _map = map; Position = position; }

        public string Title { get; set; }
        public string Snippet { get; set; }
        public LatLng Position { get; }

        internal string Pin;
        public void SetIcon(BitmapDescriptor iconDescriptor) => Pin = iconDescriptor.Pin;
        public void Remove() => _map.Markers.Remove(this);
    }
}

/*
 * Card block that shows a Google map of a node's geolocated items, numbers their markers in node
 * order and fits the camera to them. Construction inflates the layout, starts the embedded MapView
 * and lays over it a touch wrapper that reports touch down and touch up as events. SetContent
 * stores the view model and asks for the map; OnMapReady then wires the map events and builds the
 * markers, and OnMapLoaded plus the first camera change after load fit the camera. Tapping a
 * marker's info window raises a block click that carries that node's id, and ClearContent detaches
 * the handlers and destroys the MapView.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Util;
using Android.Views;
using Android.Widget;
using Fluid.Android;
using Genetics;
using Renlavel.Android.Helpers;
using Renlavel.Android.Parcels;
using Renlavel.Android.ViewModels;
using Cydanor.Media.ViewModels;
using Fluid.Common;

namespace Renlavel.Android.Views
{
    public class MapBlock
        : Block,
            IOnMapReadyCallback,
            GoogleMap.IOnMapLoadedCallback
    {
        private const int PADDING = 200;
        public event System.EventHandler TouchDown;
        public event System.EventHandler TouchUp;

        private GoogleMap _map;
        /// <summary>
        /// Maps each marker on the map to the node it stands for. Info-window taps and camera
        /// fitting read it, and it is cleared together with the map.
        /// </summary>
        private readonly Dictionary<Marker, RenlavelNodeViewModel> _index = new Dictionary<Marker, RenlavelNodeViewModel>();
        private Marker _marker;
        private Location _location;
        private RenlavelNodeViewModel _viewModel;
        private MapView _mapView;
        private bool _loaded;
        private bool _zoomed;

        public MapBlock(Context context) : base(context)
        {
            Initialize(context, Resource.Layout.maps_block);
        }

        public MapBlock(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, Resource.Layout.maps_block);
        }

        public MapBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, Resource.Layout.maps_block);
        }

        /// <summary>
        /// Hides the base Initialize with new, so only calls made through a MapBlock reference
        /// reach this version; each constructor makes such a call.
        /// </summary>
        protected new void Initialize(Context context,int resLayout)
        {
            base.Initialize(context,resLayout);  
            this.Splice();             
            
            _mapView = (MapView)FindViewById(Resource.Id.map);
            // The MapView gets its lifecycle calls directly here: it is created with no saved
            // state and resumed at once, and it is destroyed in ClearContent.
            _mapView.OnCreate(null);
            _mapView.OnResume();

            // The wrapper is sized to match the map view and only observes touches, passing every
            // event on.
            var touchableWrapper = new TouchableWrapper(context);
            touchableWrapper.SetBackgroundColor(new global::Android.Graphics.Color(global::Android.Support.V4.Content.ContextCompat.GetColor(context, Resource.Color.cardview_dark_background)));
            _mapView.AddView(touchableWrapper, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            touchableWrapper.TouchUp = () =>
            {
                TouchUp?.Invoke(this, System.EventArgs.Empty);
            };
            touchableWrapper.TouchDown = () =>
            {
                TouchDown?.Invoke(this, System.EventArgs.Empty);
            };
        }

        /// <summary>
        /// The map arrives later through OnMapReady, which reads _viewModel, so the model must be
        /// set before the request is made.
        /// </summary>
        public void SetContent(RenlavelNodeViewModel viewModel)   
        {
            _viewModel = viewModel;
            _mapView.GetMapAsync(this);
        }

        public override void ClearContent()
        {
            _marker?.Remove();
            _marker = null;

            // The handlers come off before the map reference is dropped, so the map no longer
            // calls into this block.
            if (_map != null)
            {
                _map.InfoWindowClick -= MapOnInfoWindowClick;
                _map.MyLocationChange -= OnMyLocationChanged;
                _map.CameraChange -= MapOnCameraChange;
            }

            _map?.Clear();
            _map = null;

            _mapView.OnDestroy();
            this.Sever();
            base.ClearContent();
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            _map = googleMap;
            _map.SetOnMapLoadedCallback(this);

            // Removed first so a second SetContent on this block does not subscribe twice.
            _map.InfoWindowClick -= MapOnInfoWindowClick;
            _map.InfoWindowClick += MapOnInfoWindowClick;
            // Clears the map and _index, so markers from an earlier call no longer count in fit
            // and tap lookups.
            RemoveAllMarkers();
            if (_map != null)
            {
                _map.MyLocationEnabled = true;
                _map.UiSettings.CompassEnabled = true;
                _map.UiSettings.MapToolbarEnabled = true;
                _map.UiSettings.MyLocationButtonEnabled = true;
                _map.UiSettings.ZoomControlsEnabled = false;

                // Removing then adding keeps one handler each even when OnMapReady runs again.
                _map.MyLocationChange -= OnMyLocationChanged;
                _map.MyLocationChange += OnMyLocationChanged;
                _map.CameraChange -= MapOnCameraChange;
                _map.CameraChange += MapOnCameraChange;

                // An item with no item descendants shows its own level: a destination appears
                // alone as one unnumbered marker, otherwise its siblings are shown without
                // destinations. Any other node shows its geolocated descendants, again without
                // destinations.
                var itemViewModel = _viewModel as ItemViewModel;
                var itemDescendants = _viewModel.GetDescendants(true, viewModel => viewModel is ItemViewModel);
                if (itemViewModel != null && itemDescendants.Count == 0)
                {
                    var viewModels = new List<ListableNodeViewModel>();
                    if (_viewModel is DestinationViewModel)
                    {
                        viewModels.Add((ListableNodeViewModel) _viewModel);
                        AddMarkers(viewModels, true);
                        return;
                    }
                    viewModels.AddRange(_viewModel.Siblings.Where(x => !(x is DestinationViewModel)).Cast<ListableNodeViewModel>());
                    AddMarkers(viewModels);
                }
                else
                {
                    var viewModels = _viewModel.GetDescendants(true, viewModel => viewModel is ListableNodeViewModel).Cast<ListableNodeViewModel>().Where(x => x.Geolocation != null && !(x is DestinationViewModel));
                    AddMarkers(viewModels);
                }
            }
        }

        /// <summary>
        /// Items without a geolocation are dropped first, and the rest are numbered 1, 2, 3 in
        /// Node.Order, so the numbering has no gaps. For example, orders 5, 2 and 9 get labels 2, 1
        /// and 3. noCount gives every marker an empty label.
        /// </summary>
        private void AddMarkers(IEnumerable<ListableNodeViewModel> viewModels, bool noCount = false)
        {
            _map.MyLocationEnabled = true;

            int i = 0;
            var items = viewModels.Where(x => x.Geolocation != null).OrderBy(x => x.Node.Order);
            foreach (var viewModel in items)
            {
                i++;
                var label = noCount ? "" : i.ToString();
                // The current item gets the directions icon and every other item gets the
                // placeholder drawable in marker_black. Both the bitmap and the descriptor are
                // disposed once the icon is set.
                using (var bitmap = viewModel.IsCurrent ? MapUtils.GetBitmapMarker(Context, Resource.Drawable.ic_directions_white_24dp, label, 0) : MapUtils.GetBitmapMarker(Context, Resource.Drawable.placeholder, label, Resource.Color.marker_black))
                using (var icon = BitmapDescriptorFactory.FromBitmap(bitmap))
                {
                    LatLng position = viewModel.Geolocation;
                    var options = new MarkerOptions();
                    options.SetPosition(position);
                    Marker marker = _map.AddMarker(options);
                    marker.Title = viewModel.Node.DisplayTitle;
                    marker.Snippet = Resources.GetText(Resource.String.tap_for_more_info);
                    _index.Add(marker, viewModel);
                    marker.SetIcon(icon);
                }                
            }
        }

        /// <summary>
        /// Ignored until the map has loaded. The first change after that unsubscribes itself and
        /// fits the markers, so later pans and zooms are left alone until OnMapReady subscribes
        /// again.
        /// </summary>
        private void MapOnCameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            if (!_loaded)
            {
                return;
            }

            _map.CameraChange -= MapOnCameraChange;
            ZoomToFitMarkers(PADDING);
        }

        public void OnMapLoaded()
        {
            _loaded = true;

            if (_map != null)
            {
                ZoomToFitMarkers(PADDING);
            }
        }

        /// <summary>
        /// With no markers the camera stays as it is, and with one marker the camera centres on it
        /// at zoom 15. With more markers the camera first fits their bounds with no padding, then
        /// either caps the zoom at 15 or backs off one level: a fit at 12.4 ends at 11.4, and a fit
        /// at 16.2 ends at 15.
        /// </summary>
        private void ZoomToFitMarkers(int padding)
        {
            LatLngBounds.Builder builder = new LatLngBounds.Builder();
            if (_index.Count > 0)
            {
                if (_index.Keys.Count == 1)
                {
                    var updatefinal = CameraUpdateFactory.NewLatLngZoom(_index.Keys.First().Position, 15f);
                    _map.MoveCamera(updatefinal);
                    return;
                }

                foreach (var marker in _index.Keys)
                {
                    builder.Include(marker.Position);
                }

                var update = CameraUpdateFactory.NewLatLngBounds(builder.Build(), 0);
                _map.MoveCamera(update);
                var zoom = _map.CameraPosition.Zoom;
                zoom = zoom > 15f ? 15f : zoom - 1f;
                _map.MoveCamera(CameraUpdateFactory.ZoomTo(zoom));
            }
        }

        private void MapOnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs args)
        {
            // The marker is looked up with Equals, so a tap on a marker that is not in _index,
            // such as one removed by a rebuild, does nothing.
            var result = _index.Keys.FirstOrDefault(m => m.Equals(args.Marker));
            if (result != null)
            {
                var payload = new ItemActivityPayload(_index[result].Node.Id);
                InvokeBlockClicked(payload);
            }

        }

        /// <summary>
        /// Clears the map's markers and the index together, so the index never names a marker that
        /// is gone.
        /// </summary>
        private void RemoveAllMarkers()
        {
            _map?.Clear();
            _index.Clear();
        }

        private void OnMyLocationChanged(object sender, GoogleMap.MyLocationChangeEventArgs e)
        {
            _location = e.Location;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            var calculatedWidth = MeasuredWidth;
            // A 1000-pixel width gives a 630-pixel height.
            var calculatedHeight = (int)(0.63f * calculatedWidth);
            SetMeasuredDimension(MeasuredWidth, calculatedHeight);

            // The MapView is sized explicitly to the block; this assumes it sits in a FrameLayout,
            // and other params make layoutParams null and throw.
            var layoutParams = _mapView.LayoutParameters as FrameLayout.LayoutParams;
            layoutParams.Width = MeasuredWidth;
            layoutParams.Height = calculatedHeight;
            // Assigning the params back requests a new layout, which sizes the MapView to the
            // block.
            _mapView.LayoutParameters = layoutParams;
        }
    }

    class TouchableWrapper
            : FrameLayout
    {
        /// <summary>
        /// Set by MapBlock; when either is null, the wrapper just skips that call.
        /// </summary>
        public System.Action TouchDown;
        public System.Action TouchUp;

        protected TouchableWrapper(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public TouchableWrapper(Context context) : this(context, null) { }
        public TouchableWrapper(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public TouchableWrapper(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        /// <summary>
        /// Down raises TouchDown, while Up and Cancel both raise TouchUp, so a gesture taken over
        /// by a parent still ends with TouchUp. The result is always the base dispatch, so child
        /// views still get every event.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    TouchDown?.Invoke();
                    break;

                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    TouchUp?.Invoke();
                    break;
            }
            return base.DispatchTouchEvent(e);
        }
    }
}

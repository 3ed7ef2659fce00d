/*
 * Shows the current node's located descendants as numbered pins on a map, or shows a single leaf
 * item together with its siblings. When the map fragment hands over the map in OnMapReady, markers
 * are added and each is recorded against its view model in _index. The info-window click handler
 * uses _index to navigate, and the zoom step uses it to frame the pins. The camera is framed when
 * the map finishes loading and once more on the first camera change after that. OnStop detaches
 * the map handlers, and OnDestroy clears the markers and disposes the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Fluid.Common;
using Fluid.Android;
using Genetics;
using Genetics.Attributes;
using Renlavel.Android.Helpers;
using Renlavel.Android.ViewModels;
using JetBrains.Annotations;
using Renlavel.Android.Fragments;
using Cydanor.Media.ViewModels;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class MapActivity : RenlavelActivity<RenlavelNodeViewModel>, IOnMapReadyCallback, GoogleMap.IOnMapLoadedCallback 
    {
        private GoogleMap _map;
        /// <summary>
        /// Set by OnMapLoaded; until then, camera changes are ignored.
        /// </summary>
        private bool _loaded;
        private MapFragment _mapFragment;
        /// <summary>
        /// Maps each marker to its node. AddMarkers fills it, the click and zoom code read it, and
        /// RemoveAllMarkers empties it together with the map.
        /// </summary>
        private readonly Dictionary<Marker, RenlavelNodeViewModel> _index = new Dictionary<Marker, RenlavelNodeViewModel>();

        public MapActivity() : base(Resource.Layout.MapActivity) { }

        public MapFragment MapFragment => _mapFragment ?? (_mapFragment = FragmentManager.FindFragmentById<MapFragment>(Resource.Id.map));

        protected override View OnCreateCustomActionBarView() => LayoutInflater.Inflate(Resource.Layout.CustomActionBarWithBackButtonSansText, null);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Splice();
        }

        protected override void OnLocalize()
        {
            Title = GetString(Resource.String.TextMap);
            // The map arrives later, through OnMapReady on this activity.
            MapFragment.GetMapAsync(this);
        }

        protected override void OnStop()
        {
            base.OnStop();

            if (_map != null)
            {
                // Clears the current flag that OnMapReady may have set on the node being shown.
                if (ViewModel is ListableNodeViewModel vm) vm.IsCurrent = false;

                _map.InfoWindowClick -= MapOnInfoWindowClick;
                _map.CameraChange -= MapOnCameraChange;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.Sever();

            if (_map != null)
            {
                RemoveAllMarkers();
                _map.Dispose();
                _map = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Pins are numbered from 1 in Node.Order sequence, and nodes without a geolocation are
        /// skipped. For example, nodes with Order 5, 2 and 9 get the labels 2, 1 and 3. The current
        /// node gets the current-pin drawable and every other node gets the article pin.
        /// </summary>
        private void AddMarkers(
            IEnumerable<ListableNodeViewModel> viewModels,
            bool currentMarker = false)
        {

            _map.MyLocationEnabled = true;

            var markerNumber = 0;
            var nodeViewModels = viewModels
                .Where(x => x.Geolocation != null)
                .OrderBy(x => x.Node.Order);

            foreach (var viewModel in nodeViewModels)
            {
                markerNumber++;

                var markerText = markerNumber.ToString();

                // Make Marker
                using (var bitmap = viewModel.IsCurrent
                    ? MapUtils.GetBitmapMarker(this, Resource.Drawable.ic_pin_current, markerText)
                    : MapUtils.GetBitmapMarker(this, Resource.Drawable.ic_pin_article, markerText, Resource.Color.pin_color_article))
                using (var bitmapDescriptor = BitmapDescriptorFactory.FromBitmap(bitmap))
                {
                    var position = viewModel.Geolocation;

                    var markerOptions = new MarkerOptions();
                    markerOptions.SetPosition(position);

                    var marker = _map.AddMarker(markerOptions);
                    marker.Title = viewModel.Node.DisplayTitle;
                    marker.Snippet = Resources.GetText(Resource.String.MapMarkerSnippet);
                    // Throws if the same marker is added twice.
                    _index.Add(marker, viewModel);

                    // The icon is set inside the using blocks, before the bitmap and its
                    // descriptor are disposed.
                    marker.SetIcon(bitmapDescriptor);
                }
            }
        }

        private void RemoveAllMarkers()
        {
            _map?.Clear();
            _index?.Clear();
        }

        private void ZoomToFitMarkers(int padding)
        {
            var builder = new LatLngBounds.Builder();
            // With no markers the camera is left where it is, since bounds cannot be built from
            // zero points.
            if (_index.Count > 0)
            {
                foreach (var marker in _index.Keys)
                {
                    builder.Include(marker.Position);
                }

                // The padding is in pixels, around the bounds of all pins.
                var cameraUpdate = CameraUpdateFactory.NewLatLngBounds(builder.Build(), padding);
                _map.MoveCamera(cameraUpdate);
            }
        }

        private void MapOnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs args)
        {
            // The stored key is found by Equals; a marker that is not in _index does nothing.
            var marker = _index.Keys.FirstOrDefault(m => m.Equals(args.Marker));
            if (marker != null)
            {
                RebuildHistoryAndStartActivity(_index[marker]);
            }
        }

        public void OnMapLoaded()
        {
            _loaded = true;
            if (_map != null)
            {
                ZoomToFitMarkers(300);
            }
        }

        private void MapOnCameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            // Camera moves before loading are ignored. The first move after loading unsubscribes
            // this handler and frames the pins once more, so later pans by the user are left
            // alone.
            if (!_loaded) return;
            _map.CameraChange -= MapOnCameraChange;

            ZoomToFitMarkers(300);
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            _map = googleMap;

            _map.InfoWindowClick += MapOnInfoWindowClick;
            _map.SetOnMapLoadedCallback(this);
            _map.CameraChange += MapOnCameraChange;

            // Clearing the map and the index first keeps a repeated callback from adding a marker
            // to _index twice.
            RemoveAllMarkers();

            _map.MyLocationEnabled = true;
            _map.UiSettings.CompassEnabled = true;
            _map.UiSettings.MapToolbarEnabled = true;
            _map.UiSettings.MyLocationButtonEnabled = true;
            _map.UiSettings.ZoomControlsEnabled = false;

            var itemVM = ViewModel as ItemViewModel;
            var descendants = ViewModel.GetDescendants(true, viewModel => viewModel is ItemViewModel);
            // A leaf item is shown with its siblings. It is marked current and the other siblings
            // that are not destinations are marked not current, so only the leaf gets the current
            // pin.
            if (itemVM != null && descendants.Count == 0)
            {
                var listable = (ListableNodeViewModel) ViewModel;
                listable.IsCurrent = true;

                var markedViewModels = new List<ListableNodeViewModel> {listable};

                var vms = ViewModel.Siblings.Cast<ListableNodeViewModel>().Except(markedViewModels)
                    .Where(vm => !(vm is DestinationViewModel));

                vms.ForEach(vm => vm.IsCurrent = false);
                markedViewModels.AddRange(vms);

                AddMarkers(markedViewModels);
            }
            else
            {
                // Otherwise every located descendant that is listable and not a destination is
                // shown. Under the root this is narrowed to clients, and under a client to tours.
                var listableVMs = ViewModel.GetDescendants(true, viewModel => viewModel is ListableNodeViewModel)
                    .Cast<ListableNodeViewModel>()
                    .Where(x => x.Geolocation != null && !(x is DestinationViewModel));

                if(ViewModel is RootViewModel) 
                {
                    listableVMs = listableVMs.Where( x => x is ClientViewModel);
                }

                if(ViewModel is ClientViewModel) 
                {
                    listableVMs = listableVMs.Where( x => x is TourViewModel);
                }

                AddMarkers(listableVMs);
            }
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.back)]
        private void BackButtonOnClick(object sender, EventArgs eventArgs) => Finish();
    }
}

/*
 * Android application class that sets up app-wide services when the process starts, then relays
 * BLE scan results to subscribers. Create runs the setup in a fixed order: it builds the
 * dependency container, then starts logging, crash reporting, Firebase, default preferences,
 * activity mappings and the barcode scanner. Bootstrap comes before the steps that resolve
 * services from GlobalContainer. Scans arrive through OnBleScanned and become
 * ApplicationReceiveBle events, filtered against the static BleDetectedNodes list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Support.V4.Content;
using Firebase;
using Firebase.Analytics;
using Fluid.Common;
using Fluid.Logging;
using Cydanor.Media.Models;
using Unity;
using Renlavel.Android.Activities;
using Renlavel.Android.Logic;
using Renlavel.Android.Logic.Loggers;
using Renlavel.Android.ViewModels;
using Splunk.Mint;
using Custom.Media.Common;
using Renlavel.Android.Model;
using Android.OS;
using Renlavel.Android.Constants;
using Android.Preferences;
using ZXing.Common;
using ZXing;
using Android.Locations;

namespace Renlavel.Android
{
	[global::Android.App.Application(
		Debuggable = false,
		Icon = "@mipmap/ic_launcher",
		RoundIcon = "@mipmap/ic_launcher_round",
		Theme = "@style/Theme.Renlavel",
		Label = "@string/ApplicationTitle"
	)]
	public class AndroidApplication : global::Android.App.Application, BleBroadcastReceiver.BleDataInterface
	{
		public event EventHandler<BleMessage> ApplicationReceiveBle;
		/// <summary>
		/// Static, so it is shared across the process; Bootstrap assigns it only while it is still
		/// null.
		/// </summary>
		public static IUnityContainer Container;
		/// <summary>
		/// OnBleScanned reads this list to decide which scans to report, and Create replaces it
		/// with a new empty list each time it runs.
		/// </summary>
		public static List<ListableNodeViewModel> BleDetectedNodes { get; set; }
		public static bool BeaconIntroMessageShown { get; set; }
		public FirebaseAnalytics AppFirebaseAnalytics { get; set; }
		public FirebaseApp AppFirebase { get; set; }

		public AndroidApplication(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
            Create();
		}

		public void Create()
        {
            Bootstrap();
            InitLogging();
			Mint.InitAndStartXamarinSession(Application.Context, Settings.SplunkMintApiKey);
            InitAppFirebaseAnalytics();
			RegisterPreferences();
			MapActivities();
			InitScanner();
            // Starts empty, so every scan raises the event until other code adds nodes to this
            // list.
            BleDetectedNodes = new List<ListableNodeViewModel>();

            //BLE
            var intentFilter = new IntentFilter(BleBroadcastReceiver.BLE_RECEIVED);
            // Uses the local broadcast manager, so only in-process broadcasts with the
            // BLE_RECEIVED action reach the receiver.
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(new BleBroadcastReceiver(), intentFilter);
        }

        public void Bootstrap()
		{
			// Flag 0 requests no extra package data; only VersionName is used, and it is passed to
			// the bootstrapper.
			var info = PackageManager.GetPackageInfo(ApplicationContext.PackageName, 0);
			if (Container == null)
			{
				Container = new Bootstrapper().Start(info.VersionName);
            }
		}

		void InitLogging()
        {
			// Passed as a factory, so ILogger is resolved from GlobalContainer only when
			// LoggerManager calls it, not here.
			LoggerManager.Initialize(() =>
            {
                return GlobalContainer.GetInstance<ILogger>();
            });
        }

		void InitAppFirebaseAnalytics()
        {
            // Looks up the app only when none is set yet; AppFirebaseAnalytics is not assigned by
            // this method.
            if (AppFirebase == null)
            {
                AppFirebase = FirebaseApp.GetInstance("[DEFAULT]");
            }
        }

		void RegisterPreferences()
        {
            // With readAgain false, Android applies the XML defaults only once and keeps values
            // the user has already set.
            PreferenceManager.SetDefaultValues(this, Resource.Xml.preferences, false);
        }

		void InitScanner()
        {
            ZXing.Mobile.MobileBarcodeScanner.Initialize(this);
        }

		void MapActivities()
		{
			// Each Map call pairs a node semantic with the activity type that shows nodes of that
			// kind.
			var mapper = GlobalContainer.GetInstance<IActivityMapper>();
            mapper.Map<ClientListActivity>(NodeSemantic.Root);
			mapper.Map<ClientActivity>(NodeSemantic.Client);
			mapper.Map<TourInfoActivity>(CustomNodeSemantic.Tour);
			mapper.Map<DetailsActivity>(CustomNodeSemantic.Details);
			mapper.Map<DestinationActivity>(CustomNodeSemantic.Destination);
			mapper.Map<QuestionActivity>(CustomNodeSemantic.Question);
		}

        public void OnBleScanned(string nodeId, bool isClient)
        {
            // Raises the event only for nodes not already in BleDetectedNodes, comparing ids as
            // strings. An empty list lets every scan through. Nothing is added to the list here.
            if (BleDetectedNodes.All(x => x.Node.Id.ToString() != nodeId))
            {
                ApplicationReceiveBle?.Invoke(this, new BleMessage
                {
                    NodeId = nodeId,
                    IsClient = isClient,
                });
            }
        }


    }
}

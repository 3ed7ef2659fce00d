/*
 * Drives the app through the device console to check the map, voice-over playback, QR scanning,
 * beacon dialogs and download-all. Each test starts on the new device it gets from DeviceTestBase,
 * walks to a screen with Run, and asserts on the screen text that Run returns. A few tests also
 * reach private members by reflection and call into them on the UI thread through
 * AndroidHost.Call.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using Android.App;
using Renlavel.Android.Activities;
using Renlavel.Android.Fragments;
using Renlavel.Android.ViewModels;
using Renlavel.Android.Views;
using Xunit;

namespace Renlavel.Android.Tests
{
    /// <summary>Map, voice-over, QR codes, beacons and download-all, driven through the device console.</summary>
    public class SensorTests : DeviceTestBase
    {
        /// <summary>
        /// Each use completes this with a trailing number; the tests show that 21 and 22 raise the
        /// Palms and Moonflower dialogs, 1 reveals Night garden, and 99 raises nothing.
        /// </summary>
        private const string Beacon = "beacon 5a4bcfce-174e-4bac-a814-092e77f6b7e5 200 ";
        private const string Qr = "qr http://localhost:5080/qr/20000000-0000-4000-8000-000000000000";

        /// <summary>
        /// Row 0 is the Harbour Museum and row 1 the Botanical Garden; dialog ok closes the dialog
        /// shown on opening a venue, and the tour list screen is returned.
        /// </summary>
        private string OpenVenue(int row) { ToVenueList(); Run("item " + row); return Run("dialog ok", "tap begin_button"); }

        /// <summary>
        /// Reads the seek bar position, out of 1000, from the screen text; for example,
        /// playbackSeekBar "750/1000" gives 750. If the bar is missing, the match is empty and
        /// int.Parse throws.
        /// </summary>
        private static int SeekBar(string screen) => int.Parse(Regex.Match(screen, "playbackSeekBar \"(\\d+)/1000\"").Groups[1].Value);

        [Fact]
        public void Map_pins_are_numbered_and_a_pin_opens_its_node_with_the_history_rebuilt()
        {
            ToVenueList();
            var map = Run("tap mapButton");
            Assert.Contains("marker 0 [ic_pin_article 1]: Harbour Museum", map);
            Assert.Contains("marker 1 [ic_pin_article 2]: Botanical Garden", map);
            Assert.StartsWith("== ClientActivity", Run("marker 0"));
            // child 1 0 opens the Steam age tour and item 0 opens its first stop, The boiler, so
            // the map marks that stop with the current pin.
            Run("dialog ok", "tap begin_button", "child 1 0", "item 0");
            map = Run("tap activity_item_map_circle_button");
            Assert.Contains("marker 0 [ic_pin_current 1]: The boiler", map);
            Assert.Contains("marker 1 [ic_pin_article 2]: The crane", map);
            Assert.Contains("\"The crane\"", Run("marker 1"));
            // Opening the crane from the stop's map leaves one screen per level, from the venue
            // list to the stop, with no map screen and only one DetailsActivity.
            Assert.Equal(new[] { typeof(ClientListActivity), typeof(ClientActivity), typeof(TourListActivity), typeof(TourInfoActivity), typeof(DetailsActivity) }, AndroidHost.BackStack);
        }

        [Fact]
        public void Map_block_given_its_content_again_opens_a_tapped_pin_once()
        {
            OpenVenue(0);
            Run("item 1", "child 1 0");
            var tour = AndroidHost.CurrentActivity;
            var block = AndroidHost.VisibleViews().Select(v => v.View).OfType<MapBlock>().Single();
            // ViewModel is a non-public property of TourInfoActivity, so it is read by reflection;
            // the map block is then handed that same view model again on the UI thread.
            var viewModel = typeof(TourInfoActivity).GetProperty("ViewModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tour);
            AndroidHost.Call(() => { block.SetContent((RenlavelNodeViewModel)viewModel); return 0; });
            Assert.Contains("marker 1 [placeholder 2]: The crane", Run("screen"));
            Assert.StartsWith("== DetailsActivity", Run("marker 1"));
            // Exactly one DetailsActivity: the pin tap opened the stop once even though the block
            // received its content twice.
            Assert.Single(AndroidHost.BackStack, t => t == typeof(DetailsActivity));
        }

        [Fact]
        public void Map_pins_only_the_level_below_and_leaves_out_destinations_and_nodes_without_a_place()
        {
            OpenVenue(0);
            var map = Run("tap MapImageButton");
            Assert.Contains("marker 0 [ic_pin_article 1]: Sailing ships", map);
            Assert.Contains("marker 1 [ic_pin_article 2]: Steam age", map);
            Assert.DoesNotContain("marker 2", map);
            // The figurehead's siblings: a question without a place and a destination.
            Run("back", "child 0 0", "item 0");
            map = Run("tap activity_item_map_circle_button");
            Assert.Contains("marker 0 [ic_pin_current 1]: The figurehead", map);
            // On The figurehead's map only its own current pin appears, and both of its siblings
            // are left off.
            Assert.DoesNotContain("marker 1", map);
        }

        [Fact]
        public void Voice_over_plays_pauses_seeks_and_rewinds_ten_seconds()
        {
            OpenVenue(0);
            var tour = Run("child 0 0");
            Assert.Contains("#buttonPlay \"@drawable/ic_action_play\"", tour);
            Assert.Contains("#buttonPlay \"@drawable/ic_action_pause\"", Run("tap buttonPlay"));
            var paused = Run("tap buttonPlay");
            Assert.Contains("#buttonPlay \"@drawable/ic_action_play\"", paused);
            Assert.InRange(SeekBar(paused), 1, 400);
            Assert.Equal(750, SeekBar(Run("seek playbackSeekBar 750")));
            // 750 of 16 s is 12 s; 10 s back is 2 s, step 125.
            Run("tap buttonRewind");
            Assert.InRange(SeekBar(Run("tap buttonPlay")), 125, 400);
            // With auto-play on, the voice-over starts as the tour opens.
            Run("tap buttonPlay", "back", "back", "tap Options", "pref pref_autoPlayVoiceOver true", "back", "tap begin_button");
            Assert.Contains("#buttonPlay \"@drawable/ic_action_pause\"", Run("child 0 0"));
            // Stopped as its screen stops it, the toolbar plays again.
            var toolbar = (VoiceOverToolbarFragment)typeof(TourInfoActivity).GetField("_voiceOverToolbarFragment", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AndroidHost.CurrentActivity);
            AndroidHost.Call(() => { toolbar.Stop(); return 0; });
            Assert.Contains("#buttonPlay \"@drawable/ic_action_play\"", Run("screen"));
            Assert.Contains("#buttonPlay \"@drawable/ic_action_pause\"", Run("tap buttonPlay"));
        }

        [Fact]
        public void Qr_code_opens_a_venue_or_a_node_and_discovers_a_discoverable_tour()
        {
            ToVenueList();
            Run("tap scannerButton");
            Assert.Contains("camera: scanning", Screen);
            Assert.StartsWith("== ClientActivity", Run(Qr));
            var tours = Run("dialog ok", "tap begin_button");
            Assert.Contains("\"Glasshouse\"", tours);
            Assert.DoesNotContain("Night garden", tours);
            Run("tap ScannerImageButton");
            // A venue code followed by a node id opens that node's tour, the one holding
            // Moonflower, and also makes Night garden appear in the tour list behind it.
            var tour = Run(Qr + "/20000000-0000-4000-8000-000000000004");
            Assert.StartsWith("== TourInfoActivity", tour);
            Assert.Contains("\"Moonflower\"", tour);
            Assert.Contains("\"Night garden\"", Run("back"));
        }

        [Fact]
        public void Qr_code_that_is_private_unknown_or_unreadable_shows_the_error_dialog()
        {
            ToVenueList();
            // Each code is scanned from the venue list and must leave the user there with the
            // named dialog, which dialog ok closes before the next round. The first code names a
            // Garden node, the second an unknown venue, and the third is no link at all.
            foreach (var (code, dialog) in new[]
            {
                (Qr + "/20000000-0000-4000-8000-000000000006", "dialog: QR code error"),
                ("qr http://localhost:5080/qr/30000000-0000-4000-8000-000000000000", "dialog: QR code error"),
                ("qr hello", "dialog: Scan error"),
            })
            {
                Run("tap scannerButton");
                var screen = Run(code);
                Assert.StartsWith("== ClientListActivity", screen);
                Assert.Contains(dialog, screen);
                Run("dialog ok");
            }
        }

        [Fact]
        public void Beacons_reveal_the_venues_discoverable_tours_and_offer_a_nearby_stop()
        {
            OpenVenue(1);
            // A beacon signal reveals the venue's discoverable tours, so after going back to the
            // venue home, begin_button lists Night garden.
            Run(Beacon + "1", "back");
            Assert.Contains("\"Night garden\"", Run("tap begin_button"));
            Assert.Contains("dialog: Exhibit nearby | You are near \"Palms\"", Run(Beacon + "21"));
            var stop = Run("dialog ok");
            Assert.StartsWith("== DetailsActivity", stop);
            Assert.Contains("\"Palms\"", stop);
            // The share sheet pauses the stop without stopping it; once it closes, beacons still reach the stop.
            Run("tap Share", "back");
            Assert.Contains("You are near \"Moonflower\"", Run(Beacon + "22"));
        }

        [Fact]
        public void Beacon_dialogs_stop_once_the_user_chooses_not_to_see_them_again()
        {
            OpenVenue(1);
            Run(Beacon + "99");
            Assert.DoesNotContain("dialog:", Screen);
            Assert.Contains("You are near \"Moonflower\"", Run(Beacon + "22"));
            // The neutral button is the never-again choice: after it, suffix 21 neither shows a
            // dialog nor leaves the tour list.
            Run("dialog neutral");
            Assert.DoesNotContain("dialog:", Run(Beacon + "21"));
            Assert.StartsWith("== TourListActivity", Screen);
        }

        [Fact]
        public void Download_all_shows_progress_can_be_cancelled_and_then_the_media_come_from_disk()
        {
            OpenVenue(0);
            // Counts every file under files/Medias in the data folder; Directory.GetFiles throws
            // if that folder does not exist, and each call here follows a download.
            int Files() => Directory.GetFiles(Path.Combine(DataDir, "files", "Medias"), "*", SearchOption.AllDirectories).Length;
            Assert.Contains("dialog: Download all |", Run("tap DownloadImageButton"));
            Run("dialog Cancel", "wait 1000");
            Assert.DoesNotContain("dialog:", Screen);
            var cancelled = Files();
            Run("tap DownloadImageButton");
            // Polls up to 20 times, 500 ms apart, while any dialog shows; the loop never fails on
            // its own, so the file count after it does the checking.
            for (var i = 0; i < 20 && Screen.Contains("dialog:"); i++) Run("wait 500");
            Assert.True(Files() > cancelled);
            // With the server cut off, the Steam age tour must show its thumbnails from the
            // downloaded files rather than the placeholder drawable.
            Run("offline");
            var tour = Run("child 1 0");
            Assert.Contains("#thumbnail_CustomImageView \"" + Path.Combine(DataDir, "files", "Medias"), tour);
            Assert.DoesNotContain("@drawable/list_item_article", tour);
            Assert.Contains("dialog: Error | The content could not be downloaded.", Run("back", "tap DownloadImageButton"));
        }
    }
}

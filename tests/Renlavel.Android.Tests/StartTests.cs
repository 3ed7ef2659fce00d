/*
 * Covers start-up and the venue level: the first-run tutorial, the venue list and its map, a
 * venue's home and its links, options, language, stored data and running offline. Each test
 * records the content server's request lines so it can count fetches. Tests also check the stored
 * files under DataDir/files/Data and use restart to see what carries over on the same device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Fluid.Common;
using Renlavel.Android.Logic;
using Renlavel.Android.ViewModels;
using Xunit;

namespace Renlavel.Android.Tests
{
    /// <summary>Jobs 1-3, 14 and 16: start, venue list, venue home, options, offline.</summary>
    public class StartTests : DeviceTestBase
    {
        /// <summary>
        /// Ids of the Harbour Museum and Botanical Garden venues, as they appear in request paths
        /// and stored file names.
        /// </summary>
        private const string Harbour = "10000000-0000-4000-8000-000000000000";
        private const string Garden = "20000000-0000-4000-8000-000000000000";
        private readonly List<string> _requests = new List<string>();

        /// <summary>
        /// Appends each request line the content server logs; both this callback and Requests lock
        /// the same list.
        /// </summary>
        public StartTests() => Device.Server.Log = line => { lock (_requests) _requests.Add(line); };

        /// <summary>
        /// Counts logged lines containing the path. For example, "/Client/" + Harbour matches only
        /// that venue's fetches, and "/Clients" matches only list fetches, since neither is a
        /// substring of the other.
        /// </summary>
        private int Requests(string path) { lock (_requests) return _requests.Count(r => r.Contains(path)); }

        private string DataFile(string name) => Path.Combine(DataDir, "files", "Data", name);

        /// <summary>From a new device to the Harbour Museum's home, its beacon dialog closed.</summary>
        private string ToHarbour()
        {
            ToVenueList();
            Run("item 0");
            Assert.Contains("dialog: Beacons", Screen);
            return Run("dialog ok");
        }

        [Fact]
        public void First_run_shows_the_two_page_tutorial_then_the_venue_list_and_no_tutorial_after_restart()
        {
            Assert.StartsWith("== TutorialActivity", Screen);
            // The text nothing took appears only on the second page.
            Assert.DoesNotContain("nothing took", Run("page 1"));
            Assert.Contains("nothing took", Run("page 2"));
            Run("tap CloseButton");
            Assert.StartsWith("== ClientListActivity", Screen);
            Assert.Contains("\"Harbour Museum\"", Screen);
            Assert.Contains("\"Botanical Garden\"", Screen);
            Assert.StartsWith("== ClientListActivity", Run("restart"));
        }

        [Fact]
        public void A_tapped_venue_loads_opens_and_is_stored_so_it_opens_straight_away_after_restart()
        {
            ToVenueList();
            Run("tap mapButton");
            Assert.StartsWith("== MapActivity", Screen);
            Assert.Contains("marker 0 [ic_pin_article 1]: Harbour Museum", Screen);
            Assert.Contains("marker 1 [ic_pin_article 2]: Botanical Garden", Screen);
            Run("back", "item 1");
            Assert.StartsWith("== ClientActivity", Screen);
            // Opening a venue fetches its data once and stores it as Data-<id>.xml.
            Assert.Equal(1, Requests("/Client/" + Garden));
            Assert.True(File.Exists(DataFile("Data-" + Garden + ".xml")));
            // After restart, the stored venue opens straight away; dialog ok closes its beacon
            // dialog, and About confirms that the venue is the Garden.
            Run("restart", "dialog ok");
            Assert.StartsWith("== ClientActivity", Screen);
            Assert.Contains("\"Botanical Garden\"", Run("tap aboutButton"));
        }

        [Fact]
        public void Venue_home_opens_tours_plan_your_visit_about_options_and_the_venue_list()
        {
            ToHarbour();
            Assert.Contains("\"Ships\"", Run("tap begin_button"));
            Assert.StartsWith("== TourListActivity", Screen);
            Run("back", "tap planYourVisitButton");
            Assert.StartsWith("== PlanYourVisitActivity", Screen);
            Assert.Contains("\"Open daily 9:00-17:00.\"", Screen);
            Run("back", "tap aboutButton");
            Assert.StartsWith("== GeneralInfoActivity", Screen);
            Assert.Contains("\"Harbour Museum\"", Screen);
            Assert.StartsWith("== OptionsActivity", Run("back", "tap Options"));
            Assert.StartsWith("== AboutActivity", Run("back", "tap About"));
            Run("back", "tap menuButton");
            Assert.StartsWith("== ClientListActivity", Screen);
            Assert.Contains("\"Botanical Garden\"", Screen);
        }

        [Fact]
        public void Plan_your_visit_and_about_show_texts_with_percent_and_hash_signs()
        {
            ToHarbour();
            // Edits the Harbour's loaded texts in memory through AppLogic, so the screens opened
            // next show the new value.
            var harbour = GlobalContainer.GetInstance<AppLogic>().FindNodeViewModel<ClientViewModel>(n => n.Node.Id == new Guid(Harbour));
            harbour.Node.Texts.Where(t => t.TextSemanticName == "PlanYourVisitDetails" || t.TextSemanticName == "Description").ToList()
                .ForEach(t => t.Value = "<p>100% step-free, lift #2</p>");
            Assert.Contains("\"100% step-free, lift #2\"", Run("tap planYourVisitButton"));
            Assert.Contains("\"100% step-free, lift #2\"", Run("back", "tap aboutButton"));
        }

        [Fact]
        public async Task Updates_and_downloads_that_fail_without_a_progress_object_return_null_or_false()
        {
            ToVenueList();
            var logic = GlobalContainer.GetInstance<AppLogic>();
            // Without Clients.xml and without a progress object, each call reports failure by its
            // result: null for the list and for an unknown venue, and false for a batch download
            // whose token is already cancelled.
            File.Delete(DataFile("Clients.xml"));
            Assert.Null(await logic.TryClientListUpdateAsync(null, false));
            Assert.Null(await logic.TryClientUpdateAsync(new Guid("30000000-0000-4000-8000-000000000000"), null, true));
            Assert.False(await logic.TryBatchDownloadAsync(logic.RootViewModel, new CancellationToken(true)));
        }

        [Fact]
        public void Switching_the_language_shows_the_venue_texts_in_it_on_every_screen_and_after_restart()
        {
            ToHarbour();
            // Setting pref_language to fr changes the options screen and the venue texts shown on
            // the screens opened afterwards.
            Run("tap Options", "pref pref_language fr");
            Assert.Contains("Français", Screen);
            Run("back");
            Assert.Contains("\"Navires\"", Run("tap begin_button"));
            Assert.Contains("\"La figure de proue\"", Run("child 0 0"));
            Run("back", "back", "tap aboutButton");
            Assert.Contains("\"Musée du Port\"", Screen);
            Run("restart", "dialog ok", "tap menuButton");
            Assert.Contains("\"Jardin botanique\"", Screen);
        }

        [Fact]
        public void Options_for_beacons_auto_play_and_always_download_take_effect()
        {
            ToHarbour();
            Run("tap begin_button", "child 0 0");
            Assert.Contains("#buttonPlay \"@drawable/ic_action_play\"", Screen);
            // Three options are set together and checked after restart: no beacon dialog, a second
            // fetch of the Harbour data, and a tour that opens with voice-over playing.
            Run("back", "back", "tap Options", "pref pref_iBeaconEnable false", "pref pref_autoPlayVoiceOver true", "pref pref_alwaysDownloadData true");
            Run("restart");
            Assert.StartsWith("== ClientActivity", Screen);
            Assert.DoesNotContain("dialog:", Screen);
            Assert.Equal(2, Requests("/Client/" + Harbour));
            Run("tap begin_button", "child 0 0");
            Assert.Contains("#buttonPlay \"@drawable/ic_action_pause\"", Screen);
            Run("back", "back", "tap menuButton");
            // Going back to the venue list does not fetch /Clients again; the count covers the
            // whole test.
            Assert.Equal(1, Requests("/Clients"));
        }

        [Fact]
        public void Cached_data_is_reused_until_it_expires_and_opens_with_the_server_stopped()
        {
            ToHarbour();
            Run("restart");
            Assert.Equal(1, Requests("/Client/" + Harbour));
            // Backdating the stored file by two hours makes the next restart fetch it again, while
            // the restart before it fetched nothing.
            File.SetLastWriteTimeUtc(DataFile("Data-" + Harbour + ".xml"), DateTime.UtcNow.AddHours(-2));
            Run("restart");
            Assert.Equal(2, Requests("/Client/" + Harbour));

            // Offline, the stored Harbour data still opens with its tours and the stored venue
            // list still shows. The Garden, never stored, asks for the Internet until the device
            // is online again.
            Run("offline", "restart", "dialog ok");
            Assert.StartsWith("== ClientActivity", Screen);
            Assert.Contains("\"Ships\"", Run("tap begin_button"));
            Run("back", "tap menuButton");
            Assert.Contains("\"Botanical Garden\"", Screen);
            Run("item 1");
            Assert.Contains("dialog: Internet required", Screen);
            Run("dialog ok", "online", "item 1");
            Assert.StartsWith("== ClientActivity", Screen);
        }

        [Fact]
        public void Offline_with_nothing_cached_shows_the_error_dialog()
        {
            ToVenueList();
            Run("offline");
            // With the data folder deleted and the server cut off, start-up stays on
            // LaunchActivity and shows the error dialog.
            Directory.Delete(Path.Combine(DataDir, "files", "Data"), true);
            Run("restart");
            Assert.StartsWith("== LaunchActivity", Screen);
            Assert.Contains("dialog: Error", Screen);
        }
    }
}

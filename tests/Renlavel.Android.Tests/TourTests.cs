/*
 * Walks through a venue's tours on the device: the tour list in its two layouts, a tour's info
 * screen, stops with and without looping, a question, a destination, image loading and the
 * gallery. Tours brings each test to a venue's tour list. Media builds the path where a downloaded
 * media file is expected, which the asserts then look for in the screen text. Two tests first edit
 * loaded node view models through AppLogic before opening the screens.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Custom.Media.Common;
using Fluid.Common;
using Renlavel.Android.Logic;
using Renlavel.Android.ViewModels;
using Xunit;

namespace Renlavel.Android.Tests
{
    /// <summary>Jobs 4-9: tour list, tour info, stops, question, destination, gallery.</summary>
    public class TourTests : DeviceTestBase
    {
        /// <summary>
        /// Shared leading groups of the two venues' ids; tests append the rest, so that Harbour +
        /// "8000-000000000002", for example, is the id of a Harbour tour node.
        /// </summary>
        private const string Harbour = "10000000-0000-4000-", Garden = "20000000-0000-4000-";

        /// <summary>From a new device to the venue's tour list (venue 0 Harbour Museum, 1 Botanical Garden).</summary>
        private string Tours(int venue)
        {
            ToVenueList();
            // dialog ok closes the dialog shown on opening the venue, and begin_button leads to
            // the tour list, which is returned as screen text.
            return Run("item " + venue, "dialog ok", "tap begin_button");
        }

        /// <summary>
        /// Builds the expected path under DataDir/files/Medias: a venue folder, a media folder
        /// ending in the two-digit suffix, then 1/ and the format number. For example,
        /// Media(Harbour, "03", 44) gives
        /// .../10000000-0000-4000-8000-000000000000/10000000-0000-4000-9000-000000000003/1/44.bin.
        /// </summary>
        private string Media(string venue, string media, int format) => $"{DataDir}/files/Medias/{venue}8000-000000000000/{venue}9000-0000000000{media}/1/{format}.bin";

        [Fact]
        public void Tour_groups_show_as_an_expandable_list_and_a_tap_opens_the_tour()
        {
            var screen = Tours(0);
            Assert.Contains("ExpandableListView #expandableListView", screen);
            Assert.Contains("\"Ships\"", screen);
            Assert.Contains("\"Harbour life\"", screen);
            // A group's tours stay hidden until item 1 expands that group.
            Assert.DoesNotContain("Steam age", screen);

            screen = Run("item 1");
            Assert.Contains("#listChildTitle \"Steam age\"", screen);

            // Steam age's MainMediaMode is map: the map with its stops' pins instead of a media block.
            screen = Run("child 1 0");
            Assert.StartsWith("== TourInfoActivity", screen);
            Assert.Contains("MapView #map", screen);
            Assert.Matches(@"marker 1 \[\w+ 2\]: The crane", screen);
            Assert.DoesNotContain("mainMediaImageView", screen);
        }

        [Fact]
        public void Plain_tours_hide_a_private_tour_and_a_discoverable_one_until_it_is_discovered()
        {
            // The Garden lists its tours flat in a RecyclerView, and both Night garden and Staff
            // tour are absent at first.
            var screen = Tours(1);
            Assert.Contains("RecyclerView #recyclerView", screen);
            Assert.Contains("\"Glasshouse\"", screen);
            Assert.DoesNotContain("Night garden", screen);
            Assert.DoesNotContain("Staff tour", screen);

            // Scanning the tour's own code opens it and adds Night garden to the list shown later,
            // while Staff tour stays hidden.
            screen = Run("tap ScannerImageButton", $"qr http://localhost:5080/qr/{Garden}8000-000000000000/{Garden}8000-000000000004");
            // Night garden's main media is a video: a play button over its picture, and a tap plays it.
            Assert.Contains("#mainMediaPlayImageView", screen);
            // Tapping the collapsed main media frame plays the video from its file under Medias.
            Assert.Contains("VideoView \"playing " + Media(Garden, "04", 37), Run("tap collapsedBlockMainMediaFrame"));
            // Back on the tour, the spinner is gone and the play button is back.
            screen = Run("back");
            Assert.Contains("#mainMediaPlayImageView", screen);
            Assert.DoesNotContain("#circleProgressBar", screen);
            screen = Run("back");
            Assert.StartsWith("== TourListActivity", screen);
            Assert.Contains("\"Night garden\"", screen);
            Assert.DoesNotContain("Staff tour", screen);
        }

        [Fact]
        public void Tour_info_shows_media_texts_voice_over_and_stops_and_next_opens_the_first_stop()
        {
            Tours(0);
            var screen = Run("child 0 0");
            Assert.StartsWith("== TourInfoActivity", screen);
            Assert.Contains("#mainMediaImageView \"" + Media(Harbour, "03", 44), screen);
            Assert.Contains("#descriptionWebView \"Sailing ships\"", screen);
            Assert.Contains("#buttonPlay", screen);
            Assert.Contains("#playbackSeekBar", screen);
            Assert.Contains("#ListHeaderTextView \"Stops\"", screen);
            // (?s) lets .* cross lines, so this checks that the three stops appear in this order.
            Assert.Matches("(?s)\"The figurehead\".*\"Which ship is the oldest\\?\".*\"Harbour café\"", screen);
            Assert.Contains("#NextButton \"Start", screen);

            screen = Run("tap NextButton");
            Assert.StartsWith("== DetailsActivity", screen);
            Assert.Contains("\"The figurehead\"", screen);
        }

        [Fact]
        public void Stop_shows_its_blocks_wraps_through_a_looping_tour_and_shares_its_preview_link()
        {
            Tours(0);
            // child 0 0 opens Sailing ships, and Next opens its first stop, The figurehead, with
            // its text, its main image and two thumbnails.
            var screen = Run("child 0 0", "tap NextButton");
            Assert.Contains("#descriptionWebView \"Carved in oak.\"", screen);
            Assert.Contains("#mainMediaImageView \"" + Media(Harbour, "06", 44), screen);
            Assert.Contains("#thumbnail_image \"" + Media(Harbour, "07", 41), screen);
            Assert.Contains("#thumbnail_image \"" + Media(Harbour, "08", 41), screen);

            // LoopTour is on: previous from the first stop goes to the last, next from the last to the first.
            screen = Run("tap itemActivity_previousItemButton");
            Assert.StartsWith("== DestinationActivity", screen);
            screen = Run("tap itemActivity_nextItemButton");
            Assert.StartsWith("== DetailsActivity", screen);
            Assert.Contains("\"The figurehead\"", screen);

            screen = Run("tap Share");
            // The shared link points to the stop's preview page by node id, with the current
            // language.
            Assert.Contains($"dialog: Share with | http://localhost:5080/preview/{Harbour}8000-000000000003?language=en", screen);
        }

        [Fact]
        public void Without_loop_the_first_stop_has_no_previous_and_next_on_the_last_closes()
        {
            Tours(1);
            // item 0 opens Glasshouse from the flat list, and Next opens its first stop, Palms.
            var screen = Run("item 0", "tap NextButton");
            Assert.Contains("\"Palms\"", screen);
            Assert.DoesNotContain("itemActivity_previousItemButton", screen);

            screen = Run("tap itemActivity_nextItemButton");
            Assert.Contains("\"Ferns\"", screen);
            Assert.Contains("itemActivity_previousItemButton", screen);

            // Next on the last stop, Ferns, returns to the tour info instead of wrapping round.
            screen = Run("tap itemActivity_nextItemButton");
            Assert.StartsWith("== TourInfoActivity", screen);
            Assert.Contains("\"Glasshouse\"", screen);
        }

        [Fact]
        public void A_stop_opens_when_its_tours_loop_setting_is_empty_and_leaves_out_a_child_of_a_kind_it_does_not_show()
        {
            Tours(0);
            var logic = GlobalContainer.GetInstance<AppLogic>();
            var tour = logic.FindNodeViewModel<TourViewModel>(n => n.Node.Id == new Guid(Harbour + "8000-000000000002"));
            // An empty LoopTour value must still let the stop open, and it acts as no loop: the
            // first stop then has no previous button.
            tour.Node.Settings.First(s => s.SettingSemanticId == CustomSettingSemantic.LoopTour.Id).Value = "";
            var stop = logic.FindNodeViewModel<ItemViewModel>(n => n.Node.Id == new Guid(Harbour + "8000-000000000003"));
            // Relabels the stop's first child as a gallery item, a kind this stop does not show,
            // so its text Carved in oak. no longer appears.
            stop.Children[0].Node.SemanticId = CustomNodeSemantic.GalleryItem.Id;

            var screen = Run("child 0 0", "tap NextButton");
            Assert.StartsWith("== DetailsActivity", screen);
            Assert.Contains("\"The figurehead\"", screen);
            Assert.DoesNotContain("Carved in oak.", screen);
            Assert.DoesNotContain("itemActivity_previousItemButton", screen);
        }

        [Fact]
        public void Question_a_wrong_answer_shows_its_message_and_the_right_one_moves_on()
        {
            Tours(0);
            var screen = Run("child 0 0", "tap NextButton", "tap itemActivity_nextItemButton");
            Assert.StartsWith("== QuestionActivity", screen);
            Assert.Contains("RadioButton \"The cog\"", screen);
            Assert.DoesNotContain("itemActivity_nextItemButton", screen);

            screen = Run("tap The steamer");
            // The wrong-answer dialog has an empty title, and OK keeps the question open.
            Assert.Contains("dialog:  | Wrong answer, try again. [ok: Close]", screen);
            screen = Run("dialog ok");
            Assert.StartsWith("== QuestionActivity", screen);
            Assert.DoesNotContain("dialog:", screen);

            screen = Run("tap The cog");
            Assert.Contains("dialog:  | Good answer! [ok: Close]", screen);
            screen = Run("dialog ok");
            // OK after the right answer opens the next stop, the destination.
            Assert.StartsWith("== DestinationActivity", screen);
        }

        [Fact]
        public void Destination_opens_from_the_stop_list_and_shows_its_blocks()
        {
            Tours(0);
            // item 2 picks the third entry in the stop list, the Harbour café destination.
            var screen = Run("child 0 0", "item 2");
            Assert.StartsWith("== DestinationActivity", screen);
            Assert.Contains("#mainMediaImageView \"" + Media(Harbour, "09", 44), screen);
            Assert.Matches("(?s)\"Harbour café\".*\"Café on the quay\".*\"Coffee and cake\"", screen);
        }

        [Fact]
        public void Image_view_shows_a_fetched_image_from_its_cache_file_and_the_fallback_when_there_is_none()
        {
            ToVenueList();
            // Creates a CustomImageView on the UI thread and sets its image there. It then waits
            // for the UI to go idle, requires ImageChanged to have fired, and returns what the
            // view shows.
            string Shown(Action<CustomImageView> setImage)
            {
                var view = AndroidHost.Call(() => new CustomImageView(AndroidHost.CurrentActivity));
                var changed = false;
                view.ImageChanged += (sender, faulted) => changed = true;
                AndroidHost.Call(() => { setImage(view); return 0; });
                AndroidHost.WaitIdle();
                Assert.True(changed);
                return AndroidHost.TextOf(view);
            }

            // A fetched URL is shown from a non-empty file under DataDir/cache.
            var cached = Shown(v => v.SetImage(new Uri($"http://localhost:5080/Api/v1/File/{Harbour}9000-000000000003/44"), null, Resource.Drawable.noImage));
            Assert.StartsWith(Path.Combine(DataDir, "cache"), cached);
            Assert.True(new FileInfo(cached).Length > 0);
            // The cast selects the Uri overload; both a null Uri and a faulted Task<Uri> fall back
            // to noImage.
            Assert.Equal("@drawable/noImage", Shown(v => v.SetImage((Uri)null, null, Resource.Drawable.noImage)));
            Assert.Equal("@drawable/noImage", Shown(v => v.SetImage(Task.FromException<Uri>(new IOException("offline")), null, Resource.Drawable.noImage)));
        }

        [Fact]
        public void Gallery_opens_at_the_tapped_item_and_its_pages_move()
        {
            Tours(0);
            Run("child 0 0", "tap NextButton");
            // Tapping the second thumbnail opens the gallery at that item, shown in format 46 with
            // its caption.
            var screen = Run("tap " + Media(Harbour, "08", 41));
            Assert.StartsWith("== GalleryActivity", screen);
            Assert.Contains(Media(Harbour, "08", 46), screen);
            Assert.Contains("\"Detail 2\"", screen);

            // Paging to 0 shows only the first item and its caption.
            screen = Run("page 0");
            Assert.Contains(Media(Harbour, "07", 46), screen);
            Assert.Contains("\"Detail 1\"", screen);
            Assert.DoesNotContain("Detail 2", screen);

            // A media block opens the gallery with its one picture and caption.
            Run("back");
            // Tapping the stop's main image opens a gallery of that one picture with its caption.
            screen = Run("tap " + Media(Harbour, "06", 44));
            Assert.StartsWith("== GalleryActivity", screen);
            Assert.Contains(Media(Harbour, "06", 46), screen);
            Assert.Contains("\"The figurehead today\"", screen);
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Custom.Media.Common;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;
using Cydanor.Media.Provider;
using Cydanor.Media.ViewModels;
using Stubs;
using Xunit;

namespace Cydanor.Media.Tests
{
    /// <summary>
    /// Each test gets its own temp directory, deleted in Dispose, and its own server.
    /// </summary>
    public class LoadingTests : IDisposable
    {
        private readonly DirectoryInfo _dir = Env.TempDir();
        /// <summary>
        /// The content tree: _first holds _leaf, whose media are _image and _voice, and is tagged
        /// with _tag. _second holds _other. _tour has no mapped view model.
        /// </summary>
        private readonly NodeData _client, _tag, _second, _first, _leaf, _tour;
        private readonly MediaData _image, _voice, _other;
        private ContentServer _server;

        /// <summary>Maps the client kind too, as the app's factory does.</summary>
        private class Factory : NodeViewModelFactory
        {
            public Factory() => Map<NodeViewModel>(NodeSemantic.Client);
        }

        public LoadingTests()
        {
            _client = Env.Node(NodeSemantic.Client, title: "Venue");
            _tag = Env.Node(NodeSemantic.Tag, _client, 3, title: "Kids");
            // The folders are created in reverse of their Order (2, then 1), so the loader's sort
            // by Order is what puts _first ahead.
            _second = Env.Node(NodeSemantic.Folder, _client, 2);
            _first = Env.Node(NodeSemantic.Folder, _client, 1);
            _leaf = Env.Node(NodeSemantic.Generic, _first);
            _tour = Env.Node(CustomNodeSemantic.Tour, _client);
            _first.Relations.Add(new RelationData { RelationSemanticId = RelationSemantic.Tag.Id, RelatedNodeId = _tag.Id });
            _image = Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image, null, MediaFormat.Original, MediaFormat.Thumb32x32, CustomMediaFormat.TopContentImageCompact, CustomMediaFormat.TableViewThumbnail);
            _voice = Env.Media(MediaSemantic.AutomaticVoiceOver, MediaType.Audio, CustomLanguage.English, MediaFormat.Original);
            // _other sits outside _first's subtree, so a batch over _first must not fetch it.
            _other = Env.Media(CustomMediaSemantic.MainMedia, MediaType.Image, null, MediaFormat.Thumb32x32);
            _leaf.Medias.AddRange(new[] { _image, _voice });
            _second.Medias.Add(_other);
            Directory.CreateDirectory(Content("media"));
            // Each file holds a distinct short text, so a download can be identified by its
            // content.
            File.WriteAllText(Content("media", _image.Id + ".jpg"), "image");
            File.WriteAllText(Content("media", _voice.Id + ".wav"), "voice");
            File.WriteAllText(Content("media", _other.Id + ".jpg"), "other");
            WriteVenue("Venue");
        }

        public void Dispose()
        {
            // _server is null in tests that never start it.
            _server?.Stop();
            _dir.Delete(true);
        }

        /// <summary>
        /// Paths under &lt;temp&gt;/content. This is the root the server serves, and venue.xml is
        /// written there.
        /// </summary>
        private string Content(params string[] parts) => Path.Combine(new[] { _dir.FullName, "content" }.Concat(parts).ToArray());

        private DirectoryInfo DataDir => new DirectoryInfo(Path.Combine(_dir.FullName, "data"));

        private void WriteVenue(string title)
        {
            // This assumes the client's first text is its title, as Env.Node(title:) sets it up.
            _client.Texts[0].Value = title;
            var nodes = new List<NodeData> { _client, _tag, _second, _first, _leaf, _tour };
            // Rewriting venue.xml changes what the server returns next. The cache tests rely on
            // this.
            File.WriteAllText(Content("venue.xml"), DataSerializationHelper.Serialize(Env.Venue(nodes)));
        }

        private void StartServer()
        {
            // Port 0 lets the system pick a free port. BaseUrl then holds the real address.
            _server = new ContentServer(Content(), 0, "renlavel", "renlavel");
            _server.Start();
        }

        /// <summary>
        /// The default password matches the server's account, and any other value makes the login
        /// fail.
        /// </summary>
        private ServerInfoProvider Info(string password = "renlavel") => new ServerInfoProvider(true,
            new ServerInfo { ApiUrl = new Uri(_server.BaseUrl), ApiVersion = 2, ApiUsername = "renlavel", ApiPassword = password }, null);

        /// <summary>
        /// Every Updater in a test shares DataDir, so a new updater sees the cache of an earlier
        /// one.
        /// </summary>
        private Updater Updater(IServerInfoProvider info) => new Updater(info, new ModelLoader(new Factory()), DataDir);

        private static string Title(NodeViewModel client) => client.Node.GetString(TextSemantic.Title);

        [Fact]
        public async Task ModelLoaderBuildsTheClientTree()
        {
            var loader = new ModelLoader(new Factory());
            var file = new FileInfo(Content("venue.xml"));
            // The emoji checks that text outside the Basic Multilingual Plane survives the write
            // and the load.
            WriteVenue("Venue 🌿");
            var client = await loader.LoadClientAsync(file);

            Assert.Equal(_client.Id, client.Node.Id);
            Assert.Equal("Venue 🌿", Title(client));
            // Ordered by Order; the tour, which the factory does not map, is left out.
            Assert.Equal(new[] { _first.Id, _second.Id, _tag.Id }, client.AllChildren.Select(c => c.Node.Id));
            var first = Assert.IsType<FolderViewModel>(client.AllChildren[0]);
            Assert.Same(client, first.Parent);
            var leaf = Assert.Single(first.AllChildren);
            Assert.Same(first.Node, leaf.Node.Parent);
            Assert.All(leaf.Node.Medias, m => Assert.Equal(_client.Id, m.ClientId));
            Assert.Empty(leaf.Node.Settings);
            Assert.Same(Assert.IsType<TagViewModel>(client.AllChildren[2]), Assert.Single(first.Tags));
            Assert.Equal("Kids", ((TagViewModel)first.Tags[0]).Title);

            // A module list limits the loaded children to the given ids.
            var modules = await loader.LoadClientAsync(file, new List<Guid> { _second.Id });
            Assert.Equal(new[] { _second.Id }, modules.AllChildren.Select(c => c.Node.Id));

            // A missing file comes back as a ModelException that wraps a FileNotFoundException.
            var error = await Assert.ThrowsAsync<ModelException>(() => loader.LoadClientAsync(new FileInfo(Content("missing.xml"))));
            Assert.IsType<FileNotFoundException>(error.InnerException);
        }

        [Fact]
        public async Task UpdaterDownloadsTheClientListAndAClient()
        {
            StartServer();
            var requests = new ConcurrentQueue<string>();
            // Every requested URL is queued, so the test can check that the credentials never
            // appear in one.
            _server.Log = requests.Enqueue;
            var updater = Updater(Info());
            var progress = new ListProgress();

            var clients = (await updater.UpdateClientListAsync(progress)).ToList();
            Assert.Equal(new[] { _client.Id }, clients.Select(c => c.Node.Id));
            Assert.Equal("Venue", Title(clients[0]));
            Assert.True(File.Exists(Path.Combine(DataDir.FullName, "Clients.xml")));
            // The client list update reports four equal steps of 0.25.
            Assert.Equal(new double?[] { 0.25, 0.5, 0.75, 1 }, progress.Reports.Select(r => r.Progress));

            var client = await updater.UpdateClientAsync(progress, _client.Id, null);
            Assert.Equal(3, client.AllChildren.Count);
            Assert.Equal(new[] { "Clients.xml", "Data-" + _client.Id + ".xml" }, DataDir.GetFiles().Select(f => f.Name).OrderBy(n => n));
            // The account is not part of any requested URL.
            Assert.DoesNotContain(requests, r => r.Contains("renlavel"));
        }

        [Fact]
        public async Task UpdaterUsesTheCacheOfflineAndUntilItExpires()
        {
            StartServer();
            var info = Info();
            var updater = Updater(info);
            var progress = new ListProgress();
            var hour = TimeSpan.FromHours(1);
            await updater.UpdateClientAsync(progress, _client.Id, null);
            WriteVenue("Renamed");

            // With a one-hour interval the fresh cache is used, so the rename is not seen yet.
            Assert.Equal("Venue", Title(await updater.UpdateClientAsync(progress, _client.Id, null, hour)));
            info.IsOnline = false;
            Assert.Equal("Venue", Title(await updater.UpdateClientAsync(progress, _client.Id, null)));
            info.IsOnline = true;
            // Backdating the cache by two hours puts it past the one-hour interval, so the next
            // call downloads "Renamed".
            File.SetLastWriteTimeUtc(Path.Combine(DataDir.FullName, "Data-" + _client.Id + ".xml"), DateTime.UtcNow.AddHours(-2));
            Assert.Equal("Renamed", Title(await updater.UpdateClientAsync(progress, _client.Id, null, hour)));
            WriteVenue("Again");
            // Without an interval the data is downloaded every time.
            Assert.Equal("Again", Title(await updater.UpdateClientAsync(progress, _client.Id, null)));
        }

        [Fact]
        public async Task UpdaterFailsOnRefusedLoginAndFallsBackWhenTheServerIsGone()
        {
            StartServer();
            var progress = new ListProgress();
            await Assert.ThrowsAsync<MediaServerAccessException>(() => Updater(Info("wrong")).UpdateClientListAsync(progress));
            Assert.Equal("Login was refused by the server", progress.Reports.Last().Message);

            var updater = Updater(Info());
            // The client is cached first, so there is data to fall back on once the server is
            // stopped.
            await updater.UpdateClientAsync(progress, _client.Id, null);
            _server.Stop();

            Assert.Equal(_client.Id, (await updater.UpdateClientAsync(progress, _client.Id, null)).Node.Id);
            Assert.Equal("HTTP error, retrying update", progress.Reports.Last().Message);
            // With loadExistingOnFailure false the HTTP failure is thrown instead of the cache
            // being used.
            await Assert.ThrowsAsync<HttpRequestException>(() => updater.UpdateClientAsync(progress, _client.Id, null, loadExistingOnFailure: false));
            // No cached client list to fall back on.
            await Assert.ThrowsAsync<ModelException>(() => updater.UpdateClientListAsync(progress));
        }

        [Fact]
        public async Task MediaFileIsDownloadedOnDemandThenServedLocally()
        {
            StartServer();
            var importer = new MediaImporter(Info(), new ClientMediaManagerProvider(new DirectoryInfo(Path.Combine(_dir.FullName, "medias"))),
                new FileDownloader(new CookieHttpClientFactory()));
            // These media were not loaded through ModelLoader, which sets ClientId (see the first
            // test), so it is set here by hand.
            _image.ClientId = _voice.ClientId = _client.Id;

            Assert.False(importer.MediaFormatExists(_image, MediaFormat.Thumb32x32));
            var file = await importer.GetFileAsync(_image, MediaFormat.Thumb32x32);
            Assert.Equal("image", File.ReadAllText(file.FullName));
            Assert.True(importer.MediaFormatExists(_image, MediaFormat.Thumb32x32));
            // The server has no such format of this media (404).
            Assert.Null(await importer.GetFileAsync(_image, CustomMediaFormat.LogoCompact));

            _server.Stop();
            // Once the format is on disk it is returned from there at the same path, even with the
            // server down.
            Assert.Equal(file.FullName, (await importer.GetFileAsync(_image, MediaFormat.Thumb32x32)).FullName);
            // The voice-over was never downloaded, so with the server gone this gives null rather
            // than throwing.
            Assert.Null(await importer.GetFileAsync(_voice, MediaFormat.Original));
        }

        [Fact]
        public async Task ConcurrentDownloadsOfOneUrlAreMerged()
        {
            StartServer();
            var downloader = new FileDownloader(new CookieHttpClientFactory());
            // Format 0 is Original, the only format the voice-over has on the server.
            var url = Info().FileUrl(_voice.Id, 0);
            // Both calls start before either is awaited, so the second joins the download already
            // running.
            var first = downloader.DownloadFileAsync(url);
            var second = downloader.DownloadFileAsync(url);

            // Both calls get the same FileInfo instance, which shows that only one download took
            // place.
            Assert.Same(await first, await second);
            Assert.Equal("voice", File.ReadAllText((await first).FullName));
            (await first).Delete();
            // A finished download is not reused: the URL is downloaded again.
            Assert.Equal("voice", File.ReadAllText((await downloader.DownloadFileAsync(url)).FullName));
            // The voice-over has no format 1. The downloader throws here, whereas the importer
            // gives null for a 404.
            await Assert.ThrowsAsync<HttpRequestException>(() => downloader.DownloadFileAsync(Info().FileUrl(_voice.Id, 1)));
        }

        private async Task<NodeViewModel> StartBatch(ClientMediaManagerProvider clients)
        {
            StartServer();
            var info = Info();
            var client = await Updater(info).UpdateClientAsync(new ListProgress(), _client.Id, null);
            // BatchDownloader is given only a device type, so the importer is set on the shared
            // Env.
            Env.MediaImporter = new MediaImporter(info, clients, new FileDownloader(new CookieHttpClientFactory()));
            return client;
        }

        [Fact]
        public async Task BatchDownloadFetchesTheSubtreesFormatsForTheDevice()
        {
            var clients = new ClientMediaManagerProvider(new DirectoryInfo(Path.Combine(_dir.FullName, "medias")));
            var client = await StartBatch(clients);
            var downloader = new BatchDownloader(DeviceType.Compact);
            var progress = new ListProgress();

            // AllChildren[0] is _first, which reaches _image and _voice through _leaf.
            Assert.True(await downloader.DownloadAllMediaForNodeAsync(progress, client.AllChildren[0], CancellationToken.None));

            var manager = clients.GetMediaManager(_client.Id);
            // Image formats for any or compact devices (46 is not on the server); audio in all formats.
            Assert.Equal(new[] { 1, 35, 44 }, manager.GetMediaFormatIds(_image.Id, 1).OrderBy(i => i));
            Assert.Equal(new[] { 0 }, manager.GetMediaFormatIds(_voice.Id, 1));
            // _other belongs to _second, outside the subtree asked for.
            Assert.False(manager.MediaExists(_other.Id));
            // There are five reports: four image formats present on the server and one voice-over
            // format. None are user-facing.
            Assert.Equal(5, progress.Reports.Count);
            Assert.All(progress.Reports, r => Assert.True(r.DebugOnly));

            var cts = new CancellationTokenSource();
            // Cancelling on the first report stops the run after one report. _other still exists
            // afterwards, so it was fetched before the token stopped the run.
            var cancelling = new ListProgress { OnReport = cts.Cancel };
            await Assert.ThrowsAsync<OperationCanceledException>(() => downloader.DownloadAllMediaForNodeAsync(cancelling, client, cts.Token));
            Assert.Single(cancelling.Reports);
            Assert.True(manager.MediaExists(_other.Id));
        }

        [Fact]
        public async Task BatchDownloadProgressCountsTheFormatsItStepsThrough()
        {
            var client = await StartBatch(new ClientMediaManagerProvider(new DirectoryInfo(Path.Combine(_dir.FullName, "medias"))));
            var progress = new ListProgress();

            // The image steps through eight semantic formats, four of them available; the voice-over one.
            await new BatchDownloader(DeviceType.Compact).DownloadAllMediaForNodeAsync(progress, client.AllChildren[0], CancellationToken.None);

            // Nine formats are counted (eight for the image, one for the voice-over), but only
            // present formats report. The voice-over is step 8 of 9, so the last report is 8/9,
            // not 1.
            Assert.Equal(0, progress.Reports[0].Progress);
            Assert.Equal(8.0 / 9, progress.Reports.Last().Progress);
        }
    }
}

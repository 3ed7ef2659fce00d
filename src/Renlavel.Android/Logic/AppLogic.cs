/*
 * Owns a lazily built root view model and wraps the Updater and BatchDownloader services fetched
 * from GlobalContainer. The client list and single-client updates put their results into the root
 * view model through ReplaceClient. Without an active connection the updater is told to skip
 * downloading. Each Try method catches every exception, reports its message through progress when
 * one was given, and returns null or false.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Fluid.Common;
using Fluid.Logging;

using Cydanor.Media.Loading;
using Cydanor.Media.ViewModels;

using Renlavel.Android.ViewModels;

namespace Renlavel.Android.Logic
{
    public class AppLogic
    {
        private static readonly ILogger s_log = GlobalContainer.GetInstance<ILogger>();

        private RootViewModel _rootViewModel;

        /// <summary>
        /// Built on first access and reused on every later access.
        /// </summary>
        public RootViewModel RootViewModel => _rootViewModel ?? (_rootViewModel = new RootViewModel());

        public T FindNodeViewModel<T>(Predicate<T> predicate)
            where T:NodeViewModel
        {
            // Returns null early only when AllChildren is non-null and empty. A null AllChildren
            // falls through to the descendant search.
            if (RootViewModel.AllChildren != null && RootViewModel.AllChildren.Any() == false)
                return null;
            
            // FirstOrDefault yields null when no node satisfies the predicate.
            return RootViewModel.GetDescendantsIncludingSelf(false, predicate).FirstOrDefault();
        }

        public async Task<RootViewModel> TryClientListUpdateAsync( TimeSpan? expirationInterval, bool hasActiveConnection,
            IProgress<UpdateProgressInfo> progress = null)
        {
            try
            {
                var updater = GlobalContainer.GetInstance<Updater>();
                // A new Progress is passed when the caller gave none, so the updater always
                // receives a reporter. forceSkip is true exactly when there is no active
                // connection.
                var models = await updater.UpdateClientListAsync(
                    progress: progress ?? new Progress<UpdateProgressInfo>(),
                    forceSkip: !hasActiveConnection, 
                    expirationInterval: expirationInterval);

                // Cast throws InvalidCastException if any model isn't a ClientViewModel. The catch
                // below then reports the error and returns null, with clients before the bad one
                // already replaced.
                models.Cast<ClientViewModel>().ToList()
                    .ForEach(c => { RootViewModel.ReplaceClient(c); });
                
                return RootViewModel;
            }
            catch (Exception e)
            {
                // progress is null when the caller passed none; the failure then goes unreported.
                progress?.Report(e.Message, 0, false);
                return null;
            }
        }

        public async Task<ClientViewModel> TryClientUpdateAsync(Guid clientId, TimeSpan? expirationInterval, bool hasActiveConnection,
            IProgress<UpdateProgressInfo> progress = null)
        {
            try
            {
                var updater = GlobalContainer.GetInstance<Updater>();
                // requiredModules is null here, and data download is skipped when there is no
                // active connection.
                var client = await updater.UpdateClientAsync(
                    progress: progress ?? new Progress<UpdateProgressInfo>(),
                    clientId: clientId,
                    requiredModules: null,
                    expirationInterval: expirationInterval,
                    forceSkipDataDownload: !hasActiveConnection);

                // "as" gives null when the updater's result isn't a ClientViewModel. That null is
                // passed to ReplaceClient and returned.
                var updatedClient= client as ClientViewModel;
                RootViewModel.ReplaceClient(updatedClient);

                return updatedClient;
            }
            catch (Exception e)
            {
                progress?.Report(e.Message, 0, false);
                return null;
            }
        }

        public async Task<bool> TryBatchDownloadAsync(NodeViewModel node, CancellationToken ct,
            IProgress<UpdateProgressInfo> progress = null)
        {
            try
            {
                BatchDownloader downloader = GlobalContainer.GetInstance<BatchDownloader>();
                
                // loadExistingOnFailure is always true here; media already stored locally are reused.
                return await downloader.DownloadAllMediaForNodeAsync(progress ?? new Progress<UpdateProgressInfo>(), node, ct, loadExistingOnFailure: true);
            }
            catch (Exception e)
            {
                progress?.Report(e.Message, 0, false);
                // Any exception ends here with false, including a cancellation through ct if it is
                // raised as an exception.
                return false;
            }
        }
    }
}

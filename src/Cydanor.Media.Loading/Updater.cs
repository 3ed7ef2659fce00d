/*
 * Keeps local XML copies of the client list and of each client's data in a data folder, and loads
 * view models from them. When forced, offline or still fresh, an update loads the existing file.
 * Otherwise it logs in and downloads into a file named like the existing one plus .new. It loads
 * that file, and only then moves it over the existing one. One HttpClient with its own cookie
 * container serves both the login post and the download that follows it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.FileSystem;
using Fluid.Logging;
using Cydanor.Media.ViewModels;

namespace Cydanor.Media.Loading
{
    public sealed class Updater
    {
        private static readonly ILogger s_log = LoggerManager.GetLogger<Updater>();

        private readonly IServerInfoProvider _serverInfoProvider;
        private readonly IModelLoader _modelLoader;

        private readonly DirectoryInfo _dataFolder;
        private readonly HttpClient _httpClient;

        public Updater(IServerInfoProvider serverInfoProvider, IModelLoader modelLoader, DirectoryInfo dataFolder)
        {
            _serverInfoProvider = serverInfoProvider;
            _modelLoader = modelLoader;
            _dataFolder = dataFolder;

            // Created once per Updater and used for every login and download it makes.
            _httpClient = CookieHttpClientFactory.CreateClientWithOwnCookieContainer();

            // The folder must exist before files are downloaded into it.
            CreateDataDirectoryIfNecessary();
        }

        public async Task<IEnumerable<NodeViewModel>> UpdateClientListAsync(IProgress<UpdateProgressInfo> progress,
            bool forceSkip = false, TimeSpan? expirationInterval = null, bool loadExistingOnFailure = true)
        {
            var url = _serverInfoProvider.ClientsUrl();

            // The list lives in Clients.xml; downloads go to Clients.xml.new beside it.
            var existingFile = _dataFolder.GetFile("Clients.xml");
            var newFile = FileSystemInstance.Current.GetFile(existingFile.FullName + ".new");

            if (forceSkip || ShouldSkipDataDownload(_serverInfoProvider, existingFile, expirationInterval))
            {
                return await LoadViewModels();
            }
            return await UpdateDataAsync(progress, url, existingFile, newFile, loadExistingOnFailure, file => _modelLoader.LoadClientListAsync(file));
        }

        /// <summary>
        /// Reads Clients.xml without contacting the server; a missing or unreadable file surfaces
        /// as ModelException from the loader.
        /// </summary>
        public async Task<IEnumerable<NodeViewModel>> LoadViewModels()
        {
            FileInfo file = _dataFolder.GetFile("Clients.xml");
            return await _modelLoader.LoadClientListAsync(file);
        }

        public async Task<NodeViewModel> UpdateClientAsync(IProgress<UpdateProgressInfo> progress,
            Guid clientId, List<Guid> requiredModules, TimeSpan? expirationInterval = null,
            bool forceSkipDataDownload = false, bool loadExistingOnFailure = true)
        {
            var url = _serverInfoProvider.ClientUrl(clientId);

            var existingFile = _dataFolder.GetFile("Data-{0}.xml".Formatted(clientId));
            var newFile = FileSystemInstance.Current.GetFile(existingFile.FullName + ".new");

            if (forceSkipDataDownload || ShouldSkipDataDownload(_serverInfoProvider, existingFile, expirationInterval))
            {
                return await _modelLoader.LoadClientAsync(existingFile, requiredModules);
            }
            return await UpdateDataAsync(progress, url, existingFile, newFile, loadExistingOnFailure,
                file => _modelLoader.LoadClientAsync(file, requiredModules));
        }


        /// <summary>
        /// Reports 0.25, 0.5, 0.75 and 1 as it logs in, downloads, loads and moves the file. A
        /// refused login is rethrown as is. An HttpRequestException, from the download or from a
        /// non-success login status, falls back to loading the existing file unless
        /// loadExistingOnFailure is false. Any other failure, such as the new file not loading,
        /// deletes the new file and rethrows.
        /// </summary>
        private async Task<T> UpdateDataAsync<T>(
            IProgress<UpdateProgressInfo> progress, Uri dataUrl, FileInfo existingFile, FileInfo newFile,
            bool loadExistingOnFailure, Func<FileInfo, Task<T>> loadingOperation)
        {
            try
            {
                var loginUrl = _serverInfoProvider.LoginUrl;
                ReportProgress(progress, "Logging in at {0}".Formatted(loginUrl.BaseUrl()), 0.25);
                await LoginAsync(loginUrl);

                ReportProgress(progress, "Downloading data from {0}".Formatted(dataUrl), 0.5);
                await _httpClient.GetFileAsync(dataUrl, newFile);

                ReportProgress(progress, "Loading data from local file {0}".Formatted(newFile.DirectoryName), 0.75);
                var data = await loadingOperation(newFile);

                // Moving only after a successful load means the existing file is only ever
                // replaced by data that loaded.
                await newFile.MoveAsync(existingFile);
                ReportProgress(progress, "Finished loading data from file {0}".Formatted(newFile), 1);
                
                return data;
            }
            catch (MediaServerAccessException)
            {
                ReportProgress(progress, "Login was refused by the server");
                throw;
            }
            catch (HttpRequestException)
            {
                ReportProgress(progress, "HTTP error, retrying update");
                if (!loadExistingOnFailure)
                {
                    throw;
                }
                // If no existing file was ever stored, this load fails too and its ModelException
                // propagates.
                return await loadingOperation(existingFile);
            }
            catch (Exception e)
            {
                ReportProgress(progress, "Could not load client data ({0})".Formatted(e.GetType().Name));
                newFile.Delete();
                throw;
            }
        }

        private void ReportProgress(IProgress<UpdateProgressInfo> progress, string message, double? ratio = null)
        {
            s_log.InfoFormat(message);
            progress.Report(message, ratio, true);
        }

        /// <summary>
        /// Success needs a success status and a body of exactly OK. A non-success status throws
        /// HttpRequestException from EnsureSuccessStatusCode, which the caller treats as a network
        /// failure. A success status with any other body throws MediaServerAccessException.
        /// </summary>
        private async Task LoginAsync(Uri loginUrl)
        {
            var response = await _httpClient.PostAsync(loginUrl, _serverInfoProvider.LoginContent);
            string content = await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
            if (content != "OK")
            {
                throw new MediaServerAccessException("Login failed at " + loginUrl.BaseUrl());
            }
        }

        private void CreateDataDirectoryIfNecessary()
        {
            if (!_dataFolder.Exists)
            {
                _dataFolder.Create();
            }
        }

        /// <summary>
        /// Offline mode always skips. Online, it skips only when an interval is given and the file
        /// exists and was written less than that interval ago. With one hour, a file written 20
        /// minutes ago is kept, while one written 90 minutes ago is downloaded again. Without an
        /// interval, an online update always downloads.
        /// </summary>
        private bool ShouldSkipDataDownload(IServerInfoProvider serverInfoProvider, FileInfo dataFile, TimeSpan? expirationInterval)
        {
            if (!serverInfoProvider.IsOnline)
            {
                s_log.InfoFormat("Skipping data download because we are in offline mode");
                return true;
            }
            if (expirationInterval != null && dataFile.Exists && DateTime.UtcNow - dataFile.LastWriteTimeUtc < expirationInterval.Value)
            {
                s_log.InfoFormat("Skipping data download because the local data is younger than {0}", expirationInterval);
                return true;
            }
            return false;
        }
    }
}

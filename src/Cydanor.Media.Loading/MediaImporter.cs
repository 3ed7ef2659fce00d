/*
 * Gets local files for media formats. It first looks in the client's media manager, downloads the
 * file through the file downloader if it is missing, and then imports the download into the
 * manager. Errors from the download or the import are logged and returned as null instead of being
 * thrown.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.FileSystem;
using Fluid.Logging;
using Cydanor.Media.Models;
using Cydanor.Media.Provider;

namespace Cydanor.Media.Loading
{
	public class MediaImporter : IMediaImporter
	{
		private static readonly ILogger s_log = LoggerManager.GetLogger<MediaImporter>();

		private readonly IServerInfoProvider _serverInfoProvider;

		private readonly IClientMediaManagerProvider _clientMediaManagerProvider;

		private readonly IFileDownloader _fileDownloader;

		public MediaImporter(IServerInfoProvider serverInfoProvider, IClientMediaManagerProvider clientMediaManagerProvider, IFileDownloader fileDownloader)
		{
			_serverInfoProvider = serverInfoProvider;
			_clientMediaManagerProvider = clientMediaManagerProvider;
			_fileDownloader = fileDownloader;
		}

		public async Task<FileInfo> GetFileAsync(MediaData media, MediaFormat format)
		{
			// ClientId must be set: reading Value on an empty nullable throws, and this line is
			// outside the try, so that exception reaches the caller.
			var mediaManager = _clientMediaManagerProvider.GetMediaManager(media.ClientId.Value);

			// Check if the media format already exists locally
			if (mediaManager.MediaFormatExists(media.Id, media.Revision, format.Id))
			{
				return mediaManager.GetFile(media.Id, format.Id);
			}

			// retrieve the file
			var fileUrl = _serverInfoProvider.FileUrl(media.Id, format.Id);

			try
			{
				var downloadedFile = await _fileDownloader.DownloadFileAsync(fileUrl);

				// it may happen that the media semantic is already there; dismiss downloaded file in that
				// case
				if (mediaManager.MediaFormatExists(media.Id, media.Revision, format.Id))
				{
					return mediaManager.GetFile(media.Id, format.Id);
				}

				// Import the file
				var importSource = new MoveFileImportSource(downloadedFile);
				return await mediaManager.ImportAsync(media.Id, media.Revision, format.Id, importSource);
			}
			catch (Exception e)
			{
				s_log.Error("Could not download file {0} ".Formatted(fileUrl), e);
				return null;
			}
		}

		public bool MediaFormatExists(MediaData media, MediaFormat format)
		{
			// Media without a client id are reported as missing without asking any media manager.
			if (media.ClientId != null)
			{
				var mediaManager = _clientMediaManagerProvider.GetMediaManager(media.ClientId.Value);
				if (mediaManager.MediaFormatExists(media.Id, media.Revision, format.Id))
				{
					return true;
				}
			}

			return false;
		}
	}
}

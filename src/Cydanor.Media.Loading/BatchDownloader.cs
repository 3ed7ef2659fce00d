/*
 * Downloads the media files of a node tree one file at a time through the registered media
 * importer, logging and reporting progress before each file. Progress is the count of formats
 * already stepped through, divided by the count of all non-deprecated formats. Cancellation is
 * checked before the work starts, before each media item and before each format.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Fluid.Logging;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;

namespace Cydanor.Media.Loading
{
	public sealed class BatchDownloader
	{
		private readonly DeviceType _deviceType;
		
		private static readonly ILogger s_log = LoggerManager.GetLogger<BatchDownloader>();
		
		private readonly IMediaImporter _mediaImporter;

		public BatchDownloader(DeviceType deviceType)
		{
			_deviceType = deviceType;
			// The importer comes from the global container when the object is built, so it must
			// already be registered by then.
			_mediaImporter = Fluid.Common.GlobalContainer.GetInstance<IMediaImporter>();
		}

		public async Task<bool> DownloadAllMediaForNodeAsync(IProgress<UpdateProgressInfo> progress, NodeViewModel root, CancellationToken ct, bool loadExistingOnFailure = true)
		{
			if (ct.IsCancellationRequested)
			{
				ct.ThrowIfCancellationRequested();
			}

			// The root node is added after its descendants, so its own media are handled last.
			var nodes = root.AllDescendants.Select(x => x.Node).ToList();
			nodes.Add(root.Node);
			
			var medias = nodes.SelectMany(n => n.Medias).ToList();

			var index = 0;

			// count totals what index steps through: each media's non-deprecated semantic formats.
			var count = 0;
			
			medias.ForEach(item =>
			{
				count += item.MediaSemantic.Formats.Count(f => !(f is DeprecatedMediaFormat));
			});

		
			foreach (var media in medias)
			{
				if (ct.IsCancellationRequested)
				{
					ct.ThrowIfCancellationRequested();
				}

				// The ratio is taken once per media item, so all of its formats report the same
				// value. For example, with two media items of three formats each, count is 6 and
				// every format of the second item reports 3/6 = 0.5.
				double progressRatio = ((double)index) / count;

				var mediaFormats = media.MediaSemantic.Formats.Where(f => !(f is DeprecatedMediaFormat));

				// audio and video files are downloaded in all formats
				if (media.MediaSemantic.Equals(MediaSemantic.CustomVoiceOver) || media.MediaSemantic.Equals(MediaSemantic.AutomaticVoiceOver)
				|| media.MediaType.Equals(MediaType.Audio) || media.MediaType.Equals(MediaType.Video))
				{
					foreach (var format in mediaFormats)
					{
						if (ct.IsCancellationRequested)
						{
							ct.ThrowIfCancellationRequested();
						}

						if (media.MediaType.Equals(MediaType.Video))
						{
							// ignore original formats
							if (format.Name != "Original")
							{
								await GetFile(progress, media, format, progressRatio);
							}
						}
						else
						{
							await GetFile(progress, media, format, progressRatio);
						}
						
						// The index goes up even for skipped "Original" video formats, so it stays
						// in step with count.
						index++;
					}


					// Voice-over, audio and video media never reach the device-filtered image loop
					// below.
					continue;
				}

				// Get all formats corresponding with device type
				foreach (var format in mediaFormats)
				{
					if (ct.IsCancellationRequested)
					{
						ct.ThrowIfCancellationRequested();
					}

					// Formats that are not image formats are counted, but they are never
					// downloaded here.
					var imageFormat = format as ImageMediaFormat;
					// An image format is downloaded only if it is marked for any device or for the
					// device type given to the constructor.
					if (imageFormat != null && (imageFormat.DeviceType.Equals(DeviceType.Any) || imageFormat.DeviceType.Equals(_deviceType)))
					{
						await GetFile(progress, media, format, progressRatio);
					}

					index++;
				}
			}

			// The method returns true once the loop finishes, whatever the individual imports
			// returned. Cancellation ends it with an exception instead.
			return true;
		}

		private async Task<bool> GetFile(IProgress<UpdateProgressInfo> progress, MediaData media, MediaFormat format, double ratio)
		{
			string message = string.Format("Batch Downloading Media {0} ({1})", media.Id, format.Name);
			// The message is reported before the import is awaited, so the ratio shows the
			// position of the file that is starting.
			ReportProgress(progress, message, ratio);
			await _mediaImporter.GetFileAsync(media, format);
			return true;
		}
		
		private void ReportProgress(IProgress<UpdateProgressInfo> progress, string message, double? ratio = null)
		{
			s_log.InfoFormat(message);
			// Every message is marked debug-only.
			progress.Report(message, ratio, true);
		}
	}
}

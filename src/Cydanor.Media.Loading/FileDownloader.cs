/*
 * Runs file downloads one at a time. A caller queues a URL and awaits a completion source, while a
 * background loop started in the constructor takes entries, downloads each to a temporary file and
 * completes every waiter. A request for a URL that is already queued or being downloaded joins
 * that entry instead of adding a new one.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.FileSystem;
using Fluid.Logging;

namespace Cydanor.Media.Loading
{
	public class FileDownloader : IFileDownloader
	{
		private static readonly ILogger s_log = LoggerManager.GetLogger<FileDownloader>();

		private readonly IHttpClientFactory _httpClientFactory;

		private FileDownloadEntry _currentEntry;
		
		private readonly FileDownloadEntryQueue _queue = new FileDownloadEntryQueue();

		public FileDownloader(IHttpClientFactory httpClientFactory)
		{
			_httpClientFactory = httpClientFactory;

			Task.Run(ProcessQueue);
		}

		public async Task<FileInfo> DownloadFileAsync(Uri url)
		{
			var source = new TaskCompletionSource<FileInfo>();

			var existingEntry = ExistingEntryForUrl(url);

			// AddCompletionSource returns false when the entry finished between the lookup and the
			// join. A fresh entry is then queued.
			if (existingEntry != null && existingEntry.AddCompletionSource(source))
			{
				// reuse existing download
				s_log.InfoFormat("Existing Entry {0} ", url);
			}
			else
			{
				_queue.Enqueue(new FileDownloadEntry(url, source));
				s_log.InfoFormat("Require Download Entry {0} ", url);
			}

			return await source.Task;
		}

		private FileDownloadEntry ExistingEntryForUrl(Uri url)
		{
			var existing = _queue.ExistingEntryForUrl(url);
			if (existing != null)
			{
				return existing;
			}

			// Queued entries are checked first, then the entry currently being downloaded.
			if (_currentEntry != null && _currentEntry.Url == url)
			{
				return _currentEntry;
			}

			return null;
		}
		
		private async Task ProcessQueue()
		{
			while (true)
			{
				// The loop never exits. It polls the queue every 50 ms and handles at most one
				// entry per pass.
				if (_queue.Count > 0)
				{
					_currentEntry = _queue.Dequeue();
					
					var httpClient = _httpClientFactory.CreateClient();

					var tempFile = FileSystemInstance.Current.GetTempFile();

					var url = _currentEntry.Url;
					
					try
					{
						await httpClient.GetFileAsync(url, tempFile);
						s_log.InfoFormat("Downloaded file from {0} ", url);
						_currentEntry.CompleteWithResult(tempFile);
					}
					catch (Exception e)
					{
						s_log.Error("Failed to download file from {0} ".Formatted(url), e);
						// The exception reaches every waiter through its task, so awaiting
						// DownloadFileAsync rethrows it.
						_currentEntry.CompleteWithException(e);
					}
				}

				await Task.Delay(50);
			}
		}
	}
}

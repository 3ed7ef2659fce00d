/*
 * Holds one URL being downloaded and all the completion sources that are waiting for it, so
 * several callers can share one download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Cydanor.Media.Loading
{
	class FileDownloadEntry
	{
		public Uri Url { get; set; }

		private List<TaskCompletionSource<FileInfo>> _completionSources { get; set; }

		/// <summary>
		/// This flag is set under the same lock before results are delivered, so no waiter can be
		/// added after the others have been completed.
		/// </summary>
		private bool _completed;

		public FileDownloadEntry(Uri url, TaskCompletionSource<FileInfo> source)
		{
			Url = url;
			_completionSources = new List<TaskCompletionSource<FileInfo>> { source };
		}

		/// <summary>
		/// False if the entry has already completed; the caller then needs a download of its own.
		/// </summary>
		public bool AddCompletionSource(TaskCompletionSource<FileInfo> source)
		{
			lock (_completionSources)
			{
				if (_completed)
				{
					return false;
				}
				_completionSources.Add(source);
				return true;
			}
		}

		public void CompleteWithResult(FileInfo tempFile)
		{
			lock (_completionSources)
			{
				_completed = true;
				// Every waiter gets the same FileInfo. Each entry is meant to be completed once,
				// because SetResult and SetException throw on a source that is already completed.
				_completionSources.ForEach(s => s.SetResult(tempFile));
			}
		}

		public void CompleteWithException(Exception e)
		{
			lock (_completionSources)
			{
				_completed = true;
				_completionSources.ForEach(s => s.SetException(e));
			}
		}
	}
}

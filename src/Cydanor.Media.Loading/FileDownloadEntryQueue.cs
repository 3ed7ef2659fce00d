/*
 * A list of pending download entries in which every operation runs under one lock object. Dequeue
 * takes the entry added most recently.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cydanor.Media.Loading
{
	class FileDownloadEntryQueue
	{
		private readonly object SyncRoot = new object();

		private readonly List<FileDownloadEntry> _entries = new List<FileDownloadEntry>();

		public int Count
		{
			get
			{
				lock (SyncRoot)
				{
					return _entries.Count;
				}
			}
		}

		public void Enqueue(FileDownloadEntry newEntry)
		{
			lock (SyncRoot)
			{
				_entries.Add(newEntry); 
			}
		}

		public FileDownloadEntry Dequeue()
		{
			lock (SyncRoot)
			{
				// When the list is empty, LastOrDefault gives null, Remove finds nothing to
				// remove, and null is returned.
				var entry = _entries.LastOrDefault();
				_entries.Remove(entry);
				return entry;
			}
		}

		public FileDownloadEntry ExistingEntryForUrl(System.Uri url)
		{
			lock (SyncRoot)
			{
				// Uri == compares the URIs by value, so two separate Uri objects with the same
				// address match.
				return _entries.FirstOrDefault(e => e.Url == url);
			}
		}
	}
}

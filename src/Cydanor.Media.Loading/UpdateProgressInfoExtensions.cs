/*
 * Wraps a message, an optional ratio and a debug-only flag into an UpdateProgressInfo and reports
 * it.
 */
using System;

namespace Cydanor.Media.Loading
{
	public static class UpdateProgressInfoExtensions
	{
		public static void Report(this IProgress<UpdateProgressInfo> instance, string message, double? progress = null, bool debugOnly = false)
		{
			instance.Report(new UpdateProgressInfo(message, progress, debugOnly));
		}
	}
}

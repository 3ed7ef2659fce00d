/*
 * Extension methods that pass media file requests on to the IMediaImporter, resolved from the
 * global container on each call.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Fluid.Common;
using Cydanor.Media.Models;

namespace Cydanor.Media.Loading
{
	public static class MediaExtensions
	{
		public static async Task<Uri> GetFileUrlAsync(this MediaData media, MediaFormat format)
		{
			var file = await media.GetFileAsync(format);
			// A null file gives a null URI. Otherwise the file's full path is wrapped in a Uri.
			return file == null? null: new Uri(file.FullName, UriKind.RelativeOrAbsolute);
		}

		public static async Task<FileInfo> GetFileAsync(this MediaData media, MediaFormat format)
		{
			return await GlobalContainer.GetInstance<IMediaImporter>().GetFileAsync(media, format);
		}
		
		public static bool MediaFormatExists(this MediaData media, MediaFormat format)
		{
			return GlobalContainer.GetInstance<IMediaImporter>().MediaFormatExists(media, format);
		}
	}
}

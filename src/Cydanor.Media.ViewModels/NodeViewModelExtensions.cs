/*
 * Reads time spans from a node's text fields, written either as plain seconds or as
 * colon-separated clock values. The required, optional and multi-line readers fetch the text for a
 * semantic and pass trimmed pieces to one shared parser. The parser throws FormatException on text
 * it cannot read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Fluid.Common;

using Cydanor.Media.Models;
using System.Globalization;

namespace Cydanor.Media.ViewModels
{
	public static class NodeViewModelExtensions
	{
		public static TimeSpan GetTimeSpan(this NodeViewModel model, TextSemantic textSemantic)
		{
			var time = model.GetOptionalTimeSpan(textSemantic);

			if (!time.HasValue)
			{
				// Blank or whitespace-only text counts as missing here, just as an unset field
				// does.
				throw new Exception("Missing '{0}' in node: {1}".Formatted(textSemantic.Name, model.Node.DisplayTitle));
			}

			return time.Value;
		}

		public static TimeSpan? GetOptionalTimeSpan(this NodeViewModel model, TextSemantic textSemantic)
		{
			var text = model.Node.GetString(textSemantic);

			if (string.IsNullOrWhiteSpace(text))
			{
				return null;
			}

			return ParseTimeSpan(model, text.Trim());
		}

		public static List<TimeSpan> GetTimeSpans(this NodeViewModel model, TextSemantic textSemantic)
		{
			// Blank text gives null rather than an empty list.
			var text = model.Node.GetString(textSemantic)?.Trim();

			if (string.IsNullOrWhiteSpace(text))
			{
				return null;
			}

			// Splitting on both CR and LF with empty entries dropped turns either kind of line
			// break into one entry per line.
			return text
				.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(l => ParseTimeSpan(model, l))
				.ToList();
		}

		private static TimeSpan ParseTimeSpan(NodeViewModel model, string text)
		{
			double seconds;

			// Plain numbers are seconds, read with invariant culture, so "90.5" is 90.5 seconds
			// whatever the UI culture; a comma is no separator, so "1,5" is malformed.
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				return TimeSpan.FromSeconds(seconds);
			}

			if (!text.Contains(":"))
			{
				throw new FormatException("Malformed time span: '{0}' in node: {1}".Formatted(text, model.Node.DisplayTitle));
			}

			// The last two parts are minutes and seconds, a third before them hours, so "1:30"
			// gives 90 seconds and "1:30:15" gives 5415.
			var parts = text.Split(':');

			// Each part may be fractional, so "1.5:00" gives 90 seconds. A part that doesn't parse
			// throws FormatException from double.Parse.
			var hours = parts.Length > 2 ? double.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture) : 0;
			var minutes = double.Parse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
			seconds = double.Parse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture);

			return TimeSpan.FromSeconds((hours * 60 + minutes) * 60 + seconds);
		}
	}
}

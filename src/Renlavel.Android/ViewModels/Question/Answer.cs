/*
 * Wraps an answer node and gives its title. The good and bad answer types derive from it, so
 * questions can collect both kinds.
 */
using Fluid.Android;
using Fluid.Localization;
using Renlavel.Android.Extensions;
using Custom.Media.Common;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels.Question 
{
	public class Answer : RenlavelNodeViewModel
	{
		[Localizable]
		public string Title => Node.GetString(TextSemantic.Title);

		public Answer(NodeData node)
			: base(node)
		{
		}
	}
}

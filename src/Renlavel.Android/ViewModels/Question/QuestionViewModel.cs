/*
 * Extends an item with its answers, gathered from all descendants in the same way as
 * QuestionAnswersViewModel. It also gives the bad-answer and good-answer message strings read from
 * the node.
 */
using System.Collections.Generic;
using System.Linq;
using Fluid.Localization;
using Renlavel.Android.Extensions;
using Custom.Media.Common;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels.Question 
{
	public class QuestionViewModel : ItemViewModel
	{
		public List<Answer> Answers => AllDescendants.Where(c => c is Answer).Cast<Answer>().ToList();
		[Localizable]
		public virtual string BadAnswerMessage => Node.GetString(CustomTextSemantic.BadAnswerMessage);
		[Localizable]
		public virtual string GoodAnswerMessage => Node.GetString(CustomTextSemantic.GoodAnswerMessage);

		public QuestionViewModel(NodeData node)
			: base(node)
		{
		}
	}
}

/*
 * Puts every Answer found anywhere among the node's descendants, good and bad subclasses included,
 * into a new list on each read.
 */
using System.Collections.Generic;
using System.Linq;
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels.Question 
{
	public class QuestionAnswersViewModel : RenlavelNodeViewModel
	{
		public List<Answer> Answers => AllDescendants.Where(c => c is Answer).Cast<Answer>().ToList();

		public QuestionAnswersViewModel(NodeData node)
			: base(node)
		{
		}
	}
}

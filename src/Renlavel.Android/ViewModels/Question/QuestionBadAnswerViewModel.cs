/*
 * Marks an answer node as bad by its type alone and adds nothing to Answer.
 */
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels.Question 
{
	public class QuestionBadAnswerViewModel : Answer
	{
		public QuestionBadAnswerViewModel(NodeData node)
			: base(node)
		{
		}
	}
}

/*
 * Marks an answer node as good by its type alone and adds nothing to Answer.
 */
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels.Question 
{
	public class QuestionGoodAnswerViewModel : Answer
	{
		public QuestionGoodAnswerViewModel(NodeData node)
			: base(node)
		{
		}
	}
}

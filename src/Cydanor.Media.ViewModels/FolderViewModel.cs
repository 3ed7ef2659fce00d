/*
 * Exposes a folder node to views, adding only its title, which it reads from the node's Title
 * text.
 */
using System.Text;

using Cydanor.Media.Models;

namespace Cydanor.Media.ViewModels
{
	public class FolderViewModel : NodeViewModel
	{
		public FolderViewModel(NodeData node) : base(node)
		{
		}

		public virtual string Title { get { return Node.GetString(TextSemantic.Title); } }
	}
}

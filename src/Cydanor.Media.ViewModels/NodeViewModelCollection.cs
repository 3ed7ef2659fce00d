/*
 * Holds node view models in a list that raises change notifications for bound views.
 */
using System.Collections.ObjectModel;
using Cydanor.Media.ViewModels;

namespace Cydanor.Media.ViewModels
{
	public class NodeViewModelCollection : ObservableCollection<NodeViewModel>
	{
		public NodeViewModelCollection() : base()
		{
		}
	}
}

/*
 * Root view model over a node that carries only the root semantic id; ReplaceClient swaps clients
 * into its children.
 */
using System.Linq;
using Custom.Media.Common;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels
{
	public class RootViewModel : RenlavelNodeViewModel
	{
		public RootViewModel()
			: base(new NodeData { SemanticId = NodeSemantic.Root.Id })
		{
		}

		public void ReplaceClient(ClientViewModel newClient)
		{
            // Removes every child with the new client's node id, adds the new client, then sorts
            // the children again by Order.
            AllChildren.RemoveAll(c => c.Node.Id == newClient.Node.Id);
            AllChildren.Add(newClient);
            AllChildren = AllChildren.OrderBy(c => c.Node.Order).ToList();
		}
	}
}

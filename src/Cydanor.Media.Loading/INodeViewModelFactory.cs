/*
 * Declares a contract that tests node data and builds a node view model from it.
 */
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;

namespace Cydanor.Media.Loading
{
    public interface INodeViewModelFactory
    {
        bool TryGetType(NodeData node);
        NodeViewModel Create(NodeData node);
    }
}

/*
 * Maps each NodeSemantic to the NodeViewModel type that represents it and creates instances
 * through GlobalContainer. Tag, Folder and Generic are mapped by default. A subclass can call Map
 * to add or replace entries, since a later Map for the same semantic overwrites the earlier one.
 */
using System;
using System.Collections.Generic;
using Fluid.Common;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;

namespace Cydanor.Media.Loading
{
    public class NodeViewModelFactory : INodeViewModelFactory
    {
        private readonly Dictionary<NodeSemantic, Type> _semanticsToTypes = new Dictionary<NodeSemantic, Type>();

        public NodeViewModelFactory()
        {
            Map<TagViewModel>(NodeSemantic.Tag);
            Map<FolderViewModel>(NodeSemantic.Folder);
            Map<NodeViewModel>(NodeSemantic.Generic);
        }

        protected void Map<T>(NodeSemantic nodeSemantic) where T : NodeViewModel
        {
            _semanticsToTypes[nodeSemantic] = typeof(T);
        }

        /// <summary>
        /// Returns null for an unmapped semantic; otherwise the container builds the mapped type
        /// with the node supplied.
        /// </summary>
        public virtual NodeViewModel Create(NodeData node)
        {
            Type type;
            if (!_semanticsToTypes.TryGetValue(node.Semantic, out type))
                return null;

            return (NodeViewModel)GlobalContainer.With(node).GetInstance(type);
        }

        public virtual bool TryGetType(NodeData node)
        {
            Type type;
            return _semanticsToTypes.TryGetValue(node.Semantic, out type);
        }
    }
}

/*
 * Turns flat lists of node data into trees of view models. BuildClient stamps the client id onto
 * nodes, texts and media. It links children to parents by ParentId, resolves tag relations within
 * the same node set, picks the single client node and can keep only the required top-level
 * modules. It then builds the view models recursively and attaches tag view models.
 * BuildClientList builds one tree per given node without relinking anything, giving each root node
 * its own Id as client id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fluid.Common;
using Fluid.Logging;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;

namespace Cydanor.Media.Loading
{
	public class ModelBuilder
	{
		private static readonly ILogger s_log = LoggerManager.GetLogger<ModelBuilder>();

		private readonly INodeViewModelFactory _nodeViewModelFactory;

		public ModelBuilder(INodeViewModelFactory nodeViewModelFactory)
		{
			_nodeViewModelFactory = nodeViewModelFactory;
		}

		public IEnumerable<NodeViewModel> BuildClientList(List<NodeData> nodes)
		{
			var clients = nodes.Select(CreateViewModelForNodeTree).ToList();
			clients.ForEach(c => RestoreProperties(c.Node.Id, new List<NodeData> {c.Node}));
			return clients;
		}

		public NodeViewModel BuildClient(Guid clientId, List<NodeData> nodes, List<Guid> requiredModules = null)
		{
			RestoreProperties(clientId, nodes);
			var nodeIndex = IndexNodesById(nodes);
			// ResolveParents must run before GetClientNode and the module filter, because it
			// replaces every node's Children list.
			ResolveParents(nodeIndex, GroupByParentId(nodes));
			ResolveTags(nodeIndex);

			var clientNode = GetClientNode(nodeIndex);

			if (requiredModules != null)
			{
				// Only the client's direct children are filtered. Because the view models are
				// built afterwards, modules that were removed get no view models and no tags.
				clientNode.Children = clientNode.Children.Where(child => requiredModules.Contains(child.Id)).ToList();
			}

			var client = CreateViewModelForNodeTree(clientNode);

			var allTags = client.GetDescendants<TagViewModel>();
			AddTagsAccordingToInternalRelations(client, allTags);

			return client;
		}

		private static void RestoreProperties(Guid clientId, List<NodeData> nodes)
		{
			nodes.ForEach(n =>
			{
				n.ClientId = clientId;
				n.Texts.ForEach(t => t.ClientId = clientId);
				n.Medias.ForEach(m => m.ClientId = clientId);
			});
		}

		private Dictionary<Guid, NodeData> IndexNodesById(List<NodeData> nodes)
		{
			// ToDictionary throws if two nodes share an Id.
			return nodes.ToDictionary(n => n.Id);
		}

		private NodeData GetClientNode(Dictionary<Guid, NodeData> nodeIndex)
		{
			// Single throws unless exactly one node has the Client semantic.
			return nodeIndex.Values.Single(n => n.Semantic == NodeSemantic.Client);
		}

		private List<IGrouping<Guid, NodeData>> GroupByParentId(List<NodeData> nodes)
		{
			var nodesWithParent = nodes.Where(n => n.ParentId != null);
			return nodesWithParent.GroupBy(n => n.ParentId.Value).ToList();
		}

		private void ResolveParents(Dictionary<Guid, NodeData> indexedNodes, List<IGrouping<Guid, NodeData>> nodesGroupedByParentId)
		{
			foreach (var node in indexedNodes.Values)
			{
				// Every node's Children list is reset first, so earlier links are dropped and
				// nodes without children end up with an empty list.
				node.Children = new List<NodeData>();
			}

			foreach (var nodeGroup in nodesGroupedByParentId)
			{
				NodeData parentOfNodes;
				// A group whose parent is not in the set is skipped. When all nodes in such a
				// group are clients, the continue skips it. Otherwise the null check below does.
				if (!indexedNodes.TryGetValue(nodeGroup.Key, out parentOfNodes) && nodeGroup.All(n => n.Semantic == NodeSemantic.Client))
				{
					// This node is for sure a client (no recycle bin or tag project folder) but there is a possibility that a client has no sub nodes;
					continue;
				}

				if (parentOfNodes != null)
				{
					// Children are added in ascending Order and each child gets a back-reference
					// to its parent.
					parentOfNodes.Children.AddRange(nodeGroup.OrderBy(n => n.Order));
					foreach (var child in nodeGroup)
					{
						child.Parent = parentOfNodes;
					}
				}
			}
		}

		private void ResolveTags(Dictionary<Guid, NodeData> nodeIndex)
		{
			foreach (var node in nodeIndex.Values)
			{
				foreach (var tagRelation in node.TagRelations)
				{
					try
					{
						// A null RelatedNodeId or an id that is not in the index throws here. The
						// exception is caught and logged, and RelatedNode keeps its previous
						// value.
						tagRelation.RelatedNode = nodeIndex[tagRelation.RelatedNodeId.Value];
					}
					catch (Exception )
					{
						s_log.Warn("Failed to resolve tag {0} for node {1}".Formatted(tagRelation.RelatedNodeId, node), null);
					}
				}
			}
		}

		private NodeViewModel CreateViewModelForNodeTree(NodeData node)
		{
			var result = _nodeViewModelFactory.Create(node);

			// When the factory returns null for a child, that child is left out of AllChildren.
			foreach (var childNode in node.Children.OrderBy(n => n.Order))
			{
				var childVm = CreateViewModelForNodeTree(childNode);
				if (childVm != null)
				{
					childVm.Parent = result;
					result.AllChildren.Add(childVm);
				}
			}

			return result;
		}

		private void AddTagsAccordingToInternalRelations(NodeViewModel viewModel, List<TagViewModel> tags)
		{
			foreach (var relationMetadata in viewModel.Node.TagRelations)
			{
				// If no tag view model has the related id, FirstOrDefault adds null to Tags.
				viewModel.Tags.Add(tags.FirstOrDefault(t => t.Node.Id == relationMetadata.RelatedNodeId));
			}

			foreach (var child in viewModel.AllChildren)
			{
				AddTagsAccordingToInternalRelations(child, tags);
			}
		}
	}
}

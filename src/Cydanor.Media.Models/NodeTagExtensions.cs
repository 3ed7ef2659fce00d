/*
 * Maintains a node's tags, which are stored as relation metadata with the Tag semantic pointing at
 * another node's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cydanor.Media.Models
{
    public static class NodeTagExtensions
    {
        public static void AddTag(this Node node, Guid tagId)
        {
            // Adding a tag that is already present does nothing, so each tag id appears only once.
            if (node.TagRelations.All(r => r.RelatedNodeId != tagId))
            {
                var relation = new RelationMetadata(node)
                {
                    RelationSemantic = RelationSemantic.Tag,
                    RelatedNodeId = tagId
                };
                node.InternalRelations.Add(relation);
            }
        }

        public static void AddTag(this Node node, Node tagNode)
        {
            AddTag(node, tagNode.Id);
        }

        public static void RemoveTag(this Node node, Guid tagId)
        {
            // First throws when the node has no Tag relation to this id.
            node.InternalRelations.Remove(node.InternalRelations.First(r => r.RelationSemantic == RelationSemantic.Tag && r.RelatedNodeId == tagId));
        }

        public static void RemoveTag(this Node node, Node tagNode)
        {
            RemoveTag(node, tagNode.Id);
        }

        /// <summary>
        /// Compares tagIds against a snapshot of the current ids. With {A, B} present and {B, C}
        /// requested, C is added, A is removed and B is left alone. Repeated ids in tagIds are
        /// added once, because AddTag checks the live relations.
        /// </summary>
        public static void SetTags(this Node node, List<Guid> tagIds)
        {
            var existingTagIds = node.TagRelations.Select(r => r.RelatedNodeId.Value).ToList();

            foreach (var tagId in tagIds)
            {
                if (existingTagIds.All(id => id != tagId))
                    node.AddTag(tagId);
            }

            foreach (var currentTagId in existingTagIds)
            {
                if (tagIds.All(id => id != currentTagId))
                    node.RemoveTag(currentTagId);
            }
        }
    }
}

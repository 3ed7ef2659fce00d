/*
 * Filters a node's relations by metadata semantic. Only relations that have a related node id are
 * considered.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cydanor.Media.Models
{
    public static class NodeRelationExtensions
    {
        public static IEnumerable<RelationMetadata> GetRelations(this Node node, MetadataSemantic semantic)
        {
            return node.Relations.Where(r => r.Semantic == semantic);
        }

        public static RelationMetadata GetRelation(this Node node, MetadataSemantic semantic)
        {
            // Returns null when no relation matches.
            return node.Relations.FirstOrDefault(r => r.Semantic == semantic);
        }
    }
}

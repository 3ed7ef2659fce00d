/*
 * Serializable node entry carrying scalar fields plus its texts, medias, settings and relations,
 * with typed values derived from stored ids and masks on each read. Parent, Children and ClientId
 * have no DataMember, so they are not part of the wire format. The data contract serializer places
 * ordered members after unordered ones, so members without an Order are written first, then Texts,
 * Medias, Settings and Relations in that sequence.
 */
using Fluid;
using Fluid.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Node")]
    public class NodeData : INodeCommon, INode
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string Identifier { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public Guid? ParentId { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }
        [DataMember]
        public int VisibilityId { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public float? Order { get; set; }
        [DataMember]
        public int SemanticId { get; set; }
        [DataMember]
        public string SemanticName { get; set; }
        [DataMember]
        public int DefaultMediaSemanticId { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string DomainSemanticName { get; set; }

        [DataMember(Order = 0)]
        public List<TextData> Texts { get; set; }
        [DataMember(Order = 1)]
        public List<MediaData> Medias { get; set; }
        [DataMember(Order = 2)]
        public List<SettingData> Settings { get; set; }
        [DataMember(Order = 3)]
        public List<RelationData> Relations { get; set; }

        [DataMember]
        public long FeaturesMask { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime? Date { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime? EndDate { get; set; }
        public Guid? ClientId { get; set; }
        public NodeData Parent { get; set; }
        public List<NodeData> Children { get; set; }

        public string DisplayTitle => this.GetString(TextSemantic.Title);
        public Visibility Visibility => Visibility.TryFromId(VisibilityId);
        public NodeSemantic Semantic => NodeSemantic.TryFromId(SemanticId);
        public List<Feature> Features => Feature.ValuesFromMask(FeaturesMask).ToList();
        public MediaSemantic DefaultMediaSemantic => MediaSemantic.TryFromId(DefaultMediaSemanticId);
        /// <summary>
        /// Only Public and Discovered count as visible; any other visibility gives false.
        /// </summary>
        public bool IsVisible => Visibility == Visibility.Public || Visibility == Visibility.Discovered;
        public List<RelationData> TagRelations => Relations.Where(r => r.Semantic == RelationSemantic.Tag).ToList();
        /// <summary>
        /// Concatenates medias, texts, relations and settings, in that order, into a new list, so
        /// all four lists must be non-null.
        /// </summary>
        public List<IMetadata> Metadatas => Medias.Cast<IMetadata>().Concat(Texts).Concat(Relations).Concat(Settings).ToList();

        /// <summary>
        /// Starts every collection empty so the derived list properties can enumerate them. The
        /// data contract serializer does not run this constructor, so a deserialized node whose
        /// payload lacks a list keeps that list null.
        /// </summary>
        public NodeData()
        {
            Texts = new List<TextData>();
            Medias = new List<MediaData>();
            Relations = new List<RelationData>();
            Children = new List<NodeData>();
            Settings = new List<SettingData>();
        }
    }
}

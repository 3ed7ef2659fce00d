/*
 * Models a content tree node with identity, names, visibility, dates, a semantic and an optional
 * domain semantic, a parent link, and collections of media, text, setting and relation metadata.
 * The semantic enums are stored as int ids, and the typed properties translate them through
 * FromId. The semantic and feature lists are recomputed on each read. Each list merges the node's
 * own entries, filtered by its domain semantic's rules, with those handed down by every ancestor
 * up the Parent chain. DisplayTitle alone is cached after its first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fluid.Common;
using Fluid.Localization;

namespace Cydanor.Media.Models
{
    public class Node : INode, INodeCommon
    { 
        public Guid Id { get; set; }

        /// <summary>
        /// Id used for Web URLs, etc...
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Name of the Node as defined in the Content Management (not visible on front-end).
        /// </summary>
        public string ImplicitName { get; set; }
        /// <summary>
        /// Optional name as defined in the Content Management (not visible on front-end).
        /// </summary>
        public string ExplicitName { get; set; }

        /// <summary>
        /// The explicit name wins over the implicit one. The result is null only when both are
        /// null.
        /// </summary>
        public string Name => ExplicitName ?? ImplicitName;
        public string SemanticName => Semantic.Name;

        private string _displayTitle;
        /// <summary>
        /// Computed once and then held, so later changes to names or title texts do not alter it
        /// for this instance.
        /// </summary>
        public string DisplayTitle => _displayTitle ?? (_displayTitle = GetDisplayTitle());

        /// <summary>
        /// Tries, in order: the explicit name, the raw text for the semantic's default title, the
        /// raw Title text, then Name (which here can only be the implicit name). As a last resort
        /// it returns "Untitled " plus the domain semantic's display name, or the semantic's
        /// display name when that is null.
        /// </summary>
        private string GetDisplayTitle()
        {
            return ExplicitName
                ?? this.GetString(Semantic.DefaultTitleSemantic, raw: true)
                ?? this.GetString(TextSemantic.Title, raw: true)
                ?? Name
                ?? "Untitled " + (DomainSemantic.DisplayName ?? Semantic.DisplayName);
        }

        /// <summary>
        /// A non-null setting on the domain semantic overrides the semantic's own deletability.
        /// </summary>
        public bool IsDeletable => DomainSemantic.IsDeletable ?? Semantic.IsDeletable;
        /// <summary>
        /// Parses as Semantic.IsManageable ?? (Parent == null || Parent.IsManageable), so the node's
        /// own semantic decides when it says true or false; only a null leaves it to the parent.
        /// </summary>
        public bool IsManageable => Semantic.IsManageable ?? Parent == null || Parent.IsManageable;

        /// <summary>
        /// Defines a visibility which overrides <see cref="NodeSemantic.Visibility"/>.
        /// </summary>
        public Visibility Visibility
        {
            get => IdObjectEnum<Visibility>.FromId(VisibilityId);
            set => VisibilityId = value.Id;
        }
        /// <summary>
        /// The stored id behind Visibility. The constructor sets it from the semantic's default
        /// visibility.
        /// </summary>
        public int VisibilityId { get; set; }
        public bool IsVisible => Visibility == Visibility.Public || Visibility == Visibility.Discovered;

        /// <summary>The date at which this node was created.</summary>
        public DateTime Created { get; set; }
        /// <summary>The date at which this node was last modified.</summary>
        public DateTime Modified { get; set; }

        /// <summary>Any date applicable to this node.</summary>
        public DateTime? Date { get; set; }
        /// <summary>The date at which this node ends, splits this node from range to a single date.</summary>
        public DateTime? EndDate { get; set; }
        /// <summary>A random association value used by applications. Usually an order number.</summary>
        public float? Order { get; set; }

        public NodeSemantic Semantic
        {
            get => IdObjectEnum<NodeSemantic>.FromId(SemanticId);
            set => SemanticId = value.Id;
        }
        public int SemanticId { get; set; }
        public DomainSemantic DomainSemantic
        {
            // A null id maps to null. The constructors store None rather than null when no domain
            // semantic is given.
            get => DomainSemanticId == null ? null : IdObjectEnum<DomainSemantic>.FromId(DomainSemanticId.Value);
            set => DomainSemanticId = value?.Id;
        }
        public int? DomainSemanticId { get; set; }

        public Guid? ParentId { get; set; }
        public virtual Node Parent { get; set; }
        public Guid? ClientId { get; set; }
        public virtual ClientMetadata Client { get; set; }

        public virtual ICollection<Node> Children { get; set; }
        public virtual ICollection<MediaMetadata> Medias { get; set; }
        public virtual ICollection<TextMetadata> Texts { get; set; }
        public virtual ICollection<SettingMetadata> Settings { get; set; }
        public virtual ICollection<RelationMetadata> InternalRelations { get; set; }
        /// <summary>
        /// Features listed here are subtracted from Features after all inherited features are
        /// merged.
        /// </summary>
        public List<Feature> RemovedFeatures = new List<Feature>();

        /// <summary>
        /// The node's own child semantics pass through the domain semantic's rules. Those inherited
        /// from the ancestors' semantic and domain configurators are added without those rules. The
        /// HashSet drops duplicates, and the resulting list order is not guaranteed.
        /// </summary>
        public List<IChildSemantic> ChildSemantics =>
            new HashSet<IChildSemantic>(
                DomainSemantic.ApplyChildSemanticRules(Semantic.ChildSemantics)
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.Semantic.Children,
                        (c, d) => c.ResolveChildSemantics(d))
                    .Union(
                        ResolveInheritedSemantics(this,
                        n => n.DomainSemantic.Children,
                        (c, d) => c.ResolveChildSemantics(d))))
                ).ToList();
        /// <summary>
        /// Same merge as ChildSemantics, applied to text semantics.
        /// </summary>
        public List<TextSemantic> TextSemantics =>
            new HashSet<TextSemantic>(
                DomainSemantic.ApplyTextSemanticRules(Semantic.TextSemantics)
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.Semantic.Children,
                        (c, d) => c.ResolveTextSemantics(d)))
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.DomainSemantic.Children,
                        (c, d) => c.ResolveTextSemantics(d)))
                )
            .ToList();
        public List<MediaSemantic> MediaSemantics =>
            new HashSet<MediaSemantic>(
                DomainSemantic.ApplyMediaSemanticRules(Semantic.MediaSemantics)
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.Semantic.Children,
                        (c, d) => c.ResolveMediaSemantics(d)))
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.DomainSemantic.Children,
                        (c, d) => c.ResolveMediaSemantics(d)))
                )
                .ToList();
        public List<SettingSemantic> SettingSemantics =>
            new HashSet<SettingSemantic>(
                DomainSemantic.ApplySettingSemanticRules(Semantic.SettingSemantics)
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.Semantic.Children,
                        (c, d) => c.ResolveSettingSemantics(d)))
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.DomainSemantic.Children,
                        (c, d) => c.ResolveSettingSemantics(d)))
            )
            .ToList();
        /// <summary>
        /// Same merge, after which RemovedFeatures is subtracted, so a removed feature stays out
        /// even when an ancestor grants it.
        /// </summary>
        public List<Feature> Features =>
            new HashSet<Feature>(
                DomainSemantic.ApplyFeatureRules(Semantic.Features)
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.Semantic.Children,
                        (c, d) => c.ResolveFeatures(d)))
                .Union(
                    ResolveInheritedSemantics(this,
                        n => n.DomainSemantic.Children,
                        (c, d) => c.ResolveFeatures(d)))
                .Except(RemovedFeatures)
                )
                .ToList();
        public long FeaturesMask => IdObjectEnum<Feature>.MaskFromValues(Features);
        public List<Platform> Platforms => Semantic.Platforms.ToList();
        public TextSemantic DefaultTitleSemantic => Semantic.DefaultTitleSemantic;
        public int DefaultTitleSemanticId => Semantic.DefaultTitleSemantic.Id;
        public MediaSemantic DefaultMediaSemantic => Semantic.DefaultMediaSemantic;
        public int DefaultMediaSemanticId => Semantic.DefaultMediaSemantic.Id;
        /// <summary>
        /// Returns null for the None domain rather than None's own name.
        /// </summary>
        public string DomainSemanticName => DomainSemantic == DomainSemantic.None ? null : DomainSemantic.Name;
        /// <summary>
        /// Relations without a related node id are hidden here, and therefore from Metadatas,
        /// GetRelations and GetRelation. They remain in InternalRelations.
        /// </summary>
        public virtual IEnumerable<RelationMetadata> Relations => InternalRelations.Where(r => r.RelatedNodeId != null);

        public IEnumerable<RelationMetadata> TagRelations => InternalRelations.Where(r => r.RelationSemantic == RelationSemantic.Tag && r.RelatedNodeId != null);
        public IEnumerable<Node> Tags => TagRelations.Select(r => r.RelatedNode);

        /// <summary>
        /// Builds a fresh list on each read, in the order media, texts, relations, settings. Adding
        /// to that list does not add to the node.
        /// </summary>
        public List<IMetadata> Metadatas => Medias.Cast<IMetadata>().Concat(Texts).Concat(Relations).Concat(Settings).ToList();

        /// <summary>
        /// The parameterless form uses the Generic semantic and no domain semantic.
        /// </summary>
        public Node() : this(NodeSemantic.Generic)
        {
        }
        public Node(Guid? parentId, string implicitName, string explicitName, NodeSemantic semantic, DomainSemantic domainSemantic = null, Guid? id = null) : this(semantic, domainSemantic, id)
        {
            ParentId = parentId;
            ImplicitName = implicitName;
            ExplicitName = explicitName;
        }

        /// <summary>
        /// Every constructor ends here. It creates empty collections, uses a new Guid unless an id
        /// is given, and falls back to None for the domain semantic. Created and Modified get the
        /// same UTC instant. semantic must not be null, because its Visibility is read.
        /// </summary>
        private Node(NodeSemantic semantic, DomainSemantic domainSemantic = null, Guid? id = null)
        {
            Children = new List<Node>();
            Medias = new List<MediaMetadata>();
            Texts = new List<TextMetadata>();
            Settings = new List<SettingMetadata>();
            InternalRelations = new List<RelationMetadata>();

            Id = id ?? Guid.NewGuid();
            Semantic = semantic;
            DomainSemantic = domainSemantic ?? DomainSemantic.None;
            Visibility = semantic.Visibility;

            var now = DateTime.UtcNow;
            Created = now; Modified = now;
        }

        /// <summary>
        /// Walks from the node's parent up to the root and asks each ancestor's configurator for
        /// semantics at that ancestor's distance. With parent P and grandparent G, it returns the
        /// results for (P, 0) followed by (G, 1). A node without a parent gets an empty list.
        /// </summary>
        private List<T> ResolveInheritedSemantics<T>(Node node, 
            Func<Node, NodeSemanticChildrenConfigurator> configuratorResolver,
            Func<NodeSemanticChildrenConfigurator, int, List<T>> semanticsResolver
        ) {
            var parent = node.Parent;
            var depth = 0;
            var semantics = new List<T>();

            while (parent != null)
            {
                var configurator = configuratorResolver(parent);
                var configuratorSemantics = semanticsResolver(configurator, depth);
                semantics.AddRange(configuratorSemantics);
                
                parent = parent.Parent;
                depth += 1;
            }

            return semantics;
        }

        /// <summary>
        /// The copy gets a new Id and fresh timestamps, and keeps ParentId but not the Parent
        /// object. Children, metadata collections and RemovedFeatures are not carried over.
        /// </summary>
        public Node Clone()
        {
            var now = DateTime.UtcNow;
            return new Node(ParentId, ImplicitName, ExplicitName, Semantic, DomainSemantic)
            {
                ClientId = ClientId,
                Visibility = Visibility,
                Created = now,
                Modified = now,
                Order = Order,
                Date = Date,
                EndDate = EndDate
            };
        }

        public override string ToString()
        {
            return $"{DisplayTitle} ({Id})";
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Fluid.Common;

namespace Cydanor.Media.Models
{
    /// <summary>
    /// The kind of a node: what may be created below it and which texts, media, settings and
    /// features it offers.
    /// </summary>
    public class NodeSemantic : IdObjectEnum<NodeSemantic>, IChildSemantic
    {
        public static readonly NodeSemantic Generic = new NodeSemantic(0, "Generic", "Generic", "node-generic");
        public static readonly NodeSemantic Root = new NodeSemantic(1, "Root", "Root", "node-root");
        public static readonly NodeSemantic Client = new NodeSemantic(2, "Client", "Client", "node-client");
        public static readonly NodeSemantic Folder = new NodeSemantic(3, "Folder", "Folder", "node-folder");
        public static readonly NodeSemantic Tag = new NodeSemantic(4, "Tag", "Tag", "node-tag");

        public string DisplayName { get; }
        public string IconImageName { get; }
        /// <summary>
        /// The visibility a new node of this kind starts with.
        /// </summary>
        public Visibility Visibility { get; set; } = Visibility.Public;
        public bool IsDeletable { get; set; } = true;
        /// <summary>
        /// Null leaves it to the parent node.
        /// </summary>
        public bool? IsManageable { get; set; }
        public TextSemantic DefaultTitleSemantic { get; set; } = TextSemantic.Title;
        public MediaSemantic DefaultMediaSemantic { get; set; } = MediaSemantic.Logo;

        public List<IChildSemantic> ChildSemantics { get; private set; } = new List<IChildSemantic>();
        public List<TextSemantic> TextSemantics { get; private set; } = new List<TextSemantic>();
        public List<MediaSemantic> MediaSemantics { get; private set; } = new List<MediaSemantic>();
        public List<SettingSemantic> SettingSemantics { get; } = new List<SettingSemantic>();
        public List<Feature> Features { get; private set; } = new List<Feature>();
        public List<Platform> Platforms { get; } = new List<Platform>();
        /// <summary>
        /// What this kind grants to the nodes below it, by depth.
        /// </summary>
        public NodeSemanticChildrenConfigurator Children { get; } = new NodeSemanticChildrenConfigurator();
        /// <summary>
        /// Run by the repository after it creates a node of this kind.
        /// </summary>
        public List<Action<INodeInitializationContext, Node>> PostCreateActions { get; } = new List<Action<INodeInitializationContext, Node>>();

        public NodeSemantic(int id, string name, string displayName, string iconImageName) : base(id, name)
        {
            DisplayName = displayName;
            IconImageName = iconImageName;
        }

        public void SetChildSemantics(params IChildSemantic[] semantics) => ChildSemantics = semantics.ToList();

        public void SetTextSemantics(params TextSemantic[] semantics) => TextSemantics = semantics.ToList();

        public void AddTextSemantics(params TextSemantic[] semantics) => TextSemantics.AddRange(semantics);

        public void SetMediaSemantics(params MediaSemantic[] semantics) => MediaSemantics = semantics.ToList();

        public void AddSettingSemantics(params SettingSemantic[] semantics) => SettingSemantics.AddRange(semantics);

        public void SetFeatures(params Feature[] features) => Features = features.ToList();

        public void AddPostCreateAction(Action<INodeInitializationContext, Node> action) => PostCreateActions.Add(action);
    }

    /// <summary>
    /// A specialisation of a node semantic; its rules filter what the node semantic offers.
    /// </summary>
    public class DomainSemantic : IdObjectEnum<DomainSemantic>, IChildSemantic
    {
        public static readonly DomainSemantic None = new DomainSemantic(0, "None", null, null, null);

        public string DisplayName { get; }
        public NodeSemantic DerivedFrom { get; }
        public string IconImageName { get; }
        /// <summary>
        /// Null leaves it to the node semantic.
        /// </summary>
        public bool? IsDeletable { get; set; }
        public NodeSemanticChildrenConfigurator Children { get; } = new NodeSemanticChildrenConfigurator();

        public DomainSemantic(int id, string name, string displayName, NodeSemantic derivedFrom, string iconImageName) : base(id, name)
        {
            DisplayName = displayName;
            DerivedFrom = derivedFrom;
            IconImageName = iconImageName;
        }

        public virtual IEnumerable<IChildSemantic> ApplyChildSemanticRules(List<IChildSemantic> semantics) => semantics;
        public virtual IEnumerable<TextSemantic> ApplyTextSemanticRules(List<TextSemantic> semantics) => semantics;
        public virtual IEnumerable<MediaSemantic> ApplyMediaSemanticRules(List<MediaSemantic> semantics) => semantics;
        public virtual IEnumerable<SettingSemantic> ApplySettingSemanticRules(List<SettingSemantic> semantics) => semantics;
        public virtual IEnumerable<Feature> ApplyFeatureRules(List<Feature> features) => features;
    }

    /// <summary>
    /// The semantics a node kind grants to its descendants; depth 0 is a direct child.
    /// </summary>
    public class NodeSemanticChildrenConfigurator
    {
        public List<IChildSemantic> ResolveChildSemantics(int depth) => new List<IChildSemantic>();
        public List<TextSemantic> ResolveTextSemantics(int depth) => new List<TextSemantic>();
        public List<MediaSemantic> ResolveMediaSemantics(int depth) => new List<MediaSemantic>();
        public List<SettingSemantic> ResolveSettingSemantics(int depth) => new List<SettingSemantic>();
        public List<Feature> ResolveFeatures(int depth) => new List<Feature>();
    }
}

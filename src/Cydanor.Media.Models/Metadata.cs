/*
 * Abstract base for the metadata records of a node, holding the shared id, node link, client id,
 * timestamps, language and metadata semantic. Typed Language and Semantic properties wrap the
 * stored LanguageId and SemanticId. Only Id, Modified and LanguageId carry DataMember, so the data
 * contract serializer skips the other members.
 */
using Fluid;
using Fluid.Common;
using Fluid.Localization;
using System;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract]
    public abstract class Metadata : IMetadata
    {
        #region Complex Type

        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }
        public Guid NodeId { get; set; }
        
        public Guid? ClientId { get; set; }

        public DateTime Created { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime Modified { get; set; }

        #endregion

        public virtual bool HasValue => true;

        public Language Language
        {
            get => Language.FromId(LanguageId);
            set => LanguageId = value.Id;
        }
        [DataMember(Name = "Language")]
        public int LanguageId { get; set; }

        public MetadataSemantic Semantic
        {
            get => MetadataSemantic.FromId(SemanticId);
            set => SemanticId = value.Id;
        }
        public int SemanticId { get; set; }

        public virtual Node Node { get; set; }

        protected Metadata()
        {
            // The parameterless path sets only the semantic; Id, NodeId and the timestamps keep
            // their defaults, so for example Id stays Guid.Empty.
            Semantic = MetadataSemantic.Default;
        }

        /// <summary>
        /// Reads node.Id before the body runs, so node must not be null.
        /// </summary>
        protected Metadata(Node node, MetadataSemantic semantic, Guid? clientId) : this(node.Id, semantic, clientId)
        {
            Node = node;
        }

        protected Metadata(Guid nodeId, MetadataSemantic semantic, Guid? clientId)
        {
            Id = Guid.NewGuid();
            NodeId = nodeId;
            Language = Language.Neutral;
            // A null semantic falls back to MetadataSemantic.Default.
            Semantic = semantic ?? MetadataSemantic.Default;
            ClientId = clientId;

            // A single UtcNow reading is assigned to both, so a new record has Created equal to
            // Modified.
            Created = Modified = DateTime.UtcNow;
        }
    }
}

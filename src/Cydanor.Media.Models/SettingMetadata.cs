/*
 * Stored setting metadata of a node, extending Metadata with a string value and a setting
 * semantic.
 */
using Fluid;

namespace Cydanor.Media.Models
{
    public class SettingMetadata : Metadata, ISettingData
    {
        public string Value { get; set; }

        public SettingSemantic SettingSemantic
        {
            get => SettingSemantic.TryFromId(SettingSemanticId);
            set => SettingSemanticId = value.Id;
        }
        public int SettingSemanticId { get; set; }
        /// <summary>
        /// Resolved through TryFromId on each read, so it follows whatever SettingSemanticId
        /// currently holds.
        /// </summary>
        public string SettingSemanticName => SettingSemantic.Name;

        public SettingMetadata()
        {
        }

        public SettingMetadata(Node node, SettingSemantic semantic, string value) : base(node, MetadataSemantic.Setting, node.ClientId)
        {
            SettingSemantic = semantic;
            Value = value;
        }
    }
}

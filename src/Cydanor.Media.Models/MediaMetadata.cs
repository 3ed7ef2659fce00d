/*
 * Stored media metadata for a node, extending Metadata with file details, a format availability
 * mask and a media semantic. Typed properties such as ContentType, MediaType, MediaSemantic and
 * AvailableFormats are views over the stored name, id and mask fields. Reading one converts on
 * each access, and writing one replaces the backing field. Clone copies these backing fields into
 * a new record for the same node.
 */
using Fluid;
using Fluid.Common;
using Fluid.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;


namespace Cydanor.Media.Models
{
    [DebuggerDisplay("Semantic = {MediaSemantic.Name}, Revision = {Revision}")]
    public class MediaMetadata : Metadata, IMediaData, ILocalizedMetadata
    {
        public ContentType ContentType
        {
            // Resolved from ContentTypeName on every read; the setter stores only the name.
            get => ContentType.FromName(ContentTypeName);
            set => ContentTypeName = value.Name;
        }
        public string ContentTypeName { get; set; }

        public MediaType MediaType
        {
            get => MediaType.FromId(MediaTypeId);
            set => MediaTypeId = value.Id;
        }
        public int MediaTypeId { get; set; }

        public string FileName { get; set; }
        public long FileSize { get; set; }
        public long TotalSize { get; set; }
        public int Revision { get; set; }
        /// <summary>
        /// Kept next to Revision and copied by Clone; nothing in this class moves it into Revision.
        /// </summary>
        public int PendingRevision { get; set; }

        #region Available Formats

        public long AvailableFormatsMask { get; set; }

        public IEnumerable<int> AvailableFormatIds => MediaFormat.IdsFromMask(AvailableFormatsMask);
        public IEnumerable<MediaFormat> AvailableFormats
        {
            get => MediaFormat.ValuesFromMask(AvailableFormatsMask);
            // Assigning replaces the whole mask with one built from the given formats, so any
            // format not in the sequence becomes unavailable.
            set => AvailableFormatsMask = MediaFormat.MaskFromValues(value);
        }

        public bool IsFormatAvailable(MediaFormat format) => format.GetBitFromMask(AvailableFormatsMask);

        #endregion

        public MediaSemantic MediaSemantic
        {
            get => MediaSemantic.TryFromId(MediaSemanticId);
            set => MediaSemanticId = value.Id;
        }
        public int MediaSemanticId { get; set; }

        /// <summary>
        /// Goes through Metadata's Language property, which resolves LanguageId with FromId on each
        /// read.
        /// </summary>
        public string LanguageCode => Language.TwoLetterIsoName;
        public string MediaSemanticName => MediaSemantic.Name;

        public MediaMetadata()
        {
        }

        public MediaMetadata(Guid nodeId, MediaSemantic mediaSemantic, Guid? clientId) : base(nodeId, MetadataSemantic.Media, clientId)
        {
            MediaSemantic = mediaSemantic;
        }

        public MediaMetadata(Node node, MediaSemantic mediaSemantic) : base(node, MetadataSemantic.Media, node.ClientId)
        {
            MediaSemantic = mediaSemantic;
        }

        /// <summary>
        /// Builds a new record with a fresh Id and fresh Created and Modified times from the base
        /// constructor. NodeId and ClientId are copied, but the Node navigation is left unset.
        /// </summary>
        public MediaMetadata Clone()
        {
            return new MediaMetadata(NodeId, MediaSemantic, ClientId)
            {
                Id = Guid.NewGuid(),
                MediaSemanticId = MediaSemanticId,
                LanguageId = LanguageId,
                ContentTypeName = ContentTypeName,
                MediaTypeId = MediaTypeId,

                // File-related properties
                FileName = FileName,
                FileSize = FileSize,
                TotalSize = TotalSize,
                Revision = Revision,
                PendingRevision = PendingRevision,
                AvailableFormatsMask = AvailableFormatsMask
            };
        }
    }
}

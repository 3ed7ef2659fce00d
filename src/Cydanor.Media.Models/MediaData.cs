/*
 * Serializable media entry of a node that keeps plain ids and a mask value on the wire and derives
 * typed values from them on each read. Wire names differ from property names where Name is given;
 * for example, MediaTypeId is written as "Type" and AvailableFormatsMask as "Formats".
 */
using Fluid;
using Fluid.Common;
using Fluid.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Media")]
    public class MediaData : IMetadata, IMediaData, ILocalizedMetadata
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember(Name = "Language")]
        public int LanguageId { get; set; }
        [DataMember(Name = "LanguageCode")]
        public string LanguageCode { get; set; }

        #region File Properties

        [DataMember(Name = "Type")]
        public int MediaTypeId { get; set; }
        [DataMember(Name = "ContentType")]
        public string ContentTypeName { get; set; }
        [DataMember]
        public long FileSize { get; set; }
        [DataMember]
        public long TotalSize { get; set; }
        [DataMember(Name = "Formats")]
        public long AvailableFormatsMask { get; set; }
        [DataMember]
        public int Revision { get; set; }

        #endregion

        [DataMember(Name = "Semantic")]
        public int MediaSemanticId { get; set; }
        [DataMember(Name = "SemanticName")]
        public string MediaSemanticName { get; set; }
        /// <summary>
        /// Not a data member, so the data contract serializer neither writes nor reads it.
        /// </summary>
        public Guid? ClientId { get; set; }

        public MediaType MediaType => MediaType.TryFromId(MediaTypeId);
        public bool IsImage => MediaType == MediaType.Image;
        public bool IsVideo => MediaType == MediaType.Video;
        public MediaSemantic MediaSemantic => MediaSemantic.TryFromId(MediaSemanticId);
        /// <summary>
        /// Builds a new list from the mask on each access, so changing the returned list does not
        /// touch AvailableFormatsMask.
        /// </summary>
        public List<MediaFormat> AvailableFormats => MediaFormat.ValuesFromMask(AvailableFormatsMask).ToList();
        public Language Language => Language.TryFromId(LanguageId);

        /// <summary>
        /// Always true, unlike text and setting entries, whose HasValue depends on their Value.
        /// </summary>
        public bool HasValue => true;
    }
}

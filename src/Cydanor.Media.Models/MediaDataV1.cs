/*
 * Older media entry shape with the same contract name "Media" and the same element names as
 * MediaData for the fields they share, but without the language code, semantic name and client id.
 * It holds only raw ids and numbers, with no derived typed properties.
 */
using System;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Media")]
    public class MediaDataV1
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember(Name = "Language")]
        public int LanguageId { get; set; }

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
    }
}

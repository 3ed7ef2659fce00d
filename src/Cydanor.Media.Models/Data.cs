/*
 * Serialized envelope holding an API version, a root id, the media format list and the flat node
 * list; the explicit Order values fix the elements in that sequence.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract]
    public class Data
    {
        [DataMember(Order = 0)]
        public int ApiVersion { get; set; }
        [DataMember(Order = 1)]
        public Guid RootId { get; set; }
        [DataMember(Order = 2)]
        public List<MediaFormatMetadata> Formats { get; set; }
        [DataMember(Order = 3)]
        public List<NodeData> Nodes { get; set; }
    }
}

/*
 * Wire description of one media format under the contract name "Format", carrying its numeric id,
 * name, content type and file extension.
 */
using Fluid.Common;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Format")]
    public class MediaFormatMetadata
    {
        
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ContentType { get; set; }

        [DataMember]
        public string Extension { get; set; }
    }
}

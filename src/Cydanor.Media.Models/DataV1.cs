/*
 * Older envelope shape with the same contract name "Data" as the current one; it writes the client
 * id under the element name "Client" and holds V1 nodes.
 */
using Fluid;
using Fluid.Localization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cydanor.Media.Models
{
    [DataContract(Name = "Data")]
    public class DataV1
    {
        [DataMember(Order = 0)]
        public int ApiVersion { get; set; }

        [DataMember(Name = "Client", Order = 1)]
        public Guid? ClientId { get; set; }

        [DataMember(Order = 2)]
        public List<NodeDataV1> Nodes { get; set; }
    }
}

/*
 * Metadata record with the client semantic, attached to a node; its client id is taken from that
 * node, and it carries a plan id and users.
 */
using Fluid;
using System.Collections.Generic;

namespace Cydanor.Media.Models
{
    public class ClientMetadata : Metadata
    {
        public int PlanId { get; set; }

        public virtual ICollection<User> Users { get; set; }

        public ClientMetadata()
        {
        }

        public ClientMetadata(Node node) : base(node, MetadataSemantic.Client, node.ClientId)
        {
        }
    }
}

/*
 * Holds the repository given at construction; the private setter keeps it fixed afterwards.
 */
namespace Cydanor.Media.Models
{
    public class NodeInitializationContext : INodeInitializationContext
    {
        public IPortableRepository Repository { get; private set; }

        public NodeInitializationContext(IPortableRepository repository)
        {
            Repository = repository;
        }
    }
}

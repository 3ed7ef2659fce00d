/*
 * Holds a resolve function along with one dependency type and the instance to use for it.
 * GetInstance passes the requested type together with that stored pair to the function. All of the
 * actual resolving happens inside the function given to the constructor.
 */
using System;

namespace Fluid.Common
{
    /// <summary>
    /// A resolve through GlobalContainer with one dependency replaced by a given instance.
    /// </summary>
    public class DependencyOverride
    {
        private readonly Func<Type, Type, object, object> _getInstance;
        private readonly Type _dependencyType;
        private readonly object _dependencyInstance;

        public DependencyOverride(Func<Type, Type, object, object> getInstance, Type dependencyType, object dependencyInstance)
        {
            _getInstance = getInstance;
            _dependencyType = dependencyType;
            _dependencyInstance = dependencyInstance;
        }

        public object GetInstance(Type type) => _getInstance(type, _dependencyType, _dependencyInstance);
    }
}

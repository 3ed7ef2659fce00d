/*
 * A mutable holder for one value, so every owner of the same Wrapper sees each new Value.
 */
namespace Fluid.Common
{
    public class Wrapper<T>
    {
        public T Value { get; set; }
    }
}

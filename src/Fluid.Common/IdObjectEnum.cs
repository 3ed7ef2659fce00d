using System;
using System.Collections.Generic;
using System.Linq;

namespace Fluid.Common
{
    /// <summary>
    /// An ObjectEnum whose values carry an id and a name. A mask holds one bit per id (bit = id),
    /// so ids run from 0 to 63. Equality stays by reference: two values may share an id.
    /// </summary>
    public abstract class IdObjectEnum<T> : ObjectEnum<T> where T : IdObjectEnum<T>
    {
        protected IdObjectEnum(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }

        public bool GetBitFromMask(long mask) => (mask & (1L << Id)) != 0;

        public static T FromId(int id)
        {
            var value = TryFromId(id);
            if (value == null)
                throw new ArgumentException("No " + typeof (T).Name + " with id " + id);
            return value;
        }

        public static T TryFromId(int id) => All.FirstOrDefault(v => v.Id == id);

        public static T FromName(string name)
        {
            var value = All.FirstOrDefault(v => v.Name == name);
            if (value == null)
                throw new ArgumentException("No " + typeof (T).Name + " named " + name);
            return value;
        }

        public static IEnumerable<T> ValuesFromMask(long mask) => All.Where(v => v.GetBitFromMask(mask));

        public static IEnumerable<int> IdsFromMask(long mask) => Enumerable.Range(0, 64).Where(i => (mask & (1L << i)) != 0);

        public static long MaskFromValues(IEnumerable<T> values) => values.Aggregate(0L, (mask, v) => mask | (1L << v.Id));

        public override string ToString() => Name;
    }
}

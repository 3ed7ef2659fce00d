/*
 * Tests the shared Fluid.Common helpers: GlobalContainer's delegates, pausing and consolidating
 * notifications in NotifyPropertyChangedBase, the object, id and string enums with their bit
 * masks, Bag properties, the dynamic dictionary, and extension methods for sequences, windows,
 * collections and numbers. The small types at the top are fixtures: Fruit has a duplicate id and
 * an id near the top of a 64-bit mask, MoreShape extends Shape with a static hook, Late is never
 * initialized, and Npc logs its own notifications. GlobalContainer and enum registrations are
 * static, so a test that initializes them changes them for the rest of the run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Fluid.Common;
using Microsoft.CSharp.RuntimeBinder;
using Xunit;

namespace Fluid.Tests
{
    public class Fruit : IdObjectEnum<Fruit>
    {
        /// <summary>
        /// Twin reuses Apple's id 1 and Big sits on bit 62, which the lookup and mask tests rely
        /// on.
        /// </summary>
        public static readonly Fruit Apple = new Fruit(1, "Apple"), Pear = new Fruit(2, "Pear"), Big = new Fruit(62, "Big"), Twin = new Fruit(1, "Twin");
        private Fruit(int id, string name) : base(id, name) { }
    }

    public class Shape : ObjectEnum<Shape> { public static readonly Shape Circle = new Shape(); }

    public class MoreShape : Shape
    {
        public static readonly Shape Square = new MoreShape();
        public static bool Hooked;
        /// <summary>
        /// This private static Initialize is expected to be found and run when Shape is initialized
        /// with this subtype.
        /// </summary>
        private static void Initialize() => Hooked = true;
    }

    public class Late : ObjectEnum<Late> { }

    public class Roles : StringEnum<Roles>
    {
        public const string Admin = "admin";
        /// <summary>
        /// Roles mixes a const and a static readonly string with an int field that the string
        /// listing should leave out.
        /// </summary>
        public static readonly string Guest = "guest";
        public static readonly int Count = 2;
    }

    public class Npc : NotifyPropertyChangedBase
    {
        public readonly List<string> Log = new List<string>();
        public readonly List<object> Children = new List<object>();
        /// <summary>
        /// Every PropertyChanged event is logged by name, so the tests read what was raised from
        /// Log.
        /// </summary>
        public Npc() => PropertyChanged += (s, e) => Log.Add(e.PropertyName);
        public void Raise(string name) => OnPropertyChanged(name);
        /// <summary>
        /// Children lets consolidation reach b and the array holding c, and skip the plain string.
        /// </summary>
        protected override IEnumerable<object> GetNotificationConsolidationChildren() => Children;
    }

    public class Box { public double V { get; set; } public double F; }

    public class CommonTests
    {
        [Fact]
        public void GlobalContainer_resolves_through_its_delegates()
        {
            var injected = new List<string>();
            // The four delegates resolve one instance, all instances, an instance given one
            // dependency of a stated type, and property injection.
            GlobalContainer.Initialize(t => t.Name, t => new object[] { t.Name, "x" },
                (t, dt, d) => t.Name + "/" + dt.Name + "/" + d, (t, o) => injected.Add(t.Name));
            Assert.Equal("String", GlobalContainer.GetInstance<string>());
            Assert.Equal("Int32", GlobalContainer.GetInstance(typeof(int)));
            Assert.Equal(new[] { "String", "x" }, GlobalContainer.GetInstances<string>());
            // The single-instance delegate returns the type name as a string, so asking for int
            // fails the cast.
            Assert.Throws<InvalidCastException>(() => GlobalContainer.GetInstance<int>());
            // With<T> keys the override by the static type T.
            Assert.Equal("String/IComparable/7", GlobalContainer.With<IComparable>(7).GetInstance(typeof(string)));
            Assert.Equal("Uri/Int32/7", GlobalContainer.With(typeof(int), 7).GetInstance(typeof(Uri)));
            // Cast to object, yet the injector still receives the runtime type List`1.
            GlobalContainer.InjectProperties((object)new List<int>());
            Assert.Equal(new[] { "List`1" }, injected);
        }

        [Fact]
        public void GlobalContainer_members_without_a_delegate_throw_not_initialized()
        {
            // Only the single-instance delegate is set; each member below that needs another one
            // throws the not-initialized message.
            GlobalContainer.Initialize(t => "only", null, null, null);
            Assert.Equal("only", GlobalContainer.GetInstance<string>());
            var calls = new Action[]
            {
                () => GlobalContainer.GetInstances<string>(), () => GlobalContainer.GetInstances(typeof(string)),
                () => GlobalContainer.With(1), () => GlobalContainer.With(typeof(int), 1), () => GlobalContainer.InjectProperties(this)
            };
            foreach (var call in calls)
                Assert.Equal("GlobalContainer is not initialized!", Assert.Throws<InvalidOperationException>(call).Message);
            GlobalContainer.Initialize(null, null, null, null);
            Assert.Throws<InvalidOperationException>(() => GlobalContainer.GetInstance<string>());
        }

        [Fact]
        public void Paused_notifications_are_dropped_until_the_handle_is_released()
        {
            var n = new Npc();
            // A notification raised while the pause handle is held is dropped, not queued.
            using (n.PauseNotification()) n.Raise("A");
            n.Raise("B");
            // WithoutNotification restores notifications even when its action throws, so D is
            // still logged.
            Assert.Throws<InvalidOperationException>(() => n.WithoutNotification(() => { n.Raise("C"); throw new InvalidOperationException(); }));
            n.Raise("D");
            Assert.Equal(new[] { "B", "D" }, n.Log);
        }

        [Fact]
        public void Consolidated_notifications_are_raised_once_each_when_the_last_handle_is_released()
        {
            Npc a = new Npc(), b = new Npc(), c = new Npc();
            a.Children.Add(b);
            a.Children.Add(new[] { c });
            a.Children.Add("ignored");
            var outer = a.ConsolidateNotifications();
            var inner = a.ConsolidateNotifications();
            a.Raise("A"); a.Raise("B"); a.Raise("A"); b.Raise("X"); c.Raise("Y");
            inner.Dispose();
            Assert.Empty(a.Log.Concat(b.Log).Concat(c.Log));
            outer.Dispose();
            // Releasing the last handle raises each name once, in the order first raised: A then
            // B, although A was raised twice.
            Assert.Equal(new[] { "A", "B" }, a.Log);
            Assert.Equal(new[] { "X" }, b.Log);
            Assert.Equal(new[] { "Y" }, c.Log);
            a.Raise("C");
            Assert.Equal("C", a.Log.Last());
        }

        [Fact]
        public void IdObjectEnum_looks_up_by_id_and_name()
        {
            Assert.Same(Fruit.Pear, Fruit.FromId(2));
            Assert.Same(Fruit.Big, Fruit.FromName("Big"));
            // With two values on id 1, FromId returns Apple, the one declared first, and Twin
            // stays a distinct value.
            Assert.Same(Fruit.Apple, Fruit.FromId(1));
            Assert.NotEqual(Fruit.Apple, Fruit.Twin);
            Assert.Null(Fruit.TryFromId(5));
            Assert.Throws<ArgumentException>(() => Fruit.FromId(5));
            Assert.Throws<ArgumentException>(() => Fruit.FromName("apple"));
        }

        [Fact]
        public void IdObjectEnum_masks_hold_one_bit_per_id()
        {
            // Each value sets the bit at its id: Apple gives 1L << 1 and Big 1L << 62.
            var mask = Fruit.MaskFromValues(new[] { Fruit.Apple, Fruit.Big });
            Assert.Equal((1L << 1) | (1L << 62), mask);
            Assert.Equal(new[] { 1, 62 }, Fruit.IdsFromMask(mask));
            // Twin shares Apple's bit, so it comes back as well.
            Assert.Equal(new[] { Fruit.Apple, Fruit.Big, Fruit.Twin }, Fruit.ValuesFromMask(mask));
            Assert.True(Fruit.Big.GetBitFromMask(mask));
            Assert.False(Fruit.Pear.GetBitFromMask(mask));
            // BitMask.All is expected to give 64 ids, one for each bit of a long.
            Assert.Equal(64, Fruit.IdsFromMask(BitMask.All).Count());
        }

        [Fact]
        public void ObjectEnum_initialized_with_a_subtype_lists_base_values_first_and_runs_its_hook()
        {
            Shape.Initialize<MoreShape>();
            Assert.True(MoreShape.Hooked);
            Assert.Equal(new[] { Shape.Circle, MoreShape.Square }, Shape.All);
            Assert.Empty(Late.All);
            // Late was never initialized, so All is empty; initializing it with its own type is
            // expected to throw.
            Assert.Throws<InvalidOperationException>(() => Late.Initialize<Late>());
        }

        [Fact]
        public void StringEnum_lists_the_string_fields() =>
            Assert.Equal(new[] { "admin", "guest" }, Roles.All.OrderBy(s => s));

        [Theory]
        [InlineData(0b0110, 0b0011, 0b0001, 0b0100)]
        [InlineData(BitMask.None, BitMask.All, BitMask.All, BitMask.None)]
        public void BitMask_added_and_removed_masks_merge_back(long baseMask, long merged, long added, long removed)
        {
            Assert.Equal(added, BitMask.GetAddedMask(baseMask, merged));
            Assert.Equal(removed, BitMask.GetRemovedMask(baseMask, merged));
            Assert.Equal(merged, BitMask.GetMergedMask(baseMask, added, removed));
        }

        [Fact]
        public void Bag_returns_the_default_until_a_value_is_set()
        {
            // Defaults live on the property and values in the bag, so a fresh bag reads 5 again.
            var n = new BagProperty<int>("n", 5);
            var s = new BagProperty<string>("s", "d");
            var bag = new Bag();
            Assert.Equal(5, n.Get(bag));
            n.Set(bag, 7);
            Assert.Equal(7, n.Get(bag));
            Assert.Equal(5, n.Get(new Bag()));
            // An explicit null counts as set and hides the default until Clear.
            s.Set(bag, null);
            Assert.True(s.HasValue(bag));
            Assert.Null(s.Get(bag));
            s.Clear(bag);
            Assert.Equal("d", s.Get(bag));
            // Storing a string under an int property is only caught when reading.
            bag.SetValue(n, "x");
            Assert.Throws<InvalidCastException>(() => n.Get(bag));
        }

        [Fact]
        public void DynamicDictionaryObject_stores_members_and_handles_undefined_ones()
        {
            dynamic d = new DynamicDictionaryObject();
            d.Name = "a";
            Assert.Equal("a", (string)d.Name);
            // The parameterless form returns null for an unknown member; passing false makes it
            // throw.
            Assert.Null(d.Missing);
            Assert.Equal(new[] { "Name" }, ((DynamicDictionaryObject)d).GetDynamicMemberNames());
            dynamic strict = new DynamicDictionaryObject(false);
            Assert.Throws<RuntimeBinderException>(() => strict.Missing);
        }

        [Fact]
        public void Sequence_extensions()
        {
            // Pages of 4 over 10 items hold 4, 4 and 2.
            Assert.Equal(new[] { 4, 4, 2 }, Enumerable.Range(0, 10).Paged(4).Select(p => p.Count()));
            Assert.Empty(new int[0].Paged(3));
            Assert.Equal(new[] { 1, 2, 1, 2, 1 }, new[] { 1, 2 }.Loop().Take(5));
            Assert.Empty(new int[0].Loop());
            Assert.Equal("[a], [b]", new[] { "a", "b" }.ToDelimitedString(", ", "[", "]"));
            Assert.Equal(1, new[] { 5, 6, 5 }.FirstIndex(x => x == 6));
            Assert.Equal(2, new[] { 5, 6, 5 }.LastIndex(x => x == 5));
            Assert.Equal(-1, new[] { 5 }.LastIndex(x => x == 9));
            Assert.True(new[] { 1, 2 }.OrderedEquals(new List<int> { 1, 2 }));
            Assert.False(new[] { 1, 2 }.OrderedEquals(new[] { 1, 2, 3 }.Where(x => true)));
            // With an even count the upper middle is taken: 3 from 1, 2, 3, 4.
            Assert.Equal(3, new[] { 1, 2, 3, 4 }.Median());
            // Each value is divided by the sum: 1/4 and 3/4.
            Assert.Equal(new[] { 0.25, 0.75 }, new[] { 1.0, 3.0 }.Normalized());
            // Items whose selector throws are skipped.
            Assert.Equal(new[] { 1, 3 }, new[] { 1, 2, 3 }.TrySelect(x => x == 2 ? throw new Exception() : x));
            Assert.Equal(2, new[] { 1, 2, 3 }.FirstOrNull(x => x > 1));
            Assert.Null(new[] { 1 }.FirstOrNull(x => x > 1));
            Assert.Equal("b", new[] { "ccc", "b", "dd" }.WithMin(s => s.Length));
            Assert.Equal("ccc", new[] { "b", "ccc", "ddd" }.WithMax(s => s.Length));
            // Distinct by key keeps the first item of each length, so c is dropped.
            Assert.Equal(new[] { "a", "bb" }, new[] { "a", "bb", "c" }.Distinct(s => s.Length));
            Assert.Equal(new[] { 3, 2, 1 }, new[] { 1, 2, 3 }.Reversed());
            Assert.Equal(new[] { 1, 2, 3 }, new[] { 3, 1, 2 }.Shuffled(new Random(1)).OrderBy(x => x));
        }

        [Fact]
        public void Sequence_extensions_take_zero_and_null_items_as_items()
        {
            Assert.Equal(0, new[] { 0, 1 }.WithMin(x => x));
            Assert.Equal(0, new[] { 0, -1 }.WithMax(x => x));
            Assert.True(new[] { null, "a" }.OrderedEquals(new[] { null, "a" }));
            Assert.False(new[] { null, "a" }.OrderedEquals(new[] { "b", "a" }));
            // Except takes a single item to remove and keeps the null.
            Assert.Equal(new string[] { null }, new[] { null, "a" }.Except("a"));
            Assert.Equal(new[] { null, "a" }, new[] { null, "a", null }.Distinct(s => s));
        }

        [Fact]
        public void Shuffle_gives_every_order_equally_often()
        {
            var random = new Random(7);
            // 60000 shuffles of three items with a fixed seed give six orders, each expected
            // within 500 of 10000.
            var counts = Enumerable.Range(0, 60000).GroupBy(_ => string.Concat(new[] { 1, 2, 3 }.Shuffled(random))).Select(g => g.Count()).ToList();
            Assert.Equal(6, counts.Count);
            Assert.All(counts, c => Assert.InRange(c, 9500, 10500));
        }

        [Fact]
        public void Window_extensions()
        {
            var calls = new List<string>();
            // Triplets with defaults pad the ends with null, which concatenates to nothing: ab,
            // abc, bc.
            new[] { "a", "b", "c" }.ForEachTripletWithDefaults((x, y, z) => calls.Add(x + y + z));
            new[] { "a", "b", "c", "d" }.ForEachTriplet((x, y, z) => calls.Add(x + y + z));
            new[] { "a", "b", "c" }.ForEachPair((x, y) => calls.Add(x + y));
            Assert.Equal(new[] { "ab", "abc", "bc", "abc", "bcd", "ab", "bc" }, calls);
            Assert.True(new[] { 1, 2, 3 }.AllPairs((a, b) => a < b));
            Assert.False(new[] { 1, 3, 2 }.AllPairs((a, b) => a < b));
            Assert.False(new[] { 1 }.AllPairs((a, b) => true));
        }

        [Fact]
        public void Collection_extensions()
        {
            var items = new[] { new Box { V = 1 }, new Box { V = 3 } };
            // Normalize writes back through the property: 1 and 3 become 0.25 and 0.75.
            items.Normalize(b => b.V);
            Assert.Equal(new[] { 0.25, 0.75 }, items.Select(b => b.V));
            // A selector that reads a field instead of a property is expected to fail with
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => items.Normalize(b => b.F));
            var dictionary = new Dictionary<string, int> { ["a"] = 1 };
            Assert.Equal(1, dictionary.GetValueOrDefault("a", 9));
            Assert.Equal(9, dictionary.GetValueOrDefault("b", 9));
            Assert.False(dictionary.ContainsKey("b"));
            var collection = new ObservableCollection<int>();
            var changes = 0;
            collection.CollectionChanged += (s, e) => changes++;
#pragma warning disable CS0618
            collection.AddRange(new[] { 1, 2 });
#pragma warning restore CS0618
            // AddRange is expected to raise one change per item.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void Number_extensions()
        {
            // Bounds may come in either order: Clamp(10, 0) brings 12 down to 10.
            Assert.Equal(10, 12.0.Clamp(10, 0));
            Assert.Equal(0.5, 15.0.Ratio(10, 20));
            // Interpolation is not capped: 1.5 of the way from 10 to 20 is 25.
            Assert.Equal(25, 1.5.Interpolate(10, 20));
            Assert.Equal(150, 5.0.Transpose(0, 10, 100, 200));
            // 15 on 0..10 is 1.5 of the way, which maps to 50 on 200..100 and is then clamped to
            // 100.
            Assert.Equal(100, 15.0.TransposeClamp(0, 10, 200, 100));
            Assert.Equal(15, 25.0.Wrap(10, 20));
            Assert.Equal(10, 20.0.Wrap(10, 20));
            // The fractional part is measured from the floor: -1.25 - (-2) = 0.75.
            Assert.Equal(0.75, (-1.25).FractionalPart());
            Assert.True(5.0.IsWithin(10, 0));
            Assert.True(1.00000001.IsAlmostEqualTo(1));
            Assert.False(1.001.IsAlmostEqualTo(1));
            Assert.True(1.00000001.IsSmallerThanOrAlmostEqualTo(1));
            // Halves round to even, as in Math.Round's default: 2.5 to 2 and 3.5 to 4.
            Assert.Equal(new[] { 2, 4 }, new[] { 2.5.RoundToInt(), 3.5.RoundToInt() });
            Assert.Equal(1, 0.5.Sinusify(), 9);
            Assert.Equal(0.5, 0.5.Smooth());
            Assert.Equal(TimeSpan.FromMinutes(2), 0.5.Interpolate(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(3)));
            // The upper bound is excluded: -1 wraps to 3, 4 to 0 and 6 to 2 in 0..4.
            Assert.Equal(new[] { 3, 0, 2 }, new[] { (-1).WrapExclusively(0, 4), 4.WrapExclusively(0, 4), 6.WrapExclusively(0, 4) });
            Assert.Equal(new[] { 5, 4, 0 }, new[] { 2.ClampToMin(5), 9.ClampInclusively(0, 4), (-3).ClampInclusively(0, 4) });
        }
    }
}

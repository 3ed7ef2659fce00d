// Stand-in for Genetics (Genetics, Genetics.Attributes, Genetics.Framework): Splice binds [Splice] fields with FindViewById and [SpliceClick] methods to Click; Sever unbinds.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Views;
using Genetics.Attributes;

namespace Genetics.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpliceAttribute : Attribute
    {
        public SpliceAttribute(int id) { Id = id; }
        public int Id { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class SpliceClickAttribute : Attribute
    {
        public SpliceClickAttribute(int id) { Id = id; }
        public int Id { get; }
    }
}

namespace Genetics
{
    public static class Geneticist
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly ConditionalWeakTable<object, List<(View View, EventHandler Handler)>> Bound = new ConditionalWeakTable<object, List<(View, EventHandler)>>();

        public static void Splice(object target) => Splice(target, null);

        /// <summary>
        /// Fields get the view of their id (null when the view is missing); methods are bound to the
        /// Click of their ids. Views are looked up in source, else in the target activity or view.
        /// </summary>
        public static void Splice(object target, View source)
        {
            Func<int, View> find = source != null ? source.FindViewById
                : target is Activity activity ? activity.FindViewById
                : target is View view ? (Func<int, View>)view.FindViewById
                : throw new ArgumentException("Splice needs an activity, a view or a source view: " + target);
            UnbindClicks(target);
            var clicks = new List<(View, EventHandler)>();
            for (var type = target.GetType(); type != null && type != typeof(Java.Lang.Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Members))
                {
                    var splice = field.GetCustomAttribute<SpliceAttribute>(false);
                    if (splice == null) continue;
                    var found = find(splice.Id);
                    if (found != null && !field.FieldType.IsInstanceOfType(found))
                        throw new InvalidCastException($"{type.Name}.{field.Name} is a {field.FieldType.Name}, but view {found} is a {found.GetType().Name}");
                    field.SetValue(target, found);
                }
                foreach (var method in type.GetMethods(Members))
                {
                    foreach (var click in method.GetCustomAttributes<SpliceClickAttribute>(false))
                    {
                        var found = find(click.Id);
                        if (found == null) continue;
                        var handler = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), target, method);
                        found.Click += handler;
                        clicks.Add((found, handler));
                    }
                }
            }
            Bound.AddOrUpdate(target, clicks);
        }

        /// <summary>Unbinds the clicks and clears the fields Splice set.</summary>
        public static void Sever(object target)
        {
            UnbindClicks(target);
            for (var type = target.GetType(); type != null && type != typeof(Java.Lang.Object); type = type.BaseType)
                foreach (var field in type.GetFields(Members))
                    if (field.GetCustomAttribute<SpliceAttribute>(false) != null) field.SetValue(target, null);
        }

        private static void UnbindClicks(object target)
        {
            if (!Bound.TryGetValue(target, out var clicks)) return;
            clicks.ForEach(c => c.View.Click -= c.Handler);
            Bound.Remove(target);
        }
    }

    public static class GeneticsExtensions
    {
        public static void Splice(this object target) => Geneticist.Splice(target);
        public static void Splice(this object target, View source) => Geneticist.Splice(target, source);
        public static void Sever(this object target) => Geneticist.Sever(target);
    }
}

namespace Genetics.Framework
{
    public static class GeneticsExtensions
    {
        public static void Splice(this object target) => Geneticist.Splice(target);
        public static void Sever(this object target) => Geneticist.Sever(target);
    }
}

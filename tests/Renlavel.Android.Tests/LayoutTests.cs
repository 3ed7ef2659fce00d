/*
 * Checks resources against code on a started device. Every compiled layout must inflate and
 * contain the view ids its XML declares. Every concrete LayoutActivity's [Splice] fields must name
 * ids found either in its own layout or in any action-bar layout. Layout files are matched to
 * resource ids through Resource.Layout's fields, and the activities are found by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Views;
using Genetics.Attributes;
using Renlavel.Android.Activities;
using Xunit;

namespace Renlavel.Android.Tests
{
    public class LayoutTests : DeviceTestBase
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        private static IEnumerable<string> IdsIn(string layout, bool views = false) =>
            XDocument.Load(Path.Combine(AndroidHost.ResourcesDir, "layout", layout + ".xml")).Descendants()
                .Where(e => !views || e.Name != "fragment").Select(e => (string)e.Attribute(AndroidNs + "id")).Where(id => id != null && id.StartsWith("@+id/")).Select(id => id.Substring(5));

        [Fact]
        public void Every_layout_inflates_and_holds_the_ids_bound_from_it()
        {
            // Maps each layout's resource id to its field name, which is also its XML file name;
            // ToDictionary throws if two fields share a value.
            var layouts = typeof(Resource.Layout).GetFields().ToDictionary(f => (int)f.GetValue(null), f => f.Name);
            foreach (var layout in layouts)
            {
                var root = AndroidHost.Call(() => LayoutInflater.From(AndroidHost.CurrentActivity).Inflate(layout.Key, null));
                foreach (var id in IdsIn(layout.Value, views: true))
                    Assert.True(root.FindViewById(AndroidHost.IdOf(id)) != null, layout.Value + " lacks " + id);
            }

            // An activity's [Splice] ids stand in its content layout or in an action-bar layout,
            // which FindViewById searches too.
            var actionBarIds = layouts.Values.Where(l => l.Contains("ActionBar", StringComparison.OrdinalIgnoreCase)).SelectMany(l => IdsIn(l)).ToList();
            foreach (var type in typeof(LayoutActivity).Assembly.GetTypes().Where(t => typeof(LayoutActivity).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null))
            {
                var activity = AndroidHost.Call(() => Activator.CreateInstance(type));
                // _layoutId is read right after construction, so each activity must have set it by
                // then; a value with no Resource.Layout field throws in the lookup below.
                var layoutId = (int)typeof(LayoutActivity).GetField("_layoutId", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(activity);
                var ids = IdsIn(layouts[layoutId]).Concat(actionBarIds).ToList();
                for (var t = type; t != typeof(LayoutActivity); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (field.GetCustomAttribute<SpliceAttribute>() is SpliceAttribute splice)
                            Assert.True(ids.Contains(AndroidHost.IdName(splice.Id)), type.Name + "." + field.Name + " is not in " + layouts[layoutId]);
            }
        }
    }
}

/*
 * Links node semantics to Android activity types by the semantic's Id. Map registers a type, and
 * ActivityTypeForNode looks it up through a node's semantic.
 */
using System;
using System.Collections.Generic;

using Android.App;

using JetBrains.Annotations;

using Cydanor.Media.Models;

namespace Renlavel.Android.Logic
{
    public interface IActivityMapper
    {
        void Map<T>(NodeSemantic semantic) where T : Activity;
        Type ActivityTypeForNode(NodeData node);
    }
    public class ActivityMapper : IActivityMapper
    {
        private readonly Dictionary<int, Type> _mapping = new Dictionary<int, Type>();

        public void Map<T>(NodeSemantic semantic)
            where T : Activity
        {
            // The indexer overwrites, so mapping the same Id twice keeps the last type.
            _mapping[semantic.Id] = typeof(T);
        }

        [CanBeNull]
        public Type ActivityTypeForNode(NodeData node)
        {
            // An unmapped Id leaves activityType null, so the lookup returns null instead of
            // throwing.
            _mapping.TryGetValue(node.Semantic.Id, out var activityType);
            return activityType;
        }
    }
}

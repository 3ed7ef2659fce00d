using System;
using System.Collections.Generic;

namespace Fluid.Common
{
    public interface IHandle : IDisposable
    {
        string Description { get; }

        void Release();
    }

    /// <summary>
    /// Calls its release action once; later releases do nothing.
    /// </summary>
    public class Handle : IHandle
    {
        public static readonly IHandle Null = new Handle(null, "Null");

        protected Action _release;

        public Handle(Action release, string description)
        {
            _release = release;
            Description = description;
        }

        public string Description { get; }

        public virtual void Release()
        {
            var release = _release;
            _release = null;
            release?.Invoke();
        }

        public void Dispose() => Release();

        public override string ToString() => Description;
    }

    /// <summary>
    /// Releases its own action and then each child; joins its parent's children.
    /// </summary>
    public class CompositeHandle : Handle
    {
        private readonly List<IHandle> _children = new List<IHandle>();

        public CompositeHandle(IHandle parent, Action action, string description)
            : base(null, description)
        {
            _release = () =>
            {
                action?.Invoke();
                foreach (var child in _children)
                    child.Release();
            };
            (parent as CompositeHandle)?.AddChild(this);
        }

        public void AddChild(IHandle child) => _children.Add(child);
    }

    /// <summary>
    /// Releases the wrapped handle once Release has been called count times.
    /// </summary>
    public class CounterHandle : Handle
    {
        private int _count;

        public CounterHandle(int count, Action release) : base(release, "Counter")
        {
            _count = count;
        }

        public override void Release()
        {
            if (--_count <= 0)
                base.Release();
        }
    }

    /// <summary>
    /// Stands for a handle that is taken later; releasing it releases the inner handle, also when
    /// that arrives afterwards.
    /// </summary>
    public class HandleWrapper : IHandle
    {
        private IHandle _handle;
        private bool _isReleased;

        public IHandle Handle
        {
            get => _handle;
            set
            {
                _handle = value;
                if (_isReleased)
                    _handle?.Release();
            }
        }

        public string Description => _handle?.Description;

        public void Release()
        {
            _isReleased = true;
            _handle?.Release();
        }

        public void Dispose() => Release();
    }

    /// <summary>
    /// Locked while any handle taken with Lock is unreleased; Unlocked is raised when the last one
    /// is released.
    /// </summary>
    public class HandleLock
    {
        private readonly List<IHandle> _handles = new List<IHandle>();

        public event EventHandler Unlocked;

        public bool IsLocked => _handles.Count > 0;

        public IHandle Lock(string description)
        {
            var wrapper = new Wrapper<IHandle>();
            wrapper.Value = new Handle(() =>
            {
                if (_handles.Remove(wrapper.Value) && _handles.Count == 0)
                    Unlocked?.Invoke(this, EventArgs.Empty);
            }, description);
            _handles.Add(wrapper.Value);
            return wrapper.Value;
        }
    }
}

/*
 * Raises PropertyChanged for derived classes and offers two ways to hold it back, each controlled
 * by a HandleLock. While paused, notifications are dropped. While consolidated, each property name
 * is queued once and replayed when the consolidation lock raises Unlocked. Consolidation extends
 * to child notifiers supplied by a virtual hook, so one handle covers the whole tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Fluid.Common {

    /// <summary>
    /// A generic base class for implementing <see cref="T:INotifyPropertyChanged" />.
    /// </summary>
    public class NotifyPropertyChangedBase : INotifyPropertyChanged {

        /// <see cref="INotifyPropertyChanged.PropertyChanged" />
        public event PropertyChangedEventHandler PropertyChanged;
        private readonly HandleLock _pausedNotificationLock = new HandleLock();
        private readonly HandleLock _consolidatedNotificationLock = new HandleLock();
        /// <summary>
        /// Keeps first-seen order without duplicates: changes to A, B, A while consolidated queue A
        /// then B.
        /// </summary>
        private readonly List<string> _consolidatedNotificationPropertyNames = new List<string>();

        public NotifyPropertyChangedBase() {
            // Replay is tied to the lock's Unlocked event for this instance's lifetime.
            _consolidatedNotificationLock.Unlocked += InvokeQueuedConsolidatedNotifications;
        }

        protected void OnPropertyChanged(string propertyName) {
            // Consolidation is checked first, so a queued name is checked against the pause only
            // when it is replayed.
            if (_consolidatedNotificationLock.IsLocked) {
                EnqueueConsolidatedNotificationPropertyChanged(propertyName);
            }
            else {
                if (!_pausedNotificationLock.IsLocked)
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Pauses notification until the return value is disposed. 
        /// </summary>
        public IHandle PauseNotification(string description = "PauseNotification") {
            return _pausedNotificationLock.Lock(description);
        }

        public void WithoutNotification(Action action, string description = "WithoutNotification") {
            using (PauseNotification(description)) {
                action();
            }
        }

        private void EnqueueConsolidatedNotificationPropertyChanged(string propertyName) {
            if (!_consolidatedNotificationPropertyNames.Contains(propertyName))
                _consolidatedNotificationPropertyNames.Add(propertyName);
        }

        private void InvokeQueuedConsolidatedNotifications(object sender, EventArgs eventArgs) {
            foreach (var propertyName in _consolidatedNotificationPropertyNames) {
                // Goes back through OnPropertyChanged instead of raising the event directly, so an
                // active pause still drops the replayed names.
                OnPropertyChanged(propertyName);
            }
            // Clearing after the loop leaves the queue empty for the next consolidation.
            _consolidatedNotificationPropertyNames.Clear();
        }

        /// <summary>
        /// Consolidates all notification until the return value is disposed.
        /// </summary>
        public IHandle ConsolidateNotifications(string description = "ConsolidateNotification") {
            var handleToMyself = _consolidatedNotificationLock.Lock(description);
            // The composite's own action releases this instance's lock, and the handles of the
            // children are attached to it below.
            var result = new CompositeHandle(parent: null, action: handleToMyself.Release, description: description);
            foreach (var child in GetNotificationConsolidationChildren()) {
                var childNotifier = child as NotifyPropertyChangedBase;
                if (childNotifier != null) {
                    result.AddChild(childNotifier.ConsolidateNotifications(description));
                }
                // A child may be a collection of notifiers, and each element is then consolidated.
                var childNotifiers = child as IEnumerable<NotifyPropertyChangedBase>;
                if (childNotifiers != null) {
                    foreach (var notifier in childNotifiers) {
                        result.AddChild(notifier.ConsolidateNotifications(description));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Yields no children by default, so consolidation affects only this instance unless a
        /// derived class overrides this.
        /// </summary>
        protected virtual IEnumerable<object> GetNotificationConsolidationChildren() {
            yield break;
        }

        public void WithConsolidatedNotifications(Action action, string description = "WithConsolidatedNotification") {
            using (ConsolidateNotifications(description)) {
                action();
            }
        }
    }
}

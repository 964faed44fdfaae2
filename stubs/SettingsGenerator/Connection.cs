// Stand-in for the Settings Generator asset's Zenvelin.SettingsGenerator.Connection<T> (plain): links a setting to a value that lives elsewhere and tells its listeners when that value changes.
using System;
using System.Collections.Generic;

namespace Zenvelin.SettingsGenerator
{
    public abstract class Connection<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();
        private T _lastNotifiedValue;
        private bool _hasNotified;

        public abstract T Get();
        public abstract void Set(T value);

        /// <summary>Calls the listeners with newValue unless it equals the value they were last told.</summary>
        public void NotifyListenersIfChanged(T newValue)
        {
            if (_hasNotified && EqualityComparer<T>.Default.Equals(_lastNotifiedValue, newValue))
                return;
            _lastNotifiedValue = newValue;
            _hasNotified = true;
            foreach (Action<T> listener in _listeners.ToArray())
                listener(newValue);
        }

        internal void AddChangeListener(Action<T> listener)
        {
            if (!_listeners.Contains(listener)) _listeners.Add(listener);
        }

        internal void RemoveChangeListener(Action<T> listener)
        {
            _listeners.Remove(listener);
        }
    }
}

// Stand-in for the Settings Generator asset's settings store and its typed settings (plain): values by id, kept as JSON in a file under UnityEngine.Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Zenvelin.SettingsGenerator
{
    public class SettingsStore
    {
        internal const string FileName = "Settings.json";
        private readonly Dictionary<string, object> _settings = new Dictionary<string, object>();
        private JObject _saved = new JObject();

        private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        internal static SettingsStore Load()
        {
            var store = new SettingsStore();
            if (File.Exists(FilePath))
            {
                try
                {
                    store._saved = JObject.Parse(File.ReadAllText(FilePath));
                }
                catch (JsonException e)
                {
                    Debug.LogError($"Settings file \"{FilePath}\" could not be read, defaults are used: {e.Message}");
                }
            }
            return store;
        }

        /// <summary>The bool setting with this id, made with defaultValue (or the saved value) when there is none yet.</summary>
        public Setting<bool> GetOrCreateBool(string id, bool defaultValue)
        {
            return GetOrCreate(id, defaultValue);
        }

        /// <summary>The bool setting with this id, or null when there is none.</summary>
        public Setting<bool> GetBool(string id)
        {
            if (id != null && _settings.TryGetValue(id, out object setting))
                return setting as Setting<bool>;
            return null;
        }

        private Setting<T> GetOrCreate<T>(string id, T defaultValue)
        {
            if (id == null) throw new ArgumentNullException(nameof(id));
            if (_settings.TryGetValue(id, out object existing))
                return (Setting<T>)existing;
            T value = defaultValue;
            if (_saved.TryGetValue(id, out JToken token))
            {
                try { value = token.ToObject<T>(); }
                catch (Exception e) { Debug.LogError($"Saved setting \"{id}\" could not be read, its default is used: {e.Message}"); }
            }
            var setting = new Setting<T>(this, id, value);
            _settings[id] = setting;
            return setting;
        }

        internal void Save(string id, object value)
        {
            _saved[id] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, _saved.ToString(Formatting.Indented));
        }
    }

    /// <summary>One typed setting: its value (saved on change) and an optional connection to where the value takes effect.</summary>
    public class Setting<T>
    {
        private readonly SettingsStore _store;
        private T _value;
        private Connection<T> _connection;

        internal Setting(SettingsStore store, string id, T value)
        {
            _store = store;
            ID = id;
            _value = value;
        }

        internal string ID { get; }

        public T GetValue()
        {
            return _value;
        }

        /// <summary>Stores and saves the value; with propagateChange the connection is set to it too.</summary>
        public void SetValue(T value, bool propagateChange)
        {
            if (!EqualityComparer<T>.Default.Equals(_value, value))
            {
                _value = value;
                _store.Save(ID, value);
            }
            if (propagateChange && _connection != null)
                _connection.Set(value);
        }

        public bool HasConnection()
        {
            return _connection != null;
        }

        public Connection<T> GetConnection()
        {
            return _connection;
        }

        /// <summary>Links the setting to connection; changes the connection reports are stored in the setting.</summary>
        public void SetConnection(Connection<T> connection)
        {
            _connection?.RemoveChangeListener(OnConnectionChanged);
            _connection = connection;
            _connection?.AddChangeListener(OnConnectionChanged);
        }

        private void OnConnectionChanged(T value)
        {
            SetValue(value, false);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using QuateVia.adaptation;
using QuateVia.adaptation.dimension;
using QuateVia.game;
using QuateVia.Protobuf;
using QuateVia.ZalnenorTools.serialization;

namespace QuateVia.player
{
    /// <summary>
    /// A player's progress: settings of any protobuf-able type stored under a ProgressID, and
    /// lists and dictionaries under a key. Each change is saved with the player.
    /// </summary>
    public class PlayerProgress
    {
        readonly Player player;
        readonly Dictionary<ProgressID, byte[]> settings = new Dictionary<ProgressID, byte[]>();

        /// <summary>Called with the change after the coin count changes.</summary>
        public event System.Action<int> CoinCountChangeListener;

        public PlayerProgress(Player player)
        {
            this.player = player;
        }

        /// <summary>A copy of the stored setting, or defaultValue when none is stored.</summary>
        public T GetSetting<T>(ProgressID id, T defaultValue = default(T))
        {
            if (!settings.TryGetValue(id, out byte[] data)) return defaultValue;
            T value = ProtoSerializer.DeserializeProtoObject<ProtoValue<T>>(data).value;
            return value is null ? defaultValue : value;
        }

        public void SetSetting<T>(ProgressID id, T value, DataChangeImportance importance = DataChangeImportance.Normal)
        {
            settings[id] = ProtoSerializer.SerializeProtoObject(new ProtoValue<T> { value = value });
            player.DataChanged(importance);
        }

        public void RemoveSetting(ProgressID id, DataChangeImportance importance = DataChangeImportance.Normal)
        {
            if (settings.Remove(id)) player.DataChanged(importance);
        }

        public void AddRangeToList<T>(ProgressID id, IEnumerable<T> items, DataChangeImportance importance = DataChangeImportance.Normal)
        {
            List<T> list = GetSetting(id, new List<T>());
            list.AddRange(items);
            SetSetting(id, list, importance);
        }

        public V GetFromDictionary<K, V>(ProgressID id, K key, V defaultValue = default(V))
        {
            Dictionary<K, V> dictionary = GetSetting<Dictionary<K, V>>(id);
            return dictionary != null && dictionary.TryGetValue(key, out V value) ? value : defaultValue;
        }

        public void PutToDictionary<K, V>(ProgressID id, K key, V value, DataChangeImportance importance = DataChangeImportance.Normal)
        {
            Dictionary<K, V> dictionary = GetSetting(id, new Dictionary<K, V>());
            dictionary[key] = value;
            SetSetting(id, dictionary, importance);
        }

        public void RemoveFromDictionary<K, V>(ProgressID id, K key, DataChangeImportance importance = DataChangeImportance.Normal)
        {
            Dictionary<K, V> dictionary = GetSetting<Dictionary<K, V>>(id);
            if (dictionary != null && dictionary.Remove(key)) SetSetting(id, dictionary, importance);
        }

        /// <summary>The player's coins, won in levels and spent in the shop.</summary>
        public int CoinCount
        {
            get { return GetSetting(ProgressID.taskCoinCount, 0); }
        }

        public void ChangeCoinCount(int change)
        {
            SetSetting(ProgressID.taskCoinCount, CoinCount + change);
            CoinCountChangeListener?.Invoke(change);
        }

        /// <summary>The player's letter case, else the game's.</summary>
        public ItemCase GetLetterCase()
        {
            return GetSetting(ProgressID.letterCase, GameSettings.textSettings.letterCase);
        }

        /// <summary>True when every named adaptation trigger has been reached.</summary>
        public bool CheckAdaptationTriggers(string[] triggerNames)
        {
            List<string> reached = GetSetting(ProgressID.adaptationTrigger, new List<string>());
            return triggerNames.All(reached.Contains);
        }

        /// <summary>Turns a content dimension on or off for this player.</summary>
        public void SetDimensionOn(ContentType type, bool on)
        {
            PutToDictionary(ProgressID.DimensionOn, (int)type, on);
        }

        internal Dictionary<int, byte[]> Save()
        {
            return settings.ToDictionary(s => (int)s.Key, s => s.Value);
        }

        internal void Load(Dictionary<int, byte[]> saved)
        {
            settings.Clear();
            foreach (var s in saved) settings[(ProgressID)s.Key] = s.Value;
        }
    }
}

/*
 * String-keyed map of SaveValue items; the enum overloads use the enum member's name as the key.
 * The binary form is a count, then for each IBinarizable entry its key, a type byte and the
 * entry's own payload. The KeyStore handed in is passed on to nested values, so a key repeated
 * anywhere in the tree is written in full once and as a "$n" reference after that. Reading follows
 * the same steps in stream order, and its KeyStore fills up in the same order as the writer's.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using UnityEngine.Purchasing.MiniJSON;

namespace TelneDor.Core
{
    public class SaveObject : SaveValue, IEnumerable<KeyValuePair<string, SaveValue>>, IBinarizable
    {
        private Dictionary<string, SaveValue> _items;

        public SaveValue this[Enum e]
        {
            // e.ToString() gives the member name, so SaveTag.Int maps to the key "Int".
            get { return this[e.ToString()]; }
            set { this[e.ToString()] = value; }
        }

        public SaveValue this[Enum e, string comment]
        {
            set { this[e.ToString(), comment] = value; }
        }

        public SaveValue this[string key]
        {
            get
            {
                SaveValue val;
                if (_items.TryGetValue(key, out val))
                {
                    return val;
                }
                // A missing key returns null instead of throwing; Has tells a missing key apart,
                // and Get returns a chosen default instead.
                return null;
            }
            set { _items[key] = value; }
        }

        public SaveValue this[string key, string comment]
        {
            set { _items[key] = value; }
        }

        public SaveObject()
        {
            _items = new Dictionary<string, SaveValue>();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string ToBase64String()
        {
            var stream = new System.IO.MemoryStream();
            string val;
            using (var writer = new System.IO.BinaryWriter(stream))
            {
                // Uses a fresh KeyStore, as FromBase64String does, so the two round-trip.
                WriteBinary(writer, new KeyStore());
                stream.Flush();
                val = Convert.ToBase64String(stream.ToArray());
            }
            return val;
        }

        public static SaveObject FromBase64String(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                return null;
            }

            SaveObject obj = new SaveObject();
            var inputStream = new MemoryStream(Convert.FromBase64String(base64String));
            using (var reader = new System.IO.BinaryReader(inputStream))
            {
                obj.ReadBinary(reader, new KeyStore());
            }
            return obj;
        }

        public override SaveValueType GetSaveValueType()
        {
            return SaveValueType.Object;
        }

        public SaveValue Get(string key, SaveValue defaultValue)
        {
            SaveValue val;
            if (_items.TryGetValue(key, out val))
            {
                return val;
            }
            return defaultValue;
        }

        public SaveValue Get(Enum e, SaveValue defaultValue)
        {
            return Get(e.ToString(), defaultValue);
        }

        public bool Has(Enum e)
        {
            return Has(e.ToString());
        }

        public bool Has(string key)
        {
            return _items.ContainsKey(key);
        }

        public IEnumerator<KeyValuePair<string, SaveValue>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public void WriteBinary(BinaryWriter writer, KeyStore keyStore)
        {
            // Counts only IBinarizable values so the count matches the entries actually written.
            writer.Write(_items.Count(item => item.Value is IBinarizable));

            foreach (var item in _items)
            {
                IBinarizable binarizable = item.Value as IBinarizable;
                if (binarizable != null)
                {
                    // With a null store every key is written in full, and ReadBinary skips key
                    // resolution when given null, so both sides must agree on whether a store is
                    // used.
                    writer.Write(keyStore == null ? item.Key : keyStore.Add(item.Key));
                    writer.Write((byte)item.Value.GetSaveValueType());
                    binarizable.WriteBinary(writer, keyStore);
                }
            }
        }

        public void ReadBinary(BinaryReader reader, KeyStore keyStore)
        {
            int itemCount = reader.ReadInt32();

            for (int i = 0; i < itemCount; ++i)
            {
                string itemKey = reader.ReadString();
                if (keyStore != null)
                {
                    itemKey = keyStore.Get(itemKey);
                }
                int itemType = reader.ReadByte();
                SaveValue value = SaveValue.Instantiate(itemType);

                IBinarizable binarizable = value as IBinarizable;
                if (binarizable != null)
                {
                    binarizable.ReadBinary(reader, keyStore);
                    // Assignment through the indexer means that if a key appears twice in the
                    // stream, the last value is kept.
                    _items[itemKey] = value;
                }
            }
        }

        public string ToJsonString()
        {
            return Json.Serialize(_items);
        }
    }
}

/*
 * Ordered list of SaveValue items that serializes itself as an item count, then a type byte and a
 * payload for each item. Reading rebuilds each item from its type byte through
 * SaveValue.Instantiate and lets the item read its own payload. The KeyStore is passed down so
 * that nested objects share key references with the rest of the document.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Purchasing;

namespace TelneDor.Core
{
    public class SaveArray : SaveValue, IEnumerable<SaveValue>, IBinarizable
    {
        private List<SaveValue> _items;

        public SaveValue this[int index] { get { return _items[index]; } }
        public int Count { get { return _items.Count; } }

        public SaveArray()
        {
            _items = new List<SaveValue>();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override SaveValueType GetSaveValueType()
        {
            return SaveValueType.Array;
        }

        public void Add(SaveValue val)
        {
            _items.Add(val);
        }

        public void Add(SaveValue val, string comment)
        {
            _items.Add(val);
        }

        public IEnumerator<SaveValue> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public void WriteBinary(BinaryWriter writer, KeyStore keyStore)
        {
            // Counts only IBinarizable items so the count matches the entries the loop writes;
            // other items are left out of the stream.
            writer.Write(_items.Count(item => item is IBinarizable));

            foreach (var item in _items)
            {
                IBinarizable binarizable = item as IBinarizable;
                if (binarizable != null)
                {
                    writer.Write((byte)item.GetSaveValueType());
                    binarizable.WriteBinary(writer, keyStore);
                }
            }
        }

        public void ReadBinary(BinaryReader reader, KeyStore keyStore)
        {
            int itemCount = reader.ReadInt32();

            for (int i = 0; i < itemCount; ++i)
            {
                // The type byte has to be read before the payload because it decides which value
                // class reads the bytes that follow.
                int itemType = reader.ReadByte();
                SaveValue value = SaveValue.Instantiate(itemType);

                IBinarizable binarizable = value as IBinarizable;
                if (binarizable != null)
                {
                    binarizable.ReadBinary(reader, keyStore);
                    _items.Add(value);
                }
            }
        }

        public string ToJsonString()
        {
            return MiniJson.JsonEncode(_items);
        }
    }
}

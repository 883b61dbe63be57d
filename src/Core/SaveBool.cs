/*
 * Boolean save value written as the single byte BinaryWriter uses for a bool. Implicit conversions
 * go both ways, so a plain bool can be used where a SaveBool is expected and back.
 */
using System.IO;

namespace TelneDor.Core
{
    public class SaveBool : SaveValue, IBinarizable
    {
        public bool Value { get; set; }

        public SaveBool()
        {
        }

        public SaveBool(bool val)
        {
            Value = val;
        }

        public override SaveValueType GetSaveValueType()
        {
            return SaveValueType.Bool;
        }

        public void WriteBinary(BinaryWriter writer, KeyStore keyStore)
        {
            writer.Write(Value);
        }

        public void ReadBinary(BinaryReader reader, KeyStore keyStore)
        {
            Value = reader.ReadBoolean();
        }

        public static implicit operator SaveBool(bool val) { return new SaveBool(val); }
        public static implicit operator bool(SaveBool val) { return val.Value; }
    }
}

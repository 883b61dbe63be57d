/*
 * Wraps a string as a save value and writes it in BinaryWriter's length-prefixed string format,
 * which ReadString reads back.
 */
using System.IO;

namespace TelneDor.Core
{
	public class SaveString : SaveValue, IBinarizable
{
	public string Value { get; set; }

	public SaveString()
	{
		Value = string.Empty;
	}
	public SaveString(string val)
	{
		Value = val;
	}

	public override SaveValueType GetSaveValueType()
	{
		return SaveValueType.String;
	}
	public void WriteBinary(BinaryWriter writer, KeyStore keyStore)
	{
		// A null Value is written as an empty string, so it reads back as empty rather than null.
		writer.Write(Value == null ? string.Empty : Value);
	}
	public void ReadBinary(BinaryReader reader, KeyStore keyStore)
	{
		Value = reader.ReadString();
	}
	public static implicit operator SaveString(string val)
	{
		return new SaveString(val);
	}
	public static implicit operator string(SaveString val)
	{
		return val.Value;
	}
}
}

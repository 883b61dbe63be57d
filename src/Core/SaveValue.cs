/*
 * Base for the save-value kinds, with a factory that builds a value from a numeric type code and
 * conversions to and from plain C# values. Converting a value of the wrong kind gives an empty or
 * zero default instead of throwing. ToString gives a trimmed text form for each kind.
 */
using System;

namespace TelneDor.Core
{
	public abstract class SaveValue
{
	public abstract SaveValueType GetSaveValueType();
	public static SaveValue Instantiate(int type)
	{
		switch ((SaveValueType)type)
		{
			case SaveValueType.Object:
				return new SaveObject();
			case SaveValueType.Array:
				return new SaveArray();
			case SaveValueType.String:
				return new SaveString();
			case SaveValueType.Number:
				return new SaveNumber();
			case SaveValueType.Bool:
				return new SaveBool();
		}

		// Type codes outside the five known kinds give null.
		return null;
	}

	public static implicit operator SaveValue(string val)
	{
		return new SaveString(val);
	}
	public static explicit operator string(SaveValue val)
	{
		if (val is SaveString valType)
		{
			return valType.Value;
		}

		// A null or non-string value gives the empty string.
		return String.Empty;
	}
	public static implicit operator SaveValue(float val)
	{
		return new SaveNumber(val);
	}
	public static explicit operator float(SaveValue val)
	{
		if (val is SaveNumber valType)
		{
			return (float)valType;
		}

		return 0f;
	}
	public static implicit operator SaveValue(int val)
	{
		return new SaveNumber(val);
	}
	public static explicit operator int(SaveValue val)
	{
		if (val is SaveNumber valType)
		{
			return (int)valType;
		}

		return 0;
	}
	public static implicit operator SaveValue(long val)
	{
		return new SaveNumber(val);
	}
	public static explicit operator long(SaveValue val)
	{
		if (val is SaveNumber valType)
		{
			return (long)valType;
		}

		return 0L;
	}
	public static implicit operator SaveValue(bool val)
	{
		return new SaveBool(val);
	}
	public static explicit operator bool(SaveValue val)
	{
		// Anything other than a SaveBool, including null, reads as false.
		return (val is SaveBool valType) && (bool)valType;
	}

	public override string ToString()
	{
		switch (GetSaveValueType())
		{
			case SaveValueType.String:
				return (((SaveString)this).Value ?? string.Empty).Trim();
			case SaveValueType.Number:
				return ((SaveNumber)this).Value.ToString().Trim();
			case SaveValueType.Bool:
				// Booleans print as 1 or 0, and objects and arrays print as their JSON text.
				return ((SaveBool)this).Value ? "1" : "0";
			case SaveValueType.Object:
				return ((SaveObject)this).ToJsonString().Trim();
			case SaveValueType.Array:
				return ((SaveArray)this).ToJsonString().Trim();
		}

		return string.Empty;
	}
}
}

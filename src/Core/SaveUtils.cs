/*
 * Converts Unity vectors, enums, UTC dates and time spans to save values and back. Each save
 * builds an array of named components, and each load reads those components by position, so their
 * order must not change.
 */
using System;
using UnityEngine;

namespace TelneDor.Core
{
	public static class SaveUtils
{
	public static SaveArray SaveVector3(Vector3 vector)
	{
		return new SaveArray()
		{
			{ vector.x, "X" },
			{ vector.y, "Y" },
			{ vector.z, "Z" }
		};
	}
	public static Vector3 LoadVector3(SaveValue saveValue)
	{
		if (saveValue is SaveArray saveArray)
		{
			// Elements that are not numbers convert to 0 through SaveValue's explicit operators.
			return new Vector3((float)saveArray[0], (float)saveArray[1], (float)saveArray[2]);
		}

		return Vector3.zero;
	}
	public static SaveString SaveEnum<T>(T enumValue)
	{
		return new SaveString(enumValue.ToString());
	}
	public static T LoadEnum<T>(SaveValue value)
	{
		if (value is SaveString saveString)
		{
			// Enum.Parse expects the name written by SaveEnum and throws on a name the enum does
			// not define.
			return (T)Enum.Parse(typeof(T), saveString);
		}

		return default;
	}
	public static SaveArray SaveDateTime(this DateTime dateTime)
	{
		// Local or unspecified times throw, so stored components are always in UTC.
		if (dateTime.Kind != DateTimeKind.Utc)
		{
			throw new InvalidTimeZoneException("DateTime Should be UTC");
		}

		return new SaveArray()
		{
			{ dateTime.Year, "Year" },
			{ dateTime.Month, "Month" },
			{ dateTime.Day, "Day" },
			{ dateTime.Hour, "Hour" },
			{ dateTime.Minute, "Minute" },
			{ dateTime.Second, "Second" },
			{ dateTime.Millisecond, "Millisecond" }
		};
	}
	public static DateTime LoadDateTime(SaveValue value, DateTime defaultDate = default)
	{
		if (value is SaveNumber)
		{
			// A single number is read as a UTC tick count.
			return new DateTime((long)value, DateTimeKind.Utc);
		}
		else if (value is SaveArray saveArray)
		{
			return new DateTime((int)saveArray[0], (int)saveArray[1], (int)saveArray[2],
				(int)saveArray[3], (int)saveArray[4], (int)saveArray[5], (int)saveArray[6], DateTimeKind.Utc);
		}

		return defaultDate;
	}
	public static SaveValue SaveTimeSpan(TimeSpan timeSpan)
	{
		return new SaveArray()
		{
			{ timeSpan.Days, "Days" },
			{ timeSpan.Hours, "Hours" },
			{ timeSpan.Minutes, "Minutes" },
			{ timeSpan.Seconds, "Seconds" },
			{ timeSpan.Milliseconds, "Milliseconds" }
		};
	}
	public static TimeSpan LoadTimeSpan(SaveValue saveValue)
	{
		// A number is read as ticks, and an array as days, hours, minutes, seconds and
		// milliseconds; for example, [1, 2, 3, 0, 0] is 1 day, 2 hours and 3 minutes.
		if (saveValue is SaveNumber)
		{
			return new TimeSpan((long)saveValue);
		}
		else if (saveValue is SaveArray saveArray)
		{
			return new TimeSpan((int)saveArray[0], (int)saveArray[1], (int)saveArray[2], (int)saveArray[3], (int)saveArray[4]);
		}

		return TimeSpan.Zero;
	}
}
}

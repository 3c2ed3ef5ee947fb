using System;
using System.Collections.Generic;
using System.Linq;

public static class EnumUtils
{
	/// <summary>
	/// Returns a generic enumerable of an enumerated type.
	/// </summary>
	public static IEnumerable<T> GetValues<T>()
	{
		return Enum.GetValues (typeof(T)).Cast<T> ();
	}

	/// <summary>
	/// Matches names ignoring case. An unknown name returns default(T), the zero value, instead of
	/// failing.
	/// </summary>
	public static T ParseValue<T>(string value)
	{
		foreach (var o in GetValues<T>()) {
			if (string.Equals(o.ToString(), value, StringComparison.OrdinalIgnoreCase))
				return o;
		}
		return default(T);
	}

	/// <summary>
	/// Determines whether an enumerated type has a specific flag.
	/// </summary>
	/// <param name="type">Enumerated type to test.</param>
	/// <param name="value">Flag value.</param>
	/// <returns>Whether the enumerated type has the specified flag.</returns>
	public static bool HasValue<T> (this Enum type, T value)
	{
		try
		{
			// Here value is a bit index, not a mask: value 3 tests 1 << 3 = 8. Any exception, such
			// as a non-int enum, reads as false.
			return (((int)(object)type & (1 << (int)(object)value)) > 0);
		}
		catch
		{
			return (false);
		}
	}

	/// <summary>
	/// Determines whether an enumerated type is equal to a specific value.
	/// </summary>
	/// <param name="type">Enumerated type to test.</param>
	/// <param name="value">Flag value.</param>
	/// <returns>Whether the enumerated type is equal to the specified value.</returns>
	public static bool Is<T> (this Enum type, T value)
	{
		try
		{
			// Compares the underlying ints, so members of different enum types with the same
			// number count as equal.
			return ((int)(object)type == (int)(object)value);
		}
		catch
		{
			return (false);
		}
	}

	/// <summary>
	/// Appends a given flag to an enumerated type.
	/// </summary>
	/// <param name="type">Enumerated type to append flag to.</param>
	/// <param name="value">Flag to append to enumerated type.</param>
	/// <returns>The updated enumerated type.</returns>
	public static T Add<T> (this Enum type, T value)
	{
		try
		{
			// value is a bit index here too: type 1 with value 2 gives 1 | 4 = 5.
			return (T)(object)((int)(object)type | (1 << (int)(object)value));
		}
		catch (Exception ex)
		{
			throw new ArgumentException(
				string.Format(
					"Could not append value from enumerated type '{0}'.",
					typeof(T).Name
				), ex);
		}
	}

	/// <summary>
	/// Removes a given flag from an enumerated type.
	/// </summary>
	/// <typeparam name="T">Enumerated type.</typeparam>
	/// <param name="type">Enumerated type to remove flag from.</param>
	/// <param name="value">Flag to remove from enumerated type.</param>
	/// <returns>The updated enumerated type.</returns>
	public static T Remove<T> (this Enum type, T value)
	{
		try
		{
			return (T)(object)((int)(object)type & ~(1 << (int)(object)value));
		}
		catch (Exception ex)
		{
			throw new ArgumentException(
				string.Format(
					"Could not remove value from enumerated type '{0}'.",
					typeof(T).Name
				), ex);
		}
	}

	/// <summary>
	/// Unlike ParseValue, an unknown name throws ArgumentException. Numeric strings are also
	/// accepted.
	/// </summary>
	public static T ParseEnum<T>(string value)
	{
		return (T)Enum.Parse(typeof(T), value, true);
	}

}

/*
 * Sets, clears, tests and flips bit flags on boxed enum values by unboxing both operands to int,
 * so every method needs enums backed by int.
 */
using System;

public static class EnumFlagsUtils
{
	public static Enum SetFlag (this Enum type, Enum value)
	{
		return (Enum)Enum.ToObject(type.GetType(), (int) (object) type | (int) (object) value);
	}

	public static Enum UnsetFlag(Enum type, Enum value)
	{
		return (Enum)Enum.ToObject(type.GetType(), (int)(object)type & ~(int)(object)value);
	}

	public static bool HasFlag(Enum type, Enum value)
	{
		// True only when all bits of value are set in type, so a zero value always passes.
		return ((int)(object)type & (int)(object)value) == (int)(object)value;
	}

	public static Enum ToggleFlag(Enum type, Enum value)
	{
		return (Enum)Enum.ToObject(type.GetType(), (int)(object)type ^ (int)(object)value);
	}
}

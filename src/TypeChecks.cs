/*
 * Holds shared Type fields and tests whether a generic type is constructed from TargetGenericType;
 * non-generic types give false.
 */
using System;

internal static class TypeChecks
{
	public static readonly Type BaseType;
	public static readonly Type TargetGenericType;
	public static readonly Type SecondaryType;
	public static readonly Type TertiaryType;

	public static bool IsTargetGeneric(Type type)
	{
		if (type.IsGenericType)
		{
			return type.GetGenericTypeDefinition() == TargetGenericType;
		}
		return false;
	}
}

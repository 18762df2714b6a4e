/*
 * Splits reflected types into a base type plus a stack of array, by-ref and pointer modifiers, and
 * rebuilds them. GetModifiers pushes modifiers from outermost to innermost, and ApplyModifiers
 * pops them. With the last pushed entry popped first, the innermost modifier is applied first. For
 * int*[], GetModifiers pushes Array then Pointer, and ApplyModifiers on int makes int* and then
 * int*[].
 */
using System;

internal static class TypeModifierHelper
{
    public static Type ResolveBaseType(Type type)
    {
        // Recurses through every layer: for int*[] it strips the array, then the pointer, and
        // returns int.
        if (type.IsByRef || type.IsArray || type.IsPointer)
        {
            return ResolveBaseType(type.GetElementType());
        }
        return type;
    }

    public static Type ResolveElementType(Type type)
    {
        // Strips one layer only and leaves arrays as they are, so int[] comes back unchanged while
        // int* becomes int.
        if (type.HasElementType && !type.IsArray)
        {
            type = type.GetElementType();
        }
        return type;
    }

    public static ModifierStack<TypeModifier> GetModifiers(Type type)
    {
        ModifierStack<TypeModifier> qualifiers = new ModifierStack<TypeModifier>();
        var elementType = type;

        while (true)
        {
            if (elementType.IsArray)
            {
                // The rank is kept, so a two-dimensional int[,] is rebuilt with rank 2.
                qualifiers.Push(new TypeModifier { typeQualifier = ModifierKind.Array, rank = elementType.GetArrayRank() });
                elementType = elementType.GetElementType();
                continue;
            }

            if (elementType.IsByRef)
            {
                qualifiers.Push(new TypeModifier { typeQualifier = ModifierKind.ByRef });
                elementType = elementType.GetElementType();
                continue;
            }

            if (elementType.IsPointer)
            {
                qualifiers.Push(new TypeModifier { typeQualifier = ModifierKind.Pointer });
                elementType = elementType.GetElementType();
                continue;
            }

            break;
        }
        return qualifiers;
    }

    public static ModifierStack<TypeModifier> ParseModifiers(string type)
    {
        string element = type;
        ModifierStack<TypeModifier> list = new ModifierStack<TypeModifier>();
        while (true)
        {
            // Each matching suffix pushes a modifier and removes the last character, until neither
            // suffix matches; only the modifiers are returned, not the stripped name.
            if (element.EndsWith(StringResolver.ResolveString(85327066), StringComparison.Ordinal))
            {
                list.Push(new TypeModifier { typeQualifier = ModifierKind.ByRef });
                element = element.Substring(0, element.Length - 1);
                continue;
            }
            if (element.EndsWith(StringResolver.ResolveString(85327058), StringComparison.Ordinal))
            {
                list.Push(new TypeModifier { typeQualifier = ModifierKind.Pointer });
                element = element.Substring(0, element.Length - 1);
                continue;
            }
            break;
        }
        return list;
    }

    public static Type ApplyModifiers(Type type, ModifierStack<TypeModifier> qualifiers)
    {
        Type type2 = type;
        while (qualifiers.Count > 0)
        {
            var qualifier = qualifiers.Pop();
            switch (qualifier.typeQualifier)
            {
                case ModifierKind.Array:
                    // Rank 1 uses MakeArrayType() because MakeArrayType(1) creates a
                    // multidimensional array type of rank 1, which differs from an ordinary T[]
                    // vector.
                    type2 = qualifier.rank == 1 ? type2.MakeArrayType() : type2.MakeArrayType(qualifier.rank);
                    break;
                case ModifierKind.ByRef:
                    type2 = type2.MakeByRefType();
                    break;
                case ModifierKind.Pointer:
                    type2 = type2.MakePointerType();
                    break;
            }
        }
        return type2;
    }
}

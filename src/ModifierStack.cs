/*
 * The type modifiers (array, by-reference, pointer) read off a type, last in first out, so that
 * applying them again rebuilds the type from its element outwards.
 */
using System.Collections.Generic;

internal sealed class ModifierStack<T> : Stack<T>
{
}

/*
 * Declares an empty sealed class with no members or behaviour.
 */
using UnityEngine;

public sealed class QuickInventory
{
}

/*
 * Marks a network message class with the numeric id it travels under.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
internal sealed class NetworkMessageIDAttribute : Attribute
{
    public int messageId;

    public NetworkMessageIDAttribute(int messageId)
    {
        this.messageId = messageId;
    }
}

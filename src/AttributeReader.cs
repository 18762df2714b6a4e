/*
 * Reads the message id from the NetworkMessageIDAttribute on a type, looking only at attributes
 * declared on the type itself and not inherited ones.
 */
using System;
using System.Reflection;

class AttributeReader
{
    public static int GetAttributeValue(Type type)
    {
        object[] attributes;
        NetworkMessageIDAttribute networkMessageIDAttribute;
        attributes = type.GetCustomAttributes(typeof(NetworkMessageIDAttribute), false);
        for (int i = 0; i < attributes.Length; i++)
        {
            networkMessageIDAttribute = (NetworkMessageIDAttribute)attributes[i];
            // The loop returns on its first pass; with no attribute, it throws with the type
            // appended to the message.
            return networkMessageIDAttribute.messageId;
        }
        throw new Exception(StringResolver.ResolveString(85239346) + type);
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Limits what a save or settings file may create when it is read back: the game's and the engine's
/// types, primitives and strings, and arrays and the generic collections over those. Any other type in the
/// file stops the read with a SerializationException.
/// </summary>
public class SaveFileBinder : SerializationBinder
{
    private static readonly HashSet<Type> allowedGenericTypes = new HashSet<Type>
    {
        typeof(List<>), typeof(Dictionary<,>), typeof(HashSet<>), typeof(KeyValuePair<,>), typeof(Nullable<>),
        typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1"),
        typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.ObjectEqualityComparer`1"),
        typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.EnumEqualityComparer`1"),
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsAllowed(type))
        {
            throw new SerializationException("Type not allowed in a save file: " + typeName);
        }
        return type;
    }

    private static bool IsAllowed(Type type)
    {
        if (type.IsArray)
        {
            return IsAllowed(type.GetElementType());
        }
        if (type.IsGenericType)
        {
            if (!allowedGenericTypes.Contains(type.GetGenericTypeDefinition()))
            {
                return false;
            }
            foreach (Type argument in type.GetGenericArguments())
            {
                if (!IsAllowed(argument))
                {
                    return false;
                }
            }
            return true;
        }
        return type.IsPrimitive || type == typeof(object) || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
            || type.Assembly == typeof(SaveFileBinder).Assembly || type.Assembly == typeof(UnityEngine.Random.State).Assembly;
    }
}

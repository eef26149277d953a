using System;
using System.Reflection;
using UnityEngine;

namespace IdentifierExtensions
{
    /// <summary>
    /// Maps enum members to and from the id in their [Identifier] attribute.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The member whose Identifier equals the id; an unknown id gives the default member.
        /// </summary>
        public static T ParseIdentifierEnum<T>(this string identifier) where T : struct, Enum
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                Identifier attribute = field.GetCustomAttribute<Identifier>();
                if (attribute != null && attribute.identifier == identifier)
                    return (T)field.GetValue(null);
            }
            Debug.LogWarning("No " + typeof(T).Name + " has the identifier " + identifier);
            return default(T);
        }

        /// <summary>
        /// Null for a member without an Identifier.
        /// </summary>
        public static string GetIdentifier(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            Identifier attribute = field == null ? null : field.GetCustomAttribute<Identifier>();
            return attribute == null ? null : attribute.identifier;
        }
    }
}

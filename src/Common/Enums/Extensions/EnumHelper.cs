/*
 * Reads the Name or Description of the DisplayAttribute on the member whose name an object's
 * ToString returns, such as an enum field. GetNameAttribute and GetDescriptionAttribute both go
 * through GetDisplayValue, which finds that member by reflection. When the attribute has a
 * ResourceType, its text is treated as a key, and LookupResource replaces it with the value of
 * that type's public static string property of the same name. Each miss falls back to readable
 * text: the key itself, or the member name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Calculator.Common.Enums.Extensions
{
    internal static class EnumHelper
    {
        /// <summary>
        /// Searches for a public static string property with no index parameters whose name is the
        /// key; with ResManager as the type, the key "Cable" returns that property's text. If there
        /// is no such property or no getter, the key comes back unchanged.
        /// </summary>
        private static string LookupResource(IReflect resourceManagerProvider, string resourceKey)
        {
            PropertyInfo? resourceProperty = resourceManagerProvider.GetProperty(
                resourceKey,
                BindingFlags.Public | BindingFlags.Static,
                null,
                typeof(string),
                Type.EmptyTypes,
                null);

            if (resourceProperty == null)
            {
                return resourceKey;
            }

            if (resourceProperty.GetMethod is not null)
            {
                return (string)resourceProperty.GetMethod.Invoke(null, null)!;
            }

            return resourceKey;
        }

        public static string GetNameAttribute(this object current)
        {
            return GetDisplayValue(current, "Name");
        }

        public static string GetDescriptionAttribute(this object current)
        {
            return GetDisplayValue(current, "Description");
        }

        private static string GetDisplayValue(object current, string parameterName)
        {
            if (current is null)
            {
                return string.Empty;
            }

            string currentElement = current.ToString() ?? string.Empty;
            // GetMember matches the exact ToString text, so a flags combination such as "A, B", or
            // an undefined numeric enum value, finds nothing and is returned as is.
            MemberInfo[] memInfo = current.GetType().GetMember(currentElement);

            if (memInfo.Length == 0)
            {
                return currentElement;
            }

            // Only the first matching member and its first DisplayAttribute are used. A member
            // without one falls through to its name.
            foreach (object attr in memInfo[0].GetCustomAttributes(typeof(DisplayAttribute), false))
            {
                if (attr is DisplayAttribute displayAttr)
                {
                    return parameterName switch
                    {
                        "Name" => displayAttr.ResourceType is not null ?
                            LookupResource(displayAttr.ResourceType, displayAttr.Name ?? string.Empty) : displayAttr.Name!,
                        "Description" => displayAttr.ResourceType is not null ?
                            LookupResource(displayAttr.ResourceType, displayAttr.Description ?? string.Empty) : displayAttr.Description!,
                        _ => string.Empty,
                    };
                }
            }

            return currentElement;
        }
    }
}

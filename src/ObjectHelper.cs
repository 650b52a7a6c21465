/*
 * Provides small checks on arbitrary objects: blankness judged by ToString, a string-or-empty
 * conversion, and a reflection-based comparison of two objects' public properties by their text
 * values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

[MarkerAttribute]
public static class ObjectHelper
{
    [MarkerAttribute]
    public static bool IsNullOrBlank(object value)
    {
        return value == null || string.IsNullOrEmpty(value.ToString().Trim());
    }

    [MarkerAttribute]
    public static string AsStringOrEmpty(object value)
    {
        string result;
        if (value as string != null)
        {
            result = value.ToString();
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }

    [MarkerAttribute]
    public static bool PublicPropertiesEqual(object first, object second)
    {
        bool result = false;
        if (first == null && second == null)
        {
            result = true;
        }
        else if (first != null && second != null)
        {
            Type type = first.GetType();
            List<PropertyInfo> list = new List<PropertyInfo>();
            list.AddRange(type.GetProperties());
            Type type2 = second.GetType();
            List<PropertyInfo> list2 = new List<PropertyInfo>();
            list2.AddRange(type2.GetProperties());
            foreach (PropertyInfo propertyInfo in list2)
            {
                PropertyNameMatcher matcher = new PropertyNameMatcher();
                matcher.targetProperty = propertyInfo;
                PropertyInfo propertyInfo2 = list.Find(new Predicate<PropertyInfo>(matcher.MatchesProperty));
                if (propertyInfo2 != null && string.Concat(propertyInfo.GetValue(second, null)) != string.Concat(propertyInfo2.GetValue(first, null)))
                {
                    return false;
                }
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Holds the property being matched, so that its method can serve as the predicate for Find.
    /// </summary>
    private sealed class PropertyNameMatcher
    {
        public PropertyInfo targetProperty;

        public bool MatchesProperty(PropertyInfo candidate)
        {
            return candidate.Name == this.targetProperty.Name && candidate.PropertyType.Equals(this.targetProperty.PropertyType);
        }
    }
}

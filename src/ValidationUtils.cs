using System;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class ValidationUtils
{
    /// <summary>
    /// Tells whether the object has fields marked NotNull (its base classes' included) that are null or unassigned,
    /// and lists them, one a line, in text.
    /// </summary>
    public static bool AreThereNullFields(object o, out string text)
    {
        var nullFields = new StringBuilder();
        if (o.IsNull())
        {
            nullFields.Append("Object to validate is null\n");
        }
        else
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = o.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (field.IsDefined(typeof(NotNullAttribute), true) && field.GetValue(o).IsNull())
                    {
                        nullFields.AppendFormat("Field {0} ({1}) is null\n", field.Name, field.FieldType.Name);
                    }
                }
            }
        }

        text = nullFields.ToString();
        return text.Length > 0;
    }
}

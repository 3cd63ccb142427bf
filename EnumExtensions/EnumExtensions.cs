using System;
using System.Reflection;

namespace EnumExtensions
{
    /// <summary>
    /// Gives an enum member the display text that ToDescription returns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// The member's EnumDescription text, else its name (or number when the value names no member).
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                EnumDescriptionAttribute attr = field.GetCustomAttribute<EnumDescriptionAttribute>(false);
                if (attr != null)
                    return attr.Description;
            }
            return value.ToString();
        }
    }
}

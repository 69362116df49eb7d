using System;
using System.Reflection;

namespace Zennotia.Common.Shapefile
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DescriptionAttribute : Attribute
    {
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
    }

    public static class EnumDescription
    {
        /// <summary>
        /// The Description attribute on an enum value, or null when it has none.
        /// </summary>
        public static DescriptionAttribute GetDescriptionAttribute(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
        }
    }
}

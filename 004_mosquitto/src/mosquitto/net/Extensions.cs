/*
 * Turns a ReturnCode.Code value into readable text by reading its DescriptionAttribute through
 * reflection, falling back to the enum member's name.
 */
using System.Reflection;
using System.ComponentModel;

namespace mosquitto.net
{
    public static class Extensions
    {
        public static string Description(this ReturnCode.Code value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Only the first DescriptionAttribute is used; a member without one yields its own
            // name, so a plain member named Foo returns "Foo".
            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
    }
}

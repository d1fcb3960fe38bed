/*
 * Returns the DescriptionAttribute text of an enum value, read by reflection from the matching
 * field, or the member name when that field has no such attribute.
 */
using System.ComponentModel;

namespace mosquitto.net
{
    public static class Extension
    {
        public static string Description(this ConnectionResult value)
        {
            var fi = value.GetType().GetField(value.ToString());

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof (DescriptionAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Description;
            return value.ToString();

        }
    }
}

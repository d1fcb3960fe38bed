namespace ObleTra.Common
{
    /// <summary>
    /// Markers ByteToStringHelper looks for (in lower case) to tell a picture stored as
    /// base64 data-URL text from raw picture bytes.
    /// </summary>
    public class ConfigurationHelper
    {
        public class ZenrarenScsyndataLibConst
        {
            public const string headstr = "data:image/";

            public const string headblankstr = ";base64,";
        }
    }
}

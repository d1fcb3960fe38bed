namespace VeltaVia.Properties {

    public partial class Resources {

        public static string Infomation {
            get {
                return ResourceManager.GetString("Infomation", resourceCulture);
            }
        }

        public static string TEXT_NODATA {
            get {
                return ResourceManager.GetString("TEXT_NODATA", resourceCulture);
            }
        }

        public static string STARTTIME {
            get {
                return ResourceManager.GetString("STARTTIME", resourceCulture);
            }
        }

        public static string ENDTIME {
            get {
                return ResourceManager.GetString("ENDTIME", resourceCulture);
            }
        }

        public static string DATETIMEFORMAT {
            get {
                return ResourceManager.GetString("DATETIMEFORMAT", resourceCulture);
            }
        }
    }
}

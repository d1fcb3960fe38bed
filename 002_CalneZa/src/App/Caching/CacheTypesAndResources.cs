namespace App.Caching {
    internal class TimestampedValue<T> {
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        private T value;
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        private long timestamp;
        public TimestampedValue (T value) {
            SetTimestamp (CalneZa.UI.Utils.Extends.ToTimeStamp (System.DateTime.Now));
            this.Value = value;
        }
        public T Value {
            get {
                return value;
            }
            set {
                this.value = value;
            }
        }
        public long GetTimestamp () {
            return timestamp;
        }
        public void SetTimestamp (long e) {
            timestamp = e;
        }
    }
}
namespace CalneZa.UI.Utils {
    public class CacheNotExistsException : System.Exception {
        [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
        private CacheNotExistsException.Modes mode;
        public CacheNotExistsException() {
        }
        public CacheNotExistsException(CacheNotExistsException.Modes mode) {
            Mode = mode;
        }
        public CacheNotExistsException.Modes Mode {
            get {
                return mode;
            }
            set {
                mode = value;
            }
        }
        public enum Modes : int {
            KeyNotFound = 0,
            DefaultValue = 1,
        }
    }
}
namespace CalneZa.UI.Properties {
    [System.CodeDom.Compiler.GeneratedCode ("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Resources {
        static object resourceMan;
        static object resourceCulture;
        internal Resources() {
        }
        [System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new System.Resources.ResourceManager ("CalneZa.UI.Properties.Resources", typeof (Resources).Assembly);
                }
                return (System.Resources.ResourceManager)resourceMan;
            }
        }
        internal static System.Globalization.CultureInfo GetCulture() {
            return (System.Globalization.CultureInfo)resourceCulture;
        }
        internal static void SetCulture(object value) {
            resourceCulture = value;
        }
    }
    [System.CodeDom.Compiler.GeneratedCode ("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase {
        static Settings defaultInstance = (Settings)System.Configuration.SettingsBase.Synchronized (new Settings());
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        public Settings() {
        }
    }
}

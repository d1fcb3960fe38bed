/*
 * Implements IButtonInfo with fixed empty values: each getter returns "", null, 0 or false, and
 * each setter throws away what it is given, so nothing written to it can be read back.
 */
namespace QuaviNex.Core
{
    public class NullButton : QuaviNex.Interfaces.IButtonInfo
    {
        public string Name { get { return ""; } set { } }

        public string Caption { get { return ""; } set { } }

        public System.Drawing.Image Image { get { return null; } set { } }

        public int Index { get { return 0; } set { } }

        public object Button { get { return null; } set { } }

        public bool Enable { get { return false; } set { } }

        public int Authority { get { return 0; } set { } }

        public object Tag { get { return null; } set { } }

        public bool ErrorOccurred { get { return false; } set { } }
    }
}

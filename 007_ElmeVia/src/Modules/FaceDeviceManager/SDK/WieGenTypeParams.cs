/*
 * Pairs version and cmd strings from resources J and gh with a WieGneType body created with type
 * 1.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class WieGenTypeParams
    {
        public string version;
        public string cmd;
        public WieGneType body;
        public WieGenTypeParams()
        {
            this.version = Properties.Resources.J;
            this.cmd = Properties.Resources.gh;
            this.body = new WieGneType();
        }
    }
}

/*
 * Holds a single int type that the constructor sets to 1.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class WieGneType
    {
        public int type;
        public WieGneType()
        {
            this.type = 1;
        }
    }
}

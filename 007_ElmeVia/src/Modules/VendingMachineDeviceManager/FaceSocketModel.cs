/*
 * A single class of four public string fields, each null until assigned.
 */
namespace ElmeVia.Modules.VendingMachineDeviceManager
{
    public class FaceSocketModel
    {
        public string code;
        public string per_id;
        public string face_imgdata;
        public string matched;
    }
}

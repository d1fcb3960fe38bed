/*
 * Plain data holders with public fields and no behaviour: FacePushDataResult carries a code,
 * sequence and message plus a FaceBody, which nests GateCtrl, TTSModel and UIModel objects.
 */
namespace ElmeVia.Modules.VendingMachineDeviceManager
{
    public class FaceBody
    {
        public GateCtrl gate_ctrl;
        public string per_id;
        public string result_type;
        public TTSModel tts;
        public UIModel ui;
    }

    public class FacePushDataResult
    {
        public uint code;
        public uint sequence;
        public string msg;
        public FaceBody body;
    }

    public class GateCtrl
    {
        public int open;
    }

    public class TTSModel
    {
        public string text;
        /// <summary>
        /// Stored as an int, not a bool, so any integer value fits here.
        /// </summary>
        public int is_female;
    }

    public class UIModel
    {
        public string text;
    }
}

/*
 * Data holders with public fields only: FaceResultModel pairs a type string with a ReslutBody,
 * whose members are all strings except the unsigned sequence.
 */
namespace ElmeVia.Modules.VendingMachineDeviceManager
{
    public class FaceResultModel
    {
        public ReslutBody body;
        /// <summary>
        /// Initialised here, so type is non-null on a fresh instance, unlike body, which starts
        /// null.
        /// </summary>
        public string type = "";
    }

    public class ReslutBody
    {
        public string code;
        public string ext_sec;
        public string face_imgdata;
        public string face_imgsize;
        public string hat;
        public string hcode_status;
        public string mask;
        public string matched;
        public string message_type;
        public string model_imgdata;
        public string model_imgsize;
        public string name;
        public string name_base64;
        public string per_id;
        public string per_id_base64;
        public string pic_name;
        public string role;
        public string sec;
        public uint sequence;
        public string sn;
        public string tep;
        public string usec;
        public string reco_type;
    }
}

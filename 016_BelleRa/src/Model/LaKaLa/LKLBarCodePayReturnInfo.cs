/*
 * Holds three string fields set to "" and a resp_data object that the constructor leaves null.
 */
namespace BelleRa.Model.LaKaLa
{
    class LKLBarCodePayReturnInfo
    {
        public string code;
        public string msg;
        public string resp_time;
        public LKLBarCodePayReturnInfoData resp_data;
        public LKLBarCodePayReturnInfo()
        {
            code = "";
            msg = "";
            resp_time = "";
        }
    }
}

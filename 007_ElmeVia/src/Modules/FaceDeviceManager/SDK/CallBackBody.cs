/*
 * Groups three int status values with one instance of each setting class into a single body. The
 * constructor creates every nested object, so none of the seven is null after construction, and
 * each starts with its own defaults.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class CallBackBody
    {
        /// <summary>
        /// These three counters get no constructor value and start at 0.
        /// </summary>
        public int offline_status;
        public int repush_nums;
        public int serv_poll_status;
        public CenterServer centerserver;
        public CSAlarmGioin cs_alarm_gioin;
        public CSAlarmPlate cs_alarm_plate;
        public CSDevGeg cs_dev_reg;
        public CSSerial cs_serial;
        public HttpIpExt http_ip_ext;
        public SslCa ssl_ca;

        public CallBackBody()
        {
            this.centerserver = new CenterServer();
            this.cs_alarm_gioin = new CSAlarmGioin();
            this.cs_alarm_plate = new CSAlarmPlate();
            this.cs_dev_reg = new CSDevGeg();
            this.cs_serial = new CSSerial();
            this.http_ip_ext = new HttpIpExt();
            this.ssl_ca = new SslCa();
        }
    }
}

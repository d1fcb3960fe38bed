/*
 * Body holding one integer sleep time, which is zero until set.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class SleepTime
    {
        public int time;
        public SleepTime() 
        {
            time = 0;
        }
    }
}

/*
 * Twelve public static object fields are declared and start out null. Each constructor call runs
 * the shared bootstrap warm-up before InitializeInstance, and two helpers return the constants
 * true and false.
 */
namespace Startup
{
    partial class AppStarter
    {
        static public object ReservedSlotOne;
        static public object ReservedSlotTwo;
        static public object ReservedSlotThree;
        static public object ReservedSlotFour;
        static public object ReservedSlotFive;
        static public object ReservedSlotSix;
        static public object ReservedSlotSeven;
        static public object ReservedSlotEight;
        static public object ReservedSlotNine;
        static public object ReservedSlotTen;
        static public object ReservedSlotEleven;
        static public object ReservedSlotTwelve;

        public AppStarter()
        {
            InitializeRuntime();
            InitializeInstance(this);
        }

        static internal void InitializeRuntime()
        {
            Bootstrap.StartupHelper.Warmup();
        }


        static internal bool AlwaysTrue()
        {
            return true;
        }

        static internal bool AlwaysFalse()
        {
            return false;
        }
    }
}

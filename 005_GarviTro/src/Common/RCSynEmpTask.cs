namespace GarviTro.Common
{
    public enum RCSynEmpTask
    {
        /// <summary>
        /// ZPU is -1, below the 0 to 13 range; default 0 is SZU.
        /// </summary>
        ZPU = -1,

        SZU = 0,
        XZU = 1,
        JZU = 2,
        QFW = 3,
        JSU = 4,
        XMU = 5,

        HFW = 6,
        DKU = 7,
        FSU = 8,
        GSU = 9,
        APU = 10,

        HFU = 11,
        CZU = 12,

        BXGZPU = 13
    }
}

// Stands in for the CVR ID-card reader SDK (the reader's native library and the class CVRSDK
// that calls it), which is not served. No reader is ever attached: opening a port fails with 0,
// as does every other call, and no card data is written into the callers' buffers.

namespace ElmeVia.Modules.DeviceManager.SDK
{
    /// <summary>
    /// ID-card reader access. Never finds a reader; every call answers 0 (failed).
    /// </summary>
    public static class CVRSDK
    {
        private const int Failed = 0;

        public static int CVR_InitComm(int port) { return Failed; }
        public static int CVR_Authenticate() { return Failed; }
        public static int CVR_Read_FPContent() { return Failed; }
        public static int CVR_CloseComm() { return Failed; }
        public static int CVR_GetSAMID(ref byte samId) { return Failed; }
        public static int GetPeopleName(ref byte text, ref int length) { return Failed; }
        public static int GetPeopleChineseName(ref byte text, ref int length) { return Failed; }
        public static int GetPeopleSex(ref byte text, ref int length) { return Failed; }
        public static int GetPeopleNation(ref byte text, ref int length) { return Failed; }
        public static int GetNationCode(ref byte text, ref int length) { return Failed; }
        public static int GetPeopleBirthday(ref byte text, ref int length) { return Failed; }
        public static int GetPeopleAddress(ref byte text, ref int length) { return Failed; }
        public static int GetPeopleIDCode(ref byte text, ref int length) { return Failed; }
        public static int GetDepartment(ref byte text, ref int length) { return Failed; }
        public static int GetStartDate(ref byte text, ref int length) { return Failed; }
        public static int GetEndDate(ref byte text, ref int length) { return Failed; }
        public static int GetCertType(ref byte text, ref int length) { return Failed; }
        public static int GetBMPData(ref byte data, ref int length) { return Failed; }
    }
}

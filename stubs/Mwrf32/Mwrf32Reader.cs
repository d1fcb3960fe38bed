// Stands in for the MWRF32 M1 (Mifare) card reader library, which is not served. No reader is
// attached: opening a port gives -1 and every card operation fails with -1.
namespace Mwrf32
{
    public static class Mwrf32Reader
    {
        public const int NoReader = -1;

        /// <summary>
        /// Opens the reader on a port (0 = USB, n = COM n) at a baud rate; the reader handle, or a
        /// negative value when there is no reader.
        /// </summary>
        public static int Open(short port, int baudRate)
        {
            return NoReader;
        }

        public static int Close(int handle)
        {
            return handle < 0 ? NoReader : 0;
        }

        public static int Beep(int handle, int milliseconds)
        {
            return NoReader;
        }

        public static int LoadKey(int handle, int sector, byte[] key)
        {
            return NoReader;
        }

        public static int ReadBlock(int handle, int block, byte[] data)
        {
            return NoReader;
        }

        public static int WriteBlock(int handle, int block, byte[] data)
        {
            return NoReader;
        }
    }
}

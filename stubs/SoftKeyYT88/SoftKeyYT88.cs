// Stands in for the YT88 USB dongle SDK class SoftKeyYT88, which is not served. No dongle is
// ever present: FindPort finds none and every read or write fails with the "no device" code.
// lstrlenA counts the ANSI bytes of a string, as the Windows function does.

/// <summary>
/// YT88 dongle access. Never finds a dongle.
/// </summary>
public class SoftKeyYT88
{
    private const int NoDevice = -92;

    public int FindPort(int start, ref string outPath)
    {
        outPath = "";
        return NoDevice;
    }

    public int YReadEx(byte[] buf, short address, short len, string hKey, string lKey, string path)
    {
        return NoDevice;
    }

    public int YReadString(ref string outString, int address, int len, string hKey, string lKey, string path)
    {
        return NoDevice;
    }

    public int YWriteEx(byte[] buf, int address, int len, string hKey, string lKey, string path)
    {
        return NoDevice;
    }

    public int YWriteString(string inString, int address, string hKey, string lKey, string path)
    {
        return NoDevice;
    }

    public static int lstrlenA(string str)
    {
        return str == null ? 0 : System.Text.Encoding.Default.GetByteCount(str);
    }
}

namespace Bootstrap
{
    /// <summary>
    /// Start-up hook of the obfuscation runtime that the device classes call from their
    /// constructors. There is nothing to start, so Warmup returns at once and may be called any
    /// number of times.
    /// </summary>
    internal class StartupHelper
    {
        internal static void Warmup()
        {
        }
    }
}

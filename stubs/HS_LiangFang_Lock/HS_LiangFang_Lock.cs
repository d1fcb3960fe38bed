// Stands in for the connection class of the Bluetooth cabinet-lock SDK, which is not served. The
// guest-room checkout only declares a field of this type and never calls it; no lock is attached.

/// <summary>
/// Cabinet-lock connection (no lock attached).
/// </summary>
public class HS_LiangFang_Lock
{
}

/*
 * Lists connection outcomes: Normal is zero, and the failure states implicitly take one, two and
 * three.
 */
using System.Runtime.CompilerServices;

namespace JalneLio.Controller
{
    public enum Status
    {
        Normal = 0,
        LoginFailed,
        ConnectFailed,
        NotConnect
    }
}

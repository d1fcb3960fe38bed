// Per-instance hook of the obfuscation runtime, called from the constructors of the classes
// below. There is nothing to attach, so each hook returns at once.
namespace BribeRo
{
    public partial class Config
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }

    public partial class Equipment
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }

    public partial class Equs
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }

    public partial class Group
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }

    public partial class MainGroup
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }

    public partial class SubGroup
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

namespace BellDeviceBridge
{
    internal partial class DeviceEventHub
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

namespace SmartBellCommands
{
    internal partial class CommandDispatcher
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

namespace SmartBell.Commands
{
    internal partial class BellCommandProcessor
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

namespace SmartBellDiagnostics
{
    partial class DeviceDiagnostics
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

namespace DeviceMonitoring
{
    partial class DeviceMonitor
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

namespace Startup
{
    partial class AppStarter
    {
        internal static void InitializeInstance(object instance)
        {
        }
    }
}

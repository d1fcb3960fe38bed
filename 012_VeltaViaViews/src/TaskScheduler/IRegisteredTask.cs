/*
 * Declares a COM interface to a registered Task Scheduler task that reads only its path and XML,
 * marshalled from BSTR.
 */
using System.Runtime.CompilerServices;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    [Guid("9C86F320-DEE3-4DD1-B972-A303F26B061E"), DefaultMember("Path"), TypeIdentifier]
    [ComImport]
    public interface IRegisteredTask
    {
        /// <summary>
        /// DispId 0 marks Path as the default member, which matches the DefaultMember attribute on
        /// the interface.
        /// </summary>
        [DispId(0)]
        string Path { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(14)] string Xml { [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

}

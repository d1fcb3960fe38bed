/*
 * Managed mirrors of SetupAPI and HID structures that native device-enumeration calls fill in.
 * Sequential layout keeps fields in declaration order, so the native side finds each one at its
 * expected offset, and the fixed-size byte arrays are laid out inline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace QuaviNex.Device
{
    //SP_DEVINFO_DATA结构体
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SP_DEVINFO_DATA
    {
        public int cbSize;//此结构的大小。对于所有的数据类型设置成这个大小一般规则
        public GUID ClassGuid;//类如果这是一个幻影设备的话那么这里包含的是一个全0的GUID
        public Int32 DevInst;//设备实例的句柄
        public IntPtr Reserved;//保留
    }

    //SP_DEVICE_INTERFACE_DETAIL_DATA结构体
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SP_DEVICE_INTERFACE_DETAIL_DATA
    {
        public Int32 cbSize;
        /// <summary>
        /// The 255-byte inline buffer receives the device path as raw bytes, which the caller
        /// decodes with the matching character encoding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public byte[] DevicePath;
    }

    //SP_DEVICE_INTERFACE_DATA结构体
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SP_INTERFACE_DEVICE_DATA
    {
        public Int32 cbSize;
        public GUID InterfaceClassGuid;
        public int Flags;
        public IntPtr Reserved;
    }

    //GUID结构体
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct GUID
    {
        /// <summary>
        /// Field lengths of 4, 2, 2 and 8 give the 16 bytes of a native GUID, held inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] Data1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public Byte[] Data2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public Byte[] Data3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public Byte[] Data4;
    }

    //HIDD_ATTRIBUTES结构体
    public struct HIDD_ATTRIBUTES
    {
        /// <summary>
        /// Must hold the struct's byte size before the call that fills it.
        /// </summary>
        public Int32 Size;
        public ushort VendorID; //厂商ID 
        public ushort ProductID;    //产品ID 
        public ushort VersionNumber;//产品版本号	                            
    }
}

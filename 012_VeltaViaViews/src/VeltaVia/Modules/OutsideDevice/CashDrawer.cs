using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VeltaVia.Modules.OutsideDevice
{
    /// <summary>
    /// 钱箱：经小票打印机发出开钱箱指令（按 RAW 数据直接写给打印机）
    /// </summary>
    public class CashDrawer
    {
        /// <summary>ESC p 0 25 250：打印机第一个钱箱接口的开箱脉冲</summary>
        private static readonly byte[] DefaultCommand = { 27, 112, 0, 25, 250 };

        /// <summary>
        /// 打开接在打印机上的钱箱。command 为以逗号或空格分隔的十进制字节，例如 "27,112,0,25,250"；
        /// 为空时发送默认指令。打印机写入成功返回 true。
        /// </summary>
        public static bool OpenCashDrawer(string printerName, string command)
        {
            byte[] data = ParseCommand(command);
            IntPtr printer;
            if (!OpenPrinter(printerName, out printer, IntPtr.Zero))
            {
                return false;
            }
            try
            {
                DOCINFO info = new DOCINFO { pDocName = "CashDrawer", pDataType = "RAW" };
                if (StartDocPrinter(printer, 1, info) == 0)
                {
                    return false;
                }
                int written = 0;
                bool ok = StartPagePrinter(printer) && WritePrinter(printer, data, data.Length, out written);
                EndPagePrinter(printer);
                EndDocPrinter(printer);
                return ok && written == data.Length;
            }
            finally
            {
                ClosePrinter(printer);
            }
        }

        private static byte[] ParseCommand(string command)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                return DefaultCommand;
            }
            List<byte> bytes = new List<byte>();
            foreach (string part in command.Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                byte value;
                if (byte.TryParse(part.Trim(), out value))
                {
                    bytes.Add(value);
                }
            }
            return bytes.Count > 0 ? bytes.ToArray() : DefaultCommand;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class DOCINFO
        {
            public string pDocName;
            public string pOutputFile;
            public string pDataType;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFO pDocInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);
    }
}

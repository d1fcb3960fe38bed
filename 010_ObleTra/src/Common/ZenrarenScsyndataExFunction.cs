using System.Diagnostics;
using System.Reflection;

namespace ObleTra.Common
{
    /// <summary>
    /// 取调用处的文件与方法，写错误日志用
    /// </summary>
    public static class ZenrarenScsyndataExFunction
    {
        /// <summary>
        /// 调用处的源文件（无调试信息时为空）
        /// </summary>
        public static string GetCurrentFilePath()
        {
            return new StackFrame(1, true).GetFileName() ?? "";
        }

        /// <summary>
        /// 调用处的类名和方法名
        /// </summary>
        public static string GetCurrentClassAndMethod()
        {
            MethodBase method = new StackFrame(1).GetMethod();
            return method == null ? "" : method.DeclaringType + "." + method.Name;
        }
    }
}

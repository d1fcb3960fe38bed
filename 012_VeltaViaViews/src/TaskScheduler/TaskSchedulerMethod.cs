using System;
using System.Reflection;
using TaskScheduler;

namespace VeltaVia
{
    /// <summary>
    /// Windows 计划任务：按名称取根目录下的计划任务并运行它（通过 Schedule.Service）
    /// </summary>
    public class TaskSchedulerMethod
    {
        /// <summary>
        /// 取名为 taskName 的计划任务；没有计划任务服务或没有此任务时返回 null
        /// </summary>
        public IRegisteredTask GetSingleWindowsPlan(string taskName)
        {
            Type serviceType = Type.GetTypeFromProgID("Schedule.Service");
            if (serviceType == null || string.IsNullOrEmpty(taskName))
            {
                return null;
            }
            object service = Activator.CreateInstance(serviceType);
            Invoke(service, "Connect", null, null, null, null);
            object folder = Invoke(service, "GetFolder", "\\");
            try
            {
                return (IRegisteredTask)Invoke(folder, "GetTask", taskName);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }

        /// <summary>
        /// 运行计划任务
        /// </summary>
        public void StartWindowsPlan(IRegisteredTask task)
        {
            Invoke(task, "Run", new object[] { null });
        }

        private static object Invoke(object target, string name, params object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, target, args);
        }
    }
}

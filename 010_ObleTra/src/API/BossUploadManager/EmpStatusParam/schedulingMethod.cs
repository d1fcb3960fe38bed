/*
 * Holds a set of string values in a mutable object with public getters and setters and no logic of
 * its own.
 */
namespace ObleTra.API.BossUploadManager.EmpStatusParam
{
    public class schedulingMethod
    {
        /// <summary>
        /// Every property stays null until assigned, since this constructor sets nothing.
        /// </summary>
        public schedulingMethod()
        {
        }

        public string clockNumber { get; set; }

        public string oclockNumber { get; set; }
        public string selectClockNumber { get; set; }
        public string callClockNumber { get; set; }
        public string jiaClockNumber { get; set; }
        public string overtimeNumber { get; set; }

        /// <summary>班次编号No</summary>
        public string bcNo { get; set; }

        /// <summary>班次名字bcName</summary>
        public string bcName { get; set; }
    }
}

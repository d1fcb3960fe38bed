/*
 * Holds one row identified by RoomNo, with string fields capped at 50 characters and nullable
 * integer number and port fields. The constructor sets BZQNo, Port and FrontPort to 0, and leaves
 * the strings null.
 */
using System;

namespace GarviTro
{
    using System.ComponentModel.DataAnnotations;

    public class bzq_devicedata
    {
        /// <summary>
        /// Required rejects a null, empty or whitespace-only RoomNo. The other strings here may
        /// stay null.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！"), StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string RoomNo { get; set; }
        public System.Nullable<int> BZQNo { get; set; }

        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string BZQIp { get; set; }

        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string RoomName { get; set; }
        public System.Nullable<int> Port { get; set; }

        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string FrontIp { get; set; }
        public System.Nullable<int> FrontPort { get; set; }

        public bzq_devicedata()
        {
            this.BZQNo = 0;
            this.Port = 0;
            this.FrontPort = 0;
        }
    }
}

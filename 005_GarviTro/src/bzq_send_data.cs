/*
 * Carries one data record to be sent, as fields behind plain get/set properties whose validation
 * attributes apply only when a validator is run. Unlike bzq_send, sbno here is a nullable int, and
 * roomno allows 50 characters instead of 20.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bzq_send_data
    {
        private String _roomno;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String roomno
        {
            get { return _roomno; }
            set
            {
                _roomno = value;
            }
        }

        /// <summary>
        /// Starts at 0, not null, so a new object reports 0 for sbno until a caller assigns another
        /// value or null explicitly.
        /// </summary>
        private int? _sbno=0;
        public int? sbno
        {
            get { return _sbno; }
            set
            {
                _sbno = value;
            }
        }

        private String _senddata;
        /// <summary>
        /// senddata and detailmessage each accept up to 8000 characters. Neither is Required here,
        /// so null passes validation.
        /// </summary>
        [StringLength(8000, ErrorMessage = "{0}长度不能超过8000")] 
        public String senddata
        {
            get { return _senddata; }
            set
            {
                _senddata = value;
            }
        }

        private DateTime? _dotime;
        public DateTime? dotime
        {
            get { return _dotime; }
            set
            {
                _dotime = value;
            }
        }

        private String _sendstate;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String sendstate
        {
            get { return _sendstate; }
            set
            {
                _sendstate = value;
            }
        }

        private String _senddesc;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String senddesc
        {
            get { return _senddesc; }
            set
            {
                _senddesc = value;
            }
        }

        private DateTime? _sendtime;
        public DateTime? sendtime
        {
            get { return _sendtime; }
            set
            {
                _sendtime = value;
            }
        }

        private int _id;
        /// <summary>
        /// As with the other int members, Required is always met, since a non-nullable int defaults
        /// to 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int id
        {
            get { return _id; }
            set
            {
                _id = value;
            }
        }

        private String _datatype;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String datatype
        {
            get { return _datatype; }
            set
            {
                _datatype = value;
            }
        }

        private String _ip;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String ip
        {
            get { return _ip; }
            set
            {
                _ip = value;
            }
        }

        /// <summary>
        /// reid likewise defaults to 0 rather than null, so a test for null that looks for an unset
        /// value would see 0 on a fresh instance.
        /// </summary>
        private int? _reid=0;
        public int? reid
        {
            get { return _reid; }
            set
            {
                _reid = value;
            }
        }

        private String _detailmessage;
        [StringLength(8000, ErrorMessage = "{0}长度不能超过8000")] 
        public String detailmessage
        {
            get { return _detailmessage; }
            set
            {
                _detailmessage = value;
            }
        }
    }
}

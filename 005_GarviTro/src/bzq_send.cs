/*
 * Holds one send record as plain properties, each backed by a private field with no logic in its
 * getter or setter. Assigning a value never checks it. The DataAnnotations limits apply only when
 * a validator or model binder inspects the object. Error texts are Chinese templates in which {0}
 * is filled with the member's display name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bzq_send
    {
        private String _sbno;
        /// <summary>
        /// StringLength counts characters, not bytes, and lets null through, so sbno may stay
        /// unset, while 51 characters would fail validation.
        /// </summary>
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String sbno
        {
            get { return _sbno; }
            set
            {
                _sbno = value;
            }
        }

        private String _sendmessage;
        [StringLength(2000, ErrorMessage = "{0}长度不能超过2000")] 
        public String sendmessage
        {
            get { return _sendmessage; }
            set
            {
                _sendmessage = value;
            }
        }

        /// <summary>
        /// dotime and sendtime are nullable, so null stands for a time not yet set, and no
        /// attribute checks either of them.
        /// </summary>
        private DateTime? _dotime;
        public DateTime? dotime
        {
            get { return _dotime; }
            set
            {
                _dotime = value;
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

        private String _sendstate;
        /// <summary>
        /// sendstate is held to at most 4 characters, the tightest limit in this class.
        /// </summary>
        [StringLength(4, ErrorMessage = "{0}长度不能超过4")] 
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

        private int _id;
        /// <summary>
        /// An int cannot be null, so this Required check is met by any value, including the default
        /// 0.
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

        private String _roomno;
        [StringLength(20, ErrorMessage = "{0}长度不能超过20")] 
        public String roomno
        {
            get { return _roomno; }
            set
            {
                _roomno = value;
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

        private String _detailmessage;
        /// <summary>
        /// Required on a string fails on null, empty or whitespace-only text, so detailmessage must
        /// carry content as well as stay within 8000 characters.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")] 
        [StringLength(8000, ErrorMessage = "{0}长度不能超过8000")] 
        public String detailmessage
        {
            get { return _detailmessage; }
            set
            {
                _detailmessage = value;
            }
        }

        private int _retrynum;
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int retrynum
        {
            get { return _retrynum; }
            set
            {
                _retrynum = value;
            }
        }
    }
}

/*
 * Describes one port entry by xh and port number, along with a type, state, description, start
 * time and the IP and room it comes from. The properties only store values, and the attribute
 * limits apply when validation runs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bzq_voiceport
    {
        private int _xh;
        /// <summary>
        /// Both xh and port are non-nullable ints, so Required is met even at 0, and no range check
        /// limits port.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int xh
        {
            get { return _xh; }
            set
            {
                _xh = value;
            }
        }

        private int _port;
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int port
        {
            get { return _port; }
            set
            {
                _port = value;
            }
        }

        private String _stype;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String stype
        {
            get { return _stype; }
            set
            {
                _stype = value;
            }
        }

        private String _state;
        /// <summary>
        /// state is free text of up to 50 characters, and the class defines no set of allowed
        /// states.
        /// </summary>
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String state
        {
            get { return _state; }
            set
            {
                _state = value;
            }
        }

        private String _descc;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String descc
        {
            get { return _descc; }
            set
            {
                _descc = value;
            }
        }
        
        /// <summary>
        /// begintime is nullable, so null marks an entry without a start time.
        /// </summary>
        private DateTime? _begintime;
        public DateTime? begintime
        {
            get { return _begintime; }
            set
            {
                _begintime = value;
            }
        }

        private String _FromIp;
        /// <summary>
        /// FromIp is stored as a plain string of up to 50 characters and is not parsed as an
        /// address.
        /// </summary>
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String FromIp
        {
            get { return _FromIp; }
            set
            {
                _FromIp = value;
            }
        }

        private String _FromRoom;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String FromRoom
        {
            get { return _FromRoom; }
            set
            {
                _FromRoom = value;
            }
        }
    }
}

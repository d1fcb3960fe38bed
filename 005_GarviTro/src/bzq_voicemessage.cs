/*
 * Holds one record with the rooms at each end, a call time, a read state, a WAV file name, a
 * description and an IsOver value, all as unchecked get/set properties. Their attribute limits
 * apply only during validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bzq_voicemessage
    {
        private int _ID;
        /// <summary>
        /// Required on an int is satisfied by any value, so an ID of 0 passes validation.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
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

        private String _ToRoom;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String ToRoom
        {
            get { return _ToRoom; }
            set
            {
                _ToRoom = value;
            }
        }

        /// <summary>
        /// CallTime is nullable, and null means no time has been stored.
        /// </summary>
        private DateTime? _CallTime;
        public DateTime? CallTime
        {
            get { return _CallTime; }
            set
            {
                _CallTime = value;
            }
        }

        private String _ReadState;
        /// <summary>
        /// ReadState and IsOver are strings of at most 10 characters, not booleans, so their
        /// meaning depends on whatever text callers store in them.
        /// </summary>
        [StringLength(10, ErrorMessage = "{0}长度不能超过10")] 
        public String ReadState
        {
            get { return _ReadState; }
            set
            {
                _ReadState = value;
            }
        }

        private String _WavFileName;
        /// <summary>
        /// WavFileName holds a name of up to 50 characters, and the property does no path or
        /// extension checks.
        /// </summary>
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String WavFileName
        {
            get { return _WavFileName; }
            set
            {
                _WavFileName = value;
            }
        }

        private String _Descc;
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")] 
        public String Descc
        {
            get { return _Descc; }
            set
            {
                _Descc = value;
            }
        }

        private String _IsOver;
        [StringLength(10, ErrorMessage = "{0}长度不能超过10")] 
        public String IsOver
        {
            get { return _IsOver; }
            set
            {
                _IsOver = value;
            }
        }
    }
}

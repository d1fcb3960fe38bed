/*
 * Holds one key/value parameter row as a plain data object. Each public property reads and writes
 * its own private backing field with no extra logic. The StringLength attributes let
 * DataAnnotations validation reject v_key, v_value or v_mac strings longer than 256 characters.
 */
using System;




using System.ComponentModel.DataAnnotations;





namespace GarviTro
{
    public class guest_room_basic_parameter
    {

        public guest_room_basic_parameter()
        {

        }



        private int _pk;

        [Required(ErrorMessage = "您需要填写{0}！")]

        public int pk

        {

            get { return _pk; }

            set { _pk = value; }

        }



        private string _v_key;

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]

        public string v_key

        {

            get { return _v_key; }

            set { _v_key = value; }

        }



        private string _v_value;

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]

        public string v_value

        {

            get { return _v_value; }

            set { _v_value = value; }

        }



        /// <summary>
        /// Nullable, so a row can exist with no creation time; nothing in this class fills it in.
        /// </summary>
        private DateTime? _t_create_time;

        public DateTime? t_create_time

        {

            get { return _t_create_time; }

            set { _t_create_time = value; }

        }



        private string _v_mac;

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]

        public string v_mac

        {

            get { return _v_mac; }

            set { _v_mac = value; }

        }

    }

}

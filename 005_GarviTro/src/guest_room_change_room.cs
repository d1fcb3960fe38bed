/*
 * Carries one record with operator, bill number, remark and money fields as a plain data object
 * that DataAnnotations validation can check. String properties are capped at 255 characters, pk is
 * marked Required, and every property is a direct get/set over its own private field. Only the
 * constructor adds behaviour, starting three nullable numeric fields at zero instead of null.
 */
using System;




using System.ComponentModel.DataAnnotations;





namespace GarviTro
{
    public class guest_room_change_room
    {

        public guest_room_change_room()
        {

            // Because these start at zero rather than null, a freshly built record reports 0 for
            // i_operator_pk, i_delete and f_room_money until a caller sets them, while
            // t_create_time and the strings stay null.
            this._i_operator_pk = 0;

            this._i_delete = 0;

            this._f_room_money = 0;

        }



        private int _pk;

        [Required(ErrorMessage = "您需要填写{0}！")]

        public int pk

        {

            get { return _pk; }

            set { _pk = value; }

        }



        private int? _i_operator_pk;

        public int? i_operator_pk

        {

            get { return _i_operator_pk; }

            set { _i_operator_pk = value; }

        }



        private DateTime? _t_create_time;

        public DateTime? t_create_time

        {

            get { return _t_create_time; }

            set { _t_create_time = value; }

        }



        private string _v_operator;

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_operator

        {

            get { return _v_operator; }

            set { _v_operator = value; }

        }



        private int? _i_delete;

        public int? i_delete

        {

            get { return _i_delete; }

            set { _i_delete = value; }

        }



        private string _v_bill_no;

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_bill_no

        {

            get { return _v_bill_no; }

            set { _v_bill_no = value; }

        }



        private string _v_remark;

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_remark

        {

            get { return _v_remark; }

            set { _v_remark = value; }

        }



        private decimal? _f_room_money;

        public decimal? f_room_money

        {

            get { return _f_room_money; }

            set { _f_room_money = value; }

        }

    }

}

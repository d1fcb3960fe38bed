/*
 * Holds one hand box setting record as settable properties, checked by the DataAnnotations
 * validation attributes on them. The constructor gives the numeric fields starting values, so a
 * new record is not all nulls.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class hand_box_setting
    {
        public hand_box_setting()
        {
            this.i_hand_count = 0;
            this.i_hand_box_start_index = 0;
            this.i_hand_box_end_index = 0;
            this.i_box_unit_no = 0;
            this.i_box_server_port = 0;
            // i_box_area starts at 1, while the other numeric fields start at 0; t_create and the
            // strings stay null.
            this.i_box_area = 1;
        }

        #region Properties
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// On failure the validator replaces {0} with the member's display name; a string of more
        /// than 255 characters fails.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hand_type_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hand_type_name { get; set; }
        public Nullable<int> i_hand_count { get; set; }
        public Nullable<int> i_hand_box_start_index { get; set; }
        public Nullable<int> i_hand_box_end_index { get; set; }
        public Nullable<int> i_box_unit_no { get; set; }
        public Nullable<System.DateTime> t_create { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_box_server { get; set; }
        public Nullable<int> i_box_server_port { get; set; }
        public Nullable<int> i_box_area { get; set; }

        #endregion
    }
}

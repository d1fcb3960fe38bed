/*
 * Holds one record as settable properties whose DataAnnotations attributes a validator can check,
 * with a constructor that starts two nullable integers at 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

// ReSharper disable once CheckNamespace
namespace GarviTro
{
    public class storage_items_type
    {
        #region Primitive Properties

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// StringLength counts characters, so 255 passes, 256 fails, and a null value passes.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }

        public DateTime? t_create_time { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mark { get; set; }

        public int? i_operator_pk { get; set; }

        public int? i_delete { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// Without these two assignments both would start as null; the other fields keep their type
        /// defaults.
        /// </summary>
        public storage_items_type()
        {
            i_operator_pk = 0;
            i_delete = 0;
        }

        #endregion
    }
}

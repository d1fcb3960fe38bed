/*
 * Holds one record of a key, an optional creation time and a version string of at most 255
 * characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

// ReSharper disable once CheckNamespace
namespace GarviTro
{
    public class sys_connection
    {
        #region Primitive Properties

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        public DateTime? t_create { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_db_version { get; set; }

        /// <summary>
        /// Leaves every property at its default: pk is 0 and the others are null.
        /// </summary>
        public sys_connection()
        {
        }

        #endregion
    }
}

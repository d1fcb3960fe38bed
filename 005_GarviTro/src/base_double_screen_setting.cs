using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    ///  双屏机&水牌机设置表
    /// </summary>
    public class base_double_screen_setting
    {
        /// <summary>
        /// 自增编号
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 是否打开双屏机(1开 0关)
        /// </summary>
        public int? i_open_double_screen { get; set; }

        /// <summary>
        /// 不间隔播放时间(秒)
        /// </summary>
        public int? i_no_cut_advertising_time { get; set; }

        /// <summary>
        /// 显示方式 0. 无, 1. 延时刷新, 2. 切换刷新
        /// </summary>
        public int? i_show_type { get; set; }

        /// <summary>
        /// 切广告时间(秒)
        /// </summary>
        public int? i_cut_advertising_time { get; set; }

        /// <summary>
        /// 广告显示方式       0水牌机显示、1双屏机显示、2双屏机、水牌机显示
        /// </summary>
        public int? i_advertising_show_type { get; set; }

        /// <summary>
        /// 点餐时显示图片 0. 不显示 1.显示
        /// </summary>
        public int? i_order_meal_show_image { get; set; }

        /// <summary>
        /// 服务项目图片路径
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_serve_item_path { get; set; }

        /// <summary>
        /// 显示方式  0公司  1包厢
        /// </summary>
        public int? i_show_model { get; set; }

        /// <summary>
        /// 服务项目显示方式    0切换  1滚屏
        /// </summary>
        public int? i_serve_itme_show_type { get; set; }

        /// <summary>
        /// mac地址
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time { get; set; }

        /// <summary>
        /// 操作人编号
        /// </summary>
        public int? i_operate_pk { get; set; }

        /// <summary>
        /// 操作人姓名
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operate_name { get; set; }

        /// <summary>
        /// 构造函数，给部分字段设置初始值
        /// </summary>
        public base_double_screen_setting()
        {
            // Each nullable setting starts at 0 rather than null, so a new row reads as switched
            // off: double screen closed, no display mode, no advert timing, no meal images,
            // company model and switching service items.
            i_open_double_screen = 0;
            i_no_cut_advertising_time = 0;
            i_show_type = 0;
            // Both advert timings start at zero seconds, so any code that divides by them or waits
            // on them meets a zero until real values are set.
            i_cut_advertising_time = 0;
            i_advertising_show_type = 0;
            i_order_meal_show_image = 0;
            i_show_model = 0;
            i_serve_itme_show_type = 0;
            // Operator id 0 stands for no operator; the operator name is left null, so the two
            // fields can disagree on a fresh row.
            i_operate_pk = 0;
        }
    }
}

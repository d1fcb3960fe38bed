/*
 * Holds one record as plain get/set properties, each reading and writing its own private backing
 * field with no logic or cross-field checks. Several nullable numeric fields start at zero rather
 * than null. The validation attributes only take effect when a caller runs DataAnnotations
 * validation, because the setters accept any value.
 */
using System;

namespace GarviTro
{
    /// <summary>
    /// bill_order_transfer_record:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class bill_order_transfer_record
    {
        /// <summary>
        /// Only the field initializers run, so a new instance has pk 0, null strings and dates, and
        /// 0 in the initialized nullable numbers.
        /// </summary>
        public bill_order_transfer_record()
        { }
        #region Model
        /// <summary>
        /// Backing field names do not always match their properties (_vorderuser backs
        /// v_operator_name, _fbookingsum backs f_yuding_money), so find a field through its
        /// property before changing it.
        /// </summary>
        private int _id;
        /// <summary>
        /// The DateTime? fields have no initializer, so they stay null until set, unlike the
        /// numeric fields.
        /// </summary>
        private DateTime? _tcreatetime;
        /// <summary>
        /// The = 0 is only a starting value, and a caller can still set null, so readers must
        /// handle both null and 0.
        /// </summary>
        private int? _ioperateruserid = 0;
        private string _vorderuser;
        private decimal? _foldbalance = 0M;
        private string _vmainno;
        private string _vno;
        private string _vmaincontainername;
        private string _vmaincontainerno;
        private string _vcontainername;
        private string _vcontainerno;
        private int? _istatus = 0;
        private DateTime? _txiadantime;
        private DateTime? _tkaitime;
        private decimal? _fyfmoney = 0M;
        private decimal? _fbookingsum = 0M;
        private decimal? _fdepositsum = 0M;
        private decimal? _froomsum = 0M;
        private decimal? _fprosum = 0M;
        private decimal? _ffeesum = 0M;
        private int? _itype = 0;
        /// <summary>
        /// id
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            // Because pk is a non-nullable int, Required always sees a value, even the default 0,
            // so this check alone does not reject an unset key.
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime? t_create_time
        {
            set { _tcreatetime = value; }
            get { return _tcreatetime; }
        }
        /// <summary>
        /// 操作者
        /// </summary>
        public int? i_operater_pk
        {
            set { _ioperateruserid = value; }
            get { return _ioperateruserid; }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name
        {
            // StringLength treats null as valid and fails only above 255 characters. For a
            // 256-character name, validation fails and {0} is replaced by the display name, here
            // v_operator_name.
            set { _vorderuser = value; }
            get { return _vorderuser; }
        }
        /// <summary>
        /// 调货前订单余额
        /// </summary>
        public decimal? f_dd_money
        {
            // The amount is stored as given, with no rounding or range check, so negative values
            // and null pass through.
            set { _foldbalance = value; }
            get { return _foldbalance; }
        }
        /// <summary>
        /// 散货单号
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_main_no
        {
            set { _vmainno = value; }
            get { return _vmainno; }
        }
        /// <summary>
        /// 空运单号
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no
        {
            set { _vno = value; }
            get { return _vno; }
        }
        /// <summary>
        /// 调出柜型
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_main_model_name
        {
            // The two name/code pairs are four separate strings, and nothing keeps a name
            // consistent with its code.
            set { _vmaincontainername = value; }
            get { return _vmaincontainername; }
        }
        /// <summary>
        /// 调出柜型编码
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_main_model_no
        {
            set { _vmaincontainerno = value; }
            get { return _vmaincontainerno; }
        }
        /// <summary>
        /// 调入柜型
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_model_name
        {
            set { _vcontainername = value; }
            get { return _vcontainername; }
        }
        /// <summary>
        /// 调入柜型编码
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_model_no
        {
            set { _vcontainerno = value; }
            get { return _vcontainerno; }
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        public int? i_status
        {
            set { _istatus = value; }
            get { return _istatus; }
        }
        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime? t_xiadan_time
        {
            set { _txiadantime = value; }
            get { return _txiadantime; }
        }
        /// <summary>
        /// 开单时间
        /// </summary>
        public DateTime? t_kaidan_time
        {
            // This property is stored in _tkaitime and is never compared with t_xiadan_time, so
            // either order of the two dates is accepted.
            set { _tkaitime = value; }
            get { return _tkaitime; }
        }
        /// <summary>
        /// 调货前运费
        /// </summary>
        public decimal? f_yf_money
        {
            set { _fyfmoney = value; }
            get { return _fyfmoney; }
        }
        /// <summary>
        /// 预订舱总数
        /// </summary>
        public decimal? f_yuding_money
        {
            // This and the following sums are stored independently and no total is derived from
            // them.
            set { _fbookingsum = value; }
            get { return _fbookingsum; }
        }
        /// <summary>
        /// 押金总数
        /// </summary>
        public decimal? f_yajin_money
        {
            set { _fdepositsum = value; }
            get { return _fdepositsum; }
        }
        /// <summary>
        /// 舱位费总数
        /// </summary>
        public decimal? f_room_money
        {
            set { _froomsum = value; }
            get { return _froomsum; }
        }
        /// <summary>
        /// 用柜服务费总数
        /// </summary>
        public decimal? f_sp_money
        {
            set { _fprosum = value; }
            get { return _fprosum; }
        }
        /// <summary>
        /// 海运费总数
        /// </summary>
        public decimal? f_fwf_money
        {
            set { _ffeesum = value; }
            get { return _ffeesum; }
        }
        /// <summary>
        /// 类型
        /// </summary>
        public int? i_type
        {
            // Like i_status, this accepts any int or null, and no allowed values are defined here.
            set { _itype = value; }
            get { return _itype; }
        }
        #endregion Model
    }
}

/*
 * Carries one operation record as a flat bag of properties with no behaviour beyond storage: each
 * property reads and writes its own private field directly. For room, hand, bz and goods the
 * record keeps a nullable integer key next to a number string and a name string (goods also has a
 * GUID string), plus a type, dispatching type, amount and creation time. Data-annotation
 * attributes set the limits a validator will check, and the constructor gives the integer and
 * amount fields 0 in place of null, so a fresh instance starts from zeros rather than missing
 * values.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    
    public class base_bzq_emp_operation_record
    {
        /// <summary>
        /// Backing fields are touched only by their matching property, so each property returns
        /// exactly what was last assigned, with no conversion or trimming.
        /// </summary>
        private int _pk;
        private Nullable<int> _roomPk;
        private string _roomNo;
        private string _roomName;
        private Nullable<int> _handPk;
        private string _handNo;
        private string _handName;
        private string _ddNo;
        private Nullable<int> _bzPk;
        private string _bzNo;
        private string _bzName;
        private Nullable<int> _type;
        private Nullable<int> _goodsPk;
        private string _goodsNo;
        private string _goodsName;
        private Nullable<System.DateTime> _createTime;
        private Nullable<decimal> _amount;
        private string _goodsGuid;
        private Nullable<int> _dispatchingType;
    
        /// <summary>
        /// Required on a non-nullable int never fails, because the boxed value is never null; an
        /// unset pk reads as 0 and still passes. {0} in the message is replaced with the member's
        /// display name, here the property name.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            // NoInlining stops the JIT from folding this accessor into callers, so every read and
            // write is a real method call; the same attribute is on every accessor and on the
            // constructor.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._pk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._pk = value; }
        }
    
        public Nullable<int> i_room_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._roomPk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._roomPk = value; }
        }
    
        /// <summary>
        /// StringLength only caps the upper bound: null and empty strings pass, and a 256-character
        /// value fails with this message. The limit is checked only when something runs validation
        /// over the object; assigning a longer string through the setter succeeds.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._roomNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._roomNo = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._roomName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._roomName = value; }
        }
    
        public Nullable<int> i_hand_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._handPk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._handPk = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hand_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._handNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._handNo = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hand_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._handName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._handName = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._ddNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._ddNo = value; }
        }
    
        public Nullable<int> i_bz_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._bzPk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._bzPk = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_bz_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._bzNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._bzNo = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_bz_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._bzName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._bzName = value; }
        }
    
        /// <summary>
        /// Starts at 0 from the constructor; the property sets no range, so any int or null can be
        /// stored.
        /// </summary>
        public Nullable<int> i_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._type = value; }
        }
    
        public Nullable<int> i_goods_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._goodsPk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._goodsPk = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._goodsNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._goodsNo = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._goodsName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._goodsName = value; }
        }
    
        public Nullable<System.DateTime> t_create_time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._createTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._createTime = value; }
        }
    
        /// <summary>
        /// Nullable decimal keeps exact base-10 amounts; the constructor sets it to 0m, so null
        /// appears only if a caller assigns it.
        /// </summary>
        public Nullable<decimal> f_amount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._amount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._amount = value; }
        }
    
        /// <summary>
        /// Stored as a string capped at 255 characters, not a System.Guid, so no format check
        /// happens on assignment.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_guid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._goodsGuid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._goodsGuid = value; }
        }
    
        public Nullable<int> i_dispatching_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._dispatchingType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._dispatchingType = value; }
        }

        /// <summary>
        /// Each nullable int and the amount start at 0 here, while pk keeps its default 0 and the
        /// strings and the DateTime stay null. Code that tests HasValue on these fields sees true
        /// on a new instance until null is set explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_bzq_emp_operation_record()
        {
            this.i_room_pk = 0;
            this.i_hand_pk = 0;
            this.i_bz_pk = 0;
            this.i_type = 0;
            this.i_goods_pk = 0;

            // The zero decimal goes through a local before assignment; the effect is the same as
            // setting f_amount to 0m directly.
            decimal temp = 0m;
            this.f_amount = temp;
            this.i_dispatching_type = 0;
        }
    }
}
